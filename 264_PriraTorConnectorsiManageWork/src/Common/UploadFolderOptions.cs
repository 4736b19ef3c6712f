/*
 * Carries the ways an upload target can be located: folder ids, private or public search folder
 * names, workspace custom properties, description, name or id. It also holds a subfolder path, a
 * workspace tab and whether missing folders and tabs may be created. Its properties are init-only,
 * so it is fixed once built.
 */
using System.Collections.Generic;
using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.Common;

internal class UploadFolderOptions
{
    public IReadOnlyList<string> FolderByIds { get; init; }

    public string PrivateSearchFolderByName { get; init; }

    public string PublicSearchFolderByName { get; init; }

    /// <summary>
    /// Keys are custom property numbers and values are the values to match.
    /// </summary>
    public IReadOnlyDictionary<int, string> WorkspaceByCustomProperties { get; init; }

    public string WorkspaceByDescription { get; init; }

    public string WorkspaceByName { get; init; }

    /// <summary>
    /// The target workspace by its id (the desktop connector (224) takes it from a field).
    /// </summary>
    public string WorkspaceById { get; init; }

    public IReadOnlyList<string> SubFolderPath { get; init; }

    public string WorkspaceTab { get; init; }

    public bool CreateMissingFoldersAndTabs { get; init; }
}
