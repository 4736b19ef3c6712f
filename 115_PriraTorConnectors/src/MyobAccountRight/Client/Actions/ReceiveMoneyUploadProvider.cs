/*
 * Builds a receive-money banking transaction from mapped upload fields and inserts it through the
 * connector's ApiClient. GetBuiltinUploadFields declares the header fields and a "Lines" set whose
 * entries come from a "Line" template. BrowseStaticFieldValue lets the user pick values from
 * search dialogs or a list, and writes back entity UIDs or enum descriptions. UploadDocument reads
 * the filled field set and converts each non-empty value into links, dates, booleans or amounts.
 * It adds one transaction line per Line-template set, in natural name order, inserts the
 * transaction and records the returned UID as a document reference.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;

using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Collections;
using PriraTor.Connectors.MyobAccountRight.Library;
using PriraTor.Connectors.MyobAccountRight.Forms;
using PriraTor.Connectors.MyobAccountRight.Utils;
using PriraTor.Connectors.MyobAccountRight.Shared.Upload;

using MYOB.AccountRight.SDK.Contracts.Version2.Banking;
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;
using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.MyobAccountRight.Client.Actions
{
    // These attributes describe the same header fields, "Lines" set and "Line" template that
    // GetBuiltinUploadFields builds at runtime, using the same name constants. A field renamed or
    // added in one place must be changed in the other and in the UploadDocument switches as well.
    [Connector.Upload(Description = "Receive money transaction, such as when money is deposited into the bank account.")]
    [Connector.UploadFieldSet(Name = HeaderFieldNames.Lines, Multiple = true, DefaultValueRequired = ValueRequiredTypes.SentValue, AllowedFieldTypes = UploadFieldTypes.CommonTypesValue)]
    //--- Template ---
    [Connector.UploadFieldSetTemplate(SetName = HeaderFieldNames.Lines, Name = "Line", AllowedFieldTypes = UploadFieldTypes.CommonTypesValue)]
    [Connector.UploadBuiltinField(SetName = "Line", Name = LineFieldNames.Account)]
    [Connector.UploadBuiltinField(SetName = "Line", Name = LineFieldNames.Amount, FieldType = UploadFieldTypes.DecimalTypesValue, DataType = UploadFieldTypes.DecimalTypesDataValue)]
    [Connector.UploadBuiltinField(SetName = "Line", Name = LineFieldNames.Job)]
    [Connector.UploadBuiltinField(SetName = "Line", Name = LineFieldNames.Memo, Required = false)]
    [Connector.UploadBuiltinField(SetName = "Line", Name = LineFieldNames.TaxCode, DefaultValueRequired = ValueRequiredTypes.SentValue, Required = false)]
    //--- Template ---
    [Connector.UploadBuiltinField(SetName = "", Name = HeaderFieldNames.Account)]
    [Connector.UploadBuiltinField(SetName = "", Name = HeaderFieldNames.Category, DefaultValueRequired = ValueRequiredTypes.SentValue, Required = false)]
    [Connector.UploadBuiltinField(SetName = "", Name = HeaderFieldNames.Contact, DefaultValueRequired = ValueRequiredTypes.SentValue, Required = false)]
    [Connector.UploadBuiltinField(SetName = "", Name = HeaderFieldNames.ReceiptNumber, DefaultValueRequired = ValueRequiredTypes.SentValue, Required = false)]
    [Connector.UploadBuiltinField(SetName = "", Name = HeaderFieldNames.Date, FieldType = UploadFieldTypes.DateTypesValue, DataType = UploadFieldTypes.DateTypesDataValue, DefaultValueRequired = ValueRequiredTypes.SentValue)]
    [Connector.UploadBuiltinField(SetName = "", Name = HeaderFieldNames.IsTaxInclusive, DefaultValueRequired = ValueRequiredTypes.SentValue, Required = false)]
    [Connector.UploadBuiltinField(SetName = "", Name = HeaderFieldNames.PaymentMethod, DefaultValueRequired = ValueRequiredTypes.SentValue, Required = false)]
    [Connector.UploadBuiltinField(SetName = "", Name = HeaderFieldNames.Memo, Required = false)]
    [Connector.UploadBuiltinField(SetName = "", Name = HeaderFieldNames.DepositTo, DefaultValueRequired = ValueRequiredTypes.SentValue, Required = false)]
    class ReceiveMoneyUploadProvider : IUploadDocument
    {
        // Each constant is both the field name shown in the field set and the case label
        // UploadDocument switches on, so changing a string changes both at once.
        private static class HeaderFieldNames
        {
            public const string Account = "Account";
            public const string Category = "Category";
            public const string Contact = "Contact";
            public const string Date = "Date";
            public const string DepositTo = "Desposit To";
            public const string IsTaxInclusive = "Is Tax Inclusive";
            public const string Lines = "Lines";
            public const string Memo = "Memo";
            public const string PaymentMethod = "Payment Method";
            public const string ReceiptNumber = "Receipt Number";
        }

        // Account and Memo have the same strings as their header counterparts. UploadDocument
        // tells them apart by which field set it is walking, not by the name.
        private static class LineFieldNames
        {
            public const string Account = "Account";
            public const string Amount = "Amount";
            public const string Job = "Job";
            public const string Memo = "Memo";
            public const string TaxCode = "Tax Code";
        }

        // Set once in the constructor. BrowseStaticFieldValue and UploadDocument each ask it for
        // an ApiClient before doing any work.
        readonly Connector _connector = null;

        public ReceiveMoneyUploadProvider(Connector connector)
        {
            _connector = connector;
        }

        // Adds no upload settings and reports success, so the action has no configuration of its
        // own.
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            return true;
        }

        // Fills the field set definition at runtime. It adds the header fields first, then the
        // "Lines" set with its "Line" template and one concrete line.
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            // Available Field Types
            upload_field_set.AvailableFieldTypes = UploadFieldTypes.CommonTypes;
            // With arbitrary names turned off, only the names declared here can reach
            // UploadDocument, whose switches have no default case and would silently drop any
            // other name.
            upload_field_set.AllowArbitraryFieldNameEntry = false;

            // Fields
            upload_field_set.AddField(HeaderFieldNames.DepositTo, "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.SentValue, true);

            upload_field_set.AddField(HeaderFieldNames.Account, "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.SentValue, true);

            upload_field_set.AddField(HeaderFieldNames.Contact, "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);

            upload_field_set.AddField(HeaderFieldNames.ReceiptNumber, "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);

            // Declared with the date types so the value can be parsed by
            // StringConverter.ConvertToDate in UploadDocument.
            upload_field_set.AddField(HeaderFieldNames.Date, "", false, UploadFieldTypes.DateTypes, "Date", 0, 255, ValueRequiredTypes.SentValue, false);

            upload_field_set.AddField(HeaderFieldNames.IsTaxInclusive, "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, false);

            upload_field_set.AddField(HeaderFieldNames.PaymentMethod, "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, false);

            upload_field_set.AddField(HeaderFieldNames.Memo, "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.SentValue, false);

            upload_field_set.AddField(HeaderFieldNames.Category, "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);

            // Lines
            IFieldSetDefinition lines = upload_field_set.AddFieldSet(HeaderFieldNames.Lines, UploadFieldTypes.CommonTypes, true, ValueRequiredTypes.SentValue);

            // The template lists the fields every line set carries. UploadDocument accepts only
            // sets whose Definition.TemplateName is "Line".
            IFieldSetDefinition template = lines.Templates.AddFieldSet("Line", UploadFieldTypes.CommonTypes, false, ValueRequiredTypes.NotRequired);
            template.AddField(LineFieldNames.Account, "", false, UploadFieldTypes.StringTypes, "String", 0, 0, ValueRequiredTypes.NotRequired, true);
            // Declared as decimal because UploadDocument parses it with
            // StringConverter.ConvertToCurrency.
            template.AddField(LineFieldNames.Amount, "", false, UploadFieldTypes.DecimalTypes, "Decimal", 0, 255, ValueRequiredTypes.NotRequired, false);
            template.AddField(LineFieldNames.Job, "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);
            template.AddField(LineFieldNames.Memo, "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.SentValue, false);
            template.AddField(LineFieldNames.TaxCode, "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.SentValue, true);
            // Seeds one concrete line named "Line[1]" from the template. The bracketed index is
            // what NaturalComparer orders on in UploadDocument, so Line[2] comes before Line[10].
            lines.AddFieldSet("Line[1]", template, ValueRequiredTypes.SentValue);

            return ActionResult.Ok;
        }

        // Offers no custom fields; returning None rather than Ok or Error signals that nothing was
        // done.
        public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields)
        {
            return ActionResult.None;
        }

        // Picks the branch by where the field lives: the root set holds header fields, and a set
        // built from the "Line" template holds line fields. A confirmed dialog writes the chosen
        // entity's UID into field_value and returns Ok. A cancelled dialog or an unhandled field
        // name falls through to None, leaving field_value as it was.
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                // Connect to API
                if (_connector.GetOrCreateClient(context, connection_settings, out ApiClient connection) == false)
                {
                    // Without a client no search can run, so Error is returned before any dialog
                    // is shown.
                    return ActionResult.Error;
                }

                // Header Fields
                if (object.ReferenceEquals(current_field_set, current_field_set.Root))
                {
                    // Account
                    if (field_name == HeaderFieldNames.Account)
                    {
                        // Show Account selection dialog
                        using (var form = new AccountSearch_Form())
                        {
                            // The form calls the lambda with the typed query and a refresh flag,
                            // and the lambda passes the query text to connection.GetAccounts. The
                            // selection comes back through the out parameter only when the result
                            // is OK.
                            Account account = null;

                            context.Logger.LogInformation("Displaying search form for account lookup");
                            if (form.ShowDialog(context, null, context.OwnerWindowHandle, "Search for Account", (query, refresh) => connection.GetAccounts(query.Text, false, refresh, false), false, connection.ServerAllowsToLowerMethod, null, out account) == System.Windows.Forms.DialogResult.OK)
                            {
                                // Only the UID string is kept. UploadDocument later passes this
                                // value to UploadHelper.GetAccountUidFromFieldValue rather than
                                // parsing it directly.
                                field_value = account.UID.ToString();

                                return ActionResult.Ok;
                            }
                        }
                    }
                    // Category
                    else if (field_name == HeaderFieldNames.Category)
                    {
                        // Show Category selection dialog
                        using (var form = new CategorySearch_Form())
                        {
                            Category category = null;

                            context.Logger.LogInformation("Displaying search form for category lookup");
                            if (form.ShowDialog(context, null, context.OwnerWindowHandle, "Search for Category", (query, refresh) => connection.GetCategories(query.Text, false, refresh, false), false, connection.ServerAllowsToLowerMethod, null, out category) == System.Windows.Forms.DialogResult.OK)
                            {
                                // UploadDocument parses Category with
                                // StringConverter.ConvertToGuid, so the field must hold a GUID
                                // string like the one written here.
                                field_value = category.UID.ToString();

                                return ActionResult.Ok;
                            }
                        }
                    }
                    // Contact
                    else if (field_name == HeaderFieldNames.Contact)
                    {
                        // Show Customer selection dialog
                        using (var form = new ContactSearch_Form())
                        {
                            Customer customer = null;

                            context.Logger.LogInformation("Displaying search form for customer lookup");
                            if (form.ShowDialog(context, null, context.OwnerWindowHandle, "Search for Customer", (query, refresh) => connection.GetCustomers(query.Text, false, refresh, false), false, connection.ServerAllowsToLowerMethod, null, out customer) == System.Windows.Forms.DialogResult.OK)
                            {
                                // Contact is also parsed directly with ConvertToGuid in
                                // UploadDocument, which links it to the transaction as a CardLink.
                                field_value = customer.UID.ToString();

                                return ActionResult.Ok;
                            }
                        }
                    }
                    // Deposit To
                    else if (field_name == HeaderFieldNames.DepositTo)
                    {
                        // Lists the description of every DepositTo enum member. UploadDocument
                        // converts the chosen text back with EnumUtil.GetValue, so both must use
                        // the same descriptions.
                        var deposit_to_options = Enum.GetValues(typeof(DepositTo)).Cast<DepositTo>().Select(i => EnumUtil.GetDescription<DepositTo>(i));

                        context.Logger.LogInformation("Displaying list of Deposit To options");
                        // The current value is passed as the preselected item and is also the out
                        // target, so the list form decides what field_value ends up holding. Its
                        // result is returned directly.
                        return context.GetService<IFormTools>().ShowChooseFromListForm("Deposit To", "", deposit_to_options, field_value, out field_value, "", context.OwnerWindowHandle);
                    }
                }
                // Line Fields
                else if (current_field_set.Definition.TemplateName == "Line")
                {
                    // Account
                    if (field_name == LineFieldNames.Account)
                    {
                        // Show Account selection dialog
                        using (var form = new AccountSearch_Form())
                        {
                            // Line accounts use the same dialog as the header account, and
                            // UploadDocument resolves both through the same helper.
                            Account account = null;

                            context.Logger.LogInformation("Displaying search form for account lookup");
                            if (form.ShowDialog(context, null, context.OwnerWindowHandle, "Search for Account", (query, refresh) => connection.GetAccounts(query.Text, false, refresh, false), false, connection.ServerAllowsToLowerMethod, null, out account) == System.Windows.Forms.DialogResult.OK)
                            {
                                field_value = account.UID.ToString();

                                return ActionResult.Ok;
                            }
                        }
                    }
                    // Job
                    else if (field_name == LineFieldNames.Job)
                    {
                        // Show Job selection dialog
                        using (var form = new JobSearch_Form())
                        {
                            Job job = null;

                            context.Logger.LogInformation("Displaying search form for job lookup");
                            if (form.ShowDialog(context, null, context.OwnerWindowHandle, "Search for Job", (query, refresh) => connection.GetJobs(query.Text, false, refresh, false), false, connection.ServerAllowsToLowerMethod, null, out job) == System.Windows.Forms.DialogResult.OK)
                            {
                                // The stored UID is resolved again in UploadDocument through
                                // UploadHelper.GetJobUidFromFieldValue.
                                field_value = job.UID.ToString();

                                return ActionResult.Ok;
                            }
                        }
                    }
                    // Tax Code
                    else if (field_name == LineFieldNames.TaxCode)
                    {
                        // Show Tax Code selection dialog
                        using (var form = new TaxCodeSearch_Form())
                        {
                            TaxCode taxcode = null;

                            context.Logger.LogInformation("Displaying search form for tax code lookup");
                            if (form.ShowDialog(context, null, context.OwnerWindowHandle, "Search for Tax Code", (query, refresh) => connection.GetTaxCodes(query.Text, false, refresh, false), false, connection.ServerAllowsToLowerMethod, null, out taxcode) == System.Windows.Forms.DialogResult.OK)
                            {
                                // UploadDocument resolves this value through
                                // UploadHelper.GetTaxCodeUidFromFieldValue and wraps it in a
                                // TaxCodeLink.
                                field_value = taxcode.UID.ToString();

                                return ActionResult.Ok;
                            }
                        }
                    }
                }

                // Done
                return ActionResult.None;
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log, while the user gets only the method
                // name and the message. Returning Error keeps the failure from being taken as a
                // cancelled browse.
                context.Logger.LogWarning(ex, ex.ToString());

                context.LogUserErrorMessage("BrowseStaticFieldValue Ex: " + ex.Message);

                return ActionResult.Error;
            }
        }

        // Builds the transaction in three steps: the header fields, then the lines, then one
        // insert call. Any exception along the way is logged and turned into Error, so nothing is
        // inserted if a conversion throws first.
        public ActionResult UploadDocument(IContext context, ISettings connection_settings, ISettings upload_settings, Sdk.Client.Actions.Upload.IFieldSet upload_field_set, string document_path, string index_file_path, PriraTor.Connectors.Sdk.Core.IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            try
            {
                // Create our API Connection
                if (_connector.GetOrCreateClient(context, connection_settings, out ApiClient connection) == false)
                {
                    // Stops before reading any fields if no client can be obtained, because the
                    // helpers below need the connection.
                    return ActionResult.Error;
                }

                // Header Fields
                context.Logger.LogInformation($"Processing header fields");
                // Properties are set only for fields that arrive with a value. Anything left
                // unmapped keeps whatever default the transaction type gives it.
                var receive_money = new ReceiveMoneyTxn();
                foreach (var builtinField in upload_field_set.BuiltinFields)
                {
                    // Dont process empty values
                    if (String.IsNullOrEmpty(builtinField.Value) == true)
                    {
                        // Skipping empty values leaves an optional field unset rather than handing
                        // an empty string to a converter or helper.
                        continue;
                    }

                    // Debug Logging
                    context.Logger.LogInformation($"Setting header field '{builtinField.Name}' = '{builtinField.Value}'");

                    // Deal with field
                    switch (builtinField.Name)
                    {
                        // Account
                        case HeaderFieldNames.Account:
                            // Unlike Category and Contact, which are parsed straight into a Guid,
                            // the account value goes through UploadHelper with the logger and
                            // connection to produce the UID.
                            receive_money.Account = new AccountLink { 
                                UID = UploadHelper.GetAccountUidFromFieldValue(context.Logger, connection, builtinField.Value)
                            };
                            break;
                        // Category
                        case HeaderFieldNames.Category:
                            receive_money.Category = new CategoryLink { 
                                UID = StringConverter.ConvertToGuid(builtinField.Value)
                            };
                            break;
                        // Contact
                        case HeaderFieldNames.Contact:
                            receive_money.Contact = new CardLink { 
                                UID = StringConverter.ConvertToGuid(builtinField.Value)
                            };
                            break;
                        // Date
                        case HeaderFieldNames.Date:
                            // The date text is parsed by StringConverter.ConvertToDate, which
                            // matches the date type this field is declared with.
                            receive_money.Date = StringConverter.ConvertToDate(builtinField.Value);
                            break;
                        // Deposit To
                        case HeaderFieldNames.DepositTo:
                            // Expects the description text offered by the list in
                            // BrowseStaticFieldValue, converted back into the enum value.
                            receive_money.DepositTo = EnumUtil.GetValue<DepositTo>(builtinField.Value);
                            break;
                        // IsTaxInclusive
                        case HeaderFieldNames.IsTaxInclusive:
                            // The text is turned into a boolean by
                            // StringConverter.ConvertToBoolean.
                            receive_money.IsTaxInclusive = StringConverter.ConvertToBoolean(builtinField.Value);
                            break;
                        // Memo
                        case HeaderFieldNames.Memo:
                            receive_money.Memo = builtinField.Value;
                            break;
                        // PaymentMethod
                        case HeaderFieldNames.PaymentMethod:
                            receive_money.PaymentMethod = builtinField.Value;
                            break;
                        // Receipt Number
                        case HeaderFieldNames.ReceiptNumber:
                            receive_money.ReceiptNumber = builtinField.Value;
                            // Names that match no case are ignored without a log entry, apart from
                            // the debug line above.
                            break;
                    }
                }

                // Line Fields
                context.Logger.LogInformation($"Processing line fields");
                // Lines are gathered here and assigned to the transaction only after every line
                // set has been read.
                var receive_money_lines = new List<ReceiveMoneyTxnLine>();
                // Natural ordering keeps numbered sets in numeric order. With an ordinal sort
                // "Line[10]" would come before "Line[2]", because '1' sorts before '2'. This order
                // becomes the line order of the transaction.
                foreach (var x in upload_field_set.FieldSets[HeaderFieldNames.Lines].FieldSets.OrderBy(field => field.Name, new NaturalComparer()))
                {
                    // Skip Ignored
                    if (x.IsIgnored)
                    {
                        // Ignored sets add no line and use up no line number.
                        context.Logger.LogInformation("Skipping '" + x.Name + "', field set is ignored");
                        continue;
                    }

                    // We only want Line field sets
                    if (x.Definition.TemplateName == "Line")
                    {
                        // Debug
                        context.Logger.LogInformation("Processing '" + x.Name + "'");

                        // Create new Line
                        var @line = new ReceiveMoneyTxnLine();
                        // The line is added before its fields are read, so a Line set whose values
                        // are all empty still adds a line with default values.
                        receive_money_lines.Add(line);

                        // The count after adding gives a 1-based number used only in log messages.
                        // For example, the third accepted set logs as Line #3 even if an ignored
                        // set came before it.
                        var line_number = receive_money_lines.Count;
                        foreach (var builtinField in x.BuiltinFields)
                        {
                            // Dont process empty values
                            if (String.IsNullOrEmpty(builtinField.Value) == true)
                            {
                                continue;
                            }

                            // Debug Logging
                            context.Logger.LogInformation($"Line #{line_number}: Setting field '{builtinField.Name}' = '{builtinField.Value}'");

                            // Deal with field
                            switch (builtinField.Name)
                            {
                                // Account
                                case LineFieldNames.Account:
                                    line.Account = new AccountLink { 
                                        UID = UploadHelper.GetAccountUidFromFieldValue(context.Logger, connection, builtinField.Value)
                                    };
                                    break;
                                // Amount
                                case LineFieldNames.Amount:
                                    // StringConverter.ConvertToCurrency turns the text into the
                                    // line amount. An input it cannot parse ends in the catch
                                    // block and returns Error.
                                    line.Amount = StringConverter.ConvertToCurrency(builtinField.Value);
                                    break;
                                // Job
                                case LineFieldNames.Job:
                                    line.Job = new JobLink { 
                                        UID = UploadHelper.GetJobUidFromFieldValue(context.Logger, connection, builtinField.Value) 
                                    };
                                    break;
                                // Memo
                                case LineFieldNames.Memo:
                                    line.Memo = builtinField.Value;
                                    break;
                                // Tax Code
                                case LineFieldNames.TaxCode:
                                    line.TaxCode = new TaxCodeLink { 
                                        UID = UploadHelper.GetTaxCodeUidFromFieldValue(context.Logger, connection, builtinField.Value) 
                                    };
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // A set that does not come from the "Line" template adds no line and only
                        // logs a warning.
                        context.Logger.LogWarning("Skipping '" + x.Name + "', field set must derive from template 'Line'");
                    }
                }
                // The list can be empty if no usable line sets were found, and the insert is still
                // attempted in that case.
                context.Logger.LogInformation($"Line Count = {receive_money_lines.Count}");
                receive_money.Lines = receive_money_lines;

                // Insert
                if (connection.InsertReceiveMoneyTransaction(receive_money, out Guid uid, out String message) == true)
                {
                    // On success the new transaction's UID is recorded under the key
                    // "TransactionUid", with the same UID string passed to all three value
                    // arguments.
                    document_references.Add(@"TransactionUid", "Transaction UID", uid.ToString(), uid.ToString(), uid.ToString(), PriraTor.Connectors.Sdk.Core.DocumentReferenceTypes.File);
                    return ActionResult.Ok;
                }

                // Return any error
                context.LogUserErrorMessage(message);

                // The message from InsertReceiveMoneyTransaction is shown to the user, and Error
                // is returned without adding any document reference.
                return ActionResult.Error;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());

                // As in BrowseStaticFieldValue, the full detail goes to the log and a short
                // message prefixed with the method name goes to the user.
                context.LogUserErrorMessage("UploadDocument Ex: " + ex.Message);

                return ActionResult.Error;
            }
        }
    }
}
