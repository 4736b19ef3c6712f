/*
 * Search matching modes; Equals is 0 and is the default a SearchDelegate call uses.
 */
namespace ValsaRo.Library.Enums
{
    public enum SearchMode
    {
        Equals,
        BeginsWith,
        Like
    }
}
