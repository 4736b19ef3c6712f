/*
 * Describes how one field is shown and queried on a search form at a given view level, and can
 * copy itself without sharing the AdditionalQueryFields array.
 */
using System.Linq;

namespace PriraTor.Connectors.VelviNix.Ecm.Settings
{
    public class FieldSearchSettings
    {
        public string FieldName { get; set; }
        public string DisplayName { get; set; }
        public string DefaultValue { get; set; }
        public FieldInputTypes InputType { get; set; }
        public FieldComparisonTypes ComparisonType { get; set; }
        [System.ComponentModel.DefaultValue(false)]
        public bool AndQueryDefault { get; set; }
        public string[] AdditionalQueryFields { get; set; }

        [System.ComponentModel.DefaultValue(1)]
        public int ViewLevel { get; set; } = 1;
        /// <summary>
        /// The XML serializer needs this parameterless constructor.
        /// </summary>
        public FieldSearchSettings()
        {
        }
        /// <summary>
        /// A deserialized instance without the element has an AndQueryDefault of false, but
        /// settings built here default to true and use a plain text box.
        /// </summary>
        internal FieldSearchSettings(string field_name)
        {
            FieldName = field_name;
            DisplayName = "";
            DefaultValue = "";
            InputType = FieldInputTypes.TextBox;
            AdditionalQueryFields = null;
            AndQueryDefault = true;
        }

        internal FieldSearchSettings Clone()
        {
            var current = (FieldSearchSettings)MemberwiseClone();
            // Strings are immutable, so only the array needs a new copy for the clone to be
            // independent of the original.
            current.AdditionalQueryFields = AdditionalQueryFields?.ToArray();
            return current;
        }
    }
}
