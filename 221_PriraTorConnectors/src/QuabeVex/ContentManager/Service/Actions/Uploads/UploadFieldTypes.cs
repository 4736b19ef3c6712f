/*
 * Defines the type-name strings for upload fields and groups them into arrays that upload
 * providers use to limit which types a field may take.
 */
using System;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Service.Actions.Uploads
{
    /// <summary>
    /// Providers use these arrays directly as the allowed types of a field, e.g.
    /// RECORD_IDENTIFIER_TYPES for the Record field.
    /// </summary>
    public static class UploadFieldTypes
    {
        // ALL field types
        public const string BOOLEAN_FIELD_TYPE = "Boolean";
        public const string DATE_FIELD_TYPE = "Date";
        public const string DATE_TIME_FIELD_TYPE = "DateTime";
        public const string DECIMAL_FIELD_TYPE = "Decimal";
        public const string INTEGER_FIELD_TYPE = "Integer";
        public const string LONG_FIELD_TYPE = "Long";
        /// <summary>
        /// This value matches the literal "Record Number" passed as the Record field's type in the
        /// metadata upload provider.
        /// </summary>
        public const string RECORD_NUMBER_FIELD_TYPE = "Record Number";
        public const string RECORD_URI_FIELD_TYPE = "Record Uri";
        public const string STRING_FIELD_TYPE = "String";
        /// <summary>
        /// Location is in ALL_FIELD_TYPES and LOCATION_TYPES but not CUSTOM_FIELD_TYPES, so
        /// providers that offer custom field types do not include it.
        /// </summary>
        public const string LOCATION_TYPE = "Location";

        // Define list of available types
        public static readonly string[] ALL_FIELD_TYPES = new string[]
        {
            BOOLEAN_FIELD_TYPE,
            DATE_FIELD_TYPE,
            DATE_TIME_FIELD_TYPE,
            DECIMAL_FIELD_TYPE,
            INTEGER_FIELD_TYPE,
            LOCATION_TYPE,
            LONG_FIELD_TYPE,
            RECORD_NUMBER_FIELD_TYPE,
            RECORD_URI_FIELD_TYPE,
            STRING_FIELD_TYPE
        };

        // Boolean field types
        public static readonly string[] BOOLEAN_FIELD_TYPES = new string[]
        {
            BOOLEAN_FIELD_TYPE
        };

        // Custom field types
        public static readonly string[] CUSTOM_FIELD_TYPES = new string[]
        {
            BOOLEAN_FIELD_TYPE,
            DATE_FIELD_TYPE,
            DATE_TIME_FIELD_TYPE,
            DECIMAL_FIELD_TYPE,
            INTEGER_FIELD_TYPE,
            LONG_FIELD_TYPE,
            RECORD_NUMBER_FIELD_TYPE,
            RECORD_URI_FIELD_TYPE,
            STRING_FIELD_TYPE
        };

        // Record identifier field types
        public static readonly string[] RECORD_IDENTIFIER_TYPES = new string[]
        {
            RECORD_NUMBER_FIELD_TYPE,
            RECORD_URI_FIELD_TYPE
        };

        // String field types
        public static readonly string[] STRING_FIELD_TYPES = new string[]
        {
            STRING_FIELD_TYPE
        };

        // Location field types
        public static readonly string[] LOCATION_TYPES = new string[]
        {
            LOCATION_TYPE
        };
    }
}
