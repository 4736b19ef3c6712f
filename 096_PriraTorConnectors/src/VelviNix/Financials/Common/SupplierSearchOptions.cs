/*
 * Immutable record of optional supplier search criteria that can be set only at initialisation,
 * plus a filter expression, a flag for using that expression in the search window, and a logical
 * operator.
 */
namespace PriraTor.Connectors.VelviNix.Financials.Common;

public record SupplierSearchOptions
{
    public string? FilterExpression { get; init; }

    public bool UseFilterExpressionInSearchWindow { get; init; }

    public string? ChartType { get; init; }

    public string? ChartName { get; init; }
    
    public string? BusinessRegistrationNumber { get; init; }

    public string? BusinessRegistrationNumber2 { get; init; }

    public string? BankAccountNumber { get; init; }

    public string? PostCode { get; init; }
    public string? Status { get; init; }

    public string? SupplierName { get; init; }

    public string? SupplierAccountNumber { get; init; }

    public LogicalOperators LogicalOperator { get; init; }
}
