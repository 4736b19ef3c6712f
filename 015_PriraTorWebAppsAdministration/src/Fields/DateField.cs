/*
 * A date field with a display format, auto-close and today flags, an advanced format flag, a
 * default type and value, and a list of default modifications.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Fields
{
    public class DateField : Field
    {
        // Whether the value is looked up again when the field gains focus (administration API, 016).
        public bool FindValueOnFocus { get; set; }

        private string format;

        public FieldTypes FieldType { get; set; }
        public string FieldValue { get; set; }

        public string Format
        {
            get
            {
                // The backing field keeps whatever was set, but a null or empty value reads back
                // as dd/mm/yyyy, so Format never returns empty.
                if (string.IsNullOrEmpty(format))
                    return "dd/mm/yyyy";
                return format;
            }
            set { format = value; }
        }

        public bool AutoClose { get; set; } = true;

        public bool DefaultToday { get; set; }
        public bool UseAdvancedFormat { get; set; }
        public DateFieldDefaultTypeModel DefaultType { get; set; }
        public string DefaultValue { get; set; }
        
        public List<DateFieldDefaultModificationModel> DateDefaultModifications { get; set; } = new();
    }
    
    /// <summary>
    /// One change applied to a date default: a type string and an integer offset.
    /// </summary>
    public class DateFieldDefaultModificationModel
    {
        public string DefaultType { get; set; }
        
        public int DefaultOffset { get; set; }
    }
}
