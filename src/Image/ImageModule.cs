using CommandLine;
using CommandLine.Text;
using DynamicModel.Idm;
using System.Threading.Tasks;
using Unmined.Core;

namespace Unmined.Cmd.Image;
public class ImageModule : IModule
{
    public ImageModule(IFactory factory)
    {
        Factory = factory;
    }

    public IFactory Factory { get; }

    public string ModuleName => "image";

    public string ModuleDescription => "Single image file generator";

    public async Task<int> RunAsync(string[] args)
    {
        var result = new Parser(s =>
        {
            s.AutoVersion = false;
            s.AutoHelp = true;
            s.CaseInsensitiveEnumValues = true;
        }).ParseArguments<ImageRendererOptions, DummyOptions>(args);

        return await result.MapResult(
                    (ImageRendererOptions opts) => Task.Run(async () =>
                    {
                        await new ImageRenderer(Factory, opts).RunAsync();
                        return 0;
                    }),
                    errs =>
                    {
                        // Wraps text at 80 columns; the callback applies the same version and help
                        // flags as the parser, so the printed help lists the same built-in
                        // options.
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
