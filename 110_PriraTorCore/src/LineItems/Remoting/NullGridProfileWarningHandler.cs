/*
 * Implements the grid profile warning handler by discarding every message and title it receives.
 */
namespace PriraTor.Core.LineItems.Remoting;

using PriraTor.Configuration;

public class NullGridProfileWarningHandler : IGridProfileWarningHandler
{
    public void DisplayWarning(string message, string title = "")
    {
        // NOTHING intentional no-op
    }
}
