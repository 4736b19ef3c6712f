/*
 * Imports barcode definitions from an ODBC data source and, for each returned row, prints the
 * barcode, saves it as a barcode profile, saves its image or prints a coversheet, depending on the
 * requested action. ImportBarcodes finds the template named by _currentBarcode. GetSQLString
 * prompts the user for each <<<name>>> placeholder in the template's SQL. Each row is then mapped
 * through the template's comma-separated field order into one barcode details value, with template
 * settings as the fallback, and GetChecksumValue adds the checksum. GetSQLString tells
 * ImportBarcodes about a cancelled prompt through the shared _cancelQueryLoad flag. The rest of
 * the file reads the same details from the form's controls and handles menu, combo box and check
 * box events.
 */
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using Drarivan.PrintProSdk;
using PriraTor.Configuration.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.AuthorityServer;
using PriraTor.Core.Barcodes;
using PriraTor.Core.Barcodes.ImagXpress;
using PriraTor.Core.Boot;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Kfis.Odbc;
using PriraTor.Desktop.Backup.Windows.Wpf;
using PriraTor.Desktop.Barcodes.Utilities;
using PriraTor.Desktop.Common;
using PriraTor.Drawing;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Licensing.UI.WinForms;
using PriraTor.Desktop.Plumb;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UiUtilities;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Desktop.UI.Wpf.HelpAbout;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;

#pragma warning disable CA2245 // Do not assign a property to itself


namespace PriraTor.Desktop.Barcodes.UI.WinForms;

