// Part of the plain stand-in for the maker's renderer library: the codecs the world reader inflates with.
namespace Unmined.Minecraft.Compression;

public interface ICompressor
{
    Stream Decompress(Stream input);
}

/// <summary>
/// The process-wide codecs; the program sets them before any world data is read.
/// </summary>
public static class Compression
{
    public static ICompressor ZLib { get; set; } = null!;

    public static ICompressor GZip { get; set; } = null!;
}
