/*
 * Answers the gRPC plugin requests for one assembly path. GenerateManifest loads the assembly and
 * maps its manifest on the calling thread. The connection calls go through PluginInvoker, which
 * runs each lambda on an STA thread inside a fresh PluginScope with the plugin already loaded.
 * Every method turns any exception into an ErrorInfo result instead of letting it escape,
 * including one rethrown from the invoker thread. Kill only cancels the token source passed to the
 * constructor.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using PriraTor.Plugins.Manifest;
using PriraTor.PluginHost.Shared.ApplicationServices;
using PriraTor.PluginHost.Shared.PluginHostServices;
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
using PriraTor.PluginHost.Shared.PluginHostServices.Mappers;
using Microsoft.Extensions.Logging;
using ProtoBuf.Grpc;
using PluginManifest = PriraTor.PluginHost.Shared.PluginHostServices.Contracts.PluginManifest;

namespace PriraTor.PluginHost
{
    /// <summary>
    /// Encapsulates the core plugin service exposed via the gRPC interface.
    /// </summary>
    internal sealed class PluginService : IPluginService
    {
        private readonly string _assemblyPath;
        private readonly PluginInvoker _pluginInvoker;
        /// <summary>
        /// Cancelled by Kill; the same source is held by whoever passed it in.
        /// </summary>
        private readonly CancellationTokenSource _cts;
        private readonly ILogger _logger;


        /// <summary>
        /// One mapper shared by every request, converting parameters between the gRPC contracts and
        /// the plugin's types.
        /// </summary>
        private readonly UserConfigurableParameterMapper _parameterMapper = new();


        public PluginService(
            string assembly_path,
            PluginInvoker plugin_invoker,
            CancellationTokenSource cts,
            ILogger logger)
        {
            _assemblyPath = assembly_path;
            _pluginInvoker = plugin_invoker;
            _cts = cts;
            _logger = logger;

            // hook the application exit event for debugging (Windows Forms is there on Windows only)
            if (OperatingSystem.IsWindows())
            {
                HookApplicationExit();
            }
        }

        /// <summary>
        /// Kept out of the constructor so that it runs where the Windows Forms assembly can't be loaded.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HookApplicationExit()
        {
            // NoInlining keeps this method out of the constructor, so the Windows Forms
            // Application type is resolved only when this method is compiled, which happens only
            // after the IsWindows check; the handler just logs the exiting thread's id.
            Application.ApplicationExit += (s, e) =>
            {
                _logger.LogTrace("ApplicationExit: ThreadId={ThreadId}", Thread.CurrentThread.ManagedThreadId);
            };
        }


        /// <summary>
        /// Generates the plugin manifest for a given plugin dll.
        /// </summary>
        public Result<PluginManifest> GenerateManifest()
        {
            try
            {
                // load the plugin from an assembly file
                var pluginAssembly = PluginAssembly.LoadFromFile(_assemblyPath, _logger);

                _logger.LogDebug("Generating plugin manifest");

                var manifest = pluginAssembly.GenerateManifest();

                // The mapped manifest is cast to Result<PluginManifest>; the catch below returns
                // an ErrorInfo, which converts to the same Result type.
                return (Result<PluginManifest>)new PluginManifestMapper().ToGrpc(manifest);
            }
            catch (Exception ex)
            {
                return ErrorInfo.FromException(ex);
            }
        }

        public Result<UserConfigurableParameter[]> GetConnectionParameters(GetCustomParametersRequest request)
        {
            try
            {
                return _pluginInvoker.Execute(request.Context, plugin =>
                {
                    // ConnectionInterface is set here because PluginFactory.Create returns a
                    // plugin only after its Load succeeded.
                    var result = plugin.ConnectionInterface!.ConnectionParameters;

                    // A plugin that reports no parameters yields an empty array rather than null.
                    return _parameterMapper.ToGrpc(result ?? []);
                });
            }
            catch (Exception ex)
            {
                return ErrorInfo.FromException(ex);
            }
        }

        public Result<EditCustomParameterResult> EditCustomParameter(EditCustomParameterRequest request)
        {
            try
            {
                return _pluginInvoker.Execute(request.Context, plugin =>
                {

                    var parameters = _parameterMapper.FromGrpc(request.Parameters ?? []);
                    // A null current value reaches the plugin as an empty string; after the call
                    // the ref variable holds whatever value the plugin left, and that becomes
                    // NewValue.
                    var currentValue = request.CurrentValue ?? "";

                    var ret = plugin.ConnectionInterface!.EditCustomParameter(request.ParameterId, ref parameters, ref currentValue);

                    // Messages are taken from the scope the invoker opened for this call, so only
                    // those raised during this request come back, or null when there were none.
                    return new EditCustomParameterResult
                    {
                        Status = ret,
                        NewValue = currentValue,
                        UserErrorMessages = PluginScope.Current!.ConsumeUserErrorMessages()
                    };
                });
            }
            catch (Exception ex)
            {
                return ErrorInfo.FromException(ex);
            }
        }

        public Result<ConnectResult> Connect(ConnectRequest request)
        {
            try
            {

                return _pluginInvoker.Execute(request.Context, plugin =>
                {
                    var parameters = _parameterMapper.FromGrpc(request.Parameters ?? [])!;
                    // Parameters are passed by ref, but changes the plugin makes to them are not
                    // sent back to the caller.
                    var ret = plugin.ConnectionInterface!.Connect(ref parameters);


                    return new ConnectResult
                    {
                        Success = ret,
                        UserErrorMessages = PluginScope.Current!.ConsumeUserErrorMessages()
                    };
                });
            }
            catch (Exception ex)
            {
                return ErrorInfo.FromException(ex);
            }
        }

        public Result<bool> Disconnect(DisconnectRequest request)
        {
            try
            {
                return _pluginInvoker.Execute(request.Context, plugin =>
                {
                    plugin.ConnectionInterface!.Disconnect(request.FullDisconnect);
                    // Reports true whenever Disconnect does not throw; the plugin gives no outcome
                    // of its own.
                    return true;
                });

            }
            catch (Exception ex)
            {
                return ErrorInfo.FromException(ex);
            }
        }

        public void Kill(CallContext context = default)
        {
            _logger.LogInformation("Kill requested");
            // Only signals cancellation; the call returns at once.
            _cts.Cancel();
        }
    }
}
