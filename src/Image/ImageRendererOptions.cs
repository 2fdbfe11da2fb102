/*
 * Declares the command-line options of the image module's render verb. ImageRenderer copies them
 * into export options and uses the nullable ones to override loaded map settings. Rendering
 * options shared with other renderers come from the CommonRenderOptions base.
 */
using CommandLine;
using Unmined.Core.Tiles.ImageSharp;

namespace Unmined.Cmd.Image;

[Verb("render", HelpText = "Render single image")]
public class ImageRendererOptions : CommonRenderOptions
{
    [Option("world", Required=true, HelpText = "Game folder to read.")]
    public string Source { get; set; }

    [Option("output", Required=true, HelpText = "Output image file name.")]
    public string Destination { get; set; }

    [Option('a', "area", Required = false, HelpText = "Area to process. See README for syntax.")]
    public string? Area { get; set; }

    [Option("trim", Required = false, HelpText = "Trim the sorrounding transparent pixels from the result image.")]
    public bool Trim { get; set; }

    [Option("dimension", Required = false, HelpText = "Dimension to read (0=Overworld, -1=Nether, 1=End).")]
    public string? DimensionId { get; set; }

    [Option('c', HelpText = "Continue on chunk errors")]
    public bool IgnoreErrors { get; set; }

    /// <summary>
    /// Defaults to 0 when omitted; ImageRenderer clamps values outside -5..3 to the nearest end.
    /// </summary>
    [Option('z', "zoom", Required = false, HelpText = "Zoom level (supported: -5, -4, -3, -2, -1, 0, 1, 2, 3)")]
    public int Zoom { get; set; }

    /// <summary>
    /// When set, also switches UseTopY on in the slicer settings.
    /// </summary>
    [Option("topY", Required = false, HelpText = "Highest Y coordinate to show (for cave maps)")]
    public int? TopY { get; set; }

    [Option("bottomY", Required = false, HelpText = "Lowest Y coordinate to show")]
    public int? BottomY { get; set; }

    /// <summary>
    /// Nullable like the other switches below, so omitting it keeps the value from the map settings
    /// instead of forcing false.
    /// </summary>
    [Option("gndxray", Required = false, HelpText = "Use underground x-ray (for cave maps to make the ground transparent)")]
    public bool? UseUndergroundXRay { get; set; }

    [Option("night", Required = false, HelpText = "Use night mode")]
    public bool? UseNightMode { get; set; }

    [Option("mapsettings", Required = false, HelpText = "Load map settings from file")]
    public string? SettingsFile { get; set; }

    [Option("background", Required = false, HelpText = "Background color #rrggbb")]
    public string? Background { get; set; }

    /// <summary>
    /// Plain int, so omitting it passes 0 to RegionChunkProcessorService.UpdateOptions.
    /// </summary>
    [Option("chunkprocessors", Required = false, HelpText = "Number of chunks processed at the same time")]
    public int ChunkProcessorCount { get; set; }
}
