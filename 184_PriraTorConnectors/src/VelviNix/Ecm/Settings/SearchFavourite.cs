/*
 * A named saved search together with its views. Its display name is prefixed with the first view's
 * display name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace PriraTor.Connectors.VelviNix.Ecm.Settings
{
    [Serializable]
    [DebuggerDisplay("{Name}")]
    public class SearchFavourite
    {
        public string Name { get; set; }
        public List<SearchFavouriteView> Views { get; set; }

        /// <summary>
        /// Computed on each read and left out of the XML. For example, a first view named Invoices
        /// and a favourite named Q1 give Invoices:Q1.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string DisplayName
        {
            get
            {
                var prefix = Views != null && Views.Any() ? Views.First().DisplayName + ":" : "";
                return prefix + this.Name;
            }
        }
    }
}
