/*
 * Drives an ISIS scanner through the ISIS Xpress SDK: it selects a driver, pushes scan-profile
 * settings to it as tags, runs a batch and saves each delivered page as a TIFF in a target folder.
 * A caller first picks a scanner with SelectScannerByName or ShowSelectScannerDialog, which build
 * the shared _settings, _window and _scannerOverrides objects that every tag method goes through.
 * StartScanning then applies INI edits, the output mode, basic, vendor and custom tags in that
 * order before ScanBatch starts the scan. The SDK raises Scanned per page and FeederEmpty when
 * paper runs out; both handlers read state that ScanBatch stores in fields for the length of the
 * batch.
 */
using Drarivan.ISISXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Drawing;
using PriraTor.IO;
// using PriraTor.Scanning.Utils; -- that namespace stands nowhere; ScanningUtil is in PriraTor.Scanning
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PriraTor.Scanning.Isis;

/// <summary>
/// Holds one SDK instance for its whole lifetime; after Dispose sets _isisXpress to null, members
/// that touch it throw a NullReferenceException.
/// </summary>
public class IsisScanner : IScanner, IDisposable
{
    /// <summary>
    /// Raw tag ids with no TagIds constant; each is written only after the driver reports support
    /// for it through IsSupported.
    /// </summary>
    private const int TAG_BRIGHTNESSMODE = 5973;
    private const int CANON_SPEED_TAG = 1882;
    private const int CANON_COLOR_FAVOR_SPEED = 1;

    /// <summary>
    /// Created in the constructor and set to null only by Dispose.
    /// </summary>
    private IsisXpress? _isisXpress;
    /// <summary>
    /// _settings and _window are built together by the scanner-selection methods and stay null
    /// until one of those finds a scanner.
    /// </summary>
    private IsisTagSettings? _settings;
    /// <summary>
    /// Reset to null at the start of each selection, so Overrides falls back to the defaults if
    /// that selection fails.
    /// </summary>
    private IsisScannerOverrides? _scannerOverrides;
    /// <summary>
    /// Set by ScanBatch for the event handlers; _scanContext is cleared when the batch ends, while
    /// _scanProfile keeps the last profile.
    /// </summary>
    private ScanProfileConfiguration? _scanProfile;
    private IScanContext? _scanContext;
    private IsisWindow? _window;
    /// <summary>
    /// Folder in which each ScannedPage of the current batch is created.
    /// </summary>
    private string _targetFolder = string.Empty;
    private bool _disposed;
    /// <summary>
    /// Replaced with a new list at the start of each ScanBatch and filled by IsisXpress_Scanned;
    /// ScanBatch returns this same list instance.
    /// </summary>
    private List<ScannedPage> _pages = [];
    private readonly IUserNotificationService _userNotificationService;

    /// <summary>
    /// Licensing is set before the event handlers are hooked. Any failure is logged and rethrown,
    /// so construction either yields an object with a live SDK instance or fails.
    /// </summary>
    public IsisScanner(IUserNotificationService user_notification_service, ILogger logger)
    {
        _userNotificationService = user_notification_service;
        Logger = logger;

        try
        {
            _isisXpress = new IsisXpress();
            _isisXpress.Licensing.SetSolutionName(@"YOUR_SOLUTION_NAME");
            _isisXpress.Licensing.SetSolutionKey(0, 0, 0, 0);
            _isisXpress.Licensing.SetOEMLicenseKey(@"YOUR_OEM_LICENSE_KEY");
            // These two callbacks are how each batch reports paper-out and delivered pages back
            // into this class.
            _isisXpress.FeederEmpty += IsisXpress_FeederEmpty;
            _isisXpress.Scanned += IsisXpress_Scanned;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            throw;
        }
    }

    /// <summary>
    /// Reflects whatever name the selection methods last left on the SDK scanner object.
    /// </summary>
    public string ScannerName => _isisXpress.Scanner.Name;

    /// <summary>
    /// Turning debugging on sets the file, then the verbosity, then the Debug flag. Turning it off
    /// clears only the flag, so the earlier log path and level stay on the SDK object.
    /// </summary>
    public void EnableDebugging(string log_file_path, bool new_value)
    {
        if (new_value)
        {
            Logger.LogInformation("Enabling ISIS Logging to " + log_file_path);
            _isisXpress.DebugLogFile = log_file_path;
            _isisXpress.DebugErrorLevel = ErrorLevelInfo.VerboseDebug;
            _isisXpress.Debug = true;
        }
        else
        {
            Logger.LogInformation("Disabling ISIS Logging");
            _isisXpress.Debug = false;
        }
    }

    /// <summary>
    /// SetPageSideTags switches the window here before each group of per-side tags, so those tags
    /// are written while the chosen side is selected.
    /// </summary>
    private void SetScannerWindow(WindowSides window)
    {
        Logger.LogInformation("Setting scanner window to " + window);
        Settings.SetLong(TagIds.TAG_WINDOW, nameof(TagIds.TAG_WINDOW), (int)window);
    }

    /// <summary>
    /// FrontPrimary gives FrontSecondary, and every other input, BothPrimary and BackPrimary
    /// included, gives BackSecondary. In the auto-colour paths the secondary window receives the
    /// bitonal settings.
    /// </summary>
    private WindowSides GetSecondaryWindowID(WindowSides primary_window)
    {
        var result = primary_window == WindowSides.FrontPrimary ? WindowSides.FrontSecondary : WindowSides.BackSecondary;
        return result;
    }

    /// <summary>
    /// Window and Settings return the objects built at scanner selection and are null before that;
    /// the tag methods then throw inside their own try blocks, which only log the exception.
    /// </summary>
    internal IsisWindow Window => _window;

    internal IsisTagSettings Settings => _settings;

    /// <summary>
    /// Uses IsisScannerOverrides.Default when no scanner-specific overrides are loaded, so the
    /// vendor checks still work before a selection or after a failed one.
    /// </summary>
    private IsisScannerOverrides Overrides => _scannerOverrides ??= IsisScannerOverrides.Default;

    /// <summary>
    /// Returns the first connected driver's name, or an empty string when no driver is connected or
    /// the query throws.
    /// </summary>
    public string GetDefaultScannerName()
    {
        try
        {
            _isisXpress.Scanner.GetConnectedDriversAndScannerModels(out DriverAndScannerList driver_and_scanners);
            return driver_and_scanners.FirstOrDefault()?.DriverName ?? string.Empty;
        }
        catch (Exception ex)
        {
            Logger.LogError("{ex}", ex);
            return string.Empty;
        }
    }

