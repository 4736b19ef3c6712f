/*
 * Reports how an action ran and how the rule executor should continue.
 */
namespace PriraTor.WebApps.SMTP.Rules
{
    public interface IActionResult
    {
        ActionStatus Status { get; set; }
        bool IsCapture { get; set; }
        ActionResolution Resolution { get; set; }
    }
}
