/*
 * Choices for when a primary search finds nothing; Ignore is 0, so an unset value means ignore.
 */
namespace ValsaRo.Library.Enums
{
    public enum SearchFallbackAction
    {
        [FieldLabel("", "", "", Label = "Ignore")]
        Ignore,
        [FieldLabel("", "", "", Label = "Use Fallback Search")]
        UseFallbackSearch,
        [FieldLabel("", "", "", Label = "Show Search")]
        ShowSearch
    }
}
