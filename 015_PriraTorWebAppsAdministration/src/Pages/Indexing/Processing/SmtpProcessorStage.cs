/*
 * Holds the settings of one processing stage that carries email settings: recipients, sender,
 * subject, a body or template, output selection and naming, and the stage links Cascade and
 * NextStage.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing;

public class SmtpProcessorStage : IProcessorStage
{
    /// <summary>
    /// The address fields are plain strings, and nothing here parses or checks them.
    /// </summary>
    public string To { get; set; }

    public string ReplyTo { get; set; }

    public string Cc { get; set; }

    public string Bcc { get; set; }

    public string From { get; set; }

    public string FromName { get; set; }

    public string Subject { get; set; }

    public OutputSelection Selection { get; set; }

    public UploadNamingSettings Naming { get; set; }

    public Guid Id { get; set; }
    public string Name { get; set; }
    public string? Alias { get; set; }
    public bool Cascade { get; set; }
    public Guid? NextStage { get; set; }

    public string Body {get; set; }
    public PriraTor.WebApps.Administration.Pages.Shared.EmailBodyType BodyType { get; set; }
    public Guid? EmailTemplateId { get; set; }
    public bool Index { get; set; }
    public bool IncludeAttachments { get; set; }
    /// <summary>
    /// Set to false explicitly, which is the same value the other bool switches start with.
    /// </summary>
    public bool IncludeMetadata { get; set; } = false;
    public bool Disabled { get; set; }
}
