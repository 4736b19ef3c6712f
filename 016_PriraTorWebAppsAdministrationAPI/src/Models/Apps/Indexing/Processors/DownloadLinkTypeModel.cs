/*
 * Whether a download link points to the search subject file or to a placeholder.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;
public enum DownloadLinkTypeModel
{
    SearchSubjectFile,
    Placeholder
}
