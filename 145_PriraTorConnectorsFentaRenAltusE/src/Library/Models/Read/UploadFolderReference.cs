/*
 * Folder reference whose Value is sent under the JSON key folder.
 */
namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;

using Newtonsoft.Json;

public class UploadFolderReference
{
    [JsonProperty( "folder" )]
    public string? Value { get; set; }
}
