/*
 * Whether an Azure import reaches all levels or only the root.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Imports;
public enum AzureDepthModel
{
    All,
    Root
}
