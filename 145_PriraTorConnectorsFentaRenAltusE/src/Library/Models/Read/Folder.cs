/*
 * Maps a folder JSON object. Every field, including year, date and flag-like ones such as
 * hasChildren, is kept as the raw string from the JSON, so callers parse values where needed.
 */
using Newtonsoft.Json;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;

/// <summary>
/// Implementing IFolderChildren lets a folder be used wherever that interface is expected, as
/// Record can be.
/// </summary>
public class Folder : IFolderChildren
{
    /// <summary>
    /// Required.Default lets recId be absent, and NullValueHandling.Ignore leaves it out of written
    /// JSON when it is null.
    /// </summary>
    [JsonProperty("recId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string RecId { get; set; }

    [JsonProperty("parentRecId")]
    public string ParentRecId { get; set; }

    [JsonProperty("folderId")]
    public string FolderId { get; set; }

    [JsonProperty("parentFolderName")]
    public string ParentFolderName { get; set; }

    [JsonProperty("folderName")]
    public string FolderName { get; set; }

    /// <summary>
    /// JSON names ending in No map to properties that spell out Number.
    /// </summary>
    [JsonProperty("folderNo")]
    public string FolderNumber { get; set; }

    [JsonProperty("orgName")]
    public string OrgName { get; set; }

    [JsonProperty("orgUnit")]
    public string OrgUnit { get; set; }

    [JsonProperty("orgCostCentre")]
    public string OrgCostCentre { get; set; }

    [JsonProperty("fileType")]
    public string FileType { get; set; }

    [JsonProperty("fileYear")]
    public string FileYear { get; set; }

    [JsonProperty("filePart")]
    public string FilePart { get; set; }

    [JsonProperty("crossRefNo")]
    public string CrossRefNumber { get; set; }

    /// <summary>
    /// The loc members map to Location-prefixed properties: home, current, shelf and the date of
    /// the current location.
    /// </summary>
    [JsonProperty("locHome")]
    public string LocationHome { get; set; }

    [JsonProperty("locCurrent")]
    public string LocationCurrent { get; set; }

    [JsonProperty("locShelf")]
    public string LocationShelf { get; set; }

    [JsonProperty("locCurrentDate")]
    public string LocationCurrentDate { get; set; }

    [JsonProperty("statusElectronic")]
    public string StatusElectronic { get; set; }

    [JsonProperty("statusPhysical")]
    public string StatusPhysical { get; set; }

    [JsonProperty("barCodeType")]
    public string BarCodeType { get; set; }

    [JsonProperty("barCode")]
    public string BarCode { get; set; }

    [JsonProperty("attHidden")]
    public string AttHidden { get; set; }

    [JsonProperty("hasChildren")]
    public string HasChildren { get; set; }

    [JsonProperty("isLoaded")]
    public string IsLoaded { get; set; }
}
