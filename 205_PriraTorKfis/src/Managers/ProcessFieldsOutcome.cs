/*
 * Outcomes of processing fields; values run 0 to 8 with no gaps or aliases, so each name is
 * distinct.
 */
namespace PriraTor.Kfis.Managers
{
    public enum ProcessFieldsOutcome
    {
        None,
        ReadyForSubmit,
        Submit,
        Redirect,
        ManualRedirectGridDocument,
        // Names Core (110) uses; new members.
        Aborted = 5,
        AllFieldsProcessed = 6,
        LastFieldCompleted = 7,
        Paused = 8,
    }
}
