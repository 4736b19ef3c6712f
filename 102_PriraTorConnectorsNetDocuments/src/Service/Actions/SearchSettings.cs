/*
 * Holds the maximum result count for search actions; defaults to zero.
 */
namespace PriraTor.Connectors.NetDocuments.Service.Actions
{
    class SearchSettings
    {
        public int MaxResults { get; set; }
    }
}
