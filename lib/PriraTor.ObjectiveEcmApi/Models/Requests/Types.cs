// Request models of the ECM REST API client, written from 156's callers (sent as JSON; a document's content goes as
// the file part of a multipart request).
using Newtonsoft.Json;

namespace PriraTor.ObjectiveEcmApi.Models.Requests;

public partial class RequestFieldValue
{
    public string Value { get; set; }
}

public partial class RequestField
{
    public string Id { get; set; }
    /// <summary>
    /// Starts as an empty list, so values can be added at once and an untouched field serialises as
    /// an empty array rather than null.
    /// </summary>
    public IList<RequestFieldValue> Values { get; set; } = new List<RequestFieldValue>();
}

/// <summary>New values for one catalogue's fields.</summary>
public partial class RequestCatalogue
{
    public string Id { get; set; }
    /// <summary>
    /// Also starts empty, unlike the Catalogues lists of the document, file and folder requests,
    /// which stay null until assigned.
    /// </summary>
    public IList<RequestField> Fields { get; set; } = new List<RequestField>();
}

public partial class RequestDocument
{
    public string Name { get; set; }
    public string ParentId { get; set; }
    public string DefinitionId { get; set; }
    public IList<RequestCatalogue> Catalogues { get; set; }
    /// <summary>
    /// The nullable members stay null until set; whether a null is written to the JSON depends on
    /// the serializer settings in use.
    /// </summary>
    public int? Classification { get; set; }
    public string Comment { get; set; }
    public bool? CorporateValue { get; set; }
    public string FileName { get; set; }
    public bool? Publish { get; set; }
    /// <summary>
    /// JsonIgnore keeps the stream out of the JSON body; the caller owns it, and this model never
    /// disposes it.
    /// </summary>
    [JsonIgnore] public Stream Content { get; set; }
}

public partial class RequestNewDocument : RequestDocument { }

public partial class RequestDocumentRelease
{
    public string FileName { get; set; }
    public string VersionComment { get; set; }
    public bool? CorporateValue { get; set; }
    public bool? Publish { get; set; }
    /// <summary>
    /// Not nullable like the flags beside it, so it holds false unless set.
    /// </summary>
    public bool UploadContentOnly { get; set; }
    /// <summary>
    /// Ignored in the JSON for the same reason as RequestDocument.Content.
    /// </summary>
    [JsonIgnore] public Stream Content { get; set; }
}

public partial class RequestDocumentVersionCreate
{
    public string DocumentId { get; set; }
    public string Reason { get; set; }
}

public partial class RequestElectronicObject
{
    public string Name { get; set; }
    public string ParentId { get; set; }
    public string DefinitionId { get; set; }
    public IList<RequestCatalogue> Catalogue { get; set; }
    public int? Classification { get; set; }
    public string Comment { get; set; }
}

/// <summary>
/// Completed is 0 and Draft is 1; unless a string enum converter is configured, Newtonsoft.Json
/// writes these numbers.
/// </summary>
public enum FileCreationState
{
    Completed,
    Draft
}

public partial class RequestFile
{
    public string ObjectType { get; set; }
    public string Name { get; set; }
    public string ParentId { get; set; }
    public DateTime? ContentFrom { get; set; }
    /// <summary>
    /// Null leaves the creation state unset rather than choosing Completed, the enum's zero value.
    /// </summary>
    public FileCreationState? CreationState { get; set; }
    public string HomeLocation { get; set; }
    public string FileNumber { get; set; }
    public string FileSeries { get; set; }
    public string DisposalSchedule { get; set; }
    public string PrimaryKeyword { get; set; }
    public IList<RequestCatalogue> Catalogues { get; set; }
}

public partial class RequestFolder
{
    public string ObjectType { get; set; }
    public string Name { get; set; }
    public string ParentId { get; set; }
    public IList<RequestCatalogue> Catalogues { get; set; }
}

public partial class RequestRename { public string Name { get; set; } }
public partial class RequestComment { public string Comment { get; set; } }
public partial class RequestNote { public string Note { get; set; } }
public partial class RequestCorporateValue { public bool? CorporateValue { get; set; } }

public partial class RequestAlias
{
    public string OriginalId { get; set; }
    public string ParentId { get; set; }
}

public partial class RequestSlip
{
    public string Name { get; set; }
    public string Comment { get; set; }
    public string CaseObjectId { get; set; }
    public string OwnerId { get; set; }
    public string WorkflowId { get; set; }
}
