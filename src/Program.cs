/*
 * Entry point: it sets up compression and logging, logs the version and platform details, builds
 * the shared model factory and passes the arguments to a ModuleManager with the image, web and
 * block-finder modules. The ModuleManager's result is returned as the exit code. Logging is
 * configured from the same argument array that the chosen module parses later. When a debugger is
 * attached, the process waits for Return before it exits, even after an exception.
 */
namespace Unmined.Cmd;

using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using CommandLine;
using Serilog;
using Serilog.Events;
using Unmined.Cmd.BlockFinder;
using Unmined.Cmd.Image;
using Unmined.Cmd.Web;
using Unmined.Core;
using Unmined.Core.Tiles.ImageSharp;

public class Program
{
    public static async Task<int> Main(string[] args)
    {
        try
        {
            // Creating an instance loads the assembly that defines this type, so its types are
            // visible when FactoryFactory later scans the loaded assemblies.
            _ = new UnminedCoreAssemblyReference();

            // Custom init (non-standard stuff)
            CompressionInitializer.InitializeCompression();

            // This must come before the logger use below, because Serilog's default Log.Logger
            // discards events until SetupLogging assigns a configured one.
            SetupLogging(args);

            ILogger logger = Log.Logger.ForContext("SourceContext", "main");

            var assemblyInformationalVersionAttribute =
                Attribute.GetCustomAttribute(
                        Assembly.GetEntryAssembly()!,
                        typeof(AssemblyInformationalVersionAttribute))
                    as AssemblyInformationalVersionAttribute;

            logger.Information(
                "uNmINeD command line interface v{version}",
                assemblyInformationalVersionAttribute?.InformationalVersion);

            logger.Information("Platform: {platform} ({version}) on {os}",
                RuntimeInformation.RuntimeIdentifier,
                RuntimeInformation.FrameworkDescription,
                RuntimeInformation.OSDescription);

            logger.Information("Architecture: {cpuArch}, threads: {cpuCount}, 64 bit: {is64Bit}",
                RuntimeInformation.OSArchitecture,
                Environment.ProcessorCount,
                Environment.Is64BitProcess);

            var factory = FactoryFactory.CreateFactory();

            return await new ModuleManager()
                .WithModule(new ImageModule(factory))
                .WithModule(new WebModule(factory))
                .WithModule(new BlockFinderModule(factory))
                .RunAsync(args)
                .ConfigureAwait(false);
        }
        finally
        {
            // Runs even when Main throws, so the console output stays readable under a debugger.
            if (Debugger.IsAttached)
            {
                Console.WriteLine("Press RETURN to exit.");
                Console.ReadLine();
            }
        }
    }

    private static void SetupLogging(string[] args)
    {
        // IgnoreUnknownArguments lets the module name, the verb and their options pass through
        // while only the logging options are read. If parsing still fails, the error branch
        // returns 0 and Log.Logger stays unconfigured, so nothing is logged.
        new Parser(settings =>
        {
            settings.AutoVersion = false;
            settings.AutoHelp = true;
            settings.CaseInsensitiveEnumValues = true;
            settings.IgnoreUnknownArguments = true;
        }).ParseArguments<CommonOptions>(args).MapResult(
            (CommonOptions opts) =>
            {

                var loggerConfiguration = new LoggerConfiguration()
                    .MinimumLevel.Is(opts.LogLevel);

                if (opts.LogFile != null)
                {
                    loggerConfiguration = loggerConfiguration.WriteTo.File(
                        opts.LogFile,
                        outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss} [{Level:u3}] ({SourceContext:l}) {Message:lj}{NewLine}{Exception}");
                }

                if (opts.LogConsole ?? true)
                {
                    // NT version 6.1 selects the system colour theme, and every other system gets
                    // ANSI escape colours.
                    bool isWin7 = Environment.OSVersion.Platform == PlatformID.Win32NT &&
                                  Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 1;
                    // The console sink accepts every level, but the global minimum set from
                    // --log-level still filters events first.
                    loggerConfiguration = loggerConfiguration.WriteTo.Console(
                        restrictedToMinimumLevel: LogEventLevel.Verbose,
                        outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] ({SourceContext:l}) {Message:lj}{NewLine}{Exception}",
                        theme: isWin7
                            ? Serilog.Sinks.SystemConsole.Themes.SystemConsoleTheme.Colored
                            : Serilog.Sinks.SystemConsole.Themes.AnsiConsoleTheme.Code);
                }


                Log.Logger = loggerConfiguration.CreateLogger();

                return 0;
            },
            errs => 0);
    }
}
