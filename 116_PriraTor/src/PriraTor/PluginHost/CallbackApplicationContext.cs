// Missing from the shipped part: the application context PluginInvoker runs each plug-in call under.
using System;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;

namespace PriraTor.PluginHost
{
    /// <summary>
    /// Runs the callback once the thread's message loop has started, then ends the loop. An exception
    /// from the callback is logged, and the loop ends all the same.
    /// </summary>
    internal sealed class CallbackApplicationContext : ApplicationContext
    {
        private readonly Action _callback;
        private readonly ILogger _logger;

        public CallbackApplicationContext(Action callback, ILogger logger)
        {
            _callback = callback;
            _logger = logger;
            Application.Idle += Application_Idle;
        }

        private void Application_Idle(object? sender, EventArgs e)
        {
            Application.Idle -= Application_Idle;
            try
            {
                _callback();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                ExitThread();
            }
        }

        protected override void Dispose(bool disposing)
        {
            Application.Idle -= Application_Idle;
            base.Dispose(disposing);
        }
    }
}
