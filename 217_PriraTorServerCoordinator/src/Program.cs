/*
 * Builds and runs the generic host. Logging goes to the event log when the process runs as a
 * Windows service and to the console otherwise. It registers the query classes, the worker proxy
 * and the failure notifier, and adds the coordinator as the only hosted service. RunAsync returns
 * once the host stops, whether that comes from a service stop or from the worker process asking
 * the application to stop.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Console;
using Microsoft.Extensions.Logging.EventLog;
using System;
using System.Text;
using System.Threading.Tasks;

namespace PriraTor.Server.Coordinator
{
    internal static class Program
    {
        private const string APPLICATION_NAME = "PriraTor Server Coordinator";

        static async Task Main()
        {
            // Registering the code-pages provider makes legacy code-page encodings available
            // through Encoding, which .NET Core does not include by default.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            var host_builder = new HostBuilder()
                .ConfigureLogging((logging) => {
                    if (WindowsServiceHelpers.IsWindowsService())
                    {
                        logging.AddEventLog(options => {
                            options.LogName = "Application";
                            options.SourceName = APPLICATION_NAME;
                        });
                    }
                    else
                    {
                        logging.AddConsole();
                    }
                })
                .ConfigureServices((services) =>
                {
                    // ArgumentStringQuery is a singleton, so the command line is parsed once. The
                    // transient queries each cache their own result, and since all of them read
                    // that same string, every instance yields the same value.
                    services.AddSingleton<ArgumentStringQuery>()
                        .AddTransient<InstanceNumberQuery>()
                        .AddTransient<ServiceTypeQuery>()
                        .AddSingleton<ServerPortsQuery>()
                        .AddSingleton<ProcessIdQuery>()
                        .AddSingleton<WorkerServiceProxy>()
                        .AddTransient<INotifyBackgroundServiceFailure, NotifyBackgroundServiceFailure>()
                        .AddTransient<IHostedService, CoordinatorService>();
                })
                .UseWindowsService(options => {
                    options.ServiceName = APPLICATION_NAME;
                });

            await host_builder
                .Build()
                .RunAsync();
        }
    }
}
