/*
 * Runs the blockfind dump command through Cli on the sample world and checks the CSV rows it
 * writes. Dump adds the world and an output file in a fresh temp folder, requires exit code 0 and
 * returns the file's lines, so each test names only the search and CSV options it varies.
 */
namespace Unmined.Cmd.Tests;

using Xunit;

public class BlockFinderTests
{
    private static async Task<string[]> Dump(params string[] options)
    {
        string file = Path.Combine(Cli.TempDir(), "blocks.csv");
        var (code, _) = await Cli.Run(["blockfind", "dump", "--world", Cli.World, "--output", file, .. options]);
        Assert.Equal(0, code);
        return File.ReadAllLines(file);
    }

    [Fact]
    public async Task DumpsTheDiamondOreToTheConsole()
    {
        var (code, output) = await Cli.Run("blockfind", "dump", "--world", Cli.World, "--block", "diamond_ore", "--log-console", "false");

        Assert.Equal(0, code);
        // Default rows follow the header block;state;x;z;y, so the first ore lies at x -7, z 9, y
        // -30.
        Assert.Contains("block;state;x;z;y\nminecraft:diamond_ore;;-7;9;-30\nminecraft:diamond_ore;;3;5;12\n", output);
    }

    [Fact]
    public async Task CsvOptionsShapeTheRows()
    {
        Assert.Equal(
            ["20,61,3,axis=y", "20,62,3,axis=y"],
            await Dump("--block", "*_log", "--csv-fields", "x,y,z,state", "--csv-separator", ",", "--csv-header", "false"));
    }

    [Fact]
    public async Task YLimitsAreaAndDimensionNarrowTheSearch()
    {
        Assert.Equal(["minecraft:diamond_ore;;-7;9;-30"], await Dump("--block", "diamond_ore", "--csv-header", "false", "--topY", "0"));
        Assert.Equal(["minecraft:diamond_ore;;3;5;12"], await Dump("--block", "diamond_ore", "--csv-header", "false", "--bottomY", "0"));
        // The area c(0,0,1,1) is chunk 0,0, blocks 0 to 15 on both axes, which holds the ore at
        // 3,5 but not the one at -7,9.
        Assert.Equal(["minecraft:diamond_ore;;3;5;12"], await Dump("--block", "diamond_ore", "--csv-header", "false", "-a", "c(0,0,1,1)"));
        Assert.Equal(["minecraft:nether_quartz_ore;;8;8;20"], await Dump("--block", "nether_quartz_ore", "--csv-header", "false", "--dimension", "nether"));
    }

    [Fact]
    public async Task UnknownCsvFieldStopsTheRun()
    {
        await Assert.ThrowsAsync<ArgumentException>(() => Dump("--block", "diamond_ore", "--csv-fields", "x,height"));
    }
}
