/*
 * Turns one named property of a model into display text. A Xero utility reads the value by field
 * name, then GetMemberValue formats it: a null value becomes an empty string, and types other than
 * bool and DateTime use their own ToString.
 */
using Microsoft.Extensions.Logging;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace PriraTor.Connectors.Xero.Service.Actions
{
    internal class PropertyExtractor<TLookupResult> where TLookupResult : class, new()
    {
        internal string ExtractProperty(ILogger logger, TLookupResult model, string field_id) => GetMemberValue(Library.XeroUtility.GetObjectPropertyValueString(logger, model, field_id));

        /// <summary>
        /// Booleans become "True"/"False" and dates use a 24-hour "HH" pattern, so
        /// 14:05 and 02:05 render distinctly.
        /// </summary>
        string GetMemberValue(object member_value) =>
            member_value switch
            {
                bool o => o ? "True" : "False",
                DateTime o => o.ToString("yyyy-MM-dd HH:mm:ss"),
                _ => member_value?.ToString() ?? string.Empty
            };
    }
}
