/*
 * Adds rendering options to the logging options. The free-text shadows value is turned into a
 * nullable ShadowMode, which WebRenderer applies over the loaded map settings.
 */
namespace Unmined.Cmd;

using CommandLine;
using Unmined.Core.Render.Terrain;

public class CommonRenderOptions : CommonOptions
{
    [Option("shadows", Required = false, HelpText = "Use shadows (false,true,2d,3d,3do)")]
    public string? UseShadows { get; set; }

    [Option("blockrender", Required = false, HelpText = "Use block model rendering at zoom-in level 1:4 and higher")]
    public bool? UseBlockRender { get; set; }

    /// <summary>
    /// The match ignores case, so "3D" becomes Shadows3d. The values "false", any unknown text or
    /// an absent option all give null, which means no shadows.
    /// </summary>
    public ShadowMode? ShadowMode =>
        UseShadows?.ToLowerInvariant() switch
        {
            "true" => Unmined.Core.Render.Terrain.ShadowMode.Shadows2d,
            "2d" => Unmined.Core.Render.Terrain.ShadowMode.Shadows2d,
            "3d" => Unmined.Core.Render.Terrain.ShadowMode.Shadows3d,
            "3do" => Unmined.Core.Render.Terrain.ShadowMode.Shadows3do,
            _ => null
        };

    /// <summary>
    /// True only when the shadows text maps to a mode.
    /// </summary>
    public bool Shadows => ShadowMode is not null;

    [Option("java-client-jar", Required = false, HelpText = "Minecraft Java Edition client JAR file name")]
    public string? JavaClientJarFileName { get; set; }

    [Option("bedrock-vanilla-pack", Required = false, HelpText = "Minecraft Bedrock Edition vanilla resource pack file name")]
    public string? BedrockVanillaResourcePackFileName { get; set; }
}
