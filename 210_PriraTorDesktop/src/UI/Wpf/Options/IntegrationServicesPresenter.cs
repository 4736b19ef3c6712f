/*
 * Edits the integration services settings through an IntegrationServiceViewModel. OnInitialise
 * copies the settings into a new view model, wires its commands and computes the initial
 * base-address warning. The warning is then recomputed whenever Enabled, BaseAddress or
 * SslCertificateFile changes. Commands run inside wrappers that set IsBusy, log and show any
 * exception, then clear IsBusy. Save writes the view model back into the same settings object,
 * clamping the numeric fields, and performs no checks of its own, so any call to Validate must
 * come before it.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using PriraTor.WebServices.Utils.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using MessageBox = System.Windows.MessageBox;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;

namespace PriraTor.Desktop.UI.Wpf.Options
{
    internal class IntegrationServicesPresenter : PresenterBase<IntegrationServiceViewModel, System.Windows.Controls.UserControl>
    {
        private readonly ILogger _logger;
        private readonly PriraTor.Configuration.Models.IntegrationServices _settings;
        private readonly PriraTor.Core.Common.AppContext _appContext;
        private readonly IPresenterWindowHandle _presenterWindowHandle;

        public IntegrationServicesPresenter(ILogger logger, PriraTor.Configuration.Models.IntegrationServices settings, PriraTor.Core.Common.AppContext app_context, IPresenterWindowHandle presenter_window_handle)
        {
            _logger = logger;
            _settings = settings;
            _appContext = app_context;
            _presenterWindowHandle = presenter_window_handle;
        }

        /// <summary>
        /// Exposes the base class's ViewModel to callers outside the presenter.
        /// </summary>
        public IntegrationServiceViewModel InternalViewModel => ViewModel;

        protected override void OnInitialise()
        {
            // The command lambdas read ViewModel only when they run, so they see the instance
            // assigned below. Each Register call is given the names of the properties its
            // can-execute predicate reads. The Identity Management browser command reads only
            // Authority, so it is not disabled while busy.
            var view_model = new IntegrationServiceViewModel()
            {
                Licensed = _appContext.License.LicensedForIntegrationServices,
                Enabled = _settings.Enabled,
                BaseAddress = _settings.BaseAddress,
                HasBaseAddressWarning = false,
                PathBase = _settings.PathBase,
                SslCertificateFile = _settings.SslCertificateFile,
                SslCertificatePassword = _settings.SslCertificatePassword,
                AdministratorPassword = _settings.AdminPassword,
                ServiceApiKey = _settings.ServiceApiKey,
                IdentityManagementAuthenticationEnabled = _settings.IdentityManagementAuthentication.Enabled,
                Authority = _settings.IdentityManagementAuthentication.Authority,
                ClientId = _settings.IdentityManagementAuthentication.ClientId,
                ClientSecret = _settings.IdentityManagementAuthentication.ClientSecret,
                UploadWorkerThreadCount = _settings.UploadWorkerThreadCount,
                DaysToKeepCompletedUploadTasks = _settings.DaysToKeepCompletedUploadTasks,
                DaysToKeepDeletedUploadTasks = _settings.DaysToKeepDeletedUploadTasks,
                OpenEimInDefaultWebBrowser = Register(new DelegateCommand(() => LoggedBusyActionWrapper(OpenEimInDefaultWebBrowser, "Opening Identity Management Web Admin in default browser"), () => !string.IsNullOrEmpty(ViewModel.Authority)), nameof(IntegrationServiceViewModel.Authority)),
                GenerateSelfSignedCertificate = Register(new AsyncDelegateCommand(() => LoggedBusyAsyncActionWrapper(GenerateSelfSignedCertificate, "Generate Self Signed Certificate"), () => !ViewModel.IsBusy), nameof(IntegrationServiceViewModel.IsBusy)),
                SelectSslCertificateFile = CreateAndRegisterWithBusy(SelectSslCertificateFile, "Select SSL Certificate File"),
                OpenInDefaultWebBrowser = Register(new DelegateCommand(() => LoggedBusyActionWrapper(OpenBrilelinInDefaultWebBrowser, "Open BRILELIN in Default Web Browser"), () => !ViewModel.IsBusy && !string.IsNullOrEmpty(ViewModel.BaseAddress)), nameof(IntegrationServiceViewModel.IsBusy), nameof(IntegrationServiceViewModel.BaseAddress))
            };

            // The initializer set every value before this assignment, so the warning is computed
            // once explicitly here.
            ViewModel = view_model;

            UpdateBaseAddressWarning();
        }

        /// <summary>
        /// Wraps a synchronous action so it runs busy-flagged and is disabled while any wrapped
        /// command is running.
        /// </summary>
        private IDelegateCommand CreateAndRegisterWithBusy(Action action, string action_name)
        {
            return Register(new DelegateCommand(() => LoggedBusyActionWrapper(action, action_name), () => !ViewModel.IsBusy), nameof(IntegrationServiceViewModel.IsBusy));
        }

        /// <summary>
        /// IsBusy is cleared in finally, so it resets even if the action throws. Exceptions are not
        /// rethrown; they are logged and shown in a box titled "Failed to " plus the action name,
        /// for example "Failed to Select SSL Certificate File".
        /// </summary>
        private void LoggedBusyActionWrapper(Action action, string action_name)
        {
            ViewModel.IsBusy = true;

            try
            {
                action();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);

                MessageBox.Show(ex.Message, "Failed to " + action_name, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                ViewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// IsBusy stays true across the await, so the certificate command cannot be started again
        /// until the generation task completes.
        /// </summary>
        private async Task LoggedBusyAsyncActionWrapper(Func<Task> action, string action_name)
        {
            ViewModel.IsBusy = true;

            try
            {
                await action();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);

                MessageBox.Show(ex.Message, "Failed to " + action_name, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                ViewModel.IsBusy = false;
            }
        }

        protected override void OnAttachViewEvents()
        {
        }

        protected override void OnAttachViewModelEvents()
        {
        }

        protected override void OnViewModelPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnViewModelPropertyChanged(sender, e);

            // These three properties are the only inputs to UpdateBaseAddressWarning.
            switch (e.PropertyName)
            {
                case nameof(IntegrationServiceViewModel.Enabled):
                case nameof(IntegrationServiceViewModel.BaseAddress):
                case nameof(IntegrationServiceViewModel.SslCertificateFile):
                    UpdateBaseAddressWarning();
                    break;
            }
        }

        private void OpenEimInDefaultWebBrowser()
        {
            _logger.LogInformation("Opening Identity Management Web Admin in default browser. Url=" + ViewModel.Authority);
            // UseShellExecute hands the Authority URL to the shell so it opens in the default
            // handler instead of being started as an executable.
            Process.Start(new ProcessStartInfo(ViewModel.Authority) { UseShellExecute = true });
        }

        private void OpenBrilelinInDefaultWebBrowser()
        {
            // An unparsable base address makes this a silent no-op, with no message and no log
            // entry.
            if (UrlPrefix.TryParse(ViewModel.BaseAddress, out var base_address))
            {
                string link = UrlPrefixToLinkConverter.Convert(base_address);

                if (!string.IsNullOrEmpty(ViewModel.PathBase))
                {
                    // The leading slash is trimmed so the join does not produce a double slash.
                    // For example, PathBase "/brilelin" becomes "brilelin" appended to the converted link.
                    link += ViewModel.PathBase.TrimStart('/');
                }

                _logger.LogInformation("Opening Integration Services Web Admin in default browser. Url={URL}", link);

                Process.Start(new ProcessStartInfo(link) { UseShellExecute = true });
            }
        }

        /// <summary>
        /// Shows a file picker starting in the common data folder; the path is updated only when
        /// the dialog returns true, so cancelling leaves the current value.
        /// </summary>
        private void SelectSslCertificateFile()
        {
            var file_dialog = new OpenFileDialog
            {
                InitialDirectory = _appContext.CommonDataFolder,
                FileName = "cert.pfx",
                Title = "Select SSL Certiciate",
                Filter = "Certificate|*.pfx",
                FilterIndex = 0
            };

            if (file_dialog.ShowDialog().GetValueOrDefault())
            {
                ViewModel.SslCertificateFile = file_dialog.FileName;
            }
        }

        private async Task GenerateSelfSignedCertificate()
        {
            // The window handle from IPresenterWindowHandle is passed so the generator can use the
            // options window as its owner.
            var generator = new SelfSignedCertificateGenerator(_appContext.CommonDataFolder, _presenterWindowHandle.WindowHandle, _logger);

            var result = await generator.GenerateSelfSignedCertificate("PriraTor Integration Server.pfx", ViewModel.SslCertificatePassword);

            // On failure the previously selected certificate file is kept.
            if (result.success)
            {
                ViewModel.SslCertificateFile = result.generated_file_path;
            }
        }

        /// <summary>
        /// Order matters: a disabled service clears the warning first, then a parse failure wins
        /// over scheme checks. An http address with a certificate warns that the certificate is
        /// ignored; an https address with none warns that one is required. Only a scheme that is
        /// neither gets the scheme warning, and every other case clears the warning, so http
        /// without a certificate or https with one shows nothing.
        /// </summary>
        private void UpdateBaseAddressWarning()
        {
            if (!ViewModel.Enabled)
            {
                ViewModel.BaseAddressWarning = string.Empty;
                ViewModel.HasBaseAddressWarning = false;
                return;
            }

            if (!UrlPrefix.TryParse(ViewModel.BaseAddress, out var base_address))
            {
                ViewModel.BaseAddressWarning = "The base address is invalid or missing.";
                ViewModel.HasBaseAddressWarning = true;
            }
            else if (Uri.UriSchemeHttp.Equals(base_address.Scheme) && !string.IsNullOrEmpty(ViewModel.SslCertificateFile))
            {
                ViewModel.BaseAddressWarning = $"The SSL certificate will be ignored at runtime for the selected scheme '{base_address.Scheme}'.";
                ViewModel.HasBaseAddressWarning = true;
            }
            else if (Uri.UriSchemeHttps.Equals(base_address.Scheme) && string.IsNullOrEmpty(ViewModel.SslCertificateFile))
            {
                ViewModel.BaseAddressWarning = $"The scheme '{Uri.UriSchemeHttps}' requires a SSL certificate to be selected.";
                ViewModel.HasBaseAddressWarning = true;
            }
            else if (!(Uri.UriSchemeHttp.Equals(base_address.Scheme) || Uri.UriSchemeHttps.Equals(base_address.Scheme)))
            {
                ViewModel.BaseAddressWarning = $"The scheme must be either {Uri.UriSchemeHttp} or {Uri.UriSchemeHttps}.";
                ViewModel.HasBaseAddressWarning = true;
            }
            else
            {
                ViewModel.BaseAddressWarning = string.Empty;
                ViewModel.HasBaseAddressWarning = false;
            }
        }

        private void SaveIdentityManagementAuthentication(IdentityManagementAuthentication settings)
        {
            settings.Enabled = ViewModel.IdentityManagementAuthenticationEnabled;
            settings.Authority = ViewModel.Authority;
            settings.ClientId = ViewModel.ClientId;
            // The client secret is wrapped in a SecretSetting; the other fields are copied as they
            // are.
            settings.ClientSecret = new SecretSetting(ViewModel.ClientSecret);
        }

        /// <summary>
        /// Only checks that an enabled service has a non-empty base address; a non-empty address
        /// that fails to parse still passes, even though the warning shows it.
        /// </summary>
        public (bool is_valid, string message) Validate()
        {
            if (ViewModel.Enabled && string.IsNullOrEmpty(ViewModel.BaseAddress))
            {
                string message = "Invalid Base Address specified for Integration Web Service.";

                _logger.LogWarning(message);

                return (false, message);
            }
            else
            {
                return (true, string.Empty);
            }
        }

        /// <summary>
        /// Writes into the settings instance given to the constructor; storing it anywhere else
        /// happens outside this method.
        /// </summary>
        public void Save()
        {
            _settings.Enabled = ViewModel.Enabled;
            _settings.BaseAddress = ViewModel.BaseAddress;
            _settings.PathBase = ViewModel.PathBase;
            _settings.SslCertificateFile = new PathSetting(ViewModel.SslCertificateFile);
            _settings.SslCertificatePassword = new SecretSetting(ViewModel.SslCertificatePassword);
            _settings.AdminPassword = new SecretSetting(ViewModel.AdministratorPassword);
            _settings.ServiceApiKey = ViewModel.ServiceApiKey;

            SaveIdentityManagementAuthentication(_settings.IdentityManagementAuthentication);

            // Math.Max raises values below a floor: a thread count of 0 is stored as 1, and a day
            // count of -5 is stored as -1.
            _settings.UploadWorkerThreadCount = Math.Max(1, ViewModel.UploadWorkerThreadCount);
            _settings.DaysToKeepCompletedUploadTasks = Math.Max(-1, ViewModel.DaysToKeepCompletedUploadTasks);
            _settings.DaysToKeepDeletedUploadTasks = Math.Max(-1, ViewModel.DaysToKeepDeletedUploadTasks);
        }
    }
}
