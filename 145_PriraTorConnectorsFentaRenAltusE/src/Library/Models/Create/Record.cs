/*
 * JSON payloads for creating a record through Newtonsoft.Json, with each property written under
 * the key named in its JsonProperty attribute.
 */
namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Create;

using System;
using System.Collections.Generic;
using System.Linq;

using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;

using Newtonsoft.Json;

public class Record
{
    [JsonProperty( "docType" )]
    public string? DocType { get; set; }

    [JsonProperty( "folders" )]
    public List<UploadFolderReference>? Folders { get; set; }

    [JsonProperty( "summary" )]
    public string? Summary { get; set; }

    [JsonProperty( "managers" )]
    public List<Manager>? Managers { get; set; }

    [JsonProperty( "owners" )]
    public List<Owner>? Owners { get; set; }

    [JsonProperty( "contentType" )]
    public string? ContentType { get; set; }

    [JsonProperty( "status" )]
    public string? Status { get; set; }

    /// <summary>
    /// ReceivedDate is not nullable, so it is always written; if never set it holds
    /// DateTime.MinValue.
    /// </summary>
    [JsonProperty( "receivedDate" )]
    public DateTime ReceivedDate { get; set; }

    [JsonProperty( "extRefNo" )]
    public string? ExtRefNo { get; set; }

    [JsonProperty( "relApps" )]
    public IList<RelatedApp>? RelatedApps { get; set; }

    // Prevents JSON serializer adding relApp completely if not populated
    public bool ShouldSerializeRelatedApps()
    {
        // Newtonsoft.Json calls this for RelatedApps through its ShouldSerialize naming rule; an
        // empty list, like null, returns false, so the relApps key is left out.
        return ( RelatedApps is not null && RelatedApps.Any() );
    }
}

/// <summary>
/// One entry of the relApps list; Metadata is sent as a single string, not as a nested object.
/// </summary>
public class RelatedApp
{
    [JsonProperty( "refId" )]
    public string? RefId { get; set; }

    [JsonProperty( "systemName" )]
    public string? SystemName { get; set; }

    [JsonProperty( "accountName" )]
    public string? AccountName { get; set; }

    [JsonProperty( "metadata" )]
    public string? Metadata { get; set; }
}
