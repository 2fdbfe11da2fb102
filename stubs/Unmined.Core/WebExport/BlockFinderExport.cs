// Part of the plain stand-in for the maker's renderer library: a CSV of the blocks that match.
namespace Unmined.WebExport;

using System.Globalization;
using System.Text.RegularExpressions;
using DynamicModel.Idm;
using Serilog;
using Unmined.Level.DataSources;

public class BlockFinderExport
{
    public BlockFinderExport(BlockFinderExportOptions options, IFactory factory, ILogger logger)
    {
        Options = options;
        Logger = logger;
    }

    public BlockFinderExportOptions Options { get; }

    public ILogger Logger { get; }

    /// <summary>
    /// Rows follow the reading order: region files by name, chunks in file order, blocks by y, z, x.
    /// </summary>
    public async Task RunAsync(ILogger logger, CancellationToken cancellationToken)
    {
        var patterns = Options.BlockExpression
            .Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries)
            .Select(name => new Regex("^" + Regex.Escape(name.Contains(':') ? name : "minecraft:" + name).Replace(@"\*", ".*") + "$"))
            .ToArray();
        var matches = new Dictionary<string, bool>();

        await using var file = Options.Destination is null ? null : new StreamWriter(Options.Destination);
        TextWriter writer = file ?? Console.Out;
        string separator = Options.CsvSeparator.ToString();
        if (Options.CsvHeader)
        {
            await writer.WriteLineAsync(string.Join(separator, Options.CsvFields.Select(field => field.ToString().ToLowerInvariant())));
        }

        int count = 0;
        foreach (string regionFile in WorldReader.GetRegionFiles(Options.LevelPath, Options.DimensionId))
        {
            foreach (var chunk in WorldReader.ReadChunks(regionFile, Options.IgnoreErrors, logger))
            {
                foreach (var (x, y, z, block) in chunk.GetBlocks(Options.BottomY ?? int.MinValue, Options.TopY ?? int.MaxValue))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    if (!Options.AreaRect.IsEmpty && !Options.AreaRect.Contains(x, z))
                    {
                        continue;
                    }

                    if (!matches.TryGetValue(block.Name, out bool match))
                    {
                        matches[block.Name] = match = patterns.Any(pattern => pattern.IsMatch(block.Name));
                    }

                    if (match)
                    {
                        count++;
                        await writer.WriteLineAsync(string.Join(separator, Options.CsvFields.Select(field => field switch
                        {
                            BlockFinderExportCsvField.Block => block.Name,
                            BlockFinderExportCsvField.State => string.Join(",", block.Properties.Select(p => $"{p.Key}={p.Value}")),
                            BlockFinderExportCsvField.X => x.ToString(CultureInfo.InvariantCulture),
                            BlockFinderExportCsvField.Y => y.ToString(CultureInfo.InvariantCulture),
                            _ => z.ToString(CultureInfo.InvariantCulture)
                        })));
                    }
                }
            }
        }

        await writer.FlushAsync(cancellationToken);
        logger.Information("{Count} matching blocks found", count);
    }
}
