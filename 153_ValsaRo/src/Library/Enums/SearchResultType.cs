/*
 * Options for which search results are returned, each labelled for display; FirstItem is 0, so a
 * default value selects it.
 */
namespace ValsaRo.Library.Enums
{
    public enum SearchResultType
    {
        [FieldLabel("", "", "", Label = "First Item")]
        FirstItem,
        [FieldLabel("", "", "", Label = "Single Item")]
        SingleItem,
        [FieldLabel("", "", "", Label = "All Items")]
        AllItems
    }
}
