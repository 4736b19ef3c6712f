/*
 * Wire message asking whether logging at the given LogLevel is enabled.
 */
using ProtoBuf;

namespace PriraTor.PluginHost.Shared.ApplicationServices.Contracts
{
    [ProtoContract]
    public class IsLogLevelEnabledRequest
    {
        [ProtoMember(1)]
        public LogLevel LogLevel { get; set; }
    }
}
