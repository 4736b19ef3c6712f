/*
 * Copies the stored settings of CurrentField into the form's recognition, ICR filter, image
 * enhancement, processing and output controls, turning numbers, flags and enums into text, check
 * states and list selections. LoadRecognitionSettings builds the recognition type list from the
 * licence flags, pre-loads every per-type tab (ICR included), builds the line mark property grid
 * and then selects the stored type. The enhancement, processing and output loaders each end by
 * calling helpers that set control visibility or enabled state from the values just loaded.
 * CurrentField must be set before any loader runs. The recognition, enhancement, processing and
 * output loaders catch and log any exception, so a failure part way leaves the later controls of
 * that loader unset.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Models.Xml;
using PriraTor.Core.Common;
using PriraTor.Core.Models;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Core.Settings.Xml;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.DialogForms;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Messages.KfiFormEvents;
using PriraTor.UI.WinForms;
using PriraTor.Windows.WinForms.Extensions;
using PriraTor.Windows.WinForms.PropertyGrid;
using PdfProperties = PriraTor.Configuration.Models.KfiPdfPropertyTargets;


namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class KfiField_Form : FenveTia
{
    /// <summary>
    /// Sets the three engine radio buttons by direct comparison. If IcrEngineType matches none of
    /// Basic, Adaptive or Repair, all three end up unchecked.
    /// </summary>
    private void LoadICRSettings()
    {
        ICR_RadioButton.Checked = CurrentField!.IcrEngineType == IcrEngineTypes.Basic;
        OCR_RadioButton.Checked = CurrentField.IcrEngineType == IcrEngineTypes.Adaptive;
        ICROCR_RadioButton.Checked = CurrentField.IcrEngineType == IcrEngineTypes.Repair;

        ICROCRConfidence_TextBox.Text = CurrentField.IcrConfidenceThreshold.ToString();

        FormUtil.SafeComboBoxTextSelect(ICROCRLanguage_ComboBox, CurrentField.IcrLanguage);
        // The field type enum is turned into its display name before selection, and matching
        // ignores case under the current culture.
        FormUtil.SafeComboBoxTextSelect_Deprecated(RecognitionFieldType_ComboBox, IcrOcrFieldTypeToName(CurrentField.IcrFieldType), FIELD_TYPE_GENERAL, 0, StringComparison.CurrentCultureIgnoreCase);

        RecognitionFieldTypeRegex_TextBox.Text = CurrentField.IcrFieldTypeRegex;

        ICRSplitMergedChars_CheckBox.Checked = CurrentField.IcrSegmentationSplitMergedChars;
        ICRSplitOverlappingChars_CheckBox.Checked = CurrentField.IcrSegmentationSplitOverlappingChars;
        ICRMultipleTextLines_CheckBox.Checked = CurrentField.IcrSegmentationMultipleTextLines;

        OCRSplitOverlappingChars_CheckBox.Checked = CurrentField.OcrSegmentationSplitOverlappingChars;
        OCRMultipleTextLines_CheckBox.Checked = CurrentField.OcrSegmentationMultipleTextLines;

        // Every filter control is cleared first because the checks below return early in two
        // places. Without this reset, boxes checked for a previously loaded field would stay
        // checked.
        FilterCustom_TextBox.Text = string.Empty;

        FilterAll_CheckBox.Checked = false;
        FilterAlphaLower_CheckBox.Checked = false;
        FilterAlphaUpper_CheckBox.Checked = false;
        FilterArithmetic_CheckBox.Checked = false;
        FilterCurrency_CheckBox.Checked = false;
        FilterCustom_CheckBox.Checked = false;
        FilterDigits_CheckBox.Checked = false;
        FilterPunctuation_CheckBox.Checked = false;

        // If all of the low eight bits are set, only "All" is shown and no other filter is
        // examined. Example: 511 & 255 = 255, so All is checked and the method returns. 254 & 255
        // = 254, so it falls through.
        if ((CurrentField.IcrZoneRecSet & 255) == 255)
        {
            FilterAll_CheckBox.Checked = true;
            return;
        }

        // The custom filter is considered only when "All" did not apply. When it is used, the
        // custom text is shown and the individual bit checks below are skipped, even if
        // IcrZoneRecSet has bits set.
        if (CurrentField.UseCustomCharacterFilter)
        {
            FilterCustom_CheckBox.Checked = true;
            FilterCustom_TextBox.Text = CurrentField.CustomCharacterFilterValues;
            return;
        }

        //IcrZoneRecSet
        if ((CurrentField.IcrZoneRecSet & 4) == 4)//Digits
        {
            FilterDigits_CheckBox.Checked = true;
        }

        if ((CurrentField.IcrZoneRecSet & 32) == 32)//Arithmetic
        {
            FilterArithmetic_CheckBox.Checked = true;
        }

        // Currency needs both bit 16 and bit 256. Example: 16 alone gives 16 & 272 = 16, which is
        // not 272, so currency stays unchecked. 276 (256 + 16 + 4) checks currency and digits. Bit
        // 256 lies outside the 255 mask used for "All".
        if ((CurrentField.IcrZoneRecSet & (16 | 256)) == (16 | 256))//currency
        {
            FilterCurrency_CheckBox.Checked = true;
        }

        if ((CurrentField.IcrZoneRecSet & 1) == 1)//lower alpha
        {
            FilterAlphaLower_CheckBox.Checked = true;
        }

        if ((CurrentField.IcrZoneRecSet & 8) == 8)//punctuation
        {
            FilterPunctuation_CheckBox.Checked = true;
        }

        if ((CurrentField.IcrZoneRecSet & 2) == 2)//upper alpha
        {
            FilterAlphaUpper_CheckBox.Checked = true;
        }
    }

    /// <summary>
    /// "(None)" is always the first item and is selected up front. The stored type only replaces it
    /// when it is also licensed, so an unlicensed stored type leaves the list on "(None)". OCR is
    /// the one type added and selected without a licence check.
    /// </summary>
    private void LoadRecognitionSettings()
    {
        try
        {
            RecognitionType_ComboBox.Items.Clear();
            RecognitionType_ComboBox.Items.Add("(None)");
            RecognitionType_ComboBox.SelectedItem = "(None)";
            if (_appContext.License.LicensedForBcr)
                RecognitionType_ComboBox.Items.Add(BCR_TAB_NAME);
            if (_appContext.License.LicensedForDiscoverKfi)
                RecognitionType_ComboBox.Items.Add(DISCOVERY_TAB_NAME);
            RecognitionType_ComboBox.Items.Add(OCR_TAB_NAME);
            if (_appContext.License.LicensedForIcrKfi)
                RecognitionType_ComboBox.Items.Add(ICR_TAB_NAME);
            if (_appContext.License.LicensedForOmr)
                RecognitionType_ComboBox.Items.Add(OMR_TAB_NAME);
            if (_appContext.License.LicensedForMicr)
                RecognitionType_ComboBox.Items.Add(MICR_TAB_NAME);
            if (_appContext.License.LicensedForLineMarkRecognition)
                RecognitionType_ComboBox.Items.Add(LINE_MARK_RECOGNITION_TAB_NAME);

            _logger.LogDebug("Pre-loading Recognition settings to allow saving of defaults");
            // Every type's settings are loaded whatever type is selected, so each tab's controls
            // already hold the field's values, and defaults can be saved from any tab the user
            // switches to later.
            LoadBCRSettings();
            LoadDiscoverySettings();
            LoadMICRSettings();
            LoadOCRSettings();
            LoadOMRSettings();
            LoadICRSettings();

            // These are separate ifs rather than else-ifs. Because RecognitionType holds a single
            // value, at most one of them matches. Example: a field stored as Bcr on a licence
            // without BCR keeps "(None)", since no item was added for it either.
            if (CurrentField!.RecognitionType == RecognitionTypes.Bcr && _appContext.License.LicensedForBcr)
                RecognitionType_ComboBox.SelectedItem = BCR_TAB_NAME;
            if (CurrentField.RecognitionType == RecognitionTypes.Discovery && _appContext.License.LicensedForDiscoverKfi)
                RecognitionType_ComboBox.SelectedItem = DISCOVERY_TAB_NAME;
            if (CurrentField.RecognitionType == RecognitionTypes.Ocr)
                RecognitionType_ComboBox.SelectedItem = OCR_TAB_NAME;
            if (CurrentField.RecognitionType == RecognitionTypes.Icr && _appContext.License.LicensedForIcrKfi)
                RecognitionType_ComboBox.SelectedItem = ICR_TAB_NAME;
            if (CurrentField.RecognitionType == RecognitionTypes.Omr && _appContext.License.LicensedForOmr)
                RecognitionType_ComboBox.SelectedItem = OMR_TAB_NAME;
            if (CurrentField.RecognitionType == RecognitionTypes.Micr && _appContext.License.LicensedForMicr)
                RecognitionType_ComboBox.SelectedItem = MICR_TAB_NAME;


            //line mark searching
            RecognitionType_StackPanel.TabPages.Add(LINE_MARK_RECOGNITION_TAB_NAME);
            // The grid is cleared before rows are added, so repeated loads do not stack duplicate
            // rows. Each row is keyed by nameof of the matching CurrentField property.
            LineMarkRecognition_PropertyGrid.Clear();

            LineMarkRecognition_PropertyGrid.AddTextProperty(nameof(CurrentField.LineMarkRangeValues), string.Empty,
                "Enter the range of values for the line (ie. \"1-20\")", CurrentField.LineMarkRangeValues!, string.Empty,
                TextBoxValidations.None, "Range Values");

            // The rounding amount is shown as plain integer text and validated as digits, while
            // the three percentage rows below use the "0.00" format. Example: a
            // LineMarkBlockLengthPercent of 5 displays as "5.00".
            LineMarkRecognition_PropertyGrid.AddTextProperty(nameof(CurrentField.LineMarkRoundingAmount), string.Empty,
                "Enter the rounding amount to apply to marks, or leave as 0 to ignore",
                CurrentField.LineMarkRoundingAmount.ToString(), string.Empty,
                TextBoxValidations.Digits, "Rounding Amount");

            LineMarkRecognition_PropertyGrid.AddCheckBoxProperty(
                nameof(CurrentField.LineMarkAllowMultiple), string.Empty,
                "Check this to allow multiple marks to be found", CurrentField.LineMarkAllowMultiple, false, "Y", "N",
                "Allow Multiple");

            LineMarkRecognition_PropertyGrid.AddTextProperty(
                nameof(CurrentField.LineMarkValueDelimiter), string.Empty,
                "Enter the delimiter to use when multuple marks are found", CurrentField.LineMarkValueDelimiter!,
                string.Empty, TextBoxValidations.None, "Value Delimiter");

            LineMarkRecognition_PropertyGrid.AddTextProperty(
                nameof(CurrentField.LineMarkBlockLengthPercent), string.Empty,
                "Enter the length of block to check for marks, this is expressed as a percentage of the line length (ie. \"5.00\")",
                CurrentField.LineMarkBlockLengthPercent.ToString("0.00"), "0.00",
                TextBoxValidations.Decimal, "Block Length Percent");

            LineMarkRecognition_PropertyGrid.AddTextProperty(
                nameof(CurrentField.LineMarkMinimumFillPercent), string.Empty,
                "Enter the minimum fill percentage required for a block to be detected as a mark (ie. \"30.00\")",
                CurrentField.LineMarkMinimumFillPercent.ToString("0.00"), "0.00",
                TextBoxValidations.Decimal, "Minimum Fill Percent");

            LineMarkRecognition_PropertyGrid.AddTextProperty(
                nameof(CurrentField.LineMarkMaximumFillPercent), string.Empty,
                "Enter the maximum fill percentage allowed for a block to be detected as a mark (ie. \"70.00\"), leave this as 0 to ignore the maximum fill",
                CurrentField.LineMarkMaximumFillPercent.ToString("0.00"), "0.00",
                TextBoxValidations.Decimal, "Maximum Fill Percent");

            LineMarkRecognition_PropertyGrid.AddCheckBoxProperty(
                nameof(CurrentField.LineMarkDetectEndPoints), string.Empty,
                "Check this to restrict the search area to between the horizontal line start and end. Ignored if no horizontal line can be found.",
                CurrentField.LineMarkDetectEndPoints,
                false, "Y", "N", "Detect Endpoints");

            // The line mark selection needs the licence flag, like the other types. It comes after
            // the grid is built, so the grid is already filled when this tab becomes the
            // selection.
            if (CurrentField.RecognitionType == RecognitionTypes.Llmr && _appContext.License.LicensedForLineMarkRecognition)
                RecognitionType_ComboBox.SelectedItem = LINE_MARK_RECOGNITION_TAB_NAME;

            AllowMultipleAdhocSelections_CheckBox.Checked = CurrentField.AllowMultipleAdhocSelections;
            AdhocSelectionDelimiter_TextBox.Text = CurrentField.AdhocSelectionDelimiter;

            // The tab is chosen from the combo's display text, not from RecognitionType. An
            // unlicensed stored type therefore shows the "(None)" tab, and the enable/disable
            // helpers then run against that selection.
            SelectRecognitionTab(RecognitionType_ComboBox.Text);
            EnableDisableAdvancedRecognitionOptions();
            EnableDisableTestButton();
        }
        catch (Exception ex)
        {
            // Any exception in the steps above lands here and is only logged. Controls after the
            // failing step keep whatever they held before.
            _logger.LogError("{ex}", ex);
        }
    }

    private void LoadEnhancementSettings()
    {
        try
        {
            IcrMinCharacterHeight_TextBox.Text = CurrentField!.IcrMinimumCharacterHeight.ToString();
            IcrMaxCharacterHeight_TextBox.Text = CurrentField.IcrMaximumCharacterHeight.ToString();

            Thicken_CheckBox.Checked = CurrentField.EnableZoneEnhancementThicker;
            // Null custom value strings are shown as empty text rather than assigned as null.
            ThickenValues_TextBox.Text = CurrentField.EnhancementThickerCustomValues ?? string.Empty;
            Thin_CheckBox.Checked = CurrentField.EnableZoneEnhancementThinner;
            ThinValues_TextBox.Text = CurrentField.EnhancementThinnerCustomValues ?? string.Empty;
            DynamicallyThickenThin_CheckBox.Checked = CurrentField.UseDynamicEnhancement;

            Despeckle_CheckBox.Checked = CurrentField.EnableZoneDespeckle;
            Despeckle_TextBox.Text = CurrentField.ZoneDespecklePixels.ToString();

            Deskew_CheckBox.Checked = CurrentField.EnableZoneDeskew;

            Smooth_CheckBox.Checked = CurrentField.EnableZoneSmoothing;
            ShearAngle_TextBox.Text = CurrentField.ZoneShearAngle.ToString();

            // These values are cast to decimal and assigned to NumericUpDown controls. A value
            // outside a control's Minimum/Maximum makes WinForms throw, which the catch below
            // logs, and every later control stays unloaded.
            AdjustBrightness_NumericUpDown.Value = (decimal)CurrentField.AdjustBrightnessIntensity;

            Red_NumericUpDown.Value = (decimal)CurrentField.ColourLevelIntensity.Red;
            Green_NumericUpDown.Value = (decimal)CurrentField.ColourLevelIntensity.Green;
            Blue_NumericUpDown.Value = (decimal)CurrentField.ColourLevelIntensity.Blue;

            DotMatrix_CheckBox.Checked = CurrentField.EnableDotMatrix;

            FormUtil.SafeComboBoxTextSelect(NegateZoneImage_ComboBox, NegateZoneToString(CurrentField.NegateZone));
            ResizeHorizontally_TextBox.Text = CurrentField.ResizeZoneHorizontally.ToString();
            ResizeVertically_TextBox.Text = CurrentField.ResizeZoneVertically.ToString();

            PerformBoxLineRemoval_CheckBox.Checked = CurrentField.EnableZoneRemoveLines;
            RemoveHLinesMinLength_TextBox.Text = CurrentField.RemoveHLinesMinLength.ToString();
            RemoveVLinesMinLength_TextBox.Text = CurrentField.RemoveVLinesMinLength.ToString();
            RemoveLinesMaxThickness_TextBox.Text = CurrentField.ZoneRemoveLineLteWidthPixels.ToString();
            RemoveLinesMaxGap_TextBox.Text = CurrentField.ZoneRemoveLineMaxPixelGapWidth.ToString();
            RemoveLinesCharacterRepairSize_TextBox.Text = CurrentField.RemoveLinesCharacterRepairSize.ToString();
            RemoveLinesMinimumAspectRatio_TextBox.Text = CurrentField.RemoveLinesMinimumAspectRatio.ToString();

            PerformCombRemoval_CheckBox.Checked = CurrentField.EnableZoneRemoveCombs;
            Spacing_TextBox.Text = CurrentField.CombRemovalSpacing.ToString();
            Thickness_TextBox.Text = CurrentField.CombRemovalThickness.ToString();
            Height_TextBox.Text = CurrentField.CombRemovalHeight.ToString();

            // Rotation is stored as a step count. 1, 2 and 3 map to +90, 180 and -90; any other
            // value, including 0 or a negative number, selects no rotation.
            switch (CurrentField.RotateZoneBy)
            {
                case 1:
                    RotatePlus90_RadioButton.Checked = true;
                    break;
                case 2:
                    Rotate180_RadioButton.Checked = true;
                    break;
                case 3:
                    RotateMinus90_RadioButton.Checked = true;
                    break;
                default:
                    RotateZero_RadioButton.Checked = true;
                    break;
            }

            // This switch has no default case, so a ColourConversion outside the four listed
            // values leaves the radio buttons as they were.
            switch (CurrentField.ColourConversion)
            {
                case ColourConversions.NoReduction:
                    NoColourReduction_RadioButton.Checked = true;
                    break;
                case ColourConversions.Greyscale:
                    Grayscale_RadioButton.Checked = true;
                    break;
                case ColourConversions.Bitonal:
                    Bitonal_RadioButton.Checked = true;
                    break;
                case ColourConversions.BitonalAdvanced:
                    BitonalAdvanced_RadioButton.Checked = true;
                    break;
            }

            // Has to come after the switch, because it reads the advanced bitonal radio button
            // that the switch may have just checked.
            SetAdvancedBitonalVisibility();

            StartRed_TextBox.Text = CurrentField.ColourRedStart.ToString();
            EndRed_TextBox.Text = CurrentField.ColourRedEnd.ToString();
            ToRed_TextBox.Text = CurrentField.ColourRedReplace.ToString();

            StartGreen_TextBox.Text = CurrentField.ColourGreenStart.ToString();
            EndGreen_TextBox.Text = CurrentField.ColourGreenEnd.ToString();
            ToGreen_TextBox.Text = CurrentField.ColourGreenReplace.ToString();

            StartBlue_TextBox.Text = CurrentField.ColourBlueStart.ToString();
            EndBlue_TextBox.Text = CurrentField.ColourBlueEnd.ToString();
            ToBlue_TextBox.Text = CurrentField.ColourBlueReplace.ToString();


            // Only the Exclusive dropout type checks this box; every other type leaves it
            // unchecked.
            DropoutExclusiveColourRange_CheckBox.Checked = CurrentField.ColourDropoutType == ColourDropoutTypes.Exclusive;
            // The enhancement controls are laid out in the field's stored order before the comb
            // and line removal updates, the resize and the order buttons run, so those later steps
            // work on the final arrangement.
            var orderList = CurrentField.GetEnhancementOrder().ToList();
            OrderEnhancementControls(orderList);

            UpdateCombRemovalControls();
            UpdateLineRemovalControls();

            ResizeEnhancementControls();

            UpdateEnhancementOrderButtons();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Shows the start, end and replacement colour rows and the exclusive range box only while
    /// advanced bitonal is selected. Layout is suspended around the changes so the panel reflows
    /// once rather than after each of the sixteen visibility changes.
    /// </summary>
    private void SetAdvancedBitonalVisibility()
    {
        var visible = BitonalAdvanced_RadioButton.Checked;

        ConvertColourOptions_FlowLayoutPanel.SuspendLayout();

        Start_Label.Visible = visible;
        StartRed_TextBox.Visible = visible;
        StartGreen_TextBox.Visible = visible;
        StartBlue_TextBox.Visible = visible;
        StartReset_Button.Visible = visible;

        End_Label.Visible = visible;
        EndRed_TextBox.Visible = visible;
        EndGreen_TextBox.Visible = visible;
        EndBlue_TextBox.Visible = visible;
        EndReset_Button.Visible = visible;

        To_Label.Visible = visible;
        ToRed_TextBox.Visible = visible;
        ToGreen_TextBox.Visible = visible;
        ToBlue_TextBox.Visible = visible;
        ToReset_Button.Visible = visible;

        DropoutExclusiveColourRange_CheckBox.Visible = visible;

        ConvertColourOptions_FlowLayoutPanel.ResumeLayout();
    }

    private void LoadProcessingSettings()
    {
        try
        {
            InputNumberOfRows_TextBox.Text = CurrentField!.RowsInZone.ToString();
            InputRowTextDelimiter_TextBox.Text = CurrentField.RowsInZoneDelimiter ?? string.Empty;
            InputRemoveCharacters_TextBox.Text = CurrentField.InputCharactersToRemove ?? string.Empty;
            InputReplaceMatching_TextBox.Text = CurrentField.ReplaceInputStringFrom ?? string.Empty;
            InputReplaceWith_TextBox.Text = CurrentField.ReplaceInputStringTo ?? string.Empty;

            // A regex list with exactly one entry is replaced by an empty list on CurrentField
            // itself, so the field changes along with the display. Example: ["a"] becomes [] and
            // the box shows empty text. ["a","b"] is kept, and each entry goes through
            // ReplaceNullsWithEmpty and SurroundWithQuotes before being joined with commas.
            if ((CurrentField.InputReplaceRegex ?? new List<string>()).Count == 1)
                CurrentField.InputReplaceRegex = new List<string>();
            InputReplaceTextUsingRegex_TextBox.Text = string.Join(",",
                (CurrentField.InputReplaceRegex ?? new List<string>())
                .ReplaceNullsWithEmpty()
                .SurroundWithQuotes());

            InputValidationMask_TextBox.Text = CurrentField.InputValidationMask ?? string.Empty;
            InputValidationString_TextBox.Text = CurrentField.KfiFieldValidationString ?? string.Empty;
            // Placeholders in the stored tooltip are converted to their long form for editing.
            TooltipMessage_TextBox.Text =
                ConvertPlaceholdersToLongFormat(CurrentField.TooltipMessage ?? string.Empty);
            SetErrorWhenTextEquals_TextBox.Text = CurrentField.SetErrorWhenInputStringEquals ?? string.Empty;
            SetErrorWhenTextDoesNotEqual_TextBox.Text = CurrentField.SetErrorWhenInputStringNotEquals ?? string.Empty;

            // The enum's numeric value is used directly as the list index, so the item order of
            // the combo must follow the ChecksumValidation values. An index with no matching item
            // makes WinForms throw, and the catch below logs it.
            InputChecksumValidationType_ComboBox.SelectedIndex = (int)CurrentField.ChecksumValidation;
            InputModulo_TextBox.Text = CurrentField.ModuloValue ?? string.Empty;
            InputWeightingMask_TextBox.Text = CurrentField.ModuloWeightingMask ?? string.Empty;
            EraseFieldValueLength_TextBox.Text = CurrentField.EraseValueIfLengthLessThan.ToString();
            EraseFieldValueConfidence_TextBox.Text = CurrentField.EraseValueIfConfidenceLessThan.ToString();
            ExpectedAnswer_TextBox.Text = CurrentField.ExpectedFieldAnswer;

            // The cursor location list is rebuilt from every CursorLocations value, each turned
            // into its display name. The stored location is then selected by that same name, so
            // both steps depend on CursorLocationToName.
            var olVals = ((CursorLocations[])Enum.GetValues(typeof(CursorLocations)));
            FormUtil.FillComboBox(DefaultCursorLocation_ComboBox, Array.ConvertAll(olVals, CursorLocationToName), true,
                   false);
            FormUtil.SafeComboBoxTextSelect(DefaultCursorLocation_ComboBox, CursorLocationToName(CurrentField.DefaultCursorLocation));

            // Runs last so the enabled state of the processing controls follows the values just
            // loaded.
            EnableDisableProcessingOptions();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private void LoadOutputSettings()
    {
        try
        {
            ExecuteSQLStatement_CheckBox.Checked = CurrentField!.EnableOutputOdbcStatement;
            ExecuteForFirstPageOnly_CheckBox.Checked = CurrentField.OutputSQLOnFirstSinglePageOnly;
            AsSubfolderName_CheckBox.Checked = CurrentField.UseFieldAsSubdirectoryName;
            TruncateLength_TextBox.Text = CurrentField.TruncateDirectoryNameAfter.ToString();
            AsPartOfOutputFileName_CheckBox.Checked = CurrentField.UseFieldAsFilename;
            AsPartOfExceptionFileName_CheckBox.Checked = CurrentField.UseFieldAsExceptionFilename;
            AsPageNumberOffset_CheckBox.Checked = CurrentField.UseFieldAsPageNumberOffset;
            AsRoutingRuleText_CheckBox.Checked = CurrentField.UseFieldAsRoutingText;
            // Each PDF checkbox tests its own bit of the flags value, so several can be checked at
            // once. Example: Keyword | Title checks the keyword and title boxes and leaves
            // bookmark, author and subject unchecked.
            AsPartOfPDFKeyword_CheckBox.Checked = (int)(CurrentField.UseAsPartOfPdfProperty & PdfProperties.Keyword) == (int)PdfProperties.Keyword;
            AsPartOfPDFBookmarkTitle_CheckBox.Checked = (int)(CurrentField.UseAsPartOfPdfProperty & PdfProperties.Bookmark) == (int)PdfProperties.Bookmark;
            AsPartOfPDFAuthor_CheckBox.Checked = (int)(CurrentField.UseAsPartOfPdfProperty & PdfProperties.Author) == (int)PdfProperties.Author;
            AsPartOfPDFTitle_CheckBox.Checked = (int)(CurrentField.UseAsPartOfPdfProperty & PdfProperties.Title) == (int)PdfProperties.Title;
            AsPartOfPDFSubject_CheckBox.Checked = (int)(CurrentField.UseAsPartOfPdfProperty & PdfProperties.Subject) == (int)PdfProperties.Subject;
            AsMarkupValue_CheckBox.Checked = CurrentField.UseAsMarkup;

            // A null range becomes an empty string, and splitting that yields one empty element
            // rather than an empty array. That single empty entry is still passed to Fill.
            var values = (CurrentField.SubDirectoryRange ?? string.Empty).Split(';');
            FolderRange_ListView.Fill(values, true, false);

            OutputAddPrefix_TextBox.Text = ConvertPlaceholdersToLongFormat(CurrentField.PrefixCharacters);
            // Each prefix and suffix combo is filled twice: first with the system placeholder
            // descriptions, then with the previous numbered field names.
            FormUtil.FillComboBox(OutputAddPrefix_ComboBox, _systemPlaceholders.Descriptions.ToArray(), true, false);
            FormUtil.FillComboBox(OutputAddPrefix_ComboBox, _previousNumberedFieldNames, false, false);

            OutputAddSuffix_TextBox.Text = ConvertPlaceholdersToLongFormat(CurrentField.SuffixCharacters);
            FormUtil.FillComboBox(OutputAddSuffix_ComboBox, _systemPlaceholders.Descriptions.ToArray(), true, false);
            FormUtil.FillComboBox(OutputAddSuffix_ComboBox, _previousNumberedFieldNames, false, false);

            OutputRemoveCharacters_TextBox.Text = CurrentField.CharactersToRemove ?? string.Empty;
            OutputReplaceTextMatching_TextBox.Text = CurrentField.ReplaceOutputStringFrom ?? string.Empty;
            OutputReplaceWith_TextBox.Text = CurrentField.ReplaceOutputStringTo ?? string.Empty;

            // Uses the same rule as the input regex: a single entry is dropped from CurrentField
            // itself. Unlike the input list, entries are not passed through ReplaceNullsWithEmpty
            // before quoting.
            if (CurrentField.OutputReplaceRegex != null && CurrentField.OutputReplaceRegex.Count == 1)
                CurrentField.OutputReplaceRegex = new List<string>();
            OutputReplaceTextRegex_TextBox.Text = string.Join(",",
                (CurrentField.OutputReplaceRegex ?? new List<string>()).SurroundWithQuotes());

            FillUseOutputFieldFormFilterComboBox();
            FormUtil.SafeComboBoxTextSelect(UseOutputFieldFormFilter_ComboBox, CurrentField.OutputFieldFormat);
            // Both indexes come straight from stored numbers, so the combo item order must match
            // the WriteVariableType values and the global variable numbering.
            WriteVariableType_ComboBox.SelectedIndex = (int)CurrentField.WriteVariableType;
            WriteGlobalVariable_ComboBox.SelectedIndex = CurrentField.WriteToGlobalVariable;
            EnableOutputOriginalFile_CheckBox.Checked = CurrentField.OutputOriginalFileCondition != OutputConditions.None;
            // Math.Max keeps the index at 0 or above when the stored condition is the first enum
            // value. Example: a stored value of 3 selects index 2, while 0 selects index 0 and
            // leaves the enable checkbox unchecked.
            OutputOriginalFileCondition_ComboBox.SelectedIndex =
                Math.Max(0, (int)CurrentField.OutputOriginalFileCondition - 1); // minus 1 because of None
            OutputOriginalFileComparisonValue_TextBox.Text =
                ConvertPlaceholdersToLongFormat(CurrentField.OutputOriginalFileComparisonValue);
            // Runs after the checkbox is loaded so the two dependent controls match the stored
            // condition straight away.
            EnableDisableOutputSettings();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// The condition list and comparison value are usable only while output of the original file is
    /// switched on; they stay disabled otherwise.
    /// </summary>
    private void EnableDisableOutputSettings()
    {
        OutputOriginalFileCondition_ComboBox.Enabled = EnableOutputOriginalFile_CheckBox.Checked;
        OutputOriginalFileComparisonValue_TextBox.Enabled = EnableOutputOriginalFile_CheckBox.Checked;
    }
}
