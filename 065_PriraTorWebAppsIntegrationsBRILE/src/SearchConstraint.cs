/*
 * Describes one search condition as a field id, a FilterOperators operator and a string value.
 */
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.BRILELIN;

public class SearchConstraint
{
    public string Value { set; get; }
    public FilterOperators Operator { set; get; }
    public string FieldId { set; get; }
}
