namespace ValsaRo.Library.Enums 
{
    /// <summary>
    /// What happens when a KFI field already holds a value before lookup.
    /// </summary>
    public enum ExistingValueAction
    {
        [FieldLabel("", "", "", Label = "Keep Existing")]
        KeepExisting,
        [FieldLabel("", "", "", Label = "Replace Existing")]
        ReplaceExisting,
        [FieldLabel("", "", "", Label = "Show Search")]
        ShowSearch,
        // The name BrowseField checks: an existing value is kept and the browse cancelled.
        [FieldLabel("", "", "", Label = "Keep Existing")]
        Ignore = KeepExisting
    }
}