internal partial class BarcodePrinting_Form : FenveTia
{
    /// <summary>
    /// Disables the form and hides the preview for the whole import, and restores both in the
    /// finally block, including after an early return or an exception. The template comes from
    /// _currentBarcode, so the current profile selection decides the SQL, the field mapping and
    /// every fallback value used for the rows.
    /// </summary>
    private async Task ImportBarcodes(BarcodeImportActions import_type, CancellationToken cancellation_token)
    {
        // One details value is created here and reused for every row. Each accepted row overwrites
        // every field assigned below, including the header, which is reset before it is rebuilt.
        BarcodeDetails_Struct barcode_details = new();
        // Records the step being read from the current row, so the catch block can name the field
        // whose mapping failed. It is never reset, so a later failure in the per-row action still
        // reports the last field that was read.
        string current_setting = string.Empty;

        try
        {
            _logger.LogInformation("Importing Barcodes");

            this.SetWaitCursor();
            this.Enabled = false;
            Preview_ImageXView.Visible = false;
            // _previewOff stays true until the finally block, for the whole time the form is
            // disabled.
            _previewOff = true;

            // When no template has the current name, nothing is imported and only an error is
            // logged.
            BarcodePrintTemplateConfiguration? current_barcode = _appContext.AppConfig.BarcodePrintTemplates.ItemOrNullByName(_currentBarcode);
            if (current_barcode != null)
            {
                // Get the field order for data import using the odbc settings
                int[] importFieldOrder = current_barcode.OdbcImportFieldOrder.Split(',')
                   .Select(v => int.TryParse(v, out var val) ? val : -1).ToArray();

                // Get the SQL string for import - either from the settings or from the template (and user defined fields replaced)
                var sql_string = GetSQLString(current_barcode.OdbcSqlStringTemplate);
                // GetSQLString, called just above, clears and then sets this flag, so it must run
                // before this check. When the user cancels a placeholder prompt, no query runs and
                // the method goes straight to the finally block.
                if (!_cancelQueryLoad)
                {
                    // Get the SQL string for import - either from the settings or from the template (and user defined fields replaced)
                    if (string.IsNullOrEmpty(sql_string))
                    {
                        // An empty result from the template falls back to the template's fixed SQL
                        // string. A cancelled prompt never reaches this point.
                        sql_string = current_barcode.OdbcSqlString;
                    }

                    // Run the DB import using the given settings
                    var parameters = new DataSourceLookupParameters()
                    {
                        DataSource = current_barcode.DataSource,
                        SqlQuery = sql_string
                    };

                    // Gives the lookup a connector UI context owned by this form, together with
                    // the form's placeholder replacer and logger.
                    var connector_ui_context = WinFormsConnectorUIContextFactory.Create(this, _logger);

                    // The cancellation token is only passed through to the lookup. The row loop
                    // below does not check it.
                    var result = await KfiOdbc.ExecuteLookupAsync(
                        _appContext.ConnectorServices.CreateDataSourceLookupHandlerFactory(_placeholderReplacer, connector_ui_context),
                        parameters,
                        cancellation_token,
                        _logger);

                    if (!result.Succeeded)
                    {
                        // A failed lookup is shown to the user and the import stops. The finally
                        // block still re-enables the form.
                        LoggingNotification.LogWarningAndShowUser(result.ErrorMessage, "Data Source Lookup Failed");
                        return;
                    }

                    _logger.LogInformation("Loading Barcode Settings");

                    // The using block disposes the returned table once every row has been
                    // processed or the loop has been aborted.
                    using (DataTable dataTable = result.DataTable!)
                    {
                        if (dataTable.Rows.Count > 0)
                        {
                            int import_count = 0;

                            foreach (DataRow dataRow in dataTable.Rows)
                            {
                                bool bAcceptBarcode = true;

                                // Read barcode name
                                current_setting = "Barcode Name (string)";
                                // A new reader is created for each row, wrapping that row and the
                                // logger.
                                DataRowReader dataRowReader = new DataRowReader(dataRow, _logger);
                                // importFieldOrder maps each setting to a column index by its
                                // position in the template's comma list, and any entry that is not
                                // an integer becomes -1. For example, "0,3,x" gives [0,3,-1].
                                // Positions 0 to 30 are read below, so a list with fewer than 31
                                // entries throws at the first missing position, and the catch
                                // reports the current step. A missing name falls back to
                                // CreateBarcodeName().
                                barcode_details.BarcodeName = dataRowReader.GetStringValueOrDefault(importFieldOrder[0], CreateBarcodeName());

                                // Get the barcode height
                                current_setting = "Barcode Height (integer)";
                                if (!Using2DBarcode())
                                {
                                    barcode_details.BarcodeHeight = dataRowReader.GetIntegerValueOrDefault(importFieldOrder[1], current_barcode!.BarcodeHeight);
                                }
                                else
                                {
                                    barcode_details.BarcodeHeight = dataRowReader.GetIntegerValueOrDefault(importFieldOrder[1], current_barcode!.BarcodeHeight);
                                }

                                // Barcode value
                                current_setting = "Barcode Value (string)";
                                barcode_details.BarcodeValue = dataRowReader.GetStringValueOrDefault(importFieldOrder[2], current_barcode!.BarcodeValue);

                                // The value is the only required field. It is checked before any
                                // other setting is read, so a skipped row costs no further reads.
                                if (string.IsNullOrEmpty(barcode_details.BarcodeValue))
                                {
                                    using CustomMessageBox_Dialog messageBox = new(_appContext, _logger);

                                    // Button results are 0 for Skip and 1 for Abort.
                                    List<CustomMessageBox_Dialog.CustomMessageBoxButton<int>> buttons = [
                                        new("Skip", 0, "Skip this barcode and continue processing", isDefaultButton: true),
                                        new("Abort", 1, "Abort processing", isDefaultButton: true)
                                    ];

                                    int userChoice = messageBox.ShowCustomMessageBoxDialog(this,
                                        "The imported barcode has not got a defined value. What would you like to do?",
                                        buttons,
                                        CustomMessageBox_Dialog.CustomMessageBoxIcons.Critical,
                                        messageBoxDefaultButton: 1,
                                        messageBoxTimeoutMs: 0,
                                        messageBoxTitle: "Missing value");

                                    // Only 0 skips the row. Any other result breaks out of the row
                                    // loop and leaves the remaining rows unprocessed, while rows
                                    // already handled stay counted.
                                    if (userChoice == 0)
                                    {
                                        _logger.LogWarning("Missing value detected: Skipping barcode.");
                                        bAcceptBarcode = false;
                                    }
                                    else
                                    {
                                        _logger.LogWarning("Missing value detected: Barcode import aborted.");
                                        break;
                                    }
                                }

                                if (bAcceptBarcode)
                                {
                                    // Barcode suffix
                                    current_setting = "Barcode Suffix (string)";
                                    // The suffix is read here because the checksum further down is
                                    // calculated over value plus suffix.
                                    barcode_details.BarcodeSuffix = dataRowReader.GetStringValueOrDefault(importFieldOrder[3], current_barcode!.BarcodeSuffix);

                                    // Get the barcode font size
                                    current_setting = "Barcode Font Size (integer)";
                                    if (!Using2DBarcode())
                                    {
                                        barcode_details.BarcodeFontSize = dataRowReader.GetIntegerValueOrDefault(importFieldOrder[4], current_barcode!.BarcodeTextFontSize);
                                    }
                                    else
                                    {
                                        barcode_details.BarcodeFontSize = dataRowReader.GetIntegerValueOrDefault(importFieldOrder[4], current_barcode!.BarcodeTextFontSize);
                                    }

                                    // Barcode style (allow either Int or String, default to configured)

                                    current_setting = "Barcode Style (integer)";
                                    // Reading the style as a string lets the column hold either a
                                    // number or a type name. The template default also goes
                                    // through the same parse, after ToString.
                                    var barcodeStyle = dataRowReader.GetStringValueOrDefault(importFieldOrder[5], current_barcode!.BarcodeStyle.ToString());

                                    // A numeric text such as "7" uses the integer mapping. Any
                                    // other text, such as "PDF417", is treated as a barcode type
                                    // name.
                                    if (int.TryParse(barcodeStyle, out int bStyle))
                                    {
                                        barcode_details.BarcodeType = BarcodeUtil.IntegerToDrarivanBarcodeType(bStyle);
                                    }
                                    else
                                    {
                                        barcode_details.BarcodeType = BarcodeUtil.StringToDrarivanBarcodeType(barcodeStyle);
                                    }

                                    // Get the barcode value gap
                                    current_setting = "Barcode Value Gap (integer)";
                                    barcode_details.BarcodeValueGap = dataRowReader.GetIntegerValueOrDefault(importFieldOrder[6], current_barcode!.BarcodeValueGap);

                                    // Get the barcode minimum bar size
                                    current_setting = "Barcode Bar Size (integer)";
                                    barcode_details.BarcodeBarSize = dataRowReader.GetIntegerValueOrDefault(importFieldOrder[7], current_barcode!.BarcodeBarsize);

                                    // Get the barcode header
                                    current_setting = "Barcode Heading (string)";

                                    // Builds the header from the template description or column 8,
                                    // then appends columns 9 to 12. Each append adds a verbatim
                                    // @"\n", which is the two characters backslash and n, not a
                                    // newline, followed by the next column's text. RemoveTrailing
                                    // is applied with that same two-character sequence after every
                                    // append.
                                    barcode_details.BarcodeHeader = dataRowReader.GetStringValueOrDefault(importFieldOrder[8], current_barcode!.BarcodeDescription);
                                    barcode_details.BarcodeHeader += @"\n" + dataRowReader.GetStringValueOrDefault(importFieldOrder[9], string.Empty);
                                    barcode_details.BarcodeHeader = barcode_details.BarcodeHeader.RemoveTrailing(@"\n");
                                    barcode_details.BarcodeHeader += @"\n" + dataRowReader.GetStringValueOrDefault(importFieldOrder[10], string.Empty);
                                    barcode_details.BarcodeHeader = barcode_details.BarcodeHeader.RemoveTrailing(@"\n");
                                    barcode_details.BarcodeHeader += @"\n" + dataRowReader.GetStringValueOrDefault(importFieldOrder[11], string.Empty);
                                    barcode_details.BarcodeHeader = barcode_details.BarcodeHeader.RemoveTrailing(@"\n");
                                    barcode_details.BarcodeHeader += @"\n" + dataRowReader.GetStringValueOrDefault(importFieldOrder[12], string.Empty);
                                    barcode_details.BarcodeHeader = barcode_details.BarcodeHeader.RemoveTrailing(@"\n");

                                    // Width for 2D barcode
                                    current_setting = "Barcode 2d Width (integer)";
                                    barcode_details.Barcode2DWidth = dataRowReader.GetIntegerValueOrDefault(importFieldOrder[13], current_barcode!.Width2D);

                                    // Columns for 2D barcode
                                    current_setting = "Barcode 2D Columns (integer)";
                                    barcode_details.Barcode2DColumns = dataRowReader.GetIntegerValueOrDefault(importFieldOrder[14], current_barcode!.Columns2D);

                                    // Rows for 2D barcode
                                    current_setting = "Barcode 2D Rows (integer)";
                                    barcode_details.Barcode2DRows = dataRowReader.GetIntegerValueOrDefault(importFieldOrder[15], current_barcode!.Rows2D);

                                    // Error correction for 2D barcode
                                    current_setting = "Barcode 2D Error Correction (integer)";
                                    barcode_details.Barcode2DErrorCorrection = dataRowReader.GetIntegerValueOrDefault(importFieldOrder[16], current_barcode!.ErrorCorrection2D);

                                    // Get the printer name ( either printer index ( stored in the file as this is name agnostic as the name can contain all sorts of characters that excel doesn't like and will error
                                    // out ) or printer name )

                                    current_setting = "Printer Number (integer)";
                                    // Logs the column index from the mapping before the value is
                                    // read, so a bad mapping can be traced in the log.
                                    _logger.LogInformation($"Printer Mapped Field Index = {importFieldOrder[17]}");

                                    // The printer column is read as text with an empty default, so
                                    // one column can carry either an index or a name.
                                    var printerIndex = dataRowReader.GetStringValueOrDefault(importFieldOrder[17], String.Empty);

                                    // With no printer value in the row, the printer comes from the
                                    // template through SelectedPrinterName.
                                    if (string.IsNullOrEmpty(printerIndex))
                                    {
                                        barcode_details.PrinterName = SelectedPrinterName(current_barcode);

                                        _logger.LogInformation("No field mapped for printer - using the printer '" + barcode_details.PrinterName + "' specified on the barcode settings");
                                    }
                                    else
                                    {
                                        _logger.LogInformation("Printer Mapped Value = " + printerIndex);

                                        // A numeric value such as "2" is resolved through
                                        // PrinterNameAtIndex(2).
                                        if (int.TryParse(printerIndex, out int printer_index))
                                        {
                                            barcode_details.PrinterName = PrinterNameAtIndex(printer_index);

                                            _logger.LogInformation($"Printer Index {printer_index} = {barcode_details.PrinterName}");
                                        }
                                        else
                                        {
                                            // Any non-numeric text, such as "Front Desk", is used
                                            // directly as the printer name.
                                            barcode_details.PrinterName = printerIndex;
                                        }
                                    }

                                    // Get the print vertically flag
                                    current_setting = "Print Vertically (boolean)";
                                    barcode_details.PrintVertically = dataRowReader.GetBooleanValueOrDefault(importFieldOrder[18], current_barcode!.BarcodePrintVertically);

                                    // Get the x offset
                                    current_setting = "Printer X Offset (integer)";
                                    // This fills a blank form text box with "0". The imported
                                    // offset comes only from the row or the template, not from the
                                    // box.
                                    XOffset_TextBox.SetTextBoxIfBlank("0");
                                    barcode_details.PrinterXOffset = dataRowReader.GetIntegerValueOrDefault(importFieldOrder[19], current_barcode!.BarcodePrinterXOffset);

                                    // Get the y offset
                                    current_setting = "Printer Y Offset (integer)";
                                    YOffset_TextBox.SetTextBoxIfBlank("0");
                                    barcode_details.PrinterYOffset = dataRowReader.GetIntegerValueOrDefault(importFieldOrder[20], current_barcode!.BarcodePrinterYOffset);

                                    // Get the number of copies
                                    current_setting = "Copies (integer)";
                                    // This writes "0" into a blank copies box, while
                                    // GetCurrentBarcodeDetails writes "1" into the same box. The
                                    // imported copy count itself comes from the row or the
                                    // template.
                                    Copies_TextBox.SetTextBoxIfBlank("0");
                                    barcode_details.Copies = dataRowReader.GetIntegerValueOrDefault(importFieldOrder[21], current_barcode!.BarcodePrinterCopies);

                                    // Get the increment flag
                                    current_setting = "Increment (boolean)";
                                    barcode_details.Increment = dataRowReader.GetBooleanValueOrDefault(importFieldOrder[22], current_barcode!.BarcodeIncrementSuffix);

                                    // Get the form feed flag
                                    current_setting = "Form Feed (boolean)";
                                    barcode_details.FormFeed = dataRowReader.GetBooleanValueOrDefault(importFieldOrder[23], current_barcode!.BarcodePrinterRequiresFormFeed);

                                    // Get the attach as centered annotation flag
                                    current_setting = "Attach Annotation (boolean)";
                                    barcode_details.AttachAsAnnotation = dataRowReader.GetBooleanValueOrDefault(importFieldOrder[24], current_barcode!.BarcodeAttachAsAnnotation);

                                    // Get the attach x offset
                                    current_setting = "Viewer X Offset (integer)";
                                    AttachmentXOffset_TextBox.SetTextBoxIfBlank("0");
                                    barcode_details.ViewerXOffset = dataRowReader.GetIntegerValueOrDefault(importFieldOrder[25], current_barcode!.BarcodeViewerXOffset);

                                    // Get the attach y offset
                                    current_setting = "Viewer Y Offset (integer)";
                                    AttachmentYOffset_TextBox.SetTextBoxIfBlank("0");
                                    barcode_details.ViewerYOffset = dataRowReader.GetIntegerValueOrDefault(importFieldOrder[26], current_barcode!.BarcodeViewerYOffset);

                                    // Get the modulo value
                                    current_setting = "Modulo Value (string)";
                                    // The modulo value and the weighting mask are both read before
                                    // the checksum line below, which needs them.
                                    barcode_details.ModuloValue = dataRowReader.GetStringValueOrDefault(importFieldOrder[27], current_barcode!.ModuloValue);

                                    // Get the weighting mask
                                    current_setting = "Modulo Weighting Mask (string)";
                                    barcode_details.ModuloWeightingMask = dataRowReader.GetStringValueOrDefault(importFieldOrder[28], current_barcode!.ModuloWeightingMask);

                                    // Calculate the checksum value
                                    barcode_details.Checksum = GetChecksumValue(barcode_details.BarcodeValue, barcode_details.BarcodeSuffix, barcode_details.ModuloValue, barcode_details.ModuloWeightingMask).ToString();

                                    // Get the delay value
                                    current_setting = "Delay Value (decimal)";
                                    Delay_TextBox.SetTextBoxIfBlank("0");
                                    // Delay_TextBox is only given a blank default here. The delay
                                    // used comes from the row or the template.
                                    barcode_details.DelayValue = dataRowReader.GetDecimalValueOrDefault(importFieldOrder[29], current_barcode!.DelayLength);
                                    // Printing is delayed only for a strictly positive delay. For
                                    // example, 0 gives false, 1.5 gives true and -1 gives false.
                                    barcode_details.DelayPrinting = barcode_details.DelayValue > 0;

                                    // Get the percentage width of the page flag
                                    current_setting = "Percent Width of Page (decimal)";
                                    // A blank percent-width box on the form is filled with "-1".
                                    PercentWidthOfPage_TextBox.SetTextBoxIfBlank("-1");
                                    barcode_details.PercentWidthOfPage = dataRowReader.GetDecimalValueOrDefault(importFieldOrder[30], current_barcode!.PercentWidthOfPage);

                                    // Perform the required action - print, save or attach to the image file
                                    switch (import_type)
                                    {
                                        // Each action receives the complete details for this one
                                        // row, so rows are acted on one by one, in table order.
                                        case BarcodeImportActions.Print:
                                            _logger.LogInformation("Import Barcodes: Printing Barcode");
                                            PrintImportedBarcode(barcode_details);
                                            break;

                                        case BarcodeImportActions.SaveSettings:
                                            _logger.LogInformation("Import Barcodes: Saving Barcode Settings");
                                            SaveImportedBarcode(barcode_details);
                                            break;

                                        case BarcodeImportActions.SaveImage:
                                            _logger.LogInformation("Import Barcodes: Saving Barcode Image");
                                            SaveImportedBarcodeImage(barcode_details);
                                            break;

                                        case BarcodeImportActions.PrintCoversheet:
                                            _logger.LogInformation("Import Barcodes: Printing Coversheet");
                                            // Whether the coversheet is previewed before printing
                                            // comes from the template, never from the row.
                                            PrintQuickCoversheets(barcode_details, current_barcode.PreviewCoversheetBeforePrinting);
                                            break;
                                    }
                                    // The count goes up for every accepted row, even when
                                    // import_type matches none of the cases above.
                                    import_count++;
                                }
                            }
                            // The summary appears only after saving images, and only when at least
                            // one row was accepted. This includes an import that was aborted part
                            // way through.
                            if ((import_count > 0) && (import_type == BarcodeImportActions.SaveImage))
                            {
                                LoggingNotification.LogInformationAndShowUser($"{import_count} Barcode image(s) saved to '{BarcodeUtil.PicturesPath(_appContext)}'");
                            }
                        }
                    }
                }
            }
            else
            {
                _logger.LogError("Error during Import: Barcode not found");
            }
        }
        catch (Exception ex)
        {
            // Any exception ends the whole import. Rows handled before it keep their effects.
            _logger.LogError("{ex}", ex);

            if (!string.IsNullOrEmpty(current_setting))
            {
                // Naming the last step in the message points the user to the column mapping for
                // that setting.
                MessageBox.Show($"Error in ImportBarcodes at {current_setting}: {ex.Message}\nCheck field mapping.");
            }
            else
            {
                MessageBox.Show("Error in ImportBarcodes: " + ex.Message);
            }
        }
        finally
        {
            // Restores what the start of the try block changed, whether the import ended normally,
            // returned early or threw.
            this.Enabled = true;
            _previewOff = false;
            Preview_ImageXView.Visible = true;

            FormUtil.SetDefaultCursor(this);
        }
    }

