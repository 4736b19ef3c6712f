/*
 * A general field whose value is typed or picked from selection values, with a default, inline
 * layout with a column count, autocomplete switches and symbols shown before and after.
 */
namespace PriraTor.WebApps.Administration.Fields
{
    public class CustomField : Field
    {
        // Whether the value is looked up again when the field gains focus (administration API, 016).
        public bool FindValueOnFocus { get; set; }

        public FieldTypes FieldType { get; set; }
        public string FieldValue { get; set; }
        /// <summary>
        /// An array with no initial value, so it stays null until assigned.
        /// </summary>
        public SelectionValue[] SelectionValues { get; set; }
        public string DefaultValue { get; set; }
        public bool OverwriteExistingWithDefault { get; set; } 
        public bool DisplayInline { get; set; }
        public  int InlineColumns { get; set; }
        
        public bool AutoComplete { get; set; }
        public bool BrowserAutoComplete { get; set; }
        public string PrefixSymbol { get; set; }
        
        public string SuffixSymbol { get; set; }
    }
}
