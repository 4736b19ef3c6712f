/*
 * Drives the field editor's test, list and zone actions. TestField saves the settings, runs
 * recognition for the current field on the template image, and shows the text, confidence, fill,
 * validated value and enhanced zone images on the Test tab. The display list lives in two places
 * at once, DisplayList_ComboBox items and _displayListArray, and every add, delete, clear, import
 * and ODBC fill updates both. The ODBC buttons go through ShowKFIODBCForm and copy the accepted
 * settings back onto CurrentField. Defining a zone resolves the template file, packs the
 * coordinate text boxes into _zoneLocations, opens the zone dialog on a clone of the field, and
 * then applies the updated zone through SetZoneLocations.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.AuthorityServer;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Extensions.Collections.Lists;
using PriraTor.Core.Imaging;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Core.Kfis.Models;
using PriraTor.Core.Kfis.Odbc;
using PriraTor.Core.Recognition.Discovery;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Core.Application;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Discovery.UI;
using PriraTor.Desktop.Imaging;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.Kfi.Managers;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Extensions;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Data;
using PriraTor.Kfis.Models;
using PriraTor.Recognition.Barcode;
using PriraTor.UI.Primitives;
using PriraTor.UI.WinForms;
using PriraTor.Windows.Native;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;
using System.Windows.Forms;
using SelectImageTags_Form = PriraTor.Desktop.Dialogs.SelectImageTags_Form;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class KfiField_Form : FenveTia
{
    /// <summary>
    /// Runs a test recognition only when four checks pass in order: the settings save, the template
    /// file exists, the recognition type is not r_None, and the zone coordinates are not all zero.
    /// A failed check leaves the cleared output controls empty.
    /// </summary>
    private void TestField()
    {
        // Check Controls
        var controls_ok = true;

        //Mouse
        Cursor = Cursors.WaitCursor;
        // The catch below swallows every exception, so control always reaches the cursor reset at
        // the end of the method.
        UseWaitCursor = true;

        try
        {
            // Close current documents then save the current settings
            CloseImageControls();
            // When SaveSettings returns false, nothing else runs and the Test tab is not selected.
            if (SaveSettings())
            {
                //Switch to Test Tab
                if (Main_TabControl.SelectedTab != Test_TabPage)
                    SelectTab(SelectedTabBackwardsCompatibility_Enum.Test_Tab);

                // Clear the controls
                RecognitionResult_TextBox.Text = string.Empty;
                // Earlier results are wiped first, so a test that stops at a later check shows
                // empty boxes rather than values from a previous run.
                TestConfidence_TextBox.Text = string.Empty;
                TestFill_TextBox.Text = string.Empty;
                AfterValidation_TextBox.Text = string.Empty;
                TestBarcodeType_Label.Text = string.Empty;
                TestBarcodeType_Label.Visible = false;

                // The zone views stay hidden until recognition hands back fresh images further
                // down.
                ZoneBeforeEnhancement_ImageXView.Visible = false;
                ZoneAfterEnhancement_ImageXView.Visible = false;

                // See if the template file exists, get image filename from appsettings, load as pdf image
                if (!File.Exists(_kfi.GetTemplatePath(_appContext)))
                {
                    // This only warns the user. Clearing controls_ok keeps the zone check and
                    // recognition from running.
                    LoggingNotification.LogWarningAndShowUser(
                        "Missing template file. Please re-choose your template first");
                    controls_ok = false;
                }

                // A field with no recognition type stops the test without a message.
                if (controls_ok && CurrentField.RecognitionType == RecognitionTypes.r_None)
                    controls_ok = false;

                if (controls_ok)
                {
                    // Get Zone Location
                    FormUtil.SetTextBoxIfBlank(Left_TextBox, "0");
                    FormUtil.SetTextBoxIfBlank(Top_TextBox, "0");
                    FormUtil.SetTextBoxIfBlank(Right_TextBox, "0");
                    FormUtil.SetTextBoxIfBlank(Bottom_TextBox, "0");

                    // The blanks were set to "0" just above, so int.Parse fails only on
                    // non-numeric text, and the outer catch logs that case.
                    var zoneLeft = int.Parse(Left_TextBox.Text);
                    var zoneTop = int.Parse(Top_TextBox.Text);
                    var zoneRight = int.Parse(Right_TextBox.Text);
                    var zoneBottom = int.Parse(Bottom_TextBox.Text);

                    // An all-zero zone counts as undefined. Left 0, top 0, right 0, bottom 0 sums
                    // to 0 and gives the warning, while 10, 20, 300, 80 sums to 410 and goes on.
                    if (zoneLeft + zoneTop + zoneRight + zoneBottom == 0)
                    {
                        LoggingNotification.LogWarningAndShowUser("Please define a zone location first.");
                        controls_ok = false;
                    }
                }

                if (controls_ok)
                {
                    // The processor is disposed when this block ends, after recognition and
                    // display are done.
                    using var imageProcessor = new ImageProcessor_Class(ImagXpress_Control, _logger);
                    // The page count of _templateImagePath goes into the basic document info that
                    // recognition reads.
                    int num_of_pages = ImageX.NumPages(ImagXpress_Control, _templateImagePath);

                    var sourceDocumentInfo =
                        KfiManager.CreateBasicDocumentInfo(_templateImagePath, num_of_pages);

                    // A fresh context is built from _kfi on every test. The field context is
                    // looked up by CurrentField.Index, so that index must match the field's
                    // position in Fields.
                    var formContext = BasicKfiContext.FromKfi(_kfi);
                    var fieldContext = formContext.Fields[CurrentField.Index];

                    var discoveryProfileRepoFactory =
                        DiscoveryUIServices.Instance.CreateProfileRepositoryFactoryForUI(_appContext, _logger);

                    var connectorUIContext = WinFormsConnectorUIContextFactory
                        .Create(this, _itemProgressFactory);
                    var dataSourceLookupHandlerFactory = _appContext.ConnectorServices
                        .CreateDataSourceLookupHandlerFactory(_placeholderReplacer, connectorUIContext);

                    // Debug mode is on whenever a debug image path is set.
                    var debugMode = !string.IsNullOrEmpty(_debugImageFilePath);

                    // These stay null unless the recognition call assigns them through ref. A null
                    // value is passed straight to the views below.
                    ImageX preEnhancementImage = null;
                    ImageX postEnhancementImage = null;

                    _logger.LogDebug("Executing PerformRecognitionOnField");
                    // Text, Confidence, FillPercentage, BarcodeStyle and BarcodeName from this
                    // result feed the output controls below.
                    var result = FieldRecognition.PerformRecognitionOnField(imageProcessor, formContext,
                        fieldContext, sourceDocumentInfo, _appContext, discoveryProfileRepoFactory,
                        _placeholderReplacer, true, false, debugMode,
                        dataSourceLookupHandlerFactory, _eventNotifier, ref preEnhancementImage,
                        ref postEnhancementImage, _memoryServices, _logger);
                    // The context of the last test is kept so other members of the form can reach
                    // it after this method returns.
                    _lastTestKfiContext = formContext;

                    ZoneBeforeEnhancement_ImageXView.Image = preEnhancementImage;
                    ZoneBeforeEnhancement_ImageXView.Visible = true;

                    ZoneAfterEnhancement_ImageXView.Image = postEnhancementImage;
                    ZoneAfterEnhancement_ImageXView.Visible = true;

                    // Outside OMR mode, the fill value from recognition is replaced by the share
                    // of black pixels in the enhanced zone image. In OMR mode the recognition's
                    // own value is kept.
                    if (postEnhancementImage != null && _recognitionMode != RecognitionMode_Enum.OMR_Mode)
                    {
                        // The processor wraps the enhanced image only for the pixel count and is
                        // disposed when this block ends.
                        using var processor = new Processor(ImagXpress_Control, postEnhancementImage);

                        _logger.LogInformation("Getting black fill percentage of enhanced image");
                        result.FillPercentage = GetBlackPixelPercentage(processor);
                    }

                    RecognitionResult_TextBox.Text = result.Text;

                    // The word-list browse button appears only for discovery profile extraction
                    // with BrowseOcrWordList set. Any other combination hides it.
                    BrowseDiscoveryOCRWorkList_Button.Visible = CurrentField.RecognitionType ==
                                                                     RecognitionTypes.r_DiscoveryProfileExtraction &&
                                                                     CurrentField.BrowseOcrWordList;

                    // Update UI
                    if (_recognitionMode == RecognitionMode_Enum.OMR_Mode ||
                        _recognitionMode == RecognitionMode_Enum.LineMark_Mode)
                    {
                        // OMR and line-mark modes show no confidence figure.
                        TestConfidence_TextBox.Text = "n/a";
                    }
                    else
                    {
                        // The "#0" format rounds to a whole number, so a confidence of 87.6 shows
                        // as "88".
                        TestConfidence_TextBox.Text = $"{result.Confidence:#0}";
                    }

                    // Validation runs on the raw recognised text, and only its CleansedText is
                    // shown, next to the raw result, so the two can be compared.
                    var after_validation = FieldValidation.ValidateRecognitionValue(formContext, fieldContext,
                            _placeholderReplacer, result.Text, null, _logger)
                        .CleansedText;
                    // The "#0.00" format keeps two decimals, so 12.3456 shows as "12.35".
                    TestFill_TextBox.Text = $"{result.FillPercentage:#0.00}";
                    AfterValidation_TextBox.Text = after_validation;
                    // The barcode type label appears only in BCR mode, and only when a barcode
                    // style was detected.
                    if (_recognitionMode == RecognitionMode_Enum.BCR_Mode &&
                        result.BarcodeStyle != BarcodeTypes.bc_None)
                    {
                        TestBarcodeType_Label.Text = "Barcode Type = " + result.BarcodeName;
                        TestBarcodeType_Label.Visible = true;
                    }

                    if (string.IsNullOrEmpty(result.Text))
                        _logger.LogWarning("No recognition result found.");

                    // The ruler becomes available only after a test reaches this point.
                    RulerButton_CheckBox.Enabled = true;
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are logged only. The user sees no dialog.
            _logger.LogError("{ex}", ex);
        }

        // Show mouse pointer if masked
        UseWaitCursor = false;
        Cursor = Cursors.Default;
    }

    /// <summary>
    /// Counts pure black (0,0,0) pixels as a percentage of width × height. For example, a 200×50
    /// image has 10,000 pixels, and 2,500 black ones give 25.0. The dimensions are widened to long
    /// before multiplying, so large images cannot overflow an int.
    /// </summary>
    private static double GetBlackPixelPercentage(Processor processor)
    {
        var black_color = System.Drawing.Color.FromArgb(0, 0, 0);
        var black_count = processor.ColorCount(black_color);

        var total_count = Convert.ToInt64(processor.Image.Width) * Convert.ToInt64(processor.Image.Height);
        return (Convert.ToDouble(black_count) / Convert.ToDouble(total_count)) * 100;
    }

    /// <summary>
    /// Adds the typed text through the same path the text-file import uses.
    /// </summary>
    private void DisplayAdd_Button_Click(object sender, EventArgs e)
    {
        AddListItem();
    }

    /// <summary>
    /// Adds the combo box text to both list stores when it is not already an item. The duplicate
    /// test uses the combo box items, so matching is exact and case-sensitive string equality.
    /// Empty text gives a warning instead. The text-file import also calls this for each line it
    /// reads.
    /// </summary>
    private void AddListItem()
    {
        try
        {
            if (!string.IsNullOrEmpty(DisplayList_ComboBox.Text))
            {
                // For a duplicate, nothing is added and the typed text stays in the box. The box
                // is still refreshed and focused.
                if (!DisplayList_ComboBox.Items.Contains(DisplayList_ComboBox.Text))
                {
                    // The array and the combo box items must stay in step, so both get the value
                    // together.
                    _displayListArray.Add(DisplayList_ComboBox.Text);
                    DisplayList_ComboBox.Items.Add(DisplayList_ComboBox.Text);

                    // Update Data Length
                    FormUtil.SetTextBoxIfBlank(DataMaximumLength_TextBox, "0");
                    // The maximum data length only grows. With a maximum of 5, adding "ABCDEFG" (7
                    // characters) raises it to 7, while a shorter entry leaves it as it is.
                    if (int.Parse(DataMaximumLength_TextBox.Text) < DisplayList_ComboBox.Text.Length)
                        DataMaximumLength_TextBox.Text = DisplayList_ComboBox.Text.Length.ToString();

                    // Clear the text box
                    DisplayList_ComboBox.Text = string.Empty;
                }

                DisplayList_ComboBox.Refresh();
                DisplayList_ComboBox.Focus();
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser("Please enter a value to be added to the list");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Removes the typed text from both the array and the combo box items, then empties and
    /// refocuses the box. This happens even when the box was already empty.
    /// </summary>
    private void DisplayDelete_Button_Click(object sender, EventArgs e)
    {
        try
        {
            if (!string.IsNullOrEmpty(DisplayList_ComboBox.Text))
            {
                _displayListArray.Remove(DisplayList_ComboBox.Text);
                DisplayList_ComboBox.Items.Remove(DisplayList_ComboBox.Text);
            }

            DisplayList_ComboBox.Text = string.Empty;
            DisplayList_ComboBox.Refresh();
            DisplayList_ComboBox.Focus();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Clears both list stores only after the user confirms with Yes.
    /// </summary>
    private void DisplayClear_Button_Click(object sender, EventArgs e)
    {
        if (MessageBox.Show("Are you sure you want to clear the list?", string.Empty,
                MessageBoxButtons.YesNo) == DialogResult.Yes)
        {
            DisplayList_ComboBox.Items.Clear();
            _displayListArray.Clear();
        }
    }

    /// <summary>
    /// The ODBC settings button is usable only while population via ODBC is checked, and the
    /// automation options are re-evaluated on every change.
    /// </summary>
    private void DisplayPopulateUsingODBC_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        DisplayODBC_Button.Enabled = DisplayPopulateUsingODBC_CheckBox.Checked;
        EnableDisableOdbcAutomationOptions();
    }

    /// <summary>
    /// Imports a text file into the display list. If the list has entries, the user chooses: No
    /// appends, Yes clears first, Cancel stops before the file dialog opens.
    /// </summary>
    private void DisplayImport_Button_Click(object sender, EventArgs e)
    {
        // Follow the latest convention in .NET for deterministic object disposal.
        // Reference: https://stackoverflow.com/questions/5364325/is-using-keyword-required-for-openfiledialog
        using var openFileDialog =
            new OpenFileDialog();
        var carryOn = true;
        try
        {
            // The clear-or-append question is asked only when the list already has entries.
            if (DisplayList_ComboBox.Items.Count > 0)
                switch (MessageBox.Show("Do you want to clear the existing list?", string.Empty,
                            MessageBoxButtons.YesNoCancel))
                {
                    case DialogResult.No:
                        break;
                    case DialogResult.Yes:
                        DisplayList_ComboBox.Items.Clear();
                        _displayListArray.Clear();
                        break;
                    case DialogResult.Cancel:
                        carryOn = false;
                        break;
                }

            if (carryOn)
            {
                openFileDialog.Title = "Browse and select the List input file";
                openFileDialog.DefaultExt = ".txt";
                openFileDialog.Filter = "Text Files|*.txt";
                openFileDialog.FilterIndex = 0;
                openFileDialog.RestoreDirectory = true;
                openFileDialog.Multiselect = false;
                openFileDialog.CheckFileExists = true;
                openFileDialog.InitialDirectory = AppFolderPaths.KfiTemplates(_appContext);

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    Cursor = Cursors.WaitCursor;

                    // Get the current item count
                    var item_count = DisplayList_ComboBox.Items.Count;

                    // Get the file
                    var array = (File.ReadAllText(openFileDialog.FileName)?.Replace("\"", "\"")
                        .Replace(";", string.Empty) ?? string.Empty).Split('\n');

                    // Each non-blank line goes through AddListItem, with a trailing '\r' removed
                    // so CRLF files work. Semicolons were stripped earlier, so "A;B" becomes "AB".
                    // Duplicates are dropped, so lines "A", "B", "A" add two entries.
                    for (var i = 0; i < array.Length; i++)
                        if (!string.IsNullOrEmpty(array[i].Trim()))
                        {
                            DisplayList_ComboBox.Text = array[i].TrimEnd('\r');
                            AddListItem();
                        }

                    // The reported count is the growth in items, so skipped duplicates are not
                    // counted.
                    LoggingNotification.LogInformationAndShowUser(
                        $"{DisplayList_ComboBox.Items.Count - item_count} list entries imported.");
                    Cursor = Cursors.Default;
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            // Resets the cursor on every exit, including after a logged exception.
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Opens the ODBC lookup dialog with every lookup type available, then copies the accepted
    /// settings onto CurrentField. Table lookups also run the query right away and can fill the
    /// display list. A Folder_name lookup switches off the subfolder name option.
    /// </summary>
    private async void DisplayODBC_Button_Click(object sender, EventArgs e)
    {
        var lookup_settings = KfiOdbc.CreateFieldOdbcLookupSettings(CurrentField);
        var form_settings =
            new KfiOdbc_Form.FormSettings
            {
                FormTitle =
                $"{Core.Common.ApplicationInstance.ApplicationInfo.ApplicationName} - KFI ODBC Settings for Field {CurrentField.Index + 1} ({CurrentField.Name})",
                EnableLookupTypes = Enum.GetValues<OdbcLookupTypes>(),
                EnableOutputParameter = true,
                AllowFallbackSearch = true,
                EnableFieldValueOverride = true
            };

        if (ShowKFIODBCForm(lookup_settings, form_settings))
        {
            // The data source is stored as a deep clone, so the field does not share it with
            // lookup_settings.
            CurrentField.LookupDataSource = lookup_settings.DataSource.DeepClone();
            CurrentField.RebuildOdbcLookupList = lookup_settings.LookupType;
            CurrentField.OdbcSQLStatement = lookup_settings.SqlStatement;
            CurrentField.OdbcFallbackSearch = lookup_settings.FallbackSearch;
            CurrentField.OdbcImageRetrievalOption = lookup_settings.ImageReturnType;
            CurrentField.UseOdbcOutputParameter = lookup_settings.UseOutputParameter;
            CurrentField.OdbcOutputParameterName = lookup_settings.OutputParameterName;
            CurrentField.OdbcOutputParameterSize = lookup_settings.OutputParameterSize;
            CurrentField.OdbcOutputParameterType = lookup_settings.OutputParameterType;
            CurrentField.OdbcFieldValue = lookup_settings.FieldValueOverride;

            // Only the three table lookup types fetch values at this point. Other types just store
            // their settings.
            if (lookup_settings.LookupType is OdbcLookupTypes.Table_word or OdbcLookupTypes.Table_style_dynamic
                or OdbcLookupTypes.Table_style_static)
            {
                var connectorUIContext =
                    WinFormsConnectorUIContextFactory.Create(this, _itemProgressFactory);

                // The await frees the UI thread while the query runs. CancellationToken.None means
                // nothing here can cancel it.
                var (dataReadError, lookupResults) = await KfiOdbc.GetFieldValuesViaOdbc(
                    _appContext.ConnectorServices.CreateDataSourceLookupHandlerFactory(
                        _placeholderReplacer,
                        connectorUIContext),
                    lookup_settings, CancellationToken.None, _logger);
                // When dataReadError is true, the list is left as it is and this method shows no
                // message.
                if (!dataReadError)
                {
                    if (MessageBox.Show(
                            @"Do you want to clear the current list before adding the results of the SQL Query?",
                            string.Empty,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        DisplayList_ComboBox.Items.Clear();
                        _displayListArray.Clear();
                    }

                    // Unlike AddListItem, the results are added in bulk, with no duplicate check
                    // and no update of the maximum data length.
                    if (lookupResults?.Any() == true)
                    {
                        DisplayList_ComboBox.Items.AddRange(lookupResults.ToArray());
                        _displayListArray.AddRange(lookupResults);
                        MessageBox.Show(@"List has been updated. Please verify that the list contents are okay.");
                    }
                    else
                    {
                        MessageBox.Show(@"List contents remain unchanged. SQL Query failed to return a result.",
                            string.Empty,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }
                }
            }

            // A folder-name lookup and the subfolder name option are not kept on together. The
            // user is warned and the checkbox is cleared.
            if (lookup_settings.LookupType == OdbcLookupTypes.Folder_name &&
                UseSubfolderName_CheckBox.Checked)
            {
                MessageBox.Show("Disabling 'Use Sub Directory Name' option.", string.Empty, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                UseSubfolderName_CheckBox.Checked = false;
            }

            // Runs after every accepted dialog, so the automation options match the new lookup
            // type.
            EnableDisableOdbcAutomationOptions();
        }
    }

    /// <summary>
    /// Configures the field's output ODBC target. Only None and Web_service can be chosen, and
    /// neither the output parameter nor fallback search is offered. On acceptance, the data source
    /// (deep-cloned), the SQL and the type are copied to the Output* properties.
    /// </summary>
    private void OutputODBC_Button_Click(object sender, EventArgs e)
    {
        try
        {
            var lookup_settings = KfiOdbc.CreateFieldOdbcOutputSettings(CurrentField);
            var form_settings =
                new KfiOdbc_Form.FormSettings
                {
                    FormTitle =
                    $"{Core.Common.ApplicationInstance.ApplicationInfo.ApplicationName} - KFI ODBC Settings for Field {CurrentField.Index + 1} ({CurrentField.Name})",
                    EnableLookupTypes = new[] { OdbcLookupTypes.None, OdbcLookupTypes.Web_service },
                    EnableOutputParameter = false,
                    AllowFallbackSearch = false
                };


            if (ShowKFIODBCForm(lookup_settings, form_settings))
            {
                CurrentField.OutputDataSource = lookup_settings.DataSource.DeepClone();
                CurrentField.OutputOdbcSQLStatement = lookup_settings.SqlStatement;
                CurrentField.RebuildOutputOdbcLookupList = lookup_settings.LookupType;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Shows the ODBC dialog modally while a transparency effect is applied to this window. Both
    /// are disposed in reverse order when the block ends. The result is whatever ShowOdbcForm
    /// returns, and callers copy settings back only when it is true.
    /// </summary>
    private bool ShowKFIODBCForm(OdbcLookupSettings lookup_settings, KfiOdbc_Form.FormSettings form_options)
    {
        var result = false;

        using (new TransparentWindowEffect(Handle, 0))
        using (var kfiOdbcForm = new KfiOdbc_Form(_appContext, _eventNotifier, _logger))
        {
            _logger.LogInformation("Showing KFI ODBC form");
            result = kfiOdbcForm.ShowOdbcForm(this, _kfi, CurrentField, lookup_settings, form_options,
                _placeholderReplacer, _itemProgressFactory);
            _logger.LogInformation("Closing KFI ODBC form");
        }

        return result;
    }

    /// <summary>
    /// Let User Select Image tag
    /// </summary>
    private void Tag_Button_Click(object sender, EventArgs e)
    {
        // The dialog fills tags_array through an out parameter and starts from the last sample tag
        // image in the app config.
        using var f = new SelectImageTags_Form(_appContext, _logger);
        f.ShowDialog(this, out var tags_array, _appContext.AppConfig.LastSampleTagImage);

        // Each tag is wrapped and concatenated, so ["A","B"] becomes "<<TAG=A>><<TAG=B>>". An
        // empty selection gives an empty string.
        string tag = string.Join(string.Empty, tags_array.Select(t => "<<TAG=" + t + ">>"));

        // Only insert the tag if user has selected a tag otherwise leave it as is
        if (!string.IsNullOrEmpty(tag))
            CustomExtract_TextBox.InsertText(tag);
    }

    /// <summary>
    /// Opens the zone editor after resolving which image to use. With no template path set, it
    /// stops with a warning. If the resolved template file is missing, the user picks a TIFF, which
    /// is copied into the KFI templates folder as &lt;kfi name&gt;.tif. Otherwise the template, or
    /// the debug image when one is set, is used.
    /// </summary>
    private void ZoneDefineZone_Button_Click(object sender, EventArgs e)
    {
        var carryOn = true;

        //getting failed to close issue with openfileizei in 5.0 so following modern convention
        //https://stackoverflow.com/questions/5364325/is-using-keyword-required-for-openfiledialog
        using (var openFileDialog = new OpenFileDialog())
        {
            try
            {
                if (string.IsNullOrEmpty(_kfi.TemplatePath))
                {
                    LoggingNotification.LogWarningAndShowUser(
                        "Please use the Template tab to choose the template first.", string.Empty);
                    carryOn = false;
                }

                if (carryOn)
                {
                    string initialTemplateFilePath = _kfi.GetTemplatePath(_appContext);

                    if (!File.Exists(initialTemplateFilePath))
                    {
                        if (!string.IsNullOrEmpty(_kfi.TemplatePath))
                            LoggingNotification.LogWarningAndShowUser("The template file " +
                                                                      _kfi.GetTemplatePath(_appContext) +
                                                                      " can no longer be found.");

                        openFileDialog.Title = @"Browse and select the KFI Master Form";
                        openFileDialog.DefaultExt = ".tif";
                        openFileDialog.Filter = "TIFF Images|*.tif";
                        openFileDialog.FilterIndex = 0;
                        openFileDialog.RestoreDirectory = true;
                        openFileDialog.Multiselect = false;
                        openFileDialog.CheckFileExists = true;
                        openFileDialog.InitialDirectory = AppFolderPaths.KfiTemplates(_appContext);

                        if (openFileDialog.ShowDialog() == DialogResult.OK)
                        {
                            initialTemplateFilePath =
                                Path.Combine(AppFolderPaths.KfiTemplates(_appContext), _kfi.Name + ".tif");

                            // The copy is skipped when the chosen file already is the destination.
                            // File.Copy without overwrite throws when the destination exists, and
                            // the catch below then logs the error and the zone dialog does not
                            // open.
                            if (openFileDialog.FileName != initialTemplateFilePath)
                            {
                                File.Copy(openFileDialog.FileName, initialTemplateFilePath);
                                LoggingNotification.LogInformationAndShowUser("The file has been copied to " +
                                                                              initialTemplateFilePath);
                            }

                            _zoneFileName = initialTemplateFilePath;
                            TemplateName_Label.Text = initialTemplateFilePath;
                        }
                    }
                    else
                    {
                        // A debug image path takes precedence over the template file.
                        if (string.IsNullOrEmpty(_debugImageFilePath))
                            _zoneFileName = _kfi.GetTemplatePath(_appContext);
                        else
                            _zoneFileName = _debugImageFilePath ?? string.Empty;
                    }

                    FormUtil.SetTextBoxIfBlank(Page_TextBox, "1");
                    // A blank page number is treated as page 1 before parsing.
                    _zonePageNumber = int.Parse(Page_TextBox.Text);

                    FormUtil.SetTextBoxIfBlank(Left_TextBox, "0");
                    FormUtil.SetTextBoxIfBlank(Top_TextBox, "0");
                    FormUtil.SetTextBoxIfBlank(Right_TextBox, "0");
                    FormUtil.SetTextBoxIfBlank(Bottom_TextBox, "0");

                    // The current text box values are captured before the dialog opens, so the
                    // dialog starts from the coordinates already entered.
                    _zoneLocations = GetZoneLocations();

                    // Show Define Zones Form
                    OpenDefineZonesForm();

                    // Applies _zoneLocations as the dialog may have changed it through ref.
                    SetZoneLocations();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }
    }

    /// <summary>
    /// The dialog edits a deep clone, so Cancel leaves CurrentField untouched and OK swaps the
    /// clone in. _zonePageNumber and _zoneLocations are passed by ref, so the dialog can change
    /// them. The transparency effect is disposed before the dialog, and this form is brought to the
    /// front afterwards.
    /// </summary>
    private void OpenDefineZonesForm()
    {
        var clone = CurrentField.DeepClone();

        using (var defineZonesForm = new DefineZones_Form(_appContext, _kfi, clone, _eventNotifier, _memoryServices,
                   _placeholderReplacer, _itemProgressFactory, _logger))
        using (new TransparentWindowEffect(Handle, 0))
        {
            _logger.LogInformation("Showing Define_Zones form");

            if (defineZonesForm.ShowDialog(this, TemplateConfigurationTypes.KFI_Field_Type, false, ref _zonePageNumber,
                    _zoneFileName, ref _zoneLocations, _debugImageFilePath, _activeViewerDocument) == DialogResult.OK)
            {
                CurrentField = clone;
            }

            _logger.LogInformation("Define_Zones form closed");
        }

        _logger.LogInformation("ZoneLocations=" + _zoneLocations);
        _logger.LogInformation($"ZonePagNumber={_zonePageNumber}");
        _logger.LogInformation("ZoneFileName=" + _zoneFileName);
        BringToFront();
    }

    /// <summary>
    /// Packs six text box values into one string: left, top, right, bottom, then HR and VR, joined
    /// by commas and ending in a colon. For example, 10, 20, 300, 80 with blank HR and VR gives
    /// "10,20,300,80,0,0:". Blanks become "0", and the text is not checked to be numeric.
    /// </summary>
    private string GetZoneLocations()
    {
        FormUtil.SetTextBoxIfBlank(Left_TextBox, "0");
        FormUtil.SetTextBoxIfBlank(Top_TextBox, "0");
        FormUtil.SetTextBoxIfBlank(Right_TextBox, "0");
        FormUtil.SetTextBoxIfBlank(Bottom_TextBox, "0");
        FormUtil.SetTextBoxIfBlank(HR_TextBox, "0");
        FormUtil.SetTextBoxIfBlank(VR_TextBox, "0");

        return Left_TextBox.Text + "," + Top_TextBox.Text + "," + Right_TextBox.Text + "," +
               Bottom_TextBox.Text + "," +
               HR_TextBox.Text + "," + VR_TextBox.Text + ":";
    }
}
