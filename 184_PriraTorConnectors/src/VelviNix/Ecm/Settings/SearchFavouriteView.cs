/*
 * A serializable record of one view in a saved search: its name, display name and field values.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.VelviNix.Ecm.Settings
{
    [Serializable]
    public class SearchFavouriteView
    {
        public string ViewName { get; set; }
        public string DisplayName { get; set; }
        public List<SearchFavouriteField> Fields { get; set; }
    }
}
