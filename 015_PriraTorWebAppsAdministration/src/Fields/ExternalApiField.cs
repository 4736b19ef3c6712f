/*
 * A field tied to an external API configuration, beside its field type and value.
 */
using PriraTor.WebApps.Administration.ExternalApi;

namespace PriraTor.WebApps.Administration.Fields;

public class ExternalApiField : Field
{
    public FieldTypes FieldType { get; set; }
    public string FieldValue { get; set; }

    public ExternalApiConfig ExternalApiConfig { get; set; }
}
