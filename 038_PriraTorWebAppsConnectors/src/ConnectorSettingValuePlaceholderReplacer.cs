/*
 * Expands filter placeholders inside connector setting values, choosing the filter context by
 * editor type. Password settings go through a separate password filter context, and checkbox
 * values pass through untouched. Every other editor uses the general context. A value with no
 * placeholders is returned as it is in either filter path.
 */
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Connectors
{
    public class ConnectorSettingValuePlaceholderReplacer : IConnectorSettingValueTransform
    {
        private readonly FilterHelper _filter;
        private readonly FilterHelper _passwordFilter;


        public ConnectorSettingValuePlaceholderReplacer(ILogger logger, IFilterContext filterContext, IFilterContext passwordFilterContext)
        {
            _filter = new FilterHelper(filterContext, logger);
            _passwordFilter = new FilterHelper(passwordFilterContext, logger);
        }

        public string Transform(ISetting definition, string value)
        {
            switch(definition.SettingEditor)
            {
                case SettingEditors.Password:
                    return ApplyPasswordFilter(value);
                case SettingEditors.CheckBox:
                    return value;
                default:
                    return ApplyFilter(value);
            }
        }

        private string ApplyFilter(string settingValue)
        {
            // ContainsFilters is checked first so plain values skip the filter engine entirely.
            // Process is asynchronous but is waited on synchronously here, which blocks the caller
            // until expansion finishes; its object result is then cast back to string.
            if (FilterHelper.ContainsFilters(settingValue))
            {
                return (string)_filter.Process(settingValue, false, null).GetAwaiter().GetResult();
            }

            return settingValue;
        }

        private string ApplyPasswordFilter(string settingValue)
        {
            if (FilterHelper.ContainsFilters(settingValue))
            {
                return (string)_passwordFilter.Process(settingValue, false, null).GetAwaiter().GetResult();
            }

            return settingValue;
        }
    }
}
