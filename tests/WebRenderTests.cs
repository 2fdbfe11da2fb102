/*
 * Runs web render on the sample world into a fresh temp folder and checks the tile files,
 * map.properties.json, the rule that keeps newer tiles, the WebP settings and output none.
 */
namespace Unmined.Cmd.Tests;

using System.Text;
using System.Text.Json;
using Xunit;

public class WebRenderTests
{
    private static async Task<string> Render(params string[] options)
    {
        string output = Cli.TempDir();
        var (code, _) = await Cli.Run(["web", "render", "--world", Cli.World, "--output", output, .. options]);
        Assert.Equal(0, code);
        return output;
    }

    [Fact]
    public async Task WritesTilesForEachZoomAndTheProperties()
    {
        // zoomout 2 and zoomin 1 give zoom levels -2 through 1, written as minZoom and maxZoom;
        // tiles default to jpeg and are named tx.tz.
        string output = await Render("--zoomout", "2", "--zoomin", "1", "--players");

        // The 48x48 blocks from -16,-16 touch the four tiles around 0,0 at every zoom level.
        for (int zoom = -2; zoom <= 1; zoom++)
        {
            Assert.Equal(
                ["-1.-1.jpeg", "-1.0.jpeg", "0.-1.jpeg", "0.0.jpeg"],
                Directory.GetFiles(Path.Combine(output, "tiles", $"zoom.{zoom}")).Select(Path.GetFileName).Order());
        }

        var properties = JsonDocument.Parse(File.ReadAllText(Path.Combine(output, "map.properties.json"))).RootElement;
        Assert.Equal(-2, properties.GetProperty("minZoom").GetInt32());
        Assert.Equal(1, properties.GetProperty("maxZoom").GetInt32());
        // Each player comes from a playerdata file and takes its uuid from that file's name.
        var player = properties.GetProperty("players")[0];
        Assert.Equal("6b1f1c2e-3d4a-4b5c-8d6e-7f8091a2b3c4", player.GetProperty("uuid").GetString());
        Assert.Equal(2.5, player.GetProperty("z").GetDouble());
    }

    [Fact]
    public async Task NewerTilesAreKeptUnlessForced()
    {
        string output = await Render("--zoomout", "0");
        string tile = Path.Combine(output, "tiles", "zoom.0", "0.0.jpeg");
        // Overwriting the tile makes it newer than every region file, so the next run keeps it
        // until -f forces a new render.
        File.WriteAllText(tile, "kept");

        Assert.Equal(0, (await Cli.Run("web", "render", "--world", Cli.World, "--output", output, "--zoomout", "0")).Code);
        Assert.Equal("kept", File.ReadAllText(tile));
        Assert.Equal(0, (await Cli.Run("web", "render", "--world", Cli.World, "--output", output, "--zoomout", "0", "-f")).Code);
        Assert.NotEqual("kept", File.ReadAllText(tile));
    }

    [Fact]
    public async Task WebpTilesFollowTheirFormatSetting()
    {
        string lossless = await Render("--zoomout", "0", "--imageformat", "webp");
        string lossy = await Render("--zoomout", "0", "--imageformat", "webp", "--webp-format", "lossy");

        // Lossless WebP holds a VP8L chunk and lossy WebP a VP8 one, so the default format here is
        // lossless.
        Assert.Contains("VP8L", Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(lossless, "tiles", "zoom.0", "0.0.webp"))));
        Assert.Contains("VP8 ", Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(lossy, "tiles", "zoom.0", "0.0.webp"))));
    }

    [Fact]
    public async Task OutputNoneWritesNothing()
    {
        string folder = Cli.TempDir();
        string current = Environment.CurrentDirectory;
        // With the current folder moved to an empty temp folder, any file or folder that none
        // might name relative to it would show up there.
        Environment.CurrentDirectory = folder;
        try
        {
            Assert.Equal(0, (await Cli.Run("web", "render", "--world", Cli.World, "--output", "none", "--zoomout", "0")).Code);
        }
        finally
        {
            Environment.CurrentDirectory = current;
        }

        Assert.Empty(Directory.GetFileSystemEntries(folder));
    }

    [Fact]
    public async Task UnknownWebpFormatStopsTheRun()
    {
        // A WebP format name that is not known throws, rather than ending with an exit code.
        await Assert.ThrowsAsync<ArgumentException>(() => Render("--webp-format", "lossier"));
    }
}
