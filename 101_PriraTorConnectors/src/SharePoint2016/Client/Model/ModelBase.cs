/*
 * Base for models keyed by an enum of field names. Parsing claims each FieldValue whose first key
 * matches an enum member, storing its parsed value and raw text under that member and removing it
 * from the shared input list. The fields left unclaimed are left in the list for the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Shared.Core;

namespace PriraTor.Connectors.SharePoint2016.Client.Model
{
    internal abstract class ModelBase<ObjectFields> where ObjectFields : Enum
    {
        private readonly int _keyNumber;
        private readonly ILogger _logger;
        private readonly Dictionary<ObjectFields, object> _fieldValues;
        private readonly Dictionary<ObjectFields, string> _rawFieldValues;

        /// <summary>
        /// key_number is stored unchanged and exposed through KeyNumber.
        /// </summary>
        internal ModelBase(int key_number, ILogger logger)
        {
            _keyNumber = key_number;
            _fieldValues = new Dictionary<ObjectFields, object>();
            _rawFieldValues = new Dictionary<ObjectFields, string>();
            _logger = logger;
        }

        protected void ParseAndRemoveFields(List<FieldValue> field_values)
        {
            // Looping backwards so we can remove while iterating over our records
            for (var index = field_values.Count() - 1; index >= 0; index--)
            {
                var @field = field_values[index];
                // Peek reads the first key without removing it, so the key path stays intact. An
                // empty Keys queue would throw here.
                if (EnumUtil.TryGetValue(@field.Keys.Peek(), out ObjectFields object_field))
                {
                    AddFieldValue(object_field, @field);
                    field_values.RemoveAt(index);
                }
            }
        }

        internal int KeyNumber
        {
            get { return _keyNumber; }
        }

        internal Dictionary<ObjectFields, object> FieldValues
        {
            get
            {
                return _fieldValues;
            }
        }

        /// <summary>
        /// All overloads end in the string form, which uses Dictionary.Add. A second value for the
        /// same enum member throws ArgumentException.
        /// </summary>
        internal void AddFieldValue(ObjectFields object_field, FieldValue field_value)
        {
            AddFieldValue(object_field, field_value.FieldName, field_value.RawValue, field_value.Value);
        }

        /// <summary>
        /// The form the service upload action calls, naming the raw text to_parse (written for the build).
        /// </summary>
        internal void AddFieldValue(ObjectFields object_field, string field_name, object to_parse, object parsed_value)
        {
            // The cast throws InvalidCastException if to_parse is not a string or null.
            AddFieldValue(object_field, field_name, (string)to_parse, parsed_value);
        }

        internal void AddFieldValue(ObjectFields object_field, string field_name, string text_value, object parsed_value)
        {
            // Logs at debug level before storing, so the source field name and raw text appear
            // even if the Add then throws.
            _logger.LogDebug($"Added object field: SourceField='{field_name}'; Value='{text_value}'");

            // Populate the value for the object field
            _fieldValues.Add(object_field, parsed_value);
            _rawFieldValues.Add(object_field, text_value);
        }
    }
}
