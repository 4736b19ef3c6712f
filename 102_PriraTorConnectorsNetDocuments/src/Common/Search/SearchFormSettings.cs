/*
 * Holds a search form's position setting, its search and sort fields, and the Windows Forms
 * SortOrder.
 */
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.NetDocuments.Common.Search
{
    class SearchFormSettings
    {
        public ISetting FormPosition { get; set; }

        public string SearchField { get; set; }

        public string SortField { get; set; }

        public SortOrder SortOrder { get; set; }
    }
}
