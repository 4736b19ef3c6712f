/*
 * Keeps the field editor's zone-location, checksum, regex, image-output and preprocessing controls
 * consistent with one another, and opens the secondary dialogs for this area. SetZoneLocations
 * parses a stored zone string into the Left/Top/Right/Bottom boxes. When the rectangle is complete
 * and non-zero, it unlocks the zone-based recognition types and the positioning options, and
 * ResetZoneLocations and the non-fixed branch of SetZoneLocation take them away again. The
 * Discovery and regex dialogs write their results back to the field only when the dialog reports
 * acceptance. Both checksum buttons go through TestModuloValue, which validates or calculates
 * depending on the checksum kind and whether the input contains '+'. The remaining handlers
 * enable, show or uncheck dependent controls, and three of them skip work while _isLoading is set.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Discovery.UI.Models;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Discovery.UI;
using PriraTor.Desktop.Discovery.UI.WinForms;
using PriraTor.Desktop.Discovery.UI.Wpf;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Discovery.Abstractions;
using PriraTor.Primitives.Extensions;
using PriraTor.Windows.Native;
using System;
using System.Linq;
using System.Windows.Forms;
using OcrWordListBrowser = PriraTor.Desktop.Discovery.OcrWordListBrowser;
using DiscoverySettings = PriraTor.Desktop.Discovery.UI.Wpf.DiscoverySettings;
using static PriraTor.Core.Common.ApplicationInstance;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class KfiField_Form : FenveTia
{
    /// <summary>
    /// Loads the coordinates held in _zoneLocations into the four edge text boxes. When all four
    /// edges are non-zero, it adds the zone-only recognition types and enables the positioning
    /// overrides. An empty value resets everything through ResetZoneLocations. Any parse failure is
    /// logged rather than shown, and the cursor is restored in every case.
    /// </summary>
    private void SetZoneLocations()
    {
        try
        {
            // Set before the work and restored in the finally block, so an exception cannot leave
            // the form showing the wait cursor.
            Cursor = Cursors.WaitCursor;

            if (string.IsNullOrEmpty(_zoneLocations) == false)
            {
                // Added to allow handling for a ZoneLocations value that ends in a colon.
                if (_zoneLocations.Trim().EndsWith(":"))
                {
                    // Drops the trailing colon so that the last segment after splitting is the
                    // coordinate list. For example, "1:10,20,30,40:" becomes "1:10,20,30,40";
                    // without this step the last segment would be empty and the coordinate
                    // assignment below would be skipped.
                    _zoneLocations = _zoneLocations[..(_zoneLocations.Trim().Length - 1)];
                }

                // Only the final colon-separated segment is treated as coordinates; earlier
                // segments are ignored here.
                var _temp = _zoneLocations.Split(':');

                if (_temp.Length > 0 == true && string.IsNullOrEmpty(_temp[_temp.Length - 1]) == false)
                {
                    // The coordinates are expected in the order left, top, right, bottom. Fewer
                    // than four values or non-numeric text throws from int.Parse or the indexer,
                    // and the catch below logs it.
                    var _coords = _temp[_temp.Length - 1].Split(',');

                    // Zero or negative values are written as "0" and positive values keep their
                    // original text. For example, "10,-5,300,400" gives Left "10", Top "0", Right
                    // "300", Bottom "400".
                    Left_TextBox.Text = int.Parse(_coords[0]) > 0 ? _coords[0] : "0";
                    Top_TextBox.Text = int.Parse(_coords[1]) > 0 ? _coords[1] : "0";
                    Right_TextBox.Text = int.Parse(_coords[2]) > 0 ? _coords[2] : "0";
                    Bottom_TextBox.Text = int.Parse(_coords[3]) > 0 ? _coords[3] : "0";
                }

                // A single zero edge counts as no zone, so the recognition types and overrides are
                // left as they were. If the coordinate step was skipped, the boxes still hold
                // their earlier text.
                if (Left_TextBox.Text != "0" && Top_TextBox.Text != "0" && Right_TextBox.Text != "0" && Bottom_TextBox.Text != "0")
                {
                    // Each Contains check prevents duplicate entries when this method runs more
                    // than once for the same field.
                    if (RecognitionType_ComboBox.Items.Contains(OCR_TAB_NAME) == false)
                    {
                        RecognitionType_ComboBox.Items.Add(OCR_TAB_NAME);
                    }

                    if (RecognitionType_ComboBox.Items.Contains(OMR_TAB_NAME) == false)
                    {
                        RecognitionType_ComboBox.Items.Add(OMR_TAB_NAME);
                    }

                    if (RecognitionType_ComboBox.Items.Contains(ICR_TAB_NAME) == false)
                    {
                        RecognitionType_ComboBox.Items.Add(ICR_TAB_NAME);
                    }

                    if (RecognitionType_ComboBox.Items.Contains(BCR_TAB_NAME) == false)
                    {
                        RecognitionType_ComboBox.Items.Add(BCR_TAB_NAME);
                    }

                    if (RecognitionType_ComboBox.Items.Contains(LINE_MARK_RECOGNITION_TAB_NAME) == false)
                    {
                        RecognitionType_ComboBox.Items.Add(LINE_MARK_RECOGNITION_TAB_NAME);
                    }

                    OverrideZonePosition_Label.Enabled = true;
                    // The page box is taken from _zonePageNumber only when a full zone is present;
                    // ResetZoneLocations sets it back to "1".
                    Page_TextBox.Text = _zonePageNumber.ToString();
                    PositionRelativeToCorner_CheckBox.Enabled = true;
                    PositionRelativeToZone_CheckBox.Enabled = true;
                    // The zone combo follows its checkbox, so it stays disabled unless
                    // relative-to-zone positioning is already checked.
                    PositionRelativeToZone_ComboBox.Enabled = PositionRelativeToZone_CheckBox.Checked;
                }
            }
            else
            {
                ResetZoneLocations();
            }

            // Repaints the template viewer so that it reflects the new coordinates, then lets
            // EnableDisableTestButton react to the changed state.
            Template_ImageXView.Refresh();
            EnableDisableTestButton();
        }
        catch (Exception ex)
        {
            Logger.LogError(_logger, "{ex}", ex);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Undoes the enabling branch of SetZoneLocations. It zeroes all four edges, removes the five
    /// zone-only recognition types if present, sets the page back to "1", and disables and unchecks
    /// both positioning options.
    /// </summary>
    private void ResetZoneLocations()
    {
        Left_TextBox.Text = "0";
        Top_TextBox.Text = "0";
        Right_TextBox.Text = "0";
        Bottom_TextBox.Text = "0";

        if (RecognitionType_ComboBox.Items.Contains(OCR_TAB_NAME) == true)
        {
            RecognitionType_ComboBox.Items.Remove(OCR_TAB_NAME);
        }

        if (RecognitionType_ComboBox.Items.Contains(OMR_TAB_NAME) == true)
        {
            RecognitionType_ComboBox.Items.Remove(OMR_TAB_NAME);
        }

        if (RecognitionType_ComboBox.Items.Contains(ICR_TAB_NAME) == true)
        {
            RecognitionType_ComboBox.Items.Remove(ICR_TAB_NAME);
        }

        if (RecognitionType_ComboBox.Items.Contains(BCR_TAB_NAME) == true)
        {
            RecognitionType_ComboBox.Items.Remove(BCR_TAB_NAME);
        }

        if (RecognitionType_ComboBox.Items.Contains(LINE_MARK_RECOGNITION_TAB_NAME) == true)
        {
            RecognitionType_ComboBox.Items.Remove(LINE_MARK_RECOGNITION_TAB_NAME);
        }

        OverrideZonePosition_Label.Enabled = false;
        Page_TextBox.Text = "1";
        PositionRelativeToCorner_CheckBox.Enabled = false;
        // Unchecking as well as disabling ensures that a stale relative-position choice is not
        // kept for a field that no longer has a zone.
        PositionRelativeToCorner_CheckBox.Checked = false;
        PositionRelativeToZone_CheckBox.Enabled = false;
        PositionRelativeToZone_CheckBox.Checked = false;
        PositionRelativeToZone_ComboBox.Enabled = false;
    }

    private void ZoneReset_Button_Click(object sender, EventArgs e)
    {
        // Reset the zone coordinates
        ResetZoneLocations();
    }

    /// <summary>
    /// Opens the Discovery tuning dialog on a copy of the current field and puts that copy into
    /// _kfi.Fields only when the dialog returns true. Cancelling leaves the stored field untouched.
    /// </summary>
    private void OpenDiscoveryForm()
    {
        // Held for the whole method and disposed on return, which is after the modal dialog below
        // has closed.
        using var windowEffect = new TransparentWindowEffect(Handle);

        // Save settings first so that correct state of Discovery will be passed onto next dialog,
        // If the user cancels out of the secondary dialog, then the UI state will be OK to pick up,
        SaveDiscoverySettings();

        // The presenter and the profile repository both receive this clone, so edits made in the
        // dialog affect CurrentField only through the assignment after ShowDialog.
        KfiFieldConfiguration modified_kfi_field = CurrentField.DeepClone();

        // The active viewer document is passed on only when it belongs to this same Kfi; otherwise
        // the presenter receives null.
        ActiveViewerDocument? active_viewer_document = ActiveViewerDocumentForKfiOrNull();

        Logger.LogInformation(_logger, "Showing Discovery Settings Editor");

        IDiscoveryProfileRepository profile_repository = DiscoveryUIServices.Instance
            .CreateProfileRepositoryFactoryForUI(_appContext, _logger).Create(modified_kfi_field);

        var position_settings = new WindowPositionFromSettings(
            _appContext.ConfigFile,
            Handle,
            _logger
        );

        var tuning_ps = new DiscoverySettings.DiscoverySettingsPresenter(
            _kfi,
            modified_kfi_field,
            profile_repository,
            _placeholderReplacer,
            KfiClipboardData.Instance,
            _itemProgressFactory,
            _appContext,
            ApplicationInfo,
            active_viewer_document,
            _eventNotifier,
            position_settings,
            _memoryServices,
            _logger
        );

        if (tuning_ps.ShowDialog() == true)
        {
            // Replace the field with the tuned version
            _kfi.Fields[_currentFieldIndex] = modified_kfi_field;
        }

        Logger.LogInformation(_logger, "Closing Discovery Settings Editor");
    }

    /// <summary>
    /// Returns _activeViewerDocument only when it has a Kfi whose Uid equals _kfi.Meta.Uid,
    /// compared case-insensitively under the current culture. In all other cases it returns null.
    /// </summary>
    private ActiveViewerDocument? ActiveViewerDocumentForKfiOrNull()
    {
        if (_activeViewerDocument is null ||
            _activeViewerDocument.Kfi is null)
        {
            return null;
        }

        if (string.Equals(_activeViewerDocument.Kfi.Uid, _kfi.Meta.Uid, StringComparison.CurrentCultureIgnoreCase))
        {
            return _activeViewerDocument;
        }

        return null;
    }

    /// <summary>
    /// The combo's SelectedIndex is cast straight to ChecksumValidationTypes, so the item order in
    /// the combo must match the enum's numeric values.
    /// </summary>
    private void TestChecksum_Button_Click(object sender, EventArgs e)
    {
        ChecksumValidationTypes checksum_validation_type = (ChecksumValidationTypes)BarcodeChecksumValidationType_ComboBox.SelectedIndex;
        TestModuloValue(checksum_validation_type, Modulo_TextBox.Text, WeightingMask_TextBox.Text);
    }

    /// <summary>
    /// Prompts the user for a value and either validates it or calculates its checksum. The mode
    /// depends on the checksum type and on whether the input contains '+'. Errors from ChecksumUtil
    /// are caught and shown as warnings.
    /// </summary>
    private void TestModuloValue(ChecksumValidationTypes checksum_validation_type, string modulo_value, string weighting_mask)
    {
        // Driven by the checksum integer value; -1 is passed on when the value cannot be parsed.
        int checksum_modulo = ToInt32(modulo_value, -1);
        // Used only in the Modulo prompt. For example, a mask of "1212" gives 4, so the prompt
        // asks for 5 digits to test or 4 digits to calculate.
        int mask_length = weighting_mask.Length;

        string test_title = string.Empty;
        string input_options = string.Empty;
        string input_result = string.Empty;

        bool ignore_plus_sign = false;

        // A type with no matching case leaves the title and prompt empty, and it still goes on to
        // the input box.
        switch (checksum_validation_type)
        {
            case ChecksumValidationTypes.Modulo:
                test_title = $"Modulo Checksum Tester/Calculator";
                input_options = $"To test a value, enter {mask_length + 1} digits (data + checksum)\n\nTo calculate a checksum, enter {mask_length} digits (data only).";
                break;

            case ChecksumValidationTypes.Luhn:
                test_title = $"Luhn Checksum Tester/Calculator";
                input_options = $"To test a value, enter number + checksum (i.e. 4564+5).\n\nTo calculate a checksum, enter number only (i.e. 4564).";
                break;

            case ChecksumValidationTypes.Abn:
                test_title = $"ABN Checksum Tester";
                input_options = $"Enter an Australian Business Number (ABN) to validate.";
                // ABN and IRD only support validation, so input of these types is always validated
                // and is passed through without removing '+'.
                ignore_plus_sign = true;
                break;

            case ChecksumValidationTypes.Ird:
                test_title = $"IRD Checksum Tester";
                input_options = $"Enter a New Zealand GST Number (IRD) to validate.";
                ignore_plus_sign = true;
                break;
        }

        // Cancelling the input box does nothing; only OK continues.
        if (InputBox_Dialog.InputBox(input_options, test_title, ref input_result) == DialogResult.OK)
        {
            if (string.IsNullOrEmpty(input_result) == true)
            {
                LoggingNotification.LogWarningAndShowUser("Input text cannot be blank.", test_title);
                return;
            }

            // For Modulo and Luhn, a '+' separates the data from the expected checksum. For
            // example, "4564+5" has every '+' removed to give "45645", which is then validated.
            if (ignore_plus_sign == true || input_result.Contains('+') == true)
            {
                try
                {
                    if (ignore_plus_sign == false)
                    {
                        input_result = input_result.Replace("+", string.Empty);
                    }

                    if (ChecksumUtil.IsChecksumValid(checksum_validation_type, input_result, _logger, checksum_modulo, weighting_mask))
                    {
                        LoggingNotification.LogInformationAndShowUser("Checksum is valid", test_title);
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser("Checksum is invalid", test_title);
                    }
                }
                catch (Exception ex)
                {
                    LoggingNotification.LogWarningAndShowUser("Checksum validation error: " + ex.Message, test_title);
                }
            }
            else
            {
                // no + sign, assume user wants checksum of value

                try
                {
                    char checksum = ChecksumUtil.GetChecksum(checksum_validation_type, input_result, checksum_modulo, weighting_mask);
                    // The result message is shown with an empty caption, unlike the other messages
                    // in this method, which use test_title.
                    LoggingNotification.LogInformationAndShowUser("Checksum is " + checksum, string.Empty);
                }
                catch (Exception ex)
                {
                    LoggingNotification.LogWarningAndShowUser("Get checksum error: " + ex.Message, test_title);
                }
            }
        }
    }

    /// <summary>
    /// Same tester as TestChecksum_Button_Click, but driven by the input-side checksum type, modulo
    /// and weighting mask controls.
    /// </summary>
    private void InputTestChecksum_TextBox_Click(object sender, EventArgs e)
    {
        ChecksumValidationTypes checksum_validation_type = (ChecksumValidationTypes)InputChecksumValidationType_ComboBox.SelectedIndex;
        TestModuloValue(checksum_validation_type, InputModulo_TextBox.Text, InputWeightingMask_TextBox.Text);
    }

    /// <summary>
    /// Sets the start colour components back to 0. The end and "to" buttons below do the same for
    /// their own RGB boxes.
    /// </summary>
    private void StartReset_Button_Click(object sender, EventArgs e)
    {
        StartRed_TextBox.Text = "0";
        StartGreen_TextBox.Text = "0";
        StartBlue_TextBox.Text = "0";
    }

    private void EndReset_Button_Click(object sender, EventArgs e)
    {
        EndRed_TextBox.Text = "0";
        EndGreen_TextBox.Text = "0";
        EndBlue_TextBox.Text = "0";
    }

    private void ToReset_Button_Click(object sender, EventArgs e)
    {
        ToRed_TextBox.Text = "0";
        ToGreen_TextBox.Text = "0";
        ToBlue_TextBox.Text = "0";
    }

    /// <summary>
    /// Opens the regex editor for either the input-replace or the output-replace settings of the
    /// current field. It reads the pairs from the matching text box and writes them back only when
    /// the user accepts.
    /// </summary>
    private void ShowRegexForm(bool using_input)
    {
        // The field index is shown one-based, so _currentFieldIndex 0 appears as "Field 1".
        string title = $"{ApplicationInfo.ApplicationName} - Edit Regex for Field {_currentFieldIndex + 1} ({CurrentField.Name})";

        if (using_input)
        {
            // The pairs come from the comma-separated text box through SplitExtended, with '"'
            // passed as the quote character so that quoted pairs can contain commas.
            RegexEditOptions options = new RegexEditOptions(
                RegexModes.InputReplace,
                string.Empty,
                CurrentField.UseInputReplaceRegex,
                InputReplaceTextUsingRegex_TextBox.Text.SplitExtended(",", true, -1, StringComparison.CurrentCulture, '"').ToList(),
                LineEndings.CRLF
            );

            using RegexEdit_Form dlg = new RegexEdit_Form(_appContext, options, _logger);
            if (dlg.ShowRegexEditor(this, title) == DialogResult.OK)
            {
                CurrentField.UseInputReplaceRegex = options.UseRegexChecked;
                // Each pair is wrapped in double quotes and the pairs are joined with commas. This
                // produces the same format that the split above reads back, so the value
                // round-trips through repeated edits.
                InputReplaceTextUsingRegex_TextBox.Text = string.Join(",", options.ReplaceRegexPairs.SurroundWithQuotes("\""));
            }
        }
        else
        {
            // Mirrors the input branch, but uses the output-replace mode, flag and text box.
            RegexEditOptions options = new RegexEditOptions(
                RegexModes.OutputReplace,
                string.Empty,
                CurrentField.UseOutputReplaceRegex,
                OutputReplaceTextRegex_TextBox.Text.SplitExtended(",", true, -1, StringComparison.CurrentCulture, '"').ToList(),
                LineEndings.CRLF
            );

            using RegexEdit_Form dlg = new RegexEdit_Form(_appContext, options, _logger);
            if (dlg.ShowRegexEditor(this, title) == DialogResult.OK)
            {
                CurrentField.UseOutputReplaceRegex = options.UseRegexChecked;
                OutputReplaceTextRegex_TextBox.Text = string.Join(",", options.ReplaceRegexPairs.SurroundWithQuotes("\""));
            }
        }
    }

    private void MarkupSettings_Button_Click(object sender, EventArgs e)
    {
        using FieldMarkup_Dialog dlg = new(_appContext, _logger);
        var kfiField = CurrentField;
        // The dialog receives CurrentField itself, and its result is not checked here.
        dlg.ShowDialog(this, kfiField);
    }

    private void Validation_Button_Click(object sender, EventArgs e)
    {
        using KfiFieldValidation_Form form = new KfiFieldValidation_Form(_appContext, _eventNotifier, _logger);
        // Opens the validation editor as a modal dialog for the current field, passing the current
        // integration and its connection settings.
        form.ShowDialog(this, _kfi, CurrentField, _placeholderReplacer, _currentIntegration, GetIntegrationConnectionSettings(), _itemProgressFactory);
    }

    /// <summary>
    /// Lets the user pick a recognised word from the last field test and shows it as the test
    /// result. Without an earlier test run, _lastTestKfiContext is null and this only logs a
    /// warning.
    /// </summary>
    private void BrowseDiscoveryOCRWorkList_Button_Click(object sender, EventArgs e)
    {
        if (_lastTestKfiContext is null)
        {
            Logger.LogWarning(_logger, "Unable to browse Discovery OCR words, no field processing info found");
            return;
        }

        // The field is taken from the last test context at the current index, not from
        // CurrentField, so it carries that run's recognition data.
        var kfi_field = _lastTestKfiContext.Fields[_currentFieldIndex];

        OcrWordListBrowser browser = new OcrWordListBrowser(_logger);
        var result = browser.Execute(kfi_field, _appContext, new WrappedWindowReference(this));

        // Item1 reports whether a word was chosen and Item2 holds that word; with no choice, the
        // result boxes are left unchanged.
        if (result.Item1 == true)
        {
            // The chosen text goes through the field's validation and its cleansed form is shown,
            // while the raw text goes to the recognition result box.
            AfterValidation_TextBox.Text = FieldValidation.ValidateRecognitionValue(
                _lastTestKfiContext,
                kfi_field,
                _placeholderReplacer,
                result.Item2.Text,
                null,
                _logger).CleansedText;

            RecognitionResult_TextBox.Text = result.Item2.Text;

            var hasValidationText = !string.IsNullOrEmpty(AfterValidation_TextBox.Text);
            // Confidence is shown only when validation left some text; the fill box is cleared
            // because a picked word has no fill value.
            TestConfidence_TextBox.Text = hasValidationText
                ? result.Item2.MinimumCharacterConfidence.ToString()
                : string.Empty;
            TestFill_TextBox.Text = string.Empty;
        }
    }

    private void InputRegexEdit_Button_Click(object sender, EventArgs e)
    {
        ShowRegexForm(true);
    }

    private void OutputRegexEdit_Button_Click(object sender, EventArgs e)
    {
        ShowRegexForm(false);
    }

    /// <summary>
    /// Keeps corner-relative positioning exclusive of zone-relative positioning and of whole-page
    /// search. Unchecking this box does not check the others.
    /// </summary>
    private void PositionRelativeToCorner_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (PositionRelativeToCorner_CheckBox.Checked)
        {
            PositionRelativeToZone_CheckBox.Checked = false;
            SearchEntirePage_CheckBox.Checked = false;
        }
    }

    /// <summary>
    /// Unchecking PositionRelativeToZone_CheckBox from the corner handler runs this handler, which
    /// also disables the zone combo and the move checkboxes.
    /// </summary>
    private void PositionRelativeToZone_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        PositionRelativeToZone_ComboBox.Enabled = PositionRelativeToZone_CheckBox.Checked;
        MoveZoneHorizontally_CheckBox.Enabled = PositionRelativeToZone_CheckBox.Checked;
        MoveZoneVertically_CheckBox.Enabled = PositionRelativeToZone_CheckBox.Checked;

        if (PositionRelativeToZone_CheckBox.Checked)
        {
            PositionRelativeToCorner_CheckBox.Checked = false;
            SearchEntirePage_CheckBox.Checked = false;
        }
    }

    /// <summary>
    /// Enables the separate-image output controls only while the option is checked.
    /// </summary>
    private void OutputAsSeparateImage_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        FieldImageMinSizeInBytes_Label.Enabled = OutputAsSeparateImage_CheckBox.Checked;
        FieldImageMinSizeInBytes_TextBox.Enabled = OutputAsSeparateImage_CheckBox.Checked;
        FieldImageOutputPath_Label.Enabled = OutputAsSeparateImage_CheckBox.Checked;
        FieldImageOutputPath_TextBox.Enabled = OutputAsSeparateImage_CheckBox.Checked;
        FieldImageOutputPath_Button.Enabled = OutputAsSeparateImage_CheckBox.Checked;
        FieldImageOutputType_ComboBox.Enabled = OutputAsSeparateImage_CheckBox.Checked;
        FieldImageFileName_Label.Enabled = OutputAsSeparateImage_CheckBox.Checked;
        FieldImageFileName_ComboBox.Enabled = OutputAsSeparateImage_CheckBox.Checked;
        // The custom file name controls also require the file name combo to be on its first item
        // or to have no selection (index 0 or -1).
        FieldImageCustomFileName_TextBox.Enabled = OutputAsSeparateImage_CheckBox.Checked && FieldImageFileName_ComboBox.SelectedIndex < 1;
        FieldImageCustomFileName_ComboBox.Enabled = OutputAsSeparateImage_CheckBox.Checked && FieldImageFileName_ComboBox.SelectedIndex < 1;
        EditInSecondaryViewer_CheckBox.Enabled = OutputAsSeparateImage_CheckBox.Checked;
        ExpandToWholePage_CheckBox.Enabled = OutputAsSeparateImage_CheckBox.Checked;

        if (OutputAsSeparateImage_CheckBox.Checked == false)
        {
            // Unchecking these child options when the parent is off runs their own handlers, so
            // EditInSecondaryViewer's caption and offset controls are disabled as well.
            EditInSecondaryViewer_CheckBox.Checked = false;
            ExpandToWholePage_CheckBox.Checked = false;
        }
    }

    private void EditInSecondaryViewer_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        ViewerCaption_Label.Enabled = EditInSecondaryViewer_CheckBox.Checked;
        ViewerCaption_TextBox.Enabled = EditInSecondaryViewer_CheckBox.Checked;
        ZoneBorderOffset_Label.Enabled = EditInSecondaryViewer_CheckBox.Checked;
        ZoneBorderOffset_TextBox.Enabled = EditInSecondaryViewer_CheckBox.Checked;
    }

    private void DynamicLocation_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        // Applies the fixed or non-fixed zone state before EnableDisableAdvancedRecognitionOptions
        // runs.
        SetZoneLocation();
        EnableDisableAdvancedRecognitionOptions();
    }

    /// <summary>
    /// In fixed mode this enables the coordinate group, and it enables the positioning overrides
    /// only when Bottom is not "0". This checks a single edge, unlike the four-edge check in
    /// SetZoneLocations. In non-fixed mode it clears the page, the coordinates, the overrides and
    /// the template name.
    /// </summary>
    private void SetZoneLocation()
    {
        if (FixedCoordinates_RadioButton.Checked)
        {
            FixedLocation_GroupBox.Enabled = true;

            if (Bottom_TextBox.Text == "0")
            {
                OverrideZonePosition_Label.Enabled = false;
                PositionRelativeToCorner_CheckBox.Enabled = false;
                PositionRelativeToCorner_CheckBox.Checked = false;
                PositionRelativeToZone_CheckBox.Enabled = false;
                PositionRelativeToZone_CheckBox.Checked = false;
                PositionRelativeToZone_ComboBox.Enabled = false;
            }
            else
            {
                OverrideZonePosition_Label.Enabled = true;
                PositionRelativeToCorner_CheckBox.Enabled = true;
                PositionRelativeToZone_CheckBox.Enabled = true;
                PositionRelativeToZone_ComboBox.Enabled = PositionRelativeToZone_CheckBox.Checked;
            }
        }
        else
        {
            FixedLocation_GroupBox.Enabled = false;
            // Leaving fixed mode discards the rectangle entirely, so switching back to fixed mode
            // does not restore earlier coordinates.
            Page_TextBox.Text = "1";
            Left_TextBox.Text = "0";
            Top_TextBox.Text = "0";
            Right_TextBox.Text = "0";
            Bottom_TextBox.Text = "0";
            OverrideZonePosition_Label.Enabled = false;
            PositionRelativeToCorner_CheckBox.Enabled = false;
            PositionRelativeToCorner_CheckBox.Checked = false;
            PositionRelativeToZone_CheckBox.Enabled = false;
            PositionRelativeToZone_CheckBox.Checked = false;
            PositionRelativeToZone_ComboBox.Enabled = false;
            TemplateName_Label.Text = string.Empty;
        }
    }

    /// <summary>
    /// If this is associated with the use of 'Fixed Location' checkedbox is required due to a timing issue when using "Discovery"
    /// when "Discovery" is set as to correctly tune the field location and the user does not perform a single mouse click in the image viewer
    /// before performing a "Test Field"
    /// Also set in code when using the "Discovery" field option as the user does tends to perform a single mouse click in the image viewer
    /// So in this case the group enabled is based on the fixed location.
    /// </summary>
    private void FixedCoordinates_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        // Skipped while the form is loading, so that a radio change during population does not
        // reset the coordinates that were just loaded.
        if (_isLoading is false)
        {
            SetZoneLocation();
        }
    }

    /// <summary>
    /// The ODBC output button and the first-page-only option apply only when a SQL statement will
    /// be executed.
    /// </summary>
    private void ExecuteSQLStatement_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        OutputODBC_Button.Enabled = ExecuteSQLStatement_CheckBox.Checked;
        ExecuteForFirstPageOnly_CheckBox.Enabled = ExecuteSQLStatement_CheckBox.Checked;
    }

    private void PerformBoxLineRemoval_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (_isLoading) // performed in UpdateCurrentSettings()
        {
            return;
        }

        UpdateLineRemovalControls();
    }

    /// <summary>
    /// Enables and then shows or hides every box and line removal setting according to the
    /// checkbox. It is also called during settings load because the checkbox handler returns early
    /// while loading.
    /// </summary>
    private void UpdateLineRemovalControls()
    {
        bool is_checked = PerformBoxLineRemoval_CheckBox.Checked;

        // update the controls - inefficiently enough, these all affect the UI even though invisible so we should do them all firt then all visiblity....

        RemoveHLinesMinLength_Label.Enabled = is_checked;
        RemoveHLinesMinLength_TextBox.Enabled = is_checked;
        RemoveVLinesMinLength_Label.Enabled = is_checked;
        RemoveVLinesMinLength_TextBox.Enabled = is_checked;
        RemoveLinesMaxThickness_Label.Enabled = is_checked;
        RemoveLinesMaxThickness_TextBox.Enabled = is_checked;
        LineMaxGap_Label.Enabled = is_checked;
        RemoveLinesMaxGap_TextBox.Enabled = is_checked;
        RemoveLinesCharacterRepairSize_Label.Enabled = is_checked;
        RemoveLinesCharacterRepairSize_TextBox.Enabled = is_checked;
        RemoveLinesMinimumAspectRatio_Label.Enabled = is_checked;
        RemoveLinesMinimumAspectRatio_TextBox.Enabled = is_checked;

        // Every SuspendLayout must be paired with the ResumeLayout at the end, or the flow panel
        // stops laying out its children.
        LineRemovalOptions_FlowLayoutPanel.SuspendLayout();

        // update the visibility / will reflect in enabled property anyhow - do after above, avoids reflow
        RemoveHLinesMinLength_Label.Visible = is_checked;
        RemoveHLinesMinLength_TextBox.Visible = is_checked;
        RemoveVLinesMinLength_Label.Visible = is_checked;
        RemoveVLinesMinLength_TextBox.Visible = is_checked;
        RemoveLinesMaxThickness_Label.Visible = is_checked;
        RemoveLinesMaxThickness_TextBox.Visible = is_checked;
        LineMaxGap_Label.Visible = is_checked;
        RemoveLinesMaxGap_TextBox.Visible = is_checked;
        RemoveLinesCharacterRepairSize_Label.Visible = is_checked;
        RemoveLinesCharacterRepairSize_TextBox.Visible = is_checked;
        RemoveLinesMinimumAspectRatio_Label.Visible = is_checked;
        RemoveLinesMinimumAspectRatio_TextBox.Visible = is_checked;

        LineRemovalOptions_FlowLayoutPanel.ResumeLayout();
    }

    private void PerformCombRemoval_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (_isLoading) // performed in UpdateCurrentSettings()
        {
            return;
        }

        UpdateCombRemovalControls();
    }

    /// <summary>
    /// Same pattern as UpdateLineRemovalControls, applied to the comb removal spacing, thickness
    /// and height settings inside their own flow panel.
    /// </summary>
    private void UpdateCombRemovalControls()
    {
        bool is_checked = PerformCombRemoval_CheckBox.Checked;

        // update the controls - inefficiently enough, these all affect the UI even though invisible so we should do them all firt then all visiblity....
        Spacing_Label.Enabled = is_checked;
        Spacing_TextBox.Enabled = is_checked;
        Thickness_Label.Enabled = is_checked;
        Thickness_TextBox.Enabled = is_checked;
        Height_Label.Enabled = is_checked;
        Height_TextBox.Enabled = is_checked;

        CombRemovalOptions_FlowLayoutPanel.SuspendLayout();

        // update the visibility / will reflect in enabled property anyhow - do after above, avoids reflow
        Spacing_Label.Visible = is_checked;
        Spacing_TextBox.Visible = is_checked;
        Thickness_Label.Visible = is_checked;
        Thickness_TextBox.Visible = is_checked;
        Height_Label.Visible = is_checked;
        Height_TextBox.Visible = is_checked;

        CombRemovalOptions_FlowLayoutPanel.ResumeLayout();
    }

    private void SelectRecognitionMode(RecognitionMode_Enum recognition_mode)
    {
        // Only stores the mode; nothing is refreshed here.
        _recognitionMode = recognition_mode;
    }

    /// <summary>
    /// Enables each recognition engine option according to the license, and unchecks any option
    /// that becomes disabled so that a disabled radio button cannot stay selected.
    /// </summary>
    private void EnableDisableICROCRControls()
    {
        Using_Label.Enabled = true;

        // A general KFI license enables all three options. The ICR option and the combined ICR/OCR
        // option share the same condition, so they are always enabled together.
        bool icr_enabled = _appContext.License.LicensedForIcrKfi || _appContext.License.LicensedForKfi;
        bool ocr_enabled = _appContext.License.LicensedForOcrKfi || _appContext.License.LicensedForKfi;
        bool branded_enabled = _appContext.License.LicensedForIcrKfi || _appContext.License.LicensedForKfi;

        ICR_RadioButton.Enabled = icr_enabled;
        OCR_RadioButton.Enabled = ocr_enabled;
        ICROCR_RadioButton.Enabled = branded_enabled;

        if(icr_enabled == false)
        {
            ICR_RadioButton.Checked = false;
        }

        if(ocr_enabled == false)
        {
            OCR_RadioButton.Checked = false;
        }

        if(branded_enabled == false)
        {
            ICROCR_RadioButton.Checked = false;
        }

        // Runs after the radio states are settled so that the dependent options see the final
        // selection.
        EnableDisableICROCROptions();
    }

    private void DisplayList_ComboBox_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter moves focus to the add button rather than submitting anything directly.
        if (e.KeyCode == Keys.Enter)
        {
            DisplayAdd_Button.Focus();
        }
    }

    private void AsMarkupValue_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        MarkupSettings_Button.Enabled = AsMarkupValue_CheckBox.Checked;
    }

    /// <summary>
    /// Checking subfolder naming while an ODBC-populated list is set to load after matching turns
    /// off the ODBC population and warns the user. Other lookup types are left alone.
    /// </summary>
    private void UseSubfolderName_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (UseSubfolderName_CheckBox.Checked && DisplayPopulateUsingODBC_CheckBox.Checked && CurrentField.RebuildOdbcLookupList == OdbcLookupTypes.LoadListAfterMatching)
        {
            LoggingNotification.LogWarningAndShowUser("Disabling 'Populate List Using ODBC' option", string.Empty);
            DisplayPopulateUsingODBC_CheckBox.Checked = false;
        }
    }
}
