/*
 * Outcome of running a rule action: success, or a transient or permanent failure.
 */
namespace PriraTor.WebApps.SMTP.Rules
{
    public enum ActionStatus
    {
        Success,
        TransientFailure,
        PermanentFailure
    }
}
