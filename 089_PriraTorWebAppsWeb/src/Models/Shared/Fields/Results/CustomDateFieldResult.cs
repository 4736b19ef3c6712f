/*
 * Holds the result of a custom date field, checked as CustomDateField by the base constructor,
 * with both a nullable date and a text form.
 */
using System;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Fields.Integration;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results;

public sealed class CustomDateFieldResult( CustomField field ) : CustomFieldResultBase( field )
{
    public override FieldTypes? Type => FieldTypes.CustomDateField;

    /// <summary>
    /// Nothing here keeps Value and TextValue consistent; each is set on its own.
    /// </summary>
    public DateTime? Value { get; internal set; }
    public string TextValue { get; internal set; }
}
