/*
 * Holds the result of an external API field as one string value; its Type is always ExternalApi.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results;

public sealed class ExternalApiFieldResult( ExternalApiField field ) : BaseFieldResult<ExternalApiField>( field )
{
    public FieldTypes? Type => FieldTypes.ExternalApi;

    public string Value { get; internal set; }
}
