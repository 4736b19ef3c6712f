/*
 * Outcome categories for a client call: success, cancellation, error or unauthorised.
 */
namespace PriraTor.Connectors.FentaRen.AltusEcm.Library;

public enum ResultStatus
{
    Success,
    Cancelled,
    Error,
    Unauthorised
}
