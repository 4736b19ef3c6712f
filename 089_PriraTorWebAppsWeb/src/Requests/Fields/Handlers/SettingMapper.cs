// Written for the build: the settings mapper IntegrationRequestOptionsFactory names. It does what the indexing
// pre-processor's default populator (056, mapIntegrationSettings; that file is out of 056's build) does with an
// integration's saved settings: values with filter placeholders are resolved, the others copied as they are.
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers;

internal static class SettingMapper
{
    public static async Task<IDictionary<string, string>> Map(IEnumerable<SavedSetting> settings, IFilterContext filter)
    {
        var mapped = new Dictionary<string, string>();
        FilterHelper filterHelper = null;

        foreach (var setting in settings)
        {
            if (!setting.Value.IsNullOrWhitespace() && FilterHelper.ContainsFilters(setting.Value))
            {
                filterHelper ??= new FilterHelper(filter);
                mapped.Add(setting.Key, await filterHelper.Process(setting.Value, false));
            }
            else
            {
                mapped.Add(setting.Key, setting.Value);
            }
        }

        return mapped;
    }
}
