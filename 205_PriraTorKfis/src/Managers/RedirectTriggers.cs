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
    }
}
