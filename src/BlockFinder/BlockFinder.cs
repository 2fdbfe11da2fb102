/*
 * Turns parsed block-finder options into a BlockFinderExportOptions and runs a BlockFinderExport
 * with it. The constructor reads the world metrics of the source folder once. RunAsync uses those
 * metrics to parse the optional area, converts the CSV field list into enum values, then starts
 * the export. Invalid area or field text throws ArgumentException before any export work starts.
 */
using Serilog;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Unmined.Geometry;
using Unmined.Level.DataSources;
using Unmined.WebExport;
using DynamicModel.Idm;
using Unmined.Core;
using Unmined.Level;

namespace Unmined.Cmd.BlockFinder;
public class BlockFinder
{
    /// <summary>
    /// Shared by every BlockFinder instance and handed to the export, so its log lines carry the
    /// BlockFinder source context.
    /// </summary>
    public static ILogger Logger = Log.ForContext("SourceContext", "BlockFinder");
    private readonly WorldMetrics _worldMetrics;

    public BlockFinder(IFactory factory, BlockFinderOptions options)
    {
        Options = options;
        Factory = factory;
        // Computed at construction, so the source folder is inspected before RunAsync; used only
        // to interpret the area string.
        _worldMetrics = World.GetWorldType(Options.Source)!.Value.GetWorldMetrics();
    }

    public BlockFinderOptions Options { get; }
    
    public IFactory Factory { get; }

    public async Task RunAsync()
    {
        var options = new BlockFinderExportOptions
        {
            LevelPath = Options.Source,
            DimensionId = Level.Dimensions.Parse(Options.DimensionId),
            IgnoreErrors = Options.IgnoreErrors,
            BlockExpression = Options.BlockExpression,
            TopY = Options.TopY,
            BottomY = Options.BottomY,
        };

        var areaRect = BlockRect.Empty;
        if (!string.IsNullOrEmpty(Options.Area))
        {
            if (!ParsingTools.TryParseArea(Options.Area, out areaRect, _worldMetrics))
                throw new ArgumentException("Invalid area");
        }

        options.AreaRect = areaRect;
        options.Destination = Options.Destination;
        options.CsvHeader = Options.CsvHeader ?? true;
        options.CsvSeparator = Options.CsvSeparator;

        // Splits on commas, trims and drops empty entries, then matches names case-insensitively,
        // so "Block, x ,,Y" yields three fields for block, x and y, in that order.
        options.CsvFields = Options.CsvFields.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries)
            .Select(s =>
            {
                if (!Enum.TryParse<BlockFinderExportCsvField>(s, true, out var field))
                {
                    throw new ArgumentException("Invalid CSV field: " + s);
                }
                return field;
            })
            .ToArray();

        await new BlockFinderExport(options, Factory, Logger).RunAsync(Logger, CancellationToken.None);
    }
}
