namespace PriraTor.AuthorityServer.Services;

/// <summary>
/// A pluggable timer-driven action executed by the background timer service.
/// </summary>
public interface ITimerAction
{
    string Name { get; }
    /// <summary>
    /// Should honour the token so the timer service can stop.
    /// </summary>
    Task ExecuteAsync(CancellationToken cancellation_token);
}
