/*
 * Carries the display and output format strings that Lookup applies to each item.
 */
namespace PriraTor.Connectors.Xero.Service.Actions
{
    internal record LookupOptions
    {
        public string DisplayFormat { get; init; }

        public string OutputFormat { get; init; }
    }
}
