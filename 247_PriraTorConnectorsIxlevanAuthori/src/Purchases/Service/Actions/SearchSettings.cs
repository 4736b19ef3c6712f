/*
 * Holds one settable integer, MaxResults, as search options.
 */
namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Service.Actions
{
    internal class SearchSettings
    {
        public int MaxResults { get; set; }
    }
}
