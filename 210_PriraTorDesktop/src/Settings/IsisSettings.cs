/*
 * Shows a scan profile's scanner options as rows of a property grid and writes them back. Load
 * adds a common category and two scanner-family categories. It creates each row from the profile
 * and then sets the row's Enabled and Expanded state through EnableAdvancedSetting and
 * ExpandAdvancedSetting, which read parent rows already in the grid. PropertyChanged reruns those
 * two helpers when a parent row changes, so dependent rows follow the user's choices. Save parses
 * every row back into the profile, and the _isLoading flag makes PropertyChanged ignore
 * notifications while Load is filling the grid.
 */
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Scanning;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;
using PropertyGrid = PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid;

namespace PriraTor.Desktop.Settings;

/// <summary>
/// Keeps only the logger and the loading flag between calls; all option state lives in the grid
/// rows and in the profile object passed to each method.
/// </summary>
internal class IsisSettings : ISettingsHandler<ScanProfileConfiguration> {
    /// <summary>
    /// These ids are the keys that rows are added and looked up by. The same id must appear in
    /// Load, Save, PropertyChanged and both helper switches, or a lookup will not reach its row.
    /// </summary>
    const string CATEGORY_ID_COMMON = "AllScanners";
    const string CATEGORY_ID_FUJITSU = "FujitsuScanners";
    const string CATEGORY_ID_VELNETO = "VelnetoScanners";

    const string PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE = "DoubleFeedDetectionType";
    const string PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH = "DoubleFeedDetectionLength";
    const string PROPERTY_ID_NEGATE = "Negate";
    const string PROPERTY_ID_DESKEW = "Deskew";
    const string PROPERTY_ID_CONNECTION_NAME = "ConnectionName";

    const string PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT = "AutoColourContent";
    const string PROPERTY_ID_VELNETO_AUTO_COLOUR_AMOUNT = "AutoColourAmount";
    const string PROPERTY_ID_VELNETO_AUTO_COLOUR_THRESHOLD = "AutoColourThreshold";
    const string PROPERTY_ID_VELNETO_ULTRASONIC_SENSITIVITY = "UltrasonicSensitivity";
    const string PROPERTY_ID_PUNCH_HOLE_REMOVAL = "PunchHoleRemoval";
    const string PROPERTY_ID_USE_ROLLER_TIMEOUT = "UseRollerTimeout";
    const string PROPERTY_ID_ROLLER_TIMEOUT_SECONDS = "RollerTimeoutSeconds";
    const string PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE = "BackgroundAdjustMode";
    const string PROPERTY_ID_VELNETO_BKGD_ADJUST_AGGRESSIVENESS = "BackgroundAdjustAggressiveness";

    const string PROPERTY_ID_USE_IMPRINTER = "UseImprinter";
    const string PROPERTY_ID_IMPRINTER_VERTICAL_OFFSET = "ImprinterVerticalOffset";
    const string PROPERTY_ID_IMPRINTER_STRING = "ImprinterString";

    /// <summary>
    /// Handed to the scanner name resolver and used to record any exception caught by Load or Save.
    /// </summary>
    readonly ILogger _logger;
    /// <summary>
    /// True only while Load runs; PropertyChanged returns at once while it is set.
    /// </summary>
    bool _isLoading;

    public IsisSettings(ILogger logger) {
        _logger = logger;
    }

