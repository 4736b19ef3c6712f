/*
 * Bindable state for the web-service options page. String fields start as string.Empty rather than
 * null, so the presenter's String.IsNullOrEmpty checks see an empty value before anything is
 * loaded. Boolean properties are set through SetValueProperty and string properties through
 * SetProperty. RoutingWebPresenter fills the values and commands in OnInitialise and reads them
 * back in Save.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.Options;

internal class RoutingWebViewModel : ObservableObject
{
    private bool _isBusy;
    private bool _enabled;
    private bool _licensed;
    private string _baseAddress = string.Empty;
    private string _baseAddressWarning = string.Empty;
    private bool _hasBaseAddressWarning;
    private string _pathBase = string.Empty;
    private string _sslCertificateFile = string.Empty;
    private string _sslCertificatePassword = string.Empty;
    private string _administratorPassword = string.Empty;
    private string _serviceApiKey = string.Empty;
    private bool _identityManagementAuthenticationEnabled;
    private string _authority = string.Empty;
    private string _clientId = string.Empty;
    private string _clientSecret = string.Empty;

    /// <summary>
    /// Set by the presenter's command wrappers while an action runs, and read by the commands'
    /// can-execute checks.
    /// </summary>
    public bool IsBusy
    {
        get => _isBusy;
        set => SetValueProperty(ref _isBusy, value);
    }

    public bool Enabled
    {
        get => _enabled;
        set => SetValueProperty(ref _enabled, value);
    }

    /// <summary>
    /// Comes from the license at initialisation and is never written back by Save.
    /// </summary>
    public bool Licensed
    {
        get => _licensed;
        set => SetValueProperty(ref _licensed, value);
    }

    public string BaseAddress
    {
        get => _baseAddress;
        set => SetProperty(ref _baseAddress, value);
    }

    /// <summary>
    /// Computed by the presenter from Enabled, BaseAddress and SslCertificateFile, and never
    /// persisted.
    /// </summary>
    public string BaseAddressWarning
    {
        get => _baseAddressWarning;
        set => SetProperty(ref _baseAddressWarning, value);
    }

    public bool HasBaseAddressWarning
    {
        get => _hasBaseAddressWarning;
        set => SetValueProperty(ref _hasBaseAddressWarning, value);
    }

    public string PathBase
    {
        get => _pathBase;
        set => SetProperty(ref _pathBase, value);
    }

    public string SslCertificateFile
    {
        get => _sslCertificateFile;
        set => SetProperty(ref _sslCertificateFile, value);
    }

    public string SslCertificatePassword
    {
        get => _sslCertificatePassword;
        set => SetProperty(ref _sslCertificatePassword, value);
    }

    public string AdministratorPassword
    {
        get => _administratorPassword;
        set => SetProperty(ref _administratorPassword, value);
    }

    public string ServiceApiKey
    {
        get => _serviceApiKey;
        set => SetProperty(ref _serviceApiKey, value);
    }

    public bool IdentityManagementAuthenticationEnabled
    {
        get => _identityManagementAuthenticationEnabled;
        set => SetValueProperty(ref _identityManagementAuthenticationEnabled, value);
    }

    public string Authority
    {
        get => _authority;
        set => SetProperty(ref _authority, value);
    }

    public string ClientId
    {
        get => _clientId;
        set => SetProperty(ref _clientId, value);
    }

    public string ClientSecret
    {
        get => _clientSecret;
        set => SetProperty(ref _clientSecret, value);
    }

    /// <summary>
    /// Set to null! only to satisfy nullable analysis; the presenter assigns all four commands in
    /// OnInitialise before publishing the view model.
    /// </summary>
    public IDelegateCommand OpenInDefaultWebBrowser { get; set; } =
        null!;
    public IDelegateCommand OpenEimInDefaultWebBrowser { get; set; } =
        null!;
    public IDelegateCommand SelectSslCertificateFile { get; set; } =
        null!;
    public IDelegateCommand GenerateSelfSignedCertificate { get; set; } =
        null!;
}
