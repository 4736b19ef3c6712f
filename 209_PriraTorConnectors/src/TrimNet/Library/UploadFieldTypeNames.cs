/*
 * Names the ten field types an upload field may take, as display strings.
 */
using System;

namespace PriraTor.Connectors.TrimNet.Library
{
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
            // A new array is built on each call, so a caller may change it without affecting
            // others; the order matches the constants.
            return new string[] { STRING, BOOLEAN, CURRENCY, DATE, DATE_TIME, DECIMAL, INTEGER, LOCATION, LOCATION_BARCODE, TEXT };
        }
    }
}
