/*
 * Holds a field's name, caption and FieldDataTypes value, none of which change after construction.
 * The search view models build their SearchFields lists from these.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Search;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.ViewModels
{
    internal class SearchField
    {
        public SearchField(string name, string caption, FieldDataTypes type)
        {
            Name = name;
            Caption = caption;
            DataType = type;
        }

        public string Caption { get; }

        public string Name { get; }

        public FieldDataTypes DataType { get; }
    }
}
