// Part of the plain stand-in for the maker's renderer library: the options of the three exports.
namespace Unmined.WebExport;

using Unmined.Core.Tiles.ImageSharp;
using Unmined.Geometry;

public class ExportOptions
{
    public string LevelPath { get; set; } = "";

    public int DimensionId { get; set; }

    public bool IgnoreErrors { get; set; }

    /// <summary>
    /// Empty: the blocks of the chunks present.
    /// </summary>
    public BlockRect AreaRect { get; set; }
}

public class RenderExportOptions : ExportOptions
{
    /// <summary>
    /// #rrggbb; null leaves columns with no block transparent.
    /// </summary>
    public string? BackgroundColor { get; set; }

    public string? JavaClientJarFileName { get; set; }

    public string? BedrockVanillaResourcePackFileName { get; set; }
}

public class ImageMapExportOptions : RenderExportOptions
{
    /// <summary>
    /// Its extension picks the image format.
    /// </summary>
    public string OutputFileName { get; set; } = "";

    public int Zoom { get; set; }

    public bool Trim { get; set; }
}

public class WebMapExportOptions : RenderExportOptions
{
    /// <summary>
    /// Null renders and counts the tiles but writes nothing.
    /// </summary>
    public string? OutputPath { get; set; }

    public bool Force { get; set; }

    public ImageFormat ImageFormat { get; set; }

    public ImageFormatSettings ImageFormatSettings { get; } = new();

    public int MinZoom { get; set; }

    public int MaxZoom { get; set; }

    public bool ShowGrid { get; set; }

    public bool EnableGrid { get; set; }

    public bool IncludePlayers { get; set; }

    public int CenterX { get; set; }

    public int CenterZ { get; set; }
}

public enum BlockFinderExportCsvField
{
    Block,
    State,
    X,
    Y,
    Z
}

public class BlockFinderExportOptions : ExportOptions
{
    /// <summary>
    /// Comma-separated block names; * matches any run of characters, and a name without a
    /// namespace is taken as minecraft:.
    /// </summary>
    public string BlockExpression { get; set; } = "";

    /// <summary>
    /// Null writes to the console.
    /// </summary>
    public string? Destination { get; set; }

    public bool CsvHeader { get; set; }

    public char CsvSeparator { get; set; }

    public BlockFinderExportCsvField[] CsvFields { get; set; } = [];

    public int? TopY { get; set; }

    public int? BottomY { get; set; }
}
