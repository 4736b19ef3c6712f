/*
 * Holds the result of an existing field, visible only inside this assembly, with one string value.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results;

internal class ExistingFieldResult( ExistingField field ) : BaseFieldResult<ExistingField>( field )
{
    public string Value { get; internal set; }
}
