/*
 * Three optional naming texts, for Subject, Attachments and Artefacts, each null until set.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing;

public class UploadNamingSettings
{
    public string? Subject { get; set; }
    public string? Attachments { get; set; }
    public string? Artefacts { get; set; }
}
