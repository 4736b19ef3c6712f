/*
 * Holds saved searches keyed by name, with names compared ignoring case under the current culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.VelviNix.Ecm.Settings
{
    public class SearchFavouriteList : List<SearchFavourite>
    {
        public SearchFavouriteList() { }
        public SearchFavouriteList(List<SearchFavourite> collection) : base(collection)
        {
        }

        public bool ContainsByName(string name)
        {
            return GetByName(name) != null;
        }
        public SearchFavourite GetByName(string name)
        {
            return this.FirstOrDefault(item => string.Equals(name, item.Name, StringComparison.CurrentCultureIgnoreCase));
        }
        /// <summary>
        /// Removes the first entry with the same name before appending, so a replaced favourite
        /// moves to the end of the list.
        /// </summary>
        public void AddOrReplace(SearchFavourite item)
        {
            var existing = GetByName(item.Name);
            if (existing != null)
            {
                Remove(existing);
            }
            Add(item);
        }
    }
}
