/*
 * Extension helpers that answer questions about a job configuration: which scan and enhancement
 * profiles are current, how deep folder imports go, which features are disabled, and how the
 * barcode route exceptions directory is shown and stored. When read, the barcode pair expands the
 * default directory name to a full path under the common data folder. When written, it contracts
 * that full path back to the name, so a job left on the default keeps storing the name and not a
 * machine-specific path.
 */
using AppContext = PriraTor.Core.Common.AppContext;
using PathUtil = PriraTor.IO.PathUtil;
using FormDisableFeatures = PriraTor.Configuration.Models.DisableFeatures_Enum;
namespace PriraTor.Desktop.Settings.Models.Extensions;

internal static class JobExtensions
{
    /// <summary>
    /// An empty current name falls back to the first profile; a name that is set but has no
    /// matching profile makes ItemByName throw.
    /// </summary>
    public static ScanProfileConfiguration CurrentScanProfile(this JobConfiguration job)
    {
        if (!string.IsNullOrEmpty(job.CurrentScanProfileName))
            return job.ScanProfiles.ItemByName(job.CurrentScanProfileName);

        return job.ScanProfiles.First();
    }

    /// <summary>
    /// "(none)", in any case, returns the profile made by NoEnhanceProfileConfiguration.Create
    /// instead of null. A null or empty name returns default, and a name with no match returns
    /// FirstOrDefault's default. Names are compared case-insensitively under the current culture.
    /// </summary>
    public static EnhanceProfileConfiguration EnhancementProfileOrNullByName(this JobConfiguration job, string name)
    {
        if (string.Equals(name, "(none)", StringComparison.CurrentCultureIgnoreCase))
            return NoEnhanceProfileConfiguration.Create();

        return !string.IsNullOrEmpty(name)
            ? job.EnhancementProfiles.FirstOrDefault(profile => string.Equals(profile.Name, name, StringComparison.CurrentCultureIgnoreCase))
            : default;
    }

    /// <summary>
    /// Resolves the name held by the current scan profile, so it inherits CurrentScanProfile's
    /// fallback and its exception on an unknown name.
    /// </summary>
    public static EnhanceProfileConfiguration CurrentScanningEnhancementProfile(this JobConfiguration job)
        => EnhancementProfileOrNullByName(job, job.CurrentScanProfile().UseEnhancementProfile);

    public static EnhanceProfileConfiguration CurrentImportFileEnhancementProfile(this JobConfiguration job)
        => EnhancementProfileOrNullByName(job, job.ImportFileEnhancementProfile);

    public static EnhanceProfileConfiguration CurrentImportFolderEnhancementProfile(this JobConfiguration job)
        => EnhancementProfileOrNullByName(job, job.ImportFolderEnhancementProfile);

    public static string FilesToSkip(this JobConfiguration job) => "*.bad";

    /// <summary>
    /// Lists every job name except "_Default", compared case-insensitively; for example, "_default"
    /// and "Invoices" yield only "Invoices".
    /// </summary>
    public static IEnumerable<string> RouteToNames(this PrimaryConfigurationCollection<JobConfiguration> jobs) => jobs.Names.Where(name => !string.Equals(name, "_Default", StringComparison.CurrentCultureIgnoreCase));

    /// <summary>
    /// Any nonzero depth, including -1, returns true; only 0 returns false.
    /// </summary>
    public static bool IncludeSubDirectories(this JobConfiguration job) => job.MaximumFolderImportDepth != 0;

    /// <summary>
    /// True when the job's import-depth is set for multiple-level loads
    /// </summary>
    public static bool IncludeMultiLevelSubDirectories(this JobConfiguration job) => job.MaximumFolderImportDepth == -1 || job.MaximumFolderImportDepth > 1;

    /// <summary>
    /// The default name D comes from a newly constructed JobConfiguration. A stored value equal to
    /// D returns CommonDataFolder combined with D, and any other value is returned unchanged. The
    /// comparison is ordinal and case-sensitive.
    /// </summary>
    public static string GetBarcodeRouteExceptionsDirectoryExpandingDefault(this JobConfiguration job, AppContext app_context)
        => BarcodeExceptionsDirectoryOrExpandDefault(app_context, new JobConfiguration().BarcodeRouteExceptionsDirectory, job.BarcodeRouteExceptionsDirectory);

    /// <summary>
    /// The inverse of the getter: a value equal to CommonDataFolder combined with D is stored as D,
    /// and anything else is stored as given. A Get followed by a Set therefore leaves a default
    /// entry stored as D.
    /// </summary>
    public static void SetBarcodeRouteExceptionsDirectoryContractingDefault(this JobConfiguration job, AppContext app_context, string value)
        => job.BarcodeRouteExceptionsDirectory = BarcodeExceptionsDirectoryOrContractDefault(app_context, new JobConfiguration().BarcodeRouteExceptionsDirectory, value);

    // When the barcode route exception is, or is about to be, the same as the default name coming in from settings, then expand
    // to full path, otherwise use the supplied value unchanged
    private static string BarcodeExceptionsDirectoryOrExpandDefault(AppContext app_context, string default_path, string value) => !default_path.Equals(value) ? value : GetDefaultBarcodeExceptionsDirectory(app_context, default_path);

    private static string GetDefaultBarcodeExceptionsDirectory(AppContext app_context, string default_path) => PathUtil.Combine(app_context.CommonDataFolder, default_path);

    // When the barcode route exception is the same as the default full-path, use the default name when storing,
    // otherwise store the supplied unchanged
    private static string BarcodeExceptionsDirectoryOrContractDefault(AppContext app_context, string default_path, string value) => !GetDefaultBarcodeExceptionsDirectory(app_context, default_path).Equals(value)
        ? value
        : default_path;

    /// <summary>
    /// True only when every bit of DisableDelete is set in DisableFeatures; other flags do not
    /// affect the result. The print and save checks below follow the same pattern.
    /// </summary>
    public static bool DisableDelete(this JobConfiguration job) => (job.DisableFeatures & FormDisableFeatures.DisableDelete) == FormDisableFeatures.DisableDelete;

    public static bool DisablePrint(this JobConfiguration job) => (job.DisableFeatures & FormDisableFeatures.DisablePrint) == FormDisableFeatures.DisablePrint;

    public static bool DisableSave(this JobConfiguration job) => (job.DisableFeatures & FormDisableFeatures.DisableSave) == FormDisableFeatures.DisableSave;
}
