namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// None is the default, meaning field processing asks for no follow-up.
    /// </summary>
    public enum ProcessFieldsOutcome
    {
        None,
        ReadyForSubmit,
        Submit,
        Redirect,
        ManualRedirectGridDocument
    }
}
