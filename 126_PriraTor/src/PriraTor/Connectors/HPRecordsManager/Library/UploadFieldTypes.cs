/*
 * Defines the fixed upload field type names, and a list of UploadFieldInfo entries that can be
 * reached by position or by case-insensitive name. GetAllTypes builds a new array of all ten type
 * constants on each call, so changing one returned array does not affect later calls.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.HPRecordsManager.Library
{
    /// <summary>
    /// Upload field type names
    /// </summary>
    public static class UploadFieldTypeNames
    {
        public const string STRING = "String";
        public const string BOOLEAN = "Boolean";
        public const string CURRENCY = "Currency";
        public const string DATE = "Date";
        public const string DATE_TIME = "Date/Time";
        public const string DECIMAL = "Decimal";
        public const string INTEGER = "Integer";
        public const string LOCATION = "Location";
        public const string LOCATION_BARCODE = "Location Barcode";
        public const string TEXT = "Text";

        public static string[] GetAllTypes()
        {
            return new string[] {
                STRING,
            BOOLEAN,
            CURRENCY,
            DATE,
            DATE_TIME,
            DECIMAL,
            INTEGER,
            LOCATION    ,
            LOCATION_BARCODE,
            TEXT
            };
        }
    }

    /// <summary>
    /// List of Upload fields
    /// </summary>
    public class UploadFieldDictionary : IUploadFieldDictionary
    {
        List<UploadFieldInfo> _fields;
        public UploadFieldDictionary()
        {
            _fields = new List<UploadFieldInfo>();
        }

        /// <summary>
        /// Scans the list in order, comparing FieldName with case ignored under the current
        /// culture, and the first match wins. With fields Title and title, a lookup of TITLE
        /// returns Title. A missing name returns a new default UploadFieldInfo rather than null.
        /// </summary>
        UploadFieldInfo GetFieldByName(string name)
        {
            var ret = new UploadFieldInfo();
            foreach (var item in _fields)
            {
                if (string.Compare(item.FieldName, name, true) == 0)
                {
                    ret = item;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Appends without checking for an existing name, so a duplicate is kept, but only the
        /// first of equal names is reachable through the name indexer.
        /// </summary>
        public void Add(UploadFieldInfo upload_field)
        {
            _fields.Add(upload_field);
        }

        public UploadFieldInfo this[string field_name]
        {
            get { return GetFieldByName(field_name); }
        }

        public UploadFieldInfo this[int index]
        {
            // Goes straight to the list, so an index outside 0 to Count-1 throws
            // ArgumentOutOfRangeException; the setter replaces an entry in place.
            get { return _fields[index]; }
            set { _fields[index] = value; }
        }

        public int Count
        {
            get { return _fields.Count; }
        }
    }
}
