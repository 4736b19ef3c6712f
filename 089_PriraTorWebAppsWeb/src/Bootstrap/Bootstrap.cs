/*
 * Brings the web application up in a fixed order at startup. Bootstrap.Run awaits each stage
 * before starting the next: license file, storage directories and database migrations, settings
 * with their migrations, license pools, embedded document library licenses, the indexing and forms
 * apps, then the SMTP and payment features, and finally the scheduler. An exception in any stage
 * stops all later ones. The smaller classes below each own one stage and are injected into
 * Bootstrap.
 */
using Autofac;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Forms;
using PriraTor.WebApps.License;
using PriraTor.WebApps.Search;
using PriraTor.WebApps.SettingsMigration;
using PriraTor.WebApps.Util.FileSystem;
using PriraTor.WebApps.Web.Bootstrap.Features;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Configuration;
using System.IO;
using System.IO.Abstractions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Web.Bootstrap
{
    /// <summary>
    /// Holds one component per stage; the constructor only stores them, and all work happens in
    /// Run.
    /// </summary>
    public class Bootstrap
    {
        private readonly LicenseBootstrap _license;
        private readonly PriraTor.WebApps.Indexing.Bootstrap _indexing;
        private readonly SettingsManager _settings;
        private readonly PriraTor.WebApps.Web.Scheduler.Scheduler _scheduler;
        private readonly ILogger<Bootstrap> _logger;
        private readonly SmtpBootstrap _smtp;
        private readonly FormsBootstrap _forms;
        private readonly PaymentsBootstrap _payments;
        private readonly ISettingsMigrator _settingsMigrator;
        private readonly StorageBootstrap _storage;
        private readonly ILifetimeScope _lifetimeScope;
        private readonly SearchService _searchService;

        public Bootstrap(
            LicenseBootstrap license,
            PriraTor.WebApps.Indexing.Bootstrap indexing,
            SettingsManager settings,
            PriraTor.WebApps.Web.Scheduler.Scheduler scheduler,
            ILogger<Bootstrap> logger,
            SmtpBootstrap smtp,
            FormsBootstrap forms,
            PaymentsBootstrap payments,
            ISettingsMigrator settingsMigrator,
            StorageBootstrap storage,
            ILifetimeScope lifetimeScope,
            SearchService searchService)
        {
            _license = license;
            _indexing = indexing;
            _forms = forms;
            _payments = payments;
            _settings = settings;
            _scheduler = scheduler;
            _logger = logger;
            _smtp = smtp;
            _settingsMigrator = settingsMigrator;
            _storage = storage;
            _lifetimeScope = lifetimeScope;
            _searchService = searchService;
        }

        /// <summary>
        /// The scheduler is started last, after every earlier stage has completed, so scheduled
        /// work begins against migrated storage and loaded settings.
        /// </summary>
        public async Task Run(CancellationToken cancellationToken)
        {
            _logger.LogInformation("Bootstrapping WebApps Components");
            await bootstrapLicense(cancellationToken);
            await bootstrapStorage(cancellationToken);
            await bootstrapSettings();
            await bootstrapLicensePools(cancellationToken);
            loadAsposeLicenses();
            await bootstrapApps(cancellationToken);
            await bootstrapFeatures(cancellationToken);
            _logger.LogInformation("Scheduler Loaded");
            await _scheduler.Start(cancellationToken);
        }

        private async Task bootstrapLicense(CancellationToken cancellationToken)
        {
            await _license.Run();
        }

        /// <summary>
        /// Pool services are resolved in a child lifetime scope; disposable components created for
        /// the pool update are disposed when the block ends rather than living on after startup.
        /// </summary>
        private async Task bootstrapLicensePools(CancellationToken cancellationToken)
        {
            using (var scope = _lifetimeScope.BeginLifetimeScope())
            {
                var poolManager = scope.Resolve<ILicensePoolManager>();
                await poolManager.UpdatePools(cancellationToken);
                await poolManager.UpdateRequiresThroughtput();
            }
        }

        /// <summary>
        /// Preload migrations run before the settings are read and postload migrations after, so
        /// the postload step works on the loaded settings.
        /// </summary>
        private async Task bootstrapSettings()
        {
            await _settingsMigrator.RunPreloadMigrations();
            await _settings.Load();
            await _settingsMigrator.RunPostloadMigrations();
        }

        private async Task bootstrapStorage(CancellationToken cancellationToken)
        {
            await _storage.Run(cancellationToken);
        }

        /// <summary>
        /// Applies one embedded license resource to each document library; a missing resource stops
        /// startup with a configuration error.
        /// </summary>
        private void loadAsposeLicenses()
        {
            using (Stream licenseStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("PriraTor.WebApps.Web.Aspose.Total.lic"))
            {
                if (licenseStream == null)
                {
                    throw new ConfigurationErrorsException("Failed to configure Aspose licenses");
                }

                new global::Aspose.BarCode.License().SetLicense(licenseStream);
                // Each SetLicense call reads the stream, so the position is rewound to 0 before
                // the next library reads the same bytes.
                licenseStream.Position = 0;
                new global::Aspose.Cells.License().SetLicense(licenseStream);
                licenseStream.Position = 0;
                new global::Aspose.Words.License().SetLicense(licenseStream);
                licenseStream.Position = 0;
                new global::Aspose.Email.License().SetLicense(licenseStream);
                licenseStream.Position = 0;
                new global::Aspose.Slides.License().SetLicense(licenseStream);
                licenseStream.Position = 0;
                new global::Aspose.Pdf.License().SetLicense(licenseStream);
                licenseStream.Position = 0;
                new global::Aspose.Imaging.License().SetLicense(licenseStream);
                licenseStream.Position = 0;
                new global::Aspose.Html.License().SetLicense(licenseStream);

                // When the PDF library cannot find Arial, a substitution is registered so that
                // text set in Arial is drawn with Helvetica instead.
                try
                {
                    global::Aspose.Pdf.Text.FontRepository.FindFont("Arial");
                }
                catch (global::Aspose.Pdf.FontNotFoundException)
                {
                    global::Aspose.Pdf.Text.FontRepository.Substitutions.Add(
                        new global::Aspose.Pdf.Text.SimpleFontSubstitution("Arial", "Helvetica", false));
                }
            }
        }

        private async Task bootstrapFeatures(CancellationToken cancellationToken)
        {
            await _smtp.Run(cancellationToken);
            await _payments.Run(cancellationToken);
        }

        private async Task bootstrapApps(CancellationToken cancellationToken)
        {
            // Indexing and forms start concurrently; this stage ends only when both tasks finish,
            // and a failure in either one surfaces here.
            await Task.WhenAll(_indexing.Run(cancellationToken), _forms.Run(cancellationToken));
            _logger.LogInformation("Apps Loaded");
        }
    }

    /// <summary>
    /// Loads the product license from a fixed App_Data path when the file exists. A missing file
    /// only logs a warning, and startup continues unlicensed.
    /// </summary>
    public class LicenseBootstrap
    {
        private readonly ILicenseManager _licenseManager;
        private readonly IFileSystem _filesystem;
        private readonly ILogger<LicenseBootstrap> _logger;
        private const string Path = "~/App_Data/license.xml";

        public LicenseBootstrap(ILicenseManager licenseManager, IFileSystem filesystem, ILogger<LicenseBootstrap> logger)
        {
            _licenseManager = licenseManager;
            _filesystem = filesystem;
            _logger = logger;
        }

        public async Task Run()
        {
            // The file check and read run on a thread-pool thread through Task.Run.
            await Task.Run(() =>
            {
                _logger.LogDebug("Loading license {licensePath}", Path);
                if (_filesystem.File.Exists(Path))
                {
                    using (Stream licenseStream = _filesystem.FileStream.Create(Path, FileMode.Open, FileAccess.Read))
                    {
                        _licenseManager.Load(licenseStream);
                        _logger.LogInformation("License Loaded");
                    }
                }
                else
                {
                    _logger.LogWarning("License not found. PriraTor WebApps is running unlicensed");
                }
            });
        }
    }

    /// <summary>
    /// Ensures the payments working directory exists before the features stage ends.
    /// </summary>
    public class PaymentsBootstrap
    {
        private readonly IFileSystem _filesystem;

        public PaymentsBootstrap(IFileSystem filesystem)
        {
            _filesystem = filesystem;
        }

        public async Task Run(CancellationToken cancellationToken)
        {
            _filesystem.DirectoryInfo.FromDirectoryName("~/App_Data/_internal/payments").CreateIfNotExists();
        }
    }

    /// <summary>
    /// Prepares local storage. It creates the internal storage and customisation directories,
    /// copies any missing shipped defaults, then applies pending Entity Framework Core migrations
    /// to the storage database.
    /// </summary>
    public class StorageBootstrap
    {
        private readonly StorageContext _storageContext;
        private readonly IFileSystem _fileSystem;

        public StorageBootstrap(StorageContext storageContext, IFileSystem fileSystem)
        {
            _storageContext = storageContext;
            _fileSystem = fileSystem;
        }

        public async Task Run(CancellationToken cancellationToken)
        {
            _fileSystem.DirectoryInfo.FromDirectoryName("~/App_Data/_internal/storage").CreateIfNotExists();
            _fileSystem.DirectoryInfo.FromDirectoryName("~/App_Data/Customisation").CreateIfNotExists();
            // Defaults are laid out before migrating, so they are already in place even if the
            // migration throws.
            layOutDefaults();
            await _storageContext.Database.MigrateAsync(cancellationToken);
        }

        /// <summary>
        /// The default mail templates and logo ship in the build output (App_Data/Templates, wwwroot/content/logo.png);
        /// each one missing where the code reads it (the templates under ~/App_Data/Templates, the logo under the
        /// current directory's wwwroot/content) is copied there, so an admin's edits stay.
        /// </summary>
        private void layOutDefaults()
        {
            var shipped = AppContext.BaseDirectory;
            foreach (var template in Directory.EnumerateFiles(Path.Combine(shipped, "App_Data", "Templates"), "*", SearchOption.AllDirectories))
            {
                // The target keeps the file's path below the build output, prefixed with ~/. For
                // example, <base>/App_Data/Templates/mail/welcome.html becomes
                // ~/App_Data/Templates/mail/welcome.html.
                copyIfMissing(template, "~/" + Path.GetRelativePath(shipped, template));
            }

            copyIfMissing(Path.Combine(shipped, "wwwroot", "content", "logo.png"), Path.Combine(Environment.CurrentDirectory, "wwwroot", "content", "logo.png"));
        }

        /// <summary>
        /// An existing target is never overwritten. The source is read through the real disk API
        /// while the target is written through the injected file system, and missing parent
        /// directories are created first.
        /// </summary>
        private void copyIfMissing(string source, string target)
        {
            if (_fileSystem.File.Exists(target))
            {
                return;
            }

            _fileSystem.Directory.CreateDirectory(Path.GetDirectoryName(target));
            _fileSystem.File.WriteAllBytes(target, File.ReadAllBytes(source));
        }
    }
}
