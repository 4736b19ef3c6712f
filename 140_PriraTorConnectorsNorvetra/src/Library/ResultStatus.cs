namespace PriraTor.Connectors.Norvetra.Library;

/// <summary>
/// Outcome kinds of a client call (ClientResult.Status); Success is the default of a new result.
/// </summary>
public enum ResultStatus
{
    Success,
    Error,
    Cancelled,
    Unauthorised,
    NotFound
}

/// <summary>The body of a client call that NorvetraClient.ClientCall runs and guards.</summary>
public delegate Task<ClientResult<TResult>> ParamsAction<TResult>();

/// <summary>The body of an untyped client call that NorvetraClient.ClientCall runs and guards.</summary>
public delegate Task<ClientResult> ParamsAction();
