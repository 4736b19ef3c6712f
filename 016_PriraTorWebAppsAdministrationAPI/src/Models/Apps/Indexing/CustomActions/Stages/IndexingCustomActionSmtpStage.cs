/*
 * Settings for the "smtp" stage: address fields, subject and body as nullable strings, plus an
 * output selection, naming settings and an optional email template id.
 */
using PriraTor.WebApps.Administration.API.Models.Shared.Templates;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionSmtpStage : IndexingCustomActionStage
{
    public string? To { get; set; }
    public string? Cc { get; set; }
    public string? Bcc { get; set; }
    public string? ReplyTo { get; set; }
    public string? From { get; set; }
    public string? FromName { get; set; }
    public string? Subject { get; set; }
    public string? Body { get; set; }
    public OutputSelection? Selection { get; set; }
    public UploadNamingSettings? Naming { get; set; }

    public Guid? EmailTemplateId { get; set; }

    public EmailBodyTypeModel BodyType { get; set; }

    /// <summary>
    /// IncludeAttachments and IncludeMetadata default to true, so JSON that omits them turns both
    /// on. BodyType is a non-nullable enum that takes its default value when absent.
    /// </summary>
    public bool IncludeAttachments { get; set; } = true;

    public bool IncludeMetadata { get; set; } = true;
}
