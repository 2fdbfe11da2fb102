// Part of the plain stand-in for the maker's renderer library: codecs handing on to SharpZipLib.
namespace Unmined.Minecraft.Compression.SharpZipLib;

using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

public class SharpZipLibZlibCompressor : ICompressor
{
    public Stream Decompress(Stream input) => new InflaterInputStream(input);
}

public class SharpZipLibGZipCompressor : ICompressor
{
    public Stream Decompress(Stream input) => new GZipInputStream(input);
}
