namespace PriraTor.Connectors.VelviNix.Financials.Common;

/// <summary>
/// How search conditions combine; values are fixed at 0 and 1 and may be stored.
/// </summary>
public enum LogicalOperators
{
    And = 0,
    Or = 1,
    // The name the purchase invoice and Ci purchase order searches use for And.
    AND = And,
}
