// Part of the plain stand-in for the maker's renderer library: one image of the world.
namespace Unmined.WebExport;

using DynamicModel.Idm;
using Serilog;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Processing;
using Unmined.Core.Model.Workspaces;
using Unmined.Core.Render.Terrain;

public class ImageMapExport
{
    private readonly IWorkspaceMapSettings _settings;

    public ImageMapExport(ImageMapExportOptions options, IFactory factory, IWorkspaceMapSettings settings, ILogger logger)
    {
        Options = options;
        _settings = settings;
        Logger = logger;
    }

    public ImageMapExportOptions Options { get; }

    public ILogger Logger { get; }

    /// <summary>
    /// Trim cuts the image to the pixels that show a block; the format follows the output file's
    /// extension.
    /// </summary>
    public async Task RunAsync(CancellationToken cancellationToken)
    {
        var renderer = new TerrainRenderer(Options, _settings, Logger);
        var present = renderer.Load();
        var area = Options.AreaRect.IsEmpty ? present : Options.AreaRect;

        using var image = renderer.Draw(
            area, area.X, area.Z,
            TerrainRenderer.ToPixels(area.Width, Options.Zoom), TerrainRenderer.ToPixels(area.Height, Options.Zoom),
            Options.Zoom, out var bounds);
        if (Options.Trim && !bounds.IsEmpty)
        {
            image.Mutate(context => context.Crop(bounds));
        }

        await image.SaveAsync(Options.OutputFileName, cancellationToken);
        Logger.Information("Image {File} written: {Width}x{Height} pixels", Options.OutputFileName, image.Width, image.Height);
    }
}
