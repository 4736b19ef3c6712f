/*
 * Record of two init-only format strings; either stays null unless set.
 */
using Newtonsoft.Json;

namespace PriraTor.Connectors.Xero.Actions
{
    internal record LookupOptions
    {
        public string DisplayFormat { get; init; }
        public string OutputFormat { get; init; }
    }
}
