/*
 * Runs a web map export from command-line options. RunAsync copies the options into
 * WebMapExportOptions, sets the chunk processor count and parses an optional area. It then loads
 * map settings from a JSON file or starts from empty ones, overrides the slicer and renderer
 * settings with any options given, and awaits WebMapExport. Invalid WebP settings or area text
 * throw ArgumentException before the export starts.
 */
namespace Unmined.Cmd.Web;

using DynamicModel.Idm;
using DynamicModel.Idm.Json;
using SixLabors.ImageSharp.Formats.Webp;
using Unmined.Core;
using Unmined.Core.ChunkProcessor;
using Unmined.Core.Model.Workspaces;
using Unmined.Core.Tiles.ImageSharp;
using Unmined.Geometry;
using Unmined.Level;
using Unmined.Level.Abstractions.DataSources;
using Unmined.Level.DataSources;
using Unmined.Project;
using Unmined.WebExport;

public class WebRenderer
{
    public static Serilog.ILogger Logger = Serilog.Log.ForContext("SourceContext", "Web");

    public WebRenderer(IFactory factory, WebRendererOptions options)
    {
        Options = options;
        Factory = factory;
    }

    public WebRendererOptions Options { get; }

    public IFactory Factory { get; }

    public async Task RunAsync()
    {
        // A destination of "none" gives a null output path. The zoom signs are forced, so zoom-out
        // levels of 2 or -2 both give MinZoom -2, and MaxZoom is never negative. The grid flags
        // default to true and the centre defaults to 0,0. WebpMethod is parsed from its text form,
        // and a WebpQuality of 150 is clamped to 100.
        var webMapExportOptions = new WebMapExportOptions()
        {
            LevelPath = Options.Source,
            OutputPath = Options.Destination == "none" ? null : Options.Destination,
            Force = Options.Force,
            DimensionId = Dimensions.Parse(Options.DimensionId),
            IgnoreErrors = Options.IgnoreErrors,
            ImageFormat = Options.ImageFormat,
            MinZoom = -1 * Math.Abs(Options.ZoomOutLevels),
            MaxZoom = Math.Abs(Options.ZoomInLevels),
            BackgroundColor = Options.Background,
            ShowGrid = Options.ShowGrid ?? true,
            EnableGrid = Options.EnableGrid ?? true,
            IncludePlayers = Options.Players,
            CenterX = Options.CenterX ?? 0,
            CenterZ = Options.CenterZ ?? 0,
            JavaClientJarFileName = Options.JavaClientJarFileName,
            BedrockVanillaResourcePackFileName = Options.BedrockVanillaResourcePackFileName,

            ImageFormatSettings =
            {
                WebpFileFormat = Enum.TryParse(Options.WebpFormat, true, out WebpFileFormatType webpFileFormat) ?
                    webpFileFormat :
                    throw new ArgumentException("Invalid WebpFormat"),

                WebpMethod = Enum.TryParse($"{Options.WebpMethod}", out WebpEncodingMethod webpEncodingMethod) ?
                    webpEncodingMethod :
                    throw new ArgumentException("Invalid WebpMethod"),

                WebpQuality = Math.Clamp(Options.WebpQuality, 0, 100)
            }
        };

        // A static setting applied before the export starts.
        RegionChunkProcessorService.UpdateOptions(Options.ChunkProcessorCount);

        BlockRect blockRect = BlockRect.Empty;

        // The world type is detected from the source path only when an area is given; if detection
        // returns null, .Value throws InvalidOperationException.
        if (!String.IsNullOrEmpty(Options.Area) 
            && !ParsingTools.TryParseArea(Options.Area, out blockRect, World.GetWorldType(Options.Source)!.Value.GetWorldMetrics()))
        {
            throw new ArgumentException("Invalid area");
        }

        // With no area option, BlockRect.Empty is stored here.
        webMapExportOptions.AreaRect = blockRect;

        IWorkspaceMapSettings settings = string.IsNullOrEmpty(Options.SettingsFile) ?
            WorkspaceMap.GetEmptySettings(Factory) :
            LoadMapSettings();

        ISlicerSettings slicerSettings = settings.SlicerSettings!;
        // Each option replaces the loaded setting only when it is given; a null option keeps the
        // value from the file or from the empty defaults.
        slicerSettings.UseUndergroundXRay = Options.UseUndergroundXRay ?? slicerSettings.UseUndergroundXRay;
        slicerSettings.TopY = Options.TopY ?? slicerSettings.TopY;
        slicerSettings.BottomY = Options.BottomY ?? slicerSettings.BottomY;
        // Giving TopY or BottomY switches that limit on, but omitting it never switches off a
        // limit that the settings file enabled.
        slicerSettings.UseTopY = Options.TopY is not null || slicerSettings.UseTopY;
        slicerSettings.UseBottomY = Options.BottomY is not null || slicerSettings.UseBottomY;

        IRendererSettings rendererSettings = settings.RendererSettings!;
        rendererSettings.NightMode = Options.UseNightMode ?? rendererSettings.NightMode;
        rendererSettings.ShadowMode = Options.ShadowMode ?? rendererSettings.ShadowMode;
        // Shadows follows the final mode, so the file's mode survives when --shadows is absent;
        // "false" also maps to null and likewise leaves the file's mode unchanged.
        rendererSettings.Shadows = rendererSettings.ShadowMode is not null;
        rendererSettings.UseBlockModels = Options.UseBlockRender ?? rendererSettings.UseBlockModels;

        await new WebMapExport(webMapExportOptions, Factory, settings, Logger)
            .RunAsync(CancellationToken.None);
    }

    private IWorkspaceMapSettings LoadMapSettings()
    {
        Logger.Information($"Loading map settings from file \"{Options.SettingsFile}\"");

        // RunAsync calls this only when SettingsFile is non-empty. If the file does not exist,
        // File.ReadAllText throws.
        return Factory.DeserializeFromJson<IWorkspaceMapSettings>(File.ReadAllText(Options.SettingsFile!));
    }
}
