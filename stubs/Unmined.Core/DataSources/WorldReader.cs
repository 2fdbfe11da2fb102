// Part of the plain stand-in for the maker's renderer library: reads the chunks of Anvil region files.
namespace Unmined.Level.DataSources;

using System.Buffers.Binary;
using Serilog;
using Unmined.Level.Abstractions.DataSources;
using Unmined.Minecraft.Compression;

public static class WorldReader
{
    private static readonly IReadOnlyDictionary<string, string> NoProperties = new Dictionary<string, string>();

    /// <summary>
    /// The r.X.Z.mca files of the dimension's region folder, ordered by name.
    /// </summary>
    public static string[] GetRegionFiles(string levelPath, int dimensionId) =>
        Directory.GetFiles(Dimensions.GetRegionFolder(levelPath, dimensionId), "r.*.*.mca").Order(StringComparer.Ordinal).ToArray();

    /// <summary>
    /// The chunks of a region file in the order of its location table. A chunk that cannot be read
    /// throws, or with ignoreErrors is logged as a warning and skipped.
    /// </summary>
    public static IEnumerable<Chunk> ReadChunks(string regionFile, bool ignoreErrors, ILogger logger)
    {
        byte[] bytes = File.ReadAllBytes(regionFile);
        for (int i = 0; i < 1024; i++)
        {
            int offset = (BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(i * 4)) >> 8) * 4096;
            if (offset == 0)
            {
                continue;
            }

            Chunk? chunk = null;
            try
            {
                chunk = ReadChunk(bytes, offset);
            }
            catch (Exception e) when (ignoreErrors)
            {
                logger.Warning("Skipping chunk {Index} of {File}: {Error}", i, regionFile, e.Message);
            }
            catch (Exception e)
            {
                throw new InvalidDataException($"Chunk {i} of {regionFile} cannot be read", e);
            }

            if (chunk is not null)
            {
                yield return chunk;
            }
        }
    }

    private static Chunk ReadChunk(byte[] bytes, int offset)
    {
        int length = BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(offset));
        var payload = new MemoryStream(bytes, offset + 5, length - 1);
        using Stream stream = bytes[offset + 4] switch
        {
            1 => Compression.GZip.Decompress(payload),
            2 => Compression.ZLib.Decompress(payload),
            var type => throw new InvalidDataException($"Unknown compression type {type}")
        };

        var root = (Dictionary<string, object>)Nbt.Read(stream);
        var sections = ((List<object>)root["sections"]).Cast<Dictionary<string, object>>()
            .Where(section => section.ContainsKey("block_states"))
            .Select(section =>
            {
                var states = (Dictionary<string, object>)section["block_states"];
                var palette = ((List<object>)states["palette"]).Cast<Dictionary<string, object>>()
                    .Select(entry => new BlockState(
                        (string)entry["Name"],
                        entry.TryGetValue("Properties", out var properties)
                            ? ((Dictionary<string, object>)properties).ToDictionary(p => p.Key, p => (string)p.Value)
                            : NoProperties))
                    .ToArray();
                return new ChunkSection((sbyte)section["Y"], palette, states.GetValueOrDefault("data") as long[]);
            })
            .OrderBy(section => section.Y)
            .ToList();

        return new Chunk((int)root["xPos"], (int)root["zPos"], sections);
    }
}
