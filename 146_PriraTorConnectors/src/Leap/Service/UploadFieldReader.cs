/*
 * Converts the string values of named target fields into typed values for upload actions. Every
 * getter looks the field up by name in the wrapped fields view and reads its Value. The plain
 * getters convert whatever is there, while the Nullable and OrDefault variants first treat a null
 * or empty string as missing and return null or the given default. Booleans, decimals, Guids and
 * integers go through StringConverter, enums through case-insensitive Enum.Parse, and dates
 * through DateTimeOffset.TryParse.
 */
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Net.Http.Headers;

namespace PriraTor.Connectors.Leap.Service
{
    public class UploadFieldReader
    {
        private readonly IFieldsView<ITargetField> _fields;

        public UploadFieldReader(IFieldsView<ITargetField> fields)
        {
            _fields = fields;
        }

        public string GetString(string field_name)
        {
            return _fields[field_name].Value;
        }

        public bool GetBoolean(string field_name)
        {
            return StringConverter.ConvertToBoolean(_fields[field_name].Value);
        }

        public bool? GetNullableBoolean(string field_name)
        {
            var value = _fields[field_name].Value;

            // Only null or empty counts as missing here; a whitespace-only value still goes to the
            // converter.
            if (String.IsNullOrEmpty(value)) return null;

            return StringConverter.ConvertToBoolean(value);
        }

        public DateTimeOffset GetDateTimeOffset(string field_name)
        {
            var value = _fields[field_name].Value;

            // TryParse uses the current culture's formats; text it rejects ends in a plain
            // Exception that carries the raw value.
            if (DateTimeOffset.TryParse(value, out DateTimeOffset dat))
            {
                return dat;
            }

            throw new Exception("Unable to convert string to date and time with offset: " + value);
        }

        public DateTimeOffset? GetNullableDateTimeOffset(string field_name)
        {
            var value = _fields[field_name].Value;

            if (String.IsNullOrEmpty(value)) return null;

            if (DateTimeOffset.TryParse(value, out DateTimeOffset dat))
            {
                return dat;
            }

            throw new Exception("Unable to convert string to date and time with offset: " + value);
        }

        public decimal GetDecimal(string field_name)
        {
            return StringConverter.ConvertToDecimal(_fields[field_name].Value);
        }

        public decimal? GetNullableDecimal(string field_name)
        {
            var value = _fields[field_name].Value;

            if (String.IsNullOrEmpty(value)) return null;

            return StringConverter.ConvertToDecimal(value);
        }

        public Guid GetGuid(string field_name)
        {
            return StringConverter.ConvertToGuid(_fields[field_name].Value);
        }

        public Guid? GetNullableGuid(string field_name)
        {
            var value = _fields[field_name].Value;

            if (String.IsNullOrEmpty(value)) return null;

            return StringConverter.ConvertToGuid(value);
        }

        public int GetInteger(string field_name)
        {
            return StringConverter.ConvertToInteger(_fields[field_name].Value);
        }

        public int GetIntegerOrDefault(string field_name, int default_value)
        {
            var value = _fields[field_name].Value;

            // An empty field returns default_value unchanged, without any conversion.
            if (String.IsNullOrEmpty(value)) return default_value;

            return StringConverter.ConvertToInteger(value);
        }

        public int? GetNullableInteger(string field_name)
        {
            var value = _fields[field_name].Value;

            if (String.IsNullOrEmpty(value)) return null;

            return StringConverter.ConvertToInteger(value);
        }

        public TEnum GetEnum<TEnum>(string field_name) where TEnum : Enum
        {
            var value = _fields[field_name].Value;

            // With ignoreCase true, "active" and "ACTIVE" both match a member named Active; a null
            // value or an unknown name makes Enum.Parse throw.
            return (TEnum)Enum.Parse(typeof(TEnum), value, true);
        }

        public TEnum GetEnumOrDefault<TEnum>(string field_name, TEnum default_value) where TEnum : Enum
        {
            var value = _fields[field_name].Value;

            if (String.IsNullOrEmpty(value)) return default_value;

            return (TEnum)Enum.Parse(typeof(TEnum), value, true);
        }

        /// <summary>
        /// The struct constraint makes TEnum? a Nullable&lt;TEnum&gt;; the other enum getters only
        /// need the Enum constraint.
        /// </summary>
        public TEnum? GetNullableEnum<TEnum>(string field_name) where TEnum : struct, Enum
        {
            var value = _fields[field_name].Value;

            if (String.IsNullOrEmpty(value)) return null;

            return (TEnum)Enum.Parse(typeof(TEnum), value, true);
        }

        /// <summary>
        /// A missing value yields null rather than an empty list, so callers must check for null.
        /// </summary>
        public IList<int> GetIntegerList(string field_name)
        {
            string list_value = _fields[field_name].Value;

            if (String.IsNullOrEmpty(list_value))
            {
                return null;
            }

            // RemoveEmptyEntries drops blanks from doubled or trailing commas, so "1,,2," splits
            // into "1" and "2". Entries are not trimmed, so " 2" reaches the converter with its
            // space.
            var str_list = list_value.Split(',', StringSplitOptions.RemoveEmptyEntries);

            // A value made only of commas, such as ",,", leaves no entries and is treated like an
            // empty field.
            if (str_list.Length == 0)
            {
                return null;
            }

            // ToArray converts eagerly, so a bad entry throws here rather than later when the list
            // is enumerated.
            var int_list = str_list.Select(item => StringConverter.ConvertToInteger(item)).ToArray();

            return int_list;
        }
    }
}
