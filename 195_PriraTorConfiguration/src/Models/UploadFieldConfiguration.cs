/*
 * Describes one upload target field and, through Fields, its nested child fields, forming a tree
 * that DeepClone copies.
 */
namespace PriraTor.Configuration.Models;

public sealed class UploadFieldConfiguration
{
    public UploadFieldObjectTypes ObjectType { get; set; } = UploadFieldObjectTypes.FieldObjectType;

    public int FieldId { get; set; }
    public int ParentId { get; set; }

    public string TemplateName { get; set; } = string.Empty;
    public string FieldName { get; set; } = string.Empty;
    public string FieldType { get; set; } = string.Empty;

    public UploadFieldSources ValueSource { get; set; }
    public int CsvColumnIndex { get; set; }
    public string StaticValue { get; set; } = string.Empty;
    public string XmlMapping { get; set; } = string.Empty;

    public bool Mandatory { get; set; }
    public int MaxLength { get; set; }
    public bool CustomField { get; set; }
    public bool SupportsStaticValueBrowse { get; set; }

    public List<string> FieldTypes { get; set; } = new();
    public List<UploadFieldConfiguration> Fields { get; set; } = new();

    public UploadFieldConfiguration DeepClone()
    {
        var copy = (UploadFieldConfiguration)MemberwiseClone();
        copy.FieldTypes = this.FieldTypes.ToList();
        // Recurses into each child, so every level of the tree gets new list instances and a
        // change to a cloned child never reaches the original.
        copy.Fields = this.Fields.Select(cf => cf.DeepClone()).ToList();
        return copy;
    }
}
