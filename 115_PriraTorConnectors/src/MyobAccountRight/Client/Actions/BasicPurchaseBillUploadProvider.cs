/*
 * Uploads a purchase bill to a MYOB AccountRight company file through the connector's API client,
 * and describes the settings and upload fields needed to do so. UploadDocument drives the work. It
 * either builds a new bill from header fields plus lines, or converts an existing purchase order
 * into a bill and patches a few header values onto it before it is saved. Lines come either from
 * per-line upload fields or from a CSV index file. It then reads the saved bill back to record its
 * number and UID as document references, and pays the bill when the Pay Bill setting is checked.
 * The "Line: " and "Payment: " name prefixes route each field to the line reader, the payment
 * reader or the header reader, and the same routing applies when browsing for a field's value.
 */
using PriraTor.Connectors.MyobAccountRight.Library;
using PriraTor.Connectors.MyobAccountRight.Shared.Upload;
using PriraTor.Connectors.MyobAccountRight.Utils;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Csv;
using Microsoft.Extensions.Logging;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;


namespace PriraTor.Connectors.MyobAccountRight.Client.Actions
{
    /// <summary>
    /// Stateless apart from the connector, which supplies the API client on each call; every public
    /// method gets or creates that client itself, so the methods can be called in any order.
    /// </summary>
    internal class BasicPurchaseBillUploadProvider : PurchaseBillUploadProviderBase, IActionProvider, IUploadDocument
    {
        #region Private Fields
        /// <summary>
        /// Header field whose value is a path to a CSV file; when it is set, line items are read
        /// from that file's rows instead of from the per-line upload fields.
        /// </summary>
        private const string LINE_ITEMS_INDEX_PATH_FIELD_NAME = "Line Items Index Path";
        /// <summary>
        /// Prefix marking a field as belonging to a bill line, e.g. "Line: Total"; LineUploadField
        /// recognises these names and splits them.
        /// </summary>
        private const string LINE_FIELD_PREFIX = "Line: ";
        /// <summary>
        /// Line field name, without the line prefix, whose true value drops the line from the
        /// upload.
        /// </summary>
        private const string SKIP_LINE_FIELD_NAME = "Skip Line";
        /// <summary>
        /// Prefix marking payment fields; ReadPaymentFields strips exactly this many characters
        /// from each name before matching.
        /// </summary>
        private const string PAYMENT_FIELD_PREFIX = "Payment: ";
        /// <summary>
        /// Source of the API client used for lookups, uploads and payments.
        /// </summary>
        private readonly Connector _connector;
        #endregion

