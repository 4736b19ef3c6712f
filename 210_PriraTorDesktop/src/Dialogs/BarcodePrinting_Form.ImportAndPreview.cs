/*
 * Imports barcode definitions from a configured data-source query and, for each row, prints,
 * saves, exports or prints a coversheet for it. The same file holds the form helpers that build a
 * barcode record from the on-screen controls, refresh the preview, check checksums and characters,
 * and open the help and licensing dialogs. ImportBarcodes first calls GetSQLString, which prompts
 * for each placeholder and sets _cancelQueryLoad when the user cancels. It then runs the lookup
 * and maps each row into a details record through a list of column indexes.
 * GetCurrentBarcodeDetails builds the same kind of record from the controls, and
 * RefreshBarcodePreview and the change handlers pass it to ValidateAndDisplayBarcode, guarded by
 * the _changesMade, _displayingBarcode and _isLoading flags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core.AuthorityServer;
using PriraTor.Core.Data;
using PriraTor.Core.Services.Log;
using PriraTor.Core.Barcodes;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Kfis.Odbc;
using PriraTor.Data;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Help.UI.Wpf.Presenters;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Primitives.Extensions;
using PriraTor.Windows.Wpf;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs;

internal partial class BarcodePrinting_Form : FenveTia
{
    /// <summary>
    /// Runs the import for the current template and applies import_type to each usable row. The
    /// form is disabled and the preview is hidden for the whole run, and the finally block restores
    /// both on every exit, including the early return after a failed lookup and the path where the
    /// user cancels a prompt.
    /// </summary>
    private async Task ImportBarcodes(BarcodeImportActions import_type, CancellationToken cancellation_token)
    {
        // One details instance is reused for every row. Each processed row assigns every field it
        // uses before it is dispatched, so values from an earlier row are overwritten rather than
        // carried into the next one.
        BarcodeDetails_Struct barcode_details = new BarcodeDetails_Struct();
        // Holds a label for the setting currently being read, so the catch block can tell the user
        // which mapped field caused an exception.
        var current_setting = string.Empty;

        try
        {
            _logger.LogInformation("Importing Barcodes");
            this.SetWaitCursor();
            this.Enabled = false;
            Preview_ImageXView.Visible = false;

            // Stays set while the import runs and is cleared in finally, alongside the hidden
            // preview control.
            _previewOff = true;

            // A template missing from the configuration skips the whole import; only an error is
            // logged, in the else branch.
            var current_barcode = _appContext.AppConfig.BarcodePrintTemplates.ItemOrNullByName(_currentBarcode);
            if (current_barcode != null)
            {
                // Turns the comma-separated mapping into column indexes, and any non-numeric entry
                // becomes -1. For example, "3,5,x" gives [3,5,-1]. Later steps index positions 0
                // to 30, so the mapping needs at least 31 entries; a shorter list throws when
                // indexed, and the catch reports the setting that was being read.
                var import_field_order = current_barcode.OdbcImportFieldOrder.Split(',')
                    .Select(v => int.TryParse(v, out var number) ? number : -1)
                    .ToArray();

                // May show one prompt per placeholder. If the user cancels, _cancelQueryLoad is
                // set and the block below is skipped, so nothing is queried.
                var sql_string = GetSQLString(current_barcode.OdbcSqlStringTemplate);

                if (!_cancelQueryLoad)
                {
                    // An empty template gives an empty string here, and the fixed query stored on
                    // the template is used instead.
                    if (string.IsNullOrEmpty(sql_string))
                    {
                        sql_string = current_barcode.OdbcSqlString;
                    }

                    var queryOptions = new DataSourceLookupParameters
                    {
                        DataSource = current_barcode.DataSource,
                        SqlQuery = sql_string,
                    };

                    // The lookup handler is built with this form as its UI context, so the
                    // connector can show its own dialogs over the form.
                    var connectorUiContext = WinFormsConnectorUIContextFactory.Create(this, _logger);
                    var sourceLookupHandler =
                        _appContext.ConnectorServices.CreateDataSourceLookupHandlerFactory(_placeholderReplacer,
                            connectorUiContext);
                    
                    var queryResult = await KfiOdbc.ExecuteLookupAsync(sourceLookupHandler, queryOptions, cancellation_token, _logger);
                    
                    // A failed lookup is logged and shown to the user, then the method returns,
                    // and finally re-enables the form.
                    if (!queryResult.Succeeded)
                    {
                        LoggingNotification.LogWarningAndShowUser(queryResult.ErrorMessage, "Data Source Lookup Failed");
                        return;
                    }

                    _logger.LogInformation("Loading Barcode Settings");

                    // The result table is disposed when the loop ends. An empty table falls
                    // straight through to the return.
                    using (var dtbl =  queryResult.DataTable)
                    {
                        if (dtbl.Rows.Count > 0)
                        {
                            var barcode_count = 0;
                            foreach (DataRow dr in dtbl.Rows)
                            {
                                var process_barcode = true;
                                current_setting = "Barcode Name (string)";
                                // Every field below is read with the template's own setting as its
                                // fallback, so a column left unmapped or empty keeps the template
                                // value. The barcode name instead falls back to a newly generated
                                // name.
                                var dataReader = new DataRowReader(dr, _logger);
                                barcode_details.BarcodeName = dataReader.GetStringValueOrDefault(import_field_order[0], CreateBarcodeName());

                                current_setting = "Barcode Height (integer)";
                                if (!Using2DBarcode())
                                {
                                    barcode_details.BarcodeHeight = dataReader.GetIntegerValueOrDefault(import_field_order[1],current_barcode.BarcodeHeight);
                                }
                                else
                                {
                                    barcode_details.BarcodeHeight = dataReader.GetIntegerValueOrDefault(import_field_order[1],current_barcode.BarcodeHeight);
                                }

                                current_setting = "Barcode Value (string)";
                                barcode_details.BarcodeValue = dataReader.GetStringValueOrDefault(import_field_order[2],current_barcode.BarcodeValue);

                                // If the Barcode value is not defined, ask the user what to do.
                                if (string.IsNullOrEmpty(barcode_details.BarcodeValue))
                                {
                                    // A row without a barcode value needs a user decision: result
                                    // 0 skips only this row, and any other result aborts the loop.
                                    // Rows already handled stay done and remain counted.
                                    using (var dialog = new CustomMessageBox_Dialog(_appContext, _logger))
                                    {
                                        var userOptions = new List<CustomMessageBox_Dialog.CustomMessageBoxButton<int>>();
                                        userOptions.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("Skip", 0,"Skip this barcode and continue processing", true));
                                        userOptions.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("Abort", 1, "Abort processing", true));

                                        var result = dialog.ShowCustomMessageBoxDialog(this, "The imported barcode has not got a defined value. What would you like to do?",
                                            userOptions, CustomMessageBox_Dialog.CustomMessageBoxIcons.Critical, defaultButton: 1, defaultOption: 0, title: "Missing value");

                                        if (result == 0)
                                        {
                                            _logger.LogWarning("Missing value detected: Skipping barcode.");
                                            process_barcode = false; // Skip the barcode and continue
                                        }
                                        else
                                        {
                                            _logger.LogWarning("Missing value detected: Barcode import aborted.");
                                            // Leaves the foreach immediately. The export summary
                                            // below still reports the rows processed before the
                                            // abort.
                                            break; // Exit the processing loop immediately
                                        }
                                    }
                                }

                                if (process_barcode)
                                {
                                    current_setting = "Barcode Suffix (string)";
                                    barcode_details.BarcodeSuffix = dataReader.GetStringValueOrDefault(import_field_order[3],current_barcode.BarcodeSuffix);

                                    current_setting = "Barcode Font Size (integer)";
                                    if (!Using2DBarcode())
                                    {
                                        barcode_details.BarcodeFontSize = dataReader.GetIntegerValueOrDefault(import_field_order[4],current_barcode.BarcodeTextFontSize);
                                    }
                                    else
                                    {
                                        barcode_details.BarcodeFontSize = dataReader.GetIntegerValueOrDefault(import_field_order[4],current_barcode.BarcodeTextFontSize);
                                    }

                                    current_setting = "Barcode Style (integer)";
                                    // support both barcode type and integer
                                    var barcode_type = dataReader.GetStringValueOrDefault(import_field_order[5],current_barcode.BarcodeStyle.ToString())!;
                                    if (int.TryParse(barcode_type, out var type_int))
                                    {
                                        barcode_details.BarcodeType = BarcodeUtil.IntegerToDrarivanBarcodeType(type_int);
                                    }
                                    else
                                    {
                                        barcode_details.BarcodeType = BarcodeUtil.StringToDrarivanBarcodeType(barcode_type);
                                    }

                                    current_setting = "Barcode Value Gap (integer)";
                                    barcode_details.BarcodeValueGap = dataReader.GetIntegerValueOrDefault(import_field_order[6],current_barcode.BarcodeValueGap);

                                    current_setting = "Barcode Bar Size (integer)";
                                    barcode_details.BarcodeBarSize = dataReader.GetIntegerValueOrDefault(import_field_order[7],current_barcode.BarcodeBarsize);

                                    current_setting = "Barcode Heading (string)";
                                    // Builds the header from the template description plus up to
                                    // four more columns, joined by the two-character text
                                    // backslash-n rather than a real newline. RemoveTrailing is
                                    // applied after each append, so an empty extra column is meant
                                    // not to leave its separator at the end.
                                    barcode_details.BarcodeHeader = dataReader.GetStringValueOrDefault(import_field_order[8],current_barcode.BarcodeDescription)!;
                                    barcode_details.BarcodeHeader += "\\n" + dataReader.GetStringValueOrDefault(import_field_order[9],string.Empty);
                                    barcode_details.BarcodeHeader = barcode_details.BarcodeHeader.RemoveTrailing("\\n",StringComparison.InvariantCultureIgnoreCase);
                                    barcode_details.BarcodeHeader += "\\n" + dataReader.GetStringValueOrDefault(import_field_order[10],string.Empty);
                                    barcode_details.BarcodeHeader = barcode_details.BarcodeHeader.RemoveTrailing("\\n",StringComparison.InvariantCultureIgnoreCase);
                                    barcode_details.BarcodeHeader += "\\n" + dataReader.GetStringValueOrDefault(import_field_order[11],string.Empty);
                                    barcode_details.BarcodeHeader = barcode_details.BarcodeHeader.RemoveTrailing("\\n",StringComparison.InvariantCultureIgnoreCase);
                                    barcode_details.BarcodeHeader += "\\n" + dataReader.GetStringValueOrDefault(import_field_order[12],string.Empty);
                                    barcode_details.BarcodeHeader = barcode_details.BarcodeHeader.RemoveTrailing("\\n",StringComparison.InvariantCultureIgnoreCase);

                                    current_setting = "Barcode 2d Width (integer)";
                                    barcode_details.Barcode2DWidth = dataReader.GetIntegerValueOrDefault(import_field_order[13],current_barcode.Width2D);

                                    current_setting = "Barcode 2D Columns (integer)";
                                    barcode_details.Barcode2DColumns = dataReader.GetIntegerValueOrDefault(import_field_order[14],current_barcode.Columns2D);

                                    current_setting = "Barcode 2D Rows (integer)";
                                    barcode_details.Barcode2DRows = dataReader.GetIntegerValueOrDefault(import_field_order[15],current_barcode.Rows2D);

                                    current_setting = "Barcode 2D Error Correction (integer)";
                                    barcode_details.Barcode2DErrorCorrection = dataReader.GetIntegerValueOrDefault(import_field_order[16],current_barcode.ErrorCorrection2D);

                                    current_setting = "Printer Number (integer)";
                                    _logger.LogInformation($"Printer Mapped Field Index = {import_field_order[17]}");
                                    // The printer column has three cases: empty uses the
                                    // template's selected printer, an integer is treated as an
                                    // index into the printer list, and any other text is used as
                                    // the printer name itself.
                                    var printerNameType = dataReader.GetStringValueOrDefault(import_field_order[17], null);
                                    if (string.IsNullOrEmpty(printerNameType))
                                    {
                                        // If no field is defined for printer, use the printer name.
                                        barcode_details.PrinterName = SelectedPrinterName(current_barcode);
                                        _logger.LogInformation($"No field mapped for printer - using the printer '{barcode_details.PrinterName}' specified on the barcode settings");
                                    }
                                    else
                                    {
                                        // else printer defined in the data. Check if it's an index or a printer name
                                        _logger.LogInformation("Printer Mapped Value = " + printerNameType);
                                        if (int.TryParse(printerNameType, out var idx))
                                        {
                                            // Resolves the printer by index. For example, the
                                            // value "2" becomes the printer name at index 2. If no
                                            // name is found, the printer name is an empty string.
                                            barcode_details.PrinterName = PrinterNameAtIndex(idx) ?? string.Empty;
                                            _logger.LogInformation($"Printer Index {idx} = {barcode_details.PrinterName}");
                                        }
                                        else
                                        {
                                            barcode_details.PrinterName = printerNameType;
                                        }
                                    }

                                    current_setting = "Print Vertically (boolean)";
                                    barcode_details.PrintVertically = dataReader.GetBooleanValueOrDefault(import_field_order[18],current_barcode.BarcodePrintVertically);

                                    current_setting = "Printer X Offset (integer)";
                                    // Only fills the form's text box when it is blank. The
                                    // imported offset itself comes from the row or the template on
                                    // the next line.
                                    XOffset_TextBox.SetTextBoxIfBlank("0");
                                    barcode_details.PrinterXOffset = dataReader.GetIntegerValueOrDefault(import_field_order[19],current_barcode.BarcodePrinterXOffset);

                                    current_setting = "Printer Y Offset (integer)";
                                    YOffset_TextBox.SetTextBoxIfBlank("0");
                                    barcode_details.PrinterYOffset = dataReader.GetIntegerValueOrDefault(import_field_order[20],current_barcode.BarcodePrinterYOffset);

                                    current_setting = "Copies (integer)";
                                    Copies_TextBox.SetTextBoxIfBlank("0");
                                    barcode_details.Copies = dataReader.GetIntegerValueOrDefault(import_field_order[21],current_barcode.BarcodePrinterCopies);

                                    current_setting = "Increment (boolean)";
                                    barcode_details.Increment = dataReader.GetBooleanValueOrDefault(import_field_order[22],current_barcode.BarcodeIncrementSuffix);

                                    current_setting = "Form Feed (boolean)";
                                    barcode_details.FormFeed = dataReader.GetBooleanValueOrDefault(import_field_order[23],current_barcode.BarcodePrinterRequiresFormFeed);

                                    current_setting = "Attach Annotation (boolean)";
                                    barcode_details.AttachAsAnnotation = dataReader.GetBooleanValueOrDefault(import_field_order[24],current_barcode.BarcodeAttachAsAnnotation);

                                    current_setting = "Viewer X Offset (integer)";
                                    AttachmentXOffset_TextBox.SetTextBoxIfBlank("0");
                                    barcode_details.ViewerXOffset = dataReader.GetIntegerValueOrDefault(import_field_order[25],current_barcode.BarcodeViewerXOffset);

                                    current_setting = "Viewer Y Offset (integer)";
                                    AttachmentYOffset_TextBox.SetTextBoxIfBlank("0");
                                    barcode_details.ViewerYOffset = dataReader.GetIntegerValueOrDefault(import_field_order[26],current_barcode.BarcodeViewerYOffset);

                                    current_setting = "Modulo Value (string)";
                                    barcode_details.ModuloValue = dataReader.GetStringValueOrDefault(import_field_order[27],current_barcode.ModuloValue)!;

                                    current_setting = "Modulo Weighting Mask (string)";
                                    barcode_details.ModuloWeightingMask = dataReader.GetStringValueOrDefault(import_field_order[28],current_barcode.ModuloWeightingMask)!;

                                    // Must run after the suffix and both modulo fields are read,
                                    // because the checksum is computed from the value plus the
                                    // suffix under those modulo settings.
                                    barcode_details.Checksum = GetChecksumValue(barcode_details.BarcodeValue, barcode_details.BarcodeSuffix, barcode_details.ModuloValue, barcode_details.ModuloWeightingMask).ToString();

                                    current_setting = "Delay Value (decimal)";
                                    Delay_TextBox.SetTextBoxIfBlank("0");
                                    barcode_details.DelayValue = dataReader.GetDecimalValueOrDefault(import_field_order[29],current_barcode.DelayLength);
                                    // Delay is switched on only for a positive value. For example,
                                    // 0.5 gives true, while 0 or a negative value gives false.
                                    barcode_details.DelayPrinting = barcode_details.DelayValue > 0;

                                    current_setting = "Percent Width of Page (decimal)";
                                    PercentWidthOfPage_TextBox.SetTextBoxIfBlank("-1");
                                    barcode_details.PercentWidthOfPage = dataReader.GetDecimalValueOrDefault(import_field_order[30],current_barcode.PercentWidthOfPage);

                                    // Each processed row triggers exactly one action. An
                                    // import_type not listed here does nothing for the row, but
                                    // the row is still counted below.
                                    switch (import_type)
                                    {
                                        case BarcodeImportActions.ActionPrintBarcodes:
                                            _logger.LogInformation("Import Barcodes: Printing Barcode");
                                            PrintImportedBarcode(barcode_details);
                                            break;
                                        case BarcodeImportActions.ActionSaveBarcodes:
                                            _logger.LogInformation("Import Barcodes: Saving Barcode Settings");
                                            SaveImportedBarcode(barcode_details);
                                            break;
                                        case BarcodeImportActions.ActionExportImages:
                                            _logger.LogInformation("Import Barcodes: Saving Barcode Image");
                                            SaveImportedBarcodeImage(barcode_details);
                                            break;
                                        case BarcodeImportActions.ActionPrintCoversheets:
                                            _logger.LogInformation("Import Barcodes: Printing Coversheet");
                                            PrintQuickCoversheets(barcode_details, current_barcode.PreviewCoversheetBeforePrinting);
                                            break;
                                    }

                                    barcode_count++;
                                }
                            }
                            // Only the image export shows a summary to the user, naming the count
                            // and the folder the images were written to.
                            if (barcode_count > 0)
                            {
                                if (import_type == BarcodeImportActions.ActionExportImages)
                                {
                                    LoggingNotification.LogInformationAndShowUser($"{barcode_count} Barcode image(s) saved to '{BarcodeUtil.PicturesPath(_appContext)}'");
                                }
                            }
                        }
                        return;
                    }
                }
            }
            else
            {
                _logger.LogError("Error during Import: Barcode not found");
            }
            return;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, exception.ToString());
            if (!string.IsNullOrEmpty(current_setting))
            {
                MessageBox.Show("Error in ImportBarcodes at " + current_setting + ": " + exception.Message + "\nCheck field mapping.");
            }
            else
            {
                MessageBox.Show("Error in ImportBarcodes: " + exception.Message);
            }
        }
        finally
        {
            this.Enabled = true;
            _previewOff = false;
            Preview_ImageXView.Visible = true;
            this.SetDefaultCursor();
        }
    }

    /// <summary>
    /// Replaces each &lt;&lt;&lt;label&gt;&gt;&gt; placeholder with text the user types and returns
    /// the resulting query. The template itself is returned, with line breaks left in, if the user
    /// cancels any prompt.
    /// </summary>
    private string? GetSQLString(string? sql_string_template)
    {
        // <<<Label Text>>>
        string? sql_string = string.Empty;
        int i;
        string resp;
        string p = "<<<.*>>>";
        // Reset on every call, so a cancel from an earlier import does not block this one.
        _cancelQueryLoad = false;

        // Line breaks are removed first because the regex dot does not match a newline, so a
        // placeholder could not match across lines.
        sql_string = sql_string_template.Replace("\n",string.Empty);

        i = 0;
        resp = string.Empty;
        // Each pass fills one distinct placeholder, and the loop ends once no <<<...>>> remains in
        // the query.
        while (RegexUtil.IsMatchNoThrow(sql_string, p, System.Text.RegularExpressions.RegexOptions.IgnoreCase, _logger))
        {
            var text = string.Empty;
            // Grows a prefix one character at a time until it matches the pattern, which finds the
            // first position where a complete placeholder ends. For "a=<<<Id>>> and b=<<<B>>>",
            // the prefix stops at "a=<<<Id>>>".
            for (var j = 0; j < sql_string.Length; j++)
            {
                text += sql_string[j].ToString();
                if (RegexUtil.IsMatchNoThrow(text, p, System.Text.RegularExpressions.RegexOptions.IgnoreCase, _logger))
                {
                    break;
                }
            }

            // Cuts the prefix at its first "<<<" and strips the markers, leaving only the label
            // text, for example "Id".
            text = text.Substring(text.IndexOf("<<<"));
            text = text.Replace("<<<", string.Empty);
            text = text.Replace(">>>", string.Empty);

            var do_query = true;
            while (do_query)
            {
                // resp is passed by ref and shared across prompts, so each prompt opens prefilled
                // with the previous answer.
                if (InputBox_Dialog.InputBox("Please enter a value for " + text, text, ref resp) == DialogResult.OK)
                {
                    // Replaces every occurrence of this placeholder at once, with single quotes
                    // doubled so the answer stays inside an SQL string literal. For example,
                    // O'Neil becomes O''Neil.
                    sql_string = sql_string.Replace("<<<" + text + ">>>", resp.Replace("'", "''"));
                    i += 1;
                    do_query = false;
                }
                else
                {
                    // Cancelling restores the unmodified template and sets the flag that
                    // ImportBarcodes checks before running any query.
                    sql_string = sql_string_template;
                    _cancelQueryLoad = true;
                    break;
                }
            }

            if (_cancelQueryLoad)
            {
                break;
            }
        }

        return sql_string;
    }

    /// <summary>
    /// Computes a Modulo 10 check character over the value followed by the suffix. An empty modulo
    /// value means no checksum and gives '\0'.
    /// </summary>
    private char GetChecksumValue(string barcode_value, string barcode_suffix, string modulo_value, string modulo_weighting_mask)
    {
        if (string.IsNullOrEmpty(modulo_value))
        {
            return '\0';
        }

        try
        {
            var checksumValidationType = ChecksumValidationTypes.Modulo10;
            var value = barcode_value + barcode_suffix;

            // Non-numeric modulo text is passed on as -1.
            var multiple = int.TryParse(modulo_value, out var num) ? num : -1;
            return ChecksumUtil.GetChecksum(checksumValidationType, value, multiple, modulo_weighting_mask);
        }
        catch (Exception exception)
        {
            LoggingNotification.LogWarningAndShowUser("Get checksum error: " + exception.Message);
            return '\0';
        }
    }

    private void PrintImportedBarcode(BarcodeDetails_Struct barcode_details)
    {
        PrintBarcode(barcode_details, false);
    }

    /// <summary>
    /// Stores an imported row as a template. An unknown name gets a new template added to the
    /// configuration first, while an existing name only has its profile selected. In both cases the
    /// controls are then filled from the row and the settings are saved, in that order.
    /// </summary>
    private void SaveImportedBarcode(BarcodeDetails_Struct barcode_details)
    {
        if (!_appContext.AppConfig.BarcodePrintTemplates.ContainsName(barcode_details.BarcodeName))
        {
            // The new template is cloned under the imported name before it is added, so the combo
            // box refill on the next step can select it by that name.
            var barcodeConfig = new BarcodePrintTemplateConfiguration().CloneAsNew(barcode_details.BarcodeName);
            _appContext.AppConfig.BarcodePrintTemplates.Add(barcodeConfig);

            FillBarcodeProfilesComboBox(barcodeConfig.Name);
            FillControlsFromBarcodeDetails(barcode_details);
            SaveSettings();
        }
        else
        {
            Barcodes_ComboBox.SafeComboBoxTextSelect(barcode_details.BarcodeName);
            FillControlsFromBarcodeDetails(barcode_details);
            SaveSettings();
        }
    }

    /// <summary>
    /// Builds a details record from the current control values, writing a default into any blank
    /// numeric box first. For example, an empty 1D height box is set to "135" and read back as 135.
    /// </summary>
    private BarcodeDetails_Struct GetCurrentBarcodeDetails()
    {
        BarcodeDetails_Struct barcode_details = new BarcodeDetails_Struct();
        try
        {
            barcode_details.BarcodeName = Barcodes_ComboBox.Text;
            barcode_details.BarcodeValue = BarcodeValue_TextBox.Text;
            barcode_details.BarcodeSuffix = BarcodePart2_TextBox.Text.ToString();
            barcode_details.BarcodeType = BarcodeUtil.StringToDrarivanBarcodeType(BarcodeType_ComboBox.Text);
            barcode_details.BarcodeHeader = BarcodeHeader_TextBox.Text;
            // The 1D and 2D barcode types keep their height and font size in separate boxes, and
            // the chosen barcode type decides which box is read.
            if (!Using2DBarcode())
            {
                Height1D_TextBox.SetTextBoxIfBlank("135");
                barcode_details.BarcodeHeight = Convert.ToInt32(Height1D_TextBox.Text);
            }
            else
            {
                Height2D_TextBox.SetTextBoxIfBlank("2");
                barcode_details.BarcodeHeight = Convert.ToInt32(Height2D_TextBox.Text);
            }
            MinimumBarSize1D_TextBox.SetTextBoxIfBlank("1");
            barcode_details.BarcodeBarSize = Convert.ToInt32(MinimumBarSize1D_TextBox.Text);
            ValueGap1D_TextBox.SetTextBoxIfBlank("10");
            barcode_details.BarcodeValueGap = Convert.ToInt32(ValueGap1D_TextBox.Text);
            if (!Using2DBarcode())
            {
                TextFontSize1D_TextBox.SetTextBoxIfBlank("16");
                barcode_details.BarcodeFontSize = Convert.ToInt32(TextFontSize1D_TextBox.Text);
            }
            else
            {
                TextFontSize2D_TextBox.SetTextBoxIfBlank("16");
                barcode_details.BarcodeFontSize = Convert.ToInt32(TextFontSize2D_TextBox.Text);
            }
            Width2D_TextBox.SetTextBoxIfBlank("2");
            barcode_details.Barcode2DWidth = Convert.ToInt32(Width2D_TextBox.Text);
            Columns2D_TextBox.SetTextBoxIfBlank("-1");
            barcode_details.Barcode2DColumns = Convert.ToInt32(Columns2D_TextBox.Text);
            Rows2D_TextBox.SetTextBoxIfBlank("-1");
            barcode_details.Barcode2DRows = Convert.ToInt32(Rows2D_TextBox.Text);
            ErrorCorrection2D_TextBox.SetTextBoxIfBlank("-1");
            barcode_details.Barcode2DErrorCorrection = Convert.ToInt32(ErrorCorrection2D_TextBox.Text);
            barcode_details.PrinterName = BarcodePrinter_TextBox.Text;
            barcode_details.PrintVertically = PrintVertically_CheckBox.Checked;
            XOffset_TextBox.SetTextBoxIfBlank("0");
            barcode_details.PrinterXOffset = Convert.ToInt32(XOffset_TextBox.Text);
            YOffset_TextBox.SetTextBoxIfBlank("0");
            barcode_details.PrinterYOffset = Convert.ToInt32(YOffset_TextBox.Text);

            Copies_TextBox.SetTextBoxIfBlank("1");
            barcode_details.Copies = Convert.ToInt32(Copies_TextBox.Text);
            barcode_details.Increment = Increment_CheckBox.Checked;
            barcode_details.FormFeed = FormFeed_CheckBox.Checked;
            barcode_details.AttachAsAnnotation = AttachBarcode_CheckBox.Checked;
            AttachmentXOffset_TextBox.SetTextBoxIfBlank("0");
            barcode_details.ViewerXOffset = Convert.ToInt32(AttachmentXOffset_TextBox.Text);
            AttachmentYOffset_TextBox.SetTextBoxIfBlank("0");
            barcode_details.ViewerYOffset = Convert.ToInt32(AttachmentYOffset_TextBox.Text);
            PercentWidthOfPage_TextBox.SetTextBoxIfBlank("-1");
            barcode_details.PercentWidthOfPage = decimal.Parse(PercentWidthOfPage_TextBox.Text);
            barcode_details.ModuloValue = ModuloValue_TextBox.Text.ToString();
            barcode_details.ModuloWeightingMask = WeightingMask_TextBox.Text.ToString();
            barcode_details.DelayPrinting = Delay_CheckBox.Checked;
            Delay_TextBox.SetTextBoxIfBlank("0");
            barcode_details.DelayValue = decimal.Parse(Delay_TextBox.Text);
            barcode_details.Checksum = ChecksumValue_TextBox.Text;
            return barcode_details;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, exception.ToString());
            return barcode_details;
        }
    }

    /// <summary>
    /// Opens the About dialog, passing the license level short name, or null when no license is
    /// loaded. The window is positioned from the stored settings and centred on this form by
    /// default.
    /// </summary>
    private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
    {
        var positioning = new WindowPositionFromSettings(_appContext.ConfigFile,this.Handle,_logger,
            WindowStartPositions.CenterOwner);

        new HelpAboutPresenter(
            _appContext?.License?.LicenseLevelShortName,
            positioning,
            _logger)
            .ShowDialog();
    }

    /// <summary>
    /// Before the dialog opens, this records whether a valid concurrent license with a parseable
    /// server address is in use. After the dialog closes, the license is released on the server if
    /// it has stopped being concurrent.
    /// </summary>
    private void licensingToolStripMenuItem_Click(object sender, EventArgs e)
    {
        var licenseIsConcurrent = false;
        Uri? uri = null;
        try
        {
            if (_appContext.License.IsConcurrent && _appContext.License.IsValid)
            {
                // An invalid server URL leaves licenseIsConcurrent false, so no release is
                // attempted later.
                if (Uri.TryCreate(_appContext.AppConfig.LicenseServerUrl, UriKind.Absolute, out uri))
                {
                    licenseIsConcurrent = true;
                }
                else
                {
                    _logger.LogWarning($"License server uri '{_appContext.AppConfig.LicenseServerUrl}' is invalid");
                    uri = null;
                }
            }

            using (var licensingForm = new Licensing_Form(_appContext, _logger))
            {
                licensingForm.ShowDialog(this);

                // The check uses the state captured before the dialog, because the dialog can
                // change the license on the app context. The release goes to the server address
                // recorded at that time.
                if (!_appContext.License.IsConcurrent && licenseIsConcurrent)
                {
                    // We must have released this licence
                    using (var client = AuthorityServerUtil.CreateLicenseClient(
                               new PriraTor.AuthorityServer.AuthorityServerEndpointOptions(
                                   uri, 
                                   _appContext.AppConfig.LicenseServerTenantId, 
                                   _appContext.AppConfig.LicenseServerApiKey), _logger))
                    {
                        client.ReleaseLicense();                            
                    }
                }
            }

        }
        catch (Exception exception)
        {
            _logger.LogError(exception, exception.ToString());
        }
    }

    /// <summary>
    /// Shows the 2D settings tab only for PDF417 and Data Matrix, and the 1D tab for every other
    /// type. During form loading the preview is not redrawn.
    /// </summary>
    private void BarcodeType_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        if ((BarcodeType_ComboBox.Text == "PDF417") | (BarcodeType_ComboBox.Text == "Data Matrix"))
        {
            BarcodeSettings_TablessTabControl.HideTab(Settings1D_TabPage);
            BarcodeSettings_TablessTabControl.ShowTab(Settings2D_TabPage);
        }
        else
        {
            BarcodeSettings_TablessTabControl.HideTab(Settings2D_TabPage);
            BarcodeSettings_TablessTabControl.ShowTab(Settings1D_TabPage);
        }
        if (!_isLoading)
        {
            ValidateAndDisplayBarcode(GetCurrentBarcodeDetails(),true);
        }
    }

    /// <summary>
    /// Enables the modulo inputs only while checksums are on. Turning them off clears the shown
    /// checksum, and turning them on recalculates it.
    /// </summary>
    private void EnableChecksum_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        ModuloValue_Label.Enabled = EnableChecksum_CheckBox.Checked;
        ModuloValue_TextBox.Enabled = EnableChecksum_CheckBox.Checked;
        WeightingMask_Label.Enabled = EnableChecksum_CheckBox.Checked;
        WeightingMask_TextBox.Enabled = EnableChecksum_CheckBox.Checked;
        if (!EnableChecksum_CheckBox.Checked)
        {
            ChecksumValue_TextBox.Text = string.Empty;
        }
        else
        {
            UpdateChecksum();
        }

        HandleCheckBoxChangedEvent();
    }

    private void AttachBarcode_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        AttachmentXOffset_Label.Enabled = AttachBarcode_CheckBox.Checked;
        AttachmentXOffset_TextBox.Enabled = AttachBarcode_CheckBox.Checked;
        AttachmentYOffset_Label.Enabled = AttachBarcode_CheckBox.Checked;
        AttachmentYOffset_TextBox.Enabled = AttachBarcode_CheckBox.Checked;
        // The attach button follows the checkbox, together with the offset inputs.
        Attach_Button.Enabled = AttachBarcode_CheckBox.Checked;
        HandleCheckBoxChangedEvent();
    }

    private void Delay_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        Delay_TextBox.Enabled = Delay_CheckBox.Checked;
        HandleCheckBoxChangedEvent();
    }

    /// <summary>
    /// Flags the first character in the box that the selected barcode type does not accept. The
    /// tooltip shows a 1-based position, so an invalid character at index 2 is reported as position
    /// 3, and it stays for 3000 ms. Valid or empty text clears the tooltip and restores black text.
    /// </summary>
    private void TestForValidEntry(TextBox textbox)
    {
        Main_ToolTip.Hide(textbox);

        var barcode_configs = BarcodeUtil.GetBarcodeTypeDetails(BarcodeType_ComboBox.Text);
        var invalidCharFirstPos = BarcodeUtil.FindFirstInvalidCharacter(textbox.Text, barcode_configs);
        
        if (!string.IsNullOrEmpty(textbox.Text) && invalidCharFirstPos != -1)
        {
            string tip = string.Format("Character '{0}' at position {1} is invalid for barcode '{2}'", textbox.Text[invalidCharFirstPos], invalidCharFirstPos + 1, BarcodeType_ComboBox.Text);
            Main_ToolTip.Show(tip, textbox, new Point(0, textbox.Height), 3000);
            textbox.ForeColor = Color.Red;
        }
        else
        {
            Main_ToolTip.SetToolTip(textbox, string.Empty);
            textbox.ForeColor = Color.Black;
        }
    }

    private void AnyTextBox_Leave(object sender, EventArgs e)
    {
        RefreshBarcodePreview();
    }

    /// <summary>
    /// Redraws the preview only when there are unsaved changes and no redraw is already running.
    /// Focus is returned to the control that was active before, because the redraw can move it.
    /// </summary>
    private void RefreshBarcodePreview()
    {
        if (_changesMade)
        {
            if (!_displayingBarcode)
            {
                Control control = this.ActiveControl;
                ValidateAndDisplayBarcode(GetCurrentBarcodeDetails(), false);
                control.Focus();
            }
        }
    }

    /// <summary>
    /// Enter refreshes the preview, and Handled stops the key from being processed further. Any
    /// other key is filtered to digits by AllowDigitsOnly.
    /// </summary>
    private void Integer_TextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        if (e.KeyChar == (char)Keys.Enter)
        {
            RefreshBarcodePreview();
            e.Handled = true;
        }
        else
            sender.AllowDigitsOnly(e, false);
    }

    /// <summary>
    /// Same as the integer handler except for the true flag passed to AllowDigitsOnly.
    /// </summary>
    private void PositiveInteger_TextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        if (e.KeyChar == (char)Keys.Enter)
        {
            RefreshBarcodePreview();
            e.Handled = true;
        }
        else
            sender.AllowDigitsOnly(e, true);
    }
}
