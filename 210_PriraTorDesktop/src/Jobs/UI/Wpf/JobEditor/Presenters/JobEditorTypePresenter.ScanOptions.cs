/*
 * Scan-options part of the job editor type presenter. It works out which scan controls are enabled
 * from the colour mode, the selected halftone and the scanner interface. It also sets paper size
 * visibility, dimensions and unit from the chosen paper size, and opens and summarises advanced
 * scanner settings. All methods read and write the shared ScanViewModel and use presenter state
 * such as the current scanner details and scan profile. Editing advanced settings first saves the
 * scan profile, then unloads scanner interfaces, shows a modal form and refreshes the summary,
 * logging any exception instead of rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows.Controls;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Models.Extensions;
using PriraTor.Core.Abstractions;
using PriraTor.Core.CommonObsolete.Repositories;
using PriraTor.Core.Profiles.Models;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;
using PriraTor.Desktop.Scanning;
using PriraTor.Drawing;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using PriraTor.Scanning;
using Microsoft.Extensions.Logging.Abstractions;
using Application = System.Windows.Application;
using Cursor = System.Windows.Input.Cursor;
using MessageBox = System.Windows.MessageBox;
using Timer = System.Timers.Timer;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Presenters
{
    internal partial class JobEditorTypePresenter : PresenterBaseDeprecated<JobTypeViewModel, UserControl>, IJobEditorTypePresenter
    {
        /// <summary>
        /// The short list holds only TIF and PDF.
        /// </summary>
        private static readonly string[] FILE_TYPE_LITE_OPTIONS = { "TIF", "PDF" };
        /// <summary>
        /// The full list adds other image formats plus word-processing, text and spreadsheet types.
        /// </summary>
        private static readonly string[] FILE_TYPE_OPTIONS = { "TIF", "PDF", "BMP", "GIF", "JPG", "JP2", "PNG", "DOC", "DOCX", "RTF", "TXT", "XLS", "XLSX" };

        /// <summary>
        /// Recomputes every Allows flag on the view model. Colour mode decides the capability-based
        /// flags, and the scanner interface gates dropout, dynamic threshold, ISIS speed and JPEG
        /// transfer.
        /// </summary>
        private void UpdateProfileViewModelOptions()
        {
            // The UI settings group is enabled exactly when UI settings are in use.
            ScanViewModel.EnableUiSettingsGroup = ScanViewModel.UseUiSettings;

            // With no current scanner details, a default ScannerDetails instance is read instead
            // of null.
            var scanner_details = _currentScannerDetails ?? new ScannerDetails();
            string halftone_name = ScanViewModel.SelectedHalfToneOption;

            HalftoneDetails halftone_details = null;
            if (scanner_details.SupportsHalftones)
            {
                // The halftone is matched by name, ignoring case under the current culture. No
                // match, or a scanner without halftone support, leaves it null, so the other
                // details are used.
                halftone_details = scanner_details.Halftones?.FirstOrDefault(i => string.Equals(i.HalftoneName, halftone_name, StringComparison.CurrentCultureIgnoreCase));
            }

            // Every flag starts false, so a colour mode not handled below disables all of them
            // except the interface-only flags.
            bool allows_halftone = false;
            bool allows_dynamic_threshold = false;
            bool allows_brightness = false;
            bool allows_contrast = false;
            bool allows_jpeg_transfer = false;
            bool allows_threshold = false;

            switch (ScanViewModel.SelectedColourOption)
            {
                // In bitonal mode, brightness, contrast and threshold come from the matched
                // halftone when there is one, and otherwise from the bitonal details.
                case PriraTor.Configuration.Models.ScanColourModes.Bitonal:
                {
                    allows_halftone = scanner_details.SupportsHalftones;
                    allows_dynamic_threshold = true;
                    if (halftone_details == null)
                    {
                        allows_brightness = scanner_details.BitonalDetails.SupportsBrightness;
                        allows_contrast = scanner_details.BitonalDetails.SupportsContrast;
                        allows_threshold = scanner_details.BitonalDetails.SupportsThreshold;
                    }
                    else
                    {
                        allows_brightness = halftone_details.SupportsBrightness;
                        allows_contrast = halftone_details.SupportsContrast;
                        allows_threshold = halftone_details.SupportsThreshold;
                    }
                    break;
                }

                // Grayscale allows JPEG transfer but never halftone or dynamic threshold.
                case PriraTor.Configuration.Models.ScanColourModes.Grayscale:
                {
                    allows_jpeg_transfer = true;
                    allows_brightness = scanner_details.GrayscaleDetails.SupportsBrightness;
                    allows_contrast = scanner_details.GrayscaleDetails.SupportsContrast;
                    allows_threshold = scanner_details.GrayscaleDetails.SupportsThreshold;
                    break;
                }

                // Colour mode also takes its three adjustments only from the colour details.
                case PriraTor.Configuration.Models.ScanColourModes.Colour:
                {
                    allows_jpeg_transfer = true;
                    allows_brightness = scanner_details.ColourDetails.SupportsBrightness;
                    allows_contrast = scanner_details.ColourDetails.SupportsContrast;
                    allows_threshold = scanner_details.ColourDetails.SupportsThreshold;
                    break;
                }

                // An automatic mode allows an adjustment if either the bitonal side (the halftone
                // when matched) or the colour side supports it. For example, bitonal without
                // contrast plus colour with contrast allows contrast.
                case PriraTor.Configuration.Models.ScanColourModes.AutomaticOrColour:
                {
                    allows_jpeg_transfer = true;
                    allows_halftone = scanner_details.SupportsHalftones;
                    allows_dynamic_threshold = true;
                    if (halftone_details == null)
                    {
                        allows_brightness = scanner_details.BitonalDetails.SupportsBrightness || scanner_details.ColourDetails.SupportsBrightness;
                        allows_contrast = scanner_details.BitonalDetails.SupportsContrast || scanner_details.ColourDetails.SupportsContrast;
                        allows_threshold = scanner_details.BitonalDetails.SupportsThreshold || scanner_details.ColourDetails.SupportsThreshold;
                    }
                    else
                    {
                        allows_brightness = halftone_details.SupportsBrightness || scanner_details.ColourDetails.SupportsBrightness;
                        allows_contrast = halftone_details.SupportsContrast || scanner_details.ColourDetails.SupportsContrast;
                        allows_threshold = halftone_details.SupportsThreshold || scanner_details.ColourDetails.SupportsThreshold;
                    }
                    break;
                }

                // This case works like the automatic colour case, with grayscale details in place
                // of colour.
                case PriraTor.Configuration.Models.ScanColourModes.AutomaticOrGrayscale:
                {
                    allows_jpeg_transfer = true;
                    allows_halftone = scanner_details.SupportsHalftones;
                    allows_dynamic_threshold = true;
                    if (halftone_details == null)
                    {
                        allows_brightness = scanner_details.BitonalDetails.SupportsBrightness || scanner_details.GrayscaleDetails.SupportsBrightness;
                        allows_contrast = scanner_details.BitonalDetails.SupportsContrast || scanner_details.GrayscaleDetails.SupportsContrast;
                        allows_threshold = scanner_details.BitonalDetails.SupportsThreshold || scanner_details.GrayscaleDetails.SupportsThreshold;
                    }
                    else
                    {
                        allows_brightness = halftone_details.SupportsBrightness || scanner_details.GrayscaleDetails.SupportsBrightness;
                        allows_contrast = halftone_details.SupportsContrast || scanner_details.GrayscaleDetails.SupportsContrast;
                        allows_threshold = halftone_details.SupportsThreshold || scanner_details.GrayscaleDetails.SupportsThreshold;
                    }
                    break;
                }
            }

            ScanViewModel.AllowsBrightness = allows_brightness;
            ScanViewModel.AllowsContrast = allows_contrast;
            // Dropout is allowed for any interface except WIA, whatever the colour mode.
            ScanViewModel.AllowsDropout = ScanViewModel.ScannerInterface != ViewModels.ScannerInterfaces.Wia;
            // Dynamic threshold needs both a mode that permits it and the TWAIN interface.
            ScanViewModel.AllowsDynamicThreshold = allows_dynamic_threshold && ScanViewModel.ScannerInterface == ViewModels.ScannerInterfaces.Twain;
            ScanViewModel.AllowsHalftone = allows_halftone;
            ScanViewModel.AllowsIsisSpeed = ScanViewModel.ScannerInterface == ViewModels.ScannerInterfaces.Isis;
            // JPEG transfer needs a non-bitonal-only mode and any interface other than WIA.
            ScanViewModel.AllowsJpegTransfer = allows_jpeg_transfer && ScanViewModel.ScannerInterface != ViewModels.ScannerInterfaces.Wia;
            // Must run after AllowsJpegTransfer is set. Quality is enabled only when transfer is
            // allowed and switched on, so colour over TWAIN with transfer off leaves quality
            // disabled.
            ScanViewModel.AllowsJpegQuality = ScanViewModel.AllowsJpegTransfer && ScanViewModel.JpegTransfer;
            ScanViewModel.AllowsThreshold = allows_threshold;
        }

        /// <summary>
        /// Sets paper dimension visibility, size and unit from the selected paper size name.
        /// </summary>
        private void UpdatePaperSizeOptions()
        {
            string paper_size = ScanViewModel.SelectedPaperSizeOption;

            switch (paper_size)
            {
                // Custom shows the editable inputs in inches and keeps whatever width and height
                // were already set.
                case "Custom":
                {
                    ScanViewModel.CustomPaperDimensionsVisible = true;
                    ScanViewModel.PaperDimensionsVisible = false;
                    ScanViewModel.PaperSizeUnit = "inches";
                    break;
                }

                // Auto hides both dimension groups and zeroes the stored width and height.
                case "Auto":
                {
                    ScanViewModel.CustomPaperDimensionsVisible = false;
                    ScanViewModel.PaperDimensionsVisible = false;
                    ScanViewModel.PaperHeight = 0;
                    ScanViewModel.PaperWidth = 0;
                    break;
                }

                default:
                {
                    ScanViewModel.CustomPaperDimensionsVisible = false;

                    // Named sizes come from the standard table. An unknown name hides the custom
                    // inputs but leaves the fixed-dimension visibility, size and unit as they
                    // were.
                    PaperDetails paper_details = StandardPaperSizes.GetPaperDetailsFromName(ScanViewModel.SelectedPaperSizeOption);
                    if (paper_details.PaperSize != PaperSizes.Unknown)
                    {
                        ScanViewModel.PaperDimensionsVisible = true;
                        ScanViewModel.PaperHeight = paper_details.PaperLength;
                        ScanViewModel.PaperWidth = paper_details.PaperWidth;

                        // The unit text changes only for inches or millimetres; any other unit
                        // keeps the previous text.
                        switch (paper_details.SizeUnit)
                        {
                            case PaperSizeUnits.Inches:
                            {
                                ScanViewModel.PaperSizeUnit = "inches";
                                break;
                            }

                            case PaperSizeUnits.Millimeters:
                            {
                                ScanViewModel.PaperSizeUnit = "mm";
                                break;
                            }
                        }
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Joins the two with a pipe, so "A" and "Colour" give "A|Colour".
        /// </summary>
        private static string ScannerAndMode(string scanner_name, string colour_mode)
        {
            return scanner_name + "|" + colour_mode;
        }

        private void GoToScanEnhancementProfile()
        {
            GoToEnhancementTabAndShowProfile(ScanViewModel.SelectedEnhancementProfile);
        }

        private bool CanGoToScanEnhancementProfile()
        {
            // "(none)" marks that no enhancement profile is selected, so there is nothing to
            // navigate to.
            return ScanViewModel.SelectedEnhancementProfile != "(none)";
        }

        private void EditAdvancedScanSettings()
        {
            try
            {
                // If saving the current scan profile fails, the method returns before scanner
                // interfaces are unloaded or the form is shown.
                if (!SaveScanProfileSettings(_currentScanProfile))
                    return;

                ScannerManager.Instance.UnloadAllScannerInterfaces();

                using (var custom_cap_form = new ScannerCustomCapabilities_Form(_appContext, _memoryServices, _logger))
                {
                    _logger.LogInformation("Showing ScannerCustomCapabilities_Form");
                    // The form gets a fresh placeholder replacer, the current scan profile and the
                    // editor window handle.
                    custom_cap_form.ShowDialog(MakePlaceholderReplacer(), _currentScanProfile, _jobEditor.GetWindowHandle());
                }

                // The summary is rebuilt from the profile after the modal form closes.
                UpdateAdvancedScanSettingsSummary();
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, so the editor stays open and the summary may not be
                // refreshed.
                LoggerExtensions.LogError(_logger, ex, ex.ToString());
            }
        }

        /// <summary>
        /// Writes the advanced settings summary text and the UsingAdvancedSettings flag.
        /// </summary>
        private void UpdateAdvancedScanSettingsSummary()
        {
            try
            {
                if (!ScanViewModel.EnableScanningUsingThisProfile)
                {
                    // When scanning with this profile is disabled, the summary shows "N/A" without
                    // reading the profile.
                    ScanViewModel.AdvancedSettingsSummary = "N/A";
                    ScanViewModel.UsingAdvancedSettings = false;
                }
                else
                {
                    List<string> advanced_settings_list;
                    ScanningUtil.GetAdvancedSettingDetails(_currentScanProfile, _currentScanProfile.ScannerDriverType, out advanced_settings_list, _logger);
                    // A null or empty list gives "Options: None". Otherwise the items are joined
                    // with commas, so A and B give "Options: A, B".
                    if (advanced_settings_list != null && advanced_settings_list.Any())
                    {
                        ScanViewModel.AdvancedSettingsSummary = "Options: " + string.Join(", ", advanced_settings_list);
                        ScanViewModel.UsingAdvancedSettings = true;
                    }
                    else
                    {
                        ScanViewModel.AdvancedSettingsSummary = "Options: None";
                        ScanViewModel.UsingAdvancedSettings = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures while building the summary are logged and leave the previous summary
                // text in place.
                LoggerExtensions.LogError(_logger, ex, ex.ToString());
            }
        }
    }
}
