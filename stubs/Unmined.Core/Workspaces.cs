// Part of the plain stand-in for the maker's renderer library: the map settings model.
namespace Unmined.Core.Model.Workspaces;

using DynamicModel.Idm;
using Unmined.Core.Render.Terrain;

[IdmEntity]
public interface IWorkspaceMapSettings
{
    ISlicerSettings? SlicerSettings { get; set; }

    IRendererSettings? RendererSettings { get; set; }
}

/// <summary>
/// TopY and BottomY limit the blocks drawn only while UseTopY and UseBottomY are set.
/// </summary>
[IdmEntity]
public interface ISlicerSettings
{
    bool UseUndergroundXRay { get; set; }

    int TopY { get; set; }

    int BottomY { get; set; }

    bool UseTopY { get; set; }

    bool UseBottomY { get; set; }
}

[IdmEntity]
public interface IRendererSettings
{
    bool NightMode { get; set; }

    ShadowMode? ShadowMode { get; set; }

    bool Shadows { get; set; }

    bool UseBlockModels { get; set; }
}
