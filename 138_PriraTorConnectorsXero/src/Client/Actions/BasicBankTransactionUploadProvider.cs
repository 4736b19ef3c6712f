/*
 * Builds a Xero bank transaction from a document's upload fields, sends it through the connector's
 * API client and, if asked, attaches the document file to it. GetBuiltinUploadFields declares the
 * fields the user maps, and BrowseStaticFieldValue fills some of them from pick lists loaded from
 * Xero. UploadDocumentAsync copies the non-empty header fields onto a BankTransaction and builds
 * its line items in one of two ways. With no line items index path, the "Line:" fields give a
 * single line; with a path, each CSV data row gives a line, and each "Line:" field names the
 * column to read. The same name constants are used in the field declarations and in every switch,
 * so a renamed constant changes both the field and how it is read.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Csv;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Xero.Library;
using PriraTor.Connectors.Xero.Library.Model;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace PriraTor.Connectors.Xero.Client.Actions
{
    /// <summary>
    /// Upload provider for bank transactions; each call creates its own XeroClient from the
    /// connector, so the instance keeps no API state between calls.
    /// </summary>
    internal class BasicBankTransactionUploadProvider : IAsyncUploadDocument
    {
        // Attachments
        private const string ATTACH_DOCUMENT = "Attach Document";

        // Header fields
        private const string TYPE_FIELD_NAME = "Transaction Type";
        /// <summary>
        /// Header field names are compared exactly, case-sensitively, in the switch of
        /// UploadDocumentAsync.
        /// </summary>
        private const string CONTACT_ID_FIELD_NAME = "Contact ID";
        private const string BANK_ACCOUNT_FIELD_NAME = "Bank Account";
        private const string IS_RECONCILED_FIELD_NAME = "Is Reconciled";
        private const string DATE_FIELD_NAME = "Date";
        private const string REFERENCE_FIELD_NAME = "Reference";
        private const string CURRENCY_CODE_FIELD_NAME = "Currency Code";
        private const string CURRENCY_RATE_FIELD_NAME = "Currency Rate";
        private const string URL_FIELD_NAME = "URL";
        private const string STATUS_CODE_FIELD_NAME = "Status Code";
        private const string IS_TAX_INCLUSIVE_FIELD_NAME = "Is Tax Inclusive";
        private const string NET_TOTAL_FIELD_NAME = "Net Total";
        private const string TAX_TOTAL_FIELD_NAME = "Tax Total";
        private const string GROSS_TOTAL_FIELD_NAME = "Gross Total";
        /// <summary>
        /// When this field holds a CSV path, the values of the "Line:" fields are read as column
        /// names in that file instead of as line values.
        /// </summary>
        private const string LINE_ITEMS_INDEX_PATH_FIELD_NAME = "Line Items Index Path";

        // Line fields
        private const string LINE_TRACKING_CATEGORY_FIELD_PREFIX = "Line: Tracking Category:";
        /// <summary>
        /// Line field names must match exactly, except tracking categories, which match on their
        /// prefix without regard to case.
        /// </summary>
        private const string LINE_DESCRIPTION_FIELD_NAME = "Line: Description";
        private const string LINE_QUANTITY_FIELD_NAME = "Line: Quantity";
        private const string LINE_UNIT_AMOUNT_FIELD_NAME = "Line: Unit Amount";
        private const string LINE_ACCOUNT_CODE_FIELD_NAME = "Line: Account Code";
        private const string LINE_ITEM_CODE_FIELD_NAME = "Line: Item Code";
        private const string LINE_TAX_RATE_FIELD_NAME = "Line: Tax Rate";
        private const string LINE_TOTAL_FIELD_NAME = "Line: Total";

        /// <summary>
        /// Each single-type array limits a field to one type; these instance initialisers can use
        /// the consts declared below because consts are compile-time values.
        /// </summary>
        private string[] BOOLEAN_FIELD_TYPES = new[] { BOOLEAN_FIELD_TYPE };
        private string[] CURRENCY_FIELD_TYPES = new[] { CURRENCY_FIELD_TYPE };
        private string[] DATE_FIELD_TYPES = new[] { DATE_FIELD_TYPE };
        private string[] DECIMAL_FIELD_TYPES = new[] { DECIMAL_FIELD_TYPE };
        private string[] GUID_FIELD_TYPES = new[] { GUID_FIELD_TYPE };
        private string[] STRING_FIELD_TYPES = new[] { STRING_FIELD_TYPE };

        /// <summary>
        /// The full list of types offered by the field set, with String first.
        /// </summary>
        private string[] FIELD_TYPES = new[] { STRING_FIELD_TYPE,
            BOOLEAN_FIELD_TYPE, CURRENCY_FIELD_TYPE, DATE_FIELD_TYPE, DECIMAL_FIELD_TYPE, GUID_FIELD_TYPE };

        private const string BOOLEAN_FIELD_TYPE = "Boolean";
        private const string CURRENCY_FIELD_TYPE = "Currency";
        private const string DATE_FIELD_TYPE = "Date";
        private const string DECIMAL_FIELD_TYPE = "Decimal";
        private const string GUID_FIELD_TYPE = "Guid";
        private const string STRING_FIELD_TYPE = "String";

        /// <summary>
        /// Supplies CreateApiClient; it is set once in the constructor and never replaced.
        /// </summary>
        private Connector _connector;

        internal BasicBankTransactionUploadProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers the unit decimal places setting, which is read back when browsing items and
        /// when uploading the transaction.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            UnitDecimalPlaces.AddSetting(setting_definitions);
            return true;
        }

        /// <summary>
        /// Declares every built-in field with its default value, required flag, allowed type and
        /// auto-complete flag; only Transaction Type, Status Code and Attach Document are required
        /// and have defaults.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            // Arbitrary names must be allowed because tracking category fields ("Line: Tracking
            // Category:<name>") are not declared here and are recognised only by their prefix.
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;
            upload_field_set.AddField(name: TYPE_FIELD_NAME, value: TransactionTypeNames.Receive, required: true, available_types: STRING_FIELD_TYPES, default_type: STRING_FIELD_TYPE, max_length: 0, target_max_length: 0, ValueRequiredTypes.RequiredAtCurrentScope, auto_complete: true);
            // A target length of 38 fits a Guid in "B" format, 32 hex digits plus 4 hyphens plus 2
            // braces, which is the form BrowseStaticFieldValue writes.
            upload_field_set.AddField(CONTACT_ID_FIELD_NAME, "", false, GUID_FIELD_TYPES, GUID_FIELD_TYPE, 0, 38, ValueRequiredTypes.None, auto_complete: true);
            upload_field_set.AddField(BANK_ACCOUNT_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, auto_complete: true);
            upload_field_set.AddField(IS_RECONCILED_FIELD_NAME, "", false, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, auto_complete: false);
            upload_field_set.AddField(DATE_FIELD_NAME, "", false, DATE_FIELD_TYPES, DATE_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, auto_complete: false);
            upload_field_set.AddField(REFERENCE_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, auto_complete: false);
            upload_field_set.AddField(CURRENCY_CODE_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, auto_complete: true);
            upload_field_set.AddField(CURRENCY_RATE_FIELD_NAME, "", false, DECIMAL_FIELD_TYPES, DECIMAL_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, auto_complete: false);
            upload_field_set.AddField(URL_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, auto_complete: false);
            // The default status is the literal "AUTHORISED", which UploadDocumentAsync converts
            // with TransactionStatusNames.ToEnum.
            upload_field_set.AddField(STATUS_CODE_FIELD_NAME, "AUTHORISED", true, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.RequiredAtCurrentScope, auto_complete: true);
            upload_field_set.AddField(IS_TAX_INCLUSIVE_FIELD_NAME, "", false, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, auto_complete: false);
            upload_field_set.AddField(NET_TOTAL_FIELD_NAME, "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, auto_complete: false);
            upload_field_set.AddField(TAX_TOTAL_FIELD_NAME, "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, auto_complete: false);
            upload_field_set.AddField(GROSS_TOTAL_FIELD_NAME, "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, auto_complete: false);
            // UploadDocumentAsync reads this field by name without first checking that its value
            // is empty, so the declaration supplies a "Yes" default.
            upload_field_set.AddField(ATTACH_DOCUMENT, "Yes", true, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, auto_complete: false);
            // Holds a path of up to 255 characters; a relative path is resolved against the
            // document's folder at upload time.
            upload_field_set.AddField(LINE_ITEMS_INDEX_PATH_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 255, ValueRequiredTypes.None, auto_complete: false);
            upload_field_set.AddField(LINE_DESCRIPTION_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, auto_complete: false);
            upload_field_set.AddField(LINE_QUANTITY_FIELD_NAME, "", false, DECIMAL_FIELD_TYPES, DECIMAL_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, auto_complete: false);
            upload_field_set.AddField(LINE_UNIT_AMOUNT_FIELD_NAME, "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, auto_complete: false);
            upload_field_set.AddField(LINE_ACCOUNT_CODE_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, auto_complete: true);
            upload_field_set.AddField(LINE_ITEM_CODE_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, auto_complete: true);
            upload_field_set.AddField(LINE_TAX_RATE_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, auto_complete: true);
            upload_field_set.AddField(LINE_TOTAL_FIELD_NAME, "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, auto_complete: false);


            return ActionResult.Success;
        }

        /// <summary>
        /// No custom fields are offered; None tells the caller there is nothing to add.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            return Task.FromResult(ActionResult.None);
        }

        /// <summary>
        /// Fills a field value from a pick list; the chosen value is written back through the ref
        /// parameter only when the form returns Success.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            // The client is created before the switch, so if creation fails even the fixed Type
            // and Status lists return Error.
            if (!_connector.CreateApiClient(context, connection_settings, out XeroClient client))
            {
                return ActionResult.Error;
            }

            switch (field_name)
            {
                case TYPE_FIELD_NAME:
                    var types = new List<string>();
                    types.Add(TransactionTypeNames.Receive);
                    types.Add(TransactionTypeNames.Spend);

                    // This overload preselects the current value and writes the choice straight
                    // into field_value.
                    return context.GetService<IFormTools>().ShowChooseFromListForm("Select Transaction Type", "", types, field_value, out field_value, null, context.OwnerWindowHandle);

                case STATUS_CODE_FIELD_NAME:
                    var currencies = new List<string>();

                    currencies.Add(TransactionStatusNames.Authorised);
                    currencies.Add(TransactionStatusNames.Deleted);

                    return context.GetService<IFormTools>().ShowChooseFromListForm("Select Transaction Status Code", "", currencies, field_value, out field_value, null, context.OwnerWindowHandle);

                case CONTACT_ID_FIELD_NAME:
                    // The API call is blocked on with GetAwaiter().GetResult() because this method
                    // is synchronous; the list is sorted by name so labels and contacts share one
                    // order.
                    var contacts = client.GetContactsAsync("", 100, false).GetAwaiter().GetResult().OrderBy(c => c.Name);
                    var contactLabels = contacts.Select(c => c.Name);

                    // This overload returns positions, not text, so a name shared by two contacts
                    // still maps to the right one; only the first returned position is used.
                    var contact_result = context.GetService<IFormTools>().ShowChooseFromListForm("Select Contact", "", contactLabels, null, false, out IEnumerable<int> contact_indexes, null, context.OwnerWindowHandle);

                    if (contact_result == ActionResult.Success)
                    {
                        var contact = contacts.ElementAt(contact_indexes.First());

                        // Writes the ID in "B" format, for example
                        // "{xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}", 38 characters, which
                        // StringConverter.ConvertToGuid parses at upload.
                        field_value = contact.ContactID.Value.ToString("B");
                    }

                    return contact_result;

                case CURRENCY_CODE_FIELD_NAME:
                    // Currency codes are shown as their enum names; UploadDocumentAsync parses the
                    // stored text back with Enum.Parse, so the names must round-trip.
                    var currencies2 = client.GetCurrenciesAsync("", 100, false).GetAwaiter().GetResult().OrderBy(c => c.Code);
                    var currencyLabels2 = currencies2.Select(c => c.Code.ToString());

                    return context.GetService<IFormTools>().ShowChooseFromListForm("Select Currency", "", currencyLabels2, field_value, out field_value, null, context.OwnerWindowHandle);

                case BANK_ACCOUNT_FIELD_NAME:
                    // Get accounts
                    var all_accounts = client.GetAccountsAsync("", 100, false).GetAwaiter().GetResult().OrderBy(i => i.Code);
                    // Labels look like "090 - Business Bank"; the label is only for display, and
                    // the value stored comes from the account at the chosen position.
                    var account_descriptions = all_accounts.Select(i => i.Code + " - " + i.Name);

                    ActionResult result_select_account = context.GetService<IFormTools>().ShowChooseFromListForm("Select Account", "", account_descriptions, null, false, out IEnumerable<int> selected_account_descriptions_indices, null, context.OwnerWindowHandle);

                    if (result_select_account == ActionResult.Success)
                    {
                        var account = all_accounts.ElementAt(selected_account_descriptions_indices.First());

                        // An account with no code falls back to its ID in "D" format;
                        // AccountLinkFromFieldField later puts anything that parses as a Guid into
                        // AccountID and any other text into Code.
                        field_value = account.Code ?? account.AccountID.Value.ToString("D");
                    }

                    return result_select_account;

                case LINE_ACCOUNT_CODE_FIELD_NAME:
                    // Get accounts
                    var accounts = client.GetAccountsAsync("", 100, false).GetAwaiter().GetResult().OrderBy(i => i.Code);
                    var account_labels = accounts.Select(i => i.Code + " - " + i.Name);

                    ActionResult result_accounts = context.GetService<IFormTools>().ShowChooseFromListForm("Select Account", "", account_labels, null, false, out IEnumerable<int> selected_account_indices, null, context.OwnerWindowHandle);

                    if (result_accounts == ActionResult.Success)
                    {
                        var account = accounts.ElementAt(selected_account_indices.First());

                        // If the chosen account has no code, field_value is set to null.
                        field_value = account.Code;
                    }

                    return result_accounts;

                case LINE_ITEM_CODE_FIELD_NAME:
                    // The unit decimal places setting is passed to the items query, matching the
                    // precision used at upload.
                    var decimals2 = UnitDecimalPlaces.GetValue(upload_settings);

                    // Items are sorted and shown by description, but the value stored is the item
                    // code.
                    var items = client.GetItemsAsync("", 100, false, decimals2).GetAwaiter().GetResult().OrderBy(i => i.Description);

                    var item_labels = items.Select(i => i.Description);

                    var item_result = context.GetService<IFormTools>().ShowChooseFromListForm("Select Item", "", item_labels, null, false, out IEnumerable<int> item_indexes, null, context.OwnerWindowHandle);

                    if (item_result == ActionResult.Success)
                    {
                        var item = items.ElementAt(item_indexes.First());

                        field_value = item.Code;
                    }

                    return item_result;

                case LINE_TAX_RATE_FIELD_NAME:
                    var tax_rates = client.GetTaxRatesAsync("", 100, false).GetAwaiter().GetResult().OrderBy(i => i.Name);

                    var tax_rate_labels = tax_rates.Select(i => i.Name);

                    var tax_rate_result = context.GetService<IFormTools>().ShowChooseFromListForm("Select Tax Rate", "", tax_rate_labels, null, false, out IEnumerable<int> tax_rate_indexes, null, context.OwnerWindowHandle);

                    if (tax_rate_result == ActionResult.Success)
                    {
                        var tax_rate = tax_rates.ElementAt(tax_rate_indexes.First());

                        // The list shows tax rate names, but the line needs the tax type, so that
                        // is what is stored.
                        field_value = tax_rate.TaxType;
                    }

                    return tax_rate_result;

                default:
                    // Any other field has no browse list, and None tells the caller nothing was
                    // chosen.
                    return ActionResult.None;
            }
        }

        /// <summary>
        /// Maps the header fields onto a new transaction, builds its lines, uploads it, then
        /// optionally uploads the document as an attachment; any failure is reported as Error.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            // Every exception, such as a bad enum name, a parse failure or a bad CSV, is caught
            // below and returned as Error.
            try
            {
                if (!_connector.CreateApiClient(context, connection_settings, out XeroClient client))
                {
                    return ActionResult.Error;
                }

                // Create new transaction
                var transaction = new BankTransaction();
                // These defaults hold unless the matching field has a non-empty value, since empty
                // values are skipped in the loop below.
                transaction.LineAmountTypes = LineAmountTypes.Inclusive; // Set default

                transaction.Type = BankTransaction.TypeEnum.RECEIVE; // Set default
                transaction.Status = BankTransaction.StatusEnum.AUTHORISED; // Set default

                var line_items_index_path = "";

                // Every field value is logged, including fields this loop does not handle such as
                // the "Line:" fields.
                foreach (var field in upload_field_set.Fields)
                {
                    context.Logger.LogInformation($"Field '{field.Name}' = '{field.Value}'");

                    // An empty value leaves the default or unset property alone, so a blank Date
                    // or Contact ID is simply not sent.
                    if (!string.IsNullOrEmpty(field.Value))
                    {
                        switch (field.Name)
                        {
                            case TYPE_FIELD_NAME:
                                transaction.Type = TransactionTypeNames.ToEnum(field.Value);
                                break;

                            case STATUS_CODE_FIELD_NAME:
                                transaction.Status = TransactionStatusNames.ToEnum(field.Value);
                                break;

                            case CONTACT_ID_FIELD_NAME:
                                // Only the ID is set on the contact, so it refers to an existing
                                // contact.
                                transaction.Contact = new Contact() { ContactID = StringConverter.ConvertToGuid(field.Value) };
                                break;

                            case CURRENCY_CODE_FIELD_NAME:
                                // Enum.Parse is case-sensitive here, so "USD" matches but "usd"
                                // throws, and an unknown name throws ArgumentException, which the
                                // catch below turns into Error.
                                transaction.CurrencyCode = (CurrencyCode)Enum.Parse(typeof(CurrencyCode), field.Value);
                                break;

                            case CURRENCY_RATE_FIELD_NAME:
                                transaction.CurrencyRate = StringConverter.ConvertToDecimal(field.Value);
                                break;

                            case BANK_ACCOUNT_FIELD_NAME:
                                // The bank account value may be a Guid or an account code; the
                                // helper decides which property to fill.
                                transaction.BankAccount = AccountLinkFromFieldField(field.Value);
                                break;

                            case IS_RECONCILED_FIELD_NAME:
                                transaction.IsReconciled = StringConverter.ConvertToBoolean(field.Value);
                                break;

                            case URL_FIELD_NAME:
                                transaction.Url = field.Value;
                                break;

                            case REFERENCE_FIELD_NAME:
                                transaction.Reference = field.Value;
                                break;

                            case DATE_FIELD_NAME:
                                transaction.Date = StringConverter.ConvertToDate(field.Value);
                                break;

                            case NET_TOTAL_FIELD_NAME:
                                transaction.SubTotal = StringConverter.ConvertToCurrency(field.Value);
                                break;

                            case TAX_TOTAL_FIELD_NAME:
                                transaction.TotalTax = StringConverter.ConvertToCurrency(field.Value);
                                break;

                            case GROSS_TOTAL_FIELD_NAME:
                                transaction.Total = StringConverter.ConvertToCurrency(field.Value);
                                break;

                            case IS_TAX_INCLUSIVE_FIELD_NAME:
                                // "true" gives Inclusive and "false" gives Exclusive; a blank
                                // value keeps the Inclusive default.
                                transaction.LineAmountTypes = StringConverter.ConvertToBoolean(field.Value) ? LineAmountTypes.Inclusive : LineAmountTypes.Exclusive;
                                break;

                            case LINE_ITEMS_INDEX_PATH_FIELD_NAME:
                                // Only the path is recorded here; the "Line:" fields have no case
                                // in this switch and are read later by the line builders.
                                line_items_index_path = field.Value;
                                break;
                        }
                    }
                }

                // Whitespace-only counts as no path here, even though the loop above stored it
                // because it was not empty.
                if (string.IsNullOrWhiteSpace(line_items_index_path))
                {
                    context.Logger.LogInformation("Extracting transaction line from upload fields");

                    // Use custom fields
                    transaction.LineItems = GetTransactionLineFromUploadFields(context.Logger, upload_field_set.Fields);
                }
                else
                {
                    // The document's folder is passed as the base, so a relative index path is
                    // resolved next to the uploaded document.
                    line_items_index_path = PathUtil.GetFullPath(line_items_index_path, Path.GetDirectoryName(document_path));

                    context.Logger.LogInformation("Extracting transaction line(s) from line items index file");

                    // In this mode each "Line:" field value is a column name, not a line value.
                    transaction.LineItems = GetTransactionLinesFromIndexFile(context.Logger, upload_field_set.Fields, line_items_index_path);
                }

                // Get details
                bool attach_document = StringConverter.ConvertToBoolean(upload_field_set.Fields[ATTACH_DOCUMENT].Value);

                // Upload transaction

                int unit_decimal_places = UnitDecimalPlaces.GetValue(upload_settings);

                // The result carries Succeeded, ErrorMessage and the created transaction in Value.
                var result_upload = await client.UploadTransactionAsync(transaction, unit_decimal_places).ConfigureAwait(false);

                // The API's error message is shown to the user and the attachment step is skipped.
                if (!result_upload.Succeeded)
                {
                    context.LogUserErrorMessage(result_upload.ErrorMessage);

                    return ActionResult.Error;
                }

                if (attach_document)
                {
                    // The ID returned for the new transaction is the target for the attachment
                    // upload.
                    var transaction_id = result_upload.Value.BankTransactionID.Value;
                    // Upload file

                    var result_upload_attachment = await client.UploadBankTransactionAttachmentAsync(transaction_id, document_path).ConfigureAwait(false);

                    // The transaction is already created when this fails; the method returns Error
                    // but does not undo the upload.
                    if (!result_upload_attachment.Succeeded)
                    {
                        context.LogUserErrorMessage(result_upload_attachment.ErrorMessage);

                        return ActionResult.Error;
                    }
                }

                return ActionResult.Success;
            }
            catch (Exception e)
            {
                // The full exception goes to the log as a warning, and only its message is shown
                // to the user.
                context.Logger.LogWarning(e, e.ToString());

                context.LogUserErrorMessage(e.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Builds an account reference from a field value: text that parses as a Guid, in "D" or
        /// "B" format among others, sets AccountID, and anything else such as "090" sets Code.
        /// </summary>
        private Account AccountLinkFromFieldField(string field_value)
        {
            var account = new Account();

            // The initial Guid.Empty is always overwritten by TryParse's out value and is used
            // only when parsing succeeds.
            var account_guid = Guid.Empty;

            if (Guid.TryParse(field_value, out account_guid))
            {
                account.AccountID = account_guid;
            }
            else
            {
                account.Code = field_value;
            }

            return account;
        }

        /// <summary>
        /// Builds exactly one line from the upload fields; if no line field has a value, the list
        /// still holds one empty LineItem.
        /// </summary>
        private List<LineItem> GetTransactionLineFromUploadFields(ILogger logger, IFieldsView<ITargetField> upload_fields)
        {
            var line = new LineItem();

            foreach (var field in upload_fields)
            {
                if (!string.IsNullOrEmpty(field.Value))
                {
                    switch (field.Name)
                    {
                        case LINE_ACCOUNT_CODE_FIELD_NAME:
                            line.AccountCode = (field.Value);
                            break;

                        case LINE_DESCRIPTION_FIELD_NAME:
                            line.Description = field.Value;
                            break;

                        case LINE_TOTAL_FIELD_NAME:
                            line.LineAmount = StringConverter.ConvertToCurrency(field.Value);
                            break;

                        case LINE_TAX_RATE_FIELD_NAME:
                            line.TaxType = field.Value;
                            break;

                        case LINE_ITEM_CODE_FIELD_NAME:
                            line.ItemCode = field.Value;
                            break;

                        case LINE_QUANTITY_FIELD_NAME:
                            line.Quantity = StringConverter.ConvertToDecimal(field.Value);
                            break;

                        case LINE_UNIT_AMOUNT_FIELD_NAME:
                            line.UnitAmount = StringConverter.ConvertToCurrency(field.Value);
                            break;

                        default:
                            // The tracking category name is the text after the 24-character
                            // prefix, trimmed, so "Line: Tracking Category: Region" with value
                            // "North" adds Region/North.
                            if (field.Name.StartsWith(LINE_TRACKING_CATEGORY_FIELD_PREFIX, StringComparison.CurrentCultureIgnoreCase))
                            {
                                var name_value_field = new LineItemTracking();

                                name_value_field.Name = field.Name.Substring(LINE_TRACKING_CATEGORY_FIELD_PREFIX.Length).Trim();
                                name_value_field.Option = field.Value;

                                // The tracking list is created only when the first category is
                                // found, so a line with no categories keeps Tracking null.
                                if (line.Tracking == null)
                                {
                                    line.Tracking = new List<LineItemTracking>();
                                }

                                logger.LogInformation($"Adding tracking category '{name_value_field.Name}' option '{name_value_field.Option}'");

                                line.Tracking.Add(name_value_field);
                            }
                            break;
                    }
                }
            }

            return new List<LineItem> { line };
        }

        /// <summary>
        /// Builds one line per CSV data row, reading each line field's value from the column that
        /// the field's value names.
        /// </summary>
        private List<LineItem> GetTransactionLinesFromIndexFile(ILogger logger, IFieldsView<ITargetField> upload_fields, string index_file_path)
        {
            var lines = new List<LineItem>();

            // Any error opening or reading the file goes up to UploadDocumentAsync's catch.
            var csv = CsvReader.Open(index_file_path, true, true, true, logger);

            // Row 0 is the header, so a file with LineCount 4 yields lines from rows 1 to 3, and a
            // file with only a header throws.
            if (csv.LineCount <= 1)
            {
                throw new Exception("CSV processing requires a header row and at least 1 line data row");
            }

            // StartsWith without a comparison argument is case-sensitive, so fields must begin
            // exactly with "Line:"; fields with empty values name no column and are left out.
            var line_target_fields = upload_fields.Where(i => i.Name.StartsWith("Line:") && !string.IsNullOrEmpty(i.Value)).ToArray();

            // Iterate through all data csv rows, extracting target values
            for (var line_no = 1; line_no < csv.LineCount; line_no++)
            {
                var line = new LineItem();
                var csv_line = csv[line_no];

                logger.LogInformation("Processing CSV line {0}", line_no);

                foreach (var field in line_target_fields)
                {
                    // Looks up this row's cell in the column named by the field's value, for
                    // example the column "Amount" for "Line: Total".
                    var field_value = csv_line.ColumnValue(field.Value);

                    // An empty cell leaves that property unset for this row only; other rows are
                    // unaffected.
                    if (!string.IsNullOrEmpty(field_value))
                    {
                        switch (field.Name)
                        {
                            case LINE_ACCOUNT_CODE_FIELD_NAME:
                                line.AccountCode = (field_value);
                                break;

                            case LINE_DESCRIPTION_FIELD_NAME:
                                line.Description = field_value;
                                break;

                            case LINE_TOTAL_FIELD_NAME:
                                line.LineAmount = StringConverter.ConvertToCurrency(field_value);
                                break;

                            case LINE_TAX_RATE_FIELD_NAME:
                                line.TaxType = field_value;
                                break;

                            case LINE_ITEM_CODE_FIELD_NAME:
                                line.ItemCode = field_value;
                                break;

                            case LINE_QUANTITY_FIELD_NAME:
                                line.Quantity = StringConverter.ConvertToDecimal(field_value);
                                break;

                            case LINE_UNIT_AMOUNT_FIELD_NAME:
                                line.UnitAmount = StringConverter.ConvertToCurrency(field_value);
                                break;

                            default:
                                // Tracking categories follow the same naming rule as single-line
                                // mode, but the option comes from the row's cell.
                                if (field.Name.StartsWith(LINE_TRACKING_CATEGORY_FIELD_PREFIX, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    var name_value_field = new LineItemTracking();

                                    name_value_field.Name = field.Name.Substring(LINE_TRACKING_CATEGORY_FIELD_PREFIX.Length).Trim();
                                    name_value_field.Option = field_value;

                                    if (line.Tracking == null)
                                    {
                                        line.Tracking = new List<LineItemTracking>();
                                    }

                                    logger.LogInformation($"Adding tracking category '{name_value_field.Name}' option '{name_value_field.Option}'");

                                    line.Tracking.Add(name_value_field);
                                }
                                break;
                        }
                    }
                }

                // Each data row adds a line, even when every mapped cell in it is empty.
                lines.Add(line);
            }

            return lines;
        }
    }
}
