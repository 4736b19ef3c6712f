/*
 * Holds the editable state of the options window as bindable properties, grouped by settings area,
 * and does no validation, loading or saving of its own. The constructor fills five fixed choice
 * lists, each entry pairing display text with a configuration enum value. Separate selection
 * properties hold the chosen entries, and they start null. Some read-only properties are computed
 * from others (audit directory editability, local identifier counters), and the setters of their
 * inputs call NotifyPropertyChanged for them. Commands and nested view models are assigned from
 * outside; MigrationTools and the six identifier commands are required and must be set in the
 * object initializer.
 */
using System;
using System.Collections.Generic;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.UI.Wpf.Options
{
    /// <summary>
    /// Throughout the class, value-typed properties (bool, int, enum) go through SetValueProperty
    /// and reference-typed ones (string, model, array) go through SetProperty, always passing the
    /// property's own name via nameof.
    /// </summary>
    internal class OptionsViewModel : ObservableObject
    {
        /// <summary>
        /// Builds the choice arrays only; it sets none of the matching selection properties, so
        /// AuditDatabaseSelectedLocation, SmtpSelectedAuthenticationMethod,
        /// SmtpSelectedSecurityType, SelectedLookupsBackingDatabase and SelectedKioskMode stay null
        /// until assigned. Each array keeps the order written here.
        /// </summary>
        public OptionsViewModel()
        {
            // Inside this class the name AuditDatabaseLocations refers to the property being
            // assigned, so the enum is reached through its full namespace path. EmailSecurityTypes
            // and KioskModes below need the same qualification for the same reason.
            AuditDatabaseLocations =
            [
                new AuditDatabaseLocationModel
                {
                    // Name is the text shown for the choice, and Location is the enum value the
                    // choice stands for. Four entries cover the four locations, and only the last
                    // one, CustomDirectory, makes AuditDirectoryIsEditable return true.
                    Name = "All Users Data Directory",
                    Location = PriraTor.Configuration.Models.AuditDatabaseLocations.AllUsersDataDirectory
                },
                new AuditDatabaseLocationModel
                {
                    Name = "Current User Data Directory",
                    Location = PriraTor.Configuration.Models.AuditDatabaseLocations.CurrentUserDataDirectory
                },
                new AuditDatabaseLocationModel
                {
                    Name = "PriraTor Common Data Folder",
                    Location = PriraTor.Configuration.Models.AuditDatabaseLocations.PriraTorCommonDataFolder
                },
                new AuditDatabaseLocationModel
                {
                    Name = "Custom Directory",
                    Location = PriraTor.Configuration.Models.AuditDatabaseLocations.CustomDirectory
                }
            ];

            // There are six authentication choices. EmailAuthMethods does not clash with any
            // member name here, so it needs no namespace qualification, unlike the security and
            // kiosk enums.
            EmailAuthenticationTypes =
            [
                new EmailAuthenticationTypeModel{Name = "None", AuthenticationMethod = EmailAuthMethods.None},
                new EmailAuthenticationTypeModel{Name = "Auto", AuthenticationMethod = EmailAuthMethods.Auto},
                new EmailAuthenticationTypeModel{Name = "Login", AuthenticationMethod = EmailAuthMethods.Login},
                new EmailAuthenticationTypeModel{Name = "Plain", AuthenticationMethod = EmailAuthMethods.Plain},
                new EmailAuthenticationTypeModel{Name = "CRAM-MD5", AuthenticationMethod = EmailAuthMethods.CramMd5},
                new EmailAuthenticationTypeModel{Name = "NTLM", AuthenticationMethod = EmailAuthMethods.Ntlm},
            ];

            // There are three SMTP security choices. The enum type is fully qualified because the
            // property being assigned has the same name, EmailSecurityTypes.
            EmailSecurityTypes =
            [
                new EmailSecurityTypeModel{Name="None", SecurityType = PriraTor.Configuration.Models.EmailSecurityTypes.None},
                new EmailSecurityTypeModel{Name="Explicit SSL/TLS", SecurityType = PriraTor.Configuration.Models.EmailSecurityTypes.ExplicitSslTls},
                new EmailSecurityTypeModel{Name="Implicit SSL/TLS", SecurityType = PriraTor.Configuration.Models.EmailSecurityTypes.ImplicitSslTls}
            ];

            // There are three backing database choices. LookupsBackingDatabase (singular) differs
            // from the property name LookupsBackingDatabases, so it can be written unqualified.
            LookupsBackingDatabases =
            [
                new LookupsBackingDatabaseModel{Name="Sqlite", DatabaseType = LookupsBackingDatabase.Sqlite},
                new LookupsBackingDatabaseModel{Name="Sqlite (attempt Access translation)", DatabaseType = LookupsBackingDatabase.SqliteWithAccessTranslation},
                new LookupsBackingDatabaseModel{Name="Access (deprecated)", DatabaseType = LookupsBackingDatabase.Access}
            ];

            // The first kiosk entry uses the display text "(none)" rather than "None", which sets
            // it apart from the "None" entries in the email lists.
            KioskModes =
            [
                new KioskModeModel{Name = "(none)", Mode = PriraTor.Configuration.Models.KioskModes.None},
                new KioskModeModel{Name = "Kiosk", Mode = PriraTor.Configuration.Models.KioskModes.Kiosk},
                new KioskModeModel{Name = "Embedded", Mode = PriraTor.Configuration.Models.KioskModes.Embedded}
            ];
        }

        #region General

        /// <summary>
        /// String fields across the class start as string.Empty, so every string getter returns
        /// non-null until a caller assigns null.
        /// </summary>
        private string _windowTitle = string.Empty;

        /// <summary>
        /// IsBusy and ShowWaitSpinner are independent flags. Setting one never changes the other
        /// within this class.
        /// </summary>
        private bool _isBusy;
        private bool _showWaitSpinner;

        public string WindowTitle
        {
            get => _windowTitle;
            set => SetProperty(ref _windowTitle, value, nameof(WindowTitle));
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetValueProperty(ref _isBusy, value, nameof(IsBusy));
        }

        public bool ShowWaitSpinner
        {
            get => _showWaitSpinner;
            set => SetValueProperty(ref _showWaitSpinner, value, nameof(ShowWaitSpinner));
        }

        #endregion

        #region Audit

        /// <summary>
        /// The audit fields start as false, the enum's default value, null for the selected
        /// location, and empty strings for the directories and ODBC details.
        /// </summary>
        private bool _auditEnabled;
        private AuditDatabaseType _auditDatabaseType;
        private AuditDatabaseLocationModel _auditDatabaseSelectedLocation;
        private string _auditCalculatedDirectory = string.Empty;
        private string _auditCustomDirectory = string.Empty;
        private string _auditOdbcDsn = string.Empty;

        private string _auditOdbcUser = string.Empty;
        private string _auditOdbcPassword = string.Empty;
        private bool _auditOdbcUsingAccessDatabase;
        
        public bool AuditEnabled
        {
            get => _auditEnabled;
            set => SetValueProperty(ref _auditEnabled, value, nameof(AuditEnabled));
        }

        public AuditDatabaseType AuditDatabaseType
        {
            get => _auditDatabaseType;
            set => SetValueProperty(ref _auditDatabaseType, value, nameof(AuditDatabaseType));
        }

        /// <summary>
        /// After storing the value, the setter always notifies both derived directory flags, even
        /// when the same location is assigned again, because those flags have no backing fields and
        /// are recomputed from this property each time they are read.
        /// </summary>
        public AuditDatabaseLocationModel AuditDatabaseSelectedLocation
        {
            get => _auditDatabaseSelectedLocation;
            set
            {
                SetProperty(ref _auditDatabaseSelectedLocation, value, nameof(AuditDatabaseSelectedLocation));
                NotifyPropertyChanged(nameof(AuditDirectoryIsReadonly));
                NotifyPropertyChanged(nameof(AuditDirectoryIsEditable));
            }
        }

        /// <summary>
        /// This value is only stored. Changing AuditDatabaseSelectedLocation does not recompute it
        /// here, so whoever selects a location must update this separately.
        /// </summary>
        public string AuditCalculatedDirectory
        {
            get => _auditCalculatedDirectory;
            set => SetProperty(ref _auditCalculatedDirectory, value, nameof(AuditCalculatedDirectory));
        }

        public string AuditCustomDirectory
        {
            get => _auditCustomDirectory;
            set => SetProperty(ref _auditCustomDirectory, value, nameof(AuditCustomDirectory));
        }

        /// <summary>
        /// Null is treated as read-only. For example, with no selection it returns true, with
        /// CustomDirectory it returns false, and with AllUsersDataDirectory it returns true. It is
        /// always the opposite of AuditDirectoryIsEditable.
        /// </summary>
        public bool AuditDirectoryIsReadonly
        {
            get
            {
                var location = AuditDatabaseSelectedLocation;
                if (null == location) return true;
                return (location.Location != PriraTor.Configuration.Models.AuditDatabaseLocations.CustomDirectory); 
            }
        }

        /// <summary>
        /// This is the exact complement of AuditDirectoryIsReadonly. A null selection gives false,
        /// and only CustomDirectory gives true, so the custom directory can be edited only after
        /// that choice is made.
        /// </summary>
        public bool AuditDirectoryIsEditable
        {
            get
            {
                var location = AuditDatabaseSelectedLocation;
                if (null == location) return false;
                return (location.Location == PriraTor.Configuration.Models.AuditDatabaseLocations.CustomDirectory);
            }
        }

        public string AuditOdbcDsn
        {
            get => _auditOdbcDsn;
            set => SetProperty(ref _auditOdbcDsn, value, nameof(AuditOdbcDsn));
        }
        /// <summary>
        /// These five get-only arrays are assigned once in the constructor. The array references
        /// cannot be replaced later, so anything bound to them sees the same instance for the
        /// object's lifetime.
        /// </summary>
        public AuditDatabaseLocationModel[] AuditDatabaseLocations 
        {
            get;
        }

        public EmailAuthenticationTypeModel[] EmailAuthenticationTypes
        {
            get;
        }

        public EmailSecurityTypeModel[] EmailSecurityTypes 
        { 
            get; 
        }

        public LookupsBackingDatabaseModel[] LookupsBackingDatabases
        {
            get;
        }

        public KioskModeModel[] KioskModes
        {
            get;
        }

        /// <summary>
        /// The ODBC user and password are plain string properties with no transformation, set and
        /// returned exactly as given.
        /// </summary>
        public string AuditOdbcUser
        {
            get => _auditOdbcUser;
            set => SetProperty(ref _auditOdbcUser, value, nameof(AuditOdbcUser));
        }

        public string AuditOdbcPassword
        {
            get => _auditOdbcPassword;
            set => SetProperty(ref _auditOdbcPassword, value, nameof(AuditOdbcPassword));
        }

        public bool AuditOdbcUsingAccessDatabase
        {
            get => _auditOdbcUsingAccessDatabase;
            set => SetValueProperty(ref _auditOdbcUsingAccessDatabase, value, nameof(AuditOdbcUsingAccessDatabase));
        }
        #endregion

        #region Scanner

        /// <summary>
        /// All scanner flags start false. GenerateBatchIdentifiers and GenerateDocumentIdentifiers
        /// also drive the IsLocal counter properties in the Pro Features region.
        /// </summary>
        private bool _showScanForm, _useJobButtonInterface, _moveToNextJobButton, _showMenuPage, _generateBatchIdentifiers, _displayIdentifiersAtBatchStart;
        private bool _generateDocumentIdentifiers, _promptToCreateKfiAndUpload, _createInputJobSubfolders, _createOutputJobSubfolders, _useScanProfiles, _useDefaultScanner;
        /// <summary>
        /// DefaultPagesToScan starts at 0. The setter accepts any int, including negatives, because
        /// the class does no range checks.
        /// </summary>
        private int _defaultPagesToScan;
        private string _defaultScanner = string.Empty, _batchPrefix = string.Empty;
        /// <summary>
        /// The three padding widths start at 1, not 0, and their setters accept any int afterwards.
        /// </summary>
        private int _localBatchIdentifierPadding = 1, _localDocumentIdentifierPadding = 1, _localDailyDocumentIdentifierPadding = 1;
        /// <summary>
        /// The three preview strings are never computed in this class and change only through their
        /// setters.
        /// </summary>
        private string _localBatchIdentifierPreview = string.Empty, _localDocumentIdentifierPreview = string.Empty, _localDailyDocumentIdentifierPreview = string.Empty;

        public bool ShowScanForm
        {
            get => _showScanForm;
            set => SetValueProperty(ref _showScanForm, value, nameof(ShowScanForm));
        }

        public bool UseJobButtonInterface
        {
            get => _useJobButtonInterface;
            set => SetValueProperty(ref _useJobButtonInterface, value, nameof(UseJobButtonInterface));
        }

        public bool MoveToNextJobButton
        {
            get => _moveToNextJobButton;
            set => SetValueProperty(ref _moveToNextJobButton, value, nameof(MoveToNextJobButton));
        }

        public bool ShowMenuPage
        {
            get => _showMenuPage;
            set => SetValueProperty(ref _showMenuPage, value, nameof(ShowMenuPage));
        }

        /// <summary>
        /// Besides storing the flag, the setter always notifies IsLocalBatchIdCounter, because that
        /// property returns false whenever this flag is false.
        /// </summary>
        public bool GenerateBatchIdentifiers
        {
            get => _generateBatchIdentifiers;
            set
            {
                SetValueProperty(ref _generateBatchIdentifiers, value, nameof(GenerateBatchIdentifiers));
                NotifyPropertyChanged(nameof(IsLocalBatchIdCounter));
            }
        }

        public bool DisplayIdentifiersAtBatchStart
        {
            get => _displayIdentifiersAtBatchStart;
            set => SetValueProperty(ref _displayIdentifiersAtBatchStart, value, nameof(DisplayIdentifiersAtBatchStart));
        }

        /// <summary>
        /// This mirrors the batch setter. It always notifies IsLocalDocumentIdCounter, which
        /// depends on this flag.
        /// </summary>
        public bool GenerateDocumentIdentifiers
        {
            get => _generateDocumentIdentifiers;
            set
            {
                SetValueProperty(ref _generateDocumentIdentifiers, value, nameof(GenerateDocumentIdentifiers));
                NotifyPropertyChanged(nameof(IsLocalDocumentIdCounter));
            }
        }

        public bool PromptToCreateKfiAndUpload
        {
            get => _promptToCreateKfiAndUpload;
            set => SetValueProperty(ref _promptToCreateKfiAndUpload, value, nameof(PromptToCreateKfiAndUpload));
        }

        public bool CreateInputJobSubfolders
        {
            get => _createInputJobSubfolders;
            set => SetValueProperty(ref _createInputJobSubfolders, value, nameof(CreateInputJobSubfolders));
        }

        public bool CreateOutputJobSubfolders
        {
            get => _createOutputJobSubfolders;
            set => SetValueProperty(ref _createOutputJobSubfolders, value, nameof(CreateOutputJobSubfolders));
        }

        public bool UseScanProfiles
        {
            get => _useScanProfiles;
            set => SetValueProperty(ref _useScanProfiles, value, nameof(UseScanProfiles));
        }

        /// <summary>
        /// UseDefaultScanner and DefaultScanner are stored separately, and nothing here clears or
        /// checks the scanner name when the flag changes.
        /// </summary>
        public bool UseDefaultScanner
        {
            get => _useDefaultScanner;
            set => SetValueProperty(ref _useDefaultScanner, value, nameof(UseDefaultScanner));
        }

        /// <summary>
        /// Any int is stored as given, with no lower bound.
        /// </summary>
        public int DefaultPagesToScan
        {
            get => _defaultPagesToScan;
            set => SetValueProperty(ref _defaultPagesToScan, value, nameof(DefaultPagesToScan));
        }

        public string DefaultScanner
        {
            get => _defaultScanner;
            set => SetProperty(ref _defaultScanner, value, nameof(DefaultScanner));
        }

        public string BatchPrefix
        {
            get => _batchPrefix;
            set => SetProperty(ref _batchPrefix, value, nameof(BatchPrefix));
        }

        /// <summary>
        /// No relation to the preview strings is enforced here, so changing a padding leaves
        /// LocalBatchIdentifierPreview as it was.
        /// </summary>
        public int LocalBatchIdentifierPadding
        {
            get => _localBatchIdentifierPadding;
            set => SetValueProperty(ref _localBatchIdentifierPadding, value, nameof(LocalBatchIdentifierPadding));
        }

        public int LocalDocumentIdentifierPadding
        {
            get => _localDocumentIdentifierPadding;
            set => SetValueProperty(ref _localDocumentIdentifierPadding, value, nameof(LocalDocumentIdentifierPadding));
        }

        public int LocalDailyDocumentIdentifierPadding
        {
            get => _localDailyDocumentIdentifierPadding;
            set => SetValueProperty(ref _localDailyDocumentIdentifierPadding, value, nameof(LocalDailyDocumentIdentifierPadding));
        }

        public string LocalBatchIdentifierPreview
        {
            get => _localBatchIdentifierPreview;
            set => SetProperty(ref _localBatchIdentifierPreview, value, nameof(LocalBatchIdentifierPreview));
        }

        public string LocalDocumentIdentifierPreview
        {
            get => _localDocumentIdentifierPreview;
            set => SetProperty(ref _localDocumentIdentifierPreview, value, nameof(LocalDocumentIdentifierPreview));
        }

        public string LocalDailyDocumentIdentifierPreview
        {
            get => _localDailyDocumentIdentifierPreview;
            set => SetProperty(ref _localDailyDocumentIdentifierPreview, value, nameof(LocalDailyDocumentIdentifierPreview));
        }

        #endregion

        #region Files / Viewer

        /// <summary>
        /// The files and viewer flags all start false. OtherApplicationPath is independent of
        /// RunOtherApplicationDuringStartup and is kept even when that flag is false.
        /// </summary>
        private bool _fitToWindow, _runOtherApplicationDuringStartup, _visibilityAccessibilityMode, _useDualRoutingMode, _allowNonBatchSeparators, _allowNonBatchBcrSeparators;
        private string _otherApplicationPath = string.Empty;

        public bool FitToWindow
        {
            get => _fitToWindow;
            set => SetValueProperty(ref _fitToWindow, value, nameof(FitToWindow));
        }

        public bool RunOtherApplicationDuringStartup
        {
            get => _runOtherApplicationDuringStartup;
            set => SetValueProperty(ref _runOtherApplicationDuringStartup, value, nameof(RunOtherApplicationDuringStartup));
        }

        public bool VisibilityAccessibilityMode
        {
            get => _visibilityAccessibilityMode;
            set => SetValueProperty(ref _visibilityAccessibilityMode, value, nameof(VisibilityAccessibilityMode));
        }

        public bool UseDualRoutingMode
        {
            get => _useDualRoutingMode;
            set => SetValueProperty(ref _useDualRoutingMode, value, nameof(UseDualRoutingMode));
        }

        public bool AllowNonBatchSeparators
        {
            get => _allowNonBatchSeparators;
            set => SetValueProperty(ref _allowNonBatchSeparators, value, nameof(AllowNonBatchSeparators));
        }

        public bool AllowNonBatchBcrSeparators
        {
            get => _allowNonBatchBcrSeparators;
            set => SetValueProperty(ref _allowNonBatchBcrSeparators, value, nameof(AllowNonBatchBcrSeparators));
        }

        public string OtherApplicationPath
        {
            get => _otherApplicationPath;
            set => SetProperty(ref _otherApplicationPath, value, nameof(OtherApplicationPath));
        }

        #endregion

        #region Miscellaneous

        private bool _showStartupHintsScreen;
        /// <summary>
        /// The selection starts null. The setter does not check that the value is one of the
        /// KioskModes entries, so any instance, or null, is accepted.
        /// </summary>
        private KioskModeModel _selectedKioskMode;

        public bool ShowStartupHintsScreen
        {
            get => _showStartupHintsScreen;
            set => SetValueProperty(ref _showStartupHintsScreen, value, nameof(ShowStartupHintsScreen));
        }

        public KioskModeModel SelectedKioskMode
        {
            get => _selectedKioskMode;
            set => SetProperty(ref _selectedKioskMode, value, nameof(SelectedKioskMode));
        }

        #endregion

        #region Login Security

        /// <summary>
        /// Login flags start false. LocalLogin and LdapLogin are separate fields, so both can be
        /// true or both false at once; nothing here makes them exclusive.
        /// </summary>
        private bool _localLogin, _ldapLogin, _closeInactiveSession, _authorityServerIsEditable;
        private string _ldapHostPort1 = string.Empty, _ldapHostPort2 = string.Empty, _ldapBaseDn = string.Empty;
        /// <summary>
        /// The timeout is held as text and never parsed in this class. Any conversion to a number
        /// and its error handling happen elsewhere.
        /// </summary>
        private string _inactivityTimeout = string.Empty;
        private string _applicationDataDirectory = string.Empty;

        public bool LocalLogin
        {
            get => _localLogin;
            set => SetValueProperty(ref _localLogin, value, nameof(LocalLogin));
        }

        public bool LdapLogin
        {
            get => _ldapLogin;
            set => SetValueProperty(ref _ldapLogin, value, nameof(LdapLogin));
        }

        public bool CloseInactiveSession
        {
            get => _closeInactiveSession;
            set => SetValueProperty(ref _closeInactiveSession, value, nameof(CloseInactiveSession));
        }

        public string LdapHostPort1
        {
            get => _ldapHostPort1;
            set => SetProperty(ref _ldapHostPort1, value, nameof(LdapHostPort1));
        }

        public string LdapHostPort2
        {
            get => _ldapHostPort2;
            set => SetProperty(ref _ldapHostPort2, value, nameof(LdapHostPort2));
        }

        public string LdapBaseDn
        {
            get => _ldapBaseDn;
            set => SetProperty(ref _ldapBaseDn, value, nameof(LdapBaseDn));
        }

        public string InactivityTimeout
        {
            get => _inactivityTimeout;
            set => SetProperty(ref _inactivityTimeout, value, nameof(InactivityTimeout));
        }

        /// <summary>
        /// Unlike AuditDirectoryIsEditable, this flag is stored rather than computed, so it changes
        /// only when something assigns it.
        /// </summary>
        public bool AuthorityServerIsEditable
        {
            get => _authorityServerIsEditable;
            set => SetValueProperty(ref _authorityServerIsEditable, value, nameof(AuthorityServerIsEditable));
        }

        public string ApplicationDataDirectory
        {
            get => _applicationDataDirectory;
            set => SetProperty(ref _applicationDataDirectory, value, nameof(ApplicationDataDirectory));
        }
        #endregion

        #region Authority Server

        /// <summary>
        /// The authority server strings start empty and the two flags start false.
        /// </summary>
        private string _authorityServerUrl = string.Empty, _authorityServerApiKey = string.Empty, _authorityServerTenantId = string.Empty;
        private bool _authorityServerTables, _authorityServerTestFailed;
        /// <summary>
        /// Both cache timings start at 0, and their setters accept any int.
        /// </summary>
        private int _lookupTablesCacheExpirationTime, _discoveryProfileCacheUpdateInterval;
        private string _authorityServerUrlDetails = string.Empty;

        /// <summary>
        /// The selection starts null and is not checked against LookupsBackingDatabases.
        /// </summary>
        private LookupsBackingDatabaseModel _selectedLookupsBackingDatabase;

        public string AuthorityServerUrl
        {
            get => _authorityServerUrl;
            set => SetProperty(ref _authorityServerUrl, value, nameof(AuthorityServerUrl));
        }

        public string AuthorityServerApiKey
        {
            get => _authorityServerApiKey;
            set => SetProperty(ref _authorityServerApiKey, value, nameof(AuthorityServerApiKey));
        }

        public string AuthorityServerTenantId
        {
            get => _authorityServerTenantId;
            set => SetProperty(ref _authorityServerTenantId, value, nameof(AuthorityServerTenantId));
        }

        public bool AuthorityServerTables
        {
            get => _authorityServerTables;
            set => SetValueProperty(ref _authorityServerTables, value, nameof(AuthorityServerTables));
        }

        public string AuthorityServerUrlDetails
        {
            get => _authorityServerUrlDetails;
            set => SetProperty(ref _authorityServerUrlDetails, value, nameof(AuthorityServerUrlDetails));
        }

        /// <summary>
        /// This is a plain stored flag. Setting AuthorityServerUrl does not reset it, so a failed
        /// result stays until it is assigned again.
        /// </summary>
        public bool AuthorityServerTestFailed
        {
            get => _authorityServerTestFailed;
            set => SetValueProperty(ref _authorityServerTestFailed, value, nameof(AuthorityServerTestFailed));
        }

        public int LookupTablesCacheExpirationTime
        {
            get => _lookupTablesCacheExpirationTime;
            set => SetValueProperty(ref _lookupTablesCacheExpirationTime, value, nameof(LookupTablesCacheExpirationTime));
        }

        public int DiscoveryProfileCacheUpdateInterval
        {
            get => _discoveryProfileCacheUpdateInterval;
            set => SetValueProperty(ref _discoveryProfileCacheUpdateInterval, value, nameof(DiscoveryProfileCacheUpdateInterval));
        }

        public LookupsBackingDatabaseModel SelectedLookupsBackingDatabase
        {
            get => _selectedLookupsBackingDatabase;
            set => SetProperty(ref _selectedLookupsBackingDatabase, value, nameof(SelectedLookupsBackingDatabase));
        }

        #endregion

        #region Licensing

        /// <summary>
        /// The licensing server name and description start empty and are only stored.
        /// </summary>
        private string _serverName = string.Empty, _serverDescription = string.Empty;

        public string ServerName
        {
            get => _serverName;
            set => SetProperty(ref _serverName, value, nameof(ServerName));
        }

        public string ServerDescription
        {
            get => _serverDescription;
            set => SetProperty(ref _serverDescription, value, nameof(ServerDescription));
        }

        #endregion

        #region Routing

        /// <summary>
        /// SmtpPort is a string like the other SMTP fields, so no numeric range is enforced here.
        /// </summary>
        private string _smtpHost = string.Empty, _smtpPort = string.Empty, _smtpLogin = string.Empty, _smtpPassword = string.Empty, _smtpSendersName = string.Empty, _smtpReplyAddress = string.Empty;
        private bool _smtpReturnReceipt, _routingEmailOnAbort, _routingAbortAttachLog, _routingTimeoutEmailNotification;
        /// <summary>
        /// The routing timeout starts at 0 minutes and can be set to any int.
        /// </summary>
        private int _routingTimeoutMinutes;
        /// <summary>
        /// RoutingTimeoutEmailAddresses is one string. Any splitting into separate addresses is not
        /// done in this class.
        /// </summary>
        private string _routingAbortEmailAddress = string.Empty, _routingTimeoutEmailAddresses = string.Empty;

        /// <summary>
        /// Both SMTP selections start null until assigned, because the constructor only fills the
        /// choice arrays.
        /// </summary>
        private EmailAuthenticationTypeModel _smtpSelectedAuthenticationMethod;
        private EmailSecurityTypeModel _smtpSelectedSecurityType;

        public string SmtpHost
        {
            get => _smtpHost;
            set => SetProperty(ref _smtpHost, value, nameof(SmtpHost));
        }

        public string SmtpPort
        {
            get => _smtpPort;
            set => SetProperty(ref _smtpPort, value, nameof(SmtpPort));
        }

        public string SmtpLogin
        {
            get => _smtpLogin;
            set => SetProperty(ref _smtpLogin, value, nameof(SmtpLogin));
        }

        public string SmtpPassword
        {
            get => _smtpPassword;
            set => SetProperty(ref _smtpPassword, value, nameof(SmtpPassword));
        }

        public string SmtpSendersName
        {
            get => _smtpSendersName;
            set => SetProperty(ref _smtpSendersName, value, nameof(SmtpSendersName));
        }

        public string SmtpReplyAddress
        {
            get => _smtpReplyAddress;
            set => SetProperty(ref _smtpReplyAddress, value, nameof(SmtpReplyAddress));
        }

        public bool SmtpReturnReceipt
        {
            get => _smtpReturnReceipt;
            set => SetValueProperty(ref _smtpReturnReceipt, value, nameof(SmtpReturnReceipt));
        }

        public bool RoutingEmailOnAbort
        {
            get => _routingEmailOnAbort;
            set => SetValueProperty(ref _routingEmailOnAbort, value, nameof(RoutingEmailOnAbort));
        }

        public string RoutingAbortEmailAddress
        {
            get => _routingAbortEmailAddress;
            set => SetProperty(ref _routingAbortEmailAddress, value, nameof(RoutingAbortEmailAddress));
        }

        public bool RoutingAbortAttachLog
        {
            get => _routingAbortAttachLog;
            set => SetValueProperty(ref _routingAbortAttachLog, value, nameof(RoutingAbortAttachLog));
        }

        public int RoutingTimeoutMinutes
        {
            get => _routingTimeoutMinutes;
            set => SetValueProperty(ref _routingTimeoutMinutes, value, nameof(RoutingTimeoutMinutes));
        }

        public bool RoutingTimeoutEmailNotification
        {
            get => _routingTimeoutEmailNotification;
            set => SetValueProperty(ref _routingTimeoutEmailNotification, value, nameof(RoutingTimeoutEmailNotification));
        }

        public string RoutingTimeoutEmailAddresses
        {
            get => _routingTimeoutEmailAddresses;
            set => SetProperty(ref _routingTimeoutEmailAddresses, value, nameof(RoutingTimeoutEmailAddresses));
        }        

        public EmailAuthenticationTypeModel SmtpSelectedAuthenticationMethod
        {
            get => _smtpSelectedAuthenticationMethod;
            set => SetProperty(ref _smtpSelectedAuthenticationMethod, value, nameof(SmtpSelectedAuthenticationMethod));
        }
        
        /// <summary>
        /// The setter stores whatever instance it receives and does not compare it with the
        /// EmailSecurityTypes entries.
        /// </summary>
        public EmailSecurityTypeModel SmtpSelectedSecurityType
        {
            get => _smtpSelectedSecurityType;
            set => SetProperty(ref _smtpSelectedSecurityType, value, nameof(SmtpSelectedSecurityType));
        }

        /// <summary>
        /// The three nested view models (connection profiles, routing web, integration services)
        /// start null and are stored by reference, so edits made through them are visible here
        /// without further notification.
        /// </summary>
        private ConnectionProfilesViewModel _connectionProfiles;

        public ConnectionProfilesViewModel ConnectionProfiles
        {
            get => _connectionProfiles;
            set => SetProperty(ref _connectionProfiles, value, nameof(ConnectionProfiles));
        }

        private RoutingWebViewModel _routingWeb;

        public RoutingWebViewModel RoutingWeb
        {
            get => _routingWeb;
            set => SetProperty(ref _routingWeb, value, nameof(RoutingWeb));
        }

        private IntegrationServiceViewModel _integrationServices;

        /// <summary>
        /// Gets or sets the integration services settings.
        /// </summary>
        public IntegrationServiceViewModel IntegrationServices
        {
            get => _integrationServices;
            set => SetProperty(ref _integrationServices, value, nameof(IntegrationServices));
        }
        #endregion

        #region Pro Features

        /// <summary>
        /// The server counters start as not loaded with an empty message.
        /// </summary>
        private bool _serverIdsLoaded;
        private string _serverIdCounterMessage = string.Empty;
        /// <summary>
        /// Both counter name arrays start as empty arrays rather than null, so they can be
        /// enumerated before any server data arrives.
        /// </summary>
        private ServerIdCounterModel[] _batchServerIdCounterNames = Array.Empty<ServerIdCounterModel>(), _documentServerIdCounterNames = Array.Empty<ServerIdCounterModel>();
        private ServerIdCounterModel _selectedBatchServerIdCounter, _selectedDocumentServerIdCounter;

        public bool ServerIdsLoaded
        {
            get => _serverIdsLoaded;
            set => SetValueProperty(ref _serverIdsLoaded, value, nameof(ServerIdsLoaded));
        }

        public string ServerIdCounterMessage
        {
            get => _serverIdCounterMessage;
            set => SetProperty(ref _serverIdCounterMessage, value, nameof(ServerIdCounterMessage));
        }

        public ServerIdCounterModel[] BatchServerIdCounterNames
        {
            get => _batchServerIdCounterNames;
            set => SetProperty(ref _batchServerIdCounterNames, value, nameof(BatchServerIdCounterNames));
        }

        /// <summary>
        /// The setter always notifies IsLocalBatchIdCounter after storing the value, since a
        /// selection with a non-empty Name turns local counting off.
        /// </summary>
        public ServerIdCounterModel SelectedBatchServerIdCounter
        {
            get => _selectedBatchServerIdCounter;
            set
            {
                SetProperty(ref _selectedBatchServerIdCounter, value, nameof(SelectedBatchServerIdCounter));
                NotifyPropertyChanged(nameof(IsLocalBatchIdCounter));
            }
        }

        /// <summary>
        /// Local batch counting means generation is on and no named server counter is chosen. For
        /// example, with GenerateBatchIdentifiers true and a null selection it returns true, and
        /// with a selection whose Name is non-empty it returns false. With GenerateBatchIdentifiers
        /// false it always returns false.
        /// </summary>
        public bool IsLocalBatchIdCounter
        {
            get
            {
                if (!GenerateBatchIdentifiers) return false;
                return string.IsNullOrEmpty(SelectedBatchServerIdCounter?.Name);
            }
        }

        public ServerIdCounterModel[] DocumentServerIdCounterNames
        {
            get => _documentServerIdCounterNames;
            set => SetProperty(ref _documentServerIdCounterNames, value, nameof(DocumentServerIdCounterNames));
        }

        /// <summary>
        /// Like the batch setter, this one notifies IsLocalDocumentIdCounter every time so its
        /// computed value is read again.
        /// </summary>
        public ServerIdCounterModel SelectedDocumentServerIdCounter
        {
            get => _selectedDocumentServerIdCounter;
            set
            {
                SetProperty(ref _selectedDocumentServerIdCounter, value, nameof(SelectedDocumentServerIdCounter));
                NotifyPropertyChanged(nameof(IsLocalDocumentIdCounter));
            }
        }

        /// <summary>
        /// This has the same rule as IsLocalBatchIdCounter, applied to document identifiers. A
        /// selected counter with a null or empty Name still counts as local.
        /// </summary>
        public bool IsLocalDocumentIdCounter
        {
            get
            {
                if (!GenerateDocumentIdentifiers) return false;
                return string.IsNullOrEmpty(SelectedDocumentServerIdCounter?.Name);
            }
        }

        /// <summary>
        /// The two license flags start false and change only by assignment. No property in this
        /// class reads them.
        /// </summary>
        private bool _isProLicensed;

        public bool IsProLicensed
        {
            get => _isProLicensed;
            set => SetValueProperty(ref _isProLicensed, value, nameof(IsProLicensed));
        }

        private bool _isKfiLicensed;

        public bool IsKfiLicensed
        {
            get => _isKfiLicensed;
            set => SetValueProperty(ref _isKfiLicensed, value, nameof(IsKfiLicensed));
        }

        /// <summary>
        /// The layout view model starts null until assigned.
        /// </summary>
        private ScanViewerLayoutViewModel _scanViewerLayout;

        public ScanViewerLayoutViewModel ScanViewerLayout
        {
            get => _scanViewerLayout;
            set => SetProperty(ref _scanViewerLayout, value, nameof(ScanViewerLayout));
        }

        #endregion

        /// <summary>
        /// Because this is required and init-only, every object initializer must supply the list,
        /// and it cannot be replaced afterwards.
        /// </summary>
        public required IReadOnlyList<MigrationToolViewModel> MigrationTools { get; init; }

        /// <summary>
        /// These commands have plain setters and no initializer, so each stays null until assigned,
        /// and bindings to an unassigned command get null.
        /// </summary>
        public IDelegateCommand SaveAndClose { get; set; }

        public IDelegateCommand Save { get; set; }

        public IDelegateCommand Cancel { get; set; }

        public IDelegateCommand AuditBrowseLocalDirectory { get; set; }

        public IDelegateCommand AuditBrowseNetworkDsn { get; set; }

        public IDelegateCommand AuditInitialiseDatabase { get; set; }

        public IDelegateCommand ClearJobButtons { get; set; }

        public IDelegateCommand AssignJobButtons { get; set; }

        public IDelegateCommand SelectScanner { get; set; }

        public IDelegateCommand BrowseOtherApplicationPath { get; set; }

        public IDelegateCommand ChangeSystemPasswords { get; set; }

        public IDelegateCommand LocalUserAdmin { get; set; }

        public IDelegateCommand TestLdapLogin { get; set; }

        public IDelegateCommand ExploreApplicationDataDirectory { get; set; }

        public IDelegateCommand TestAuthorityServerConnection { get; set; }

        public IDelegateCommand OpenEasInDefaultWebBrowser { get; set; }

        public IDelegateCommand TestSmtp { get; set; }

        public IDelegateCommand InstallRoutingService { get; set; }

        public IDelegateCommand UninstallRoutingService { get; set; }

        public IDelegateCommand UpdateRoutingServiceDescription { get; set; }

        public IDelegateCommand InstallBrilelinService { get; set; }

        public IDelegateCommand UninstallBrilelinService { get; set; }

        public IDelegateCommand UpdateBrilelinServiceDescription { get; set; }

        /// <summary>
        /// The three Set commands and the three Refresh commands are required init-only properties.
        /// Construction fails to compile unless all six are supplied, which sets them apart from
        /// the optional commands above.
        /// </summary>
        public required IDelegateCommand SetLocalBatchIdentifierValue { get; init; }

        public required IDelegateCommand SetLocalDocumentIdentifierValue { get; init; }

        public required IDelegateCommand SetLocalDailyDocumentIdentifierValue { get; init; }

        public required IDelegateCommand RefreshLocalBatchIdentifierPreview { get; init; }

        public required IDelegateCommand RefreshLocalDocumentIdentifierPreview { get; init; }

        public required IDelegateCommand RefreshLocalDailyDocumentIdentifierPreview { get; init; }

        /// <summary>
        /// CancelTask is optional like the other settable commands and stays null until assigned.
        /// </summary>
        public IDelegateCommand CancelTask { get; set; }
    }
}
