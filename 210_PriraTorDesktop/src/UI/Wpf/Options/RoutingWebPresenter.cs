/*
 * Presents the web-service options page. OnInitialise copies ServerSettings and the license flag
 * into a RoutingWebViewModel and builds its four commands, and the user then edits that view model
 * through the bound view. Validate and Save let the caller check the edited values and write them
 * back into the same ServerSettings instance. Commands run through wrappers that set IsBusy while
 * they run and turn any escaping exception into a log entry plus an error message box. Changes to
 * Enabled, BaseAddress or SslCertificateFile recompute a base-address warning, so the warning
 * tracks those three inputs.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Configuration.Sections;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using PriraTor.WebServices.Utils.Http;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WinForms = System.Windows.Forms;
using UserControl = System.Windows.Controls.UserControl;
using MessageBox = System.Windows.MessageBox;

namespace PriraTor.Desktop.UI.Wpf.Options;

internal class RoutingWebPresenter :
    PresenterBase<RoutingWebViewModel, UserControl>
{
    private readonly ILogger _logger;
    private readonly ServerSettings _settings;
    private readonly PriraTor.Core.Common.AppContext _appContext;
    /// <summary>
    /// Supplies the owner window passed to SelfSignedCertificateGenerator, which uses it as the
    /// owner of its input boxes.
    /// </summary>
    private readonly IPresenterWindowHandle _presenterWindowHandle;

    public RoutingWebPresenter(
        ILogger logger,
        ServerSettings settings,
        PriraTor.Core.Common.AppContext app_context,
        IPresenterWindowHandle presenter_window_handle)
    {
        _logger = logger;
        _settings = settings;
        _appContext = app_context;
        _presenterWindowHandle = presenter_window_handle;
    }

    /// <summary>
    /// Exposes the base class's ViewModel to other types in the same assembly.
    /// </summary>
    internal RoutingWebViewModel InternalViewModel =>
        ViewModel;

    /// <summary>
    /// Builds the view model completely before assigning ViewModel. The command lambdas read
    /// ViewModel only when they run or are queried, so they do not touch it during construction.
    /// </summary>
    protected override void OnInitialise()
    {
        var view_model = new RoutingWebViewModel();

        view_model.Licensed =
            _appContext.License.LicensedForRouting;
        view_model.Enabled =
            _settings.EnableWebService;
        view_model.BaseAddress =
            _settings.BaseAddress;
        // Starts false and is recomputed by UpdateBaseAddressWarning at the end of this method.
        view_model.HasBaseAddressWarning =
            false;
        view_model.PathBase =
            _settings.PathBase;
        // Path and secret settings are turned into strings by explicit casts, and Save wraps those
        // strings back into PathSetting and SecretSetting.
        view_model.SslCertificateFile =
            (string) _settings.SslCertificateFile;
        view_model.SslCertificatePassword =
            (string) _settings.SslCertificatePassword;
        view_model.AdministratorPassword =
            (string) _settings.AdminPassword;
        view_model.ServiceApiKey =
            _settings.ServiceApiKey;
        view_model.IdentityManagementAuthenticationEnabled =
            _settings
                .IdentityManagementAuthentication
                .Enabled;
        view_model.Authority =
            _settings
                .IdentityManagementAuthentication
                .Authority;
        view_model.ClientId =
            _settings
                .IdentityManagementAuthentication
                .ClientId;
        view_model.ClientSecret =
            (string) _settings
                .IdentityManagementAuthentication
                .ClientSecret;
        // Each Register call pairs a command with the view-model property names that its
        // can-execute check reads. This one depends only on Authority, so it stays available while
        // IsBusy is set.
        view_model.OpenEimInDefaultWebBrowser =
            Register(
                new DelegateCommand(
                    () =>
                        LoggedBusyActionWrapper(
                            OpenEimInDefaultWebBrowser,
                            "Opening Identity Management Web Admin in default browser"),
                    () =>
                        !String.IsNullOrEmpty(
                            ViewModel.Authority)),
                nameof(RoutingWebViewModel.Authority));
        // This is an async command, and IsBusy stays true across the await. Commands gated on
        // IsBusy are therefore disabled until generation finishes or fails.
        view_model.GenerateSelfSignedCertificate =
            Register(
                new AsyncDelegateCommand(
                    () =>
                        LoggedBusyAsyncActionWrapper(
                            GenerateSelfSignedCertificate,
                            "Generate Self Signed Certificate"),
                    () =>
                        !ViewModel.IsBusy),
                nameof(RoutingWebViewModel.IsBusy));
        view_model.SelectSslCertificateFile =
            CreateAndRegisterWithBusy(
                SelectSslCertificateFile,
                "Select SSL Certificate File");
        // Needs both an idle state and a non-empty BaseAddress. The address is only parsed when
        // the command actually runs.
        view_model.OpenInDefaultWebBrowser =
            Register(
                new DelegateCommand(
                    () =>
                        LoggedBusyActionWrapper(
                            OpenEwsInDefaultWebBrowser,
                            "Open EWS in Default Web Browser"),
                    () =>
                        !ViewModel.IsBusy &&
                        !String.IsNullOrEmpty(
                            ViewModel.BaseAddress)),
                nameof(RoutingWebViewModel.IsBusy),
                nameof(RoutingWebViewModel.BaseAddress));
        // Assigned after every command exists and before UpdateBaseAddressWarning, which reads
        // ViewModel.
        ViewModel = view_model;

        UpdateBaseAddressWarning();
    }

    /// <summary>
    /// Shorthand for a synchronous command that runs through LoggedBusyActionWrapper and is enabled
    /// only while the view model is not busy.
    /// </summary>
    private IDelegateCommand CreateAndRegisterWithBusy(
        Action action,
        string action_name)
    {
        return Register(
            new DelegateCommand(
                () =>
                    LoggedBusyActionWrapper(
                        action,
                        action_name),
                () =>
                    !ViewModel.IsBusy),
            nameof(RoutingWebViewModel.IsBusy));
    }

    /// <summary>
    /// Runs an action with IsBusy set. Any exception that escapes is logged and shown in a message
    /// box titled "Failed to " plus action_name, e.g. "Failed to Select SSL Certificate File". The
    /// finally block clears IsBusy even on failure. Actions that catch their own exceptions, such
    /// as SelectSslCertificateFile, never reach this message box.
    /// </summary>
    private void LoggedBusyActionWrapper(
        Action action,
        string action_name)
    {
        ViewModel.IsBusy = true;
        try
        {
            action.Invoke();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);

            MessageBox.Show(
                ex.Message,
                "Failed to " + action_name,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }
        finally
        {
            ViewModel.IsBusy = false;
        }
    }

    /// <summary>
    /// Async twin of LoggedBusyActionWrapper. The finally block runs only after the awaited task
    /// completes, so IsBusy covers the whole operation.
    /// </summary>
    private async Task LoggedBusyAsyncActionWrapper(
        Func<Task> action,
        string action_name)
    {
        ViewModel.IsBusy = true;
        try
        {
            await action();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);

            MessageBox.Show(
                ex.Message,
                "Failed to " + action_name,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }
        finally
        {
            ViewModel.IsBusy = false;
        }
    }

    /// <summary>
    /// No view or view-model events are wired here; reactions to property changes live in
    /// OnViewModelPropertyChanged.
    /// </summary>
    protected override void OnAttachViewEvents()
    {
    }

    protected override void OnAttachViewModelEvents()
    {
    }

    /// <summary>
    /// The base handler runs first, then a change to any of the three inputs that feed the warning
    /// triggers a recompute. BaseAddressWarning and HasBaseAddressWarning are not in the list, so
    /// setting them inside UpdateBaseAddressWarning does not loop back here.
    /// </summary>
    protected override void OnViewModelPropertyChanged(
        object? sender,
        System.ComponentModel.PropertyChangedEventArgs e)
    {
        base.OnViewModelPropertyChanged(
            sender,
            e);

        switch (e.PropertyName)
        {
            case nameof(RoutingWebViewModel.Enabled):
            case nameof(RoutingWebViewModel.BaseAddress):
            case nameof(RoutingWebViewModel.SslCertificateFile):
                UpdateBaseAddressWarning();
                break;
        }
    }

    /// <summary>
    /// Has no try block, so a Process.Start failure escapes to LoggedBusyActionWrapper and is shown
    /// to the user. UseShellExecute lets the shell open the Authority URL in the default browser.
    /// </summary>
    private void OpenEimInDefaultWebBrowser()
    {
        _logger.LogInformation(
            "Opening Identity Management Web Admin in default browser. Url={ViewModel_Authority}",
            ViewModel.Authority);

        var url = ViewModel.Authority;
        Process.Start(
            new ProcessStartInfo(url)
            {
                UseShellExecute = true
            });
    }

    /// <summary>
    /// Builds the browser URL from BaseAddress and PathBase. If BaseAddress does not parse, nothing
    /// opens and nothing is reported. Failures are only logged, so the wrapper's message box never
    /// appears for this action.
    /// </summary>
    private void OpenEwsInDefaultWebBrowser()
    {
        try
        {
            if (UrlPrefix.TryParse(
                ViewModel.BaseAddress,
                out var url_prefix))
            {
                string url =
                    UrlPrefixToLinkConverter
                        .Convert(url_prefix);
                if (!String.IsNullOrEmpty(
                    ViewModel.PathBase))
                {
                    url =
                        url.TrimEnd('/') + "/" + ViewModel.PathBase.TrimStart('/');
                }

                _logger.LogInformation(
                    "Opening Server Web Admin in default browser. Url={URL}",
                    url);

                Process.Start(
                    new ProcessStartInfo(url)
                    {
                        UseShellExecute = true
                    });
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// The dialog starts in the common data folder with 'cert.pfx' suggested. ShowDialog returns
    /// bool?, and only true counts, so cancelling leaves SslCertificateFile unchanged.
    /// </summary>
    private void SelectSslCertificateFile()
    {
        try
        {
            Microsoft.Win32.OpenFileDialog file_dialog = new()
            {
                InitialDirectory = _appContext.CommonDataFolder,
                FileName = "cert.pfx",
                Title = "Select SSL Certificate",
                Filter = "Certificate|*.pfx",
                FilterIndex = 0
            };

            bool result =
                file_dialog.ShowDialog() == true;

            if (result)
            {
                ViewModel.SslCertificateFile =
                    file_dialog.FileName;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Uses the current SslCertificatePassword as the PFX password. On success it stores the
    /// written path in SslCertificateFile, which in turn refreshes the base-address warning. A
    /// cancelled or failed generation leaves SslCertificateFile as it was.
    /// </summary>
    private async Task GenerateSelfSignedCertificate()
    {
        try
        {
            var generator =
                new SelfSignedCertificateGenerator(
                    _appContext.CommonDataFolder,
                    _presenterWindowHandle.WindowHandle,
                    _logger);
            var (result, file_path) =
                await generator.GenerateSelfSignedCertificate(
                    "PriraTor Server.pfx",
                    ViewModel.SslCertificatePassword);
            if (result)
            {
                ViewModel.SslCertificateFile =
                    file_path;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Picks the first matching case. When disabled, the warning is cleared. Otherwise an
    /// unparsable address, http with a certificate, https without one, or any other scheme each set
    /// a message, and anything else clears the warning. For example, an enabled https address with
    /// an empty SslCertificateFile yields the "requires a SSL certificate" message.
    /// </summary>
    private void UpdateBaseAddressWarning()
    {
        if (!ViewModel.Enabled)
        {
            ViewModel.BaseAddressWarning =
                String.Empty;
            ViewModel.HasBaseAddressWarning =
                false;
        }
        else
        {
            if (!UrlPrefix.TryParse(
                ViewModel.BaseAddress,
                out var url_prefix))
            {
                ViewModel.BaseAddressWarning =
                    "The base address is invalid or missing.";
                ViewModel.HasBaseAddressWarning =
                    true;
            }
            else if (
                url_prefix.Scheme == Uri.UriSchemeHttp &&
                !String.IsNullOrEmpty(
                    ViewModel.SslCertificateFile))
            {
                ViewModel.BaseAddressWarning =
                    $"The SSL certificate will be ignored at runtime for " +
                    $"the selected scheme '{url_prefix.Scheme}'.";
                ViewModel.HasBaseAddressWarning =
                    true;
            }
            else if (
                url_prefix.Scheme == Uri.UriSchemeHttps &&
                String.IsNullOrEmpty(
                    ViewModel.SslCertificateFile))
            {
                ViewModel.BaseAddressWarning =
                    $"The scheme 'https' requires a SSL certificate to be selected.";
                ViewModel.HasBaseAddressWarning =
                    true;
            }
            else if (
                url_prefix.Scheme != Uri.UriSchemeHttp &&
                url_prefix.Scheme != Uri.UriSchemeHttps)
            {
                // Only schemes other than http and https get here. Http without a certificate and
                // https with one skip this branch and clear the warning below.
                ViewModel.BaseAddressWarning =
                    $"The scheme must be either " +
                    $"{Uri.UriSchemeHttp} or " +
                    $"{Uri.UriSchemeHttps}.";
                ViewModel.HasBaseAddressWarning =
                    true;
            }
            else
            {
                ViewModel.BaseAddressWarning =
                    String.Empty;
                ViewModel.HasBaseAddressWarning =
                    false;
            }
        }
    }

    /// <summary>
    /// Writes the identity management values into the passed object in place, wrapping the client
    /// secret in a new SecretSetting.
    /// </summary>
    private void SaveIdentityManagementAuthentication(
        IdentityManagementAuthentication settings)
    {
        settings.Enabled =
            ViewModel.IdentityManagementAuthenticationEnabled;
        settings.Authority =
            ViewModel.Authority;
        settings.ClientId =
            ViewModel.ClientId;
        settings.ClientSecret =
            new SecretSetting(
                ViewModel.ClientSecret);
    }

    /// <summary>
    /// Fails only when the service is enabled and BaseAddress is empty. A non-empty address that
    /// does not parse still passes here and is reported only through the on-screen warning. A
    /// disabled service passes whatever its address.
    /// </summary>
    public (bool IsValid, string FailReason) Validate()
    {
        if (ViewModel.Enabled &&
            String.IsNullOrEmpty(ViewModel.BaseAddress))
        {
            _logger.LogWarning(
                "Invalid Base Address specified for Server Web Service.",
                Array.Empty<object>());

            return (false,
                "Invalid Base Address specified for Server Web Service.");
        }

        return (true, String.Empty);
    }

    /// <summary>
    /// Copies the persisted view-model values into the ServerSettings instance given to the
    /// constructor. Licensed, IsBusy and the two warning properties are display state and are not
    /// written.
    /// </summary>
    public void Save()
    {
        _settings.EnableWebService =
            ViewModel.Enabled;
        _settings.BaseAddress =
            ViewModel.BaseAddress;
        _settings.PathBase =
            ViewModel.PathBase;
        _settings.SslCertificateFile =
            new PathSetting(ViewModel.SslCertificateFile);
        _settings.SslCertificatePassword =
            new SecretSetting(
                ViewModel.SslCertificatePassword);
        _settings.AdminPassword =
            new SecretSetting(
                ViewModel.AdministratorPassword);
        _settings.ServiceApiKey =
            ViewModel.ServiceApiKey;

        SaveIdentityManagementAuthentication(
            _settings.IdentityManagementAuthentication);
    }
}
