/*
 * Carries one document record of a recurring matter for data contract serialization. It nests a
 * RecurringMatterMatterDocumentVersion under "version" and a RecurringMatterDocumentVersions
 * wrapper under "documentVersions". Every member is nullable, and a null member is left out of the
 * serialized output rather than written as null.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System;
using System.Runtime.Serialization;

[DataContract]
public class RecurringMatterDocument
{
    /// <summary>
    /// This member is typed RecurringMatterMatterDocumentVersion, while DocumentVersions below
    /// wraps the other version type, RecurringMatterDocumentVersion.
    /// </summary>
    [DataMember(Name = "version", EmitDefaultValue = false)]
    public RecurringMatterMatterDocumentVersion? Version { get; set; }

    /// <summary>
    /// The document id is kept as a string, while MatterId below is a Guid, so the two ids are not
    /// parsed the same way.
    /// </summary>
    [DataMember(Name = "documentId", EmitDefaultValue = false)]
    public string? DocumentId { get; set; }

    [DataMember(Name = "name", EmitDefaultValue = false)]
    public string? Name { get; set; }

    /// <summary>
    /// Because the type is int?, a DeleteCode of 0 is still emitted; only an unset value is
    /// omitted.
    /// </summary>
    [DataMember(Name = "deleteCode", EmitDefaultValue = false)]
    public int? DeleteCode { get; set; }

    [DataMember(Name = "toFrom", EmitDefaultValue = false)]
    public string? ToFrom { get; set; }

    [DataMember(Name = "type", EmitDefaultValue = false)]
    public string? Type { get; set; }

    [DataMember(Name = "matterId", EmitDefaultValue = false)]
    public Guid? MatterId { get; set; }

    [DataMember(Name = "staffInitials", EmitDefaultValue = false)]
    public string? StaffInitials { get; set; }

    [DataMember(Name = "created", EmitDefaultValue = false)]
    public DateTime? Created { get; set; }

    [DataMember(Name = "transferMode", EmitDefaultValue = false)]
    public string? TransferMode { get; set; }

    [DataMember(Name = "number", EmitDefaultValue = false)]
    public string? Number { get; set; }

    [DataMember(Name = "precedentPrecedentId", EmitDefaultValue = false)]
    public string? PrecedentPrecedentId { get; set; }

    [DataMember(Name = "documentVersions", EmitDefaultValue = false)]
    public RecurringMatterDocumentVersions? DocumentVersions { get; set; }

    [DataMember(Name = "template", EmitDefaultValue = false)]
    public string? Template { get; set; }

    [DataMember(Name = "templateId", EmitDefaultValue = false)]
    public string? TemplateId { get; set; }

    [DataMember(Name = "documentTypeId", EmitDefaultValue = false)]
    public string? DocumentTypeId { get; set; }

    [DataMember(Name = "source", EmitDefaultValue = false)]
    public string? Source { get; set; }
}
