/*
 * Defines the fields for a spend money transaction in AccountRight, offers lookup dialogs to fill
 * them, and uploads the mapped values as one transaction. GetBuiltinUploadFields declares header
 * fields plus a "Lines" set whose entries derive from a "Line" template. BrowseStaticFieldValue
 * and UploadDocument both tell header fields from line fields by checking whether the field set is
 * the root or was built from that template. Both then match fields by the names in
 * HeaderFieldNames and LineFieldNames. Each action first gets the API client from the shared
 * Connector and returns Failure if it cannot. UploadDocument copies non-empty values onto a
 * SpendMoneyTxn and its lines, inserts it, and records the new transaction's UID as a document
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Connectors.MyobAccountRight.Forms;
using PriraTor.Connectors.MyobAccountRight.Library;
using PriraTor.Connectors.MyobAccountRight.OData;
using PriraTor.Connectors.MyobAccountRight.Shared.Upload;
using PriraTor.Connectors.MyobAccountRight.Utils;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Collections;
using Microsoft.Extensions.Logging;
using MYOB.AccountRight.SDK.Contracts;
using MYOB.AccountRight.SDK.Contracts.Version2.Banking;
using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;
using CommonFieldTypes = PriraTor.Connectors.Sdk.Core.CommonFieldTypes;
using ValueRequiredTypes = PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes;

namespace PriraTor.Connectors.MyobAccountRight.Client.Actions
{
    /// <summary>
    /// Holds no state but the connector, so every action asks it for a client again with that
    /// call's connection settings.
    /// </summary>
    internal class SpendMoneyUploadProvider : IUploadDocument
    {
        /// <summary>
        /// Source of API clients shared with the rest of the connector; no client is cached in this
        /// class.
        /// </summary>
        private readonly Connector _connector;

        public SpendMoneyUploadProvider(Connector connector) => _connector = connector;

        /// <summary>
        /// Adds no setting definitions and returns true, so uploads depend only on connection
        /// settings and mapped fields.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            return true;
        }

        /// <summary>
        /// Builds the field layout that users map values into. Header fields are added by literal
        /// names, and each must equal its HeaderFieldNames constant, or UploadDocument's switch
        /// will pass over it without a match.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context,
                                                   ISettings connection_settings,
                                                   ISettings upload_settings,
                                                   IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AvailableFieldTypes = UploadFieldTypes.CommonTypes;
            // With arbitrary names off, users choose from the fields defined below, so the
            // switches in the other methods only meet these names.
            upload_field_set.AllowArbitraryFieldNameEntry = false;

            // Header Fields:
            upload_field_set.AddField("Pay From", "", false, UploadFieldTypes.StringTypes, CommonFieldTypes.String, 0, 255, ValueRequiredTypes.Yes, true);
            // Pay From, Account, Date and Memo are the header fields marked
            // ValueRequiredTypes.Yes. UploadDocument itself does not check this; it simply leaves
            // empty fields unset.
            upload_field_set.AddField("Account", "", false, UploadFieldTypes.StringTypes, CommonFieldTypes.String, 0, 255, ValueRequiredTypes.Yes, true);
            upload_field_set.AddField("Category", "", false, UploadFieldTypes.StringTypes, CommonFieldTypes.String, 0, 255, ValueRequiredTypes.No, true);
            upload_field_set.AddField("Cheque Printed", "", false, UploadFieldTypes.StringTypes, CommonFieldTypes.String, 0, 255, ValueRequiredTypes.No, false);
            upload_field_set.AddField("Contact", "", false, UploadFieldTypes.StringTypes, CommonFieldTypes.String, 0, 255, ValueRequiredTypes.No, true);
            // Date is the only header field typed as a date; UploadDocument parses it with
            // ConvertToDate.
            upload_field_set.AddField("Date", "", false, UploadFieldTypes.DateTypes, CommonFieldTypes.Date, 0, 255, ValueRequiredTypes.Yes, false);
            upload_field_set.AddField("Delivery Status", "", false, UploadFieldTypes.StringTypes, CommonFieldTypes.String, 0, 255, ValueRequiredTypes.No, false);
            upload_field_set.AddField("Is Tax Inclusive", "", false, UploadFieldTypes.StringTypes, CommonFieldTypes.String, 0, 255, ValueRequiredTypes.No, false);
            upload_field_set.AddField("Memo", "", false, UploadFieldTypes.StringTypes, CommonFieldTypes.String, 0, 255, ValueRequiredTypes.Yes, false);
            upload_field_set.AddField("Payment Number", "", false, UploadFieldTypes.StringTypes, CommonFieldTypes.String, 0, 255, ValueRequiredTypes.No, true);
            upload_field_set.AddField("Payee Address", "", false, UploadFieldTypes.StringTypes, CommonFieldTypes.String, 0, 255, ValueRequiredTypes.No, false);
            upload_field_set.AddField("Statement Reference", "", false, UploadFieldTypes.StringTypes, CommonFieldTypes.String, 0, 255, ValueRequiredTypes.No, false);
            upload_field_set.AddField("Statement Code", "", false, UploadFieldTypes.StringTypes, CommonFieldTypes.String, 0, 255, ValueRequiredTypes.No, false);
            // This name has no space, unlike its neighbours. The HeaderFieldNames constant matches
            // it exactly, so both must change together.
            upload_field_set.AddField("StatementParticulars", "", false, UploadFieldTypes.StringTypes, CommonFieldTypes.String, 0, 255, ValueRequiredTypes.No, false);

            // Line Fields:
            IFieldSetDefinition line = upload_field_set.AddFieldSet(HeaderFieldNames.Lines, UploadFieldTypes.CommonTypes, true, ValueRequiredTypes.Yes);
            // Every line set is created from this "Line" template. BrowseStaticFieldValue and
            // UploadDocument recognise line sets by this exact template name.
            IFieldSetDefinition fields = line.Templates.AddFieldSet("Line", UploadFieldTypes.CommonTypes, false, ValueRequiredTypes.No);
            // Line field names come from LineFieldNames, so declaration and matching use the same
            // strings.
            fields.AddField(LineFieldNames.Account, "", false, UploadFieldTypes.StringTypes, CommonFieldTypes.String, 0, 0, ValueRequiredTypes.No, true);
            // Amount is declared as a decimal and is later read with ConvertToCurrency.
            fields.AddField(LineFieldNames.Amount, "", false, UploadFieldTypes.DecimalTypes, CommonFieldTypes.Decimal, 0, 255, ValueRequiredTypes.No, false);
            fields.AddField(LineFieldNames.Job, "", false, UploadFieldTypes.StringTypes, CommonFieldTypes.String, 0, 255, ValueRequiredTypes.No, true);
            fields.AddField(LineFieldNames.Memo, "", false, UploadFieldTypes.StringTypes, CommonFieldTypes.String, 0, 255, ValueRequiredTypes.Yes, false);
            fields.AddField(LineFieldNames.TaxCode, "", false, UploadFieldTypes.StringTypes, CommonFieldTypes.String, 0, 255, ValueRequiredTypes.Yes, true);
            // Creates a single required instance, "Line[1]", from the template. More sets named in
            // the same pattern are sorted naturally when uploading.
            line.AddFieldSet("Line[1]", fields, ValueRequiredTypes.Yes);

            return ActionResult.Success;
        }

        /// <summary>
        /// No custom fields are offered; Skipped leaves the field set as built above.
        /// </summary>
        public ActionResult GetCustomUploadFields(IContext context,
                                                  ISettings connection_settings,
                                                  ISettings upload_settings,
                                                  IFieldSet current_field_set,
                                                  ICustomFields custom_fields)
        {
            return ActionResult.Skipped;
        }

        /// <summary>
        /// Shows a lookup for one field and writes the choice back through field_value. Records are
        /// stored as UID strings, and Delivery Status and Pay From as enum descriptions. Returns
        /// Skipped for fields with no lookup, or when a dialog closes without OK, so the user can
        /// type a value instead.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context,
                                                   ISettings connection_settings,
                                                   ISettings upload_settings,
                                                   IFieldSet current_field_set,
                                                   string field_name,
                                                   ref string field_value)
        {
            try
            {
                // The client must exist before any form opens, because the search lambdas below
                // call it every time the user searches.
                if (!_connector.GetOrCreateClient(context, connection_settings, out ApiClient? connection))
                    return ActionResult.Failure;

                // Browse for any field:
                if (current_field_set == current_field_set.Root)
                {
                    switch (field_name)
                    {
                        case HeaderFieldNames.Account:
                            using (var form = new AccountSearch_Form())
                            {
                                Account? account = null;
                                context.Logger.LogInformation("Displaying search form for account lookup");
                                // The form gets no connection of its own. It searches only through
                                // the lambda, which queries the captured client with the typed
                                // text, no totals and no unused tables, passing the form's refresh
                                // flag through.
                                if (form.ShowDialog(context: context,
                                                    connection: null,
                                                    owner_window_handle: context.OwnerWindowHandle,
                                                    title: "Search for Account",
                                                    search: (query, refresh) => connection.GetAccounts(query: query.Text, includeTotals: false, refresh, includeUnusedTables: false),
                                                    selectMulti: false,
                                                    lowerSupported: connection.ServerAllowsToLowerMethod,
                                                    selectedItems: null,
                                                    out account) is DialogResult.OK)
                                {
                                    // Only the UID is kept. UploadDocument passes this string to
                                    // UploadHelper.GetAccountUidFromFieldValue, the same path a
                                    // typed value takes.
                                    field_value = account.UID.ToString();
                                    return ActionResult.Success;
                                }
                            }
                            // Reached when the dialog result is not OK. Control falls to the
                            // Skipped return and field_value stays unchanged.
                            break;
                        case HeaderFieldNames.Category:
                            using (var form = new CategorySearch_Form())
                            {
                                Category? category = null;
                                context.Logger.LogInformation("Displaying search form for category lookup");
                                if (form.ShowDialog(context: context,
                                                    connection: null,
                                                    owner_window_handle: context.OwnerWindowHandle,
                                                    title: "Search for Category",
                                                    search: (query, refresh) => connection.GetCategories(query: query.Text, includeTotals: false, refresh, includeUnusedTables: false),
                                                    selectMulti: false,
                                                    lowerSupported: connection.ServerAllowsToLowerMethod,
                                                    selectedItems: null,
                                                    out category) is DialogResult.OK)
                                {
                                    // UploadDocument reads Category with ConvertToGuid alone, so
                                    // the GUID string stored here is the form it expects.
                                    field_value = category.UID.ToString();
                                    return ActionResult.Success;
                                }
                            }
                            break;
                        case HeaderFieldNames.Contact:
                            using (var form = new ContactSearch_Form())
                            {
                                // This lookup searches customers only. The chosen customer's UID
                                // later becomes the transaction's CardLink.
                                Customer? customer = null;
                                context.Logger.LogInformation("Displaying search form for customer lookup");
                                if (form.ShowDialog(context: context,
                                                    connection: null,
                                                    owner_window_handle: context.OwnerWindowHandle,
                                                    title: "Search for Customer",
                                                    search: (query, refresh) => connection.GetCustomers(query: query.Text, includeTotals: false, refresh, includeUnusedTables: false),
                                                    selectMulti: false,
                                                    lowerSupported: connection.ServerAllowsToLowerMethod,
                                                    selectedItems: null,
                                                    out customer) is DialogResult.OK)
                                {
                                    field_value = customer.UID.ToString();
                                    return ActionResult.Success;
                                }
                            }
                            break;
                        case HeaderFieldNames.DeliveryStatus:
                            // The options are the descriptions of all DocumentAction values. The
                            // chosen text is what UploadDocument later passes to
                            // GetValue<DocumentAction>.
                            IEnumerable<string> deliveryStatuses = Enum.GetValues(typeof(DocumentAction))
                                                                       .Cast<DocumentAction>()
                                                                       .Select(i => i.GetDescription());
                            context.Logger.LogInformation("Displaying list of Delivery Status options");
                            // The current field_value is passed in as the initial choice, and the
                            // selection comes back through the out argument into the same
                            // variable. The form's own result is returned as is.
                            return context.GetService<PriraTor.Connectors.Sdk.UI.IFormTools>().ShowChooseFromListForm("Delivery Status",
                                                                                                                      string.Empty,
                                                                                                                      deliveryStatuses,
                                                                                                                      field_value,
                                                                                                                      out field_value,
                                                                                                                      string.Empty,
                                                                                                                      context.OwnerWindowHandle);
                        case HeaderFieldNames.PayFrom:
                            // Same pattern as Delivery Status, built from the PayFrom enum and
                            // later read with GetValue<PayFrom>.
                            IEnumerable<string> payFroms = Enum.GetValues(typeof(PayFrom))
                                                               .Cast<PayFrom>()
                                                               .Select(i => i.GetDescription());
                            context.Logger.LogInformation("Displaying list of Pay From options");
                            return context.GetService<PriraTor.Connectors.Sdk.UI.IFormTools>().ShowChooseFromListForm("Pay From",
                                                                                                                      string.Empty,
                                                                                                                      payFroms,
                                                                                                                      field_value,
                                                                                                                      out field_value,
                                                                                                                      string.Empty,
                                                                                                                      context.OwnerWindowHandle);
                    }
                }
                // Browse for specific field types:
                else if
                (
                    (
                        // Line Fields
                        current_field_set.Definition.TemplateName == "Line"
                    )
                )
                {
                    // Sets derived from the Line template get lookups for Account, Job and Tax
                    // Code only.
                    switch (field_name)
                    {
                        case LineFieldNames.Account:
                            using (var form = new AccountSearch_Form())
                            {
                                Account? account = null;
                                context.Logger.LogInformation("Displaying search form for account lookup");
                                if (form.ShowDialog(context: context,
                                                    connection: null,
                                                    owner_window_handle: context.OwnerWindowHandle,
                                                    title: "Search for Account",
                                                    search: (query, refresh) => connection.GetAccounts(query: query.Text, includeTotals: false, refresh, includeUnusedTables: false),
                                                    selectMulti: false,
                                                    lowerSupported: connection.ServerAllowsToLowerMethod,
                                                    selectedItems: null,
                                                    out account) is DialogResult.OK)
                                {
                                    field_value = account.UID.ToString();
                                    return ActionResult.Success;
                                }
                            }
                            break;

                        case LineFieldNames.Job:
                            using (var form = new JobSearch_Form())
                            {
                                Job? job = null;
                                context.Logger.LogInformation("Displaying search form for job lookup");
                                // Same call as the other searches, with positional arguments:
                                // query text, no totals, refresh flag, no unused tables.
                                if (form.ShowDialog(context, null, context.OwnerWindowHandle, "Search for Job", (query, refresh) => connection.GetJobs(query.Text, false, refresh, false), false, connection.ServerAllowsToLowerMethod, null, out job) == DialogResult.OK)
                                {
                                    // UploadDocument resolves this value with
                                    // UploadHelper.GetJobUidFromFieldValue.
                                    field_value = job.UID.ToString();
                                    return ActionResult.Success;
                                }
                            }
                            break;

                        case LineFieldNames.TaxCode:
                            using (var form = new TaxCodeSearch_Form())
                            {
                                TaxCode? taxCode = null;
                                context.Logger.LogInformation("Displaying search form for tax code lookup");
                                if (form.ShowDialog(context: context,
                                                    connection: null,
                                                    owner_window_handle: context.OwnerWindowHandle,
                                                    title: "Search for Tax Code",
                                                    search: (query, refresh) => connection.GetTaxCodes(query: query.Text, includeTotals: false, refresh, includeUnusedTables: false),
                                                    selectMulti: false,
                                                    lowerSupported: connection.ServerAllowsToLowerMethod,
                                                    selectedItems: null,
                                                    out taxCode) is DialogResult.OK)
                                {
                                    // UploadDocument resolves this value with
                                    // UploadHelper.GetTaxCodeUidFromFieldValue.
                                    field_value = taxCode.UID.ToString();
                                    return ActionResult.Success;
                                }
                            }
                            break;
                    }
                }
                // Reached for fields without a lookup, such as Memo or Amount, for sets that are
                // neither the root nor Line-based, and after a cancelled dialog.
                return ActionResult.Skipped; // Allow manual entry
            }
            catch (Exception ex)
            {
                // Writes the full exception to the log and shows the user only its message, then
                // fails the browse.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("BrowseStaticFieldValue Ex: " + ex.Message);
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Builds one SpendMoneyTxn from the mapped header and line values, inserts it through the
        /// client, and records its UID. Any failure to get the client, insert the transaction or
        /// run the code returns Failure.
        /// </summary>
        public ActionResult UploadDocument(IContext context,
                                           ISettings connection_settings,
                                           ISettings upload_settings,
                                           IFieldSet upload_field_set,
                                           string document_path,
                                           string index_file_path,
                                           IDocumentReferenceCollection document_references,
                                           IDocumentInfo document_info)
        {
            try
            {
                if (!_connector.GetOrCreateClient(context, connection_settings, out ApiClient? connection))
                    return ActionResult.Failure;

                // First process the header fields:
                context.Logger.LogInformation("Processing header fields");
                // Any property with no mapped value keeps SpendMoneyTxn's default.
                SpendMoneyTxn spendMoneyTxn = new();

                foreach (ITargetField field in upload_field_set.BuiltinFields)
                {
                    // Blank values are skipped, so an unmapped optional field leaves its property
                    // untouched rather than setting an empty string.
                    if (!string.IsNullOrEmpty(field.Value))
                    {
                        context.Logger.LogInformation($"Setting header field '{field.Name}' = '{field.Value}'");
                        switch (field.Name)
                        {
                            case HeaderFieldNames.Account:
                                // Account is resolved through UploadHelper, which also receives
                                // the connection. Category and Contact below are only converted
                                // with ConvertToGuid.
                                spendMoneyTxn.Account = new AccountLink()
                                {
                                    UID = UploadHelper.GetAccountUidFromFieldValue(context.Logger, connection, field.Value)
                                };
                                break;
                            case HeaderFieldNames.Category:
                                spendMoneyTxn.Category = new CategoryLink()
                                {
                                    UID = field.Value.ConvertToGuid()
                                };
                                break;
                            case HeaderFieldNames.ChequePrinted:
                                // ChequePrinted and IsTaxInclusive are both parsed from text with
                                // ConvertToBoolean.
                                spendMoneyTxn.ChequePrinted = field.Value.ConvertToBoolean();
                                break;
                            case HeaderFieldNames.Contact:
                                spendMoneyTxn.Contact = new CardLink()
                                {
                                    UID = field.Value.ConvertToGuid()
                                };
                                break;
                            case HeaderFieldNames.Date:
                                spendMoneyTxn.Date = field.Value.ConvertToDate();
                                break;
                            case HeaderFieldNames.DeliveryStatus:
                                // Expects text that GetValue<DocumentAction> accepts, such as a
                                // description chosen in BrowseStaticFieldValue.
                                spendMoneyTxn.DeliveryStatus = field.Value.GetValue<DocumentAction>();
                                break;
                            case HeaderFieldNames.PayFrom:
                                spendMoneyTxn.PayFrom = field.Value.GetValue<PayFrom>();
                                break;
                            case HeaderFieldNames.IsTaxInclusive:
                                spendMoneyTxn.IsTaxInclusive = field.Value.ConvertToBoolean();
                                break;
                            case HeaderFieldNames.Memo:
                                // Free-text header fields are copied as they are.
                                spendMoneyTxn.Memo = field.Value;
                                break;
                            case HeaderFieldNames.PayeeAddress:
                                spendMoneyTxn.PayeeAddress = field.Value;
                                break;
                            case HeaderFieldNames.PaymentNumber:
                                spendMoneyTxn.PaymentNumber = field.Value;
                                break;
                            case HeaderFieldNames.StatementCode:
                                spendMoneyTxn.StatementCode = field.Value;
                                break;
                            case HeaderFieldNames.StatementParticulars:
                                spendMoneyTxn.StatementParticulars = field.Value;
                                break;
                            case HeaderFieldNames.StatementReference:
                                spendMoneyTxn.StatementReference = field.Value;
                                break;
                        }
                    }
                }
                // Next process any line item fields:
                context.Logger.LogInformation("Processing line fields");
                List<SpendMoneyTxnLine> lines = [];
                // NaturalComparer keeps numbered names in numeric order: Line[2] sorts before
                // Line[10], where an ordinal string sort would put Line[10] first.
                foreach (var line in upload_field_set.FieldSets[HeaderFieldNames.Lines].FieldSets.OrderBy(field => field.Name,
                                                                                                          new NaturalComparer()))
                {
                    // Ignored sets are never added, so they take no place in the line numbering.
                    if (line.IsIgnored)
                    {
                        context.Logger.LogInformation($"Skipping '{line.Name}', field set is ignored");
                        continue;
                    }

                    // Only sets built from the Line template become transaction lines.
                    if (line.Definition.TemplateName == "Line")
                    {
                        context.Logger.LogInformation($"Processing '{line.Name}'");
                        SpendMoneyTxnLine newLine = new();
                        // The line is added before its fields are read, so a set whose values are
                        // all empty still yields an empty line.
                        lines.Add(newLine);

                        // This is the position among accepted lines, not the number in the set's
                        // name. For example, if Line[1] is ignored, Line[2] is logged as Line #1.
                        int lineNumber = lines.Count;
                        foreach (var field in line.BuiltinFields)
                        {
                            if (!string.IsNullOrEmpty(field.Value))
                            {
                                context.Logger.LogInformation($"Line #{lineNumber}: Setting field '{field.Name}' = '{field.Value}'");
                                switch (field.Name)
                                {
                                    case LineFieldNames.Account:
                                        // Like the header Account, the line account is resolved
                                        // through UploadHelper with the connection.
                                        newLine.Account = new()
                                        {
                                            UID = UploadHelper.GetAccountUidFromFieldValue(context.Logger, connection, field.Value)
                                        };
                                        break;
                                    case LineFieldNames.Amount:
                                        // The amount text is parsed with ConvertToCurrency.
                                        newLine.Amount = field.Value.ConvertToCurrency();
                                        break;
                                    case LineFieldNames.Job:
                                        newLine.Job = new()
                                        {
                                            UID = UploadHelper.GetJobUidFromFieldValue(context.Logger, connection, field.Value)
                                        };
                                        break;
                                    case LineFieldNames.Memo:
                                        newLine.Memo = field.Value;
                                        break;
                                    case LineFieldNames.TaxCode:
                                        newLine.TaxCode = new()
                                        {
                                            UID = UploadHelper.GetTaxCodeUidFromFieldValue(context.Logger, connection, field.Value)
                                        };
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Sets from any other template are left out of the transaction with a
                        // warning.
                        context.Logger.LogWarning($"Skipping '{line.Name}', field set must derive from template 'Line'");
                    }
                }
                context.Logger.LogInformation($"Line Count = {lines.Count}");
                // Lines is assigned even if no set was accepted, so the transaction can go out
                // with an empty list.
                spendMoneyTxn.Lines = lines;

                // On a false result the error message is shown to the user. The uid out value is
                // read only on success.
                if (connection.InsertSpendMoneyTransaction(spendMoneyTxn, out Guid uid, out var error_message))
                {
                    // Records the new transaction's UID as an internal reference with the key
                    // TransactionUid. The same string is passed to all three value arguments.
                    document_references.Add("TransactionUid", "Transaction UID", uid.ToString(), uid.ToString(), uid.ToString(), PriraTor.Connectors.Sdk.Core.DocumentReferenceTypes.Internal);
                    return ActionResult.Success;
                }
                else
                {
                    // The client's error message goes to the user unchanged.
                    context.LogUserErrorMessage(error_message);
                    return ActionResult.Failure;
                }
            }
            catch (Exception ex)
            {
                // Same handling as in BrowseStaticFieldValue: full details are logged and the
                // message is shown to the user.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("UploadDocument Ex: " + ex.Message);
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Case labels for header fields; each must equal a literal in GetBuiltinUploadFields.
        /// Lines names the set that holds line sets, not a field.
        /// </summary>
        private static class HeaderFieldNames
        {
            public const string Account = "Account";
            public const string Category = "Category";
            public const string Contact = "Contact";
            public const string ChequePrinted = "Cheque Printed";
            public const string Date = "Date";
            public const string DeliveryStatus = "Delivery Status";
            public const string IsTaxInclusive = "Is Tax Inclusive";
            public const string Lines = "Lines";
            public const string Memo = "Memo";
            public const string PayeeAddress = "Payee Address";
            public const string PayFrom = "Pay From";
            public const string PaymentNumber = "Payment Number";
            public const string StatementReference = "Statement Reference";
            public const string StatementCode = "Statement Code";
            public const string StatementParticulars = "StatementParticulars";
        }

        /// <summary>
        /// Used both to declare the template's fields and to match them on upload and browse, so a
        /// rename here reaches all three places.
        /// </summary>
        private static class LineFieldNames
        {
            public const string Account = "Account";
            public const string Amount = "Amount";
            public const string Job = "Job";
            public const string Memo = "Memo";
            public const string TaxCode = "Tax Code";
        }
    }
}
