namespace PriraTor.Desktop.Integrations.Connectors.Authentication.OAuth2.UI;

/// <summary>
/// Holds objects that keep track of whether the user is waiting or has request to cancel.
/// </summary>
internal class WaitDialogContext
{
    /// <summary>
    /// Two separate sources: one for user cancellation and one that signals completion of the wait.
    /// </summary>
    public required CancellationTokenSource CancellationTokenSource { get; init; }
    public required CancellationTokenSource CompletionTokenSource { get; init; }
}
