using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using PriraTor.PluginHost.Shared.ApplicationServices;
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
using Microsoft.Extensions.Logging;

namespace PriraTor.PluginHost
{
    /// <summary>
    /// Executes plugin methods on a STA thread with a message loop.
    /// </summary>
    internal sealed class PluginInvoker(
        PluginFactory plugin_factory,
        PluginScopeFactory scope_factory,
        ILogger logger)
    {
        private readonly PluginFactory _pluginFactory = plugin_factory;
        private readonly PluginScopeFactory _scopeFactory = scope_factory;
        private readonly ILogger _logger = logger;

        /// <summary>
        /// Executes the given function synchronously on a background STA thread with a message loop.
        /// </summary>
        /// <typeparam name="TResult">Result</typeparam>
        /// <param name="context">Request context (TID)</param>
        /// <param name="func">Function to invoke with Plugin</param>
        public TResult Execute<TResult>(RequestContext context, PluginFunctionDelegate<TResult> func)
        {
            // The worker thread writes this result; it is read safely after Join.
            TResult invoke_result = default!;
            ExceptionDispatchInfo? worker_error = null;

            // The plugin runs under its own message loop, so any forms or dialogs it opens get
            // pumped on this thread.
            var uiThread = new Thread(() =>
            {
                using (var callback_context = new CallbackApplicationContext(() =>
                {
                    // The scope is created on the worker thread so that PluginScope.Current
                    // resolves while the plugin runs.
                    try
                    {
                        using var scope = _scopeFactory.Create(context);

                        var plugin = _pluginFactory.Create();

                        invoke_result = func(plugin);
                    }
                    catch (Exception ex)
                    {
                        worker_error = ExceptionDispatchInfo.Capture(ex);
                    }

                }, _logger))
                {

                    // Blocks until the callback context ends the loop; an exception from func is
                    // captured and rethrown on the calling thread.
                    try
                    {
                        Application.Run(callback_context);
                    }
                    catch (Exception ex)
                    {
                        worker_error ??= ExceptionDispatchInfo.Capture(ex);
                    }

                    _logger.LogTrace("Application loop exited");
                }

            })
            {
                Name = "Plugin Invoker UI Thread"
            };

            // TrySetApartmentState does not throw if STA cannot be set; the thread then runs in
            // whatever apartment it gets.
            uiThread.TrySetApartmentState(ApartmentState.STA);
            uiThread.Start();
            // Blocks the calling thread until the plugin call and its message loop have ended.
            uiThread.Join();

            worker_error?.Throw();

            return invoke_result;
        }

        public delegate T PluginFunctionDelegate<T>(Plugin plugin);
    }
}
