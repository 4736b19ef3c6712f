/*
 * Wraps the latest version id of a document, as a Guid, together with one nested version record.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System;
using System.Runtime.Serialization;

[DataContract]
public class RecurringMatterDocumentVersions
{
    [DataMember(Name = "latestDocumentVersionId", EmitDefaultValue = false)]
    public Guid? LatestDocumentVersionId { get; set; }

    [DataMember(Name = "documentVersion", EmitDefaultValue = false)]
    public RecurringMatterDocumentVersion? DocumentVersion { get; set; }
}
