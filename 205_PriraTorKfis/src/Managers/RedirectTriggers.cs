namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// Why a document is redirected; None is the default value.
    /// </summary>
    public enum RedirectTriggers
    {
        None,
        FieldException,
        GroupException,
        RegoPointException,
        UserInitiated,
        // Names Core (110) uses; new members.
        Exception = 5,
        FieldValidation = 6,
        RegistrationPointException = RegoPointException,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Manual = UserInitiated,
        ReroutingException = Exception,
    }
}
