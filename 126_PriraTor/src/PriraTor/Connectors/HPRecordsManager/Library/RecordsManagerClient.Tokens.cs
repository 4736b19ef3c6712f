using System.Globalization;
using System.Reflection;
using Interop.TRIMSDK;

namespace PriraTor.Connectors.HPRecordsManager.Library
{
    /// <summary>
    /// The values SearchForObjectValue puts in place of each {token} of its result format: the found object's property
    /// of that name, else (for a record) its additional field of that name; an unknown token gives an empty value.
    /// </summary>
    public partial class RecordsManagerClient
    {
        private string GetLocationValueForToken(string token, Interop.TRIMSDK.Location location) =>
            GetPropertyValueForToken(token, location, typeof(ILocation)) ?? string.Empty;

        private string GetObjectValueForToken(string token, Interop.TRIMSDK.Record record)
        {
            var value = GetPropertyValueForToken(token, record, typeof(IRecord));
            if (value != null)
            {
                return value;
            }
            var field_definition = _database.GetFieldDefinition(token);
            return field_definition == null ? string.Empty : Convert.ToString(record.GetUserField(field_definition), CultureInfo.CurrentCulture) ?? string.Empty;
        }

        private static string GetPropertyValueForToken(string token, object trim_object, Type interface_type)
        {
            var property = interface_type.GetProperty(token.Trim(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property == null || property.GetIndexParameters().Length > 0)
            {
                return null;
            }
            var value = property.GetValue(trim_object);
            // An object-valued property (a record type, a location) stands for its name.
            var name = value?.GetType().GetInterfaces().Select(i => i.GetProperty("Name")).FirstOrDefault(p => p != null);
            if (name != null && value is not string)
            {
                value = name.GetValue(value);
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty;
        }
    }
}
