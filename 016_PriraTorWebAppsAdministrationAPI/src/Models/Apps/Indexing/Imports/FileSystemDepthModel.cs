/*
 * Whether a file system import reaches all levels or only the root.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Imports;
public enum FileSystemDepthModel
{
    All,
    Root
}
