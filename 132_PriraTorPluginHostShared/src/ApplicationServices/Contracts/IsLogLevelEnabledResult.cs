/*
 * Wire reply saying whether the requested log level is enabled.
 */
using ProtoBuf;

namespace PriraTor.PluginHost.Shared.ApplicationServices.Contracts
{
    [ProtoContract]
    public class IsLogLevelEnabledResult
    {
        [ProtoMember(1)]
        public bool IsEnabled { get; set; }
    }
}
