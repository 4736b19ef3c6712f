namespace PriraTor.Connectors.TalnoRel.Api;

/// <summary>
/// Missing from the shipped part: the outcome of a client call, as ClientResult reports it.
/// </summary>
public enum ResultStatus
{
    Success,
    Cancelled,
    Error,
    Unauthorised,
}
