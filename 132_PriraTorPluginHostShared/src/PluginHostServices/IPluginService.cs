/*
 * Service contract for a plug-in's lifecycle: building its manifest, listing connection
 * parameters, editing a custom one, connecting and disconnecting.
 */
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
using ProtoBuf.Grpc;
using System.ServiceModel;

namespace PriraTor.PluginHost.Shared.PluginHostServices
{
    [ServiceContract(Name = "PluginService")]
    public interface IPluginService
    {
        Result<PluginManifest> GenerateManifest();
        Result<UserConfigurableParameter[]> GetConnectionParameters(GetCustomParametersRequest request);
        Result<EditCustomParameterResult> EditCustomParameter(EditCustomParameterRequest request);
        Result<ConnectResult> Connect(ConnectRequest request);
        Result<bool> Disconnect(DisconnectRequest request);
        /// <summary>
        /// Kill returns nothing, so unlike the other calls no Result or error info comes back.
        /// </summary>
        void Kill(CallContext context = default);
    }
}