    /// <summary>
    /// Replaces each &lt;&lt;&lt;name&gt;&gt;&gt; placeholder in the SQL template with a value
    /// typed by the user. Cancelling any prompt returns the original template unchanged and sets
    /// _cancelQueryLoad.
    /// </summary>
    private string GetSQLString(string sql_string_template)
    {
        var sql_string = string.Empty;
        int count;
        string field_value;
        const string regex_match_string = @"<<<.*>>>";

        // The flag is cleared on every call, so a cancel from an earlier import does not block
        // this one.
        _cancelQueryLoad = false;
        // Only '\n' characters are removed from the template. Any '\r' characters stay in the
        // text.
        sql_string = sql_string_template.Replace("\n", string.Empty);
        count = 0;
        field_value = string.Empty;

        // The loop repeats while any <<< ... >>> span remains, and each pass replaces one
        // placeholder name everywhere it occurs.
        while (sql_string.IsMatchNoThrow(regex_match_string, RegexOptions.IgnoreCase, _logger))
        {
            string sz = string.Empty;
            // Builds the string one character at a time until the prefix first contains a complete
            // <<< ... >>> span, which stops the prefix at the first closing marker. For
            // "a='<<<Id>>>' and b='<<<Cust>>>'", the prefix ends at "<<<Id>>>".
            for (int i = 0; i < sql_string.Length; i++)
            {
                sz += sql_string[i];
                if (sz.IsMatchNoThrow(regex_match_string, RegexOptions.IgnoreCase, _logger))
                {
                    break;
                }
            }
            // Keeps the text from the first "<<<" onward and strips the markers, leaving the
            // placeholder name, for example "Id".
            sz = sz.Substring(sz.IndexOf("<<<"));
            sz = sz.Replace("<<<", string.Empty);
            sz = sz.Replace(">>>", string.Empty);

            bool finished = true;
            while (finished)
            {
                // The same field_value variable is passed by ref to every prompt, including
                // prompts for later placeholders.
                if (InputBox_Dialog.InputBox("Please enter a value for " + sz, sz, ref field_value) == DialogResult.OK)
                {
                    // Every occurrence of this placeholder gets the same value, with single quotes
                    // doubled for SQL. For example, O'Brien becomes O''Brien.
                    sql_string = sql_string.Replace("<<<" + sz + ">>>", field_value.Replace("'", "''"));
                    count += 1;
                    finished = false;
                }
                else
                {
                    // On cancel, the caller gets the unmodified template, including its newlines,
                    // and the set flag stops it from running any query.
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
    /// Returns the checksum character for value plus suffix, or '\0' when there is no modulo value
    /// or when the calculation throws.
    /// </summary>
    private char GetChecksumValue(string barcode_value, string barcode_suffix, string modulo_value, string modulo_weighting_mask)
    {
        // Calculate the checksum value
        if (!string.IsNullOrEmpty(modulo_value))
        {
            try
            {
                ChecksumValidationTypes cs_type = ChecksumValidationTypes.Modulo;
                // The checksum covers the value and the suffix together. For example, "1234" and
                // "56" give "123456".
                var str = barcode_value + barcode_suffix;

                if (!int.TryParse(modulo_value, out var modulo_int))
                {
                    // A modulo value that is not an integer is passed on as -1, not rejected.
                    modulo_int = -1;
                }

                return ChecksumUtil.GetChecksum(cs_type, str, modulo_int, modulo_weighting_mask);
            }
            catch (Exception ex)
            {
                // A failed calculation is shown to the user but does not stop the caller. The
                // import goes on with a '\0' checksum.
                LoggingNotification.LogWarningAndShowUser("Get checksum error: " + ex.Message);
                return '\0';
            }
        }
        return '\0';
    }

    private void PrintImportedBarcode(BarcodeDetails_Struct barcode_details)
    {
        PrintBarcode(barcode_details, false);
    }

    /// <summary>
    /// Both branches end by copying the details into the form's controls and calling SaveSettings.
    /// A profile is created first only when no template has the barcode's name.
    /// </summary>
    private void SaveImportedBarcode(BarcodeDetails_Struct barcode_details)
    {
        // Profiles are matched by name, so a row whose name already exists updates that profile
        // instead of adding a duplicate.
        if (!_appContext.AppConfig.BarcodePrintTemplates.ContainsName(barcode_details.BarcodeName))
        {
            // If no profile exists then create one
            var barcode_profile = new BarcodePrintTemplateConfiguration().CloneAsNew(barcode_details.BarcodeName);

            // Create a new barcode profile
            _appContext.AppConfig.BarcodePrintTemplates.Add(barcode_profile);

            // Refill the barcode profiles combobox
            FillBarcodeProfilesComboBox(barcode_profile.Name);

            // Fill the screen controls from the current barcode details
            FillControlsFromBarcodeDetails(barcode_details);

            // Save the settings
            SaveSettings();
        }
        else
        {
            // Select the barcode profile
            Barcodes_ComboBox.SafeComboBoxTextSelect(barcode_details.BarcodeName);

            // Fill the screen controls from the current barcode details
            FillControlsFromBarcodeDetails(barcode_details);

            // Save the settings
            SaveSettings();
        }
    }

    /// <summary>
    /// Builds barcode details from the form's current control values. Every blank numeric text box
    /// first receives a default that is written back into the control. For example, a blank copies
    /// box becomes "1" on screen and gives Copies = 1.
    /// </summary>
    private BarcodeDetails_Struct GetCurrentBarcodeDetails()
    {
        BarcodeDetails_Struct barcode_details = new();

        try
        {
            // The profile name is the combo box's text, and BarcodePart2_TextBox supplies the
            // suffix.
            barcode_details.BarcodeName = Barcodes_ComboBox.Text;
            barcode_details.BarcodeValue = BarcodeValue_TextBox.Text;
            barcode_details.BarcodeSuffix = BarcodePart2_TextBox.Text.ToString();
            barcode_details.BarcodeType = BarcodeUtil.StringToDrarivanBarcodeType(BarcodeType_ComboBox.Text);
            barcode_details.BarcodeHeader = BarcodeHeader_TextBox.Text;

            // The height comes from the 1D or the 2D box depending on Using2DBarcode(), with
            // defaults of 135 and 2.
            if (!Using2DBarcode())
            {
                // Get the barcode height
                Height1D_TextBox.SetTextBoxIfBlank("135");
                barcode_details.BarcodeHeight = Convert.ToInt32(Height1D_TextBox.Text);
            }
            else
            {
                // Get the barcode height
                Height2D_TextBox.SetTextBoxIfBlank("2");
                barcode_details.BarcodeHeight = Convert.ToInt32(Height2D_TextBox.Text);
            }

            // Get the barcode minimum bar size
            MinimumBarSize1D_TextBox.SetTextBoxIfBlank("1");
            // Convert.ToInt32 throws on non-numeric text such as "12a". The catch then returns the
            // details with every field before the failing one filled in.
            barcode_details.BarcodeBarSize = Convert.ToInt32(MinimumBarSize1D_TextBox.Text);

            // Get the barcode value gap
            ValueGap1D_TextBox.SetTextBoxIfBlank("10");
            barcode_details.BarcodeValueGap = Convert.ToInt32(ValueGap1D_TextBox.Text);

            // Get the barcode font size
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

            // Width for 2D barcode
            Width2D_TextBox.SetTextBoxIfBlank("2");
            barcode_details.Barcode2DWidth = Convert.ToInt32(Width2D_TextBox.Text);

            // Columns for 2D barcode
            Columns2D_TextBox.SetTextBoxIfBlank("-1");
            barcode_details.Barcode2DColumns = Convert.ToInt32(Columns2D_TextBox.Text);

            // Rows for 2D barcode
            Rows2D_TextBox.SetTextBoxIfBlank("-1");
            barcode_details.Barcode2DRows = Convert.ToInt32(Rows2D_TextBox.Text);

            // Error correction for 2D barcode
            ErrorCorrection2D_TextBox.SetTextBoxIfBlank("-1");
            barcode_details.Barcode2DErrorCorrection = Convert.ToInt32(ErrorCorrection2D_TextBox.Text);

            // Get the printer name
            barcode_details.PrinterName = BarcodePrinter_TextBox.Text;

            // Get the print vertically flag
            barcode_details.PrintVertically = PrintVertically_CheckBox.Checked;

            // Get the x offset
            XOffset_TextBox.SetTextBoxIfBlank("0");
            barcode_details.PrinterXOffset = Convert.ToInt32(XOffset_TextBox.Text);

            // Get the y offset
            YOffset_TextBox.SetTextBoxIfBlank("0");
            barcode_details.PrinterYOffset = Convert.ToInt32(YOffset_TextBox.Text);

            // Get the number of copies
            Copies_TextBox.SetTextBoxIfBlank("1");
            barcode_details.Copies = Convert.ToInt32(Copies_TextBox.Text);

            // Get the increment flag
            barcode_details.Increment = Increment_CheckBox.Checked;

            // Get the form feed flag
            barcode_details.FormFeed = FormFeed_CheckBox.Checked;

            // Get the attach as centered annotation flag
            barcode_details.AttachAsAnnotation = AttachBarcode_CheckBox.Checked;

            // Get the attach x offset
            AttachmentXOffset_TextBox.SetTextBoxIfBlank("0");
            barcode_details.ViewerXOffset = Convert.ToInt32(AttachmentXOffset_TextBox.Text);

            // Get the attach y offset
            AttachmentYOffset_TextBox.SetTextBoxIfBlank("0");
            barcode_details.ViewerYOffset = Convert.ToInt32(AttachmentYOffset_TextBox.Text);

            // Get the percentage width of the page flag
            PercentWidthOfPage_TextBox.SetTextBoxIfBlank("-1");
            // decimal.Parse uses the current culture, so the text must match the local decimal
            // separator.
            barcode_details.PercentWidthOfPage = decimal.Parse(PercentWidthOfPage_TextBox.Text);

            // Get the modulo value
            barcode_details.ModuloValue = ModuloValue_TextBox.Text.ToString();

            // Get the weighting mask
            barcode_details.ModuloWeightingMask = WeightingMask_TextBox.Text.ToString();

            // Get the delay printing flag
            barcode_details.DelayPrinting = Delay_CheckBox.Checked;
            // Unlike the import, the delay flag here comes from the check box and is not derived
            // from the delay value.
            Delay_TextBox.SetTextBoxIfBlank("0");
            barcode_details.DelayValue = decimal.Parse(Delay_TextBox.Text);

            // Get the Checksum value
            barcode_details.Checksum = ChecksumValue_TextBox.Text;

            return barcode_details;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);

            // Errors are only logged, so callers cannot tell partial details apart from complete
            // ones.
            return barcode_details;
        }
    }

    /// <summary>
    /// Shows the help-about dialog centred on this form, with a window position built from the
    /// config file, and passes the license level short name.
    /// </summary>
    private void aboutToolStripMenuItem_Click(object? sender, EventArgs e)
    {
        // Launch the help about form
        WindowPositionFromSettings window_position = new WindowPositionFromSettings(
            _appContext.ConfigFile,
            Handle,
            _logger,
            Windows.Wpf.WindowStartPositions.CenterOwner);

        new HelpAboutPresenter(_appContext.License.LicenseLevelShortName!, window_position, _logger).ShowDialog();
    }

    /// <summary>
    /// Opens the licensing dialog. When a valid concurrent license held before the dialog is no
    /// longer concurrent afterwards, the seat is released on the license server.
    /// </summary>
    private void licensingToolStripMenuItem_Click(object? sender, EventArgs e)
    {
        bool releaseLicenseOnClose = false;
        Uri? server_uri = null;

        try
        {
            // Release is only planned for a license that was valid and concurrent before the
            // dialog and that has an absolute server URL.
            if (_appContext.License.IsConcurrent && _appContext.License.IsValid)
            {
                if (Uri.TryCreate(_appContext.AppConfig.LicenseServerUrl, UriKind.Absolute, out server_uri))
                {
                    releaseLicenseOnClose = true;
                }
                else
                {
                    // With an unusable server URL, the dialog still opens, but no release is
                    // attempted afterwards.
                    _logger.LogWarning("License server uri '" + _appContext.AppConfig.LicenseServerUrl + "' is invalid");
                    server_uri = null;
                }
            }

            using (Licensing_Form dlg = new(_appContext, _logger))
            {
                dlg.ShowDialog(this);

                // The concurrency check is repeated after the dialog closes. A license that is
                // still concurrent keeps its seat.
                if (!_appContext.License.IsConcurrent && releaseLicenseOnClose)
                {
                    // The client is built from the URL checked before the dialog and the tenant
                    // and API key in the config, and the using block disposes it after the release
                    // call.
                    using var license_client = AuthorityServerUtil.CreateLicenseClient(new AuthorityServer.AuthorityServerEndpointOptions(
                        server_uri!,
                        _appContext.AppConfig.LicenseServerTenantId,
                        _appContext.AppConfig.LicenseServerApiKey),
                        _logger);

                    license_client.ReleaseLicense();
                }
            }
        }
        catch (Exception ex)
        {
            // Failures, including a failed release, are only logged and never shown to the user.
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Shows the 2D settings tab only for the type texts "PDF417" and "Data Matrix" and the 1D tab
    /// for every other type. Unless the form is loading, it then validates and redraws the barcode
    /// from the controls.
    /// </summary>
    private void BarcodeType_ComboBox_SelectedIndexChanged(object? sender, EventArgs e)
    {
        if ((BarcodeType_ComboBox.Text == "PDF417") || (BarcodeType_ComboBox.Text == "Data Matrix"))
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
            ValidateAndDisplayBarcode(GetCurrentBarcodeDetails());
        }
    }

    /// <summary>
    /// Enables the modulo and weighting-mask controls together with the check box. Unchecking also
    /// clears the displayed checksum, and checking recalculates it, before the shared check box
    /// handling runs.
    /// </summary>
    private void EnableChecksum_CheckBox_CheckedChanged(object? sender, EventArgs e)
    {
        // Show and enable the modulo values if checksum is checked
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

    /// <summary>
    /// The attachment offsets and the Attach button are usable only while attaching is checked. The
    /// shared check box handling runs after the controls are updated.
    /// </summary>
    private void AttachBarcode_CheckBox_CheckedChanged(object? sender, EventArgs e)
    {
        AttachmentXOffset_Label.Enabled = AttachBarcode_CheckBox.Checked;
        AttachmentXOffset_TextBox.Enabled = AttachBarcode_CheckBox.Checked;
        AttachmentYOffset_Label.Enabled = AttachBarcode_CheckBox.Checked;
        AttachmentYOffset_TextBox.Enabled = AttachBarcode_CheckBox.Checked;
        Attach_Button.Enabled = AttachBarcode_CheckBox.Checked;
        HandleCheckBoxChangedEvent();
    }

    /// <summary>
    /// The delay amount can be edited only while delay is checked. The box's value itself is kept
    /// when it is disabled.
    /// </summary>
    private void Delay_CheckBox_CheckedChanged(object? sender, EventArgs e)
    {
        Delay_TextBox.Enabled = Delay_CheckBox.Checked;
        HandleCheckBoxChangedEvent();
    }
}
