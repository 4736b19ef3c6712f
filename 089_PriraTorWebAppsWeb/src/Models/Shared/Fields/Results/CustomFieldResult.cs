/*
 * General result for a custom field of any type: it copies the type from the field instead of
 * checking it, and offers both one Value and a Values array.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results;

public class CustomFieldResult : BaseFieldResult<CustomField>
{
    public CustomFieldResult( CustomField field ) : base( field )
    {
        Type = field.FieldType;
    }

    /// <summary>
    /// Not nullable, unlike the Type on CustomFieldResultBase, and fixed once constructed.
    /// </summary>
    public FieldTypes Type { get; }

    public string Value { get; internal set; }

    public string[] Values { get; internal set; }
}
