/*
 * Sends the command line to a registered module. The first argument picks a module by name,
 * ignoring case; the remaining arguments go to that module, and its return value becomes the exit
 * code. Modules are added fluently with WithModule. With no arguments or an unknown name, usage is
 * printed and -1 is returned.
 */
namespace Unmined.Cmd;

using CommandLine;
using Serilog;

public class ModuleManager
{
    public ModuleManager()
    {
        Modules = new List<IModule>();
    }

    public List<IModule> Modules { get; }

    public async Task<int> RunAsync(string[] args)
    {
        if (args.Length < 1)
        {
            ShowUsage();
            return -1;
        }

        var moduleName = args[0];
        // SingleOrDefault throws if two registered modules share a name when case is ignored, so
        // module names must be unique.
        var module = Modules.SingleOrDefault(m => m.ModuleName.Equals(moduleName, StringComparison.InvariantCultureIgnoreCase));

        if (module is not null)
        {
            return await module.RunAsync(args.Skip(1).ToArray());
        }

        Console.WriteLine($"Module '{moduleName}' not found.");
        ShowUsage();
        return -1;
    }

    public void ShowUsage()
    {
        Console.WriteLine();
        Console.WriteLine("Usage: unmined-cli <module> <verb> [options]");
        Console.WriteLine();
        Console.WriteLine("Available modules:");
        Console.WriteLine();

        foreach (IModule module in Modules)
        {
            Console.Write("    ");
            Console.Write(module.ModuleName);
            // Pads each name to a 15-character column, so "web" gets 12 spaces; Substring requires
            // every name to be at most 15 characters long.
            Console.Write("               ".Substring(0, 15 - module.ModuleName.Length));
            Console.WriteLine(module.ModuleDescription);
        }

        Console.WriteLine();
        Console.WriteLine("Show available verbs for a module: unmined-cli <module> help");
        Console.WriteLine("Show available options for a verb: unmined-cli <module> help <verb>");
        Console.WriteLine();
        Console.WriteLine("Examples:");
        Console.WriteLine();
        Console.WriteLine("unmined-cli image help");
        Console.WriteLine("unmined-cli image help render");
        Console.WriteLine();
    }

    public ModuleManager WithModule(IModule module)
    {
        Modules.Add(module);
        return this;
    }
}
