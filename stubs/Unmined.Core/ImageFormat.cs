// Part of the plain stand-in for the maker's renderer library: tile formats, encoded with ImageSharp.
namespace Unmined.Core.Tiles.ImageSharp;

using SixLabors.ImageSharp.Formats.Webp;

public enum ImageFormat
{
    Png,
    Jpeg,
    Bmp,
    Webp,
    Tiff,
    Pbm
}

public class ImageFormatSettings
{
    public WebpFileFormatType WebpFileFormat { get; set; }

    public WebpEncodingMethod WebpMethod { get; set; }

    public int WebpQuality { get; set; }
}
