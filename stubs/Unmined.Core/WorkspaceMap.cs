// Part of the plain stand-in for the maker's renderer library.
namespace Unmined.Project;

using DynamicModel.Idm;
using Unmined.Core.Model.Workspaces;

public static class WorkspaceMap
{
    /// <summary>
    /// New settings made through the factory with both parts: TopY 319, BottomY -64, limits off.
    /// </summary>
    public static IWorkspaceMapSettings GetEmptySettings(IFactory factory)
    {
        var slicerSettings = (ISlicerSettings)factory.Create(typeof(ISlicerSettings));
        slicerSettings.TopY = 319;
        slicerSettings.BottomY = -64;

        var settings = (IWorkspaceMapSettings)factory.Create(typeof(IWorkspaceMapSettings));
        settings.SlicerSettings = slicerSettings;
        settings.RendererSettings = (IRendererSettings)factory.Create(typeof(IRendererSettings));
        return settings;
    }
}
