using System;
using System.Reflection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Xero.Library.Utilities
{
    /// <summary>A namespace the invoice upload imports; the helpers are in Library.XeroUtility.</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace PriraTor.Connectors.Xero.Library
{
    public static class XeroUtility
    {
        /// <summary>
        /// The value of a property path of an item ("Code", "Contact.Name"), as text; a missing property or link
        /// gives an empty string (logged).
        /// </summary>
        public static string GetObjectPropertyValueString(ILogger logger, object item, string property_path)
        {
            object value = item;
            foreach (var name in (property_path ?? string.Empty).Split('.'))
            {
                if (value == null)
                {
                    break;
                }
                var property = value.GetType().GetProperty(name.Trim(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null)
                {
                    logger.LogWarning("Property '{Name}' not found on {Type}", name, value.GetType().Name);
                    return string.Empty;
                }
                value = property.GetValue(value);
            }
            return value switch
            {
                null => string.Empty,
                DateTime date => date.ToString("yyyy-MM-dd"),
                _ => value.ToString(),
            };
        }
    }
}
