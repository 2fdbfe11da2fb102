// Part of the plain stand-in for the maker's renderer library.
namespace Unmined.Core.ChunkProcessor;

public static class RegionChunkProcessorService
{
    /// <summary>
    /// How many regions the renderer works on at once.
    /// </summary>
    public static int MaxDegreeOfParallelism { get; private set; } = Environment.ProcessorCount;

    /// <summary>
    /// A count of 0 or less means the processor count.
    /// </summary>
    public static void UpdateOptions(int count) => MaxDegreeOfParallelism = count > 0 ? count : Environment.ProcessorCount;
}
