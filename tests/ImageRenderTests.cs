/*
 * Renders PNG images of the sample world through image render and checks their sizes and chosen
 * pixels. Render loads each result as Rgba32, and most tests compare pixels between option sets
 * instead of fixed colours.
 */
namespace Unmined.Cmd.Tests;

using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

public class ImageRenderTests
{
    private static readonly string Settings = Path.Combine(Cli.World, "..", "mapsettings.json");

    private static async Task<Image<Rgba32>> Render(string world, params string[] options)
    {
        string file = Path.Combine(Cli.TempDir(), "map.png");
        var (code, _) = await Cli.Run(["image", "render", "--world", world, "--output", file, .. options]);
        Assert.Equal(0, code);
        return Image.Load<Rgba32>(file);
    }

    [Fact]
    public async Task RendersTheSampleWorld()
    {
        using var image = await Render(Cli.World);

        // The map starts at block -16,-16: pixel 36,19 shows the oak log at 20,3 and 1,1 the grass.
        Assert.Equal((48, 48), (image.Width, image.Height));
        Assert.Equal(255, image[36, 19].A);
        Assert.NotEqual(image[1, 1], image[36, 19]);
    }

    [Fact]
    public async Task AreaZoomTrimAndDimensionSizeTheImage()
    {
        using var zoomed = await Render(Cli.World, "-a", "b((0,0),(15,15))", "-z", "2");
        using var trimmed = await Render(Cli.World, "-a", "b(-32,-32,96,96)", "--trim");
        using var clamped = await Render(Cli.World, "-z", "-9");
        using var nether = await Render(Cli.World, "--dimension", "nether");

        // At zoom 2, the 16x16 blocks give 4 pixels a block, so 64x64; trimming shrinks the 96x96
        // area to the 48x48 blocks present, and the nether holds 16x16.
        Assert.Equal((64, 64), (zoomed.Width, zoomed.Height));
        Assert.Equal((48, 48), (trimmed.Width, trimmed.Height));
        Assert.Equal((2, 2), (clamped.Width, clamped.Height));
        Assert.Equal((16, 16), (nether.Width, nether.Height));
    }

    [Fact]
    public async Task ColumnsWithoutBlocksShowTheBackground()
    {
        using var transparent = await Render(Cli.World, "-a", "b(-32,-32,96,96)");
        using var background = await Render(Cli.World, "-a", "b(-32,-32,96,96)", "--background", "#102030");

        // Pixel 0,0 is block -32,-32, which has no blocks; pixel 20,20 is block -12,-12, which has
        // terrain, so the background colour leaves it unchanged.
        Assert.Equal(0, transparent[0, 0].A);
        Assert.Equal(new Rgba32(0x10, 0x20, 0x30), background[0, 0]);
        Assert.Equal(transparent[20, 20], background[20, 20]);
    }

    [Fact]
    public async Task MapSettingsAndTheirOptionsChangeWhatIsDrawn()
    {
        using var plain = await Render(Cli.World);
        using var fromFile = await Render(Cli.World, "--mapsettings", Settings);
        using var fromOptions = await Render(Cli.World, "--topY", "59", "--night", "true");
        using var dirt = await Render(Cli.World, "--topY", "59");

        // The file's topY 59 cuts the grass and shows the dirt, halved by its night mode.
        Assert.NotEqual(plain[1, 1], dirt[1, 1]);
        // Equal pixels from the file and from the options show that the file holds topY 59 with
        // night mode on.
        Assert.Equal(fromOptions[1, 1], fromFile[1, 1]);
        Assert.Equal(dirt[1, 1].R / 2, fromFile[1, 1].R);
    }

    [Fact]
    public async Task BrokenChunkStopsTheRunUnlessIgnored()
    {
        string world = Cli.TempDir();
        // The world is copied first, so the damage below leaves the shared sample world untouched.
        foreach (string file in Directory.GetFiles(Cli.World, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(world, Path.GetRelativePath(Cli.World, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy)!);
            File.Copy(file, copy);
        }

        using (var region = File.OpenWrite(Path.Combine(world, "region", "r.0.0.mca")))
        {
            // The first chunk's payload follows the 8 KiB header and its length and type.
            region.Position = 8192 + 5;
            // Two zero bytes over the start of the payload make that chunk unreadable.
            region.Write([0, 0]);
        }

        await Assert.ThrowsAnyAsync<Exception>(() => Render(world));
        // With -c the broken chunk is skipped: pixel 16,16 is block 0,0, in chunk 0,0 of region
        // 0,0, and stays transparent while the image keeps its size.
        using var image = await Render(world, "-c");
        Assert.Equal((48, 48), (image.Width, image.Height));
        Assert.Equal(0, image[16, 16].A);
    }

    [Fact]
    public async Task BadAreaStopsTheRun()
    {
        // The area b(0,0) has neither four numbers nor two corners.
        await Assert.ThrowsAsync<ArgumentException>(() => Render(Cli.World, "-a", "b(0,0)"));
    }
}
