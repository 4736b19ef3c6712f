namespace PriraTor.Kfis.Behaviours
{
    /// <summary>
    /// A spelling error becomes either a plain validation error or a prompt with the spell checker.
    /// </summary>
    public enum SpellingErrorActions
    {
        ValidationError,
        ShowSpellChecker,
        // Names Core (110) uses; new members.
        Pause = 2,
        Prompt = 3,
    }
}
