/*
 * Maps a record JSON object with its folder references and its manager and owner lists. Apart from
 * ReceivedDate, all scalar fields, dates included, stay strings.
 */
using Newtonsoft.Json;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;

/// <summary>
/// Implements IFolderChildren like Folder, so both can be handled through that interface.
/// </summary>
public class Record : IFolderChildren
{
    [JsonProperty("recId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string RecId { get; set; }

    /// <summary>
    /// Each list property stays null when its member is absent from the JSON.
    /// </summary>
    [JsonProperty("folders")]
    public List<UploadFolderReference> Folders { get; set; }

    [JsonProperty("docType")]
    public string DocType { get; set; }

    [JsonProperty("refNo")]
    public string RefNumber { get; set; }

    [JsonProperty("parentRecId")]
    public string ParentRecId { get; set; }

    [JsonProperty("summary")]
    public string Summary { get; set; }

    /// <summary>
    /// Managers and owners arrive as arrays of one-member objects, e.g. [{"manager":"a"}] fills one
    /// Manager whose Value is a.
    /// </summary>
    [JsonProperty("managers")]
    public List<Manager> Managers { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("notes")]
    public string Notes { get; set; }

    [JsonProperty("owners")]
    public List<Owner> Owners { get; set; }

    [JsonProperty("information")]
    public string Information { get; set; }

    [JsonProperty("contentType")]
    public string ContentType { get; set; }

    [JsonProperty("currVersion")]
    public string CurrVersion { get; set; }

    [JsonProperty("status")]
    public string Status { get; set; }

    [JsonProperty("wfdeadline")]
    public string WfDeadline { get; set; }

    [JsonProperty("wfcreatedBy")]
    public string WfCreatedBy { get; set; }

    [JsonProperty("wfcreatedOn")]
    public string WfCreatedOn { get; set; }

    [JsonProperty("wfcreatedTime")]
    public string WfCreatedTime { get; set; }

    [JsonProperty("wfcompletedDate")]
    public string WfCompletedDate { get; set; }

    [JsonProperty("holdStatus")]
    public string HoldStatus { get; set; }

    [JsonProperty("inheritFolderSecurity")]
    public string InheritFolderSecurity { get; set; }

    /// <summary>
    /// These created and modified times are strings, so they are not parsed or checked as dates.
    /// </summary>
    [JsonProperty("createdOn")]
    public string CreatedOn { get; set; }

    [JsonProperty("createdBy")]
    public string CreatedBy { get; set; }

    [JsonProperty("modifiedOn")]
    public string ModifiedOn { get; set; }

    [JsonProperty("modifiedBy")]
    public string ModifiedBy { get; set; }

    [JsonProperty("mimeType")]
    public string MimeType { get; set; }

    [JsonProperty("attType")]
    public string AttType { get; set; }

    [JsonProperty("recStatus")]
    public string RecStatus { get; set; }

    /// <summary>
    /// The only DateTime member. An absent receivedDate leaves DateTime.MinValue, and a JSON null
    /// fails deserialisation because the type is not nullable.
    /// </summary>
    [JsonProperty("receivedDate")]
    public DateTime ReceivedDate { get; set; }

    [JsonProperty("securityOwnerDisplay")]
    public string SecurityOwnerDisplay { get; set; }

    [JsonProperty("securityManagerDisplay")]
    public string SecurityManagerDisplay { get; set; }

    [JsonProperty("securityReaderDisplay")]
    public string SecurityReaderDisplay { get; set; }

    [JsonProperty("serverPath")]
    public string ServerPath { get; set; }

    [JsonProperty("extRefNo")]
    public string ExtRefNo { get; set; }
}