    /// <summary>
    /// Fills the grid from the profile and returns true, or logs the exception and returns false,
    /// leaving whatever rows were added before the throw. Each row's Enabled and Expanded state is
    /// set right after the row is added, so a child's rule can only read parents added earlier
    /// here; keep parents above their children when reordering.
    /// </summary>
    public bool Load(PropertyGrid property_grid, string category_id, ScanProfileConfiguration scan_profile_settings) {
        var result = true;

        // Set before any row exists, so change notifications raised while rows are added cannot
        // reach PropertyChanged cases that read rows not yet created.
        _isLoading = true;

        try {
            // Used only to decide whether the two scanner-family categories are enabled, from the
            // profile's driver type and selected scanner.
            var driver_name_resolver = new ScannerNameResolver(scan_profile_settings.ScannerDriverType,
                _logger);

            property_grid.AddCategory(CATEGORY_ID_COMMON,
                string.Empty,
                "All Scanners");

            // The current and default values are display names converted from the enum; Save turns
            // the chosen name back into the enum with ToEnum.
            property_grid.AddLookupProperty(PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE,
                CATEGORY_ID_COMMON,
                "Select the double feed detection type to use, the default is None (Note: not supported on all scanners).",
                DoubleFeedDetectionTypeNames.FromEnum(scan_profile_settings.DoubleFeedDetectionType),
                DoubleFeedDetectionTypeNames.All,
                DoubleFeedDetectionTypeNames.FromEnum(DoubleFeedDetectionTypes.None),
                true,
                "Double Feed Detection Type");

            property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE].Enabled =
                EnableAdvancedSetting(property_grid, PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE, scan_profile_settings);

            property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE].Expanded =
                ExpandAdvancedSetting(property_grid, PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE);

            // Passing the type row's id in place of a category nests this row under the double
            // feed type row. The value is formatted with two decimals in the current culture (11.5
            // becomes "11.50"), and double.Parse in Save reads it back in that same culture.
            property_grid.AddTextProperty(PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH,
                PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE,
                "Specify the minimum length in inches for detecting double feed documents (Note: not supported on all scanners).",
                $"{scan_profile_settings.DoubleFeedDetectionLength:0.00}",
                "11.69",
                Core.Common.TextBoxValidations.Numeric,
                "Length");

