/*
 * Wire message carrying one log line and the LogLevel it is written at.
 */
using ProtoBuf;

namespace PriraTor.PluginHost.Shared.ApplicationServices.Contracts
{
    [ProtoContract]
    public class LogMessageRequest
    {
        [ProtoMember(1)]
        public LogLevel LogLevel { get; set; }
        [ProtoMember(2)]
        public string Message { get; set; }
    }
}
