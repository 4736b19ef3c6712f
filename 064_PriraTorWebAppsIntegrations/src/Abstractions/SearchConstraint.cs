/*
 * One search condition: a field id, an operator and a value to compare.
 */
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.Abstractions;

public class SearchConstraint
{
    public string Value { get; set; }

    public FilterOperators Operator { get; set; }

    public string FieldId { get; set; }
}
