/*
 * Results a field manager can report; None is 0, and the explicit values keep numbering 0 to 7
 * without gaps.
 */
namespace PriraTor.Kfis.Managers
{
    public enum FieldManagerResult
    {
        None,
        ManualRedirectGridDocument,
        RequiresInitialUserInput,
        // Names Core (110) uses; new members.
        Completed = 3,
        ContinueProcessing = 4,
        UserAborted = 5,
        UserInputRequired = 6,
        UserPaused = 7,
    }
}
