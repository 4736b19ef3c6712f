using System;
using System.Linq;
using System.Reflection;
using ValsaRo.Library.Enums;

namespace ValsaRo.PriratorPluginUtils
{
    /// <summary>
    /// Reflection lookups over the FieldLabelAttribute on enum fields. Every field read here must
    /// carry that attribute; without it the attribute is null and reading its property throws
    /// NullReferenceException.
    /// </summary>
    public static class EnumUtil
    {
        /// <summary>
        /// Computes the value from description
        /// </summary>
        /// <typeparam name="T">ENUM different types</typeparam>
        /// <param name="description">description of the ENUM class</param>
        /// <param name="value_out">returned ENUM field</param>
        /// <returns>Returns false is description not found</returns>
        public static bool TryGetValue<T>(string description, out T value_out)
        {
            // Enum.GetValues throws ArgumentException when T is not an enum. Matching uses the
            // current culture and ignores case; if two fields share the same text, the first in
            // value order wins.
            foreach (T item in Enum.GetValues(typeof(T)))
            {
                if (string.Equals(GetFieldDescription(item), description, StringComparison.CurrentCultureIgnoreCase))
                {
                    value_out = item;
                    return true;
                }
            }

            // default(T) is the enum's zero value, which need not be a defined member, so callers
            // must check the return value rather than the out value.
            value_out = default(T);
            return false;
        }

        /// <summary>
        /// Computes the value from description
        /// </summary>
        /// <typeparam name="T">ENUM different types</typeparam>
        /// <param name="description">description of the ENUM class</param>
        /// <returns>Returns ENUM identified by description</returns>
        public static T GetValueByDescription<T>(string description)
        {
            foreach (T item in Enum.GetValues(typeof(T)))
            {
                if (string.Equals(GetFieldDescription(item), description, StringComparison.CurrentCultureIgnoreCase))
                {
                    return item;
                }
            }

            // Unlike TryGetValue, an unmatched description throws, including a null description.
            throw new Exception("Description not found: " + description);
        }

        /// <summary>
        /// Returns an array of ENUM values from an array of ENUM descriptions
        /// </summary>
        /// <typeparam name="T">ENUM different types</typeparam>
        public static T[] GetValuesByDescription<T>(string description, string delimiter = ",")
        {
            // Null or empty input gives null, not an empty array.
            if (string.IsNullOrEmpty(description))
                return null;

            // Entries are not trimmed, so "A, B" looks up "A" and " B". Empty entries are dropped,
            // so "A,,B" gives two values. Any unmatched entry throws, and no partial array is
            // returned.
            return description.Split(new[] {delimiter},
                StringSplitOptions.RemoveEmptyEntries).Select(i => GetValueByDescription<T>(i)).ToArray();
        }

        /// <summary>
        /// Computes the ENUM field value from label specified in the ENUM field attribute
        /// </summary>
        public static T GetFieldIdByLabel<T>(string label)
        {
            foreach (T item in Enum.GetValues(typeof(T)))
            {
                if (string.Equals(GetFieldLabel(item), label, StringComparison.CurrentCultureIgnoreCase))
                {
                    return item;
                }
            }

            // Throws when no field carries the label; the match is case-insensitive under the
            // current culture.
            throw new Exception("Description not found: " + label);
        }

        /// <summary>
        /// Returns the ENUM field description
        /// </summary>
        public static string FieldDescription(this Enum enum_value)
        {
            // GetField finds nothing for a value with no named field, such as an undefined number
            // or a combined flags value whose ToString is "A, B"; those return null.
            var field_info = enum_value.GetType().GetField(enum_value.ToString());

            if (field_info == null)
                return null;

            var attribute = (FieldLabelAttribute)field_info.GetCustomAttribute(typeof(FieldLabelAttribute));

            return attribute.Description;
        }

        /// <summary>
        /// Returns the ENUM field label
        /// </summary>
        public static string FieldLabel(this Enum enum_value)
        {
            var field_info = enum_value.GetType().GetField(enum_value.ToString());

            if (field_info == null)
                return null;

            var attribute = (FieldLabelAttribute)field_info.GetCustomAttribute(typeof(FieldLabelAttribute));

            return attribute.Label;
        }

