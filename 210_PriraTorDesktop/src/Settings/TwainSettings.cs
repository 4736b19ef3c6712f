/*
 * Turns a scan profile's TWAIN options into rows of a property grid and turns the edited rows back
 * into the profile. Load adds categories and rows from a ScanProfileConfiguration and sets each
 * row's enabled, visible and expanded state. PropertyChanged refreshes the rows that hang off a
 * parent row whose value changed. Save reads the rows back into the same configuration object by
 * id. The state rules live in EnableAdvancedSetting and ExpandAdvancedSetting, which read other
 * rows straight from the grid, so any row they consult must be added before the row being
 * evaluated. The _isLoading flag makes PropertyChanged do nothing while Load is running.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Core.Common;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Primitives.Extensions;
using PriraTor.Collections.Extensions;
using System.Linq;
using System;
using PriraTor.Desktop.Scanning;
using PropertyGrid = PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid;

namespace PriraTor.Desktop.Settings
{

    class TwainSettings : ISettingsHandler<ScanProfileConfiguration>
    {
        /// <summary>
        /// Passed to every ScannerNameResolver this class creates, and used to log the exception
        /// when Load or Save fails.
        /// </summary>
        private readonly ILogger _logger;

        public TwainSettings(ILogger logger)
        {
            _logger = logger;
        }
        // TWAIN Properties:
        private const string AUTO_DISCARD_BLANK_PAGES = "AutoDiscardBlankPages";
        /// <summary>
        /// Row ids shared by Load, Save, PropertyChanged and the two rule methods, which all look
        /// rows up through the grid indexer with these strings. Save maps each id to a named
        /// profile field, so the string values are never written into the profile. Several ids also
        /// serve as the category_id of child rows placed beneath them: auto colour content,
        /// background and foreground mode, colour balance mode, blank page mode, streak removal,
        /// roller timeout, imprinter, double feed type and protection level.
        /// </summary>
        private const string PROPERTY_ID_AUTO_SENSE_MEDIUM = "AutoSenseMedium";
        private const string PROPERTY_ID_AUTO_BRIGHTNESS = "AutoBrightness";
        private const string PROPERTY_ID_AUTO_ROTATE = "AutoRotate";
        private const string PROPERTY_ID_VENDOR_PROFILE_ID = "VendorProfileId";
        private const string PROPERTY_ID_MEMORY_TRANSFER = "MemoryTransfer";
        private const string PROPERTY_ID_PUNCH_HOLE_REMOVAL = "PunchHoleRemoval";
        private const string PROPERTY_ID_USE_ROLLER_TIMEOUT = "UseRollerTimeout";
        private const string PROPERTY_ID_ROLLER_TIMEOUT_SECONDS = "RollerTimeoutSeconds";
        private const string PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE = "DoubleFeedDetectionType";
        private const string PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH = "DoubleFeedDetectionLength";
        private const string PROPERTY_ID_DOUBLE_FEED_DETECTION_SENSITIVITY = "DoubleFeedDetectionSensitivity";
        private const string PROPERTY_ID_NEGATE = "Negate";
        private const string PROPERTY_ID_DESKEW = "Deskew";
        private const string PROPERTY_ID_FUJITSU_AUTO_COLOUR_SENSITIVITY = "AutoColourSensitivity"; //Fujitsu
        private const string PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT = "AutoColourContent"; //Velneto
        private const string PROPERTY_ID_VELNETO_AUTO_COLOUR_AMOUNT = "AutoColourAmount"; //Velneto
        private const string PROPERTY_ID_VELNETO_AUTO_COLOUR_THRESHOLD = "AutoColourThreshold"; //Velneto
        private const string PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_MODE = "ForegroundBoldnessMode"; //Velneto
        private const string PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_AGGRESSIVENESS = "ForegroundBoldnessAggressiveness"; //Velneto
        private const string PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE = "BackgroundAdjustMode"; //Velneto
        private const string PROPERTY_ID_VELNETO_BKGD_ADJUST_AGGRESSIVENESS = "BackgroundAdjustAggressiveness"; //Velneto
        private const string VELNETO_DOCUMENT_TYPE = "VelnetoDocumentType"; //Velneto
        private const string VELNETO_TRANSPORT_HANDLING = "VelnetoTransportHandling"; //Velneto
        private const string VELNETO_PAPER_SOURCE = "VelnetoPaperSource"; //Velneto
        private const string VELNETO_INTELLIGENT_PROTECTION_LEVEL = "VelnetoIntelligentProtectionLevel"; //Velneto
        private const string VELNETO_MULTIFEED_RESPONSE = "VelnetoMultifeedResponse"; //Velneto
        private const string VELNETO_PAPERJAM_RESPONSE = "VelnetoPaperJamResponse"; //Velneto
        private const string VELNETO_TRANSPORT_TIMEOUT_RESPONSE = "VelnetoTransportTimeoutResponse"; //Velneto
        private const string VELNETO_COLOUR_BRIGHTNESS_MODE = "VelnetoColourBrightnessMode"; //Velneto
        private const string VELNETO_COLOUR_BALANCE_MODE = "VelnetoColourBalanceMode"; //Velneto
        private const string VELNETO_COLOUR_BALANCE_AUTOMATIC_AGRESSIVENESS = "VelnetoColourBalanceAutomaticAggressiveness"; //Velneto
        private const string VELNETO_SHARPEN = "VelnetoSharpen"; //Velneto
        private const string VELNETO_BLANK_PAGE_MODE = "VelnetoBlankPageMode"; //Velneto
        private const string VELNETO_BLANK_PAGE_COMPRESSED_SIZE = "VelnetoBlankPageCompressedSize"; //Velneto
        private const string VELNETO_BLANK_PAGE_CONTENT_PERCENT = "VelnetoBlankPageContentPercent"; //Velneto
        private const string VELNETO_STREAK_REMOVAL = "VelnetoStreakRemoval"; //Velneto
        private const string VELNETO_STREAK_REMOVAL_AGGRESSIVENESS = "VelnetoStreakRemovalAggressiveness"; //Velneto
        private const string VELNETO_ORTHOGONAL_ROTATION = "VelnetoOrthogonalRotation"; //Velneto
        private const string PROPERTY_ID_USE_IMPRINTER = "UseImprinter";
        private const string PROPERTY_ID_IMPRINTER_VERTICAL_OFFSET = "ImprinterVerticalOffset";
        private const string PROPERTY_ID_IMPRINTER_STRING = "ImprinterString";
        private const string PROPERTY_ID_NOISE_FILTER = "NoiseFilter";
        private const string DSM_VERSION = "DsmVersion";
        private const string ENABLE_MICR = "EnableMicr";

        /// <summary>
        /// Ids for the category header rows. Load adds each header before the rows that name it as
        /// their category_id. HideEmptyCategories looks up the sub-category ids and hides the Image
        /// or Device header when none of its sub-categories stays visible.
        /// </summary>
        private static class CategoryIds
        {
            public const string TwainDsm = "TwainDsm"; //top-level
            public const string Image = "Image"; //top-level
            public const string ImageGeneral = "Image.General";
            public const string ImageAdjust = "Image.Adjust";
            public const string ImageEnhance = "Image.Enhance";
            public const string Device = "Device"; //top-level
            public const string DeviceGeneral = "Device.General";
            public const string DeviceMultifeed = "Device.Multifeed";
            public const string DevicePrinter = "Device.Printer";
            public const string DeviceTransport = "Device.Transport";
        }

        /// <summary>
        /// Row ids for the Canon rows. Their visibility also depends on the Canon DR series check
        /// in Load. Save reads all three rows without checking whether they exist.
        /// </summary>
        private static class CanonPropertyIds
        {
            public const string AutoColourSaturationLevel = "CanonAutoColourSaturationLevel";
            public const string AutoColourProportion = "CanonAutoColourProportion";
            public const string BackgroundSmoothing = "CanonBackgroundSmoothing";
        }

        /// <summary>
        /// Id of the one row that Load adds only for the Velneto i/S series. Load adds that row
        /// with a literal string equal to this value, and Save, PropertyChanged and
        /// EnableAdvancedSetting look it up by this constant, so the two strings must stay
        /// identical.
        /// </summary>
        private static class VelnetoPropertyIds
        {
            public const string JpegQuality = "VelnetoJpegQuality";
        }

        /// <summary>
        /// True only between the start and the end of Load. PropertyChanged returns at once while
        /// it is set, so changes raised while rows are being added do not trigger refreshes against
        /// a grid that is only half built.
        /// </summary>
        private bool _isLoading = false;

        /// <summary>
        /// Builds every category and row for the profile. Rows for all vendors are added whatever
        /// the scanner, and the series checks only control visibility, so Save can read every id
        /// without checking for it. The only exception is VelnetoJpegQuality. Returns false and logs
        /// the error if anything throws. Rows added before the throw stay in the grid.
        /// </summary>
        public bool Load(PropertyGrid property_grid, string category_id, ScanProfileConfiguration scan_profile_settings)
        {
            // Stays true unless the catch block runs. The caller gets false for any exception
            // thrown while rows are added, and the rows already added remain in the grid.
            var success = true;
            // Set before the try block and cleared after the catch block. Every exception is
            // caught, so the flag is cleared on success and on failure alike.
            _isLoading = true;

            try
            {
                // The resolver is built from the profile's driver type, and each series check
                // below is given the profile's scanner name. All three flags are computed once
                // here and used only for Visible assignments, never for Enabled.
                var scannerNameResolver = new ScannerNameResolver(
                    scan_profile_settings.ScannerDriverType,
                    _logger);

                // If the scanner name matches no series, every row gated on a series flag is
                // hidden. Rows with no Visible assignment, and rows gated on not being Velneto
                // i/S, are still shown.
                var isCanonDrSeries = scannerNameResolver.IsCanonDrSeries(scan_profile_settings.Scanner);
                var isVelnetoIorSSeries = scannerNameResolver.IsVelnetoIorSSeries(scan_profile_settings.Scanner);
                var isFujitsuFiSeries = scannerNameResolver.IsFujitsuFiSeries(scan_profile_settings.Scanner);

                // The second argument to AddCategory is always string.Empty in this class. Each
                // category is added before any row that names it, which keeps the grid in order:
                // header, then its rows.
                property_grid.AddCategory(CategoryIds.TwainDsm, string.Empty, "TWAIN DSM");

                // Data Source Manager Version
                property_grid.AddLookupProperty(
                    id: DSM_VERSION,
                    category_id: CategoryIds.TwainDsm,
                    description: "The Data Source Manager version to use when interfacing with the scanner. Use version 1.X if experiencing issues with older scanner drivers, otherwise leave as Latest",
                    value: DataSourceManagerVersionNames.FromEnum(scan_profile_settings.TwainDsmVersion),
                    allowed_values: DataSourceManagerVersionNames.All,
                    default_value: DataSourceManagerVersionNames.FromEnum(TwainDsmVersions.Latest),
                    read_only: true,
                    display_name: "Data Source Manager Version");
                // The DSM row has no rule in EnableAdvancedSetting, so it is enabled directly. The
                // value shown is the display name from DataSourceManagerVersionNames.FromEnum, and
                // Save turns it back with ToEnum, so the two name tables must agree for the
                // version to round-trip.
                property_grid[DSM_VERSION].Enabled = true;

                // Memory Transfer
                property_grid.AddCheckBoxProperty(
                    id: PROPERTY_ID_MEMORY_TRANSFER,
                    category_id: CategoryIds.TwainDsm,
                    description: "Check to use faster memory mode transfer. Default is slower native-mode transfer.",
                    value: scan_profile_settings.UseTWAINMemoryTransferMode,
                    read_only: false,
                    checked_value: "Y",
                    unchecked_value: "N",
                    display_name: "Memory Transfer");
                // Must be added before the Velneto JpegQuality row, whose enabled state reads this
                // checkbox from the grid.
                property_grid[PROPERTY_ID_MEMORY_TRANSFER].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_MEMORY_TRANSFER, scan_profile_settings);

                // Vendor Profile ID
                property_grid.AddTextProperty(
                    id: PROPERTY_ID_VENDOR_PROFILE_ID,
                    category_id: CategoryIds.TwainDsm,
                    description: "Specify the shortcut number to use on Velneto Alaris scanners, or leave blank to ignore.",
                    value: scan_profile_settings.VendorProfileId,
                    default_value: "0",
                    type: TextBoxValidations.AlphaNumericWithSpace,
                    display_name: "Velneto Vendor Profile ID");
                // No case in EnableAdvancedSetting matches this id, so the call returns true. Many
                // rows below use the same pattern. Adding a case later changes their state in Load
                // without any edit here. Save copies the text as it is, with no parsing.
                property_grid[PROPERTY_ID_VENDOR_PROFILE_ID].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_VENDOR_PROFILE_ID, scan_profile_settings);
                // Shown for the Velneto i/S series only, but still saved for every scanner.
                property_grid[PROPERTY_ID_VENDOR_PROFILE_ID].Visible = isVelnetoIorSSeries;

                // The Image header and its General sub-category are added together.
                // HideEmptyCategories may later hide either one if no visible rows end up beneath
                // it.
                property_grid.AddCategory(CategoryIds.Image, string.Empty, "IMAGE");
                property_grid.AddCategory(CategoryIds.ImageGeneral, string.Empty, "General");

                #region Velneto

                // DocumentType
                property_grid.AddLookupProperty(
                    id: VELNETO_DOCUMENT_TYPE,
                    category_id: CategoryIds.ImageGeneral,
                    description: "Select the document type, or leave as (ignore) for scanner default.",
                    value: Velneto.DocumentTypeToName(scan_profile_settings.VelnetoDocumentType),
                    allowed_values: Velneto.GetDocumentTypeOptions(),
                    default_value: Velneto.DocumentTypeToName(VelnetoDocumentTypes.Ignore),
                    read_only: true,
                    display_name: "Document Type");
                property_grid[VELNETO_DOCUMENT_TYPE].Enabled = EnableAdvancedSetting(property_grid, VELNETO_DOCUMENT_TYPE, scan_profile_settings);
                // Visibility comes from the series flag alone. The enable call above falls to the
                // default case, so combining the two would give the same result.
                property_grid[VELNETO_DOCUMENT_TYPE].Visible = isVelnetoIorSSeries;

                // Jpeg Quality (only shown if enabled)
                if (isVelnetoIorSSeries)
                {
                    var jpegQualityFactor = scan_profile_settings.ScannerJpegQualityFactor;
                    // The stored quality factor is turned into a display name with FromValue. Save
                    // turns it back with ToValue only when this row exists. On other scanners the
                    // stored factor is never read or written by this class.
                    property_grid.AddLookupProperty(
                        id: "VelnetoJpegQuality",
                        category_id: CategoryIds.ImageGeneral,
                        description: "Select a quality option for JPEG compression.",
                        value: VelnetoJpegQualityOptionNames.FromValue(jpegQualityFactor),
                        allowed_values: VelnetoJpegQualityOptionNames.All,
                        default_value: "Better",
                        read_only: true,
                        display_name: "Quality");
                    // Only Visible is driven by the rule, and Enabled keeps the grid's default.
                    // For example, with memory transfer set to "N", or with the profile in
                    // BlackWhite mode, the row is hidden. PropertyChanged re-runs only the memory
                    // transfer half of the rule.
                    property_grid[VelnetoPropertyIds.JpegQuality].Visible = EnableAdvancedSetting(property_grid, VelnetoPropertyIds.JpegQuality, scan_profile_settings);
                }
                #endregion

                #region Canon Colour

                // The stored level is clamped to 1 to 7 before display, so a stored 0 shows as "1"
                // and a stored 9 shows as "7". Save parses and clamps again.
                property_grid.AddTextProperty(
                    id: CanonPropertyIds.AutoColourSaturationLevel,
                    category_id: CategoryIds.ImageGeneral,
                    description: "The colour saturation level to detect the image as colour. Accepts a value between 1 to 7 where higher numbers are less sensitive to colour saturation. Default is 2.",
                    value: scan_profile_settings.CanonAutoColourSaturationLevel.Clamp(1, 7).ToString(),
                    default_value: "2",
                    type: TextBoxValidations.AlphaNumeric,
                    display_name: "Auto Colour Saturation");
                property_grid[CanonPropertyIds.AutoColourSaturationLevel].Enabled = EnableAdvancedSetting(property_grid, CanonPropertyIds.AutoColourSaturationLevel, scan_profile_settings);
                // Enabled only in Automatic colour mode, and shown only when it is both enabled
                // and on a Canon DR scanner. UseColour comes from the profile, not from a grid
                // row, so PropertyChanged never re-evaluates this row while the dialog is open.
                property_grid[CanonPropertyIds.AutoColourSaturationLevel].Visible = isCanonDrSeries && property_grid[CanonPropertyIds.AutoColourSaturationLevel].Enabled;

                // Built the same way as the saturation row: clamped to 1 to 7 for display,
                // re-clamped on Save, and gated on Automatic mode plus the Canon DR series.
                property_grid.AddTextProperty(
                    id: CanonPropertyIds.AutoColourProportion,
                    category_id: CategoryIds.ImageGeneral,
                    description: "The proportion of colour to detect the image as colour. Accepts a value between 1 to 7 where the higher the number the less sensitive to colour. Default is 2.",
                    value: scan_profile_settings.CanonAutoColourProportion.Clamp(1, 7).ToString(),
                    default_value: "2",
                    type: TextBoxValidations.AlphaNumeric,
                    display_name: "Auto Colour Proportion");
                property_grid[CanonPropertyIds.AutoColourProportion].Enabled = EnableAdvancedSetting(property_grid, CanonPropertyIds.AutoColourProportion, scan_profile_settings);
                property_grid[CanonPropertyIds.AutoColourProportion].Visible = isCanonDrSeries && property_grid[CanonPropertyIds.AutoColourProportion].Enabled;

                #endregion

                #region Fujitsu Colour

                // Auto Colour Sensitivity
                property_grid.AddTextProperty(
                    id: PROPERTY_ID_FUJITSU_AUTO_COLOUR_SENSITIVITY,
                    category_id: CategoryIds.ImageGeneral,
                    description: "Set the sensitivity for auto colour detection between -7 and +7, default is 0.",
                    value: scan_profile_settings.FujitsuAutoColourSensitivity.Clamp(-7, 7).ToString(),
                    default_value: "0",
                    type: TextBoxValidations.AlphaNumeric,
                    display_name: "Auto Colour Sensitivity");
                // The stored sensitivity is clamped to -7 to 7 for display, so a stored -9 shows
                // as "-7". The rule enables the row in FullColour or Automatic mode, and the next
                // line hides it whenever it is disabled.
                property_grid[PROPERTY_ID_FUJITSU_AUTO_COLOUR_SENSITIVITY].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_FUJITSU_AUTO_COLOUR_SENSITIVITY, scan_profile_settings);
                property_grid[PROPERTY_ID_FUJITSU_AUTO_COLOUR_SENSITIVITY].Visible = isFujitsuFiSeries && property_grid[PROPERTY_ID_FUJITSU_AUTO_COLOUR_SENSITIVITY].Enabled;

                #endregion

                #region Velneto Colour

                // Parent row of the Amount and Threshold rows, which use this id as their
                // category_id. Its value both expands it and enables those children, and in both
                // cases only the Custom choice counts.
                property_grid.AddLookupProperty(
                    id: PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT,
                    category_id: CategoryIds.ImageGeneral,
                    description: "Select the sensitivity for auto colour detection, default is Medium.",
                    value: Velneto.AutoColourSensitivityToName(scan_profile_settings.VelnetoAutoColourContent),
                    allowed_values: Velneto.GetAutoColourSensitivityOptions(),
                    default_value: Velneto.AutoColourSensitivityToName(VelnetoAutoColourSensitivities.Medium),
                    read_only: true,
                    display_name: "Auto Colour Sensitivity");
                property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT, scan_profile_settings);
                // Computed right after the row is added, because ExpandAdvancedSetting reads this
                // row's own value back from the grid. PropertyChanged repeats this line when the
                // sensitivity changes.
                property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT].Expanded = ExpandAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT);
                property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT].Visible = isVelnetoIorSSeries && property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT].Enabled;

                // Shown without clamping. Save keeps any integer that parses and falls back to 1,
                // the same as this default, only when the text does not parse. No range limit is
                // applied on the way in or out.
                property_grid.AddTextProperty(
                    id: PROPERTY_ID_VELNETO_AUTO_COLOUR_AMOUNT,
                    category_id: PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT,
                    description: "Specify the auto colour amount, should be between 1 to 200.",
                    value: scan_profile_settings.VelnetoAutoColourAmount.ToString(),
                    default_value: "1",
                    type: TextBoxValidations.Numeric,
                    display_name: "Amount");
                // Enabled only when the parent lookup shows the Custom name. The Velneto auto
                // colour case in PropertyChanged refreshes both children when that choice changes.
                property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_AMOUNT].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_AUTO_COLOUR_AMOUNT, scan_profile_settings);

                // Same pattern as Amount, except that Save falls back to 50, matching this row's
                // default, when the text does not parse.
                property_grid.AddTextProperty(
                    id: PROPERTY_ID_VELNETO_AUTO_COLOUR_THRESHOLD,
                    category_id: PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT,
                    description: "Specify the auto colour threshold, should be between 0 to 100.",
                    value: scan_profile_settings.VelnetoAutoColourThreshold.ToString(),
                    default_value: "50",
                    type: TextBoxValidations.Numeric,
                    display_name: "Threshold");
                property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_THRESHOLD].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_AUTO_COLOUR_THRESHOLD, scan_profile_settings);

                #endregion

                // Header for the adjustment rows that follow. The Canon, Velneto and Fujitsu rows
                // below all share it, and visibility decides which ones a given scanner shows.
                property_grid.AddCategory(CategoryIds.ImageAdjust, string.Empty, "Adjust Image Quality");

                #region Canon Background Smoothing

                property_grid.AddCheckBoxProperty(
                    id: CanonPropertyIds.BackgroundSmoothing,
                    category_id: CategoryIds.ImageAdjust,
                    description: "Smooth the background of colour and grayscale images.",
                    value: scan_profile_settings.CanonBackgroundSmoothing,
                    read_only: false,
                    checked_value: "Y",
                    unchecked_value: "N",
                    display_name: "Background Smoothing");
                // Enabled in every colour mode except BlackWhite, and hidden whenever it is
                // disabled or the scanner is not Canon DR.
                property_grid[CanonPropertyIds.BackgroundSmoothing].Enabled = EnableAdvancedSetting(property_grid, CanonPropertyIds.BackgroundSmoothing, scan_profile_settings);
                property_grid[CanonPropertyIds.BackgroundSmoothing].Visible = isCanonDrSeries && property_grid[CanonPropertyIds.BackgroundSmoothing].Enabled;

                #endregion

                #region Velneto Background Smoothing

                // Parent of the aggressiveness row. Both the expansion and the child's enabled
                // state switch on the Custom mode name.
                property_grid.AddLookupProperty(
                    id: PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE,
                    category_id: CategoryIds.ImageAdjust,
                    description: "Select the background smoothing mode to use on grayscale/colour images, default is None.",
                    value: Velneto.BackgroundSmoothingModeToName(scan_profile_settings.VelnetoBkgdSmoothingMode),
                    allowed_values: Velneto.GetBackgroundSmoothingModeNames(),
                    default_value: Velneto.BackgroundSmoothingModeToName(VelnetoBkgdSmoothingModes.None),
                    read_only: true,
                    display_name: "Background Smoothing");
                property_grid[PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE, scan_profile_settings);
                property_grid[PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE].Expanded = ExpandAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE);
                property_grid[PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE].Visible = isVelnetoIorSSeries && property_grid[PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE].Enabled;

                // Shown without clamping. Save parses the text and clamps it to -10 to 10, so "15"
                // saves as 10 and unparsable text saves as 0.
                property_grid.AddTextProperty(
                    id: PROPERTY_ID_VELNETO_BKGD_ADJUST_AGGRESSIVENESS,
                    category_id: PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE,
                    description: "Specify the background smoothing aggressiveness, should be between -10 to 10, default is 0.",
                    value: scan_profile_settings.VelnetoBkgdSmoothingAggressiveness.ToString(),
                    default_value: "0",
                    type: TextBoxValidations.AlphaNumeric,
                    display_name: "Aggressiveness");
                property_grid[PROPERTY_ID_VELNETO_BKGD_ADJUST_AGGRESSIVENESS].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_BKGD_ADJUST_AGGRESSIVENESS, scan_profile_settings);

                #endregion

                #region Velneto Brightness/Contrast

                // This mode has no child row and no case in PropertyChanged. Its state depends
                // only on the profile's colour mode: it is disabled and hidden in BlackWhite.
                property_grid.AddLookupProperty(
                    id: VELNETO_COLOUR_BRIGHTNESS_MODE,
                    category_id: CategoryIds.ImageAdjust,
                    description: "select the method for adjusting the brightness and contrast of a color or grayscale image.",
                    value: VelnetoColourBrightnessModeNames.FromEnum(scan_profile_settings.VelnetoColourBrightnessMode),
                    allowed_values: VelnetoColourBrightnessModeNames.All,
                    default_value: VelnetoColourBrightnessModeNames.FromEnum(VelnetoColourBrightnessModes.Automatic),
                    read_only: true,
                    display_name: "Brightness and Contrast");
                property_grid[VELNETO_COLOUR_BRIGHTNESS_MODE].Enabled = EnableAdvancedSetting(property_grid, VELNETO_COLOUR_BRIGHTNESS_MODE, scan_profile_settings);
                property_grid[VELNETO_COLOUR_BRIGHTNESS_MODE].Visible = isVelnetoIorSSeries && property_grid[VELNETO_COLOUR_BRIGHTNESS_MODE].Enabled;

                #endregion

                #region Velneto Colour Balance

                // Unlike the other Velneto parent rows, this one expands, and enables its
                // aggressiveness child, on the Automatic choice rather than on Custom.
                property_grid.AddLookupProperty(
                    id: VELNETO_COLOUR_BALANCE_MODE,
                    category_id: CategoryIds.ImageAdjust,
                    description: "Select the method for adjusting the color balance of a color image.",
                    value: VelnetoColourBalanceModeNames.FromEnum(scan_profile_settings.VelnetoColourBalanceMode),
                    allowed_values: VelnetoColourBalanceModeNames.All,
                    default_value: VelnetoColourBalanceModeNames.FromEnum(VelnetoColourBalanceModes.None),
                    read_only: true,
                    display_name: "Colour Balance");
                property_grid[VELNETO_COLOUR_BALANCE_MODE].Enabled = EnableAdvancedSetting(property_grid, VELNETO_COLOUR_BALANCE_MODE, scan_profile_settings);
                property_grid[VELNETO_COLOUR_BALANCE_MODE].Expanded = ExpandAdvancedSetting(property_grid, VELNETO_COLOUR_BALANCE_MODE);
                property_grid[VELNETO_COLOUR_BALANCE_MODE].Visible = isVelnetoIorSSeries && property_grid[VELNETO_COLOUR_BALANCE_MODE].Enabled;

                // Save clamps the parsed value to -2 to 2, so "-5" saves as -2 and unparsable text
                // saves as 0.
                property_grid.AddTextProperty(
                    id: VELNETO_COLOUR_BALANCE_AUTOMATIC_AGRESSIVENESS,
                    category_id: VELNETO_COLOUR_BALANCE_MODE,
                    description: "Indicates how aggressive the automatic white balance will be. The value should be between -2 to 2, default is 0.",
                    value: scan_profile_settings.VelnetoColourBalanceAutomaticAggressiveness.ToString(),
                    default_value: "0",
                    type: TextBoxValidations.AlphaNumeric,
                    display_name: "Aggressiveness");
                property_grid[VELNETO_COLOUR_BALANCE_AUTOMATIC_AGRESSIVENESS].Enabled = EnableAdvancedSetting(property_grid, VELNETO_COLOUR_BALANCE_AUTOMATIC_AGRESSIVENESS, scan_profile_settings);

                #endregion

                #region Velneto Forground Boldness

                // Parent of the foreground aggressiveness row. It expands and enables that row
                // only for the Custom mode name, and it is disabled in BlackWhite mode.
                property_grid.AddLookupProperty(
                    id: PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_MODE,
                    category_id: CategoryIds.ImageAdjust,
                    description: "Use this option on grayscale/colour images to make the foreground more prominent, default is None.",
                    value: Velneto.ForegroundBoldnessModeToName(scan_profile_settings.VelnetoForegroundBoldnessMode),
                    allowed_values: Velneto.GetForegroundBoldnessModeNames(),
                    default_value: Velneto.ForegroundBoldnessModeToName(VelnetoForegroundBoldnessModes.None),
                    read_only: true,
                    display_name: "Foreground Boldness");
                property_grid[PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_MODE].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_MODE, scan_profile_settings);
                property_grid[PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_MODE].Expanded = ExpandAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_MODE);
                property_grid[PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_MODE].Visible = isVelnetoIorSSeries && property_grid[PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_MODE].Enabled;

                // Save clamps to -10 to 10, the same range as the background aggressiveness row.
                // The child's enabled state is refreshed by the foreground boldness case in
                // PropertyChanged.
                property_grid.AddTextProperty(
                    id: PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_AGGRESSIVENESS,
                    category_id: PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_MODE,
                    description: "Adjust the extent at which the forground is determined. The value should be between -10 to 10, default is 0.",
                    value: scan_profile_settings.VelnetoForegroundBoldnessAggressiveness.ToString(),
                    default_value: "0",
                    type: TextBoxValidations.AlphaNumeric,
                    display_name: "Aggressiveness");
                property_grid[PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_AGGRESSIVENESS].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_AGGRESSIVENESS, scan_profile_settings);

                #endregion

                #region Velneto Sharpen

                // A stand-alone lookup: disabled and hidden in BlackWhite mode, and shown only for
                // the Velneto i/S series.
                property_grid.AddLookupProperty(
                    id: VELNETO_SHARPEN,
                    category_id: CategoryIds.ImageAdjust,
                    description: "Increases how noticeable the edges within the image are.",
                    value: VelnetoSharpenModeNames.FromEnum(scan_profile_settings.VelnetoSharpen),
                    allowed_values: VelnetoSharpenModeNames.All,
                    default_value: VelnetoSharpenModeNames.FromEnum(VelnetoSharpenModes.None),
                    read_only: true,
                    display_name: "Sharpen");
                property_grid[VELNETO_SHARPEN].Enabled = EnableAdvancedSetting(property_grid, VELNETO_SHARPEN, scan_profile_settings);
                property_grid[VELNETO_SHARPEN].Visible = isVelnetoIorSSeries && property_grid[VELNETO_SHARPEN].Enabled;

                #endregion

                #region Fujitsu Colour

                // sRGB
                property_grid.AddCheckBoxProperty(
                    id: PROPERTY_ID_AUTO_BRIGHTNESS,
                    category_id: CategoryIds.ImageAdjust,
                    description: "Use this to enable sRGB Output on Fujitsu scanners when scanning in colour.",
                    value: scan_profile_settings.AutoBrightness,
                    read_only: false,
                    checked_value: "Y",
                    unchecked_value: "N",
                    display_name: "Enable sRGB Output");
                // The checkbox is labelled as sRGB output, but it reads and writes the profile's
                // AutoBrightness value. It is disabled in BlackWhite mode.
                property_grid[PROPERTY_ID_AUTO_BRIGHTNESS].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_AUTO_BRIGHTNESS, scan_profile_settings);
                // Only Fujitsu scanners will allow it to be set.
                property_grid[PROPERTY_ID_AUTO_BRIGHTNESS].Visible = isFujitsuFiSeries && property_grid[PROPERTY_ID_AUTO_BRIGHTNESS].Enabled;

                #endregion

                // Header for the cleanup rows. Several of them have no Visible assignment, so this
                // category is never empty and shows for every scanner.
                property_grid.AddCategory(CategoryIds.ImageEnhance, string.Empty, "Enhance/Cleanup Image");

                #region Fujitsu Image

                property_grid.AddCheckBoxProperty(
                    id: PROPERTY_ID_AUTO_ROTATE,
                    category_id: CategoryIds.ImageEnhance,
                    description: "Automatically rotate pages to the correct position (if supported by your scanner).",
                    value: scan_profile_settings.AutomaticRotate,
                    read_only: false,
                    checked_value: "Y",
                    unchecked_value: "N",
                    display_name: "Auto Rotate");
                property_grid[PROPERTY_ID_AUTO_ROTATE].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_AUTO_ROTATE, scan_profile_settings);
                // The inverse of the Velneto check, so Canon, Fujitsu and unrecognised scanners all
                // show this row.
                property_grid[PROPERTY_ID_AUTO_ROTATE].Visible = !isVelnetoIorSSeries;

                #endregion

                #region Velneto 

                // Named arguments let category_id come before id here. The call adds the row the
                // same way as the others.
                property_grid.AddLookupProperty(
                    category_id: CategoryIds.ImageEnhance,
                    id: VELNETO_ORTHOGONAL_ROTATION,
                    description: "select a rotation option to be applied to the electronic image after is has been scanned.",
                    value: VelnetoOrthogonalRotationNames.FromEnum(scan_profile_settings.VelnetoOrthogonalRotation),
                    allowed_values: VelnetoOrthogonalRotationNames.All,
                    default_value: VelnetoOrthogonalRotationNames.FromEnum(VelnetoOrthogonalRotation.None),
                    read_only: true,
                    display_name: "Post Scan Rotation");
                property_grid[VELNETO_ORTHOGONAL_ROTATION].Enabled = EnableAdvancedSetting(property_grid, VELNETO_ORTHOGONAL_ROTATION, scan_profile_settings);
                property_grid[VELNETO_ORTHOGONAL_ROTATION].Visible = isVelnetoIorSSeries;

                #endregion

                #region Velneto Blank Page

                // Read by Save on every scanner, even when hidden. So on Velneto i/S scanners the
                // profile's AutoDiscardBlankPages still gets the value shown when the row was
                // loaded.
                property_grid.AddCheckBoxProperty(
                    id: AUTO_DISCARD_BLANK_PAGES,
                    category_id: CategoryIds.ImageEnhance,
                    description: "Automatically discard images that the scanner detects as blank.",
                    value: scan_profile_settings.AutoDiscardBlankPages,
                    read_only: false,
                    checked_value: "Y",
                    unchecked_value: "N",
                    display_name: "Blank Page Removal");
                property_grid[AUTO_DISCARD_BLANK_PAGES].Enabled = EnableAdvancedSetting(property_grid, AUTO_DISCARD_BLANK_PAGES, scan_profile_settings);
                // Velneto i/S scanners use the mode lookup below instead, so exactly one of the two
                // blank page rows is visible.
                property_grid[AUTO_DISCARD_BLANK_PAGES].Visible = !isVelnetoIorSSeries;

                // new Velneto blank page detection
                property_grid.AddLookupProperty(
                    id: VELNETO_BLANK_PAGE_MODE,
                    category_id: CategoryIds.ImageEnhance,
                    description: "Automatically discard images that the scanner detects as blank.",
                    value: VelnetoBlankPageModeNames.FromEnum(scan_profile_settings.VelnetoBlankPageMode),
                    allowed_values: VelnetoBlankPageModeNames.All,
                    default_value: VelnetoBlankPageModeNames.FromEnum(VelnetoBlankPageModes.None),
                    read_only: true,
                    display_name: "Blank Page Removal");
                // Expanded for any mode except None, so either threshold child can appear beneath
                // it.
                property_grid[VELNETO_BLANK_PAGE_MODE].Enabled = EnableAdvancedSetting(property_grid, VELNETO_BLANK_PAGE_MODE, scan_profile_settings);
                property_grid[VELNETO_BLANK_PAGE_MODE].Expanded = ExpandAdvancedSetting(property_grid, VELNETO_BLANK_PAGE_MODE);
                // Visibility does not include the enabled rule here, so the lookup shows on Velneto
                // i/S scanners in every colour mode.
                property_grid[VELNETO_BLANK_PAGE_MODE].Visible = isVelnetoIorSSeries;

                // Enabled, and therefore visible, only when the mode name equals the
                // CompressedSize name. Save clamps to 0 to 1000, so "1500" saves as 1000.
                property_grid.AddTextProperty(
                    id: VELNETO_BLANK_PAGE_COMPRESSED_SIZE,
                    category_id: VELNETO_BLANK_PAGE_MODE,
                    description: "Select the minimum image size that the scanner will consider to be non-blank. The value should be between 0 to 1000KB, default is 0KB.",
                    value: scan_profile_settings.VelnetoBlankPageCompressedSize.ToString(),
                    default_value: "0",
                    type: TextBoxValidations.Numeric,
                    display_name: "Final Image Size KB");
                property_grid[VELNETO_BLANK_PAGE_COMPRESSED_SIZE].Enabled = EnableAdvancedSetting(property_grid, VELNETO_BLANK_PAGE_COMPRESSED_SIZE, scan_profile_settings);
                property_grid[VELNETO_BLANK_PAGE_COMPRESSED_SIZE].Visible = property_grid[VELNETO_BLANK_PAGE_COMPRESSED_SIZE].Enabled;

                // Enabled and visible only for the Content mode, so at most one of the two
                // threshold rows shows at a time. Save clamps to 0 to 100, so "150" saves as 100.
                property_grid.AddTextProperty(
                    id: VELNETO_BLANK_PAGE_CONTENT_PERCENT,
                    category_id: VELNETO_BLANK_PAGE_MODE,
                    description: "Select the maximum amount of content that the scanner will consider to be blank. The value should be between 0 to 100%, default is 0%.",
                    value: scan_profile_settings.VelnetoBlankPageContentPercent.ToString(),
                    default_value: "0",
                    type: TextBoxValidations.Numeric,
                    display_name: "Content Amount %");
                property_grid[VELNETO_BLANK_PAGE_CONTENT_PERCENT].Enabled = EnableAdvancedSetting(property_grid, VELNETO_BLANK_PAGE_CONTENT_PERCENT, scan_profile_settings);
                property_grid[VELNETO_BLANK_PAGE_CONTENT_PERCENT].Visible = property_grid[VELNETO_BLANK_PAGE_CONTENT_PERCENT].Enabled;

                #endregion

                #region Fujitsu Deskew

                // Deskew
                property_grid.AddCheckBoxProperty(
                    id: PROPERTY_ID_DESKEW,
                    category_id: CategoryIds.ImageEnhance,
                    description: "Check to enable scanner deskew (if supported by your scanner). Warning - this setting may break the Auto Paper Sizing feature on Fujitsu scanners..",
                    value: scan_profile_settings.UseScannerDeskew,
                    read_only: false,
                    checked_value: "Y",
                    unchecked_value: "N",
                    display_name: "Deskew Image");
                // No rule and no Visible assignment, so Deskew is shown and enabled for every
                // scanner series.
                property_grid[PROPERTY_ID_DESKEW].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_DESKEW, scan_profile_settings);

                #endregion

                #region Fujitsu Negate

                // Negate
                property_grid.AddCheckBoxProperty(
                    id: PROPERTY_ID_NEGATE,
                    category_id: CategoryIds.ImageEnhance,
                    description: "Check to enable the inbuilt scanner negate image feature.",
                    value: scan_profile_settings.UseScannerNegateImage,
                    read_only: false,
                    checked_value: "Y",
                    unchecked_value: "N",
                    display_name: "Negate Image");
                // Like Deskew, Negate is shown and enabled for every scanner series and is saved
                // from its Checked state.
                property_grid[PROPERTY_ID_NEGATE].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_NEGATE, scan_profile_settings);

                #endregion

                #region Fujitsu Noise Filter

                // Noise Filter
                property_grid.AddLookupProperty(
                    id: PROPERTY_ID_NOISE_FILTER,
                    category_id: CategoryIds.ImageEnhance,
                    description: "Select the Noise Filter mode to use, default is None.",
                    value: NoiseFilterNames.FromEnum(scan_profile_settings.NoiseFilter),
                    allowed_values: NoiseFilterNames.All,
                    default_value: NoiseFilterNames.FromEnum(NoiseFilterModes.None),
                    read_only: true,
                    display_name: "Noise Filter");
                // Shown for every scanner. The display name comes from NoiseFilterNames.FromEnum,
                // and Save turns it back with ToEnum.
                property_grid[PROPERTY_ID_NOISE_FILTER].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_NOISE_FILTER, scan_profile_settings);

                #endregion

                #region Fujitsu Punch Hole Removal

                // PunchHoleRemoval
                property_grid.AddLookupProperty(
                    id: PROPERTY_ID_PUNCH_HOLE_REMOVAL,
                    category_id: CategoryIds.ImageEnhance,
                    description: "Select the punch hole removal mode to enable on the scanner, or leave as Disabled.",
                    value: PunchHoleRemovalModeNames.FromEnum(scan_profile_settings.PunchHoleRemovalMode),
                    allowed_values: PunchHoleRemovalModeNames.All,
                    default_value: PunchHoleRemovalModeNames.FromEnum(PunchHoleRemovalModes.None),
                    read_only: true,
                    display_name: "Punch Hole Removal");
                // Shown for every scanner, with None as the default mode. Save turns the name back
                // into a mode with PunchHoleRemovalModeNames.ToEnum.
                property_grid[PROPERTY_ID_PUNCH_HOLE_REMOVAL].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_PUNCH_HOLE_REMOVAL, scan_profile_settings);

                #endregion

                #region Velneto Streak Removal

                // Parent of the aggressiveness row. Its Checked state both expands it and enables
                // the child.
                property_grid.AddCheckBoxProperty(
                    id: VELNETO_STREAK_REMOVAL,
                    category_id: CategoryIds.ImageEnhance,
                    description: "Filter vertical streaks from images.",
                    value: scan_profile_settings.VelnetoStreakRemoval,
                    read_only: false,
                    checked_value: "Y",
                    unchecked_value: "N",
                    display_name: "Streak Filter");
                property_grid[VELNETO_STREAK_REMOVAL].Enabled = EnableAdvancedSetting(property_grid, VELNETO_STREAK_REMOVAL, scan_profile_settings);
                property_grid[VELNETO_STREAK_REMOVAL].Expanded = ExpandAdvancedSetting(property_grid, VELNETO_STREAK_REMOVAL);
                property_grid[VELNETO_STREAK_REMOVAL].Visible = isVelnetoIorSSeries && property_grid[VELNETO_STREAK_REMOVAL].Enabled;

                // Save clamps to -2 to 2, so "3" saves as 2 and unparsable text saves as 0.
                property_grid.AddTextProperty(
                    id: VELNETO_STREAK_REMOVAL_AGGRESSIVENESS,
                    category_id: VELNETO_STREAK_REMOVAL,
                    description: "Adjust the extent at which the streaks are filtered. The values range from -2 to 2. The default is 0",
                    value: scan_profile_settings.VelnetoStreakRemovalAggressiveness.ToString(),
                    default_value: "0",
                    type: TextBoxValidations.AlphaNumeric,
                    display_name: "Aggressiveness");
                property_grid[VELNETO_STREAK_REMOVAL_AGGRESSIVENESS].Enabled = EnableAdvancedSetting(property_grid, VELNETO_STREAK_REMOVAL_AGGRESSIVENESS, scan_profile_settings);

                #endregion

                // The Device header and its General sub-category are added together. Multifeed,
                // Printer and Transport headers are added further down, just before their rows.
                property_grid.AddCategory(CategoryIds.Device, string.Empty, "DEVICE");
                property_grid.AddCategory(CategoryIds.DeviceGeneral, string.Empty, "General");

                #region Fujitsu Device General

                // Auto Sense Medium
                property_grid.AddCheckBoxProperty(
                    id: PROPERTY_ID_AUTO_SENSE_MEDIUM,
                    category_id: CategoryIds.DeviceGeneral,
                    description: "Check this to have the scanner automatically sense if feeder or flatbed should be used (if supported by your scanner).",
                    value: scan_profile_settings.AutoSenseMedium,
                    read_only: false,
                    checked_value: "Y",
                    unchecked_value: "N",
                    display_name: "Auto Sense Medium");
                // No rule and no Visible assignment, so Auto Sense Medium shows for every scanner.
                property_grid[PROPERTY_ID_AUTO_SENSE_MEDIUM].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_AUTO_SENSE_MEDIUM, scan_profile_settings);

                #endregion

                #region Velneto Device General

                // Parent of the seconds and timeout-response rows. Its Checked state expands it
                // and enables both children. It is visible only for the Velneto i/S series.
                property_grid.AddCheckBoxProperty(
                    id: PROPERTY_ID_USE_ROLLER_TIMEOUT,
                    category_id: CategoryIds.DeviceGeneral,
                    description: "Set the time (in seconds) to leave the rollers running after acquiring the last page.",
                    value: scan_profile_settings.UseScannerTransportTimeout,
                    read_only: false,
                    checked_value: "Y",
                    unchecked_value: "N",
                    display_name: "Document Feeder Roller Timeout");
                property_grid[PROPERTY_ID_USE_ROLLER_TIMEOUT].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_USE_ROLLER_TIMEOUT, scan_profile_settings);
                property_grid[PROPERTY_ID_USE_ROLLER_TIMEOUT].Expanded = ExpandAdvancedSetting(property_grid, PROPERTY_ID_USE_ROLLER_TIMEOUT);
                property_grid[PROPERTY_ID_USE_ROLLER_TIMEOUT].Visible = isVelnetoIorSSeries;

                // Save parses the text with a fallback of 0 and applies no clamp, so a negative
                // number is kept as it is.
                property_grid.AddTextProperty(
                    id: PROPERTY_ID_ROLLER_TIMEOUT_SECONDS,
                    category_id: PROPERTY_ID_USE_ROLLER_TIMEOUT,
                    description: "Set the time (in seconds) to leave the rollers running after acquiring the last page.",
                    value: scan_profile_settings.ScannerTransportTimeoutSeconds.ToString(),
                    default_value: "0",
                    type: TextBoxValidations.Numeric,
                    display_name: "Timeout Seconds");
                property_grid[PROPERTY_ID_ROLLER_TIMEOUT_SECONDS].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_ROLLER_TIMEOUT_SECONDS, scan_profile_settings);

                // Enabled by the same roller-timeout rule as the seconds row. The roller timeout
                // case in PropertyChanged refreshes both children together.
                property_grid.AddLookupProperty(
                    id: VELNETO_TRANSPORT_TIMEOUT_RESPONSE,
                    category_id: PROPERTY_ID_USE_ROLLER_TIMEOUT,
                    description: "Select what action you want when a feeder timeout occurs.",
                    value: VelnetoTransportTimeoutResponseNames.FromEnum(scan_profile_settings.VelnetoTransportTimeoutResponse),
                    allowed_values: VelnetoTransportTimeoutResponseNames.All,
                    default_value: VelnetoTransportTimeoutResponseNames.FromEnum(VelnetoTransportTimeoutResponseTypes.None),
                    read_only: true,
                    display_name: "Action when timeout occurs");
                property_grid[VELNETO_TRANSPORT_TIMEOUT_RESPONSE].Enabled = EnableAdvancedSetting(property_grid, VELNETO_TRANSPORT_TIMEOUT_RESPONSE, scan_profile_settings);

                // Placed in the Velneto region, but it has no Visible assignment, so MICR shows
                // for every scanner.
                property_grid.AddCheckBoxProperty(
                    id: ENABLE_MICR,
                    category_id: CategoryIds.DeviceGeneral,
                    description: "Enable MICR detection (if supported)",
                    value: scan_profile_settings.EnableMicr,
                    read_only: false,
                    checked_value: "Y",
                    unchecked_value: "N",
                    display_name: "MICR");
                property_grid[ENABLE_MICR].Enabled = EnableAdvancedSetting(property_grid, ENABLE_MICR, scan_profile_settings);

                // paper source
                property_grid.AddLookupProperty(
                    id: VELNETO_PAPER_SOURCE,
                    category_id: CategoryIds.DeviceGeneral,
                    description: "Select the paper source, or leave as (default) to use the scanner's default.",
                    value: Velneto.PaperSourceToName(scan_profile_settings.VelnetoPaperSource),
                    allowed_values: Velneto.GetPaperSourceOptions().NaturalSort(StringComparison.InvariantCultureIgnoreCase).ToList(),
                    default_value: Velneto.PaperSourceToName(VelnetoPaperSources.Automatic),
                    read_only: true,
                    display_name: "Paper Source");
                // The options are sorted with the NaturalSort extension, using an
                // invariant-culture case-insensitive comparison, before they reach the dropdown.
                // The displayed order therefore does not depend on the order GetPaperSourceOptions
                // returns.
                property_grid[VELNETO_PAPER_SOURCE].Enabled = EnableAdvancedSetting(property_grid, VELNETO_PAPER_SOURCE, scan_profile_settings);
                property_grid[VELNETO_PAPER_SOURCE].Visible = isVelnetoIorSSeries;

                #endregion

                #region Velneto Double Feed

                // Header for the double feed rows. Its type row has no Visible assignment, so this
                // category keeps at least one visible row.
                property_grid.AddCategory(CategoryIds.DeviceMultifeed, string.Empty, "Multifeed");

                // Its selected name is turned back into the flags enum. The Length and Sensitivity
                // flags of that enum decide whether the matching child rows are enabled and shown.
                property_grid.AddLookupProperty(
                    id: PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE,
                    category_id: CategoryIds.DeviceMultifeed,
                    description: "Select the double feed detection type to use, the default is None (Note: not supported on all scanners).",
                    value: DoubleFeedDetectionTypeNames.FromEnum(scan_profile_settings.DoubleFeedDetectionType),
                    allowed_values: DoubleFeedDetectionTypeNames.All,
                    default_value: DoubleFeedDetectionTypeNames.FromEnum(DoubleFeedDetectionTypes.None),
                    read_only: true,
                    display_name: "Double Feed Detection Type");
                property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE, scan_profile_settings);
                // No Visible assignment, so double feed detection is offered for every scanner
                // series. Only the response row below is limited to Velneto.
                property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE].Expanded = ExpandAdvancedSetting(property_grid, PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE);

                property_grid.AddLookupProperty(
                    id: PROPERTY_ID_DOUBLE_FEED_DETECTION_SENSITIVITY,
                    category_id: PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE,
                    description: "Select the sensitivity for double feed detection, default is Medium.",
                    value: DoubleFeedDetectionSensitivtyNames.FromEnum(scan_profile_settings.DoubleFeedDetectionSensitivity),
                    allowed_values: DoubleFeedDetectionSensitivtyNames.All,
                    default_value: DoubleFeedDetectionSensitivtyNames.FromEnum(DoubleFeedDetectionSensitivities.Medium),
                    read_only: true,
                    display_name: "Double Feed Detection Sensitivity");
                // Added after the type row because the rule reads the type row's value from the
                // grid. A type that includes the Sensitivity flag enables this row and makes it
                // visible.
                property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_SENSITIVITY].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_DOUBLE_FEED_DETECTION_SENSITIVITY, scan_profile_settings);
                property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_SENSITIVITY].Visible = property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_SENSITIVITY].Enabled;

                // Formatted with two decimals in the current culture, so 11.5 shows as "11.50".
                // Save uses double.Parse in the same culture, which round-trips on the same
                // machine. Text that does not parse makes Save throw and return false.
                property_grid.AddTextProperty(
                    id: PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH,
                    category_id: PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE,
                    description: "Specify the minimum length in inches for detecting double feed documents (Note: not supported on all scanners).",
                    value: $"{scan_profile_settings.DoubleFeedDetectionLength:0.00}",
                    default_value: "11.69",
                    type: TextBoxValidations.FloatingPoint,
                    display_name: "Length");
                property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH, scan_profile_settings);
                property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH].Visible = property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH].Enabled;

                property_grid.AddLookupProperty(
                    id: VELNETO_MULTIFEED_RESPONSE,
                    category_id: PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE,
                    description: "Select what action you want the scanner to take when a multifeed is detected.",
                    value: VelnetoMultifeedResponseNames.FromEnum(scan_profile_settings.VelnetoMultifeedResponse),
                    allowed_values: VelnetoMultifeedResponseNames.All,
                    default_value: VelnetoMultifeedResponseNames.FromEnum(VelnetoMultifeedResponseTypes.Stop),
                    read_only: true,
                    display_name: "Action When Detected"
                );
                // No case in EnableAdvancedSetting matches this id, so Enabled is true, and
                // Visible reduces to the series check.
                property_grid[VELNETO_MULTIFEED_RESPONSE].Enabled = EnableAdvancedSetting(property_grid, VELNETO_MULTIFEED_RESPONSE, scan_profile_settings);
                // Unlike the length and sensitivity rows, this row also needs the Velneto i/S
                // series. PropertyChanged must repeat the same expression when the type changes.
                property_grid[VELNETO_MULTIFEED_RESPONSE].Visible = isVelnetoIorSSeries && property_grid[VELNETO_MULTIFEED_RESPONSE].Enabled;

                #endregion

                #region Velneto Printer

                // Header for the imprinter rows. These rows have no Visible assignment, so they
                // show for every scanner.
                property_grid.AddCategory(CategoryIds.DevicePrinter, string.Empty, "Printer");

                // Use Imprinter
                property_grid.AddCheckBoxProperty(
                    id: PROPERTY_ID_USE_IMPRINTER,
                    category_id: CategoryIds.DevicePrinter,
                    description: "Check to enable the scanner imprinter/endorser",
                    value: scan_profile_settings.UseImprinter,
                    read_only: false,
                    checked_value: "Y",
                    unchecked_value: "N",
                    display_name: "Use Imprinter");
                // Parent of the text and offset rows. Its Checked state expands it and enables
                // both children.
                property_grid[PROPERTY_ID_USE_IMPRINTER].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_USE_IMPRINTER, scan_profile_settings);
                property_grid[PROPERTY_ID_USE_IMPRINTER].Expanded = ExpandAdvancedSetting(property_grid, PROPERTY_ID_USE_IMPRINTER);

                // Imprinter String
                property_grid.AddTextProperty(
                    id: PROPERTY_ID_IMPRINTER_STRING,
                    category_id: PROPERTY_ID_USE_IMPRINTER,
                    description: "Specify the imprinter/endorser text to print on pages.",
                    value: scan_profile_settings.ImprinterString,
                    default_value: string.Empty,
                    type: TextBoxValidations.AlphaNumericWithSpace,
                    display_name: "Text");
                // Enabled only when Use Imprinter is checked. Save copies the text as it is, even
                // when the row is disabled.
                property_grid[PROPERTY_ID_IMPRINTER_STRING].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_IMPRINTER_STRING, scan_profile_settings);

                // Imprinter Vertical Offset
                property_grid.AddTextProperty(
                    id: PROPERTY_ID_IMPRINTER_VERTICAL_OFFSET,
                    category_id: PROPERTY_ID_USE_IMPRINTER,
                    description: "Specify the imprinter/endorser vertical offset in inches.",
                    value: $"{scan_profile_settings.ImprinterVerticalOffset:0.00}",
                    default_value: string.Empty,
                    type: TextBoxValidations.FloatingPoint,
                    display_name: "Vertical Offset");
                // The stored offset is shown with two decimals. Unlike the double feed length,
                // Save uses TryParse here and stores 0 for text that does not parse, including the
                // empty default.
                property_grid[PROPERTY_ID_IMPRINTER_VERTICAL_OFFSET].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_IMPRINTER_VERTICAL_OFFSET, scan_profile_settings);

                #endregion

                #region Velneto Transport

                // Header for the Velneto transport rows. Every row under it is gated on the
                // Velneto i/S series, so HideEmptyCategories can hide it on other scanners.
                property_grid.AddCategory(CategoryIds.DeviceTransport, string.Empty, "Transport");

                property_grid.AddLookupProperty(
                    id: VELNETO_TRANSPORT_HANDLING,
                    category_id: CategoryIds.DeviceTransport,
                    description: "Select how the scanner transports documents through the scanner.",
                    value: VelnetoFeederModeNames.FromEnum(scan_profile_settings.VelnetoFeederMode),
                    allowed_values: VelnetoFeederModeNames.All,
                    default_value: VelnetoFeederModeNames.FromEnum(VelnetoFeederModes.Manual),
                    read_only: true,
                    display_name: "Handling");
                property_grid[VELNETO_TRANSPORT_HANDLING].Enabled = EnableAdvancedSetting(property_grid, VELNETO_TRANSPORT_HANDLING, scan_profile_settings);
                property_grid[VELNETO_TRANSPORT_HANDLING].Visible = isVelnetoIorSSeries;

                // Parent of the paper jam response row. It expands for any level except Disabled.
                property_grid.AddLookupProperty(
                    id: VELNETO_INTELLIGENT_PROTECTION_LEVEL,
                    category_id: CategoryIds.DeviceTransport,
                    description: "Select how aggressively the scanner detects documents that enter the scanner incorrectly.",
                    value: Velneto.IntelligentDocumentProtectionLevelToName(scan_profile_settings.VelnetoIntelligentDocumentProtectionLevel),
                    allowed_values: Velneto.GetIntelligentDocumentProtectionLevelNames(),
                    default_value: Velneto.IntelligentDocumentProtectionLevelToName(VelnetoIntelligentDocumentProtectionLevels.Disabled),
                    read_only: true,
                    display_name: "Intelligent Document Protection");
                property_grid[VELNETO_INTELLIGENT_PROTECTION_LEVEL].Enabled = EnableAdvancedSetting(property_grid, VELNETO_INTELLIGENT_PROTECTION_LEVEL, scan_profile_settings);
                property_grid[VELNETO_INTELLIGENT_PROTECTION_LEVEL].Expanded = ExpandAdvancedSetting(property_grid, VELNETO_INTELLIGENT_PROTECTION_LEVEL);
                property_grid[VELNETO_INTELLIGENT_PROTECTION_LEVEL].Visible = isVelnetoIorSSeries;

                property_grid.AddLookupProperty(
                    id: VELNETO_PAPERJAM_RESPONSE,
                    category_id: VELNETO_INTELLIGENT_PROTECTION_LEVEL,
                    description: "Select what action you want the scanner to take when a paper jam is detected.",
                    value: VelnetoPaperJamResponseNames.FromEnum(scan_profile_settings.VelnetoPaperJamResponse),
                    allowed_values: VelnetoPaperJamResponseNames.All,
                    default_value: VelnetoPaperJamResponseNames.FromEnum(VelnetoPaperJamResponseTypes.Stop),
                    read_only: true,
                    display_name: "Action When Paper Jam Occurs"
                );
                // No case in EnableAdvancedSetting matches this id, so the paper jam row starts
                // enabled whatever the protection level is.
                property_grid[VELNETO_PAPERJAM_RESPONSE].Enabled = EnableAdvancedSetting(property_grid, VELNETO_PAPERJAM_RESPONSE, scan_profile_settings);

                #endregion

                // Runs last so that it sees the final visibility of every row added above.
                HideEmptyCategories(property_grid);
            }
            catch (Exception ex)
            {
                // The exception fills the {ex} placeholder in the message template, so its text
                // ends up in the logged message.
                _logger.LogError("{ex}", ex);
                success = false;
            }

            // Reached both after a full load and after a caught exception, so later
            // PropertyChanged calls are handled either way.
            _isLoading = false;

            return success;
        }

        /// <summary>
        /// Categories that do not have any properties are not ideal to be shown in the dialog.
        /// This function hides the categories that we know shouldn't be shown.
        /// </summary>
        private static void HideEmptyCategories(PropertyGrid property_grid)
        {
            // The three Image sub-category ids. Each one is passed to the grid's
            // HideCategoryIfEmpty.
            string[] image_sub_category_ids = [CategoryIds.ImageGeneral, CategoryIds.ImageAdjust, CategoryIds.ImageEnhance];
            // Selects every grid entry whose Id is one of those sub-category ids, whether it is
            // visible or not.
            var visibile_image_sub_cats = property_grid.Properties
                .Where(x => image_sub_category_ids.Contains(x.Id))
                .ToArray();

            foreach (var property in visibile_image_sub_cats)
                property_grid.HideCategoryIfEmpty(property.Id);

            // Checked after the loop so that any sub-category the loop hid counts as hidden. If
            // none of the ids is found, Any returns false and the Image header is hidden too.
            if (!visibile_image_sub_cats.Any(x => x.Visible))
                property_grid[CategoryIds.Image].Visible = false;

            // The same procedure for the four Device sub-categories and the Device header.
            string[] device_sub_category_ids = [CategoryIds.DeviceGeneral, CategoryIds.DeviceMultifeed, CategoryIds.DevicePrinter, CategoryIds.DeviceTransport];
            var visibile_device_sub_cats = property_grid.Properties
                .Where(x => device_sub_category_ids.Contains(x.Id))
                .ToArray();

            foreach (var property in visibile_device_sub_cats)
                property_grid.HideCategoryIfEmpty(property.Id);

            if (!visibile_device_sub_cats.Any(x => x.Visible))
                property_grid[CategoryIds.Device].Visible = false;
        }

        /// <summary>
        /// Writes each row back into scan_profile_settings in place. It assumes Load added every
        /// row and checks only for the JPEG row. If one conversion throws, the fields assigned
        /// before it keep their new values, the rest keep their old ones, and the method returns
        /// false.
        /// </summary>
        public bool Save(PropertyGrid property_grid, string category_id, ScanProfileConfiguration scan_profile_settings)
        {
            // The series result is not used by any assignment in Save (see the note below). The
            // resolver is still built from the profile's driver type and scanner name, as in Load.
            var scannerNameResolver = new ScannerNameResolver(
                scan_profile_settings.ScannerDriverType,
                _logger);
            // Computed for the series checks but not read below. The JpegQuality save is guarded
            // by whether the row exists, which Load only adds for the Velneto i/S series.
            var isVelnetoIorSSeries = scannerNameResolver.IsVelnetoIorSSeries(scan_profile_settings.Scanner);

            var success = true;

            try
            {
                #region TWAIN DSM

                // Lookup rows are read as their display names and turned back into enums by the
                // matching Names helper. This is the reverse of the FromEnum call Load used for
                // display.
                scan_profile_settings.TwainDsmVersion = DataSourceManagerVersionNames.ToEnum(property_grid[DSM_VERSION].Value);
                // Checkbox rows are read through Checked, whether the row is visible or not.
                // Hidden rows still overwrite their profile fields with the values they were
                // loaded with.
                scan_profile_settings.AutoDiscardBlankPages = property_grid[AUTO_DISCARD_BLANK_PAGES].Checked;
                scan_profile_settings.AutomaticRotate = property_grid[PROPERTY_ID_AUTO_ROTATE].Checked;
                scan_profile_settings.AutoSenseMedium = property_grid[PROPERTY_ID_AUTO_SENSE_MEDIUM].Checked;
                scan_profile_settings.DoubleFeedDetectionType = DoubleFeedDetectionTypeNames.ToEnum(property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE].Value);
                scan_profile_settings.DoubleFeedDetectionSensitivity = DoubleFeedDetectionSensitivtyNames.ToEnum(property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_SENSITIVITY].Value);
                // double.Parse throws on empty or non-numeric text. The catch block then logs the
                // error and Save returns false, leaving every field after this one unchanged.
                scan_profile_settings.DoubleFeedDetectionLength = double.Parse(property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH].Value);
                scan_profile_settings.UseScannerDeskew = property_grid[PROPERTY_ID_DESKEW].Checked;
                scan_profile_settings.EnableMicr = property_grid[ENABLE_MICR].Checked;
                scan_profile_settings.NoiseFilter = NoiseFilterNames.ToEnum(property_grid[PROPERTY_ID_NOISE_FILTER].Value);
                scan_profile_settings.UseScannerNegateImage = property_grid[PROPERTY_ID_NEGATE].Checked;
                scan_profile_settings.UseTWAINMemoryTransferMode = property_grid[PROPERTY_ID_MEMORY_TRANSFER].Checked;
                scan_profile_settings.PunchHoleRemovalMode = PunchHoleRemovalModeNames.ToEnum(property_grid[PROPERTY_ID_PUNCH_HOLE_REMOVAL].Value);
                scan_profile_settings.UseImprinter = property_grid[PROPERTY_ID_USE_IMPRINTER].Checked;
                scan_profile_settings.ImprinterString = property_grid[PROPERTY_ID_IMPRINTER_STRING].Value;
                // TryParse falls back to 0, so an empty or invalid offset saves as 0 instead of
                // stopping the save.
                scan_profile_settings.ImprinterVerticalOffset = double.TryParse(property_grid[PROPERTY_ID_IMPRINTER_VERTICAL_OFFSET].Value, out var offset) ? offset : 0;

                // Unparsable text becomes 0 and is then clamped to 1. For example, "abc" saves as
                // 1, "12" saves as 7 and "4" saves as 4.
                scan_profile_settings.CanonAutoColourProportion =
                    ToInt32(property_grid[CanonPropertyIds.AutoColourProportion].Value, 0).Clamp(1, 7);
                scan_profile_settings.CanonAutoColourSaturationLevel =
                    ToInt32(property_grid[CanonPropertyIds.AutoColourSaturationLevel].Value, 0).Clamp(1, 7);
                scan_profile_settings.CanonBackgroundSmoothing = property_grid[CanonPropertyIds.BackgroundSmoothing].Checked;
                scan_profile_settings.AutoBrightness = property_grid[PROPERTY_ID_AUTO_BRIGHTNESS].Checked;
                // Unparsable text becomes 0, which already lies inside -7 to 7, so it saves as 0.
                scan_profile_settings.FujitsuAutoColourSensitivity =
                    ToInt32(property_grid[PROPERTY_ID_FUJITSU_AUTO_COLOUR_SENSITIVITY].Value, 0).Clamp(-7, 7);
                // The vendor profile id is stored as free text, including an empty string.
                scan_profile_settings.VendorProfileId = property_grid[PROPERTY_ID_VENDOR_PROFILE_ID].Value;
                scan_profile_settings.UseScannerTransportTimeout = property_grid[PROPERTY_ID_USE_ROLLER_TIMEOUT].Checked;
                // Parsed with a fallback of 0 and no clamp.
                scan_profile_settings.ScannerTransportTimeoutSeconds =
                    ToInt32(property_grid[PROPERTY_ID_ROLLER_TIMEOUT_SECONDS].Value, 0);

                // The Velneto lookups use the FromName helpers on the Velneto class, the reverse
                // of the ToName helpers Load used for display.
                scan_profile_settings.VelnetoAutoColourContent = Velneto.AutoColourSensitivityFromName(property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT].Value);
                // Fallbacks of 1 and 50 match these rows' defaults in Load. No clamp is applied.
                scan_profile_settings.VelnetoAutoColourAmount = ToInt32(property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_AMOUNT].Value, 1);
                scan_profile_settings.VelnetoAutoColourThreshold = ToInt32(property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_THRESHOLD].Value, 50);
                scan_profile_settings.VelnetoForegroundBoldnessMode = Velneto.ForegroundBoldnessModeFromName(property_grid[PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_MODE].Value);
                // Aggressiveness values are clamped after parsing: -10 to 10 for foreground and
                // background, and -2 to 2 for colour balance and streak removal.
                scan_profile_settings.VelnetoForegroundBoldnessAggressiveness = ToInt32(property_grid[PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_AGGRESSIVENESS].Value, 0).Clamp(-10, 10);
                scan_profile_settings.VelnetoBkgdSmoothingMode = Velneto.BackgroundSmoothingModeFromName(property_grid[PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE].Value);
                scan_profile_settings.VelnetoBkgdSmoothingAggressiveness = ToInt32(property_grid[PROPERTY_ID_VELNETO_BKGD_ADJUST_AGGRESSIVENESS].Value, 0).Clamp(-10, 10);
                scan_profile_settings.VelnetoDocumentType = Velneto.DocumentTypeFromName(property_grid[VELNETO_DOCUMENT_TYPE].Value);
                scan_profile_settings.VelnetoFeederMode = VelnetoFeederModeNames.ToEnum(property_grid[VELNETO_TRANSPORT_HANDLING].Value);
                scan_profile_settings.VelnetoIntelligentDocumentProtectionLevel = Velneto.IntelligentDocumentProtectionLevelFromName(property_grid[VELNETO_INTELLIGENT_PROTECTION_LEVEL].Value);
                scan_profile_settings.VelnetoMultifeedResponse = VelnetoMultifeedResponseNames.ToEnum(property_grid[VELNETO_MULTIFEED_RESPONSE].Value);
                scan_profile_settings.VelnetoOrthogonalRotation = VelnetoOrthogonalRotationNames.ToEnum(property_grid[VELNETO_ORTHOGONAL_ROTATION].Value);
                scan_profile_settings.VelnetoPaperJamResponse = VelnetoPaperJamResponseNames.ToEnum(property_grid[VELNETO_PAPERJAM_RESPONSE].Value);
                scan_profile_settings.VelnetoPaperSource = Velneto.PaperSourceFromName(property_grid[VELNETO_PAPER_SOURCE].Value);
                scan_profile_settings.VelnetoTransportTimeoutResponse = VelnetoTransportTimeoutResponseNames.ToEnum(property_grid[VELNETO_TRANSPORT_TIMEOUT_RESPONSE].Value);
                scan_profile_settings.VelnetoColourBrightnessMode = VelnetoColourBrightnessModeNames.ToEnum(property_grid[VELNETO_COLOUR_BRIGHTNESS_MODE].Value);
                scan_profile_settings.VelnetoColourBalanceMode = VelnetoColourBalanceModeNames.ToEnum(property_grid[VELNETO_COLOUR_BALANCE_MODE].Value);
                scan_profile_settings.VelnetoColourBalanceAutomaticAggressiveness = ToInt32(property_grid[VELNETO_COLOUR_BALANCE_AUTOMATIC_AGRESSIVENESS].Value, 0).Clamp(-2, 2);
                scan_profile_settings.VelnetoSharpen = VelnetoSharpenModeNames.ToEnum(property_grid[VELNETO_SHARPEN].Value);
                scan_profile_settings.VelnetoBlankPageMode = VelnetoBlankPageModeNames.ToEnum(property_grid[VELNETO_BLANK_PAGE_MODE].Value);
                // Clamped to 0 to 1000, so "-5" saves as 0 and "2000" saves as 1000.
                scan_profile_settings.VelnetoBlankPageCompressedSize = ToInt32(property_grid[VELNETO_BLANK_PAGE_COMPRESSED_SIZE].Value, 0).Clamp(0, 1000);
                scan_profile_settings.VelnetoBlankPageContentPercent = ToInt32(property_grid[VELNETO_BLANK_PAGE_CONTENT_PERCENT].Value, 0).Clamp(0, 100);
                scan_profile_settings.VelnetoStreakRemoval = property_grid[VELNETO_STREAK_REMOVAL].Checked;
                scan_profile_settings.VelnetoStreakRemovalAggressiveness = ToInt32(property_grid[VELNETO_STREAK_REMOVAL_AGGRESSIVENESS].Value, 0).Clamp(-2, 2);
                // The row exists only when Load ran for a Velneto i/S scanner. On other scanners the
                // JPEG fields are left as they were.
                if (property_grid.Contains(VelnetoPropertyIds.JpegQuality))
                {
                    // JPEG transfer is switched on exactly when memory transfer is checked. This
                    // does not depend on the colour mode, even though the JPEG row is hidden in
                    // BlackWhite mode.
                    scan_profile_settings.EnableJpegTransferScanMode = scan_profile_settings.UseTWAINMemoryTransferMode;
                    // ToValue turns the selected display name back into the stored quality factor,
                    // reversing the FromValue call in Load.
                    scan_profile_settings.ScannerJpegQualityFactor = VelnetoJpegQualityOptionNames.ToValue(property_grid[VelnetoPropertyIds.JpegQuality].Value);
                }

                #endregion
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// int.TryParse with default styles and the current culture accepts surrounding whitespace
        /// and a leading sign. " -3 " gives -3, while "2.5", a value beyond the int range, empty
        /// text and null all return default_value.
        /// </summary>
        int ToInt32(string value, int default_value)
        {
            if (int.TryParse(value, out var result))
            {
                return result;
            }
            return default_value;
        }

        /// <summary>
        /// Called with the id of the row that changed. Only ids that are parents of other rows,
        /// plus memory transfer, have a case. Each case re-runs the same rules Load used, so that
        /// dependent rows follow the new value.
        /// </summary>
        public void PropertyChanged(PropertyGrid property_grid, string property_id, ScanProfileConfiguration scan_profile_settings)
        {
            // Ignores every call made while Load is still adding rows, because the rules would
            // read rows that do not exist yet.
            if (_isLoading)
                return;

            // Only the double feed case reads the series flag. It is still computed on every call
            // that gets past the loading check.
            var scannerNameResolver = new ScannerNameResolver(
                scan_profile_settings.ScannerDriverType,
                _logger);
            var isVelnetoIorSSeries = scannerNameResolver.IsVelnetoIorSSeries(scan_profile_settings.Scanner);

            switch (property_id)
            {
                #region TWAIN

                // Only Enabled changes for the children here. Their visibility was fixed in Load.
                case PROPERTY_ID_USE_ROLLER_TIMEOUT:
                    property_grid[PROPERTY_ID_USE_ROLLER_TIMEOUT].Expanded = ExpandAdvancedSetting(property_grid, PROPERTY_ID_USE_ROLLER_TIMEOUT);
                    property_grid[PROPERTY_ID_ROLLER_TIMEOUT_SECONDS].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_ROLLER_TIMEOUT_SECONDS, scan_profile_settings);
                    property_grid[VELNETO_TRANSPORT_TIMEOUT_RESPONSE].Enabled = EnableAdvancedSetting(property_grid, VELNETO_TRANSPORT_TIMEOUT_RESPONSE, scan_profile_settings);
                    break;
                // Refreshes the expansion of the imprinter row and the enabled state of its text
                // and offset rows from the new Checked value.
                case PROPERTY_ID_USE_IMPRINTER:
                    property_grid[PROPERTY_ID_USE_IMPRINTER].Expanded = ExpandAdvancedSetting(property_grid, PROPERTY_ID_USE_IMPRINTER);
                    property_grid[PROPERTY_ID_IMPRINTER_STRING].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_IMPRINTER_STRING, scan_profile_settings);
                    property_grid[PROPERTY_ID_IMPRINTER_VERTICAL_OFFSET].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_IMPRINTER_VERTICAL_OFFSET, scan_profile_settings);
                    break;
                // Switching to or from the Custom sensitivity expands the parent row, and enables
                // Amount and Threshold, in one step.
                case PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT:
                    property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT].Expanded = ExpandAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT);
                    property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_AMOUNT].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_AUTO_COLOUR_AMOUNT, scan_profile_settings);
                    property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_THRESHOLD].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_AUTO_COLOUR_THRESHOLD, scan_profile_settings);
                    break;
                // Picking None collapses the row. Picking a type with only the Length flag enables
                // and shows the length row while hiding sensitivity, and a type with both flags
                // shows both.
                case PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE:
                    property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE].Expanded = ExpandAdvancedSetting(property_grid, PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE);
                    property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH, scan_profile_settings);
                    property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH].Visible = property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH].Enabled;
                    property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_SENSITIVITY].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_DOUBLE_FEED_DETECTION_SENSITIVITY, scan_profile_settings);
                    property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_SENSITIVITY].Visible = property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_SENSITIVITY].Enabled;
                    // Repeats the expression from Load. This id has no enable rule, so Visible
                    // comes down to the Velneto i/S check.
                    property_grid[VELNETO_MULTIFEED_RESPONSE].Enabled = EnableAdvancedSetting(property_grid, VELNETO_MULTIFEED_RESPONSE, scan_profile_settings);
                    property_grid[VELNETO_MULTIFEED_RESPONSE].Visible = isVelnetoIorSSeries && property_grid[VELNETO_MULTIFEED_RESPONSE].Enabled;
                    break;
                case PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_MODE:
                    property_grid[PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_MODE].Expanded = ExpandAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_MODE);
                    property_grid[PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_AGGRESSIVENESS].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_AGGRESSIVENESS, scan_profile_settings);
                    break;
                case PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE:
                    property_grid[PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE].Expanded = ExpandAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE);
                    property_grid[PROPERTY_ID_VELNETO_BKGD_ADJUST_AGGRESSIVENESS].Enabled = EnableAdvancedSetting(property_grid, PROPERTY_ID_VELNETO_BKGD_ADJUST_AGGRESSIVENESS, scan_profile_settings);
                    break;
                // Only the JpegQuality row depends on memory transfer. It is refreshed only if
                // Load added it for a Velneto i/S scanner.
                case PROPERTY_ID_MEMORY_TRANSFER:
                    if (property_grid.Contains(VelnetoPropertyIds.JpegQuality))
                    {
                        property_grid[VelnetoPropertyIds.JpegQuality].Visible = EnableAdvancedSetting(property_grid, VelnetoPropertyIds.JpegQuality, scan_profile_settings);
                    }
                    break;
                // Expands the row and enables the aggressiveness row only when Automatic is
                // selected.
                case VELNETO_COLOUR_BALANCE_MODE:
                    property_grid[VELNETO_COLOUR_BALANCE_MODE].Expanded = ExpandAdvancedSetting(property_grid, VELNETO_COLOUR_BALANCE_MODE);
                    property_grid[VELNETO_COLOUR_BALANCE_AUTOMATIC_AGRESSIVENESS].Enabled = EnableAdvancedSetting(property_grid, VELNETO_COLOUR_BALANCE_AUTOMATIC_AGRESSIVENESS, scan_profile_settings);
                    break;
                case VELNETO_INTELLIGENT_PROTECTION_LEVEL:
                    property_grid[VELNETO_INTELLIGENT_PROTECTION_LEVEL].Expanded = ExpandAdvancedSetting(property_grid, VELNETO_INTELLIGENT_PROTECTION_LEVEL);
                    // This passes the parent's id, which has no case in EnableAdvancedSetting, so
                    // the paper jam row is set to enabled on every change of protection level.
                    // Only the expansion follows the selected level.
                    property_grid[VELNETO_PAPERJAM_RESPONSE].Enabled = EnableAdvancedSetting(property_grid, VELNETO_INTELLIGENT_PROTECTION_LEVEL, scan_profile_settings);
                    break;
                // Re-evaluates both threshold rows, so that a switch between CompressedSize and
                // Content hides one and shows the other.
                case VELNETO_BLANK_PAGE_MODE:
                    property_grid[VELNETO_BLANK_PAGE_MODE].Expanded = ExpandAdvancedSetting(property_grid, VELNETO_BLANK_PAGE_MODE);
                    property_grid[VELNETO_BLANK_PAGE_COMPRESSED_SIZE].Enabled = EnableAdvancedSetting(property_grid, VELNETO_BLANK_PAGE_COMPRESSED_SIZE, scan_profile_settings);
                    property_grid[VELNETO_BLANK_PAGE_COMPRESSED_SIZE].Visible = property_grid[VELNETO_BLANK_PAGE_COMPRESSED_SIZE].Enabled;
                    property_grid[VELNETO_BLANK_PAGE_CONTENT_PERCENT].Enabled = EnableAdvancedSetting(property_grid, VELNETO_BLANK_PAGE_CONTENT_PERCENT, scan_profile_settings);
                    property_grid[VELNETO_BLANK_PAGE_CONTENT_PERCENT].Visible = property_grid[VELNETO_BLANK_PAGE_CONTENT_PERCENT].Enabled;
                    break;
                // Expands the row and enables the aggressiveness row from the checkbox's new
                // state.
                case VELNETO_STREAK_REMOVAL:
                    property_grid[VELNETO_STREAK_REMOVAL].Expanded = ExpandAdvancedSetting(property_grid, VELNETO_STREAK_REMOVAL);
                    property_grid[VELNETO_STREAK_REMOVAL_AGGRESSIVENESS].Enabled = EnableAdvancedSetting(property_grid, VELNETO_STREAK_REMOVAL_AGGRESSIVENESS, scan_profile_settings);
                    break;

                #endregion

                // Other ids, including the colour-mode-dependent rows and the Canon rows, need no
                // refresh because nothing they depend on is a row in this grid.
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true for any id without a case. Rules read either the profile's UseColour or
        /// another row's current grid value. A row it reads must already exist, or the grid lookup
        /// is made for an id that has not been added yet.
        /// </summary>
        bool EnableAdvancedSetting(PropertyGrid property_grid, string property_id, ScanProfileConfiguration scan_profile_settings)
        {
            var enable = true;

            switch (property_id)
            {

                // The selected name is turned back into the enum, and HasFlag then checks for
                // Length. A type that includes both the Length and Sensitivity flags enables both
                // child rows.
                case PROPERTY_ID_DOUBLE_FEED_DETECTION_LENGTH:
                    enable = DoubleFeedDetectionTypeNames.ToEnum(property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE].Value)
                        .HasFlag(DoubleFeedDetectionTypes.Length);
                    break;
                // These rows are enabled in every colour mode except BlackWhite.
                case VELNETO_COLOUR_BRIGHTNESS_MODE:
                case PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_MODE:
                case PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE:
                case VELNETO_COLOUR_BALANCE_MODE:
                case VELNETO_SHARPEN:
                case PROPERTY_ID_AUTO_BRIGHTNESS: // Fujitsu Colour
                case CanonPropertyIds.BackgroundSmoothing:
                    enable = scan_profile_settings.UseColour != ScanColourModes.BlackWhite;
                    break;
                case PROPERTY_ID_IMPRINTER_STRING:
                    // The result equals the Checked value of Use Imprinter, so the text row is
                    // enabled only while that box is checked.
                    enable = property_grid[PROPERTY_ID_USE_IMPRINTER].Checked ? true : false;
                    break;
                case PROPERTY_ID_IMPRINTER_VERTICAL_OFFSET:
                    enable = property_grid[PROPERTY_ID_USE_IMPRINTER].Checked ? true : false;
                    break;
                // Both child rows of the roller timeout checkbox share this rule.
                case PROPERTY_ID_ROLLER_TIMEOUT_SECONDS:
                case VELNETO_TRANSPORT_TIMEOUT_RESPONSE:
                    enable = property_grid[PROPERTY_ID_USE_ROLLER_TIMEOUT].Checked ? true : false;
                    break;
                case CanonPropertyIds.AutoColourSaturationLevel:
                case CanonPropertyIds.AutoColourProportion:
                    // Canon thresholds only decide when a page counts as colour, so they apply in
                    // Automatic mode only. FullColour disables them here, although it enables the
                    // Fujitsu and Velneto sensitivity below.
                    enable = scan_profile_settings.UseColour == ScanColourModes.Automatic;
                    break;
                case PROPERTY_ID_FUJITSU_AUTO_COLOUR_SENSITIVITY:
                case PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT:
                    // Enabled in FullColour and Automatic modes, so the row is disabled in
                    // BlackWhite mode and in any other colour mode.
                    enable = scan_profile_settings.UseColour == ScanColourModes.FullColour || scan_profile_settings.UseColour == ScanColourModes.Automatic;
                    break;
                case PROPERTY_ID_VELNETO_AUTO_COLOUR_AMOUNT:
                    // The comparison is between display strings, so the row is enabled only when
                    // the grid holds exactly the name that ToName gives for Custom.
                    enable = property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT].Value == Velneto.AutoColourSensitivityToName(VelnetoAutoColourSensitivities.Custom);
                    break;
                case PROPERTY_ID_VELNETO_AUTO_COLOUR_THRESHOLD:
                    enable = property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT].Value == Velneto.AutoColourSensitivityToName(VelnetoAutoColourSensitivities.Custom);
                    break;
                // Mirrors the Length rule above, using the Sensitivity flag instead.
                case PROPERTY_ID_DOUBLE_FEED_DETECTION_SENSITIVITY:
                    enable = DoubleFeedDetectionTypeNames.ToEnum(property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE].Value)
                        .HasFlag(DoubleFeedDetectionTypes.Sensitivity);
                    break;
                case PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_AGGRESSIVENESS:
                    enable = property_grid[PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_MODE].Value == Velneto.ForegroundBoldnessModeToName(VelnetoForegroundBoldnessModes.Custom);
                    break;
                case PROPERTY_ID_VELNETO_BKGD_ADJUST_AGGRESSIVENESS:
                    enable = property_grid[PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE].Value == Velneto.BackgroundSmoothingModeToName(VelnetoBkgdSmoothingModes.Custom);
                    break;
                // Enabled only when the balance mode's display name equals the Automatic name.
                case VELNETO_COLOUR_BALANCE_AUTOMATIC_AGRESSIVENESS:
                    enable = property_grid[VELNETO_COLOUR_BALANCE_MODE].Value == VelnetoColourBalanceModeNames.FromEnum(VelnetoColourBalanceModes.Automatic);
                    break;
                // The two blank page threshold rows each compare the mode name against a different
                // choice, so at most one of them is enabled at a time.
                case VELNETO_BLANK_PAGE_COMPRESSED_SIZE:
                    enable = property_grid[VELNETO_BLANK_PAGE_MODE].Value == VelnetoBlankPageModeNames.FromEnum(VelnetoBlankPageModes.CompressedSize);
                    break;
                case VELNETO_BLANK_PAGE_CONTENT_PERCENT:
                    enable = property_grid[VELNETO_BLANK_PAGE_MODE].Value == VelnetoBlankPageModeNames.FromEnum(VelnetoBlankPageModes.Content);
                    break;
                // Reads the Checked state of the streak removal row, so the aggressiveness row is
                // enabled only while streak removal is on.
                case VELNETO_STREAK_REMOVAL_AGGRESSIVENESS:
                    enable = property_grid[VELNETO_STREAK_REMOVAL].Checked;
                    break;
                // Needs memory transfer checked and a colour mode other than BlackWhite. Load and
                // PropertyChanged apply the result to Visible rather than Enabled.
                case VelnetoPropertyIds.JpegQuality:
                    enable = property_grid[PROPERTY_ID_MEMORY_TRANSFER].Checked && scan_profile_settings.UseColour != ScanColourModes.BlackWhite;
                    break;
                default:
                    break;
            }
            // For any id that did not match a case, this is still true.
            return enable;
        }

        /// <summary>
        /// Decides whether a parent row is expanded to show its children. Like the enable rule, it
        /// returns true for any id without a case and compares display names read from the grid.
        /// </summary>
        bool ExpandAdvancedSetting(PropertyGrid property_grid, string property_id)
        {
            var expand = true;

            switch (property_id)
            {
                // Any type other than None expands the row. So does a type that sets only one of
                // the flags, which leaves just one child visible.
                case PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE:
                    expand = property_grid[PROPERTY_ID_DOUBLE_FEED_DETECTION_TYPE].Value != DoubleFeedDetectionTypeNames.FromEnum(DoubleFeedDetectionTypes.None);
                    break;
                case PROPERTY_ID_USE_IMPRINTER:
                    expand = property_grid[PROPERTY_ID_USE_IMPRINTER].Checked;
                    break;
                case PROPERTY_ID_USE_ROLLER_TIMEOUT:
                    expand = property_grid[PROPERTY_ID_USE_ROLLER_TIMEOUT].Checked;
                    break;
                case PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT:
                    expand = property_grid[PROPERTY_ID_VELNETO_AUTO_COLOUR_CONTENT].Value == Velneto.AutoColourSensitivityToName(VelnetoAutoColourSensitivities.Custom);
                    break;
                case PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_MODE:
                    expand = property_grid[PROPERTY_ID_VELNETO_FOREGROUND_BOLDNESS_MODE].Value == Velneto.ForegroundBoldnessModeToName(VelnetoForegroundBoldnessModes.Custom);
                    break;
                case PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE:
                    expand = property_grid[PROPERTY_ID_VELNETO_BKGD_AGJUST_MODE].Value == Velneto.BackgroundSmoothingModeToName(VelnetoBkgdSmoothingModes.Custom);
                    break;
                // Expands only when Automatic is selected, matching the rule that enables the
                // aggressiveness row.
                case VELNETO_COLOUR_BALANCE_MODE:
                    expand = property_grid[VELNETO_COLOUR_BALANCE_MODE].Value == VelnetoColourBalanceModeNames.FromEnum(VelnetoColourBalanceModes.Automatic);
                    break;
                // Any level except Disabled expands the row.
                case VELNETO_INTELLIGENT_PROTECTION_LEVEL:
                    expand = property_grid[VELNETO_INTELLIGENT_PROTECTION_LEVEL].Value != Velneto.IntelligentDocumentProtectionLevelToName(VelnetoIntelligentDocumentProtectionLevels.Disabled);
                    break;
                case VELNETO_BLANK_PAGE_MODE:
                    expand = property_grid[VELNETO_BLANK_PAGE_MODE].Value != VelnetoBlankPageModeNames.FromEnum(VelnetoBlankPageModes.None);
                    break;
                case VELNETO_STREAK_REMOVAL:
                    expand = property_grid[VELNETO_STREAK_REMOVAL].Checked;
                    break;
                default:
                    break;
            }
            // The value is used only for Expanded, never for Enabled or Visible.
            return expand;
        }
    }
}
