namespace Unmined.Cmd.Web;

using CommandLine;
using CommandLine.Text;
using DynamicModel.Idm;
using Unmined.WebExport;

public class WebModule : IModule
{
    public WebModule(IFactory factory)
    {
        Factory = factory;
    }

    public IFactory Factory { get; }

    public string ModuleName => "web";

    public string ModuleDescription => "HTML/JS web map generator";

    public async Task<int> RunAsync(string[] args)
    {
        var result = new Parser(settings =>
        {
            settings.AutoVersion = false;
            settings.AutoHelp = true;
            settings.CaseInsensitiveEnumValues = true;
        }).ParseArguments<WebRendererOptions, DummyOptions>(args);

        // Both branches yield Task<int> so the mapped result can be awaited. An exception thrown
        // by WebRenderer propagates to the caller instead of becoming exit code 1.
        return await result.MapResult(
            async (WebRendererOptions opts) =>
            {
                await new WebRenderer(Factory, opts).RunAsync().ConfigureAwait(false);
                return 0;
            },
            errs =>
            {
                var helpText = HelpText.AutoBuild(result, h =>
                {
                    h.AutoVersion = false;
                    h.AutoHelp = true;
                    // Adds the parser's error messages to the generated help text.
                    return HelpText.DefaultParsingErrorsHandler(result, h);
                }, 80);

                helpText.Heading = "";
                helpText.Copyright = "";
                Console.WriteLine(helpText);
                return Task.FromResult(1);
            });
    }
}
