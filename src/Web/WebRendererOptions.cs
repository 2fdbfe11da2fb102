/*
 * Declares the command-line options of the web map render verb, adding output settings to the
 * shared CommonRenderOptions base: output folder, zoom range, grid and map center defaults, and
 * image encoding. Nullable properties let a consumer tell an omitted option from an explicit false
 * or zero.
 */
using CommandLine;
using Unmined.Core.Tiles.ImageSharp;

namespace Unmined.Cmd.Web;

[Verb("render", HelpText = "Render map for web")]
public class WebRendererOptions : CommonRenderOptions
{
    [Option("world", Required=true, HelpText = "Game folder to read.")]
    public string Source { get; set; }

    [Option("dimension", Required = false, HelpText = "Dimension name or number to read (overworld, nether, end).")]
    public string? DimensionId { get; set; }

    [Option("topY", Required = false, HelpText = "Highest Y coordinate to show (for cave maps)")]
    public int? TopY { get; set; }

    [Option("bottomY", Required = false, HelpText = "Lowest Y coordinate to show")]
    public int? BottomY { get; set; }

    [Option("gndxray", Required = false, HelpText = "Use underground x-ray (for cave maps to make the ground transparent)")]
    public bool? UseUndergroundXRay { get; set; }

    [Option("output", Required=true, HelpText = "Output folder.")]
    public string Destination { get; set; }

    [Option('a', "area", Required = false, HelpText = "Area to process. See README for syntax.")]
    public string? Area { get; set; }

    [Option('f', "force", HelpText = "Update all regions, not just the changed ones.")]
    public bool Force { get; set; }

    [Option('c', HelpText = "Continue on chunk errors")]
    public bool IgnoreErrors { get; set; }

    /// <summary>
    /// Defaults of 6 zoom-out and 0 zoom-in levels apply when the options are omitted.
    /// </summary>
    [Option("zoomout", Required = false, HelpText = "Zoom out levels", Default = 6)]
    public int ZoomOutLevels { get; set; }

    [Option("zoomin", Required = false, HelpText = "Zoom in levels", Default = 0)]
    public int ZoomInLevels { get; set; }

    [Option("night", Required = false, HelpText = "Use night mode")]
    public bool? UseNightMode { get; set; }

    /// <summary>
    /// Plain bool, so player data is exported only when the switch is present.
    /// </summary>
    [Option("players", Required = false, HelpText = "Export player data")]
    public bool Players { get; set; }

    [Option("mapsettings", Required = false, HelpText = "Load map settings from file")]
    public string? SettingsFile { get; set; }

    [Option("background", Required = false, HelpText = "Background color #rrggbb")]
    public string? Background { get; set; }

    [Option("chunkprocessors", Required = false, HelpText = "Number of chunks processed at the same time")]
    public int ChunkProcessorCount { get; set; }

    /// <summary>
    /// Separate from EnableGrid; both are nullable, so an omitted switch is distinguishable from
    /// false.
    /// </summary>
    [Option("showgrid", Required = false, HelpText = "Show grid by default")]
    public bool? ShowGrid { get; set; }

    [Option("enablegrid", Required = false, HelpText = "Enable grid")]
    public bool? EnableGrid { get; set; }

    /// <summary>
    /// Nullable, so an omitted center differs from an explicit coordinate of 0.
    /// </summary>
    [Option("centerx", Required = false, HelpText = "Map center X")]
    public int? CenterX { get; set; }

    [Option("centerz", Required = false, HelpText = "Map center Z")]
    public int? CenterZ { get; set; }

    /// <summary>
    /// The initializer repeats the attribute default, so an instance created without the parser
    /// also starts with Jpeg.
    /// </summary>
    [Option("imageformat", Required = false, HelpText = "Image format (png, jpeg, bmp, webp, tiff, pbm). Default is jpeg.", Default = ImageFormat.Jpeg)]
    public ImageFormat ImageFormat { get; set; } = ImageFormat.Jpeg;

    /// <summary>
    /// A plain string rather than an enum, so the parser stores any text given.
    /// </summary>
    [Option("webp-format", Required = false, HelpText = "WEBP file format (lossy, lossless)", Default = "lossless")]
    public string WebpFormat { get; set; } = "lossless";

    /// <summary>
    /// The 0..6 range is stated only in the help text; the parser stores any integer given.
    /// </summary>
    [Option("webp-method", Required = false, HelpText = "WEBP encoding method (0..6; 0 = fast, 6 = slower and better)", Default = 4)]
    public int WebpMethod { get; set; } = 4;

    /// <summary>
    /// Like the method option, the attribute and the initializer both default to the same value,
    /// 75.
    /// </summary>
    [Option("webp-quality", Required = false, HelpText = "WEBP quality (0..100; 0 = fast, 100 = slower and better)", Default = 75)]
    public int WebpQuality { get; set; } = 75;
}
