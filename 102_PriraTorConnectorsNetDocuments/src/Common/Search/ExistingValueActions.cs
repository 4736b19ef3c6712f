/*
 * Lists four choices for handling an existing value, each labelled with a Description attribute.
 */
using System.ComponentModel;

namespace PriraTor.Connectors.NetDocuments.Common.Search
{
    enum ExistingValueActions
    {
        [Description("Keep Existing")] KeepExisting,
        [Description("Replace Existing")] ReplaceExisting,
        [Description("Show Available Items")] ShowAvailableItems,
        [Description("Show Search Form")] ShowSearchForm
    }
}
