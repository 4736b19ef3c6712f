using PriraTor.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Holds all the PriraTor configuration. This class does no formatting when 
    /// serialising. 
    /// </summary>
    public sealed class ApplicationConfiguration
    {
        /// <summary>
        /// Auditing - Add audit stamp, existing when displayed.
        /// </summary>
        public bool AddAuditStamp { get; set; }

        /// <summary>
        /// Allow non batch barcode separators.
        /// </summary>
        public bool AllowNonBatchBcrSeparators { get; set; }

        /// <summary>
        /// Allow non batch separators.
        /// </summary>
        public bool AllowNonBatchSeparators { get; set; }

        /// <summary>
        /// Auditing - Type of database that an audit trail should use.
        /// </summary>
        public AuditDatabaseType AuditDatabaseType { get; set; }

        /// <summary>
        /// Auditing - The audit trail is kept in an ODBC database (the type read as a flag, as the audit code asks).
        /// </summary>
        public bool AuditUseOdbc => AuditDatabaseType == AuditDatabaseType.Odbc;

        /// <summary>
        /// Auditing - Use Access Database (ODBC).
        /// </summary>
        public bool AuditOdbcUsingAccessDatabase { get; set; }

        /// <summary>
        /// Batch Identifier source.
        /// </summary>
        public BatchIdentifierSources BatchIdentifierSource { get; set; } 

        /// <summary>
        /// Close session after inactivity.
        /// </summary>
        public bool CloseInactiveSession { get; set; }

        /// <summary>
        /// Default OMR border pixels.
        /// </summary>
        public int DefaultOmrBorderPercentage { get; set; }

        /// <summary>
        /// Default OMR page detect answer.
        /// </summary>
        public bool DefaultOmrDetectExpectedGroupAnswer { get; set; }

        /// <summary>
        /// Default OMR group detection method.
        /// </summary>
        public int DefaultOmrGroupDetectionMethod { get; set; }

        /// <summary>
        /// Define OMR group layout option.
        /// </summary>
        public int DefineOmrGroupLayoutBy { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether display batch identifiers at scan batch start.
        /// </summary>
        public bool DisplayBatchIdentifiersAtScanBatchStart {  get; set; }

        /// <summary>
        /// Display another application on startup.
        /// </summary>
        public bool DisplayOtherAppOnStartup { get; set; }

        /// <summary>
        /// Document Identifier source.
        /// </summary>
        public BatchIdentifierSources DocumentIdentifierSource { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether fit preview window to display.
        /// </summary>
        public bool FitToWindow {  get; set; }

        /// <summary>
        /// Force QA.
        /// </summary>
        public bool ForceQA { get; set; }

        /// <summary>
        /// Force QA exists.
        /// </summary>
        public bool ForceQAExists { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to display jobs using a Datagridview (or as a TreeView)
        /// </summary>
        public bool GridShowDetailsPanel { get; set; }

        /// <summary>
        /// Inactivity timeout.
        /// </summary>
        public int InactivityTimeout { get; set; }

        /// <summary>
        /// Kiosk mode.
        /// </summary>
        public KioskModes KioskMode { get; set; }

        /// <summary>
        /// Last backup type.
        /// </summary>
        public int LastBackupType { get; set; }

        /// <summary>
        /// Last combine file order.
        /// </summary>
        public CombineFileOrders LastCombineFileOrder { get; set; }

        /// <summary>
        /// Last direction tab.
        /// </summary>
        public int LastDiscoveryTab { get; set; }

        /// <summary>
        /// Last KFI tab.
        /// </summary>
        public int LastKfiTab { get; set; }

        /// <summary>
        /// Last restore type.
        /// </summary>
        public int LastRestoreType { get; set; }

        /// <summary>
        /// LDAP login.
        /// </summary>
        public bool LDAPLogin { get; set; }

        /// <summary>
        /// Licensing using server.
        /// </summary>
        public bool LicensingUsingServer { get; set; } = false;

        /// <summary>
        /// Local login.
        /// </summary>
        public bool LocalLogin { get; set; }

        /// <summary>
        /// Lock the add audit stamp option.
        /// </summary>
        public bool LockAddAuditStamp { get; set; }

        /// <summary>
        /// Lookups backing database type.
        /// </summary>
        public LookupsBackingDatabase LookupsBackingDatabase { get; set; }

        /// <summary>
        /// Module locked state.
        /// this is used to determine if menu items can be accessed by the user.
        /// </summary>
        public ModulePasswordState ModuleState { get; set; }

        /// <summary>
        /// OCR1 - auto zone.
        /// </summary>
        public bool Ocr1AutoZone { get; set; }

        /// <summary>
        /// Run verification zones always during OCR.
        /// </summary>
        public bool Ocr1Verify { get; set; }

        /// <summary>
        /// Recent files to show.
        /// </summary>
        public int RecentFilesToShow { get; set; }

        /// <summary>
        /// Email abort attachment log if exists.
        /// </summary>
        public bool RoutingEmailOnAbort { get; set; }

        /// <summary>
        /// Server side doc id counter value.
        /// </summary>
        public int ServerDocIdCounter { get; set; }

        /// <summary>
        /// Notify of success.
        /// </summary>
        public bool SmtpReturnReceipt { get; set; }

        /// <summary>
        /// SMTP socket type.
        /// </summary>
        public EmailSecurityTypes SmtpSecurityType { get; set; }

        /// <summary>
        /// Template (Zone Edit Template form) previous location X position.
        /// </summary>
        public int TemplatePreviousLocationX { get; set; }

        /// <summary>
        /// Template (Zone Edit Template form) previous location Y position.
        /// </summary>
        public int TemplatePreviousLocationY { get; set; }

        /// <summary>
        /// Template (Zone Edit Template form) previous zoom used.
        /// </summary>
        public double TemplatePreviousZoom { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the system is using extensions that
        /// make use of an archives database to fill in Lob Numbers and
        /// XRef IDs.
        /// </summary>
        public bool UseRalroTroExtensions { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is using tables on the authority server.
        /// </summary>
        public bool UseAuthorityServerTables { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether use default scanner.
        /// </summary>
        public bool UseDefaultScanner { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use dual routing mode ie in Primary + Sendfile.
        /// </summary>
        public bool UseDualRoutingMode { get; set; }

        /// <summary>
        /// Main UI uses legacy hot keys.
        /// </summary>
        public bool UseLegacyHotKeys { get; set; }

        /// <summary>
        /// Use a secure delete always.
        /// </summary>
        public bool UseSecureDelete { get; set; }

        /// <summary>
        /// Email using SMTP.
        /// </summary>
        public bool UseSmtpEmail { get; set; }

        /// <summary>
        /// Visual accessability features enabled.
        /// </summary>
        public bool VisualAccessibilityMode { get; set; }

        /// <summary>
        /// Warned Datastore Provider Quota Exceeded 85%.
        /// </summary>
        public bool WarnedQuota85Percent { get; set; }

        /// <summary>
        /// Warned Datastore Provider Quota Exceeded 95%.
        /// </summary>
        public bool WarnedQuota95Percent { get; set; }

        /// <summary>
        /// Zoom to fit the scan viewer screen.
        /// </summary>
        public int ZoomToFit { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether use job button interface.
        /// </summary>
        public bool UseJobButtonInterface { get; set; }

        /// <summary>
        /// Meta settings about this configuration file.
        ///
        /// The return value can only be used to be used to check related objects are compatible. The un-serialisation process will
        /// ensure everything is compatible and safe before returning the object to caller.
        /// </summary>
        public PrimaryMetaSettings Meta { get; set; } = new PrimaryMetaSettings();

        /// <summary>
        /// All PriraTor Connection Profiles.
        /// </summary>
        public PrimaryConfigurationCollection<ConnectionProfileConfiguration> ConnectionProfiles { get; private set; } = new PrimaryConfigurationCollection<ConnectionProfileConfiguration>();

        /// <summary>
        /// All PriraTor Jobs.
        /// </summary>
        public PrimaryConfigurationCollection<JobConfiguration> Jobs { get; private set; } = new PrimaryConfigurationCollection<JobConfiguration>();

        /// <summary>
        /// All PriraTor Kfis.
        /// </summary>
        public PrimaryConfigurationCollection<KfiConfiguration> Kfis { get; private set; } = new PrimaryConfigurationCollection<KfiConfiguration>();

        /// <summary>
        /// All PriraTor Uploads.
        /// </summary>
        public PrimaryConfigurationCollection<UploadConfiguration> Uploads { get; private set; } = new PrimaryConfigurationCollection<UploadConfiguration>();

        /// <summary>
        /// All PriraTor Routes.
        /// </summary>
        public PrimaryConfigurationCollection<RouteConfiguration> Routes { get; private set; } = new PrimaryConfigurationCollection<RouteConfiguration>();

        /// <summary>
        /// All PriraTor Reports.
        /// </summary>
        public PrimaryConfigurationCollection<ReportConfiguration> Reports { get; private set; } = new PrimaryConfigurationCollection<ReportConfiguration>();

        /// <summary>
        /// Collection of barcode print templates.
        /// </summary>
        public PrimaryConfigurationCollection<BarcodePrintTemplateConfiguration> BarcodePrintTemplates { get; private set; } = new PrimaryConfigurationCollection<BarcodePrintTemplateConfiguration>();

        /// <summary>
        /// Annotation tools settings.
        /// </summary>
        public AnnotationToolsConfiguration AnnotationTools { get; set; } = new AnnotationToolsConfiguration();
        
        /// <summary>
        /// Plugin system properties.
        /// </summary>
        public InvariantCaseInsensitiveDictionary<string> PluginSystemProperties { get; private set; } = new InvariantCaseInsensitiveDictionary<string>();

        /// <summary>
        /// Job button settings.
        /// </summary>
        public JobButtonsConfiguration JobButtons { get; set; } = new JobButtonsConfiguration();

        /// <summary>
        /// Password for the admin user.
        /// </summary>
        public SecretSetting AdminPassword { get; set; } = SecretSetting.Empty;

        /// <summary>
        /// PriraTor application version.
        /// </summary>
        public string ApplicationVersion { get; set; } = string.Empty;

        /// <summary>
        /// Audit database location.
        /// </summary>
        public AuditDatabaseLocations AuditDatabaseLocation { get; set; } = AuditDatabaseLocations.ApplicationDataDirectory;

        /// <summary>
        /// Auditing - ODBC DSN location.
        /// </summary>
        public PathSetting AuditDirectory { get; set; } = PathSetting.Empty;

        /// <summary>
        /// Gets or sets the ODBC DSN
        ///
        /// Used when AuditDatabaseType is AuditDatabaseTypes.OdbcDsn
        /// </summary>
        public string AuditOdbcDsn { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the ODBC DSN Login Password
        ///
        /// Used when AuditDatabaseType is AuditDatabaseTypes.OdbcDsn
        /// </summary>
        public SecretSetting AuditOdbcPassword { get; set; } = SecretSetting.Empty;

        /// <summary>
        /// Gets or sets the ODBC DSN Login Username
        ///
        /// Used when AuditDatabaseType is AuditDatabaseTypes.OdbcDsn
        /// </summary>
        public string AuditOdbcUser { get; set; } = string.Empty;

        /// <summary>
        /// Authority server API Key.
        /// </summary>
        public string AuthorityServerApiKey { get; set; } = string.Empty;

        /// <summary>
        /// Authority server discovery profiles cache update interval in seconds.
        /// </summary>
        public int AuthorityServerDiscoveryProfileCacheUpdateInterval { get; set; } = 30;

        /// <summary>
        /// Authority server lookup tables expiration setting.
        /// </summary>
        public int AuthorityServerLookupTablesCacheExpirationTimeInSeconds { get; set; } = 5;

        /// <summary>
        /// Authority server Tenant ID.
        /// </summary>
        public string AuthorityServerTenantId { get; set; } = string.Empty;

        /// <summary>
        /// Authority server URL.
        /// </summary>
        public string AuthorityServerUrl { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether barcode fit to preview pane.
        /// </summary>
        public bool BarcodeFitToPreviewPane { get; set; } = true;

        /// <summary>
        /// Batch prefix.
        /// </summary>
        public string BatchPrefix { get; set; } = string.Empty;

        /// <summary>
        /// Ocr1 Border pixels crop.
        /// </summary>
        public int BorderPixelCrop { get; set; } = 10;

        /// <summary>
        /// Coversheet barcode left margin in inches.
        /// </summary>
        public double CoversheetBarcodeLeftMarginInches { get; set; } = 1.0;

        /// <summary>
        /// Coversheet barcode top margin in inches.
        /// </summary>
        public double CoversheetBarcodeTopMarginInches { get; set; } = 3.5;

        /// <summary>
        /// Create input job folders.
        /// </summary>
        public bool CreateInputJobFolders { get; set; } = true;

        /// <summary>
        /// Create output job folders.
        /// </summary>
        public bool CreateOutputJobFolders { get; set; } = true;

        /// <summary>
        /// Gets or sets the current (most recently used) barcode print label configuration name.
        /// </summary>
        public string CurrentBarcodePrintTemplateName { get; set; } = string.Empty;

        /// <summary>
        /// Current job name.
        /// </summary>
        public string CurrentJobName { get; set; } = string.Empty;

        /// <summary>
        /// Current KFI name.
        /// </summary>
        public string CurrentKfiName { get; set; } = string.Empty;

        /// <summary>
        /// Current report name.
        /// </summary>
        public string CurrentReportName { get; set; } = string.Empty;

        /// <summary>
        /// Current routing name.
        /// </summary>
        public string CurrentRoutingName { get; set; } = string.Empty;

        /// <summary>
        /// Current upload name.
        /// </summary>
        public string CurrentUploadName { get; set; } = string.Empty;

        /// <summary>
        /// Default OMR group columns.
        /// </summary>
        public int DefaultGroupColumns { get; set; } = 1;

        /// <summary>
        /// Default OMR group rows.
        /// </summary>
        public int DefaultGroupRows { get; set; } = 1;

        /// <summary>
        /// Default OMR box height.
        /// </summary>
        public int DefaultOmrBoxHeight { get; set; } = 40;

        /// <summary>
        /// Default OMR box hit value.
        /// </summary>
        public string DefaultOmrBoxHitValue { get; set; } = "1";

        /// <summary>
        /// Default OMR box miss value.
        /// </summary>
        public string DefaultOmrBoxMissValue { get; set; } = string.Empty;

        /// <summary>
        /// Default OMR box width.
        /// </summary>
        public int DefaultOmrBoxWidth { get; set; } = 40;

        /// <summary>
        /// Default OMR expected group answer.
        /// </summary>
        public string DefaultOmrExpectedGroupAnswer { get; set; } = string.Empty;

        /// <summary>
        /// Default OMR Maximum Percentage.
        /// </summary>
        public decimal DefaultOmrFillMaximumPercentage { get; set; } = 100m;

        /// <summary>
        /// Default OMR Minimum Percentage.
        /// </summary>
        public decimal DefaultOmrFillMinimumPercentage { get; set; } = 5m;

        /// <summary>
        /// Default OMR Questionable Percentage.
        /// </summary>
        public decimal DefaultOmrFillQuestionablePercentage { get; set; } = 1.0m;

        /// <summary>
        /// Default OMR N/A value.
        /// </summary>
        public string DefaultOmrNAValue { get; set; } = string.Empty;

        /// <summary>
        /// Default save file type (SFT: 352)
        /// </summary>
        public string DefaultSaveFileType { get; set; } = string.Empty;

        /// <summary>
        /// Default scanner.
        /// </summary>
        public string DefaultScanner { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the division to determine spliter position.
        /// </summary>
        public double DiscoveryProfileListSplit { get; set; } = 50 * .01;

        /// <summary>
        /// Gets or sets the division result spliter position.
        /// </summary>
        public double DiscoveryTestResultSplit { get; set; } = 2d;

        /// <summary>
        /// Gets or sets the horizontal position of the grid spliter.
        /// </summary>
        public int GridHorizontalSplitterPosition { get; set; } = -1;

        /// <summary>
        /// Gets or sets the vertical position of the grid spliter.
        /// </summary>
        public int GridVerticalSplitterPosition { get; set; } = -1;

        /// <summary>
        /// Gets or sets the batch identifier counter padding.
        /// </summary>
        public int BatchIdentifierPadding { get; set; } = 6;

        /// <summary>
        /// Gets or sets the document identifier counter padding.
        /// </summary>
        public int DocumentIdentifierPadding { get; set; } = 6;

        /// <summary>
        /// Gets or sets the counter daily at size.
        /// </summary>
        public int DailyDocumentIdentifierPadding { get; set; } = 4;

        /// <summary>
        /// Gets or sets the integration services interface.
        /// </summary>
        public IntegrationServices IntegrationServices { get; set; } = new IntegrationServices();

        /// <summary>
        /// Gets or sets a value indicating whether is display startup menu.
        /// </summary>
        public bool ShowStartupHints { get; set; } = true;

        /// <summary>
        /// Gets or sets the initial service route references.
        /// </summary>
        public NamedObjectReference<RouteConfiguration> InitialServiceRoute { get; set; } = NamedObjectReference<RouteConfiguration>.EmptyReference;

        /// <summary>
        /// Gets or sets the KFI output splitter distance.
        /// </summary>
        public int KfiOutputSplitterDistance { get; set; } = -1;

        /// <summary>
        /// Gets or sets the KFI password.
        /// </summary>
        public SecretSetting KfiPassword { get; set; } = SecretSetting.Empty;

        /// <summary>
        /// Use Macron's when viewing documents in themed lite.
        /// </summary>
        public bool LanguageMaoriUseMacrons { get; set; } = true;

        /// <summary>
        /// Gets or sets the last edited lookup.
        /// </summary>
        public string LastEditedLookup { get; set; } = string.Empty;

        /// <summary>
        /// Last import export directory.
        /// </summary>
        public PathSetting LastImportExportDirectory { get; set; } = PathSetting.Empty;

        /// <summary>
        /// Gets or sets the last regex edit sample file path.
        /// </summary>
        public PathSetting LastRegexEditSampleFilePath { get; set; } = PathSetting.Empty;

        /// <summary>
        /// Last sample tag image.
        /// </summary>
        public PathSetting LastSampleTagImage { get; set; } = PathSetting.Empty;

        /// <summary>
        /// Last support bundle path.
        /// </summary>
        public PathSetting LastSupportBundlePath { get; set; } = PathSetting.Empty;

        /// <summary>
        /// LDAP Base DN.
        /// </summary>
        public string LDAPBaseDN { get; set; } = "cn=users,dc=yourldapserver,dc=com";

        /// <summary>
        /// LDAP Host2 Port.
        /// </summary>
        public string LDAPHost2Port { get; set; } = "yourldapserver.com:389";

        /// <summary>
        /// LDAP Host Port.
        /// </summary>
        public string LDAPHostPort { get; set; } = "yourldapserver.com:389";

        /// <summary>
        /// License server API Key.
        /// </summary>
        public string LicenseServerApiKey { get; set; } = string.Empty;

        /// <summary>
        /// License server Tenant Id.
        /// </summary>
        public string LicenseServerTenantId { get; set; } = string.Empty;

        /// <summary>
        /// License server URL.
        /// </summary>
        public string LicenseServerUrl { get; set; } = string.Empty;

        /// <summary>
        /// Local users and their matching Email Addresses.
        /// </summary>
        public string LocalEmailAddresses { get; set; } = string.Empty;

        /// <summary>
        /// List of local logins.
        /// </summary>
        public string LocalLogins { get; set; } = string.Empty;

        /// <summary>
        /// List of local passwords.
        /// </summary>
        public SecretSetting LocalPasswords { get; set; } = SecretSetting.Empty;

        /// <summary>
        /// Gets or sets the lookup import export folder.
        /// </summary>
        public PathSetting LookupImportExportFolder { get; set; } = PathSetting.Empty;

        /// <summary>
        /// Zone setup markup font size.
        /// </summary>
        public int MarkupFontSize { get; set; } = 24;

        /// <summary>
        /// Gets or sets the non-batch scanning job.
        /// </summary>
        public JobConfiguration NonBatchUiJob { get; set; } = new JobConfiguration();

        /// <summary>
        /// The confidence setting used for OCR1 template and OCR zones.
        /// </summary>
        public int Ocr1ConfidenceThreshold { get; set; } = 90;

        /// <summary>
        /// OCR1 Automatically detect skewed zones.
        /// </summary>
        public bool Ocr1Deskew { get; set; } = true;

        /// <summary>
        /// Gets or sets the path of the other application to display.
        /// </summary>
        public PathSetting OtherAppPath { get; set; } = new PathSetting(@"C:\windows\system32\osk.exe");

        /// <summary>
        /// Default number pages to scan.
        /// </summary>
        public int PagesToScanDefault { get; set; } = 999;

        /// <summary>
        /// Path to hold images that might be problematic.
        /// </summary>
        public PathSetting ProblemImageFolder { get; set; } = PathSetting.Empty;




        /// <summary>
        /// Prompt to create KFi and upload on Scan batch completion.
        /// </summary>
        public bool PromptToCreateKfiAndUpload { get; set; } = true;

        /// <summary>
        /// Recent files list.
        /// </summary>
        public List<string> RecentFiles { get; set; } = new List<string>();

        /// <summary>
        /// Reporting Password.
        /// </summary>
        public SecretSetting ReportingPassword { get; set; } = SecretSetting.Empty;

        /// <summary>
        /// Results layout data grid column widths.
        /// </summary>
        public List<string> ResultsFormDataGridColumnWidths { get; set; } = new List<string>();

        /// <summary>
        /// Results layout group column widths.
        /// </summary>
        public List<string> ResultsFormGroupGridColumnWidths { get; set; } = new List<string>();

        /// <summary>
        /// Results layout regular column widths.
        /// </summary>
        public List<string> ResultsFormRegoGridColumnWidths { get; set; } = new List<string>();

        /// <summary>
        /// Attach abort log to email if generated.
        /// </summary>
        public bool RoutingAbortAttachLog { get; set; } = true;

        /// <summary>
        /// Abort email address.
        /// </summary>
        public string RoutingAbortEmailAddress { get; set; } = string.Empty;

        /// <summary>
        /// Routing password.
        /// </summary>
        public SecretSetting RoutingPassword { get; set; } = SecretSetting.Empty;

        /// <summary>
        /// Route timeout.
        /// </summary>
        public RouteTimeoutConfiguration RouteTimeout { get; set; } = new RouteTimeoutConfiguration();

        /// <summary>
        /// Gets or sets the scan viewer layout settings.
        /// </summary>
        public ScanViewerLayout ScanViewerLayout { get; set; } = new ScanViewerLayout(rows: 4, columns: 1, size: 250);

        /// <summary>
        /// Scan Password.
        /// </summary>
        public SecretSetting ScanPassword { get; set; } = SecretSetting.Empty;

        /// <summary>
        /// Version of the serialiser used when writing the settings.
        /// </summary>
        public string SerialiserVersion { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the list of settings for the server.
        /// </summary>
        public ServerSettings ServerSettings { get; set; } = new ServerSettings();

        /// <summary>
        /// Server side batch counter name.
        /// </summary>
        public string ServerBatchIdCounterName { get; set; } = string.Empty;

        /// <summary>
        /// Server side document id counter server name.
        /// </summary>
        public string ServerDocIdCounterName { get; set; } = string.Empty;

        /// <summary>
        /// Settings version.
        /// </summary>
        public string SettingsVersion { get; set; } = "3.0.0";

        /// <summary>
        /// SMTP authentication settings.
        /// </summary>
        public EmailAuthMethods SmtpAuthMethod { get; set; } = EmailAuthMethods.AutoDetectAuthentication;

        /// <summary>
        /// SMTP server host.
        /// </summary>
        public string SmtpHost { get; set; } = string.Empty;

        /// <summary>
        /// SMTP login.
        /// </summary>
        public string SmtpLogin { get; set; } = string.Empty;

        /// <summary>
        /// The maximum number of times that the SMTP will attempt during the timeout period.
        /// </summary>
        public int SmtpMaxRetryAttempts { get; set; } = 3;

        /// <summary>
        /// SMTP password.
        /// </summary>
        public SecretSetting SmtpPassword { get; set; } = SecretSetting.Empty;

        /// <summary>
        /// SMTP Server port.
        /// </summary>
        public int SmtpPort { get; set; } = 25;

        /// <summary>
        /// SMTP reply address.
        /// </summary>
        public string SmtpReplyAddress { get; set; } = string.Empty;

        /// <summary>
        /// SMTP senders name.
        /// </summary>
        public string SmtpSendersName { get; set; } = string.Empty;

        /// <summary>
        /// The timeout period defined for the SMTP server in seconds.
        /// </summary>
        public int SmtpTimeoutSeconds { get; set; } = 10;

        /// <summary>
        /// Template previously chosen name.
        /// </summary>
        public string TemplatePreviousName { get; set; } = string.Empty;

        /// <summary>
        /// Template previous selected zone type.
        /// </summary>
        public string TemplatePreviousZoneType { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the thumbnail panel dock position.
        /// </summary>
        public ThumbnailPanelDock ThumbnailPanelDock { get; set; } = ThumbnailPanelDock.Left;

        /// <summary>
        /// Gets or sets the thumbnail size.
        /// </summary>
        public int ThumbnailSize { get; set; } = 192;

        /// <summary>
        /// Upload column widths.
        /// </summary>
        public List<int> UploadColumnWidths { get; set; } = new List<int>() {
            0,
            0,
            0,
            0,
            65,
            0,
            65,
            0
        };

        /// <summary>
        /// Upload password.
        /// </summary>
        public SecretSetting UploadPassword { get; set; } = SecretSetting.Empty;

        /// <summary>
        /// Upload splitter distances.
        /// </summary>
        public List<int> UploadSplitterDistances { get; set; } = new List<int>() { 0, 0 };

        /// <summary>
        /// User defined TIF software tag.
        /// </summary>
        public string UserDefinedTIFSoftwareTag { get; set; } = string.Empty;

        /// <summary>
        /// Use scan profiles.
        /// </summary>
        public bool UseScanProfiles { get; set; } = true;

        /// <summary>
        /// Windows login name.
        /// </summary>
        public string WindowsLoginName { get; set; } = string.Empty;

        /// <summary>
        /// Deep clone this <see cref="ApplicationConfiguration"/>.
        /// 
        /// The returned <see cref="ApplicationConfiguration"/> is completely disconnected from this one. Changes to 
        /// one will not effect the other.
        /// </summary>
        /// <returns>Clone of this <see cref="ApplicationConfiguration"/>.</returns>
        public ApplicationConfiguration DeepClone()
        {
            // MemberwiseClone copies all bool, int, double, decimal and enum settings, along with
            // string references, which are immutable. Every mutable reference member must be
            // replaced below. Any one left out stays shared between this configuration and the
            // clone.
            var clone = ((ApplicationConfiguration)MemberwiseClone());

            // The collections have private setters, so they can only be replaced here inside the
            // class. Each one is deep-cloned so that the clone's jobs, routes, templates and so on
            // are separate objects from this configuration's.
            clone.Meta = Meta.DeepClone();
            clone.ConnectionProfiles = ConnectionProfiles.DeepClone();
            clone.Jobs = Jobs.DeepClone();
            clone.Kfis = Kfis.DeepClone();
            clone.Uploads = Uploads.DeepClone();
            clone.Routes = Routes.DeepClone();
            clone.Reports = Reports.DeepClone();
            clone.BarcodePrintTemplates = BarcodePrintTemplates.DeepClone();
            clone.AnnotationTools = AnnotationTools.DeepClone();
            // The plugin property dictionary holds string values, so Clone is used here instead of
            // DeepClone.
            clone.PluginSystemProperties = PluginSystemProperties.Clone();
            clone.IntegrationServices = IntegrationServices.DeepClone();
            clone.JobButtons = JobButtons.DeepClone();
            // The non-batch job is a full JobConfiguration, not a member of Jobs, so it is cloned
            // on its own here.
            clone.NonBatchUiJob = NonBatchUiJob.DeepClone();
            // Each string and int list is copied with ToList. The elements are immutable or value
            // types, so a new list is enough to keep the two configurations apart. Any list that
            // is null here throws an ArgumentNullException.
            clone.RecentFiles = RecentFiles.ToList();
            clone.ResultsFormDataGridColumnWidths = ResultsFormDataGridColumnWidths.ToList();
            clone.ResultsFormGroupGridColumnWidths = ResultsFormGroupGridColumnWidths.ToList();
            clone.ResultsFormRegoGridColumnWidths = ResultsFormRegoGridColumnWidths.ToList();
            clone.RouteTimeout = RouteTimeout.DeepClone();
            clone.ServerSettings = ServerSettings.DeepClone();
            // This copies the eight upload column widths, or whatever the list currently holds,
            // into a new list.
            clone.UploadColumnWidths = UploadColumnWidths.ToList();
            clone.UploadSplitterDistances = UploadSplitterDistances.ToList();

            // AdminPassword, the other SecretSetting and PathSetting properties,
            // InitialServiceRoute and ScanViewerLayout are not replaced above. The clone shares
            // those objects with this configuration.
            return clone;
        }

        /// <summary>
        /// Create a new route.
        /// </summary>
        /// <param name="new_name">Name of new route.</param>
        /// <param name="copy_from_name">Optional name of another route to copy from (when not specified new instance of route is taken from default route settings.)</param>
        /// <returns>Configuration for created route.</returns>
        public RouteConfiguration AddNewRoute(string new_name, string copy_from_name = null)
        {
            // The route is either copied from an existing route or created from defaults, and then
            // it is added to Routes.
            RouteConfiguration new_route = null;

            // Copy or create new named route
            //
            if (!string.IsNullOrEmpty(copy_from_name)) // Copy named route
            {
                // This looks up the source route by name in Routes. CloneAsNew gives the copy the
                // new name, and it returns a separate route object. What happens when
                // copy_from_name is not found depends on the Routes indexer. A null or empty
                // copy_from_name skips this branch.
                new_route = Routes[copy_from_name].CloneAsNew(new_name);
            }
            else // Create new named route
            {
                // A route created without a source starts from the RouteConfiguration defaults.
                new_route = new RouteConfiguration();
                // PrimaryMetaSettings.Now() gives the new route its own meta settings, which are
                // not shared with any other route.
                new_route.Meta = PrimaryMetaSettings.Now();
                // The name is not checked here for null, empty or an existing route name. Whether
                // a duplicate is accepted depends on Routes.Add.
                new_route.Name = new_name;
            }

            // Finally add route to configuration
            //
            Routes.Add(new_route);

            // This returns the same instance that was added to Routes, so later changes through
            // this reference show up in the configuration.
            return new_route;
        }
    }
}
