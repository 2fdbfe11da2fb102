// Part of the plain stand-in for the maker's renderer library: the blocks of a chunk as read from a world.
namespace Unmined.Level.Abstractions.DataSources;

public record BlockState(string Name, IReadOnlyDictionary<string, string> Properties)
{
    public bool IsAir => Name is "minecraft:air" or "minecraft:cave_air" or "minecraft:void_air";
}

/// <summary>
/// 16x16x16 blocks: palette indices packed into longs, at least 4 bits each and no entry spanning
/// two longs; a one-entry palette has no data.
/// </summary>
public record ChunkSection(int Y, BlockState[] Palette, long[]? Data)
{
    /// <summary>
    /// The block at index y * 256 + z * 16 + x.
    /// </summary>
    public BlockState this[int index]
    {
        get
        {
            if (Data is null)
            {
                return Palette[0];
            }

            int bits = Math.Max(4, 32 - int.LeadingZeroCount(Palette.Length - 1));
            int perLong = 64 / bits;
            return Palette[(int)((ulong)Data[index / perLong] >> (index % perLong * bits) & ((1UL << bits) - 1))];
        }
    }
}

/// <summary>
/// A chunk at chunk coordinates X, Z; its sections are ordered by Y.
/// </summary>
public record Chunk(int X, int Z, IReadOnlyList<ChunkSection> Sections)
{
    /// <summary>
    /// The blocks from bottomY to topY inclusive in world coordinates, ordered by y, z, x.
    /// </summary>
    public IEnumerable<(int X, int Y, int Z, BlockState Block)> GetBlocks(int bottomY, int topY)
    {
        foreach (ChunkSection section in Sections)
        {
            if (section.Y * 16 + 15 < bottomY || section.Y * 16 > topY)
            {
                continue;
            }

            for (int i = 0; i < 4096; i++)
            {
                int y = section.Y * 16 + (i >> 8);
                if (y >= bottomY && y <= topY)
                {
                    yield return (X * 16 + (i & 15), y, Z * 16 + (i >> 4 & 15), section[i]);
                }
            }
        }
    }
}
