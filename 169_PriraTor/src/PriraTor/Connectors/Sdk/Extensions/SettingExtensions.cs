using System;

using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Extensions {
    public static class SettingExtensions {
        /// <summary>
        /// A null or empty Value falls back to default_value only when one is given; otherwise the
        /// raw string goes to Convert.ChangeType, which uses the current culture, so "1.5" may fail
        /// to parse where the decimal separator is a comma.
        /// </summary>
        public static ValueType ValueAs<ValueType>(this ISettingBase setting, ValueType? default_value = null) where ValueType : struct {
            if (setting == null) {
                throw new ArgumentNullException(nameof(setting));
            }

            // With an empty Value and no default, ChangeType on an empty string throws
            // FormatException and on a null string throws InvalidCastException for these value
            // types.
            if (string.IsNullOrEmpty(setting.Value) && default_value != null) {
                return (ValueType)default_value;
            }
                
            return (ValueType)Convert.ChangeType(setting.Value, typeof(ValueType));
        }

        /// <summary>
        /// Parsing goes through Convert, so only "True" or "False" in any case is accepted; "1" or
        /// "yes" throws FormatException.
        /// </summary>
        /// <summary>
        /// The form with a plain default value, so that the value type is taken from it (093 calls ValueAs(0)).
        /// </summary>
        public static ValueType ValueAs<ValueType>(this ISettingBase setting, ValueType default_value) where ValueType : struct
            => setting.ValueAs((ValueType?)default_value);

        public static bool ValueAsBoolean(this ISettingBase setting, bool? default_value = null)
            => setting.ValueAs(default_value);

        public static int ValueAsInt32(this ISettingBase setting, int? default_value = null)
            => setting.ValueAs(default_value);

        /// <summary>
        /// The form the ODBC connector (218) calls, naming its default fallback_value.
        /// </summary>
        public static int ValueAsInt32(this ISettingBase setting, int fallback_value)
            => setting.ValueAs((int?)fallback_value);

        public static long ValueAsInt64(this ISettingBase setting, long? default_value = null)
            => setting.ValueAs(default_value);

        public static decimal ValueAsDecimal(this ISettingBase setting, decimal? default_value = null)
            => setting.ValueAs(default_value);

        public static double ValueAsDouble(this ISettingBase setting, double? default_value = null)
            => setting.ValueAs(default_value);
    }
}
