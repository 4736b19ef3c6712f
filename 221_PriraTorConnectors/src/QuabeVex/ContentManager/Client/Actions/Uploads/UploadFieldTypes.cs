/*
 * Defines the type names offered for upload fields and groups them into arrays used in field
 * definitions. GetTargetRecord and the switch in ParseCustomFieldsAsync compare these strings
 * exactly, so changing a value changes which branch a field takes.
 */
using System;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Client.Actions.Uploads
{
    public static class UploadFieldTypes
    {
        public const string BOOLEAN_FIELD_TYPE         = "Boolean";
        public const string DATE_FIELD_TYPE            = "Date";
        public const string DATE_TIME_FIELD_TYPE       = "DateTime";
        public const string DECIMAL_FIELD_TYPE         = "Decimal";
        public const string INTEGER_FIELD_TYPE         = "Integer";
        public const string LONG_FIELD_TYPE            = "Long";
        public const string RECORD_NUMBER_FIELD_TYPE   = "Record Number";
        public const string RECORD_URI_FIELD_TYPE      = "Record Uri";
        public const string STRING_FIELD_TYPE          = "String";
        public const string LOCATION_TYPE              = "Location";

        /// <summary>
        /// Includes Location, which CUSTOM_FIELD_TYPES leaves out.
        /// </summary>
        public static readonly string[] ALL_FIELD_TYPES = new[]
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
            STRING_FIELD_TYPE,
        };

        public static readonly string[] BOOLEAN_FIELD_TYPES = new[]
        {
            BOOLEAN_FIELD_TYPE,
        };

        /// <summary>
        /// Custom fields typed Record Number or Record Uri have no case of their own in
        /// ParseCustomFieldsAsync and are sent as strings.
        /// </summary>
        public static readonly string[] CUSTOM_FIELD_TYPES = new[]
        {
            BOOLEAN_FIELD_TYPE,
            DATE_FIELD_TYPE,
            DATE_TIME_FIELD_TYPE,
            DECIMAL_FIELD_TYPE,
            INTEGER_FIELD_TYPE,
            LONG_FIELD_TYPE,
            RECORD_NUMBER_FIELD_TYPE,
            RECORD_URI_FIELD_TYPE,
            STRING_FIELD_TYPE,
        };

        /// <summary>
        /// A Record field typed Record Uri is looked up by URI, and any other type is looked up by
        /// number.
        /// </summary>
        public static readonly string[] RECORD_IDENTIFIER_TYPES = new[]
        {
            RECORD_NUMBER_FIELD_TYPE,
            RECORD_URI_FIELD_TYPE,
        };

        public static readonly string[] STRING_FIELD_TYPES = new[]
        {
            STRING_FIELD_TYPE,
        };

        public static readonly string[] LOCATION_TYPES = new[]
        {
            LOCATION_TYPE,
        };
    }
}
