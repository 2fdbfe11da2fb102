// Part of the plain stand-in for the maker's renderer library: the tiles and properties of a web map.
namespace Unmined.WebExport;

using System.Text.Json;
using DynamicModel.Idm;
using Serilog;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Webp;
using Unmined.Core.Model.Workspaces;
using Unmined.Core.Render.Terrain;
using Unmined.Core.Tiles.ImageSharp;
using Unmined.Level;
using Unmined.Level.DataSources;
using Unmined.Minecraft.Compression;

public class WebMapExport
{
    private const int TileSize = 256;

    private readonly IWorkspaceMapSettings _settings;

    public WebMapExport(WebMapExportOptions options, IFactory factory, IWorkspaceMapSettings settings, ILogger logger)
    {
        Options = options;
        _settings = settings;
        Logger = logger;
    }

    public WebMapExportOptions Options { get; }

    public ILogger Logger { get; }

    /// <summary>
    /// Writes tiles/zoom.{zoom}/{tx}.{tz}.{format} for each zoom from MinZoom to MaxZoom, leaving
    /// out tiles with no block, then map.properties.json. Without Force a tile newer than every
    /// region file of the dimension is kept.
    /// </summary>
    public async Task RunAsync(CancellationToken cancellationToken)
    {
        var renderer = new TerrainRenderer(Options, _settings, Logger);
        var present = renderer.Load();
        var area = Options.AreaRect.IsEmpty ? present : Options.AreaRect;
        var newestRegion = WorldReader.GetRegionFiles(Options.LevelPath, Options.DimensionId)
            .Select(File.GetLastWriteTimeUtc).DefaultIfEmpty().Max();
        string extension = Options.ImageFormat.ToString().ToLowerInvariant();
        int rendered = 0, kept = 0;

        for (int zoom = Options.MinZoom; zoom <= Options.MaxZoom; zoom++)
        {
            int blocks = TerrainRenderer.ToBlocks(TileSize, zoom);
            for (int tz = (int)Math.Floor((double)area.Z / blocks); tz * blocks < area.Z + area.Height; tz++)
            {
                for (int tx = (int)Math.Floor((double)area.X / blocks); tx * blocks < area.X + area.Width; tx++)
                {
                    string? path = Options.OutputPath is null ? null : Path.Combine(Options.OutputPath, "tiles", $"zoom.{zoom}", $"{tx}.{tz}.{extension}");
                    if (path is not null && !Options.Force && File.Exists(path) && File.GetLastWriteTimeUtc(path) > newestRegion)
                    {
                        kept++;
                        continue;
                    }

                    using var tile = renderer.Draw(area, tx * blocks, tz * blocks, TileSize, TileSize, zoom, out var bounds);
                    if (bounds.IsEmpty)
                    {
                        continue;
                    }

                    rendered++;
                    if (path is not null)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                        await (Options.ImageFormat == ImageFormat.Webp
                            ? tile.SaveAsync(path, new WebpEncoder
                            {
                                FileFormat = Options.ImageFormatSettings.WebpFileFormat,
                                Method = Options.ImageFormatSettings.WebpMethod,
                                Quality = Options.ImageFormatSettings.WebpQuality
                            }, cancellationToken)
                            : tile.SaveAsync(path, cancellationToken));
                    }
                }
            }
        }

        Logger.Information("{Rendered} tiles rendered, {Kept} kept", rendered, kept);
        if (Options.OutputPath is null)
        {
            return;
        }

        var properties = new
        {
            minZoom = Options.MinZoom,
            maxZoom = Options.MaxZoom,
            imageFormat = extension,
            background = Options.BackgroundColor,
            showGrid = Options.ShowGrid,
            enableGrid = Options.EnableGrid,
            centerX = Options.CenterX,
            centerZ = Options.CenterZ,
            area = new { x = area.X, z = area.Z, width = area.Width, height = area.Height },
            players = Options.IncludePlayers ? ReadPlayers() : null
        };
        Directory.CreateDirectory(Options.OutputPath);
        await File.WriteAllTextAsync(
            Path.Combine(Options.OutputPath, "map.properties.json"),
            JsonSerializer.Serialize(properties, new JsonSerializerOptions { WriteIndented = true }),
            cancellationToken);
    }

    /// <summary>
    /// The players of playerdata/*.dat: uuid, position and dimension.
    /// </summary>
    private List<object> ReadPlayers()
    {
        string folder = Path.Combine(Options.LevelPath, "playerdata");
        var files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.dat").Order(StringComparer.Ordinal) : Enumerable.Empty<string>();
        return files.Select(file =>
        {
            using var stream = Compression.GZip.Decompress(File.OpenRead(file));
            var player = (Dictionary<string, object>)Nbt.Read(stream);
            var position = (List<object>)player["Pos"];
            return (object)new
            {
                uuid = Path.GetFileNameWithoutExtension(file),
                x = position[0],
                y = position[1],
                z = position[2],
                dimension = player.GetValueOrDefault("Dimension")
            };
        }).ToList();
    }
}
