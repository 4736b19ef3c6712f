// Written for the build: the settings mapper IntegrationRequestOptionsFactory names. The indexing pre-processor's
// default populator (056) holds the same job, an integration's saved settings with their filter placeholders
// resolved; this hands on to it.
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;
using PriraTor.WebApps.Util.Filter;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers;

internal static class SettingMapper
{
    public static Task<IDictionary<string, string>> Map(IEnumerable<SavedSetting> settings, IFilterContext filter)
        => PopulateDefaultPreProcessingStageExecutor.mapIntegrationSettings(settings, filter);
}
