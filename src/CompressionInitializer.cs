/*
 * Installs SharpZipLib-backed ZLib and GZip compressors into the shared Compression slots; Program
 * calls it once at startup, before the modules run.
 */
namespace Unmined.Cmd;

using Unmined.Minecraft.Compression;
using Unmined.Minecraft.Compression.SharpZipLib;

public static class CompressionInitializer
{
    public static void InitializeCompression()
    {
        // Use SharpZipLibs Zlib/GZip implementations in unmined.cli.

        Compression.ZLib = new SharpZipLibZlibCompressor();
        Compression.GZip = new SharpZipLibGZipCompressor();
    }
}
