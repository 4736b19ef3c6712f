namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// None is the default, meaning the field manager asks for no special handling.
    /// </summary>
    public enum FieldManagerResult
    {
        None,
        ManualRedirectGridDocument,
        RequiresInitialUserInput
    }
}
