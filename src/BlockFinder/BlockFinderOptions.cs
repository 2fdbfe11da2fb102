/*
 * Declares the command-line options of the dump verb, which BlockFinder.RunAsync reads and copies
 * into the export options; shared options come from the CommonOptions base.
 */
using CommandLine;

namespace Unmined.Cmd.BlockFinder;

[Verb("dump", HelpText = "Dump all coordinates of specified blocks")]
public class BlockFinderOptions : CommonOptions
{
    [Option("world", Required=true, HelpText = "Game folder to read.")]
    public string Source { get; set; }

    /// <summary>
    /// Passed to Level.Dimensions.Parse as given, including when null.
    /// </summary>
    [Option("dimension", Required = false, HelpText = "Dimension name or number to read (overworld, nether, end).")]
    public string? DimensionId { get; set; }

    [Option("block", Required = true, HelpText = "Block matching expression")]
    public string BlockExpression { get; set; }

    [Option("topY", Required = false, HelpText = "Highest Y coordinate to process")]
    public int? TopY { get; set; }

    [Option("bottomY", Required = false, HelpText = "Lowest Y coordinate to process")]
    public int? BottomY { get; set; }

    /// <summary>
    /// Parsed against the world metrics of the source folder; text that does not parse aborts the
    /// run with "Invalid area".
    /// </summary>
    [Option('a', "area", Required = false, HelpText = "Area to process. See README for syntax.")]
    public string? Area { get; set; }

    [Option('c', HelpText = "Continue on chunk errors")]
    public bool IgnoreErrors { get; set; }

    /// <summary>
    /// Field names are matched case-insensitively; the default lists z before y.
    /// </summary>
    [Option("csv-fields", HelpText = "Comma separated list of fields to include in the CSV output (possible fields: block, state, x, y, z)", Default = "block,state,x,z,y")]
    public string CsvFields { get; set; }
    [Option("csv-separator", HelpText = "Character that separates fields in the CSV output", Default = ';')]
    public char CsvSeparator { get; set; }
    /// <summary>
    /// Nullable, so BlockFinder falls back to true when no value is set.
    /// </summary>
    [Option("csv-header", HelpText = "Include header in the CSV output", Default = true)]
    public bool? CsvHeader { get; set; }

    [Option("output", Required = false, HelpText = "Output file name (output goes to the console if not specified)")]
    public string? Destination { get; set; }
}
