using Microsoft.Extensions.Logging;
using PriraTor.Desktop.Logging;

namespace PriraTor.Desktop.Jobs;

internal sealed partial class Job
{
    /// <summary>
    /// Tells the operator the scanner (its TWAIN driver) failed, with the reason when one is known.
    /// </summary>
    private void Display_DtwainProblem(string? failure_reason = null)
    {
        var message = "There was a problem with the scanner.\n\nMake sure the scanner is plugged in and turned on, and that no other application is using it.";
        if (!string.IsNullOrWhiteSpace(failure_reason))
        {
            message += "\n\nError Description - " + failure_reason;
        }

        _logger.LogWarning("Scanner problem: {Reason}", failure_reason ?? "no image returned");
        LoggingNotification.LogWarningAndShowUser(message, "Scanner Problem");
    }
}
