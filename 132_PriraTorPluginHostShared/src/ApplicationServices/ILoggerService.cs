/*
 * Service contract for logging: sending a message and asking whether a level is enabled, both
 * asynchronous and returning plain Tasks rather than a Result wrapper.
 */
using PriraTor.PluginHost.Shared.ApplicationServices.Contracts;
using ProtoBuf.Grpc;
using System.ServiceModel;
using System.Threading.Tasks;

namespace PriraTor.PluginHost.Shared.ApplicationServices
{
    [ServiceContract(Name = "LoggerService")]
    public interface ILoggerService
    {
        [OperationContract]
        Task LogMessage(LogMessageRequest request, CallContext context = default);
        [OperationContract]
        Task<IsLogLevelEnabledResult> IsEnabled(IsLogLevelEnabledRequest request);
    }
}
