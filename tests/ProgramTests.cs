/*
 * Checks the program's entry: module lookup, help output, logging options, and the area syntax
 * that ParsingTools.TryParseArea accepts.
 */
namespace Unmined.Cmd.Tests;

using Serilog;
using Unmined.Geometry;
using Xunit;

public class ProgramTests
{
    [Fact]
    public async Task NoOrUnknownModulePrintsUsage()
    {
        var (code, output) = await Cli.Run();
        Assert.Equal(-1, code);
        Assert.Contains("Available modules:", output);
        Assert.Contains("blockfind", output);

        (code, output) = await Cli.Run("maps", "render");
        Assert.Equal(-1, code);
        Assert.Contains("Module 'maps' not found.", output);
    }

    [Fact]
    public async Task HelpAndMissingRequiredOptionPrintHelp()
    {
        // The module name matches regardless of case, and help exits with 1, as a missing required
        // option does.
        var (code, output) = await Cli.Run("IMAGE", "help", "render");
        Assert.Equal(1, code);
        Assert.Contains("--zoom", output);

        (code, output) = await Cli.Run("blockfind", "dump", "--world", Cli.World);
        Assert.Equal(1, code);
        Assert.Contains("Required option 'block' is missing.", output);
    }

    [Fact]
    public async Task LoggingOptionsPickTheSinksAndLevel()
    {
        string folder = Cli.TempDir();
        // maps is not a module, yet the startup line still reaches the log file; closing the
        // logger flushes both files before they are read, and the warning level drops that
        // information line.
        var (_, output) = await Cli.Run("maps", "--log-console", "false", "--log-file", Path.Combine(folder, "info.log"));
        await Cli.Run("maps", "--log-level", "warning", "--log-file", Path.Combine(folder, "warning.log"));
        await Log.CloseAndFlushAsync();

        Assert.DoesNotContain("(main)", output);
        Assert.Contains("[INF] (main) uNmINeD command line interface", File.ReadAllText(Path.Combine(folder, "info.log")));
        Assert.Equal("", File.ReadAllText(Path.Combine(folder, "warning.log")));
    }

    [Theory]
    [InlineData("b(1,-2,3,4)", 1, -2, 3, 4)]
    [InlineData(" c ( -1 , 0 , 2 , 1 ) ", -16, 0, 32, 16)]
    [InlineData("r(0,-1,1,1)", 0, -512, 512, 512)]
    [InlineData("b((0,0),(15,15))", 0, 0, 16, 16)]
    [InlineData("c((-1,-1),(0,0))", -16, -16, 32, 32)]
    public void AreaIsReadInBlocksWithRightAndBottomInclusive(string area, int x, int z, int width, int height)
    {
        // Areas are read in blocks: c(-1,0,2,1) puts chunk -1 at block -16 and makes two 16-block
        // chunks 32 wide; r(0,-1,1,1) starts at z -512 with 512-block regions; corner pairs
        // include the far corner, so (0,0),(15,15) is 16 wide.
        Assert.True(ParsingTools.TryParseArea(area, out var rect, new WorldMetrics()));
        Assert.Equal(new BlockRect(x, z, width, height), rect);
    }

    [Theory]
    [InlineData("")]
    [InlineData("B(1,2,3,4)")]
    [InlineData("b((0,0),(1,1),(2,2))")]
    public void AreaMatchingNeitherFormIsRefused(string area)
    {
        // A refused area also sets rect to BlockRect.Empty, and the form letters must be lower
        // case.
        Assert.False(ParsingTools.TryParseArea(area, out var rect, new WorldMetrics()));
        Assert.Equal(BlockRect.Empty, rect);
    }
}