    /// <summary>
    /// Selects a driver by name without showing any UI. Returns true only when a driver whose name
    /// matches case-insensitively is found and the SDK keeps a non-empty name. The out flags tell a
    /// user cancel apart from errors; for SDK exceptions the message also carries the SDK error
    /// number.
    /// </summary>
    public bool SelectScannerByName(string scanner_name, ScanProfileConfiguration current_scan_profile, out bool user_cancelled, out string error_message)
    {
        bool result = false;
        error_message = string.Empty;
        user_cancelled = false;
        // Cleared first so that a failed selection leaves Overrides on the defaults instead of the
        // previous scanner's values.
        _scannerOverrides = null;
        try
        {
            // The profile's network flag decides whether networked drivers are listed.
            // ShowSelectScannerDialog records this flag and the connection name into the profile.
            _isisXpress.Scanner.UsingNetworkedScanner = current_scan_profile.UseISISNetworkServer;
            string isis_connection_name = current_scan_profile.IsisConnectionName;
            if (!string.IsNullOrEmpty(isis_connection_name))
            {
                // have to unload the driver when working with the setscan.ini file because driver appears to cache its file from the ini file and so will reject connections that replaced the scanner with another scanner
                _isisXpress.Scanner.Unload();

                // Writes [scanner_name] Connection=<profile connection> and [Scanner]
                // Driver=<scanner_name> into setscan.ini under the user's roaming application data
                // folder before the driver list is read.
                var ini_file = new IniFile(Path.Join(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "ISIS Drivers", "setscan.ini"), Logger);
                ini_file.SetProperty(scanner_name, "Connection", isis_connection_name);
                ini_file.SetProperty("Scanner", "Driver", scanner_name);
            }
            // Lists all drivers, not only connected ones, and stops at the first match. For
            // example, a requested "abc" matches a driver listed as "ABC", and the SDK name is
            // then set to the requested spelling.
            _isisXpress.Scanner.GetDriversAndScannerModels(out DriverAndScannerList driver_and_scanners);
            bool driver_found = false;
            foreach (DriverAndScanner driver_and_scanner in driver_and_scanners)
            {
                Logger.LogDebug("Scanner: Driver=" + driver_and_scanner.DriverName + ", Model=" + driver_and_scanner.ScannerModel);
                if (string.Compare(driver_and_scanner.DriverName, scanner_name, ignoreCase: true) == 0)
                {
                    Logger.LogInformation("Found required scanner driver = " + scanner_name);
                    _isisXpress.Scanner.Name = scanner_name;
                    driver_found = true;
                    break;
                }
            }
            if (driver_found)
            {
                // The wrappers are built in this order because IsisWindow takes both the tag
                // settings and the overrides. The driver is loaded only after they exist, and
                // loading is skipped when the driver is already loaded.
                if (!string.IsNullOrEmpty(_isisXpress.Scanner.Name))
                {
                    // save ref to overrides for this scanner
                    _scannerOverrides = IsisScannerOverrides.FromDriverName(_isisXpress.Scanner.Name, Logger);
                    // save ref to settings
                    _settings = new IsisTagSettings(_isisXpress.Scanner, Logger);
                    // save ref to window settings
                    _window = new IsisWindow(_settings, _scannerOverrides);
                    // load driver
                    if (!_isisXpress.Scanner.DriverLoaded)
                    {
                        Logger.LogDebug("Loading driver");
                        _isisXpress.Scanner.LoadDriver();
                    }
                    result = true;
                }
            }
            else
            {
                // A missing driver is reported to the user here, and the method returns false with
                // an empty error_message.
                _userNotificationService.LogWarningAndShowUser("Requested scanner not found. If you are using a networked ISIS driver, please make sure your ISIS Network Server is started, the scanner shares still exists, the scanner is turned on and plugged in on the the server PC, and you have also ticked the 'Use Network Server' option on the Advanced Scanner Settings form.");
            }
        }
        catch (CancelException ex)
        {
            // A cancel sets user_cancelled and leaves result false.
            Logger.LogInformation("User cancelled");
            error_message = ex.Message;
            user_cancelled = true;
        }
        catch (IsisXpressLibraryException ex)
        {
            Logger.LogError("{ex}", ex);
            error_message = $"{ex.Message} [Code={ex.Number}]";
            result = false;
        }
        catch (Exception ex)
        {
            Logger.LogError("{ex}", ex);
            error_message = ex.Message;
        }

        return result;
    }

    /// <summary>
    /// Lets the user pick a connected scanner in the SDK dialog, parented to the owner's handle or
    /// to no window. On a pick it builds the same wrappers as SelectScannerByName and writes the
    /// chosen connection back into current_scan_profile, so a later SelectScannerByName with that
    /// profile can repeat the selection without the dialog.
    /// </summary>
    public bool ShowSelectScannerDialog(ScanProfileConfiguration current_scan_profile, IWin32Window? owner, out bool user_cancelled, out string error_message)
    {
        bool result = false;
        error_message = string.Empty;
        user_cancelled = false;
        _scannerOverrides = null;
        try
        {
            _isisXpress.Scanner.UsingNetworkedScanner = true; //Need to read all scanners, even if we only want to select a non-networked one
            Logger.LogInformation("Showing ISIS select scanner dialog");
            // If the scanner name is empty after this call, result stays false with no error
            // message; a CancelException thrown here is reported through user_cancelled.
            _isisXpress.Scanner.SelectConnected(owner?.Handle ?? IntPtr.Zero);
            if (!string.IsNullOrEmpty(_isisXpress.Scanner.Name))
            {
                // save ref to overrides for this scanner
                _scannerOverrides = IsisScannerOverrides.FromDriverName(_isisXpress.Scanner.Name, Logger);
                // save ref to settings
                _settings = new IsisTagSettings(_isisXpress.Scanner, Logger);
                // save ref to window settings
                _window = new IsisWindow(_settings, _scannerOverrides);
                // save selected isis connection string to profile
                var ini_file = new IniFile(Path.Join(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "ISIS Drivers", "setscan.ini"), Logger);
                // Reads from the same setscan.ini section that SelectScannerByName writes to, with
                // an empty default when the key is absent.
                string isis_connection = ini_file.GetProperty(_isisXpress.Scanner.Name, "Connection", string.Empty);
                // Any connection starting with "Network", in any letter case, marks the profile as
                // using the network server. For example, "network-1" gives true and "usb" gives
                // false.
                current_scan_profile.UseISISNetworkServer = isis_connection.StartsWith("Network", StringComparison.CurrentCultureIgnoreCase);
                current_scan_profile.IsisConnectionName = isis_connection;
                Logger.LogInformation("Selected scanner connection = " + isis_connection);
                result = true;
            }
        }
        catch (CancelException ex)
        {
            Logger.LogInformation("User cancelled");
            error_message = ex.Message;
            user_cancelled = true;
        }
        catch (IsisXpressLibraryException ex)
        {
            Logger.LogError("{ex}", ex);
            error_message = $"{ex.Message} [Code={ex.Number}]";
            result = false;
        }
        catch (Exception ex)
        {
            Logger.LogError("{ex}", ex);
            error_message = ex.Message;
        }
        finally
        {
            // Runs on success, cancel and error alike, so the networked listing needed by the
            // dialog does not outlast this call.
            _isisXpress.Scanner.UsingNetworkedScanner = false; //Restore default to local scanners only
        }

        return result;
    }

