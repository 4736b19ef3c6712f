/*
 * A named set of per-view search settings. Clone copies the name and clones each view, and leaves
 * Views null when the source has none.
 */
using System;

namespace PriraTor.Connectors.VelviNix.Ecm.Settings
{
    [Serializable]
    public class SearchFormProfile
    {
        public SearchFormProfile() { }

        internal SearchFormProfile(string name)
        {
            Name = name;
        }
        public string Name { get; set; }
        public ViewSearchSettings[] Views { get; set; }


        internal SearchFormProfile Clone()
        {
            var clone = new SearchFormProfile(Name);
            if (Views != null)
            {
                clone.Views = Array.ConvertAll(Views, view => view.Clone());
            }
            return clone;
        }

    }
}
