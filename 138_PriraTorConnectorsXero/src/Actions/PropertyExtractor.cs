/*
 * Turns one named property of a lookup model into placeholder text. XeroUtility fetches the value
 * by name. Dates are then written with a fixed year-month-day, 24-hour pattern, and null becomes
 * an empty string instead of failing.
 */
using System;
using PriraTor.Connectors.Xero.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Xero.Actions
{
    internal class PropertyExtractor<TLookupResult> where TLookupResult : class, new()
    {
        internal string ExtractProperty(ILogger logger, TLookupResult model, string field_id)
        {
            var member_value = XeroUtility.GetObjectPropertyValueString(logger, model, field_id);

            return GetMemberValue(member_value);
        }

        private string GetMemberValue(object member_value)
        {
            switch (member_value)
            {
                case bool b:
                    return b ? "True" : "False";
                case DateTime d:
                    // Zero-padded year, month, day, then 24-hour time; no time zone or offset is
                    // written.
                    return d.ToString("yyyy-MM-dd HH:mm:ss");
                default:
                    // Other values use their own ToString, which for numbers follows the current
                    // culture.
                    return member_value?.ToString() ?? string.Empty;
            }
        }
    }
}