    /// <summary>
    /// Passes straight through to the SDK scanner. SetCompression and ConfigureOutput both
    /// overwrite it, so a caller's value lasts only until the next of those runs.
    /// </summary>
    public bool UseCompression
    {
        get
        {
            return _isisXpress.Scanner.UseCompression;
        }
        set
        {
            _isisXpress.Scanner.UseCompression = value;
        }
    }

    /// <summary>
    /// True only when the profile uses the network server, enables JPEG transfer and scans from the
    /// ADF. For example, network plus JPEG with a flatbed profile gives false.
    /// </summary>
    public bool UseFastNetworkTransfer(ScanProfileConfiguration current_scan_profile)
    {
        var result = current_scan_profile.UseISISNetworkServer && current_scan_profile.EnableJpegTransferScanMode;
        if (!current_scan_profile.UseADF)
        {
            // only supported for ADF mode as a page list is required because all pages are passed at once, need to revisit how large file sizes can be handled without a page list
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Applies the profile's core settings in this order: the both-sides window, feeder mode,
    /// scan-ahead, speed and double-feed, then per-side colour, resolution, layout and compression.
    /// Any exception ends the remaining steps and is only logged, so a partial configuration can
    /// reach the scanner.
    /// </summary>
    public void SetBasicTags(ScanProfileConfiguration current_scan_profile)
    {
        try
        {
            // Scan type, scan-ahead, speed and double-feed are written while BothPrimary is
            // selected, before SetPageSideTags switches to individual sides.
            SetScannerWindow(WindowSides.BothPrimary);
            bool scan_duplex = false;
            // The feeder and feeder-offset values are only read and logged; no later step uses
            // them.
            if (Settings.IsSupported(TagIds.TAG_FEEDER))
            {
                int feeder_value = _settings.GetLong(TagIds.TAG_FEEDER);
                Logger.LogInformation("TAG_FEEDER value = " + feeder_value);
            }
            // Flatbed takes precedence over the duplex flag: a profile with UseADF false scans
            // flatbed even if UseDuplex is set, and scan_duplex stays false.
            if (!current_scan_profile.UseADF)
            {
                Logger.LogInformation("Setting ADF Setting to Flatbed");
                Window.SetScanType(ScanTypes.Flatbed);
            }
            else if (current_scan_profile.UseDuplex)
            {
                Logger.LogInformation("Setting ADF Setting to Duplex");
                Window.SetScanType(ScanTypes.Duplex);
                scan_duplex = true;
            }
            else
            {
                Logger.LogInformation("Setting ADF Setting to Simplex");
                Window.SetScanType(ScanTypes.Feeder);
            }

            if (Settings.IsSupported(TagIds.TAG_SCANAHEAD))
            {
                if (current_scan_profile.UseScannerScanAhead)
                {
                    // Scan-ahead is switched only to values the driver lists as supported, and the
                    // page count of -5 is likewise set only when the driver accepts it.
                    if (Settings.IsValueSupported(TagIds.TAG_SCANAHEAD, 1))
                    {
                        Window.SetScanAhead(true);
                        if (Settings.IsValueSupported(TagIds.TAG_SCANAHEAD_PAGES, -5))
                        {
                            Window.SetScanAheadPages(-5);
                        }
                    }
                    else
                    {
                        Logger.LogInformation("Scanner does not support TAG_SCANAHEAD = 1");
                    }
                }
                else if (Settings.IsValueSupported(TagIds.TAG_SCANAHEAD, 0))
                {
                    Window.SetScanAhead(false);
                }
                else
                {
                    Logger.LogInformation("Scanner does not support TAG_SCANAHEAD = 0");
                }
            }

            // Both settings are passed from the profile unchanged; any vendor-specific double-feed
            // tags come later in SetAdvancedTags.
            Window.SetScannerSpeed(current_scan_profile.IsisScannerSpeed);
            Window.SetDoubleFeedDetection(current_scan_profile.DoubleFeedDetectionType);
            if (Settings.IsSupported(TagIds.TAG_FEEDEROFFSET))
            {
                int value = Settings.GetLong(TagIds.TAG_FEEDEROFFSET);
                Logger.LogInformation("TAG_FEEDEROFFSET value = " + value);
            }

            //Check for Auto colour/grayscale support, if used
            var scan_colour_type = current_scan_profile.UseColour;
            // Only the two auto modes need TAG_AUTOCOLORCONTENT. When the tag is unsupported they
            // are downgraded; for example, AutoColourFrontColourBackBlackWhite becomes
            // ColourFrontColourBackBlackWhite with use_auto_colour false, and the rest of the
            // method treats it as a fixed mode.
            bool use_auto_colour = scan_colour_type == ScanColourModes.AutoColourFrontColourBackBlackWhite || scan_colour_type == ScanColourModes.AutoColourFrontGrayscaleBackBlackWhite;
            if (use_auto_colour && !Settings.IsSupported(TagIds.TAG_AUTOCOLORCONTENT))
            {
                switch (scan_colour_type)
                {
                    case ScanColourModes.AutoColourFrontColourBackBlackWhite:
                        Logger.LogWarning("Scanner does not support auto colour detection, falling back to colour");
                        scan_colour_type = ScanColourModes.ColourFrontColourBackBlackWhite;
                        use_auto_colour = false;
                        break;
                    case ScanColourModes.AutoColourFrontGrayscaleBackBlackWhite:
                        Logger.LogWarning("Scanner does not support auto grayscale detection, falling back to grayscale");
                        scan_colour_type = ScanColourModes.GrayscaleFrontGrayscaleBackBlackWhite;
                        use_auto_colour = false;
                        break;
                }
            }

            // GetSecondaryWindowID maps BothPrimary to BackSecondary, so duplex auto colour
            // configures the front and back primaries separately to reach both secondary windows.
            // Fixed modes in duplex are set once on BothPrimary, and simplex or flatbed sets only
            // the front.
            if (scan_duplex)
            {
                if (use_auto_colour)
                {
                    SetPageSideTags(current_scan_profile, WindowSides.FrontPrimary, scan_colour_type, use_auto_colour);
                    SetPageSideTags(current_scan_profile, WindowSides.BackPrimary, scan_colour_type, use_auto_colour);
                }
                else
                {
                    SetPageSideTags(current_scan_profile, WindowSides.BothPrimary, scan_colour_type, use_auto_colour);
                }
            }
            else
            {
                SetPageSideTags(current_scan_profile, WindowSides.FrontPrimary, scan_colour_type, use_auto_colour);
            }
        }
        catch (Exception ex)
        {
            Logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Applies vendor-specific settings according to the override flags loaded at scanner
    /// selection. Each flag is checked on its own, so several blocks run if several flags are set.
    /// The first exception ends the method and is logged.
    /// </summary>
    public void SetAdvancedTags(ScanProfileConfiguration scan_profile)
    {
        try
        {
            if (Overrides.IsCanonDrSeries)
            {
                Window.SetCanonDoubleFeedDetection(scan_profile);
            }

            if (Overrides.IsFujitsuFiSeries)
            {
                Window.SetFujitsuDoubleFeedDetection(scan_profile);
            }

            if (Overrides.IsVelnetoISeries)
            {
                Window.SetVelnetoDoubleFeedDetection(scan_profile);
                Window.SetVelnetoTransportTimeout(scan_profile.UseScannerTransportTimeout, scan_profile.ScannerTransportTimeoutSeconds);
                Window.SetVelnetoHolePunchRemoval(scan_profile.PunchHoleRemovalMode);
                Window.SetVelnetoBackgroundSmoothing(scan_profile.VelnetoBkgdSmoothingMode, scan_profile.VelnetoBkgdSmoothingAggressiveness);
            }
        }
        catch (Exception ex)
        {
            Logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Selects primary_window and writes one side's tags. Fixed modes get one set of window tags
    /// plus compression. The auto modes put the colour or grayscale settings on the primary window
    /// and bitonal settings on its secondary, and do not call SetCompression.
    /// </summary>
    private void SetPageSideTags(ScanProfileConfiguration current_scan_profile, WindowSides primary_window, ScanColourModes scan_colour_type, bool use_auto_colour)
    {
        try
        {
            SetScannerWindow(primary_window);
            // Auto colour is set on the primary window before the colour-specific tags, in both
            // the fixed and the auto cases.
            Window.SetAutoColour(use_auto_colour, current_scan_profile);
            switch (scan_colour_type)
            {
                case ScanColourModes.BlackWhiteFrontBlackWhiteBack:
                case ScanColourModes.GrayscaleFrontGrayscaleBackBlackWhite:
                case ScanColourModes.ColourFrontColourBackBlackWhite:
                    SetWindowTags(current_scan_profile, scan_colour_type);
                    SetCompression(current_scan_profile, scan_colour_type);
                    break;
                case ScanColourModes.AutoColourFrontColourBackBlackWhite:
                    SetWindowTags(current_scan_profile, ScanColourModes.ColourFrontColourBackBlackWhite);
                    SetScannerWindow(GetSecondaryWindowID(primary_window));
                    SetWindowTags(current_scan_profile, ScanColourModes.BlackWhiteFrontBlackWhiteBack);
                    break;
                case ScanColourModes.AutoColourFrontGrayscaleBackBlackWhite:
                    SetWindowTags(current_scan_profile, ScanColourModes.GrayscaleFrontGrayscaleBackBlackWhite);
                    SetScannerWindow(GetSecondaryWindowID(primary_window));
                    SetWindowTags(current_scan_profile, ScanColourModes.BlackWhiteFrontBlackWhiteBack);
                    break;
            }
        }
        catch (Exception ex)
        {
            Logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Writes resolution, layout, deskew, pixel type, inversion, dropout and brightness/contrast to
    /// the currently selected window. The X and Y resolution are both taken from the profile
    /// Density.
    /// </summary>
    private void SetWindowTags(ScanProfileConfiguration current_scan_profile, ScanColourModes scan_colour_mode)
    {
        try
        {
            Window.SetResolution(current_scan_profile.Density, current_scan_profile.Density);
            Logger.LogDebug("Setting scanner page layout");
            Window.SetPageLayout(current_scan_profile);
            Window.SetAutoDeskew(current_scan_profile.UseScannerDeskew);
            var pixel_type = ColourTypes.Bitonal;
            // Bitonal for black and white, grayscale for either grayscale mode, and colour for
            // every other mode, including AutoColourFrontColourBackBlackWhite.
            switch (scan_colour_mode)
            {
                case ScanColourModes.BlackWhiteFrontBlackWhiteBack:
                    pixel_type = ColourTypes.Bitonal;
                    break;

                case ScanColourModes.GrayscaleFrontGrayscaleBackBlackWhite:
                case ScanColourModes.AutoColourFrontGrayscaleBackBlackWhite:
                    pixel_type = ColourTypes.Grayscale;
                    break;

                default:
                    pixel_type = ColourTypes.Colour;
                    break;
            }
            Window.SetPixelType(pixel_type);
            Window.SetInvertColours(current_scan_profile.UseScannerNegateImage);
            var dropout = DropoutColours.None;
            var valid_dropout = true;

            // The name is compared after lowering, so for example "Red" gives Red. Any other name
            // is logged, and the driver's dropout setting is left untouched.
            switch (current_scan_profile.Dropout.ToLowerInvariant())
            {
                case "(none)":
                    dropout = DropoutColours.None;
                    break;

                case "red":
                    dropout = DropoutColours.Red;
                    break;

                case "green":
                    dropout = DropoutColours.Green;
                    break;

                case "blue":
                    dropout = DropoutColours.Blue;
                    break;

                default:
                    Logger.LogWarning("ISIS colour droupout does not support colour '" + current_scan_profile.Dropout + "'");
                    valid_dropout = false;
                    break;
            }
            if (valid_dropout)
            {
                Window.SetColourDropout(dropout);
            }

            // apply halftones settings
            if (Overrides.IsVelnetoISeries && pixel_type == ColourTypes.Bitonal && !current_scan_profile.HalfTones.Equals("(None)", StringComparison.CurrentCultureIgnoreCase))
            {
                Logger.LogInformation("Applying halftones setting to the selected Velneto Alaris Scanner");
                if (current_scan_profile.HalfTones.Equals("Fixed Thresholding", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Fixed thresholding uses the profile brightness, with contrast forced to 0
                    // and adaptive thresholding off.
                    Window.SetAdaptiveThreshold(false);
                    Window.SetBrightness(current_scan_profile.Brightness);
                    Window.SetContrast(0);
                }
                else if (current_scan_profile.HalfTones.Equals("Adaptive Thresholding (ATP)", StringComparison.CurrentCultureIgnoreCase))
                {
                    Window.SetAdaptiveThreshold(true);
                    Window.SetBrightness(current_scan_profile.Brightness);
                    Window.SetContrast(current_scan_profile.Contrast);
                }
                else if (current_scan_profile.HalfTones.Equals("iThresholding", StringComparison.CurrentCultureIgnoreCase))
                {
                    Window.SetAdaptiveThreshold(false);
                    Window.SetBrightness(current_scan_profile.Brightness);
                    Window.SetContrast(current_scan_profile.Contrast);
                }
            }
            else if (Overrides.UsesColourBrightnessAndContrast && pixel_type != ColourTypes.Bitonal)
            {
                if (_settings.IsSupported(TAG_BRIGHTNESSMODE))
                {
                    _settings.SetLong(TAG_BRIGHTNESSMODE, nameof(TAG_BRIGHTNESSMODE), 1);
                }
                _settings.SetRangeLong(TagIds.TAG_COLORBRIGHTNESS, nameof(TagIds.TAG_COLORBRIGHTNESS), current_scan_profile.Brightness, 1, 255, -50, 50);
                _settings.SetRangeLong(TagIds.TAG_COLORCONTRAST, nameof(TagIds.TAG_COLORCONTRAST), current_scan_profile.Contrast, 1, 255, -50, 50);
            }
            else
            {
                // Every remaining case, including bitonal scans on scanners without the halftone
                // override, uses the generic brightness and contrast.
                Window.SetBrightness(current_scan_profile.Brightness);
                Window.SetContrast(current_scan_profile.Contrast);
            }
        }
        catch (Exception ex)
        {
            Logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Chooses the driver compression for the fixed colour modes. With JPEG transfer and a
    /// non-bitonal mode, JPEG with the profile quality factor is used when listed, otherwise no
    /// compression. Without JPEG transfer, or for black and white, no compression is chosen when
    /// listed. UseCompression follows the outcome.
    /// </summary>
    private void SetCompression(ScanProfileConfiguration current_scan_profile, ScanColourModes scan_colour_type)
    {
        try
        {
            if (Settings.IsSupported(TagIds.TAG_COMPRESSION))
            {
                // Set true before the list is examined; the branches that choose no compression
                // turn it back off, and when neither value is listed it stays true.
                UseCompression = true;

                // A null list is treated as empty, so the logging still works and the ListContains
                // checks decide the branch.
                var supported_compression_types = Settings.GetLongList(TagIds.TAG_COMPRESSION) ?? [];
                Logger.LogInformation("Supported compression types: " + string.Join(",", supported_compression_types.Select(i => ((CompressionTypes)i).ToString())));

                if (current_scan_profile.EnableJpegTransferScanMode && scan_colour_type != ScanColourModes.BlackWhiteFrontBlackWhiteBack)
                {
                    Logger.LogInformation("Setting Compression to JPEG");
                    // JPEG must appear in the driver's supported list. The quality factor is taken
                    // straight from the profile, and the speed tag is set only for scanners with
                    // this override flag that report supporting it.
                    if (Settings.ListContains(TagIds.TAG_COMPRESSION, (int)CompressionTypes.TAGV_COMPRESSION_JPEG))
                    {
                        Settings.SetLong(TagIds.TAG_COMPRESSION, nameof(TagIds.TAG_COMPRESSION), (int)CompressionTypes.TAGV_COMPRESSION_JPEG);
                        Settings.SetLong(TagIds.TAG_JPEGQFACTOR, nameof(TagIds.TAG_JPEGQFACTOR), current_scan_profile.ScannerJpegQualityFactor);

                        UseCompression = true;
                        if (Overrides.IsCanonDrSeries && Settings.IsSupported(CANON_SPEED_TAG))
                        {
                            // https://www.drarivan.com/support/products/canon-imageformula-dr-series/knowledge-base/how-do-i-improve-canon-drg-scanner-scan-performance/
                            Settings.SetLong(CANON_SPEED_TAG, nameof(CANON_SPEED_TAG), CANON_COLOR_FAVOR_SPEED);
                        }
                    }
                    else if (Settings.ListContains(TagIds.TAG_COMPRESSION, (int)CompressionTypes.TAGV_COMPRESSION_NONE))
                    {
                        // JPEG is not supported (i.e. colour/grey scans are not possible), so disable compression
                        Logger.LogInformation("Value not supported, setting compression to None");
                        Settings.SetLong(TagIds.TAG_COMPRESSION, nameof(TagIds.TAG_COMPRESSION), (int)CompressionTypes.TAGV_COMPRESSION_NONE);
                        UseCompression = false;
                    }
                    else
                    {
                        Logger.LogWarning("Unable to disable compression");
                    }
                }
                else if (Settings.ListContains(TagIds.TAG_COMPRESSION, (int)CompressionTypes.TAGV_COMPRESSION_NONE))
                {
                    // JPEG is not used so disabling compression, particularly for B/W scans
                    Logger.LogInformation("Setting Compression to None");
                    Settings.SetLong(TagIds.TAG_COMPRESSION, nameof(TagIds.TAG_COMPRESSION), (int)CompressionTypes.TAGV_COMPRESSION_NONE);
                    UseCompression = false;
                }
                else
                {
                    Logger.LogWarning("Unable to disable compression");
                }
            }
            else
            {
                Logger.LogInformation("ISIS driver does not appear to support " + nameof(TagIds.TAG_COMPRESSION));
                UseCompression = false;
            }
        }
        catch (Exception ex)
        {
            Logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Applies raw tag overrides written as "id=value", only when the profile enables custom
    /// settings. Each entry is parsed and written on its own, so a bad entry is logged and skipped
    /// while the others still apply. Entries without '=' and tag types other than long, string or
    /// rational are ignored.
    /// </summary>
    public void SetCustomTags(ScanProfileConfiguration current_scan_profile)
    {
        try
        {
            // Apply any custom settings
            if (current_scan_profile.UseCustomScannerSettings)
            {
                if (current_scan_profile.IsisCustomTags?.Count > 0)
                {
                    foreach (var custom_setting in current_scan_profile.IsisCustomTags)
                    {
                        try
                        {
                            // expecting "tag_id=value" format
                            var setting_parts = custom_setting?.Split('=') ?? [string.Empty];
                            if (setting_parts.Length > 1)
                            {
                                var tag_id = int.Parse(setting_parts[0]);
                                var tag_value = setting_parts[1];
                                var original_tag_value = setting_parts[1];
                                // The driver-reported data type decides the conversion. For
                                // example, "123=45" writes the integer 45 to a long tag and the
                                // text "45" to a string tag.
                                var data_type = Settings.GetDataType(tag_id);
                                switch (data_type)
                                {
                                    case DataTypes.RangeLong:
                                    case DataTypes.ListLong:
                                    case DataTypes.Long:
                                        _settings.SetLong(tag_id, tag_id.ToString(), int.Parse(tag_value));
                                        break;

                                    case DataTypes.ListString:
                                    case DataTypes.String:
                                        _settings.SetString(tag_id, tag_id.ToString(), tag_value);
                                        break;

                                    case DataTypes.Rational:
                                    case DataTypes.ListRational:
                                    case DataTypes.RangeRational:
                                        // eg set TAG_BALANCE=1/3 to 0.33333 or 2 to 2/1
                                        var rational_parts = original_tag_value.Split('/').Select(item => int.Parse(item.Trim())).ToList();
                                        if (rational_parts.Count() == 1)
                                        {
                                            rational_parts.Add(1);  // defaults to denominator = 1
                                        }
                                        _settings.SetRational(tag_id, rational_parts[0], rational_parts[1]);
                                        break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError("{ex}", ex);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Edits the ISIS settings file named by the profile, after placeholder substitution in its
    /// path, using entries of the form "[section]key=value". A file ending in .ssf is converted to
    /// an ANSI temporary .ini, edited there, converted back onto the original path, and the
    /// temporary file is deleted; other paths are edited in place.
    /// </summary>
    public void SetSettingsViaIniFile(ScanProfileConfiguration current_scan_profile, IScanContext scan_context)
    {
        try
        {
            string isis_ini_path = scan_context.ReplacePlaceholders(current_scan_profile.IsisIniPath!);
            string filename = string.Empty;
            if (isis_ini_path.FileHasExtension("ssf"))
            {
                filename = scan_context.GenerateTempFilePath("ini");
                IniFile.ConvertFromUnicodeToAnsi(isis_ini_path, filename, Logger);
            }
            else
            {
                filename = isis_ini_path;
            }

            IniFile inifile = new IniFile(filename, Logger);
            foreach (var setting in current_scan_profile.IsisIniSettings ?? [])
            {
                try
                {
                    // parse section name, then "key = value" after
                    var setting_match = Regex.Match(setting, @"\[(?<section>[^\]]+)\](?<key>[^=]+)=(?<value>.*)$", RegexOptions.IgnoreCase);
                    if (setting_match.Success)
                    {
                        var section = setting_match.Groups["section"].Value;
                        var key = setting_match.Groups["key"].Value;
                        // Values go through the same placeholder replacement as the path before
                        // they are written.
                        var value = scan_context.ReplacePlaceholders(setting_match.Groups["value"].Value ?? string.Empty);
                        inifile.SetProperty(section, key, value);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError("{ex}", ex);
                }
            }
            // Runs once, after every entry has been written, and converts the edited ANSI copy
            // back over the original .ssf.
            if (isis_ini_path.FileHasExtension("ssf"))
            {
                IniFile.ConvertFromAnsiToUnicode(filename, isis_ini_path, Logger);
                new LoggedSafeFileDeleter(Logger).Delete(filename);
            }
        }
        catch (Exception ex)
        {
            Logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Fills scanner_details from fixed assumptions plus two driver queries: feeder presence comes
    /// from TAG_SCANTYPE support, and duplex from that tag's value list. Paper sizes and
    /// resolutions are only logged. If a query throws, the method returns false with a partly
    /// filled object.
    /// </summary>
    public bool ReadScannerCapabilities(ScanProfileConfiguration scan_profile, out ScannerDetails scanner_details)
    {
        scanner_details = new ScannerDetails();
        try
        {
            scanner_details.ScannerName = _isisXpress.Scanner.Name;
            scanner_details.IsOnline = true;
            scanner_details.SupportsHalftones = false;  // ISIS drivers dont support halftone detection
            scanner_details.SupportsAutoColour = true;
            scanner_details.SupportsAutoGrayscale = true;
            Logger.LogInformation("Retrieving supported paper sizes from scanner " + _isisXpress.Scanner.Name);
            var paper_sizes = Settings.GetStringList(TagIds.TAG_PAGESIZE);
            if (paper_sizes != null)
            {
                Logger.LogInformation(string.Join("; ", paper_sizes));
            }

            Logger.LogInformation("Retrieving supported resolutions from scanner " + _isisXpress.Scanner.Name);
            var resolutions = Settings.GetList(TagIds.TAG_XRESOLUTION);
            if (resolutions != null)
            {
                Logger.LogInformation(string.Join("; ", resolutions));
            }

            if (Settings.IsSupported(TagIds.TAG_SCANTYPE))
            {
                scanner_details.HasFeeder = true;
                scanner_details.SupportsDuplex = Settings.ListContains(TagIds.TAG_SCANTYPE, (int)ScanTypes.Duplex);
            }
            else
            {
                scanner_details.HasFeeder = false;
                scanner_details.SupportsDuplex = false;
            }

            // Bi-tonal scan settings
            scanner_details.BitonalDetails.IsSupported = true;
            scanner_details.BitonalDetails.SupportsBrightness = true;
            scanner_details.BitonalDetails.SupportsContrast = true;
            scanner_details.BitonalDetails.SupportsThreshold = false;   // ISIS drivers are not known to support this

            // Grayscale scan settings
            scanner_details.GrayscaleDetails.IsSupported = true;
            scanner_details.GrayscaleDetails.SupportsBrightness = true;
            scanner_details.GrayscaleDetails.SupportsContrast = true;
            scanner_details.GrayscaleDetails.SupportsThreshold = false;   // ISIS drivers are not known to support this

            // Colour scan settings
            scanner_details.ColourDetails.IsSupported = true;
            scanner_details.ColourDetails.SupportsBrightness = true;
            scanner_details.ColourDetails.SupportsContrast = true;
            scanner_details.ColourDetails.SupportsThreshold = false;   // ISIS drivers are not known to support this

            // Only scanners with this override flag report halftone support. The brightness and
            // contrast flags of the three named modes match how SetWindowTags uses them: fixed
            // thresholding takes brightness only, and the other two take both.
            if (Overrides.IsVelnetoISeries)
            {
                scanner_details.SupportsHalftones = true;
                scanner_details.Halftones.Add(new HalftoneDetails { HalftoneName = "Fixed Thresholding", SupportsBrightness = true, SupportsContrast = false, SupportsThreshold = false });
                scanner_details.Halftones.Add(new HalftoneDetails { HalftoneName = "Adaptive Thresholding (ATP)", SupportsBrightness = true, SupportsContrast = true, SupportsThreshold = false });
                scanner_details.Halftones.Add(new HalftoneDetails { HalftoneName = "iThresholding", SupportsBrightness = true, SupportsContrast = true, SupportsThreshold = false });
            }

            return true;
        }
        catch (Exception ex)
        {
            Logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Delegates to the tag settings object built at scanner selection.
    /// </summary>
    public CapabilityValues GetSupportedCapabilitiesAndValues()
    {
        return Settings.QuerySupported();
    }

    /// <summary>
    /// Runs one batch: INI edits, output mode, tags, then the scan. Custom tags are applied last,
    /// so they can overwrite anything the basic and advanced steps wrote. Returns ScannerError with
    /// no pages if a step throws outside its own handler.
    /// </summary>
    public ScanBatchResult StartScanning(string target_folder, ScanProfileConfiguration scan_profile, IScanContext scan_context, int pages_to_scan, IWin32Window? owner)
    {
        try
        {
            // Apply any custom settings
            if (scan_profile.UseCustomScannerSettings)
            {
                if ((scan_profile.IsisIniSettings?.Any() ?? false) && !string.IsNullOrEmpty(scan_profile.IsisIniPath))
                {
                    SetSettingsViaIniFile(scan_profile, scan_context);
                }
            }

            // When UseTwainSettings is false, the driver's own setup UI is shown during ScanBatch,
            // and the basic and advanced tags are not pushed.
            bool show_setup_form = !scan_profile.UseTwainSettings;
            ConfigureOutput(scan_profile, show_setup_form);
            // Apply tags individual unless we are setting to highest quality settings
            if (!show_setup_form)
            {
                SetBasicTags(scan_profile);
                SetAdvancedTags(scan_profile);
            }
            SetCustomTags(scan_profile);

            var (scanner_result, pages) = ScanBatch(scan_context, scan_profile, target_folder, show_setup_form, owner);
            return new ScanBatchResult(scanner_result, pages);
        }
        catch (Exception ex)
        {
            Logger.LogError("{ex}", ex);
            return new ScanBatchResult(ScannerResult.ScannerError, Array.Empty<ScannedPage>());
        }
    }

    /// <summary>
    /// Chooses how the SDK hands over each page: encoded files in memory for fast network transfer,
    /// or device-independent bitmaps otherwise. IsisXpress_Scanned checks SaveFileToMemory to pick
    /// its loading path, so this must run before the scan starts.
    /// </summary>
    private void ConfigureOutput(ScanProfileConfiguration scan_profile, bool show_setup_form)
    {
        if (UseFastNetworkTransfer(scan_profile))
        {
            // use memory streams to save scanned images locally, works only with ISIS Network Servers
            _isisXpress.Output.CreateFiles = true;
            _isisXpress.Output.CreateDib = false;
            _isisXpress.Output.SaveFileToMemory = true;
            _isisXpress.Output.MultiplePages = false;
            // TAG_COMPRESSION settings don't appear to be supported by network scanners, and not sure what they are directing for these networked, ISIS scanners. In any case from this point the user won't be able to change TAG_COMPRESSION via the scan UI.
            _isisXpress.Scanner.UseCompression = true;
            if (show_setup_form)
            {
                _isisXpress.Output.FileType = FileTypeInfo.OutputTiffTif;
            }
            else
            {
                // The file type follows the colour mode: uncompressed TIFF for black and white,
                // LZW for grayscale, JPEG-in-TIFF for colour, and the plain TIFF type for the auto
                // modes and whenever the setup form is shown.
                switch (scan_profile.UseColour)
                {
                    case ScanColourModes.BlackWhiteFrontBlackWhiteBack:
                        _isisXpress.Output.FileType = FileTypeInfo.OutputTiffNoCompression;
                        break;

                    case ScanColourModes.GrayscaleFrontGrayscaleBackBlackWhite:
                        _isisXpress.Output.FileType = FileTypeInfo.OutputTiffLzw;
                        break;

                    case ScanColourModes.ColourFrontColourBackBlackWhite:
                        _isisXpress.Output.FileType = FileTypeInfo.OutputTiffJpeg;
                        break;

                    default:
                        _isisXpress.Output.FileType = FileTypeInfo.OutputTiffTif;
                        break;
                }
            }
        }
        else
        {
            _isisXpress.Output.CreateDib = true;
            _isisXpress.Output.CreateFiles = false;
            _isisXpress.Output.SaveFileToMemory = false;
            _isisXpress.Output.MultiplePages = false;
            _isisXpress.Scanner.UseCompression = false; // avoid TAG_COMPRESSION settings when not using Network Scanners and not using file ouput mode, doesnt appear to be supported as it will cause the scan to fail
        }
    }

    /// <summary>
    /// Stores the profile, context and folder for the event handlers, configures the output,
    /// optionally shows the driver setup UI, then runs the batch, during which Scanned fills
    /// _pages. The pages collected are returned for every outcome, including cancel and error, and
    /// the context is cleared afterwards.
    /// </summary>
    public (ScannerResult, List<ScannedPage>) ScanBatch(IScanContext scan_context, ScanProfileConfiguration scan_profile, string target_folder, bool show_setup_form, IWin32Window? owner)
    {
        ScannerResult result = ScannerResult.Success;
        _pages = [];
        try
        {
            _scanContext = scan_context;
            _scanProfile = scan_profile;
            _targetFolder = target_folder;
            ConfigureOutput(scan_profile, show_setup_form);

            if (show_setup_form)
            {
                Logger.LogInformation("Showing scanner UI");
                // The owner handle, or 0 without an owner, parents the setup UI. XOR with All
                // removes Sheetfeeder from the offered options when All includes it.
                _isisXpress.Scanner.Setup(owner?.Handle.ToInt32() ?? 0, SetupOptions.All ^ SetupOptions.Sheetfeeder); // doesnt appear ADF setting gets changed, cant find corresponding TAG_SCANTYPE to adjust setting directly
            }

            // Processes pending window messages before the scan call.
            Application.DoEvents();
            Logger.LogInformation("Starting scan");
            _isisXpress.Scanner.ScanBatch();
            result = ScannerResult.Success;
        }
        catch (CancelException)
        {
            Logger.LogInformation("User cancelled");
            result = ScannerResult.UserCancelled;
        }
        catch (IsisXpressLibraryException ex)
        {
            Logger.LogError("{ex}", ex);
            result = ScannerResult.ScannerError;
        }
        catch (Exception ex)
        {
            Logger.LogError("{ex}", ex);
            result = ScannerResult.ScannerError;
        }
        finally
        {
            _scanContext = null;
        }
        return (result, this._pages);
    }

    /// <summary>
    /// Decides whether a batch continues after the feeder empties. Stopping is the default. Only an
    /// event for page 1 can continue: for ADF profiles after the user clicks OK, and for non-ADF
    /// profiles directly. If an exception is thrown, StopScan stays true.
    /// </summary>
    private void IsisXpress_FeederEmpty(object sender, FeederEmptyEventArgs e)
    {
        try
        {
            e.StopScan = true;
            // only handle on the first page scanned, else dont attempt to continue
            if (e.PageNumber == 1)
            {
                // Reads the profile that ScanBatch stored for this batch.
                if (_scanProfile!.UseADF)
                {
                    if (MessageBox.Show("Feeder Empty, insert paper then click OK\r\nor Cancel to end batch.", string.Empty, MessageBoxButtons.OKCancel, MessageBoxIcon.None) == DialogResult.Cancel)
                    {
                        e.StopScan = true;
                    }
                    else
                    {
                        Logger.LogInformation("Continue scanning selecting");
                        e.StopScan = false;
                    }
                }
                else
                {
                    Logger.LogInformation("Continue scanning selecting");
                    e.StopScan = false;
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Handles one delivered page: it adds the page to _pages, loads the image from memory or from
    /// a DIB according to the output mode, flips even pages when asked, fixes resolution units,
    /// saves the image to the page's location and notifies the context. The page is added before
    /// loading, so it stays in the batch result even when no image arrives or a later step throws.
    /// </summary>
    private void IsisXpress_Scanned(object sender, ScannedEventArgs e)
    {
        ScannedPage scanned_page = new ScannedPage(_targetFolder, e.PageNumber, "tif");
        this._pages.Add(scanned_page);

        IScannedImage? scanned_image = null;
        try
        {
            if (this._isisXpress.Output.SaveFileToMemory)
            {
                if (this._isisXpress.Output.FileDataInMemory != null)
                {
                    long size = this._isisXpress.Output.FileDataInMemory.Length;
                    Logger.LogDebug($"Loading page {e.PageNumber} from memory. Size = {PriraTor.Environment.ByteFormatter.FormatValue(size, PriraTor.Environment.ByteFormats.Decimal, "#,##0", string.Empty)}");
                    scanned_image = this._scanContext.ImageFactory.FromByteArray(this._isisXpress.Output.FileDataInMemory, 1);
                }
            }
            else
            {
                Logger.LogDebug($"Transferring page {e.PageNumber} hdib");
                scanned_image = this._scanContext.ImageFactory.FromHdib(this._isisXpress.Output.ToHdib());
            }

            if (scanned_image == null)
            {
                Logger.LogWarning("No scanned ISIS image provided");
                return;
            }

            // With DuplexFlipRearPage set, even page numbers are turned 180 degrees; for example,
            // pages 2 and 4 are flipped while 1 and 3 are not.
            if (this._scanContext!.DuplexFlipRearPage)
            {
                if ((e.PageNumber % 2) == 0)
                {
                    scanned_image.Rotate180();
                }
            }

            // The last resolution is passed by ref and stored back, so each page's fix can use and
            // update the value carried over from the previous page.
            var file_resolution = _scanContext.LastImageResolution;
            new ScanningUtil(Logger).FixScannedImageResUnits(scanned_image, false, ref file_resolution);
            _scanContext.LastImageResolution = file_resolution;

            scanned_image.Save(scanned_page.Info.Location);
            this._scanContext.PageScanned(scanned_page.Info);
        }
        catch (Exception ex)
        {
            Logger.LogError("{ex}", ex);
        }
        finally
        {
            // The image is disposed on every path, including the early return and after errors.
            scanned_image?.Dispose();
        }
    }

    /// <summary>
    /// Releases the SDK only once. _disposed is set in finally, so even a throwing SDK Dispose is
    /// not retried, and later calls return immediately. A full garbage collection follows.
    /// </summary>
    public void Dispose()
    {
        if (_disposed) { return; }
        try
        {
            if (_isisXpress != null)
            {
                _isisXpress.Dispose();
                _isisXpress = null;
            }
        }
        catch (Exception ex)
        {
            Logger.LogError("{ex}", ex);
        }
        finally
        {
            _disposed = true;
            GC.Collect();
        }
    }

    #region Logging

    /// <summary>
    /// Supplied by the constructor; every method uses it, and it is passed on to helpers such as
    /// IniFile, IsisTagSettings and ScanningUtil.
    /// </summary>
    private readonly ILogger Logger;

    #endregion Logging
}
