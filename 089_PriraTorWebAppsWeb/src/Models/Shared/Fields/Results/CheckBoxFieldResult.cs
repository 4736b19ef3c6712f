/*
 * Holds the result of a check-box custom field with its checked values as an array; the base
 * constructor rejects any field not typed CheckBoxes.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results;

public sealed class CheckBoxFieldResult( CustomField field ) : CustomFieldResultBase( field )
{
    public override FieldTypes? Type => FieldTypes.CheckBoxes;

    public string[] Values { get; internal set; }
}
