/*
 * Holds the bindable state of the integration services options page: the service settings,
 * identity management sign-in values, upload task limits, a busy flag, a base-address warning and
 * four commands. Every property setter goes through the base class's SetProperty or
 * SetValueProperty. IntegrationServicesPresenter fills these values from the stored settings,
 * reacts to changes of Enabled, BaseAddress and SslCertificateFile, and copies the values back
 * when saving.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.Options;

internal class IntegrationServiceViewModel : ObservableObject
{
    /// <summary>
    /// Set to true by the presenter while a command runs and reset afterwards; the can-execute
    /// checks of three of the four commands read it.
    /// </summary>
    private bool _isBusy;
    private bool _enabled;
    private bool _licensed;
    private string _baseAddress = string.Empty;
    /// <summary>
    /// Written together with _hasBaseAddressWarning by the presenter, so the flag is true exactly
    /// when this text is non-empty.
    /// </summary>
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
    /// Can hold any value while editing; the presenter raises it to at least 1 when saving.
    /// </summary>
    private int _uploadWorkerThreadCount;
    /// <summary>
    /// Raised to at least -1 when saving, as is _daysToKeepDeletedUploadTasks.
    /// </summary>
    private int _daysToKeepCompletedUploadTasks;
    private int _daysToKeepDeletedUploadTasks;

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

    public int UploadWorkerThreadCount
    {
        get => _uploadWorkerThreadCount;
        set => SetValueProperty(ref _uploadWorkerThreadCount, value);
    }

    public int DaysToKeepCompletedUploadTasks
    {
        get => _daysToKeepCompletedUploadTasks;
        set => SetValueProperty(ref _daysToKeepCompletedUploadTasks, value);
    }

    public int DaysToKeepDeletedUploadTasks
    {
        get => _daysToKeepDeletedUploadTasks;
        set => SetValueProperty(ref _daysToKeepDeletedUploadTasks, value);
    }

    /// <summary>
    /// Settable so the presenter can assign the commands in its object initializer; they stay null
    /// until then.
    /// </summary>
    public IDelegateCommand OpenInDefaultWebBrowser { get; set; }
    public IDelegateCommand OpenEimInDefaultWebBrowser { get; set; }
    public IDelegateCommand SelectSslCertificateFile { get; set; }
    public IDelegateCommand GenerateSelfSignedCertificate { get; set; }
}
