/*
 * Turns a mapped upload field set into a bank transaction, posts it through the connector's API
 * client, and can then attach the uploaded document to the new transaction. GetBuiltinUploadFields
 * declares the header fields and a "Line Item" template. BrowseStaticFieldValue fills single field
 * values by showing lists fetched from the API or fixed lists. UploadDocumentAsync parses the
 * fields with ParseBankTransactionFields and ParseLineItemFields, uploads the transaction, and
 * then uploads the attachment using the returned transaction ID. The field-name constants and the
 * UnitDecimalPlaces setting tie declaration, browsing and parsing together, so the three must stay
 * in step.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Collections;
using PriraTor.Connectors.Xero.Library;
using PriraTor.Connectors.Xero.Library.Model;
using Microsoft.Extensions.Logging;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace PriraTor.Connectors.Xero.Client.Actions
{
    internal class BankTransactionUploadProvider : IAsyncUploadDocument
    {
        /// <summary>
        /// Used by BrowseStaticFieldValue and UploadDocumentAsync to build a fresh API client on
        /// every call; no client is kept between calls.
        /// </summary>
        private Connector _connector;
        /// <summary>
        /// The template name is compared with Definition.TemplateName when browsing and when
        /// parsing line items, so a set built from any other template is neither browsed nor
        /// uploaded as a line.
        /// </summary>
        private static class Templates
        {
            public const string LineItem = "Line Item";
        }

        /// <summary>
        /// These names are the keys matched in all three stages. Some places use string literals
        /// with the same text ("Transaction Type", "Bank Account", "URL", "Status Code"), so
        /// changing a constant's text also means changing those literals.
        /// </summary>
        private static class HeaderFields
        {
            public const string AttachDocument = "Attach Document";
            public const string Type = "Transaction Type";
            public const string ContactId = "Contact ID";
            public const string BankAccount = "Bank Account";
            public const string IsReconciled = "Is Reconciled";
            public const string Date = "Date";
            public const string Reference = "Reference";
            public const string CurrencyCode = "Currency Code";
            public const string CurrencyRate = "Currency Rate";
            public const string Url = "URL";
            public const string StatusCode = "Status Code";
            public const string IsTaxInclusive = "Is Tax Inclusive";
            public const string NetTotal = "Net Total";
            public const string TaxTotal = "Tax Total";
            public const string GrossTotal = "Gross Total";
            public const string LineItems = "Line Items";
        }

        /// <summary>
        /// TrackingCategories is never declared in the template; ParseLineItemFields only looks for
        /// a nested field set with this name.
        /// </summary>
        private static class LineFields
        {
            public const string Description = "Description";
            public const string Quantity = "Quantity";
            public const string UnitAmount = "Unit Amount";
            public const string AccountCode = "Account Code";
            public const string ItemCode = "Item Code";
            public const string TaxRate = "Tax Rate";
            public const string Total = "Total";
            public const string TrackingCategories = "Tracking Categories";
        }

        private const string BOOLEAN_FIELD_TYPE = "Boolean";
        private const string CURRENCY_FIELD_TYPE = "Currency";
        private const string DATE_FIELD_TYPE = "Date";
        private const string DECIMAL_FIELD_TYPE = "Decimal";
        private const string GUID_FIELD_TYPE = "Guid";
        private const string STRING_FIELD_TYPE = "String";

        /// <summary>
        /// Each one-element array restricts a field to a single type. FIELD_TYPES is the full list
        /// offered for the whole field set and for the line item sets.
        /// </summary>
        private string[] BOOLEAN_FIELD_TYPES = [BOOLEAN_FIELD_TYPE];
        private string[] CURRENCY_FIELD_TYPES = [CURRENCY_FIELD_TYPE];
        private string[] DATE_FIELD_TYPES = [DATE_FIELD_TYPE];
        private string[] DECIMAL_FIELD_TYPES = [DECIMAL_FIELD_TYPE];
        private string[] GUID_FIELD_TYPES = [GUID_FIELD_TYPE];
        private string[] STRING_FIELD_TYPES = [STRING_FIELD_TYPE];
        private string[] FIELD_TYPES = [STRING_FIELD_TYPE, BOOLEAN_FIELD_TYPE, CURRENCY_FIELD_TYPE, DATE_FIELD_TYPE, DECIMAL_FIELD_TYPE, GUID_FIELD_TYPE];

        internal BankTransactionUploadProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers the decimal-places upload setting that BrowseStaticFieldValue (item lookup)
        /// and UploadDocumentAsync later read with UnitDecimalPlaces.GetValue.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            UnitDecimalPlaces.AddSetting(setting_definitions);

            return true;
        }

        /// <summary>
        /// Declares the fixed layout the user maps values into: header fields on the root, plus a
        /// "Line Items" container whose children come from one template. It makes no API calls, so
        /// it works without a connection.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AllowArbitraryFieldNameEntry = false;
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;

            // The defaults "RECEIVE" here and "AUTHORISED" below match the defaults that
            // ParseBankTransactionFields sets before reading fields. A blank value therefore gives
            // the same result as the shown default.
            upload_field_set.AddField("Transaction Type", "RECEIVE", true, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Default, true);
            upload_field_set.AddField(HeaderFields.ContactId, "", false, GUID_FIELD_TYPES, GUID_FIELD_TYPE, 0, 38, ValueRequiredTypes.No, true);
            upload_field_set.AddField("Bank Account", "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.No, true);
            upload_field_set.AddField("Is Reconciled", "", false, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 0, ValueRequiredTypes.No, false);
            // DATE_FIELD_TYPE is used as the field name here. Its text "Date" equals
            // HeaderFields.Date, so the parser's Date case still matches this field.
            upload_field_set.AddField(DATE_FIELD_TYPE, "", false, DATE_FIELD_TYPES, DATE_FIELD_TYPE, 0, 0, ValueRequiredTypes.No, false);
            upload_field_set.AddField("Reference", "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.No, false);

            upload_field_set.AddField(HeaderFields.CurrencyCode, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.No, true);
            upload_field_set.AddField(HeaderFields.CurrencyRate, "", false, DECIMAL_FIELD_TYPES, DECIMAL_FIELD_TYPE, 0, 0, ValueRequiredTypes.No, false);
            upload_field_set.AddField("URL", "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.No, false);

            upload_field_set.AddField(HeaderFields.StatusCode, "AUTHORISED", true, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Default, true);

            upload_field_set.AddField(HeaderFields.IsTaxInclusive, "", false, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 0, ValueRequiredTypes.No, false);
            upload_field_set.AddField(HeaderFields.NetTotal, "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.No, false);
            upload_field_set.AddField(HeaderFields.TaxTotal, "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.No, false);
            upload_field_set.AddField(HeaderFields.GrossTotal, "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.No, false);

            // Read directly from the root fields in UploadDocumentAsync to decide whether the
            // document file is uploaded as an attachment after the transaction.
            upload_field_set.AddField(HeaderFields.AttachDocument, "Yes", true, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 0, ValueRequiredTypes.No, false);

            // Container for the line items. Its child sets are parsed in name order, and each
            // child must come from the template below.
            var line_items = upload_field_set.AddFieldSet(HeaderFields.LineItems, FIELD_TYPES, true, ValueRequiredTypes.Default);

            var line_item_template = line_items.Templates.AddFieldSet(Templates.LineItem, FIELD_TYPES, true, ValueRequiredTypes.No);
            line_item_template.AddField(LineFields.Description, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.No, false);
            line_item_template.AddField(LineFields.Quantity, "", false, DECIMAL_FIELD_TYPES, DECIMAL_FIELD_TYPE, 0, 0, ValueRequiredTypes.No, false);
            line_item_template.AddField(LineFields.UnitAmount, "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.No, false);
            line_item_template.AddField(LineFields.AccountCode, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.No, true);
            line_item_template.AddField(LineFields.ItemCode, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.No, true);
            line_item_template.AddField(LineFields.TaxRate, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.No, true);
            line_item_template.AddField(LineFields.Total, "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.No, false);

            // Adds one instance from the template, so a new layout starts with one line item.
            // Further lines are more sets created from the same template.
            line_items.AddFieldSet("Line Item 1", line_item_template, ValueRequiredTypes.No);

            return ActionResult.Completed;
        }

        /// <summary>
        /// No custom fields are offered; returning Continue adds nothing.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            return Task.FromResult(ActionResult.Continue);
        }

        /// <summary>
        /// Handles the browse button for one field. Header fields are handled only on the root set,
        /// and line fields only on sets built from the Line Item template. Any other field falls
        /// through to Continue. When a choice completes, the chosen value is written back through
        /// field_value.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            // The client is created before any field is checked, so even the fixed RECEIVE/SPEND
            // and status lists end with Terminate when no client can be made.
            if (!_connector.CreateApiClient(context, connection_settings, out XeroClient client))
            {
                return ActionResult.Terminate;
            }

            // Only the root set holds header fields, so a line item's field with a matching name
            // is not handled by this switch.
            if (current_field_set == current_field_set.Root)
            {
                switch (field_name)
                {
                    case "Transaction Type":
                        {
                            // The chosen text is stored as is and is later turned into the enum by
                            // TransactionTypeNames.ToEnum during upload.
                            var values = new List<string> { "RECEIVE", "SPEND" };

                            return context.GetService<IFormTools>()
                                .ShowChooseFromListForm(
                                    "Select Transaction Type",
                                    "",
                                    values,
                                    field_value, out field_value, null, context.OwnerWindowHandle);
                        }
                    case "Status Code":
                        {
                            var values = new List<string> { "AUTHORISED", "DELETED" };

                            return context.GetService<IFormTools>()
                                .ShowChooseFromListForm(
                                    "Select Transaction Status Code",
                                    "",
                                    values,
                                    field_value, out field_value, null, context.OwnerWindowHandle);
                        }
                    case HeaderFields.ContactId:
                        {
                            // The list is sorted once and both the display names and the later
                            // ElementAt use this same ordered sequence. OrderBy is stable, so
                            // index 3 on the form refers to the fourth contact in the same sorted
                            // order when ElementAt runs.
                            var contacts = client.GetContactsAsync("", 100, false).GetAwaiter().GetResult().OrderBy((c) => c.Name);
                            var values = contacts.Select((c) => c.Name);

                            var result = context.GetService<IFormTools>()
                                .ShowChooseFromListForm(
                                    title: "Select Contact",
                                    caption: "",
                                    values: values,
                                    selected_indexes: null,
                                    multi_select_mode: false,
                                    selected_indexes_out: out IEnumerable<int> selected_indexes,
                                    choose_method: null,
                                    owner_window_handle: context.OwnerWindowHandle);

                            if (result == ActionResult.Completed)
                            {
                                var selected = contacts.ElementAt(selected_indexes.First());

                                // Stores the contact's GUID, not its name, in hyphenated "D" form,
                                // which ParseBankTransactionFields reads back with
                                // StringConverter.ConvertToGuid.
                                field_value = selected.ContactID!.Value.ToString("D");
                            }

                            return result;
                        }
                    case HeaderFields.CurrencyCode:
                        {
                            // The currency code's string form is stored. UploadDocumentAsync
                            // parses it back with Enum.Parse into CurrencyCode.
                            var currencies = client.GetCurrenciesAsync("", 100, false).GetAwaiter().GetResult().OrderBy((c) => c.Code);
                            var values = currencies.Select((c) => c.Code.ToString());

                            return context.GetService<IFormTools>()
                                .ShowChooseFromListForm(
                                    "Select Currency",
                                    "",
                                    values,
                                    field_value, out field_value, null, context.OwnerWindowHandle);
                        }
                    case HeaderFields.BankAccount:
                        {
                            var accounts = client.GetAccountsAsync("", 100, false).GetAwaiter().GetResult().OrderBy((i) => i.Code);
                            // Shows "code - name", for example "090 - Business Bank", but stores
                            // only the code or the GUID below.
                            var values = accounts.Select((i) => (i.Code + " - " + i.Name));

                            var result = context.GetService<IFormTools>()
                                .ShowChooseFromListForm(
                                    title: "Select Account",
                                    caption: "",
                                    values: values,
                                    selected_indexes: null,
                                    multi_select_mode: false,
                                    selected_indexes_out: out IEnumerable<int> selected_indexes,
                                    choose_method: null,
                                    owner_window_handle: context.OwnerWindowHandle);

                            if (result == ActionResult.Completed)
                            {
                                var selected = accounts.ElementAt(selected_indexes.First());

                                // An account with no code is stored as its GUID.
                                // AccountLinkFromFieldValue later sets AccountID when the value
                                // parses as a GUID and sets Code otherwise, so either form links
                                // the account.
                                field_value = selected.Code ?? selected.AccountID!.Value.ToString("D");
                            }

                            return result;
                        }

                }
            }

            // Line item sets are recognised by the template they were made from, not by their
            // names such as "Line Item 1".
            if (current_field_set.Definition.TemplateName == Templates.LineItem)
            {
                switch (field_name)
                {
                    case LineFields.AccountCode:
                        {
                            // Unlike the bank account lookup, only the code is stored here, with
                            // no GUID fallback, because the value goes straight into
                            // LineItem.AccountCode.
                            var accounts = client.GetAccountsAsync("", 100, false).GetAwaiter().GetResult().OrderBy((i) => i.Code);
                            var values = accounts.Select((i) => (i.Code + " - " + i.Name));

                            var result = context.GetService<IFormTools>()
                                .ShowChooseFromListForm(
                                    title: "Select Account",
                                    caption: "",
                                    values: values,
                                    selected_indexes: null,
                                    multi_select_mode: false,
                                    selected_indexes_out: out IEnumerable<int> selected_indexes,
                                    choose_method: null,
                                    owner_window_handle: context.OwnerWindowHandle);

                            if (result == ActionResult.Completed)
                            {
                                var account = accounts.ElementAt(selected_indexes.First());
                                field_value = account.Code;
                            }

                            return result;
                        }
                    case LineFields.ItemCode:
                        {
                            // The item lookup is the only browse that needs the decimal-places
                            // setting, which comes from the upload settings registered in
                            // SettingDefinitions.
                            int decimal_places = UnitDecimalPlaces.GetValue(upload_settings);

                            var items = client.GetItemsAsync("", 100, false, decimal_places).GetAwaiter().GetResult().OrderBy((i) => i.Description);
                            var values = items.Select((i) => i.Description);

                            var result = context.GetService<IFormTools>()
                                .ShowChooseFromListForm(
                                    title: "Select Item",
                                    caption: "",
                                    values: values,
                                    selected_indexes: null,
                                    multi_select_mode: false,
                                    selected_indexes_out: out IEnumerable<int> selected_indexes,
                                    choose_method: null,
                                    owner_window_handle: context.OwnerWindowHandle);

                            if (result == ActionResult.Completed)
                            {
                                var item = items.ElementAt(selected_indexes.First());

                                field_value = item.Code;
                            }

                            return result;
                        }
                    case LineFields.TaxRate:
                        {
                            // The tax rate list shows names but stores TaxType, the value
                            // ParseLineItemFields copies into LineItem.TaxType.
                            var taxes = client.GetTaxRatesAsync("", 100, false).GetAwaiter().GetResult().OrderBy((i) => i.Name);
                            var values = taxes.Select((i) => i.Name);


                            var result = context.GetService<IFormTools>()
                                .ShowChooseFromListForm(
                                    title: "Select Tax Rate",
                                    caption: "",
                                    values: values,
                                    selected_indexes: null,
                                    multi_select_mode: false,
                                    selected_indexes_out: out IEnumerable<int> selected_indexes,
                                    choose_method: null,
                                    owner_window_handle: context.OwnerWindowHandle);

                            if (result == ActionResult.Completed)
                            {
                                var item = taxes.ElementAt(selected_indexes.First());

                                field_value = item.TaxType;
                            }

                            return result;

                        }
                }
            }

            // Reached for fields with no lookup and for sets that are neither the root nor a Line
            // Item set.
            return ActionResult.Continue;
        }

        /// <summary>
        /// Creates the client, reads the attach flag and decimal places, builds the transaction
        /// from the fields, uploads it, and if asked uploads the document file as an attachment to
        /// the new transaction. A failed result from either upload is reported to the user and
        /// returns Terminate. Any exception, including parse errors, is caught below.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            try
            {
                if (!_connector.CreateApiClient(context, connection_settings, out XeroClient client))
                {
                    return ActionResult.Terminate;
                }

                // Indexes the root field by name, so the Attach Document field must exist in the
                // set. Its default "Yes" is declared in GetBuiltinUploadFields.
                bool attach_document = StringConverter.ConvertToBoolean((upload_field_set.Fields[HeaderFields.AttachDocument] as ITargetField)!.Value);

                int decimal_places = UnitDecimalPlaces.GetValue(upload_settings);

                // Parsing happens before any upload, so a value that cannot be converted throws
                // here and nothing is sent.
                var transaction = ParseBankTransactionFields(context, upload_field_set);

                var result = await client.UploadTransactionAsync(transaction, decimal_places).ConfigureAwait(false);

                // result.ErrorMessage is passed to the user log unchanged; nothing is uploaded
                // after a failure.
                if (!result.Succeeded)
                {
                    context.LogUserErrorMessage(result.ErrorMessage);
                    return ActionResult.Terminate;
                }

                if (attach_document)
                {
                    // The attachment needs the ID the API assigned to the new transaction, so it
                    // can only run after a successful transaction upload.
                    var transaction_id = result.Value.BankTransactionID!.Value;

                    var attach_result = await client.UploadBankTransactionAttachmentAsync(transaction_id, document_path).ConfigureAwait(false);
                    // If the attachment fails, the transaction uploaded above is not undone by
                    // this method; only Terminate is returned.
                    if (!attach_result.Succeeded)
                    {
                        context.LogUserErrorMessage(attach_result.ErrorMessage);
                        return ActionResult.Terminate;
                    }
                }

                return ActionResult.Completed;
            }
            catch (Exception exception)
            {
                // The full exception, with stack trace, goes to the diagnostic log, while only the
                // message is shown to the user.
                context.Logger.LogWarning(exception, exception.ToString());

                context.LogUserErrorMessage(exception.Message);

                return ActionResult.Terminate;
            }
        }

        /// <summary>
        /// Builds the transaction in two passes. First the root's builtin fields set header
        /// properties, skipping empty values so the defaults below remain. Then each Line Item
        /// child set is turned into a LineItem by ParseLineItemFields.
        /// </summary>
        private static BankTransaction ParseBankTransactionFields(IContext context, IFieldSet field_set)
        {
            context.Logger.LogInformation("Parsing header fields");

            var transaction = new BankTransaction();
            // Defaults used when the matching field is blank: tax-inclusive amounts, RECEIVE and
            // AUTHORISED. They match the defaults declared in GetBuiltinUploadFields.
            transaction.LineAmountTypes = LineAmountTypes.Inclusive;
            transaction.Type = BankTransaction.TypeEnum.RECEIVE;
            transaction.Status = BankTransaction.StatusEnum.AUTHORISED;

            // Starts with an empty list so lines can be added even when no line set qualifies; a
            // transaction with no lines is still sent.
            transaction.LineItems = [];

            foreach (ITargetField field in field_set.BuiltinFields)
            {
                // An empty value never overwrites a default or sets a property, so mapping a blank
                // field is the same as leaving it out.
                if (!string.IsNullOrEmpty(field.Value))
                {
                    switch (field.Name)
                    {
                        case "Transaction Type":
                            transaction.Type = TransactionTypeNames.ToEnum(field.Value);
                            break;
                        case HeaderFields.StatusCode:
                            transaction.Status = TransactionStatusNames.ToEnum(field.Value);
                            break;
                        case HeaderFields.ContactId:
                            transaction.Contact = new Contact() { ContactID = StringConverter.ConvertToGuid(field.Value) };
                            break;
                        // Enum.Parse throws when the text names no CurrencyCode member. The
                        // exception is caught in UploadDocumentAsync and shown to the user.
                        case HeaderFields.CurrencyCode: transaction.CurrencyCode = (CurrencyCode)Enum.Parse(typeof(CurrencyCode), field.Value); break;
                        case HeaderFields.CurrencyRate: transaction.CurrencyRate = StringConverter.ConvertToDecimal(field.Value); break;
                        // Accepts either form the bank account browse can store: a GUID or an
                        // account code.
                        case HeaderFields.BankAccount: transaction.BankAccount = AccountLinkFromFieldValue(field.Value); break;
                        case HeaderFields.IsReconciled: transaction.IsReconciled = StringConverter.ConvertToBoolean(field.Value); break;
                        case "URL": transaction.Url = field.Value; break;
                        case HeaderFields.Reference: transaction.Reference = field.Value; break;
                        case HeaderFields.Date: transaction.Date = StringConverter.ConvertToDate(field.Value); break;
                        case HeaderFields.NetTotal: transaction.SubTotal = StringConverter.ConvertToCurrency(field.Value); break;
                        case HeaderFields.TaxTotal: transaction.TotalTax = StringConverter.ConvertToCurrency(field.Value); break;
                        case HeaderFields.GrossTotal: transaction.Total = StringConverter.ConvertToCurrency(field.Value); break;
                        case HeaderFields.IsTaxInclusive:
                            // A true value gives Inclusive and a false value gives Exclusive.
                            // Because blanks are skipped, an empty field keeps the Inclusive
                            // default.
                            transaction.LineAmountTypes = StringConverter.ConvertToBoolean(field.Value) ? LineAmountTypes.Inclusive : LineAmountTypes.Exclusive;
                            break;
                    }
                }
            }

            context.Logger.LogInformation("Parsing line items");

            // Line sets are ordered by name using NaturalComparer before being added, so LineItems
            // follows that name order rather than the order the sets were stored in.
            foreach (var line_field_set in field_set.BuiltinFieldSets[HeaderFields.LineItems].FieldSets.OrderBy((i) => i.Name, new NaturalComparer()))
            {
                // Ignored sets are logged and skipped, and later sets are still processed.
                if (line_field_set.IsIgnored)
                {
                    context.Logger.LogInformation($"Skipping '{line_field_set.Name}', field set is ignored");
                    continue;
                }

                // A child that was not made from the Line Item template is skipped with a warning
                // rather than failing the upload.
                if (line_field_set.Definition.TemplateName != Templates.LineItem)
                {
                    context.Logger.LogWarning($"Skipping '{line_field_set.Name}', field set should be derived from template '{Templates.LineItem}'");
                    continue;
                }

                context.Logger.LogInformation($"Processing '{line_field_set.Name}'");

                var line_item = ParseLineItemFields(context, line_field_set);

                transaction.LineItems.Add(line_item);
            }

            return transaction;
        }

        /// <summary>
        /// Copies each non-empty builtin field of one line set onto a new LineItem and converts the
        /// numeric ones. It then adds tracking entries from an optional nested "Tracking
        /// Categories" set.
        /// </summary>
        private static LineItem ParseLineItemFields(IContext context, IFieldSet field_set)
        {
            var line_item = new LineItem();

            foreach (ITargetField field in field_set.BuiltinFields)
            {
                if (!string.IsNullOrEmpty(field.Value))
                {
                    switch (field.Name)
                    {
                        case LineFields.AccountCode:
                            line_item.AccountCode = field.Value;
                            break;
                        case LineFields.Description:
                            line_item.Description = field.Value;
                            break;
                        // The user's "Total" becomes LineAmount; Quantity and UnitAmount are set
                        // independently and are not checked against it here.
                        case LineFields.Total:
                            line_item.LineAmount = StringConverter.ConvertToCurrency(field.Value);
                            break;
                        case LineFields.TaxRate:
                            line_item.TaxType = field.Value;
                            break;
                        case LineFields.ItemCode:
                            line_item.ItemCode = field.Value;
                            break;
                        case LineFields.Quantity:
                            line_item.Quantity = StringConverter.ConvertToDecimal(field.Value);
                            break;
                        case LineFields.UnitAmount:
                            line_item.UnitAmount = StringConverter.ConvertToCurrency(field.Value);
                            break;
                    }
                }
            }

            // The tracking set is found by its name among the line's child sets, and it is used
            // only if present and not ignored.
            var tracking_categories = field_set.FieldSets.FirstOrDefault((i) => i.Name == LineFields.TrackingCategories);
            if (tracking_categories != null && !tracking_categories.IsIgnored)
            {
                // Every field in the tracking set becomes one entry: the field name is the
                // category and the field value is the option. Unlike the fields above, these are
                // not filtered for empty values.
                foreach (var tracking_category_field_set in (tracking_categories.Fields as IEnumerable<ITargetField>)!)
                {
                    var tracking_category = new LineItemTracking();

                    tracking_category.Name = tracking_category_field_set.Name;
                    tracking_category.Option = tracking_category_field_set.Value;

                    // The list is created on the first entry, so a line with no tracking fields
                    // keeps Tracking as null.
                    if (line_item.Tracking == null)
                    {
                        line_item.Tracking = new List<LineItemTracking>();
                    }

                    context.Logger.LogInformation($"Adding tracking category '{tracking_category.Name}' option '{tracking_category.Option}'");

                    line_item.Tracking.Add(tracking_category);
                }
            }

            return line_item;
        }

        /// <summary>
        /// Builds an account link that carries either an ID or a code, never both. For example,
        /// "090" does not parse as a GUID and sets Code, while a hyphenated GUID string sets
        /// AccountID.
        /// </summary>
        private static Account AccountLinkFromFieldValue(string field_value)
        {
            var account = new Account();

            Guid account_id = Guid.Empty;

            // Guid.TryParse accepts the "D" form the browse stores, so values chosen through
            // BrowseStaticFieldValue resolve to AccountID.
            if (Guid.TryParse(field_value, out account_id))
            {
                account.AccountID = account_id;
            }
            else
            {
                account.Code = field_value;
            }

            return account;
        }
    }
}