        /// <summary>
        /// Returns the ENUM field id
        /// </summary>
        public static string FieldId(this Enum enum_value)
        {
            var field_info = enum_value.GetType().GetField(enum_value.ToString());

            if (field_info == null)
                return null;

            var attribute = (FieldLabelAttribute)field_info.GetCustomAttribute(typeof(FieldLabelAttribute));

            return attribute.Id;
        }

        /// <summary>
        /// Returns the KfiParam ENUM field id
        /// </summary>
        public static string FieldId(this KfiParam enum_value)
        {
            // Taking KfiParam directly makes the compiler pick these overloads over the Enum ones
            // for KfiParam values, without boxing at the call.
            var field_info = enum_value.GetType().GetField(enum_value.ToString());

            if (field_info == null)
                return null;

            var attribute = (FieldLabelAttribute)field_info.GetCustomAttribute(typeof(FieldLabelAttribute));

            return attribute.Id;
        }

        /// <summary>
        /// Returns the KfiParam ENUM field label
        /// </summary>
        public static string FieldLabel(this KfiParam enum_value)
        {
            var field_info = enum_value.GetType().GetField(enum_value.ToString());

            if (field_info == null)
                return null;

            var attribute = (FieldLabelAttribute)field_info.GetCustomAttribute(typeof(FieldLabelAttribute));

            return attribute.Label;
        }

        /// <summary>
        /// Returns the KfiParam ENUM field description
        /// </summary>
        public static string FieldDescription(this KfiParam enum_value)
        {
            var field_info = enum_value.GetType().GetField(enum_value.ToString());

            if (field_info == null)
                return null;

            var attribute = (FieldLabelAttribute)field_info.GetCustomAttribute(typeof(FieldLabelAttribute));

            return attribute.Description;
        }

        /// <summary>
        /// Returns the value of passed ENUM field
        /// </summary>
        /// <param name="enum_value">Enum class</param>
        public static string GetFieldId<T>(T enum_value)
        {
            var type = enum_value.GetType();
            var field_name = enum_value.ToString();

            var field_info = type.GetField(field_name);

            if (field_info == null)
                return null;

            var attribute = (FieldLabelAttribute)field_info.GetCustomAttribute(typeof(FieldLabelAttribute));

            return attribute.Id;
        }

        /// <summary>
        /// Returns the description of an ENUM field
        /// </summary>
        /// <typeparam name="T">Type Generic Argument</typeparam>
        /// <param name="enum_value">ENUM class' value</param>
        public static string GetFieldDescription<T>(T enum_value)
        {
            var type = enum_value.GetType();
            string field_name = enum_value.ToString();

            var field_info = type.GetField(field_name);

            if (field_info == null)
                return null;

            var attribute = (FieldLabelAttribute)field_info.GetCustomAttribute(typeof(FieldLabelAttribute));

            return attribute.Label;
        }

        /// <summary>
        /// Returns an array of all ENUM field's descriptions
        /// </summary>
        public static string[] GetFieldDescriptions<T>() where T : new()
        {
            // For an enum T, new T() is its zero value and is never null.
            var obj = new T();

            // Order follows Enum.GetValues, which sorts by underlying value rather than
            // declaration order. Index i here matches index i of that array.
            return (obj != null) ? Enum.GetValues(typeof(T)).Cast<T>().Select(i => GetFieldDescription(i)).ToArray() : null;
        }

        /// <summary>
        /// Returns the "Label" value of an ENUM field specified in the field's attribute
        /// </summary>
        public static string GetFieldLabel<T>(T enum_value)
        {
            var type = enum_value.GetType();
            string field_name = enum_value.ToString();

            var field_info = type.GetField(field_name);

            if (field_info == null)
                return null;

            var attribute = (FieldLabelAttribute)field_info.GetCustomAttribute(typeof(FieldLabelAttribute));

            return attribute.Label;
        }

        /// <summary>
        /// Returns an array of all ENUM field's labels
        /// </summary>
        public static string[] GetFieldLabels<T>() where T : new()
        {
            var obj = new T();

            return (obj != null) ? Enum.GetValues(typeof(T)).Cast<T>().Select(i => GetFieldLabel(i)).Distinct().ToArray() : null;
        }
    }
}
