/*
 * Runs Program.Main inside the test process with Console.Out redirected, giving each test the exit
 * code and the printed text; as that redirection is process-wide, parallel tests are turned off
 * for the whole assembly.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Unmined.Cmd.Tests;

/// <summary>
/// Runs the program from its start, as a user does, on the sample world.
/// </summary>
internal static class Cli
{
    public static readonly string World = FindWorld(AppContext.BaseDirectory);

    public static async Task<(int Code, string Output)> Run(params string[] args)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            // Line endings become \n so that expected strings match on every platform.
            return (await Program.Main(args), output.ToString().Replace("\r\n", "\n"));
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    public static string TempDir() => Directory.CreateTempSubdirectory("unmined-tests").FullName;

    /// <summary>
    /// Climbs from the test binaries' folder through its parents until one of them holds
    /// stubs/world.
    /// </summary>
    private static string FindWorld(string folder) =>
        Directory.Exists(Path.Combine(folder, "stubs", "world"))
            ? Path.Combine(folder, "stubs", "world")
            : FindWorld(Path.GetDirectoryName(folder.TrimEnd('/', '\\'))!);
}
