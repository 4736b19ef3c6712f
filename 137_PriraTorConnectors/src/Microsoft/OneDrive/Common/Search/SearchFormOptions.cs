/*
 * Holds a search form's settings: its stored position, the chosen search and sort fields, and the
 * sort direction.
 */
using PriraTor.Connectors.Sdk.Client;
using System.Windows.Forms;

namespace PriraTor.Connectors.Microsoft.OneDrive.Common.Search
{
    internal class SearchFormOptions
    {
        public ISetting FormPosition { get; set; }

        public string SearchField { get; set; }

        public string SortField { get; set; }

        public SortOrder SortOrder { get; set; }
    }
}
