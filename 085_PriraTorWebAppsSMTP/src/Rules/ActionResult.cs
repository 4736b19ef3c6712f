/*
 * Factory methods for action outcomes: success, optionally flagged as a capture; a permanent
 * failure for an unhandled exception; and a permanent failure flagged as a capture with the
 * InsufficientQuota resolution.
 */
namespace PriraTor.WebApps.SMTP.Rules;

internal class ActionResult : IActionResult
{
    /// <summary>
    /// IsCapture and Resolution keep their default values here.
    /// </summary>
    public static IActionResult Unhandled(System.Exception exception) =>
        new ActionResult
        {
            Status = ActionStatus.PermanentFailure
        };

    public static IActionResult Success(bool capture = false) =>
        new ActionResult
        {
            Status = ActionStatus.Success,
            IsCapture = capture,
            Resolution = ActionResolution.Finished
        };

    public static IActionResult InsufficientQuota(IAction ruleAction) =>
        new ActionResult
        {
            Status = ActionStatus.PermanentFailure,
            IsCapture = true,
            Resolution = ActionResolution.InsufficientQuota
        };

    public ActionStatus Status { get; set; }
    
    public bool IsCapture { get; set; }
    
    public ActionResolution Resolution { get; set; }
}
