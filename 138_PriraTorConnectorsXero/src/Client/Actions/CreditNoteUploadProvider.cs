/*
 * Maps a user-configured field set onto a Xero accounting credit note and uploads it, optionally
 * with the source document attached. GetBuiltinUploadFields declares the header fields and a "Line
 * Item" template whose instances become the note's lines, and BrowseStaticFieldValue fills some of
 * those fields from lists fetched live through the API client. UploadDocumentAsync reads the
 * filled field set, builds the CreditNote through ParseCreditNoteFields and ParseLineItemFields,
 * creates it, and then attaches the file using the ID from the create result. The name constants
 * below are shared by all three steps, so declaring, browsing and parsing all stay keyed on the
 * same strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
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
using Contact = Xero.NetStandard.OAuth2.Model.Accounting.Contact;

namespace PriraTor.Connectors.Xero.Client.Actions
{
    #region CreditNoteUploadProvider

    /// <summary>
    /// Upload action for credit notes; it keeps no state of its own beyond the connector, which
    /// supplies an API client for each browse or upload call.
    /// </summary>
    internal class CreditNoteUploadProvider
        : IAsyncUploadDocument
    {
        #region Construction

        internal CreditNoteUploadProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Used only to build an API client from the connection settings; each method that talks to
        /// the API creates its own client through it.
        /// </summary>
        private Connector _connector;

        /// <summary>
        /// The template name is used to define the line template, to recognise line field sets when
        /// browsing, and to accept or skip line sets when parsing. Renaming it changes all three at
        /// once.
        /// </summary>
        private static class Templates
        {
            public const string LineItem = "Line Item";
        }

        /// <summary>
        /// These strings are both the names users see and the case labels in the browse and parse
        /// switches, so a field added here needs a matching case in each place that should handle
        /// it.
        /// </summary>
        private static class HeaderFields
        {
            public const string AttachDocument = "Attach Document";
            public const string Type = "Credit Note Type";
            public const string ContactId = "Contact ID";
            public const string Date = "Date";
            public const string StatusCode = "Status Code";
            public const string IsTaxInclusive = "Is Tax Inclusive";
            public const string CurrencyCode = "Currency Code";
            public const string CurrencyRate = "Currency Rate";
            public const string Number = "Credit Note Number";
            public const string Reference = "Reference";
            public const string LineItems = "Line Items";
        }

        /// <summary>
        /// Names of the fields inside each line-item field set; ParseLineItemFields matches on
        /// these, and TrackingCategories names a nested field set rather than a plain field.
        /// </summary>
        private static class LineFields
        {
            public const string AccountCode = "Account Code";
            public const string Description = "Description";
            public const string Total = "Total";
            public const string TaxAmount = "Tax Amount";
            public const string TaxRate = "Tax Rate";
            public const string ItemCode = "Item Code";
            public const string Quantity = "Quantity";
            public const string UnitAmount = "Unit Amount";
            public const string TrackingCategories = "Tracking Categories";
        }

        #endregion

        #region SettingDefinitions

        /// <summary>
        /// Registers the unit decimal places setting. BrowseStaticFieldValue reads it when listing
        /// items, and UploadDocumentAsync reads it when creating the credit note.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            UnitDecimalPlaces.AddSetting(setting_definitions);
            return true;
        }

        #endregion

        #region GetBuiltinUploadFields

        /// <summary>
        /// Each single-element array below limits one field to a single type, while FIELD_TYPES
        /// lists all six types for the field sets and the line template.
        /// </summary>
        private const string BOOLEAN_FIELD_TYPE = "Boolean";
        private string[] BOOLEAN_FIELD_TYPES = { BOOLEAN_FIELD_TYPE };

        private const string CURRENCY_FIELD_TYPE = "Currency";
        private string[] CURRENCY_FIELD_TYPES = { CURRENCY_FIELD_TYPE };

        private const string DATE_FIELD_TYPE = "Date";
        private string[] DATE_FIELD_TYPES = { DATE_FIELD_TYPE };

        private const string DECIMAL_FIELD_TYPE = "Decimal";
        private string[] DECIMAL_FIELD_TYPES = { DECIMAL_FIELD_TYPE };

        private const string GUID_FIELD_TYPE = "Guid";
        private string[] GUID_FIELD_TYPES = { GUID_FIELD_TYPE };

        private const string STRING_FIELD_TYPE = "String";
        private string[] STRING_FIELD_TYPES = { STRING_FIELD_TYPE };

        private string[] FIELD_TYPES =
        {
            STRING_FIELD_TYPE,
            BOOLEAN_FIELD_TYPE,
            CURRENCY_FIELD_TYPE,
            DATE_FIELD_TYPE,
            DECIMAL_FIELD_TYPE,
            GUID_FIELD_TYPE,
        };

        /// <summary>
        /// Declares the fixed header fields, the required "Line Items" field set with its "Line
        /// Item" template, and one starting instance of that template. The final true flag is set
        /// on exactly the fields BrowseStaticFieldValue offers a picker for: Type, StatusCode,
        /// ContactId and CurrencyCode in the header, and AccountCode, TaxRate and ItemCode on
        /// lines.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AllowArbitraryFieldNameEntry = false;
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;

            // Type and status get non-empty defaults and are required Always, so a new field set
            // already names a valid credit note type and status.
            upload_field_set.AddField(HeaderFields.Type, "ACCPAYCREDIT", true, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Always, true);
            upload_field_set.AddField(HeaderFields.StatusCode, "SUBMITTED", true, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Always, true);
            // The 38 matches a GUID written in "B" format, 32 hex digits plus 4 hyphens plus 2
            // braces, which is how BrowseStaticFieldValue writes the chosen contact's ID.
            upload_field_set.AddField(HeaderFields.ContactId, "", false, GUID_FIELD_TYPES, GUID_FIELD_TYPE, 0, 38, ValueRequiredTypes.Optional, true);
            upload_field_set.AddField(HeaderFields.CurrencyCode, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Optional, true);
            upload_field_set.AddField(HeaderFields.CurrencyRate, "", false, DECIMAL_FIELD_TYPES, DECIMAL_FIELD_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            upload_field_set.AddField(HeaderFields.Number, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            upload_field_set.AddField(HeaderFields.Reference, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            upload_field_set.AddField(HeaderFields.Date, "", false, DATE_FIELD_TYPES, DATE_FIELD_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            upload_field_set.AddField(HeaderFields.IsTaxInclusive, "", false, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            // Read directly by UploadDocumentAsync rather than by ParseCreditNoteFields, to decide
            // whether the source file is sent as an attachment after the note is created.
            upload_field_set.AddField(HeaderFields.AttachDocument, "Yes", true, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 0, ValueRequiredTypes.Optional, false);

            // The container for lines is required Always, but the template inside it is Optional,
            // so individual line sets may be left out.
            var line_items_fields = upload_field_set.AddFieldSet(HeaderFields.LineItems, FIELD_TYPES, true, ValueRequiredTypes.Always);

            var line_item_fields = line_items_fields.Templates.AddFieldSet(Templates.LineItem, FIELD_TYPES, true, ValueRequiredTypes.Optional);
            line_item_fields.AddField(LineFields.AccountCode, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Optional, true);
            line_item_fields.AddField(LineFields.Description, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            line_item_fields.AddField(LineFields.Total, "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            line_item_fields.AddField(LineFields.TaxAmount, "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            line_item_fields.AddField(LineFields.TaxRate, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Optional, true);
            line_item_fields.AddField(LineFields.ItemCode, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Optional, true);
            line_item_fields.AddField(LineFields.Quantity, "", false, DECIMAL_FIELD_TYPES, DECIMAL_FIELD_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            line_item_fields.AddField(LineFields.UnitAmount, "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            // Tracking categories are a nested field set: each field's name becomes a tracking
            // category name and its value the chosen option, as ParseLineItemFields reads them.
            line_item_fields.AddFieldSet(LineFields.TrackingCategories, FIELD_TYPES, true, ValueRequiredTypes.Optional);

            // Creates "Line Item 1" from the template so the user starts with one line to fill.
            // Extra lines must also come from this template, or ParseCreditNoteFields skips them.
            line_items_fields.AddFieldSet(Templates.LineItem + " 1", line_item_fields, ValueRequiredTypes.Optional);

            return ActionResult.Success;
        }

        #endregion

        #region GetCustomUploadFieldsAsync //

        /// <summary>
        /// No custom fields are offered; every field this action uses is declared by
        /// GetBuiltinUploadFields.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            return Task.FromResult(ActionResult.Unchanged);
        }

        #endregion

        #region BrowseStaticFieldValue //

        /// <summary>
        /// Shows a picker for the field being browsed and writes the chosen value into field_value.
        /// Root-level calls handle header fields, and calls on a set built from the line template
        /// handle line fields. Any other field returns Unchanged and leaves field_value as it was.
        /// API lists are fetched by blocking on the async client calls, because this method is
        /// synchronous.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            // A client is needed for the contact, currency, account, item and tax lists. It is
            // created before the field is checked, so a failure here returns Failure even for the
            // fixed Type and Status lists.
            if (!_connector.CreateApiClient(context, connection_settings, out var client))
            {
                return ActionResult.Failure;
            }

            if (current_field_set == current_field_set.Root)
            {
                switch (field_name)
                {
                    case HeaderFields.Type:
                        var type_list = new List<string>();
                        type_list.Add("ACCPAYCREDIT");
                        type_list.Add("ACCRECCREDIT");
                        // Unlike the API-backed pickers, this overload takes the current value and
                        // writes the chosen string straight back to field_value.
                        return context.GetService<IFormTools>().ShowChooseFromListForm("Select Invoice Type", "", type_list, field_value, out field_value, null, context.OwnerWindowHandle);

                    case HeaderFields.StatusCode:
                        var status_list = new List<string>();
                        status_list.Add("DRAFT");
                        status_list.Add("SUBMITTED");
                        status_list.Add("AUTHORISED");
                        return context.GetService<IFormTools>().ShowChooseFromListForm("Select Status Code", "", status_list, field_value, out field_value, null, context.OwnerWindowHandle);

                    case HeaderFields.ContactId:
                        // The same ordered sequence is used both to display names and to look up
                        // the selected index, so index 0 in the picker maps to the first contact
                        // by name. OrderBy is stable, and enumerating it again gives the same
                        // order.
                        var contacts = client.GetContactsAsync("", 100, false).GetAwaiter().GetResult().OrderBy(c => c.Name);
                        var contacts_list = contacts.Select(c => c.Name);
                        var result = context.GetService<IFormTools>().ShowChooseFromListForm("Select Contact", "", contacts_list, null, false, out var selected_contacts_list, null, context.OwnerWindowHandle);
                        if (result == ActionResult.Success)
                        {
                            var selected_contact = contacts.ElementAt(selected_contacts_list.First());
                            // Stores the contact's GUID in "B" form, e.g.
                            // {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}, 38 characters, which fits
                            // the field's declared length. ParseCreditNoteFields turns it back
                            // into a Guid.
                            field_value = selected_contact.ContactID.Value.ToString("B");
                        }

                        return result;

                    case HeaderFields.CurrencyCode:
                        // The list shows currency codes as strings, and ParseCreditNoteFields
                        // parses the chosen string back into the CurrencyCode enum, so the
                        // displayed text must match an enum name.
                        var currencies_list = client.GetCurrenciesAsync("", 100, false).GetAwaiter().GetResult().OrderBy(c => c.Code).Select(c => c.Code.ToString());
                        return context.GetService<IFormTools>().ShowChooseFromListForm("Select Currency", "", currencies_list, field_value, out field_value, null, context.OwnerWindowHandle);
                }

                return ActionResult.Unchanged;
            }

            // Line fields are recognised by the template their field set was created from, not by
            // the set's name, so "Line Item 1" and "Line Item 7" are handled alike.
            if (current_field_set.Definition.TemplateName == Templates.LineItem)
            {
                switch (field_name)
                {
                    case LineFields.AccountCode:
                        var accounts = client.GetAccountsAsync("", 100, false).GetAwaiter().GetResult().OrderBy(i => i.Code);
                        // Shows "Code - Name" for each account but stores only the code, which
                        // ParseLineItemFields copies to the line's AccountCode.
                        var accounts_list = accounts.Select(i => i.Code + " - " + i.Name);
                        var accounts_result = context.GetService<IFormTools>().ShowChooseFromListForm("Select Account", "", accounts_list, null, false, out var selected_accounts_index, null, context.OwnerWindowHandle);
                        if (accounts_result == ActionResult.Success)
                        {
                            var selected_account = accounts.ElementAt(selected_accounts_index.First());
                            field_value = selected_account.Code;
                        }

                        return accounts_result;

                    case LineFields.ItemCode:
                        // The decimal places setting is passed to the item request. The picker
                        // shows each item's description but stores its code.
                        int decimal_places = UnitDecimalPlaces.GetValue(upload_settings);
                        var items = client.GetItemsAsync("", 100, false, decimal_places).GetAwaiter().GetResult().OrderBy(i => i.Description);
                        var items_list = items.Select(i => i.Description);
                        var items_result = context.GetService<IFormTools>().ShowChooseFromListForm("Select Item", "", items_list, null, false, out var selected_items_index, null, context.OwnerWindowHandle);
                        if (items_result == ActionResult.Success)
                        {
                            var selected_item = items.ElementAt(selected_items_index.First());
                            field_value = selected_item.Code;
                        }

                        return items_result;

                    case LineFields.TaxRate:
                        var taxrates = client.GetTaxRatesAsync("", 100, false).GetAwaiter().GetResult().OrderBy(i => i.Name);
                        // Shows tax rate names but stores the rate's TaxType, which is what
                        // ParseLineItemFields sends as the line's TaxType.
                        var taxrates_list = taxrates.Select(i => i.Name);
                        var taxrates_result = context.GetService<IFormTools>().ShowChooseFromListForm("Select Tax Rate", "", taxrates_list, null, false, out var selected_taxrates_index, null, context.OwnerWindowHandle);
                        if (taxrates_result == ActionResult.Success)
                        {
                            var selected_taxrate = taxrates.ElementAt(selected_taxrates_index.First());
                            field_value = selected_taxrate.TaxType;
                        }

                        return taxrates_result;
                }
            }

            return ActionResult.Unchanged;
        }

        #endregion

        #region UploadDocumentAsync //

        /// <summary>
        /// Creates the credit note first and then, if requested, uploads the document as its
        /// attachment. Any exception is logged in full as a warning, its message is shown to the
        /// user, and the method returns Failure. If no client can be created, the method returns
        /// Failure without adding a user message here.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            try
            {
                if (_connector.CreateApiClient(context, connection_settings, out var client))
                {
                    // The attach flag is read before parsing, and any exception from the
                    // conversion lands in the catch below.
                    var attach_document = StringConverter.ConvertToBoolean(upload_field_set.Fields[HeaderFields.AttachDocument].Value);
                    var unit_decimal_places = UnitDecimalPlaces.GetValue(upload_settings);
                    // Parsing can throw, for example when Enum.Parse rejects a currency code. The
                    // exception is caught below and reported as a failure.
                    var credit_note = ParseCreditNoteFields(context, upload_field_set);
                    var result = await client.UploadCreditNoteAsync(credit_note, unit_decimal_places).ConfigureAwait(false);
                    if (!result.Succeeded)
                    {
                        context.LogUserErrorMessage(result.ErrorMessage);
                        return ActionResult.Failure;
                    }

                    // When this branch runs, the credit note already exists on the server, so a
                    // Failure from the attachment step does not mean nothing was uploaded.
                    if (attach_document)
                    {
                        // The ID comes from the note returned by the create call, which ties the
                        // attachment to the note just created.
                        var credit_note_id = result.Value.CreditNoteID.Value;
                        var attachment_result = await client.UploadCreditNoteAttachmentAsync(credit_note_id, document_path).ConfigureAwait(false);
                        if (!attachment_result.Succeeded)
                        {
                            context.LogUserErrorMessage(attachment_result.ErrorMessage);
                            return ActionResult.Failure;
                        }
                    }

                    return ActionResult.Success;
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
            }

            return ActionResult.Failure;
        }

        #endregion

        #region CreditNoteUploadProvider upload code

        /// <summary>
        /// Builds a CreditNote from the root field set: header fields first, then one LineItem per
        /// accepted line set. Empty header values are skipped, so the matching property keeps its
        /// default or stays unset. Builtin fields with no case here, such as Attach Document, are
        /// ignored.
        /// </summary>
        private static CreditNote ParseCreditNoteFields(IContext context, IFieldSet field_set)
        {
            context.Logger.LogInformation("Parsing header fields");
            var credit_note = new CreditNote();
            // These are fallbacks used only when the Type or Status field is empty. A filled field
            // overrides them, so a field set keeping the declared default sends SUBMITTED rather
            // than DRAFT.
            credit_note.Type = CreditNote.TypeEnum.ACCPAYCREDIT;
            credit_note.Status = CreditNote.StatusEnum.DRAFT;
            // Starting with an empty list lets lines be added below, and a note with no accepted
            // line sets is sent with an empty list.
            credit_note.LineItems = new List<LineItem>();

            foreach (var field in field_set.BuiltinFields)
            {
                if (!String.IsNullOrEmpty(field.Value))
                {
                    switch (field.Name)
                    {
                        case HeaderFields.Type:
                            credit_note.Type = CreditNoteTypeNames.ToEnum(field.Value);
                            break;

                        case HeaderFields.StatusCode:
                            credit_note.Status = InvoiceStatusNames.ToEnum(field.Value);
                            break;

                        case HeaderFields.ContactId:
                            credit_note.Contact = new Contact()
                            {
                                ContactID = StringConverter.ConvertToGuid(field.Value)
                            };
                            break;

                        case HeaderFields.CurrencyCode:
                            // Enum.Parse is case-sensitive here and throws on any unknown name,
                            // such as a lower-case code. The exception reaches the catch in
                            // UploadDocumentAsync.
                            credit_note.CurrencyCode = (CurrencyCode)Enum.Parse(typeof(CurrencyCode), field.Value);
                            break;

                        case HeaderFields.CurrencyRate:
                            credit_note.CurrencyRate = StringConverter.ConvertToDecimal(field.Value);
                            break;

                        case HeaderFields.Number:
                            credit_note.CreditNoteNumber = field.Value;
                            break;

                        case HeaderFields.Reference:
                            credit_note.Reference = field.Value;
                            break;

                        case HeaderFields.Date:
                            credit_note.Date = StringConverter.ConvertToDate(field.Value);
                            break;

                        case HeaderFields.IsTaxInclusive:
                            // Any value the converter reads as true sends Inclusive, and any other
                            // non-empty value sends Exclusive. An empty field leaves
                            // LineAmountTypes unset.
                            credit_note.LineAmountTypes = StringConverter.ConvertToBoolean(field.Value) ? LineAmountTypes.Inclusive : LineAmountTypes.Exclusive;
                            break;
                    }
                }
            }

            context.Logger.LogInformation("Parsing invoice lines");
            // The note's line order follows this sort of the field-set names using
            // NaturalComparer, not the order in which the sets were added.
            foreach (var line_item_field_set in field_set.BuiltinFieldSets[HeaderFields.LineItems].FieldSets.OrderBy(i => i.Name, new NaturalComparer()))
            {
                // Ignored sets and sets not built from the line template are logged and left out
                // rather than failing the upload.
                if (line_item_field_set.IsIgnored)
                {
                    context.Logger.LogInformation($"Skipping '{line_item_field_set.Name}', field set is ignored");
                }
                else if (line_item_field_set.Definition.TemplateName != Templates.LineItem)
                {
                    context.Logger.LogWarning($"Skipping '{line_item_field_set.Name}', field set should be derived from template '{Templates.LineItem}'");
                }
                else
                {
                    context.Logger.LogInformation($"Processing '{line_item_field_set.Name}'");
                    var line = ParseLineItemFields(context, line_item_field_set);
                    credit_note.LineItems.Add(line);
                }
            }

            return credit_note;
        }

        /// <summary>
        /// Builds one LineItem from a line field set. Non-empty builtin fields are copied or
        /// converted onto the line, and the tracking categories field set is then turned into
        /// tracking entries. Empty fields leave their line properties unset.
        /// </summary>
        private static LineItem ParseLineItemFields(IContext context, IFieldSet field_set)
        {
            var line = new LineItem();

            foreach (var field in field_set.BuiltinFields)
            {
                if (!String.IsNullOrEmpty(field.Value))
                {
                    switch (field.Name)
                    {
                        case LineFields.AccountCode:
                            line.AccountCode = field.Value;
                            break;

                        case LineFields.Description:
                            line.Description = field.Value;
                            break;

                        case LineFields.Total:
                            // The user-facing "Total" field fills the line's LineAmount, and the
                            // three currency fields use ConvertToCurrency rather than
                            // ConvertToDecimal.
                            line.LineAmount = StringConverter.ConvertToCurrency(field.Value);
                            break;

                        case LineFields.TaxAmount:
                            line.TaxAmount = StringConverter.ConvertToCurrency(field.Value);
                            break;

                        case LineFields.TaxRate:
                            line.TaxType = field.Value;
                            break;

                        case LineFields.ItemCode:
                            line.ItemCode = field.Value;
                            break;

                        case LineFields.Quantity:
                            line.Quantity = StringConverter.ConvertToDecimal(field.Value);
                            break;

                        case LineFields.UnitAmount:
                            line.UnitAmount = StringConverter.ConvertToCurrency(field.Value);
                            break;
                    }
                }
            }

            // Checked through the indexer and then read through FieldSets, so every line set must
            // contain the tracking categories set. The template guarantees this for sets created
            // from it.
            if (!field_set[LineFields.TrackingCategories].IsIgnored)
            {
                // Unlike the builtin fields above, entries here are added even when their value is
                // empty, and each one becomes a tracking name/option pair.
                foreach (var tracking_field_set in field_set.FieldSets[LineFields.TrackingCategories].Fields)
                {
                    var tracking = new LineItemTracking();
                    tracking.Name = tracking_field_set.Name;
                    tracking.Option = tracking_field_set.Value;
                    // Tracking is created only when the first entry arrives, so a line with no
                    // tracking fields is sent with Tracking left null rather than as an empty
                    // list.
                    if (line.Tracking == null)
                    {
                        line.Tracking = new List<LineItemTracking>();
                    }

                    context.Logger.LogInformation($"Adding tracking category '{tracking.Name}' option '{tracking.Option}'");
                    line.Tracking.Add(tracking);
                }
            }

            return line;
        }

        #endregion
    }

    #endregion
}
