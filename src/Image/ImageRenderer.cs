/*
 * Builds an ImageMapExportOptions and a workspace map settings object from the image options, then
 * runs one ImageMapExport. Settings come either from an empty default or from a JSON file. Any
 * slicer or renderer value given on the command line replaces the loaded one. The chunk processor
 * count is pushed to a static service before the export starts.
 */
using DynamicModel.Idm;
using DynamicModel.Idm.Json;
using Serilog;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Unmined.Core;
using Unmined.Core.ChunkProcessor;
using Unmined.Core.Model.Workspaces;
using Unmined.Core.Tiles.ImageSharp;
using Unmined.Geometry;
using Unmined.Level;
using Unmined.Level.DataSources;
using Unmined.Project;
using Unmined.WebExport;

namespace Unmined.Cmd.Image;
public class ImageRenderer
{
    public static ILogger Logger = Log.ForContext("SourceContext", "Image");

    public ImageRenderer(IFactory factory, ImageRendererOptions options)
    {
        Options = options;
        Factory = factory;
    }

    public IFactory Factory { get; }

    public ImageRendererOptions Options { get; }

    public async Task RunAsync()
    {
        // Zoom is clamped to -5..3: 7 becomes 3, -9 becomes -5, and 1 stays 1.
        var config = new ImageMapExportOptions
        {
            LevelPath = Options.Source,
            Trim = Options.Trim,
            OutputFileName = Options.Destination,
            Zoom = Math.Max(Math.Min(Options.Zoom, 3), -5),
            DimensionId = Level.Dimensions.Parse(Options.DimensionId),
            IgnoreErrors = Options.IgnoreErrors,
            BackgroundColor = Options.Background,
            JavaClientJarFileName = Options.JavaClientJarFileName,
            BedrockVanillaResourcePackFileName = Options.BedrockVanillaResourcePackFileName,
        };

        // Static call made before the export is built; the option is forwarded as given, which is
        // 0 when it is not supplied on the command line.
        RegionChunkProcessorService.UpdateOptions(Options.ChunkProcessorCount);

        var areaRect = BlockRect.Empty;
        if (!string.IsNullOrEmpty(Options.Area))
        {
            // World metrics are looked up only when an area is given.
            if (!ParsingTools.TryParseArea(Options.Area, out areaRect, World.GetWorldType(Options.Source)!.Value.GetWorldMetrics()))
            {
                throw new ArgumentException("Invalid area");
            }
        }

        config.AreaRect = areaRect;

        var settings = string.IsNullOrEmpty(Options.SettingsFile) ? WorkspaceMap.GetEmptySettings(Factory) : LoadMapSettings();

        var slicerSettings = settings.SlicerSettings;
        slicerSettings.UseUndergroundXRay = Options.UseUndergroundXRay ?? slicerSettings.UseUndergroundXRay;
        slicerSettings.TopY = Options.TopY ?? slicerSettings.TopY;
        slicerSettings.BottomY = Options.BottomY ?? slicerSettings.BottomY;
        // A given topY forces UseTopY on, but the command line never turns it off: a settings file
        // with UseTopY true and TopY 64, and no --topY, keeps both.
        slicerSettings.UseTopY = Options.TopY != null || slicerSettings.UseTopY;
        slicerSettings.UseBottomY = Options.BottomY != null || slicerSettings.UseBottomY;

        var rendererSettings = settings.RendererSettings;
        rendererSettings.NightMode = Options.UseNightMode ?? rendererSettings.NightMode;
        rendererSettings.ShadowMode = Options.ShadowMode ?? rendererSettings.ShadowMode;
        // Derived after the override, so a shadow mode from either the settings file or the
        // command line enables shadows.
        rendererSettings.Shadows = rendererSettings.ShadowMode != null;
        rendererSettings.UseBlockModels = Options.UseBlockRender ?? rendererSettings.UseBlockModels;

        await new ImageMapExport(config, Factory, settings, Logger).RunAsync(CancellationToken.None);
    }

    private IWorkspaceMapSettings LoadMapSettings()
    {
        Logger.Information($"Loading map settings from file \"{Options.SettingsFile}\"");

        var json = File.ReadAllText(Options.SettingsFile);
        return Factory.DeserializeFromJson<IWorkspaceMapSettings>(json);
    }
}
