// Written for the build: the stored indexing report definition and a report's e-mail settings that the
// administration API (016: its reporting profile, report handlers and template usage) reads and writes; the
// members are those of its API models.
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting.Contraints;
using PriraTor.WebApps.Administration.Pages.Shared;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;

/// <summary>
/// An indexing report: the items of the chosen pages (every indexing page when PageIds is empty) in the
/// ticked states, narrowed by the constraints, with the chosen metadata columns.
/// </summary>
public class IndexingReportConfiguration : ReportConfiguration
{
    public bool EnqueuedItems { get; set; }
    public bool IndexedItems { get; set; }
    public bool DequeuedItems { get; set; }
    public string[] PageIds { get; set; } = [];
    public List<string> MetadataIds { get; set; } = [];
    public bool IncludeMetada { get; set; }
    public bool RestrictFieldMetadataIds { get; set; }
    public ItemConstraint[] ItemConstraints { get; set; } = [];
    public ItemDateConstraint[] ItemDateConstraints { get; set; } = [];
    public ActionConstraint[] ActionConstraints { get; set; } = [];
    public MetadataConstraint[] MetadataConstraints { get; set; } = [];
    public LastActionUserConstraint[] LastActionUserConstraints { get; set; } = [];
    public LastModifiedConstraint[] LastModifiedConstraints { get; set; } = [];
    public InQueueSinceConstraint[] InQueueSinceConstraints { get; set; } = [];
}

/// <summary>
/// Where a report is mailed and how: the recipients, subject and body (or an e-mail template), and whether
/// the report is attached.
/// </summary>
public class NotificationConfiguration
{
    public string To { get; set; }
    public string Cc { get; set; }
    public string Bcc { get; set; }
    public string Subject { get; set; }
    public string Body { get; set; }
    public bool IncludeAttachment { get; set; } = true;
    public Guid? EmailTemplateId { get; set; }
    public EmailBodyType BodyType { get; set; }
}
