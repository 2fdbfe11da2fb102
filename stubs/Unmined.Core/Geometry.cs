// Part of the plain stand-in for the maker's renderer library: rectangles and world metrics.
namespace Unmined.Geometry;

/// <summary>
/// 16 blocks a chunk, 32 chunks a region.
/// </summary>
public readonly struct WorldMetrics
{
    public int ChunkSize => 16;

    public int RegionSize => 32;
}

public readonly record struct IntRect(int X, int Z, int Width, int Height)
{
    public static IntRect Empty => default;

    /// <summary>
    /// Right and bottom are exclusive.
    /// </summary>
    public static IntRect FromLtrb(int left, int top, int right, int bottom) => new(left, top, right - left, bottom - top);
}

public readonly record struct BlockRect(int X, int Z, int Width, int Height)
{
    public static BlockRect Empty => default;

    public bool IsEmpty => Width <= 0 || Height <= 0;

    public bool Contains(int x, int z) => x >= X && x < X + Width && z >= Z && z < Z + Height;
}

public readonly record struct ChunkRect(int X, int Z, int Width, int Height)
{
    public BlockRect ToBlockRect(WorldMetrics metrics) =>
        new(X * metrics.ChunkSize, Z * metrics.ChunkSize, Width * metrics.ChunkSize, Height * metrics.ChunkSize);
}

public readonly record struct RegionRect(int X, int Z, int Width, int Height)
{
    public BlockRect ToBlockRect(WorldMetrics metrics) =>
        new ChunkRect(X * metrics.RegionSize, Z * metrics.RegionSize, Width * metrics.RegionSize, Height * metrics.RegionSize).ToBlockRect(metrics);
}