            // Set only after the row exists, because the rule reads the type row's current value.
            property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH].Enabled =
                EnableAdvancedSetting(property_grid, PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH, scan_profile_settings);

            property_grid.AddCheckBoxProperty(PROPERTY_ID_DESKEW,
                CATEGORY_ID_COMMON,
                "Check to enable scanner deskew (if supported by your scanner). Warning - this setting may break the Auto Paper Sizing feature on Fujitsu scanners..",
                scan_profile_settings.UseScannerDeskew,
                false,
                "Y",
                "N",
                "Scanner Deskew");

            property_grid[PROPERTY_ID_DESKEW].Enabled =
                EnableAdvancedSetting(property_grid, PROPERTY_ID_DESKEW, scan_profile_settings);

            property_grid.AddCheckBoxProperty(PROPERTY_ID_NEGATE,
                CATEGORY_ID_COMMON,
                "Check to enable the inbuilt scanner negate image feature.",
                scan_profile_settings.UseScannerNegateImage,
                false,
                "Y",
                "N",
                "Scanner Negate Image");

            property_grid[PROPERTY_ID_NEGATE].Enabled =
                EnableAdvancedSetting(property_grid, PROPERTY_ID_NEGATE, scan_profile_settings);

            property_grid.AddLookupProperty(PROPERTY_ID_PUNCH_HOLE_REMOVAL,
                CATEGORY_ID_COMMON,
                "Select the punch hole removal mode to enable on the scanner, or leave as Disabled.",
                PunchHoleRemovalModeNames.FromEnum(scan_profile_settings.PunchHoleRemovalMode),
                PunchHoleRemovalModeNames.All,
                PunchHoleRemovalModeNames.FromEnum(PunchHoleRemovalModes.None),
                true,
                "Punch Hole Removal");

            property_grid[PROPERTY_ID_PUNCH_HOLE_REMOVAL].Enabled =
                EnableAdvancedSetting(property_grid, PROPERTY_ID_PUNCH_HOLE_REMOVAL, scan_profile_settings);

            property_grid.AddCheckBoxProperty(PROPERTY_ID_USE_IMPRINTER,
                CATEGORY_ID_COMMON,
                "Check to enable the scanner imprinter/endorser",
                scan_profile_settings.UseImprinter,
                false,
                "Y",
                "N",
                "Use Imprinter");

            property_grid[PROPERTY_ID_USE_IMPRINTER].Enabled =
                EnableAdvancedSetting(property_grid, PROPERTY_ID_USE_IMPRINTER, scan_profile_settings);

            property_grid[PROPERTY_ID_USE_IMPRINTER].Expanded =
                ExpandAdvancedSetting(property_grid, PROPERTY_ID_USE_IMPRINTER);

            // The checkbox is hidden but still created, loaded and saved, and its Checked state
            // still decides whether the text and offset rows under it are enabled.
            property_grid[PROPERTY_ID_USE_IMPRINTER].Visible = false;

            property_grid.AddTextProperty(PROPERTY_ID_IMPRINTER_STRING,
                PROPERTY_ID_USE_IMPRINTER,
                "Specify the imprinter/endorser text to print on pages.",
                scan_profile_settings.ImprinterString,
                string.Empty,
                Core.Common.TextBoxValidations.None,
                "Text");

            property_grid[PROPERTY_ID_IMPRINTER_STRING].Enabled =
                EnableAdvancedSetting(property_grid, PROPERTY_ID_IMPRINTER_STRING, scan_profile_settings);

            // Shown with two decimals. If the text cannot be parsed, Save falls back to 0, whereas
            // a bad double feed length makes the whole save fail.
            property_grid.AddTextProperty(PROPERTY_ID_IMPRINTER_VERTICAL_OFFSET,
                PROPERTY_ID_USE_IMPRINTER,
                "Specify the imprinter/endorser vertical offset in inches.",
                $"{scan_profile_settings.ImprinterVerticalOffset:0.00}",
                string.Empty,
                Core.Common.TextBoxValidations.Numeric,
                "Vertical Offset");

            property_grid[PROPERTY_ID_IMPRINTER_VERTICAL_OFFSET].Enabled =
                EnableAdvancedSetting(property_grid, PROPERTY_ID_IMPRINTER_VERTICAL_OFFSET, scan_profile_settings);

            // For display only: the row is disabled just below, and Save never writes
            // IsisConnectionName back.
            property_grid.AddTextProperty(PROPERTY_ID_CONNECTION_NAME,
                CATEGORY_ID_COMMON,
                "The name of the connection that will be used for the selected scanner (ie. Network - 127.0.0.1:57262\\Share). [Read-only]",
                scan_profile_settings.IsisConnectionName,
                string.Empty,
                Core.Common.TextBoxValidations.None,
                "Connection Name");

            property_grid[PROPERTY_ID_CONNECTION_NAME].Enabled = false;

            property_grid.AddCategory(CATEGORY_ID_FUJITSU,
                string.Empty,
                "Fujitsu Scanners");

            // Enabled only when IsFujitsuFiSeries is true for the profile's scanner. No
            // PropertyChanged case updates it, so it reflects the scanner as it was at Load time.
            property_grid[CATEGORY_ID_FUJITSU].Enabled =
                driver_name_resolver.IsFujitsuFiSeries(scan_profile_settings.Scanner);

            property_grid.AddCategory(CATEGORY_ID_VELNETO,
                string.Empty,
                "Velneto Alaris Scanners");

            // Like the category above, this is decided once at Load, here by IsVelnetoIorSSeries.
            property_grid[CATEGORY_ID_VELNETO].Enabled =
                driver_name_resolver.IsVelnetoIorSSeries(scan_profile_settings.Scanner);

            // Velneto properties have their own enable rules as well, so they can be disabled even
            // when the category is enabled.
            property_grid.AddLookupProperty(PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT,
                CATEGORY_ID_VELNETO,
                "Select the sensitivity for auto colour detection, default is Medium.",
                Velneto.AutoColourSensitivityToName(scan_profile_settings.VelnetoAutoColourContent),
                Velneto.GetAutoColourSensitivityOptions(),
                Velneto.AutoColourSensitivityToName(VelnetoAutoColourSensitivities.Medium),
                true,
                "Auto Colour Sensitivity");

            // Decided from the profile's saved colour mode rather than from any grid row: only
            // Color and Color_DeSpeck enable it, and no PropertyChanged case recomputes it.
            property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT].Enabled =
                EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT, scan_profile_settings);

            property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT].Expanded =
                ExpandAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT);

            // Amount and threshold sit under the auto colour row and are enabled only while that
            // row shows the Custom name. Their defaults, 1 and 50, match the fallbacks Save uses
            // when the text is not an integer.
            property_grid.AddTextProperty(PROPERTY_ID_VELNETO_AUTO_COLOUR_AMOUNT,
                PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT,
                "Specify the auto colour amount, should be between 1 to 200.",
                scan_profile_settings.VelnetoAutoColourAmount.ToString(),
                "1",
                Core.Common.TextBoxValidations.Integer,
                "Amount");

            property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_AMOUNT].Enabled =
                EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_AUTO_COLOUR_AMOUNT, scan_profile_settings);

            property_grid.AddTextProperty(PROPERTY_ID_VELNETO_AUTO_COLOUR_THRESHOLD,
                PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT,
                "Specify the auto colour threshold, should be between 0 to 100.",
                scan_profile_settings.VelnetoAutoColourThreshold.ToString(),
                "50",
                Core.Common.TextBoxValidations.Integer,
                "Threshold");

            property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_THRESHOLD].Enabled =
                EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_AUTO_COLOUR_THRESHOLD, scan_profile_settings);

            // Although it sits in the scanner-family category, its Enabled state comes from the
            // Ultrasonic flag of the common double feed type row, so that row must be added
            // earlier.
            property_grid.AddLookupProperty(PROPERTY_ID_VELNETO_ULTRASONIC_SENSITIVITY,
                CATEGORY_ID_VELNETO,
                "Select the sensitivity for ultrasonic multifeed detection, default is Medium.",
                DoubleFeedDetectionSensitivtyNames.FromEnum(scan_profile_settings.DoubleFeedDetectionSensitivity),
                DoubleFeedDetectionSensitivtyNames.All,
                DoubleFeedDetectionSensitivtyNames.FromEnum(DoubleFeedDetectionSensitivities.Medium),
                true,
                "Ultrasonic Sensitivity");

            property_grid[PROPERTY_ID_VELNETO_ULTRASONIC_SENSITIVITY].Enabled =
                EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_ULTRASONIC_SENSITIVITY, scan_profile_settings);

            property_grid.AddCheckBoxProperty(PROPERTY_ID_USE_ROLLER_TIMEOUT,
                CATEGORY_ID_VELNETO,
                "Set the time (in seconds) to leave the rollers running after acquiring the last page.",
                scan_profile_settings.UseScannerTransportTimeout,
                false,
                "Y",
                "N",
                "Use Roller Timeout");

            property_grid[PROPERTY_ID_USE_ROLLER_TIMEOUT].Enabled =
                EnableAdvancedSetting(property_grid, PROPERTY_ID_USE_ROLLER_TIMEOUT, scan_profile_settings);

            property_grid[PROPERTY_ID_USE_ROLLER_TIMEOUT].Expanded =
                ExpandAdvancedSetting(property_grid, PROPERTY_ID_USE_ROLLER_TIMEOUT);

            // The default of 0 matches Save's fallback; the row is enabled only while Use Roller
            // Timeout is checked.
            property_grid.AddTextProperty(PROPERTY_ID_ROLLER_TIMEOUT_SECONDS,
                PROPERTY_ID_USE_ROLLER_TIMEOUT,
                "Set the time (in seconds) to leave the rollers running after acquiring the last page.",
                scan_profile_settings.ScannerTransportTimeoutSeconds.ToString(),
                "0",
                Core.Common.TextBoxValidations.Integer,
                "Roller Timeout Seconds");

            property_grid[PROPERTY_ID_ROLLER_TIMEOUT_SECONDS].Enabled =
                EnableAdvancedSetting(property_grid, PROPERTY_ID_ROLLER_TIMEOUT_SECONDS, scan_profile_settings);

            property_grid.AddLookupProperty(PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE,
                CATEGORY_ID_VELNETO,
                "Select the background smoothing mode to use on grayscale/colour images, default is None.",
                Velneto.BackgroundSmoothingModeToName(scan_profile_settings.VelnetoBkgdSmoothingMode),
                Velneto.GetBackgroundSmoothingModeNames(),
                Velneto.BackgroundSmoothingModeToName(VelnetoBkgdSmoothingModes.None),
                true,
                "Background Smoothing");

            // Enabled for any colour mode except Mono; like the auto colour row, it reads the
            // saved profile and is not recomputed when rows change.
            property_grid[PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE].Enabled =
                EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE, scan_profile_settings);

            property_grid[PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE].Expanded =
                ExpandAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE);

            // SignedInteger validation admits the negative half of the -10 to 10 range, and Save
            // also passes the parsed value through Clamp with those bounds.
            property_grid.AddTextProperty(PROPERTY_ID_VELNETO_BKGD_ADJUST_AGGRESSIVENESS,
                PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE,
                "Specify the background smoothing aggressiveness, should be between -10 to 10, default is 0.",
                scan_profile_settings.VelnetoBkgdSmoothingAggressiveness.ToString(),
                "0",
                Core.Common.TextBoxValidations.SignedInteger,
                "Aggressiveness");

            property_grid[PROPERTY_ID_VELNETO_BKGD_ADJUST_AGGRESSIVENESS].Enabled =
                EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_BKGD_ADJUST_AGGRESSIVENESS, scan_profile_settings);
        }
        catch (Exception ex) {
            // Any exception while building rows, including one from a name conversion or the
            // resolver, is logged and turned into a false result instead of propagating.
            _logger.LogError("{ex}", ex);

            result = false;
        }

        // Cleared after the try/catch, so it is reset after a failure as well as after success,
        // and later edits reach PropertyChanged.
        _isLoading = false;

        return result;
    }

    /// <summary>
    /// Copies every row back into the same profile object, whether or not the row is enabled, so
    /// values in disabled rows are saved as well. Fields are assigned one at a time: if a step
    /// throws, fields above it keep their new values, fields below keep their old ones, and false
    /// is returned.
    /// </summary>
    public bool Save(PropertyGrid property_grid, string category_id, ScanProfileConfiguration scan_profile_settings) {
        var result = true;

        try {
            scan_profile_settings.DoubleFeedDetectionType =
                DoubleFeedDetectionTypeNames.ToEnum(property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE].Value);

            // double.Parse throws on empty or non-numeric text, which ends the save here through
            // the catch block.
            scan_profile_settings.DoubleFeedDetectionLength = double.Parse(property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH].Value);

            scan_profile_settings.UseScannerDeskew = property_grid[PROPERTY_ID_DESKEW].Checked;
            scan_profile_settings.UseScannerNegateImage = property_grid[PROPERTY_ID_NEGATE].Checked;

            scan_profile_settings.PunchHoleRemovalMode =
                PunchHoleRemovalModeNames.ToEnum(property_grid[PROPERTY_ID_PUNCH_HOLE_REMOVAL].Value);

            scan_profile_settings.UseImprinter = property_grid[PROPERTY_ID_USE_IMPRINTER].Checked;
            scan_profile_settings.ImprinterString = property_grid[PROPERTY_ID_IMPRINTER_STRING].Value;
            // TryParse stops a bad offset from failing the save: "abc" or "" becomes 0.
            scan_profile_settings.ImprinterVerticalOffset = double.TryParse(property_grid[PROPERTY_ID_IMPRINTER_VERTICAL_OFFSET].Value, out var value) ? value : 0;

            scan_profile_settings.VelnetoAutoColourContent = Velneto.AutoColourSensitivityFromName(
                property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT].Value);

            // The ToInt32 fallbacks (1, 50, 0, 0) equal the defaults Load gives these rows; change
            // them together.
            scan_profile_settings.VelnetoAutoColourAmount =
                ToInt32(property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_AMOUNT].Value, 1);

            scan_profile_settings.VelnetoAutoColourThreshold =
                ToInt32(property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_THRESHOLD].Value, 50);

            scan_profile_settings.DoubleFeedDetectionSensitivity =
                DoubleFeedDetectionSensitivtyNames.ToEnum(
                    property_grid[PROPERTY_ID_VELNETO_ULTRASONIC_SENSITIVITY].Value);

            scan_profile_settings.UseScannerTransportTimeout =
                property_grid[PROPERTY_ID_USE_ROLLER_TIMEOUT].Checked;

            scan_profile_settings.ScannerTransportTimeoutSeconds =
                ToInt32(property_grid[PROPERTY_ID_ROLLER_TIMEOUT_SECONDS].Value, 0);

            scan_profile_settings.VelnetoBkgdSmoothingMode =
                Velneto.BackgroundSmoothingModeFromName(
                    property_grid[PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE].Value);

            // Text that cannot be parsed becomes 0, and the result goes through Clamp with the
            // same -10 and 10 bounds the help text gives.
            scan_profile_settings.VelnetoBkgdSmoothingAggressiveness =
                ToInt32(property_grid[PROPERTY_ID_VELNETO_BKGD_ADJUST_AGGRESSIVENESS].Value, 0).Clamp(-10, 10);
        }
        catch (Exception ex) {
            _logger.LogError("{ex}", ex);

            result = false;
        }

        return result;
    }

    /// <summary>
    /// Uses int.TryParse in the current culture and returns default_value for empty, non-numeric or
    /// out-of-range text. For example, "12" gives 12, while "abc" or "99999999999" gives the
    /// default.
    /// </summary>
    int ToInt32(string value, int default_value) {
        return int.TryParse(value, out int result) ? result : default_value;
    }

    /// <summary>
    /// Reacts only to the five parent rows that control others. It re-evaluates the parent's
    /// Expanded state and its children's Enabled state with the same helpers Load uses, so a new
    /// dependent row needs a line both in Load and in the matching case here. For example, choosing
    /// Custom auto colour sensitivity expands that row and enables Amount and Threshold; choosing
    /// Medium again collapses it and disables both. Other ids change nothing.
    /// </summary>
    public void PropertyChanged(PropertyGrid property_grid, string property_id, ScanProfileConfiguration scan_profile_settings) {
        if (_isLoading) {
            return;
        }

        switch (property_id) {
            case PROPERTY_ID_USE_ROLLER_TIMEOUT:
                property_grid[PROPERTY_ID_USE_ROLLER_TIMEOUT].Expanded =
                    ExpandAdvancedSetting(property_grid, PROPERTY_ID_USE_ROLLER_TIMEOUT);

                property_grid[PROPERTY_ID_ROLLER_TIMEOUT_SECONDS].Enabled =
                    EnableAdvancedSetting(property_grid, PROPERTY_ID_ROLLER_TIMEOUT_SECONDS, scan_profile_settings);
                break;

            case PROPERTY_ID_USE_IMPRINTER:
                property_grid[PROPERTY_ID_USE_IMPRINTER].Expanded =
                    ExpandAdvancedSetting(property_grid, PROPERTY_ID_USE_IMPRINTER);

                property_grid[PROPERTY_ID_IMPRINTER_STRING].Enabled =
                    EnableAdvancedSetting(property_grid, PROPERTY_ID_IMPRINTER_STRING, scan_profile_settings);

                property_grid[PROPERTY_ID_IMPRINTER_VERTICAL_OFFSET].Enabled =
                    EnableAdvancedSetting(property_grid, PROPERTY_ID_IMPRINTER_VERTICAL_OFFSET, scan_profile_settings);
                break;

            case PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT:
                property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT].Expanded =
                    ExpandAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT);

                property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_AMOUNT].Enabled =
                    EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_AUTO_COLOUR_AMOUNT, scan_profile_settings);

                property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_THRESHOLD].Enabled =
                    EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_AUTO_COLOUR_THRESHOLD, scan_profile_settings);
                break;

            case PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE:
                property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE].Expanded =
                    ExpandAdvancedSetting(property_grid, PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE);

                property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH].Enabled =
                    EnableAdvancedSetting(property_grid, PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH, scan_profile_settings);

                // Ultrasonic sensitivity hangs off the double feed type as well, even though it
                // sits in the Velneto category.
                property_grid[PROPERTY_ID_VELNETO_ULTRASONIC_SENSITIVITY].Enabled =
                    EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_ULTRASONIC_SENSITIVITY, scan_profile_settings);
                break;

            case PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE:
                property_grid[PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE].Expanded =
                    ExpandAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE);

                property_grid[PROPERTY_ID_VELNETO_BKGD_ADJUST_AGGRESSIVENESS].Enabled =
                    EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_BKGD_ADJUST_AGGRESSIVENESS, scan_profile_settings);
                break;
        }
    }

    /// <summary>
    /// Decides whether a row is editable from the current values of its parent rows in the grid or,
    /// for the two colour-dependent rows, from the profile's colour mode. Ids without a case return
    /// true, so rows such as Deskew, Negate and Punch Hole Removal are always enabled.
    /// </summary>
    bool EnableAdvancedSetting(PropertyGrid property_grid, string property_id, ScanProfileConfiguration scan_profile_settings) {
        var result = true;

        switch (property_id) {
            case PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH:
                // The name is parsed to the enum and tested with HasFlag, so any type whose bits
                // include Length enables the length row, not only the Length choice itself.
                result = DoubleFeedDetectionTypeNames.ToEnum(
                    property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE].Value)
                    .HasFlag(DoubleFeedDetectionTypes.Length);
                break;

            case PROPERTY_ID_IMPRINTER_STRING:
                result = property_grid[PROPERTY_ID_USE_IMPRINTER].Checked;
                break;

            case PROPERTY_ID_IMPRINTER_VERTICAL_OFFSET:
                result = property_grid[PROPERTY_ID_USE_IMPRINTER].Checked;
                break;

            case PROPERTY_ID_ROLLER_TIMEOUT_SECONDS:
                result = property_grid[PROPERTY_ID_USE_ROLLER_TIMEOUT].Checked;
                break;

            case PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT:
                // Mono and every mode other than these two disable auto colour detection.
                result = scan_profile_settings.UseColour == ScanColourModes.Color ||
                    scan_profile_settings.UseColour == ScanColourModes.Color_DeSpeck;
                break;

            case PROPERTY_ID_VELNETO_AUTO_COLOUR_AMOUNT:
                // Compares display strings, so the row's value must equal the Custom name exactly
                // as AutoColourSensitivityToName produces it.
                result = property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT].Value ==
                    Velneto.AutoColourSensitivityToName(VelnetoAutoColourSensitivities.Custom);
                break;

            case PROPERTY_ID_VELNETO_AUTO_COLOUR_THRESHOLD:
                result = property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT].Value ==
                    Velneto.AutoColourSensitivityToName(VelnetoAutoColourSensitivities.Custom);
                break;

            case PROPERTY_ID_VELNETO_ULTRASONIC_SENSITIVITY:
                result = DoubleFeedDetectionTypeNames.ToEnum(property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE].Value)
                    .HasFlag(DoubleFeedDetectionTypes.Ultrasonic);
                break;

            case PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE:
                result = scan_profile_settings.UseColour != ScanColourModes.Mono;
                break;

            case PROPERTY_ID_VELNETO_BKGD_ADJUST_AGGRESSIVENESS:
                result = property_grid[PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE].Value ==
                    Velneto.BackgroundSmoothingModeToName(VelnetoBkgdSmoothingModes.Custom);
                break;
        }

        return result;
    }

    /// <summary>
    /// Decides whether a parent row is shown expanded, from that row's own current value only; ids
    /// without a case return true. Checkboxes expand when checked, the two lookups when set to
    /// Custom, and the double feed type when its name is Length or All.
    /// </summary>
    bool ExpandAdvancedSetting(PropertyGrid property_grid, string property_id) {
        var result = true;

        switch (property_id) {
            case PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE:
                // Uses name equality against Length and All, unlike the HasFlag test that enables
                // the length row under it.
                result = property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE].Value ==
                    DoubleFeedDetectionTypeNames.FromEnum(DoubleFeedDetectionTypes.Length) ||
                property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE].Value ==
                    DoubleFeedDetectionTypeNames.FromEnum(DoubleFeedDetectionTypes.All);
                break;

            case PROPERTY_ID_USE_IMPRINTER:
                result = property_grid[PROPERTY_ID_USE_IMPRINTER].Checked;
                break;

            case PROPERTY_ID_USE_ROLLER_TIMEOUT:
                result = property_grid[PROPERTY_ID_USE_ROLLER_TIMEOUT].Checked;
                break;

            case PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT:
                result = property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT].Value ==
                    Velneto.AutoColourSensitivityToName(VelnetoAutoColourSensitivities.Custom);
                break;

            case PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE:
                result = property_grid[PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE].Value ==
                    Velneto.BackgroundSmoothingModeToName(VelnetoBkgdSmoothingModes.Custom);
                break;
        }

        return result;
    }
}
