// Part of the plain stand-in for the maker's renderer library: draws plain colours, no textures.
namespace Unmined.Core.Render.Terrain;

using System.Collections.Concurrent;
using Serilog;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Unmined.Core.ChunkProcessor;
using Unmined.Core.Model.Workspaces;
using Unmined.Geometry;
using Unmined.Level.Abstractions.DataSources;
using Unmined.Level.DataSources;
using Unmined.WebExport;

public enum ShadowMode
{
    Shadows2d,
    Shadows3d,
    Shadows3do
}

/// <summary>
/// A column's colour is a stable colour made from the name of its highest non-air block within the
/// slicer's limits, halved in night mode; a column with no block is the background colour, or
/// transparent without one. Shadows, block models, x-ray and resources are logged, not drawn.
/// </summary>
public class TerrainRenderer
{
    private readonly ConcurrentDictionary<(int X, int Z), Rgba32[]> _chunks = new();
    private readonly Rgba32 _background;

    public TerrainRenderer(RenderExportOptions options, IWorkspaceMapSettings settings, ILogger logger)
    {
        Options = options;
        Slicer = settings.SlicerSettings!;
        Renderer = settings.RendererSettings!;
        Logger = logger;
        _background = options.BackgroundColor is null ? default : Color.ParseHex(options.BackgroundColor).ToPixel<Rgba32>();

        Logger.Information(
            "Rendering dimension {Dimension} with topY {TopY} (limit on: {UseTopY}), bottomY {BottomY} (limit on: {UseBottomY}), night mode {Night}, background {Background}",
            options.DimensionId, Slicer.TopY, Slicer.UseTopY, Slicer.BottomY, Slicer.UseBottomY, Renderer.NightMode, options.BackgroundColor);
        Logger.Information(
            "Taken but not drawn by this plain renderer: underground x-ray {XRay}, shadows {Shadows} ({ShadowMode}), block models {BlockModels}, client JAR {Jar}, resource pack {Pack}",
            Slicer.UseUndergroundXRay, Renderer.Shadows, Renderer.ShadowMode, Renderer.UseBlockModels, options.JavaClientJarFileName, options.BedrockVanillaResourcePackFileName);
    }

    public RenderExportOptions Options { get; }

    public ISlicerSettings Slicer { get; }

    public IRendererSettings Renderer { get; }

    public ILogger Logger { get; }

    /// <summary>
    /// Block count for a pixel count at a zoom level: at zoom z >= 0 a block is 2^z pixels, at
    /// z &lt; 0 a pixel is 2^-z blocks.
    /// </summary>
    public static int ToBlocks(int pixels, int zoom) => zoom >= 0 ? pixels >> zoom : pixels << -zoom;

    public static int ToPixels(int blocks, int zoom) => zoom >= 0 ? blocks << zoom : (blocks + (1 << -zoom) - 1) >> -zoom;

    /// <summary>
    /// Reads the dimension's region files, as many at once as RegionChunkProcessorService allows,
    /// and returns the blocks of the chunks present.
    /// </summary>
    public BlockRect Load()
    {
        int topY = Slicer.UseTopY ? Slicer.TopY : int.MaxValue;
        int bottomY = Slicer.UseBottomY ? Slicer.BottomY : int.MinValue;
        Parallel.ForEach(
            WorldReader.GetRegionFiles(Options.LevelPath, Options.DimensionId),
            new ParallelOptions { MaxDegreeOfParallelism = RegionChunkProcessorService.MaxDegreeOfParallelism },
            regionFile =>
            {
                foreach (Chunk chunk in WorldReader.ReadChunks(regionFile, Options.IgnoreErrors, Logger))
                {
                    var colors = new Rgba32[256];
                    foreach (var (x, _, z, block) in chunk.GetBlocks(bottomY, topY))
                    {
                        if (!block.IsAir)
                        {
                            colors[(z & 15) * 16 + (x & 15)] = ColorOf(block.Name);
                        }
                    }

                    _chunks[(chunk.X, chunk.Z)] = colors;
                }
            });

        if (_chunks.IsEmpty)
        {
            return BlockRect.Empty;
        }

        int minX = _chunks.Keys.Min(c => c.X), minZ = _chunks.Keys.Min(c => c.Z);
        return new ChunkRect(minX, minZ, _chunks.Keys.Max(c => c.X) - minX + 1, _chunks.Keys.Max(c => c.Z) - minZ + 1)
            .ToBlockRect(new WorldMetrics());
    }

    /// <summary>
    /// Draws width x height pixels whose top left pixel shows block (left, top); only the blocks
    /// inside area are drawn. Bounds are the pixels that show a block (empty when none does).
    /// </summary>
    public Image<Rgba32> Draw(BlockRect area, int left, int top, int width, int height, int zoom, out Rectangle bounds)
    {
        var image = new Image<Rgba32>(width, height, _background);
        int minX = width, minY = height, maxX = -1, maxY = -1;
        for (int py = 0; py < height; py++)
        {
            for (int px = 0; px < width; px++)
            {
                int x = left + ToBlocks(px, zoom), z = top + ToBlocks(py, zoom);
                if (area.Contains(x, z) && _chunks.TryGetValue((x >> 4, z >> 4), out var colors) &&
                    colors[(z & 15) * 16 + (x & 15)] is { A: > 0 } color)
                {
                    image[px, py] = color;
                    (minX, minY, maxX, maxY) = (Math.Min(minX, px), Math.Min(minY, py), Math.Max(maxX, px), Math.Max(maxY, py));
                }
            }
        }

        bounds = maxX < 0 ? Rectangle.Empty : Rectangle.FromLTRB(minX, minY, maxX + 1, maxY + 1);
        return image;
    }

    private Rgba32 ColorOf(string name)
    {
        uint hash = 2166136261;
        foreach (char c in name)
        {
            hash = (hash ^ c) * 16777619;
        }

        int shift = Renderer.NightMode ? 1 : 0;
        return new Rgba32((byte)((byte)hash >> shift), (byte)((byte)(hash >> 8) >> shift), (byte)((byte)(hash >> 16) >> shift), 255);
    }
}
