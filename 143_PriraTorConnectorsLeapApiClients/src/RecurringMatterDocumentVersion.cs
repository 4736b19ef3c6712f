/*
 * Holds one version entry of a document: a version id, its date, the user, a type and the template
 * it came from.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System;
using System.Runtime.Serialization;

[DataContract]
public class RecurringMatterDocumentVersion
{
    [DataMember(Name = "documentVersionId", EmitDefaultValue = false)]
    public string? DocumentVersionId { get; set; }

    [DataMember(Name = "date", EmitDefaultValue = false)]
    public DateTime? Date { get; set; }

    /// <summary>
    /// UserId is a string here, while RecurringMatterMatterDocumentVersion carries its user id as a
    /// Guid.
    /// </summary>
    [DataMember(Name = "userId", EmitDefaultValue = false)]
    public string? UserId { get; set; }

    [DataMember(Name = "type", EmitDefaultValue = false)]
    public string? Type { get; set; }

    [DataMember(Name = "template", EmitDefaultValue = false)]
    public string? Template { get; set; }

    [DataMember(Name = "templateId", EmitDefaultValue = false)]
    public string? TemplateId { get; set; }
}
