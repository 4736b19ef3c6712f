/*
 * Holds a single mutable search option, the maximum result count.
 */
namespace PriraTor.Connectors.IxmeVex.Service.Actions
{
    internal class SearchSettings
    {
        public int MaxResults { get; set; }
    }
}
