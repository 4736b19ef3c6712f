/*
 * Holds the result of a drop-down custom field as one selected string; the base constructor
 * rejects any field not typed DropDown.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results;

public sealed class DropDownFieldResult( CustomField field ) : CustomFieldResultBase( field )
{
    public override FieldTypes? Type => FieldTypes.DropDown;

    public string Value { get; internal set; }
}
