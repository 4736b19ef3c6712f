/*
 * Service contract for reading and writing ad hoc settings; each call returns a Result holding the
 * value or error info.
 */
using PriraTor.PluginHost.Shared.ApplicationServices.Contracts;
using System.ServiceModel;

namespace PriraTor.PluginHost.Shared.ApplicationServices
{
    [ServiceContract(Name = "AdhocSettingService")]
    public interface IAdhocSettingService
    {
        Result<string> GetSetting(GetAdhocSettingRequest request);
        Result<bool> SetSetting(SetAdhocSettingRequest request);
    }
}
