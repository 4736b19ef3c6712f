/*
 * Reads upload target fields by name and converts their string values to typed results using
 * StringConverter, DateTimeOffset parsing or Enum.Parse. Plain getters convert the raw value
 * directly. The Nullable and OrDefault variants first check for null or empty and then return null
 * or the given default. The list getter splits on commas. Failed date parsing throws an exception
 * that includes the offending text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Shared.Core;

namespace PriraTor.Connectors.Leap.Client
{
    public class UploadFieldReader
    {
        /// <summary>
        /// Values are read from the view on every call and nothing is cached, so a change in the
        /// view is picked up on the next read.
        /// </summary>
        private readonly IFieldsView<ITargetField> _fields;

        public UploadFieldReader(IFieldsView<ITargetField> fields)
        {
            _fields = fields;
        }

        public string GetString(string field_name)
        {
            // Returns the raw value with no conversion.
            return _fields[field_name].Value;
        }

        public bool GetBoolean(string field_name)
        {
            return StringConverter.ConvertToBoolean(_fields[field_name].Value);
        }

        public bool? GetNullableBoolean(string field_name)
        {
            var value = _fields[field_name].Value;
            // A blank field yields null, so an unset value stays distinct from false.
            if (string.IsNullOrEmpty(value)) return null;

            return StringConverter.ConvertToBoolean(value);
        }

        public DateTimeOffset GetDateTimeOffset(string field_name)
        {
            var value = _fields[field_name].Value;
            // TryParse with no format provider uses the current culture's date rules.
            if (DateTimeOffset.TryParse(value, out var date)) return date;

            // The message includes the text that failed to parse, which helps trace bad field
            // input.
            throw new Exception("Unable to convert string to date and time with offset: " + value);
        }

        public DateTimeOffset? GetNullableDateTimeOffset(string field_name)
        {
            var value = _fields[field_name].Value;
            if (string.IsNullOrEmpty(value)) return null;

            if (DateTimeOffset.TryParse(value, out var date)) return date;

            throw new Exception("Unable to convert string to date and time with offset: " + value);
        }

        public decimal GetDecimal(string field_name)
        {
            return StringConverter.ConvertToDecimal(_fields[field_name].Value);
        }

        public decimal? GetNullableDecimal(string field_name)
        {
            var value = _fields[field_name].Value;
            if (string.IsNullOrEmpty(value)) return null;

            return StringConverter.ConvertToDecimal(value);
        }

        public Guid GetGuid(string field_name)
        {
            return StringConverter.ConvertToGuid(_fields[field_name].Value);
        }

        public Guid? GetNullableGuid(string field_name)
        {
            var value = _fields[field_name].Value;
            if (string.IsNullOrEmpty(value)) return null;

            return StringConverter.ConvertToGuid(value);
        }

        public int GetInteger(string field_name)
        {
            return StringConverter.ConvertToInteger(_fields[field_name].Value);
        }

        /// <summary>
        /// For example, an empty value with default 5 returns 5, while "12" returns 12.
        /// </summary>
        public int GetIntegerOrDefault(string field_name, int default_value)
        {
            var value = _fields[field_name].Value;
            if (string.IsNullOrEmpty(value)) return default_value;

            return StringConverter.ConvertToInteger(value);
        }

        public int? GetNullableInteger(string field_name)
        {
            var value = _fields[field_name].Value;
            if (string.IsNullOrEmpty(value)) return null;

            return StringConverter.ConvertToInteger(value);
        }

        public TEnum GetEnum<TEnum>(string field_name) where TEnum : Enum
        {
            // Parsing ignores case, so "active" matches a member named Active.
            return (TEnum)Enum.Parse(typeof(TEnum), _fields[field_name].Value, ignoreCase: true);
        }

        public TEnum GetEnumOrDefault<TEnum>(string field_name, TEnum default_value) where TEnum : Enum
        {
            var value = _fields[field_name].Value;
            if (string.IsNullOrEmpty(value)) return default_value;

            return (TEnum)Enum.Parse(typeof(TEnum), value, ignoreCase: true);
        }

        /// <summary>
        /// The struct constraint is what allows the TEnum? return type.
        /// </summary>
        public TEnum? GetNullableEnum<TEnum>(string field_name) where TEnum : struct, Enum
        {
            var value = _fields[field_name].Value;
            if (string.IsNullOrEmpty(value)) return null;

            return (TEnum)Enum.Parse(typeof(TEnum), value, ignoreCase: true);
        }

        public IList<int> GetIntegerList(string field_name)
        {
            var value = _fields[field_name].Value;
            if (string.IsNullOrEmpty(value)) return null;

            // Empty entries are dropped, so "1,,2" yields [1, 2], and ",," leaves nothing and
            // returns null.
            var strings = value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (strings.Length == 0) return null;

            // The result is an array exposed as IList, and each entry goes through the same
            // integer conversion as GetInteger.
            return strings.Select(item => StringConverter.ConvertToInteger(item)).ToArray();
        }
    }
}
