// Part of the plain stand-in for the maker's renderer library: world type and dimensions.
namespace Unmined.Level;

using Unmined.Geometry;

public enum WorldType
{
    Java
}

public static class World
{
    /// <summary>
    /// The Java world type where level.dat exists, else null.
    /// </summary>
    public static WorldType? GetWorldType(string path) =>
        File.Exists(Path.Combine(path, "level.dat")) ? WorldType.Java : null;

    public static WorldMetrics GetWorldMetrics(this WorldType worldType) => new();
}

public static class Dimensions
{
    /// <summary>
    /// Null, empty, overworld and 0 give 0; nether and -1 give -1; end and 1 give 1, ignoring case.
    /// </summary>
    public static int Parse(string? dimension) =>
        dimension?.ToLowerInvariant() switch
        {
            null or "" or "overworld" or "0" => 0,
            "nether" or "-1" => -1,
            "end" or "1" => 1,
            _ => throw new ArgumentException($"Unknown dimension: {dimension}")
        };

    public static string GetRegionFolder(string levelPath, int dimensionId) =>
        Path.Combine(levelPath, dimensionId switch { -1 => "DIM-1", 1 => "DIM1", _ => "" }, "region");
}
