/*
 * Keeps one lazily created driver wrapper for each scanner driver type (ISIS, TWAIN, WIA), selects
 * a scanner by name or through the driver's own dialog, and runs scan batches. Selection and
 * scanning both get their wrapper from GetOrCreateScannerInstance, which first disposes the
 * wrappers of the other driver types, so at most one driver interface stays loaded. Initialise
 * must run first, because several methods read the app context, selection view manager and memory
 * services it stores. StartScanning runs the driver on a dedicated STA thread that writes pages
 * into a channel, while the caller awaits a consumer reading that channel and then the thread's
 * result.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Images.Enhancements;
using PriraTor.Core.Recognition.Text;
using PriraTor.Desktop.Jobs.Rendering.Images;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Logging;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using PriraTor.IO;
using PriraTor.Scanning;
using PriraTor.Scanning.Isis;
using PriraTor.Scanning.Twain;
using PriraTor.Scanning.Wia;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System.Windows.Forms;

#pragma warning disable IDE1006 // Naming Styles

namespace PriraTor.Desktop.Scanning;

/// <summary>
/// Normally reached through Instance, but the constructor is public, so other instances can exist,
/// each with its own wrappers and default-name cache.
/// </summary>
internal class ScannerManager
{
    #region Singleton Pattern

    private static ScannerManager _instance;

    /// <summary>
    /// The first read creates the object, and every later read returns that same object.
    /// </summary>
    public static ScannerManager Instance => _instance ??= new ScannerManager();

    #endregion

    /// <summary>
    /// Shown when a job's stored scanner name can't be selected in the driver.
    /// </summary>
    private const string INVALID_SCANNER_MESSAGE = "Invalid scanner selected\r\n1. Make sure the scanner is plugged in and turned on.\r\n2. Making sure no other application is using the scanner.\r\n3. Try reselecting the scanner on the job admin form scanner tab.";

    #region Fields

    private PriraTor.Core.Common.AppContext _appContext;
    private ILogger _logger = NullLogger.Instance;
    private IScannerSelectionViewManager _scannerSelectionEvents;
    private IsisScanner _isisScanner;
    private TwainScanner _twainScanner;
    private WiaScanner _wiaScanner;
    /// <summary>
    /// Per driver type, holds the name the driver reported as its default, so the
    /// &lt;&lt;DEFAULTSCANNER&gt;&gt; placeholder is only looked up in the driver again when no
    /// non-empty name is cached; unloading a wrapper does not clear this cache.
    /// </summary>
    private readonly Dictionary<ScannerDriverTypes, string> _lastDefaultScanner;
    private IMemoryServices _memoryServices;

    #endregion

    public ScannerManager()
    {
        _lastDefaultScanner = new Dictionary<ScannerDriverTypes, string>();
    }

    /// <summary>
    /// The logger replaces the null logger the field starts with; the stored app context supplies
    /// config and debug flags, while the app_context parameters of other methods supply
    /// CommonDataFolder.
    /// </summary>
    public void Initialise(PriraTor.Core.Common.AppContext app_context, IScannerSelectionViewManager scanner_selection_events, IMemoryServices memory_services, ILogger logger)
    {
        _appContext = app_context;
        _scannerSelectionEvents = scanner_selection_events;
        _memoryServices = memory_services;
        _logger = logger;
    }

    /// <summary>
    /// Bundles the channel writer with the per-scan options so the driver wrapper can push each
    /// page; rear-page flipping and last resolution come from the profile, lossless compression
    /// from the job.
    /// </summary>
    private ScanContext CreateScanContext(JobConfiguration job, ScanProfileConfiguration scan_profile, ReplacePlaceholdersDelegate replace_placeholders, IScannedImageFactory image_factory, System.Threading.Channels.ChannelWriter<ScannedPageInfo> channel_writer)
    {
        return new ScanContext(_appContext, replace_placeholders, _memoryServices, _logger, image_factory, channel_writer)
        {
            DuplexFlipRearPage = scan_profile.DuplexFlipRearPage,
            LastImageResolution = scan_profile.LastDensity,
            UseLosslessCompression = job.UseLosslessCompression
        };
    }

    /// <summary>
    /// Returns an empty string when the default-scanner option is off or when the configured
    /// default already equals the profile's scanner ignoring case; otherwise it resolves the
    /// default, writes it into the profile and returns it. Example: with DefaultScanner
    /// '&lt;&lt;DEFAULTSCANNER&gt;&gt;' and profile scanner 'X', the driver's default name replaces
    /// 'X'. Any exception is logged and gives an empty string.
    /// </summary>
    public string GetDefaultScanner(ScanProfileConfiguration scan_profile, ScannerDriverTypes driver_type, PriraTor.Core.Common.AppContext app_context)
    {
        try
        {
            string scanner = string.Empty;
            if (_appContext.AppConfig.UseDefaultScanner && !string.Equals(_appContext.AppConfig.DefaultScanner, scan_profile.Scanner, StringComparison.CurrentCultureIgnoreCase))
            {
                scanner = ResolveDefaultScannerName(driver_type, _appContext.AppConfig.DefaultScanner, app_context);
                scan_profile.Scanner = scanner;
            }
            return scanner;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return string.Empty;
        }
    }

    /// <summary>
    /// Returns true only when the scanner is selected in the driver and its capabilities are read
    /// into scanner_details; an empty or 'NONE' name and a failed selection both mark the view
    /// unselected before returning false.
    /// </summary>
    internal bool SetScannerFromCurrentJob(JobConfiguration job, ScanProfileConfiguration scan_profile, PriraTor.Core.Common.AppContext app_context, ReplacePlaceholdersDelegate replace_placeholders, out ScannerDetails scanner_details)
    {
        // Starts offline with the profile's name, so a failing path still hands back the name that
        // was tried.
        scanner_details = new ScannerDetails { ScannerName = scan_profile.Scanner, IsOnline = false };

        try
        {
            if (app_context.AppConfig.UseDefaultScanner)
            {
                // Unlike GetDefaultScanner, this replaces the name whenever the option is on and
                // does not write it back to the profile.
                scanner_details.ScannerName = ResolveDefaultScannerName(scan_profile.ScannerDriverType, app_context.AppConfig.DefaultScanner, app_context);
            }

            string scanner_name_to_set = scanner_details.ScannerName;

            // User likely switched driver type in the GUI - unload the one we're not going to use
            UnloadIdleScannerInterfaces(scan_profile.ScannerDriverType);

            // 'NONE' in any case, null or empty means no scanner is configured, which returns
            // false without a message.
            if (string.Equals(scanner_name_to_set, "NONE", StringComparison.CurrentCultureIgnoreCase) || string.IsNullOrEmpty(scanner_name_to_set))
            {
                _scannerSelectionEvents.ScannerUnselected();
                return false;
            }

            var scanner = GetOrCreateScannerInstance(scan_profile.ScannerDriverType, app_context);

            bool user_cancelled;
            string error_msg;
            // A failure is reported to the user whatever user_cancelled says, unlike
            // StartScanning, which stays silent on cancel.
            if (!scanner.SelectScannerByName(scanner_name_to_set, scan_profile, out user_cancelled, out error_msg))
            {
                // If the scanner is offline, this can throw an error if there is another device with the same name online (e.g. network scanner). The error message is always factually incorrect
                LoggingNotification.LogWarningAndShowUser(INVALID_SCANNER_MESSAGE, "Invalid Scanner Selected");

                // Show view 'no selected scanner' (tells the iface to stop scanning if running, else Win32 apps stop responding)
                _scannerSelectionEvents.ScannerUnselected();
                return false;
            }

            _logger.LogInformation($"Set current scanner: {scanner_name_to_set}");

            // Raised before the capability read, so the view shows the scanner as selected even
            // when that read fails below.
            _scannerSelectionEvents.ScannerSelected(scanner_name_to_set);

            if (scanner.ReadScannerCapabilities(scan_profile, ref scanner_details))
            {
                _logger.LogInformation($"Set up scanner: {scanner_name_to_set}");
                return true;
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser("Error detecting scanner, aborting operation.", "Error detecting scanner");
            }

            return false;
        }
        catch (Exception ex)
        {
            // Exceptions are only logged here; the user gets no message.
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Shows the native scanner ui (similar to twain interface) - if selection was successful,
    /// read the capabilities too so the job ui can set up cleanly and a future scan session can proceed
    /// without having to re-set the scanner.
    /// </summary>
    internal bool ShowSelectScannerDialog(JobConfiguration job, ScanProfileConfiguration scan_profile, ScannerDriverTypes driver_type, bool read_capabilities, IWin32Window owner, PriraTor.Core.Common.AppContext app_context, ReplacePlaceholdersDelegate replace_placeholders, out string scanner_name, out ScannerDetails scanner_details)
    {
        // Outputs are set first so every return, including the catch, leaves an empty name and
        // default details.
        scanner_name = string.Empty;
        scanner_details = new ScannerDetails();

        try
        {
            // Disposes the wrappers of the other driver types before the dialog opens.
            UnloadIdleScannerInterfaces(driver_type);

            var scanner = GetOrCreateScannerInstance(driver_type, app_context);

            bool user_cancelled = false;
            string error_msg = string.Empty;

            if (!scanner.ShowSelectScannerDialog(scan_profile, owner, ref user_cancelled, ref error_msg))
            {
                // A user cancel returns false quietly, other failures show the driver's error
                // text, and both mark the scanner unselected.
                if (!user_cancelled)
                    LoggingNotification.LogWarningAndShowUser($"Unable to select scanner. Error is:  \r\n{error_msg}", "Select Scanner Error");

                // Show view 'no selected scanner' (tells the iface to stop scanning if running, else Win32 apps stop responding)
                _scannerSelectionEvents.ScannerUnselected();
                return false;
            }

            scanner_name = scanner.ScannerName;
            _logger.LogInformation($"Selected scanner: {scanner_name}");

            _scannerSelectionEvents.ScannerSelected(scanner_name);

            // Without read_capabilities the selection counts as success, scanner_details stays
            // default and the profile keeps its old scanner name.
            if (read_capabilities)
            {
                scanner_details = new ScannerDetails { ScannerName = scanner_name, IsOnline = false };
                // Set before the read because ReadScannerCapabilities receives the profile.
                scan_profile.Scanner = scanner_name;
                if (scanner.ReadScannerCapabilities(scan_profile, ref scanner_details))
                {
                    _logger.LogInformation($"Set up scanner: {scanner_name}");
                    return true;
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser("Error detecting scanner, aborting operation.", "Error detecting scanner");
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Only the '&lt;&lt;DEFAULTSCANNER&gt;&gt;' placeholder (any case) is resolved; any other
    /// value, including null, is returned unchanged. For the placeholder, a cached non-empty name
    /// is reused; otherwise the driver is asked, which creates that type's wrapper and unloads the
    /// others, and the answer is cached even when empty, so the next call asks again.
    /// </summary>
    private string ResolveDefaultScannerName(ScannerDriverTypes driver_type, string default_scanner, PriraTor.Core.Common.AppContext app_context)
    {
        if (string.Equals(default_scanner, "<<DEFAULTSCANNER>>", StringComparison.CurrentCultureIgnoreCase))
        {
            if (!_lastDefaultScanner.TryGetValue(driver_type, out default_scanner) ||
                 string.IsNullOrEmpty(default_scanner))
            {
                default_scanner = GetOrCreateScannerInstance(driver_type, app_context).GetDefaultScannerName();

                // Overwrites an entry that held an empty name, or adds the first entry for this
                // type.
                if (_lastDefaultScanner.ContainsKey(driver_type))
                {
                    _lastDefaultScanner[driver_type] = default_scanner;
                }
                else
                {
                    _lastDefaultScanner.Add(driver_type, default_scanner);
                }
            }
        }

        return default_scanner;
    }

    /// <summary>
    /// Returns the driver's batch result, or a Failure result when the scanner can't be selected;
    /// exceptions from the scan thread surface through the awaited task. The caller needs a
    /// SynchronizationContext, such as the WinForms UI thread, because the scan thread posts
    /// selection-view updates through it.
    /// </summary>
    internal async Task<ScanBatchResult> StartScanning(string target_folder, JobConfiguration job, ScanProfileConfiguration scan_profile,
                                                       EnhanceProfileConfiguration enhancement_profile, ReplacePlaceholdersDelegate replace_placeholders, int pages_to_scan,
                                                       PriraTor.Core.Common.AppContext app_context, IScanViewManager view_manager, IScannerSelectionViewManager scanner_selection_view_manager,
                                                       IWin32Window owner)
    {
        var ocr_rotate_image_optimiser = new OcrRotateImageOptimiser(_logger, enhancement_profile.UseAutoRotateEnhanced);
        // The image engine and enhancement factory are disposed when this method exits, which is
        // why the consumer's error path waits for the scan thread before rethrowing.
        using var image_xpress = new ImagXpressFactory(PriraTor.Core.Common.ExternalLicensingProxy.Instance).Create();
        using var ocr_rotate_enhancement_factory = new OcrRotateEnhancementFactory(_logger, ocr_rotate_image_optimiser);

        // Pages are built as TIFF with the job's save options.
        var image_factory = new ScannedImageFactory(image_xpress, ImageDocumentRenderUtil.ImageSaveOptionsFromJob(job, Drarivan.ImagXpressSdk.ImageXFormat.Tiff));

        // Unbounded channel: the producer (scanner thread) and consumer (UI) can run fully in
        // parallel with no back-pressure. This is intentional - the scanner must never stall on
        // slow UI add or enhance operations.
        var page_scanned_channel = System.Threading.Channels.Channel.CreateUnbounded<ScannedPageInfo>();

        // The scan context carries the channel writer the driver uses to push each page.
        var scan_context = CreateScanContext(job, scan_profile, replace_placeholders, image_factory, page_scanned_channel);

        PageScannedConsumerFactory factory = new PageScannedConsumerFactory(scan_profile, enhancement_profile, view_manager, ocr_rotate_enhancement_factory, _logger);

        // The consumer reads pages from the channel and applies the enhancement profile on the
        // awaiting side.
        IPageScannedConsumer consumer = factory.Create();

        // Prepare the UI
        view_manager.ScanStarted();

        _logger.LogDebug("Setting PageScanned callback");

        try
        {
            //Unload any loaded scanner interfaces, so they're not accessing the scanner at the same time
            UnloadAllScannerInterfaces();

            // Captured on the calling thread so the scan thread can marshal selection-view updates
            // back to it.
            var synchronisation_context = System.Threading.SynchronizationContext.Current;

            // Bridges the plain thread to an awaitable result; each exit path of the thread sets
            // it once.
            var tcs = new TaskCompletionSource<ScanBatchResult>();

            var scanning_thread = new System.Threading.Thread(() =>
            {
                try
                {
                    // Getting the wrapper here also unloads the other driver types; the
                    // SelectScannerByName call below returns this same cached instance.
                    var scanner = GetOrCreateScannerInstance(scan_profile.ScannerDriverType, app_context);

                    bool user_cancelled;
                    string error_msg;
                    // Uses the profile's Scanner as stored, so the default-scanner option is not
                    // applied during a scan.
                    if (!SelectScannerByName(scan_profile.Scanner, scan_profile, app_context, out user_cancelled, out error_msg))
                    {
                        // If the scanner is offline, this can throw an error if there is another device with the same name online (e.g. network scanner). The error message is always factually incorrect
                        if (!user_cancelled)
                            LoggingNotification.LogWarningAndShowUser("Invalid scanner selected\n\n1. Make sure the scanner is plugged in and turned on.\n2. Making sure no other application is using the scanner.\n3. Try reselecting the scanner on the job admin form scanner tab.", "Invalid Scanner Selected");

                        // Show view 'no selected scanner' (tells the iface to stop scanning if running, else Win32 apps stop responding)
                        synchronisation_context.Post(_ => scanner_selection_view_manager.ScannerUnselected(), null);

                        // Set the task result with a failure status code without throwing an exception so we don't spam the event log
                        // and tell the end user about it repeated times. The GUI should pop-up from the above block.
                        tcs.SetResult(new ScanBatchResult(ScannerResult.Failure));
                        // The finally block still completes the channel, so the consumer ends even
                        // on this path.
                        return;
                    }

                    _logger.LogInformation("Selected Scanner = {ScannerName}", scan_profile.Scanner);

                    synchronisation_context.Post(_ => scanner_selection_view_manager.ScannerSelected(scan_profile.Scanner), null);

                    // Blocks this thread until the batch ends, with pages flowing into the channel
                    // through scan_context as they are scanned.
                    var result = scanner.StartScanning(target_folder, scan_profile, scan_context, pages_to_scan, owner);

                    tcs.SetResult(result);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
                finally
                {
                    // Tells the consumer no more pages follow on success, failure and exception
                    // alike, and then disposes the interfaces on the same thread that used them.
                    page_scanned_channel.Writer.Complete();
                    UnloadAllScannerInterfaces();
                }
            })
            { Name = "Scanner" };

            // The driver wrappers and their dialogs run on this thread, so it uses a
            // single-threaded apartment, as COM-based interfaces such as WIA need.
            scanning_thread.SetApartmentState(System.Threading.ApartmentState.STA);
            // A foreground thread keeps the process alive until the scan finishes.
            scanning_thread.IsBackground = false;
            scanning_thread.Start();

            try
            {
                // Pages are consumed as they arrive, while the scan thread is still producing.
                await consumer.ExecuteAsync(page_scanned_channel.Reader, System.Threading.CancellationToken.None);
            }
            catch
            {
                // Let the scanner thread finish with the image engine and factory before they are disposed.
                try { await tcs.Task; } catch (Exception ex) { _logger.LogError("{ex}", ex); }
                // The consumer's exception is rethrown; any scan thread exception is only logged
                // here.
                throw;
            }

            // After the consumer has drained the channel, the thread's result or exception
            // surfaces here.
            return await tcs.Task;
        }
        finally
        {
            _logger.LogDebug("Clearing PageScanned callback");

            // Runs on every exit, so the view always leaves scanning mode.
            view_manager.ScanCompleted();
        }
    }

    /// <summary>
    /// Disposes the wrappers of the types other than driver_type; for a value matching none of the
    /// three, all of them are unloaded.
    /// </summary>
    private void UnloadIdleScannerInterfaces(ScannerDriverTypes driver_type)
    {
        if (driver_type != ScannerDriverTypes.ISIS) UnloadIsisScanner();
        if (driver_type != ScannerDriverTypes.TWAIN) UnloadTwainScanner();
        if (driver_type != ScannerDriverTypes.WIA) UnloadWiaScanner();
    }

    /// <summary>
    /// Each unload catches its own exceptions, so one failed Dispose does not stop the others.
    /// </summary>
    public void UnloadAllScannerInterfaces()
    {
        _logger.LogInformation("Unloading all scanner interfaces");
        UnloadIsisScanner();
        UnloadTwainScanner();
        UnloadWiaScanner();
    }

    /// <summary>
    /// Unloads the other types, then returns the cached wrapper for driver_type, creating it on
    /// first use; unsupported types throw, which callers log or, in StartScanning, pass on through
    /// the task.
    /// </summary>
    private IScanner GetOrCreateScannerInstance(ScannerDriverTypes driver_type, PriraTor.Core.Common.AppContext app_context)
    {
        UnloadIdleScannerInterfaces(driver_type);

        switch (driver_type)
        {
            default:
                throw new Exception($"Scanner driver type {driver_type} is not supported");

            case ScannerDriverTypes.ISIS:
                {
                    if (_isisScanner is null)
                    {
                        _logger.LogInformation("Creating IsisScanner instance");
                        _isisScanner = new IsisScanner(new UserNotificationService(), _logger);
                    }

                    // The debug log path and flag are applied on every call, not only at creation,
                    // and the log is written under CommonDataFolder/Logs.
                    string isis_log_fp = PathUtil.Combine(app_context.CommonDataFolder, "Logs", "ISIS.log");
                    _isisScanner.EnableDebugging(isis_log_fp, _appContext.Startup.DebugIsis);
                    return _isisScanner;
                }

            case ScannerDriverTypes.TWAIN:
                {
                    if (_twainScanner is null)
                    {
                        _logger.LogInformation("Creating TwainScanner instance");
                        _twainScanner = new TwainScanner(_appContext.LegacyTwain, new UserNotificationService(), _logger);
                    }

                    string twain_log_fp = PathUtil.Combine(app_context.CommonDataFolder, "Logs", "TWAIN.log");
                    _twainScanner.EnableDebugging(twain_log_fp, _appContext.Startup.DebugTwain);
                    return _twainScanner;
                }

            case ScannerDriverTypes.WIA:
                {
                    if (_wiaScanner is null)
                    {
                        _logger.LogInformation("Creating WiaScanner instance");
                        _wiaScanner = new WiaScanner(new FormTools(_appContext, _logger), new UserNotificationService(), _logger);
                    }
                    // The WIA wrapper gets no debug log.
                    return _wiaScanner;
                }
        }
    }

    #region Unload Scanner Interfaces 

    /// <summary>
    /// Dispose errors are logged and swallowed; the field is cleared only after Dispose succeeds,
    /// so a wrapper whose Dispose threw stays cached.
    /// </summary>
    private void UnloadIsisScanner()
    {
        try
        {
            if (_isisScanner is not null)
            {
                _logger.LogInformation("Disposing IsisScanner");
                _isisScanner.Dispose();
                _isisScanner = null;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Same pattern as UnloadIsisScanner, for the TWAIN wrapper.
    /// </summary>
    private void UnloadTwainScanner()
    {
        try
        {
            if (_twainScanner is not null)
            {
                _logger.LogInformation("Disposing TwainScanner");
                _twainScanner.Dispose();
                _twainScanner = null;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Same pattern as UnloadIsisScanner, for the WIA wrapper.
    /// </summary>
    private void UnloadWiaScanner()
    {
        try
        {
            if (_wiaScanner is not null)
            {
                _logger.LogInformation("Disposing WiaScanner");
                _wiaScanner.Dispose();
                _wiaScanner = null;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    #endregion

    /*
     * Helper method called by the scanning thread in StartScanning above
     */
    internal bool SelectScannerByName(string scanner_name, ScanProfileConfiguration scan_profile, PriraTor.Core.Common.AppContext app_context, out bool user_cancelled, out string error_message)
    {
        // Always use whichever scanner driver type the user has currently set, regardless of whether the new driver actually the one being used for the new scanner selected
        var scanner_instance = GetOrCreateScannerInstance(scan_profile.ScannerDriverType, app_context);
        // Selection happens on the wrapper for the profile's driver type, and getting that wrapper
        // unloads the other types.
        return scanner_instance.SelectScannerByName(scanner_name, scan_profile, out user_cancelled, out error_message);
    }
}
