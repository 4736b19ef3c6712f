/*
 * Holds one settable integer, MaxResults, and nothing else.
 */
namespace PriraTor.Connectors.iManageWork.Actions
{
    internal class SearchSettings
    {
        public int MaxResults { get; set; }
    }
}
