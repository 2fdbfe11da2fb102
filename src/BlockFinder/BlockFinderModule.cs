/*
 * Registers the blockfind module, which parses its argument list into BlockFinderOptions and runs
 * a BlockFinder on the thread pool, returning exit code 0 on success. On parse errors, including
 * an explicit help request, it prints auto-built help text and returns 1.
 */
using CommandLine;
using CommandLine.Text;
using DynamicModel.Idm;
using System.Threading.Tasks;

namespace Unmined.Cmd.BlockFinder;
public class BlockFinderModule : IModule
{
    public BlockFinderModule(IFactory factory)
    {
        Factory = factory;
    }

    public IFactory Factory { get; }

    public string ModuleName => "blockfind";

    public string ModuleDescription => "Block finder";

    public async Task<int> RunAsync(string[] args)
    {
        var result = new Parser(s =>
        {
            s.AutoVersion = false;
            s.AutoHelp = true;
            s.CaseInsensitiveEnumValues = true;
        }).ParseArguments<BlockFinderOptions, DummyOptions>(args);

        // Exceptions thrown by BlockFinder, such as an invalid area, are not caught here; they
        // leave RunAsync as a faulted task rather than as exit code 1.
        return await result.MapResult(
                    (BlockFinderOptions opts) => Task.Run(async () =>
                    {
                        await new BlockFinder(Factory, opts).RunAsync();
                        return 0;
                    }),
                    errs =>
                    {
                        var help = HelpText.AutoBuild(result, h =>
                        {
                            h.AutoVersion = false;
                            h.AutoHelp = true;
                            return HelpText.DefaultParsingErrorsHandler(result, h);
                        }, 80);
                        help.Heading = "";
                        help.Copyright = "";

                        System.Console.WriteLine(help);
                        return Task.FromResult(1);
                    });
    }
}