        #region Public Constructors
        public BasicPurchaseBillUploadProvider(Connector connector)
        {
            _connector = connector;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Applies header overrides to a bill produced by converting a purchase order, and is
        /// passed to ConvertPurchaseOrderToBill as a callback. Only Category, Invoice Number,
        /// Invoice Date, Comments and Journal Memo are applied; any other field name falls through
        /// the switch untouched.
        /// </summary>
        private static void UpdateConvertedBillBeforeSave(Microsoft.Extensions.Logging.ILogger logger, ApiClient connection, IEnumerable<ITargetField> upload_fields, Bill bill)
        {
            foreach (var field in upload_fields)
            {
                // Empty values are skipped so they leave the converted bill's existing values in
                // place rather than clearing them.
                if (string.IsNullOrEmpty(field.Value)) { continue; }
                switch (field.Name)
                {
                    case "Category":
                        logger.LogInformation($"Setting 'Category' = '{field.Value}'");
                        // The field value is parsed as a GUID and wrapped as a category link, so
                        // it must hold a category UID rather than a category name.
                        bill.Category = ApiClient.GuidToLink<CategoryLink>(field.Value.ConvertToGuid());
                        break;
                    case "Invoice Number":
                        logger.LogInformation($"Setting 'SupplierInvoiceNumber' = '{field.Value}'");
                        bill.SupplierInvoiceNumber = field.Value;
                        break;
                    case "Invoice Date":
                        logger.LogInformation($"Setting 'Date' = '{field.Value}'");
                        bill.Date = field.Value.ConvertToDate();
                        break;
                    case "Comments":
                        logger.LogInformation($"Setting 'Comment' = '{field.Value}'");
                        bill.Comment = field.Value;
                        break;
                    case "Journal Memo":
                        bill.JournalMemo = field.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the invoice header from every field that is not a line or payment field. Lookup
        /// fields such as Purchase Order, Freight Tax Code and Foreign Currency are resolved to
        /// UIDs through the API client, so each of them may cost a round trip.
        /// </summary>
        private static Library.PurchaseInvoice ReadHeaderFields(Microsoft.Extensions.Logging.ILogger logger, ApiClient connection, IEnumerable<ITargetField> upload_fields)
        {
            var invoice = new Library.PurchaseInvoice();

            // Matches names that start with "Line" or "Payment" in any case and contain a colon
            // later on, e.g. "Line: Total" or "payment: Date". "Line Items Index Path" has no
            // colon, so it passes this test, but it has no case below and is ignored here.
            var linePaymentRegex = new Regex(@"^(Line|Payment).*:", RegexOptions.IgnoreCase);

            foreach (var field in upload_fields)
            {
                // Skip any fields related to item lines or payment (they're handled separately)
                if (linePaymentRegex.IsMatch(field.Name)) { continue; }

                // Empty values are skipped before logging, so unset header fields keep the
                // defaults of a new PurchaseInvoice.
                if (string.IsNullOrEmpty(field.Value)) { continue; }

                logger.LogInformation($"Setting '{field.Name}' = '{field.Value}'");

                switch (field.Name)
                {
                    case "Supplier":
                        // Supplier and Category must already hold GUID text; unlike Purchase
                        // Order, no lookup is made for them.
                        invoice.SupplierUID = field.Value.ConvertToGuid();
                        break;
                    case "Category":
                        invoice.CategoryUID = field.Value.ConvertToGuid();
                        break;
                    case "Invoice Number":
                        invoice.InvoiceNumber = field.Value;
                        break;
                    case "Invoice Date":
                        invoice.Date = field.Value.ConvertToDate();
                        break;
                    case "Purchase Order":
                        // "Convert Purchase Order To Bill" is separate from this field and is read
                        // directly in UploadDocument; it has no case in this switch.
                        invoice.PurchaseOrderUid = UploadHelper.GetPurchaseOrderUidFromFieldValue(logger, connection, field.Value);
                        break;
                    case "Comments":
                        invoice.Comments = field.Value;
                        break;
                    case "Journal Memo":
                        invoice.JournalMemo = field.Value;
                        break;
                    case "Net Total":
                        invoice.NetTotal = field.Value.ConvertToCurrency();
                        break;
                    case "Tax Total":
                        invoice.TaxTotal = field.Value.ConvertToCurrency();
                        break;
                    case "Gross Total":
                        invoice.GrossTotal = field.Value.ConvertToCurrency();
                        break;
                    case "Is Tax Inclusive":
                        invoice.IsTaxInclusive = field.Value.ConvertToBoolean();
                        break;
                    case "Freight Total":
                        invoice.FreightTotal = field.Value.ConvertToCurrency();
                        break;
                    case "Freight Tax Code":
                        // Resolved through the same helper as the line Tax Code field, so the
                        // freight field accepts the same kinds of input.
                        invoice.FreightTaxCodeUID = UploadHelper.GetTaxCodeUidFromFieldValue(logger, connection, field.Value);
                        break;
                    case "Foreign Currency":
                        invoice.ForeignCurrencyUid = UploadHelper.GetCurrenyUidFromFieldValue(logger, connection, field.Value);
                        break;
                }
            }

            return invoice;
        }

        /// <summary>
        /// Builds one invoice line per line number found in the "Line: " fields and returns them in
        /// ascending line-number order. Lines whose Skip Line field is true are dropped.
        /// </summary>
        private static IEnumerable<Library.PurchaseLineItem> ReadLineItemsFields(Microsoft.Extensions.Logging.ILogger logger, ApiClient connection, IEnumerable<ITargetField> upload_fields)
        {
            var lines = new List<Library.PurchaseLineItem>();

            // Groups by the line number that LineUploadField parses from each name and sorts by
            // it, so fields can arrive in any order. The list is materialised once so the grouping
            // is not redone while iterating.
            var group = upload_fields.Where(field => LineUploadField.IsLineField(field)).Select(field => new LineUploadField(field)).GroupBy(field => field.LineNo).OrderBy(group => group.Key).ToList();

            // Counts groups for logging only; it is not the parsed line number. For example,
            // groups numbered 2 and 5 are logged as #1 and #2.
            var line_num = 0;
            foreach (var line_fields in group)
            {
                line_num++;

                // Skip this line if the 'Skip Line' field is set to true.
                var skip_line_field_value = line_fields.FirstOrDefault(field => field.Name == SKIP_LINE_FIELD_NAME)?.Value;

                // A missing or empty Skip Line value means the line is kept; only a value that
                // converts to true skips it.
                if (!string.IsNullOrEmpty(skip_line_field_value) && skip_line_field_value.ConvertToBoolean())
                {
                    logger.LogInformation($"Skipping line #{line_num}");
                    continue;
                }

                logger.LogInformation($"Processing line #{line_num}");

                var invoice_line = new Library.PurchaseLineItem();

                // Names inside a group are compared without the "Line: " prefix, as the bare case
                // labels show. If a group holds two fields with the same name, the later one
                // overwrites the earlier.
                foreach (var line_field in line_fields)
                {
                    // Empty values leave that property of the line at its default instead of being
                    // set.
                    if (string.IsNullOrEmpty(line_field.Value)) { continue; }

                    logger.LogInformation($"Setting '{line_field.Name}' = '{line_field.Value}'");

                    switch (line_field.Name)
                    {
                        case "Description":
                            invoice_line.Description = line_field.Value;
                            break;
                        case "Job":
                            invoice_line.JobUID = UploadHelper.GetJobUidFromFieldValue(logger, connection, line_field.Value);
                            break;
                        case "Tax Code":
                            invoice_line.TaxCodeUID = UploadHelper.GetTaxCodeUidFromFieldValue(logger, connection, line_field.Value);
                            break;
                        case "Total":
                            invoice_line.Total = line_field.Value.ConvertToCurrency();
                            break;
                        case "Account":
                            invoice_line.AccountUID = UploadHelper.GetAccountUidFromFieldValue(logger, connection, line_field.Value);
                            break;
                        case "Date":
                            invoice_line.Date = line_field.Value.ConvertToDate();
                            break;
                        case "Bill Quantity":
                            invoice_line.Quantity = line_field.Value.ConvertToDecimal();
                            break;
                        case "Discount percent":
                            invoice_line.Discount = line_field.Value.ConvertToDecimal();
                            break;
                        case "Inventory Item":
                            invoice_line.ItemUID = UploadHelper.GetItemUidFromFieldValue(logger, connection, line_field.Value);
                            break;
                        case "Received Quantity":
                            invoice_line.ReceivedQuantity = line_field.Value.ConvertToDecimal();
                            break;
                        case "Unit Price":
                            invoice_line.UnitPrice = line_field.Value.ConvertToCurrency();
                            break;
                    }
                }

                // A line is added even when none of its fields had a value, unless it was skipped.
                lines.Add(invoice_line);
            }

            return lines;
        }
        /// <summary>
        /// Reads line items from a CSV file whose first row is a header. Here the value of each
        /// "Line: " field names a CSV column rather than holding the data. For example, if "Line:
        /// Total" is mapped to column "Amount" and a row holds 12.50 under Amount, that line's
        /// Total becomes 12.50.
        /// </summary>
        private static IEnumerable<Library.PurchaseLineItem> ReadLineItemsFromIndexFile(Microsoft.Extensions.Logging.ILogger logger, ApiClient connection, IEnumerable<ITargetField> upload_fields, string index_file_path)
        {
            var lines = new List<Library.PurchaseLineItem>();

            // The three boolean flags are passed to CsvReader.Open as they stand.
            var csv = CsvReader.Open(index_file_path, true, true, true, logger);

            // Row 0 is the header, so at least two rows are needed. The exception is caught by
            // UploadDocument's handler and reported as an upload failure.
            if (csv.LineCount <= 1) { throw new Exception("CSV processing requires a header row and at least 1 line data row"); }

            // Only mapped line fields, those with a non-empty column name, are kept. Their line
            // numbers are ignored, so every CSV row is processed with the same column mapping.
            var line_fields = upload_fields.Where(field => LineUploadField.IsLineField(field) && !string.IsNullOrEmpty(field.Value)).Select(field => new LineUploadField(field));

            // Starts at 1 to pass over the header row; line_num therefore matches the CSV row
            // index, and the logged numbers start at 1.
            for (int line_num = 1; line_num < csv.LineCount; line_num++)
            {
                var data = csv[line_num];

                // Skip this line if the 'Skip Line' field is set to true.
                var skip_line_field_value = line_fields.FirstOrDefault(field => field.Name == SKIP_LINE_FIELD_NAME)?.Value;

                // The Skip Line field's value is a column name; the row's cell in that column is
                // converted to a boolean to decide whether to skip the row.
                if (!string.IsNullOrEmpty(skip_line_field_value) && data.ColumnValue(skip_line_field_value).ConvertToBoolean())
                {
                    logger.LogInformation($"Skipping line #{line_num}");
                    continue;
                }

                logger.LogInformation($"Processing line #{line_num}");

                var invoice_line = new Library.PurchaseLineItem();

                foreach (var line_field in line_fields)
                {
                    // Looks up this row's cell for the mapped column; an empty cell leaves the
                    // property at its default, just as an empty field does in ReadLineItemsFields.
                    var line_value = data.ColumnValue(line_field.Value);

                    if (string.IsNullOrEmpty(line_value)) { continue; }

                    logger.LogInformation($"Setting '{line_field.Name}' = '{line_value}'");

                    switch (line_field.Name)
                    {
                        case "Description":
                            invoice_line.Description = line_value;
                            break;
                        case "Job":
                            invoice_line.JobUID = UploadHelper.GetJobUidFromFieldValue(logger, connection, line_value);
                            break;
                        case "Tax Code":
                            invoice_line.TaxCodeUID = UploadHelper.GetTaxCodeUidFromFieldValue(logger, connection, line_value);
                            break;
                        case "Total":
                            invoice_line.Total = line_value.ConvertToCurrency();
                            break;
                        case "Account":
                            invoice_line.AccountUID = UploadHelper.GetAccountUidFromFieldValue(logger, connection, line_value);
                            break;
                        case "Date":
                            invoice_line.Date = line_value.ConvertToDate();
                            break;
                        case "Bill Quantity":
                            invoice_line.Quantity = line_value.ConvertToDecimal();
                            break;
                        case "Discount percent":
                            invoice_line.Discount = line_value.ConvertToDecimal();
                            break;
                        case "Inventory Item":
                            invoice_line.ItemUID = UploadHelper.GetItemUidFromFieldValue(logger, connection, line_value);
                            break;
                        case "Received Quantity":
                            invoice_line.ReceivedQuantity = line_value.ConvertToDecimal();
                            break;
                        case "Unit Price":
                            invoice_line.UnitPrice = line_value.ConvertToCurrency();
                            break;
                    }
                }

                lines.Add(invoice_line);
            }

            // Returned as an array, a snapshot that the caller appends to invoice.Items.
            return lines.ToArray();
        }

        /// <summary>
        /// Builds payment details for the supplier whose UID the caller parsed from the Supplier
        /// field. Callers must pass only fields whose names start with the payment prefix, because
        /// each name has that prefix's length cut off without any check.
        /// </summary>
        private static Library.SupplierPaymentFields ReadPaymentFields(IContext context, IEnumerable<ITargetField> upload_fields, Guid supplier_uid)
        {
            var fields = new Library.SupplierPaymentFields();
            fields.SupplierUID = supplier_uid;

            foreach (var field in upload_fields)
            {
                if (string.IsNullOrEmpty(field.Value)) { continue; }

                // "Payment: Memo" becomes "Memo". The caller's filter ignores case, so only the
                // length of the prefix matters here, not its letters.
                var name = field.Name.Substring(PAYMENT_FIELD_PREFIX.Length);
                context.Logger.LogInformation($"Setting '{name}' = '{field.Value}'");

                switch (name)
                {
                    case "Account":
                        // The payment account must be given as GUID text; no lookup by name is
                        // made here.
                        fields.AccountUID = field.Value.ConvertToGuid();
                        break;
                    case "Total":
                        // Parsed as currency, although the Total field is declared with decimal
                        // types in GetCustomUploadFields.
                        fields.Amount = field.Value.ConvertToCurrency();
                        break;
                    case "Date":
                        fields.Date = field.Value.ConvertToDate();
                        break;
                    case "Memo":
                        fields.Memo = field.Value;
                        break;
                }
            }

            return fields;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Declares the two upload settings that GetCustomUploadFields and UploadDocument read: the
        /// bill type list and the Pay Bill check box.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            // The bill type defaults to "Professional". UploadDocument and GetCustomUploadFields
            // only act on Item, Miscellaneous, Professional and Service.
            upload_settings.AddListSetting(BILL_TYPE, "Bill Type", "Select the bill type to upload to the company file. Use the Auto Populate button to return the required upload fields.", ConnectorEditModes.Upload, "Professional", PurchaseBillTypes.All);
            // Stores "true" or "false" and is unchecked by default; when checked, payment fields
            // are added and the bill is paid after upload.
            upload_settings.AddCheckBoxSetting(PAY_BILL, "Pay Bill", "Check this option to pay the uploaded bill. Use the Auto Populate button to return the required upload fields.", "true", "false", false);

            return true;
        }

        /// <summary>
        /// Declares the fixed header and line fields common to every bill type; fields that depend
        /// on the type or on payment come from GetCustomUploadFields.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AvailableFieldTypes = UploadFieldTypes.CommonTypes;

            // Allowing free-form names also lets "Line: " fields carry line numbers that are not
            // in this fixed list.
            upload_field_set.AllowArbitraryFieldNameEntry = true; // HACK: Support multiple fields with the same name.

            // Supplier is required. Paying a bill also depends on it, and UploadDocument fails the
            // payment step when it is empty.
            upload_field_set.AddField("Supplier", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Required, true);
            upload_field_set.AddField("Category", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional, true);
            upload_field_set.AddField("Invoice Number", "", false, UploadFieldTypes.StringTypes, "String");
            upload_field_set.AddField("Invoice Date", "", false, UploadFieldTypes.DateTypes, "Date");
            upload_field_set.AddField("Purchase Order", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);
            // When this holds a purchase order UID, UploadDocument converts that order to a bill
            // instead of building one, and most header and all line fields are then ignored.
            upload_field_set.AddField("Convert Purchase Order To Bill", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional, true);
            upload_field_set.AddField("Net Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Tax Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Gross Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency");
            upload_field_set.AddField("Is Tax Inclusive", "Y", false, UploadFieldTypes.StringTypes, "String");
            upload_field_set.AddField("Comments", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Journal Memo", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);

            upload_field_set.AddField("Freight Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Freight Tax Code", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional, true);

            upload_field_set.AddField("Foreign Currency", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional, true);

            // Optional path to a CSV file of lines; see ReadLineItemsFromIndexFile.
            upload_field_set.AddField(LINE_ITEMS_INDEX_PATH_FIELD_NAME, "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);

            // Fields for the purchase invoice line(s).
            upload_field_set.AddField($"{LINE_FIELD_PREFIX}{SKIP_LINE_FIELD_NAME}", "", false, UploadFieldTypes.BooleanTypes, "Boolean", 0, 0, ValueRequiredTypes.Optional);
            // Line field names are built with the same prefix constant that LineUploadField and
            // BrowseStaticFieldValue test for.
            upload_field_set.AddField($"{LINE_FIELD_PREFIX}Description", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField($"{LINE_FIELD_PREFIX}Job", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional, true);
            upload_field_set.AddField($"{LINE_FIELD_PREFIX}Tax Code", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Required, true);
            upload_field_set.AddField($"{LINE_FIELD_PREFIX}Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency");

            return ActionResult.Success;
        }

        /// <summary>
        /// Adds line fields that depend on the selected bill type, and payment fields when Pay Bill
        /// is checked. Any other bill type adds no line fields but still adds the payment fields if
        /// requested.
        /// </summary>
        public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields)
        {
            try
            {
                // Both settings are read before anything is added, so a failure to read them adds
                // no fields and ends up in the catch below.
                var invoice_type = upload_settings[BILL_TYPE].Value;
                var pay_bill = upload_settings[PAY_BILL].Checked;

                // Item bills take quantity, discount, item and price per line; the Miscellaneous,
                // Professional and Service types take a line Account, and Professional also takes
                // a line Date.
                switch (invoice_type)
                {
                    case "Item":
                        context.Logger.LogInformation($"Adding item bill line fields");

                        custom_fields.AddField($"{LINE_FIELD_PREFIX}Bill Quantity", "", false, UploadFieldTypes.DecimalTypes, "Decimal");
                        custom_fields.AddField($"{LINE_FIELD_PREFIX}Discount percent", "", false, UploadFieldTypes.DecimalTypes, "Decimal");
                        custom_fields.AddField($"{LINE_FIELD_PREFIX}Inventory Item", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Required, true);
                        custom_fields.AddField($"{LINE_FIELD_PREFIX}Received Quantity", "", false, UploadFieldTypes.DecimalTypes, "Decimal");
                        custom_fields.AddField($"{LINE_FIELD_PREFIX}Unit Price", "", false, UploadFieldTypes.CurrencyTypes, "Currency");
                        break;

                    case "Miscellaneous":
                        context.Logger.LogInformation($"Adding miscellaneous bill line fields");
                        custom_fields.AddField($"{LINE_FIELD_PREFIX}Account", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Required, true);
                        break;

                    case "Professional":
                        context.Logger.LogInformation($"Adding professional bill line fields");
                        custom_fields.AddField($"{LINE_FIELD_PREFIX}Account", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Required, true);
                        custom_fields.AddField($"{LINE_FIELD_PREFIX}Date", "", false, UploadFieldTypes.DateTypes, "Date", 0, 255, ValueRequiredTypes.Optional);
                        break;

                    case "Service":
                        context.Logger.LogInformation($"Adding service bill line fields");
                        custom_fields.AddField($"{LINE_FIELD_PREFIX}Account", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Required, true);
                        break;
                }

                // These four names match the cases in ReadPaymentFields once the prefix is
                // removed.
                if (pay_bill)
                {
                    context.Logger.LogInformation("Adding payment fields");
                    custom_fields.AddField($"{PAYMENT_FIELD_PREFIX}Account", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Required, true);
                    custom_fields.AddField($"{PAYMENT_FIELD_PREFIX}Date", "", false, UploadFieldTypes.DateTypes, "Date");
                    custom_fields.AddField($"{PAYMENT_FIELD_PREFIX}Total", "", false, UploadFieldTypes.DecimalTypes, "Decimal");
                    custom_fields.AddField($"{PAYMENT_FIELD_PREFIX}Memo", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);
                }

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the user sees only its message.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"GetCustomUploadFields Ex: {ex.Message}");
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Resolves a browse request for one field by routing on its name: payment fields and line
        /// fields have their prefix removed and go to their own browsers, and everything else is
        /// treated as a header field.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                // A client is needed because each browser lists values from the company file.
                if (!_connector.GetOrCreateClient(context, connection_settings, out var connection)) { return ActionResult.Failure; }

                // Remove any prefixes from the field name
                if (field_name.StartsWith(PAYMENT_FIELD_PREFIX))
                {
                    // The prefix test here is case-sensitive, unlike the payment filter in
                    // UploadDocument.
                    field_name = field_name.Substring(PAYMENT_FIELD_PREFIX.Length);

                    return BrowsePaymentStaticFieldValue(context, connection, field_name, ref field_value);
                }
                else if (LineUploadField.IsLineField(field_name))
                {
                    // Only the bare field name is kept, and the line number is discarded, so every
                    // line browses the same list of values.
                    LineUploadField.SplitName(field_name, out _, out var line_field_name);

                    return BrowseLineItemStaticFieldValue(context, connection, line_field_name, ref field_value);
                }
                else
                {
                    return BrowseHeaderStaticFieldValue(context, connection, field_name, ref field_value);
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"BrowseStaticFieldValue Ex: {ex.Message}");
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Creates or converts the bill, records its number and UID as document references, and
        /// pays it if asked. Each failure logs a user error and returns Failure, and any exception
        /// is caught the same way. If the payment fails, the bill has still been saved.
        /// </summary>
        public ActionResult UploadDocument(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            try
            {
                if (!_connector.GetOrCreateClient(context, connection_settings, out var connection)) { return ActionResult.Failure; }

                var upload_fields = upload_field_set.Fields;

                // An empty value selects the build-from-fields path; any other value is passed on
                // as the purchase order to convert.
                var purchase_order_uid_value = upload_fields["Convert Purchase Order To Bill"].Value;

                var bill_uid = Guid.Empty;
                var error_message = "";

                if (string.IsNullOrEmpty(purchase_order_uid_value))
                {
                    // Read the purchase invoice fields from the bill file and upload them to the Company File.
                    context.Logger.LogInformation("Extracting header field values");

                    // Header fields are read first so that the lines can be appended to the same
                    // invoice's Items list.
                    var invoice = ReadHeaderFields(context.Logger, connection, upload_fields);

                    var line_items_index_path = upload_fields[LINE_ITEMS_INDEX_PATH_FIELD_NAME].Value;

                    // A blank or whitespace-only path means lines come from the upload fields;
                    // anything else is opened as a CSV file.
                    if (string.IsNullOrWhiteSpace(line_items_index_path))
                    {
                        context.Logger.LogInformation("Extracting invoice line from upload fields");
                        invoice.Items.AddRange(ReadLineItemsFields(context.Logger, connection, upload_fields));
                    }
                    else
                    {
                        context.Logger.LogInformation("Extracting invoice line(s) from line items index file");
                        invoice.Items.AddRange(ReadLineItemsFromIndexFile(context.Logger, connection, upload_fields, line_items_index_path));
                    }

                    var invoice_type = upload_settings[BILL_TYPE].Value;

                    context.Logger.LogInformation($"Upload Bill Type = {invoice_type}");

                    var uploaded = false;

                    // A bill type outside these four cases leaves uploaded false, so the method
                    // returns Failure without calling the API.
                    switch (invoice_type)
                    {
                        case "Item":
                            uploaded = connection.UploadPurchaseInvoice(BillType.Item, invoice, out bill_uid, out error_message);
                            break;
                        case "Miscellaneous":
                            uploaded = connection.UploadPurchaseInvoice(BillType.Miscellaneous, invoice, out bill_uid, out error_message);
                            break;
                        case "Professional":
                            uploaded = connection.UploadPurchaseInvoice(BillType.Professional, invoice, out bill_uid, out error_message);
                            break;
                        case "Service":
                            uploaded = connection.UploadPurchaseInvoice(BillType.Service, invoice, out bill_uid, out error_message);
                            break;
                    }

                    if (!uploaded)
                    {
                        context.LogUserErrorMessage(error_message);
                        return ActionResult.Failure;
                    }
                }
                else
                {
                    // The callback captures the upload fields so the conversion can apply header
                    // overrides to the converted bill before it is saved.
                    Action<Bill> updateConvertedBill = (converted_bill) =>
                    {
                        UpdateConvertedBillBeforeSave(context.Logger, connection, upload_fields, converted_bill);
                    };

                    // Both paths must leave bill_uid set on success, because the steps below read
                    // the bill back and pay it by that UID.
                    if (!connection.ConvertPurchaseOrderToBill(purchase_order_uid_value, updateConvertedBill, out bill_uid, out error_message))
                    {
                        context.LogUserErrorMessage(error_message);
                        return ActionResult.Failure;
                    }
                }

                // Retreive the purchase bill number.
                context.Logger.LogInformation("Attempting to get bill purchase number");

                // The bill is read back because its number is needed for the document reference,
                // and a null result is treated as failure.
                var purchase = connection.GetBillByUid(bill_uid, out error_message);

                if (purchase == null)
                {
                    context.LogUserErrorMessage(error_message);
                    return ActionResult.Failure;
                }

                context.Logger.LogInformation($"Purchase bill number = {purchase.Number}");

                // The number is recorded as metadata and the UID as the document ID; the number is
                // passed for all three value arguments.
                document_references.Add("BillNumber", "Bill Number", purchase.Number, purchase.Number, purchase.Number, DocumentReferenceTypes.MetadataField);
                document_references.Add("BillUid", "Bill UID", bill_uid.ToString(), bill_uid.ToString(), bill_uid.ToString(), DocumentReferenceTypes.DocumentId);

                // Payment runs only after the bill has been saved and its references recorded.
                if (upload_settings[PAY_BILL].Checked)
                {
                    // The supplier is read from the upload fields even on the conversion path, so
                    // it must be filled in there too for payment to work.
                    if (string.IsNullOrEmpty(upload_fields["Supplier"].Value))
                    {
                        context.Logger.LogWarning("Supplier UID is required to pay bill");
                        context.LogUserErrorMessage("Supplier UID is required to pay bill");
                        return ActionResult.Failure;
                    }

                    Guid supplier_uid = upload_fields["Supplier"].Value.ConvertToGuid();
                    // Case-insensitive, so for example "payment: Date" is also taken;
                    // ReadPaymentFields relies on this filter.
                    var payment_fields = upload_fields.Where(f => f.Name.StartsWith(PAYMENT_FIELD_PREFIX, StringComparison.InvariantCultureIgnoreCase));

                    context.Logger.LogInformation("Extracting payment field values from upload fields");

                    var payment = ReadPaymentFields(context, payment_fields, supplier_uid);

                    // A failed payment returns Failure even though the bill exists, and the
                    // message says so.
                    if (!connection.PaySupplierBill(payment, bill_uid, out error_message))
                    {
                        context.LogUserErrorMessage($"Bill uploaded okay, but payment failed with error: {error_message}");
                        return ActionResult.Failure;
                    }
                }

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                // Catches exceptions from any step, including CSV problems, bad conversions and
                // API errors, so the method returns Failure instead of throwing.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"UploadDocument Ex: {ex.Message}");
                return ActionResult.Failure;
            }
        }

        #endregion
    }
}
