/*
 * Runs the integration web service as a background app service for as long as the host keeps it
 * alive. ExecuteCoreAsync checks the licence and gathers configuration into ServiceConfiguration
 * and StartOptions. It then builds a Startup from them, starts a WebServiceHost and waits on the
 * stopping token. When the token fires, the wait ends and the host is disposed on leaving its
 * using scope. The two static helpers turn the integration settings into authentication options.
 */
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Serilog.Extensions.Logging;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Routing.Web;
using PriraTor.Core.StartupAndExit;
using PriraTor.IntegrationServices;
using PriraTor.Integrations;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Server;
using PriraTor.Core.WebServices;
using PriraTor.WebServices;
using PriraTor.WebServices.Core;
using PriraTor.WebServices.Authentication.IdentityManagement;
using PriraTor.WebServices.Hosting;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.IntegrationServices
{
	/// <summary>
	/// Hosted service that starts and stops the integration web service
	/// </summary>
	public sealed class IntegrationService : AppServiceBase
	{
		public IntegrationService(
			AppContext app_context,
			AppServiceHost service_host,
			ServiceLock service_lock,
			INotifyBackgroundServiceFailure service_failure_notifier,
			IEventNotifier event_notifier,
			ILogger logger)
		: base(app_context, service_host, service_lock, service_failure_notifier, event_notifier, logger)
		{
		}

		protected override async Task ExecuteCoreAsync(CancellationToken stopping_token)
		{
			try
			{
				_logger.LogInformation("Starting integration service");

				// Without the licence, a warning is raised and the failure notifier is told, then
				// the method returns without starting anything; the finally block still logs the
				// stop message.
				if (_appContext.License.LicensedForIntegrationServices is false)
				{
					_eventNotifier.NotifyWarning(new NotificationEvent("PriraTor is not licensed to run Integration Web Services", string.Empty));
					_serviceFailureNotifier.Notify();
					return;
				}

				using var logger_factory = new SerilogLoggerFactory();
				var file_logger_manager = new FileLoggerManager();
				
				var web_file_system_util = new WebFileSystemUtil() as IFileSystemUtil;
				var integration_utils = new IntegrationUtils(AppContext, _eventNotifier, _logger);

				// The logger handed to Startup comes from the Serilog factory with an empty
				// category name, separate from the service's own _logger.
				var logger = logger_factory.CreateLogger(string.Empty);
				
				var upload_worker_thread_count = _appContext.AppConfig.IntegrationServices.UploadWorkerThreadCount;
				// Values below 1 are clamped: a configured 0 or -3 becomes 1, while 4 is kept as
				// 4.
				if (upload_worker_thread_count < 1)
				{
					_logger.LogWarning("UploadWorkerThreadCount is not valid, forcing 1 thread");
					upload_worker_thread_count = 1;
				}

				// Download cache and upload task folders sit under the common data folder, while
				// the web content and common content folders sit under the application base
				// directory.
				var service_configuration = new ServiceConfiguration
				{
					AuthenticationOptions = GetAuthenticationOptions(_appContext.AppConfig.IntegrationServices),
					UploadWorkerThreadCount = upload_worker_thread_count,
					DaysToKeepCompletedUploadTasks = _appContext.AppConfig.IntegrationServices.DaysToKeepCompletedUploadTasks,
					DaysToKeepDeletedUploadTasks = _appContext.AppConfig.IntegrationServices.DaysToKeepDeletedUploadTasks,
					DownloadsCacheFolder = Path.Combine(_appContext.CommonDataFolder, "Integration Services", "Downloads Cache"),
					UploadTasksFolder = Path.Combine(_appContext.CommonDataFolder, "Integration Services", "Upload Tasks"),
					WebContentFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "Integration Services"),
					WebCommonFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "Common"),
					HostPathBase = _appContext.AppConfig.IntegrationServices.PathBase,
				};

				var start_options = new StartOptions
				{
					BaseAddress = _appContext.AppConfig.IntegrationServices.BaseAddress,
					SslCertificateFile = _appContext.AppConfig.IntegrationServices.SslCertificateFile,
					SslCertificatePassword = _appContext.AppConfig.IntegrationServices.SslCertificatePassword,
				};

				var server_identification = ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings);

				var catalogue_factory = new IntegrationsCatalogueFactory(_appContext, _logger);
				var startup = new Startup(logger, integration_utils, web_file_system_util, service_configuration, _appContext.License, server_identification,
					catalogue_factory);

				// The using declaration disposes the host when the method leaves, which happens
				// only after the stopping token fires or an exception is thrown.
				using var host = new WebServiceHost(logger_factory);
				
				// The cast fixes the delegate type of the Configure method group passed as the
				// configure callback.
				host.Start(start_options, startup.ConfigureServices, (Action<IApplicationBuilder>)startup.Configure);

				// RunContinuationsAsynchronously keeps the rest of this method from running inline
				// inside the token's cancellation callback.
				var tcs = new TaskCompletionSource<object?>(TaskCreationOptions.RunContinuationsAsynchronously);
				// If the token is already cancelled, Register runs the callback at once, so the
				// await below completes immediately and the host is disposed straight away.
				using var registration = stopping_token.Register(() => tcs.SetResult(null));

				await tcs.Task; // Service up and running until exit
			}
			catch (Exception ex)
			{
				// The exception is logged and then rethrown to the caller.
				_logger.LogError("{ex}", ex);
				throw;
			}
			finally
			{
				_logger.LogInformation("Integration service stopped");
			}
		}

		private static AuthenticationOptions GetAuthenticationOptions(PriraTor.Configuration.Models.IntegrationServices settings)
		{
			return new AuthenticationOptions
			{
				AdminPassword = settings.AdminPassword,
				IdentityManagement = GetIdentityManagementAuthenticationOptionsOrNull(settings.IdentityManagementAuthentication),
				ServiceApiKey = settings.ServiceApiKey
			};
		}

		/// <summary>
		/// Returns null when identity management authentication is disabled, so
		/// AuthenticationOptions then carries no identity management settings; when enabled, the
		/// authority, client id and client secret are copied as they are.
		/// </summary>
		private static IdentityManagementAuthenticationOptions? GetIdentityManagementAuthenticationOptionsOrNull(IdentityManagementAuthentication identity_settings)
		{
			if (identity_settings.Enabled)
			{
				return new IdentityManagementAuthenticationOptions
				{
					Authority = identity_settings.Authority,
					ClientId = identity_settings.ClientId,
					ClientSecret = identity_settings.ClientSecret
				};
			}

			return null;
		}
	}
}
