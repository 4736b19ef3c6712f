/*
 * Wraps one ApplicationConfiguration together with its IConfigFile and exposes the configuration's
 * collections through pass-through properties. The collection getters read AppSettings on each
 * access, so they reflect whatever the configuration holds at that moment. The JobButtons and
 * AnnotationTools setters write straight into it, while Lookups is kept on this object rather than
 * in the configuration.
 */
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Models.CollectionNameExtensions;
using PriraTor.Settings;

namespace PriraTor.Desktop.Settings.ImportExport
{
    /// <summary>
    /// Manages all settings in the application
    /// </summary>
    internal sealed class SettingItems
    {
        public SettingItems(
            ApplicationConfiguration app_config,
            IConfigFile config_file
            )
        {
            // Both arguments are required; app_config is checked first, so a null there throws
            // ArgumentNullException before config_file is examined.
            AppSettings = app_config ?? throw new ArgumentNullException(nameof(app_config));
            ConfigFile = config_file ?? throw new ArgumentNullException(nameof(config_file));
        }

        public ApplicationConfiguration AppSettings { get; }

        public IConfigFile ConfigFile { get; }

        public PrimaryConfigurationCollection<ConnectionProfileConfiguration> ConnectionProfiles => AppSettings.ConnectionProfiles;

        public PrimaryConfigurationCollection<JobConfiguration> Jobs => AppSettings.Jobs;

        public PrimaryConfigurationCollection<KfiConfiguration> Kfis => AppSettings.Kfis;

        public PrimaryConfigurationCollection<UploadConfiguration> Uploads => AppSettings.Uploads;

        public PrimaryConfigurationCollection<RouteConfiguration> Routes => AppSettings.Routes;

        public PrimaryConfigurationCollection<ReportConfiguration> Reports => AppSettings.Reports;

        /// <summary>
        /// Barcode formatting templates
        /// </summary>
        public PrimaryConfigurationCollection<BarcodePrintTemplateConfiguration> Barcodes => AppSettings.BarcodePrintTemplates;

        /// <summary>
        /// Job button settings
        /// </summary>
        public JobButtonsConfiguration JobButtons
        {
            // Reads the current object from the shared configuration each time, so a replacement
            // made elsewhere is seen here.
            get => AppSettings.JobButtons;
            // Assigning replaces the whole JobButtons object held by the configuration, so every
            // other holder of the same ApplicationConfiguration sees the new value.
            set => AppSettings.JobButtons = value;
        }

        /// <summary>
        /// Annotation tool settings
        /// </summary>
        public AnnotationToolsConfiguration AnnotationTools
        {
            get => AppSettings.AnnotationTools;
            set => AppSettings.AnnotationTools = value;
        }

        /// <summary>
        /// Starts as an empty list and is neither copied into nor read from AppSettings.
        /// </summary>
        public List<string> Lookups { get; set; } = [];
    }
}
