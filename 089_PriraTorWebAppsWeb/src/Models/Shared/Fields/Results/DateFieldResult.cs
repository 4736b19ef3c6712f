/*
 * Holds the result of a system date field as a nullable date plus a text value, which are set
 * separately.
 */
using System;
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results;

public sealed class DateFieldResult( DateField field ) : BaseFieldResult<DateField>( field )
{
    /// <inheritdoc cref="FieldTypes.SystemDate" />
    public FieldTypes? Type => FieldTypes.SystemDate;

    public DateTime? Value { get; internal set; }
    public string TextValue { get; internal set; }
}
