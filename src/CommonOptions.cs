/*
 * Base command-line options for logging; Program parses them from the raw argument array to
 * configure Serilog before any module runs.
 */
namespace Unmined.Cmd;

using CommandLine;
using Serilog.Events;

public class CommonOptions
{
    [Option("log-level", Required = false, Default = LogEventLevel.Information,
        HelpText = "Logging level. Accepted values: verbose, debug, information, warning, error, fatal")]
    public LogEventLevel LogLevel { get; set; }


    /// <summary>
    /// This is nullable so an absent flag can be told apart, and SetupLogging treats null as true.
    /// </summary>
    [Option("log-console", HelpText = "Log to console (true/false)", Default = true, Required = false)]
    public bool? LogConsole { get; set; }

    [Option("log-file", HelpText = "Name of the file to log to", Required = false)]
    public string? LogFile { get; set; }
}
