/*
 * Connects a document-upload pipeline to the accounts payable service by turning the user's mapped
 * field values into a purchase invoice and attaching the uploaded file to it.
 * GetBuiltinUploadFields declares the field layout: header fields, Attachment, Payment,
 * Distributions with nested Splits and transaction code values, Custom Fields, and Form 1099 box
 * numbers. GetCustomUploadFieldsAsync adds numbered Distribution and Split instances on request,
 * and BrowseStaticFieldValue fills picker lists for the fields flagged as browsable.
 * UploadDocumentAsyncCore reads the header fields and can first check for an existing invoice with
 * the same vendor and number. It then builds the nested parts through the FromFields helpers,
 * creates the invoice, and posts the attachment against the returned record id. Field and template
 * names are plain strings shared by the layout methods, the browse handler and the readers, so a
 * rename must be made in all of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Blackbaud.SkyApi;
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.Client.Extensions;
using PriraTor.Connectors.FinancialEdgeNxt.Shared;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Collections;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt.Client.Actions;

/// <summary>
/// Upload Action for uploading documents to Purchase Invoices.
/// </summary>
internal class PurchaseInvoiceUpload : PurchaseInvoiceUploadBase, IAsyncUploadDocument
{
    /// <summary>
    /// Key of the upload setting registered in SettingDefinitions and read back in
    /// UploadDocumentAsyncCore to decide whether to look for an existing invoice before creating a
    /// new one.
    /// </summary>
    private const string FAIL_ON_DUPLICATE = "FailOnDuplicate";

    /// <summary>
    /// Initializes a new instance of the <see cref="PurchaseInvoiceUpload"/> class.
    /// </summary>
    /// <param name="connector">Connector that provides this action.</param>
    public PurchaseInvoiceUpload(Connector connector) : base(connector) {}

    /// <inheritdoc />
    public override bool SettingDefinitions(IContext context, ISettings upload_settings)
    {
        // Adds a checkbox whose checked and unchecked values are the strings "true" and "false";
        // only its Checked state is consulted later, where it gates the duplicate lookup.
        upload_settings.AddCheckBoxSetting(
            FAIL_ON_DUPLICATE,
            "Fail on Duplicate",
            "Fail the Upload if a duplicate Invoice exists",
            "true",
            "false",
            false);

        return true;
    }

    /// <inheritdoc />
    public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings,
        IFieldSet current_field_set, string field_name, ref String field_value)
    {
        try
        {
            // The property pattern both rejects null and binds Root, so this branch runs only for
            // the top-level header set. The later branches identify child sets by name plus a
            // parent check, or by the template they were created from.
            if (current_field_set is {Root: var root} && current_field_set == root)
            {
                switch (field_name)
                {
                    case "Approval Status":
                    {
                        // The list shows the description text of each enum value, and the chosen
                        // description is what gets stored. UploadDocumentAsyncCore later maps it
                        // back with EnumUtil.GetValue, so both sides depend on the same
                        // descriptions.
                        var items = EnumUtil.GetDescriptions((CreateInvoiceApprovalStatus[])Enum.GetValues(typeof(CreateInvoiceApprovalStatus)));

                        return context.GetService<IFormTools>().ShowChooseFromListForm(
                            "Approval Status", "", items, field_value, out field_value, ownerWindowHandle: context.OwnerWindowHandle);
                    }
                    case "Tax Entity Id":
                    {
                        using var client = _connector.CreateAccountsPayableClient(context, connection_settings);
                        // The browse callback is synchronous, so the asynchronous listing call is
                        // waited on here.
                        var r = client.ListTaxEntitiesAsync().GetAwaiter().GetResult();
                        var items = r.Value.Select(tax_entity => tax_entity.Value).ToArray();
                        // The user picks a tax entity by its display value, but the choice is
                        // captured in selected_name rather than written straight into field_value.
                        var ar = context.GetService<IFormTools>().ShowChooseFromListForm(
                            "Tax Entity", "", items, field_value, out var selected_name, ownerWindowHandle: context.OwnerWindowHandle);

                        if (ar == ActionResult.Success)
                        {
                            var item = r.Value.First(tax_entity => tax_entity.Value.Equals(selected_name));
                            // On success the field receives the matching entity's numeric Id
                            // rather than its display value, formatted with the invariant culture
                            // so the upload can parse it as an integer. For example, picking an
                            // entity whose Id is 12 stores "12"; any other result leaves
                            // field_value unchanged.
                            field_value = item.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }

                        return ar;
                    }
                }
            }
            else if (current_field_set.Name == "Attachment" && current_field_set.Parent == current_field_set.Root)
            {
                // Attachment browsing is handed to the shared attachment handler with the same
                // arguments, and its result is returned as is.
                return BrowseAttachmentStaticFields(context, connection_settings, upload_settings, current_field_set, field_name, ref field_value);
            }
            else if (current_field_set.Name == "Payment" && current_field_set.Parent == current_field_set.Root)
            {
                switch (field_name)
                {
                    case "Payment Method":
                    {
                        // Same description round trip as Approval Status; PaymentDetailsFromFields
                        // maps the stored text back to the payment method enum.
                        var items = EnumUtil.GetDescriptions((CreateInvoicePaymentDetailsPaymentMethod[])Enum.GetValues(typeof(CreateInvoicePaymentDetailsPaymentMethod)));

                        return context.GetService<IFormTools>().ShowChooseFromListForm(
                            "Payment Methods", "", items, field_value, out field_value, ownerWindowHandle: context.OwnerWindowHandle);
                    }
                }
            }
            else if (current_field_set.Definition.TemplateName == "Transaction Code Value")
            {
                // One client serves both the Name and Value cases of a transaction code value set
                // and is disposed when the branch exits.
                using var client = _connector.CreateAccountsPayableClient(context, connection_settings);

                switch (field_name)
                {
                    case "Name":
                    {
                        context.Logger.LogInformation("Getting transaction codes");
                        // The name list is fetched directly from the service on each browse and
                        // sorted with a natural comparer, so for instance "Code 2" comes before
                        // "Code 10".
                        var items = client.ListTransactionCodesAsync().GetAwaiter().GetResult()
                            .Select(i => i.Name)
                            .OrderBy(name => name, new NaturalComparer())
                            .ToList();

                        return context.GetService<IFormTools>().ShowChooseFromListForm(
                            "Transaction Codes", "", items, field_value, out field_value, ownerWindowHandle: context.OwnerWindowHandle);
                    }
                    case "Value":
                    {
                        // Values can be listed only once the sibling Name field of the same set
                        // holds a transaction code name, because values are looked up per code; an
                        // empty name fails with a message to the user.
                        string transaction_code_name = current_field_set.BuiltinFields["Name"].Value;
                        if (string.IsNullOrEmpty(transaction_code_name))
                        {
                            context.Logger.LogWarning("Transaction Code Name is required to browse values.");
                            context.LogUserErrorMessage("Transaction Code Name is required to browse values.");

                            return ActionResult.Failure;
                        }

                        context.Logger.LogInformation("Getting transaction codes");
                        // The name match is case-insensitive under the current culture, the same
                        // rule TransactionCodeValueFromFields uses when resolving the code's id
                        // during upload.
                        var transaction_code = CachedLookups.GetTransactionCodes(client)
                            .FirstOrDefault(i => string.Equals(i.Name, transaction_code_name, StringComparison.CurrentCultureIgnoreCase));

                        if (transaction_code == null)
                        {
                            context.Logger.LogWarning("Could not find Transaction Code '" + transaction_code_name + "'.");
                            context.LogUserErrorMessage("Could not find Transaction Code '" + transaction_code_name + "'.");

                            return ActionResult.Failure;
                        }

                        context.Logger.LogInformation($"Getting transaction code values: {nameof(transaction_code.TransactionCodeId)}={transaction_code.TransactionCodeId}");
                        // A code whose id is null is looked up with id 0.
                        var items = CachedLookups.GetTransactionCodeValues(transaction_code.TransactionCodeId ?? default, client)
                            .Select(i => i.Value)
                            .OrderBy(value => value, new NaturalComparer())
                            .ToList();

                        return context.GetService<IFormTools>().ShowChooseFromListForm(
                            "Transaction Code Names", "", items, field_value, out field_value, ownerWindowHandle: context.OwnerWindowHandle);
                    }
                }
            }
            else if (current_field_set.Definition.TemplateName == "Custom Field")
            {
                using var client = _connector.CreateAccountsPayableClient(context, connection_settings);

                switch (field_name)
                {
                    case "Field Name":
                    {
                        context.Logger.LogInformation("Getting custom fields");
                        // Custom field definitions come from the cached lookup, both for this name
                        // list and for the value lookup below.
                        var items = CachedLookups.GetInvoiceCustomFields(client)
                            .Select(i => i.Name)
                            .OrderBy(name => name, new NaturalComparer())
                            .ToList();

                        return context.GetService<IFormTools>().ShowChooseFromListForm(
                            "Custom Fields", "", items, field_value, out field_value, ownerWindowHandle: context.OwnerWindowHandle);
                    }
                    case "Value":
                    {
                        // As with transaction codes, the value list depends on the Field Name
                        // already chosen in the same custom field set.
                        string custom_field_name = current_field_set.BuiltinFields["Field Name"].Value;
                        if (string.IsNullOrEmpty(custom_field_name))
                        {
                            context.Logger.LogWarning("Custom Field Name is required to browse values.");
                            context.LogUserErrorMessage("Custom Field Name is required to browse values.");

                            return ActionResult.Failure;
                        }

                        context.Logger.LogInformation("Getting custom fields");
                        var custom_field = CachedLookups.GetInvoiceCustomFields(client)
                            .FirstOrDefault(i => string.Equals(i.Name, custom_field_name, StringComparison.CurrentCultureIgnoreCase));

                        if (custom_field == null)
                        {
                            context.Logger.LogWarning("Could not find Custom Field '" + custom_field_name + "'.");
                            context.LogUserErrorMessage("Could not find Custom Field '" + custom_field_name + "'.");

                            return ActionResult.Failure;
                        }

                        // Only table-based custom fields carry a fixed list of values, so any
                        // other type gets an error message instead of a picker.
                        if (custom_field.Type != CustomFieldOptionsType.Tablebased)
                        {
                            context.Logger.LogWarning($"Custom Field does not support table values. {nameof(custom_field.Type)}={custom_field.Type}");
                            context.LogUserErrorMessage($"Custom Field does not support table values. {nameof(custom_field.Type)}={custom_field.Type}");

                            return ActionResult.Failure;
                        }

                        context.Logger.LogInformation("Getting custom field table values: CustomField=" + custom_field.Name);
                        // The chosen field's own table values are sorted naturally and shown as
                        // the choices.
                        var items = custom_field.TableValues.OrderBy(value => value, new NaturalComparer()).ToList();

                        return context.GetService<IFormTools>().ShowChooseFromListForm(
                            "Custom Field Values", "", items, field_value, out field_value, ownerWindowHandle: context.OwnerWindowHandle);
                    }
                }
            }

            // Any field set or field name not handled above has no picker, and this is reported as
            // Cancel rather than Failure.
            return ActionResult.Cancel;
        }
        catch (Exception ex)
        {
            // Service or lookup errors while browsing are logged and shown to the user instead of
            // propagating to the caller.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("Browse static value error - " + ex.Message);

            return ActionResult.Failure;
        }
    }

    /// <inheritdoc />
    public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
    {
        // Restricting entry to the declared names keeps mappings aligned with the readers, which
        // match fields by exact name and silently ignore any other name.
        upload_field_set.AvailableFieldTypes = ALL_FIELD_TYPES;
        upload_field_set.AllowArbitraryFieldNameEntry = false;

        upload_field_set.AddField("Amount", "", false, CURRENCY_FIELD_TYPES, CURRENCY, 0, 0, ValueRequiredTypes.All, false);
        // The defaults for Approval Status and Post Status are the descriptions of each enum's
        // default value, the same text form that the browse list and EnumUtil.GetValue use. The
        // final true flag appears on exactly the fields for which BrowseStaticFieldValue offers
        // lists.
        upload_field_set.AddField("Approval Status", EnumUtil.GetDescription(default(CreateInvoiceApprovalStatus)), false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.All, true);
        upload_field_set.AddField("Description", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.None, false);
        upload_field_set.AddField("Due Date", "", false, DATE_FIELD_TYPES, DATE, 0, 0, ValueRequiredTypes.All, false);
        upload_field_set.AddField("Invoice Date", "", false, DATE_FIELD_TYPES, DATE, 0, 0, ValueRequiredTypes.All, false);
        upload_field_set.AddField("Invoice Number", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.All, false);
        upload_field_set.AddField("Post Date", "", false, DATE_FIELD_TYPES, DATE, 0, 0, ValueRequiredTypes.All, false);
        upload_field_set.AddField("Post Status", EnumUtil.GetDescription(default(CreateInvoicePostStatus)), false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.All, false);
        upload_field_set.AddField("Tax Entity Id", "", false, INTEGER_FIELD_TYPES, INTEGER, 0, 0, ValueRequiredTypes.None, true);
        upload_field_set.AddField("Vendor Id", "", false, INTEGER_FIELD_TYPES, INTEGER, 0, 0, ValueRequiredTypes.All, false);
        upload_field_set.AddField("Use Default Box Numbers", "", false, BOOLEAN_FIELD_TYPES, BOOLEAN, 0, 0, ValueRequiredTypes.None, false);

        // The Attachment set's fields come from the shared attachment definition, matching the
        // shared browse handler used for that set.
        var attachment_field_set = upload_field_set.AddFieldSet("Attachment", ALL_FIELD_TYPES, false);
        GetAttachmentBuiltinUploadFields(context, connection_settings, upload_settings, attachment_field_set);

        // Custom Fields, Distributions and Form 1099 Box Numbers hold templates instead of fixed
        // fields. Their instances are later read through ReadAsObjectCollection by template name,
        // so these names must stay in step with the reader calls.
        var custom_fields_field_set = upload_field_set.AddFieldSet("Custom Fields", ALL_FIELD_TYPES, true);
        AddCustomFieldTemplate(custom_fields_field_set.Templates);

        // Distributions is the only top-level template set declared with ValueRequiredTypes.All.
        var distributions_field_set = upload_field_set.AddFieldSet("Distributions", ALL_FIELD_TYPES, true, ValueRequiredTypes.All);
        AddDistributionTemplate(distributions_field_set.Templates);

        // Payment has fixed fields only; when the whole set is ignored, the upload keeps the empty
        // payment details created at the start.
        var payment_field_set = upload_field_set.AddFieldSet("Payment", ALL_FIELD_TYPES, false);
        payment_field_set.AddField("Remit To", "", false, INTEGER_FIELD_TYPES, INTEGER, 0, 0, ValueRequiredTypes.All, false);
        payment_field_set.AddField("Payment Method", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.None, true);
        payment_field_set.AddField("Paid From", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.None, false);
        payment_field_set.AddField("Hold Payment", "", false, BOOLEAN_FIELD_TYPES, BOOLEAN, 0, 0, ValueRequiredTypes.None, false);
        payment_field_set.AddField("Create Separate Payment", "", false, BOOLEAN_FIELD_TYPES, BOOLEAN, 0, 0, ValueRequiredTypes.None, false);

        var form_1099_box_numbers_field_set = upload_field_set.AddFieldSet("Form 1099 Box Numbers", ALL_FIELD_TYPES, true);
        AddForm1099BoxNumberTemplate(form_1099_box_numbers_field_set.Templates);

        return ActionResult.Success;
    }

    /// <summary>
    /// Defines the "Custom Field" template used both at invoice level and inside each distribution;
    /// the returned definition is not used by the callers in this class.
    /// </summary>
    private IFieldSetDefinition AddCustomFieldTemplate(IFieldTemplates templates)
    {
        var custom_fields_field_set = templates.AddFieldSet("Custom Field", ALL_FIELD_TYPES, false);
        custom_fields_field_set.AddField("Field Name", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.None, true);
        custom_fields_field_set.AddField("Value", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.None, true);
        custom_fields_field_set.AddField("Comments", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.None, false);
        // The date field is named by the DATE constant itself, and CustomFieldFromFields matches
        // on the same constant, so the two stay linked.
        custom_fields_field_set.AddField(DATE, "", false, DATE_FIELD_TYPES, DATE, 0, 0, ValueRequiredTypes.None, false);

        return custom_fields_field_set;
    }

    /// <summary>
    /// Defines the "Distribution" template, which nests a Splits set and its own Custom Fields set;
    /// DistributionFromFields reads exactly this shape.
    /// </summary>
    private IFieldSetDefinition AddDistributionTemplate(IFieldTemplates templates)
    {
        var distribution_field_set = templates.AddFieldSet("Distribution", ALL_FIELD_TYPES, false);
        distribution_field_set.AddField("Account Number", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.None, false);
        distribution_field_set.AddField("Amount", "", false, CURRENCY_FIELD_TYPES, CURRENCY, 0, 0, ValueRequiredTypes.None, false);
        distribution_field_set.AddField("Description", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.None, false);
        distribution_field_set.AddField("Type Code", EnumUtil.GetDescription(default(DistributionTypeCode)), false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.None, false);

        // Splits inside a distribution requires values, like Distributions at the top level.
        var splits_field_set = distribution_field_set.AddFieldSet("Splits", ALL_FIELD_TYPES, true, ValueRequiredTypes.All);
        AddDistributionSplitTemplate(splits_field_set.Templates);

        var custom_fields_field_set = distribution_field_set.AddFieldSet("Custom Fields", ALL_FIELD_TYPES, true);
        AddCustomFieldTemplate(custom_fields_field_set.Templates);

        return distribution_field_set;
    }

    /// <summary>
    /// Defines the "Split" template read by DistributionSplitFromFields; each split can carry its
    /// own transaction code value instances.
    /// </summary>
    private IFieldSetDefinition AddDistributionSplitTemplate(IFieldTemplates templates)
    {
        var split_field_set = templates.AddFieldSet("Split", ALL_FIELD_TYPES, false);
        split_field_set.AddField("Account Class", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.None, false);
        split_field_set.AddField("Amount", "", false, CURRENCY_FIELD_TYPES, CURRENCY, 0, 0, ValueRequiredTypes.None, false);
        split_field_set.AddField("Percent", "", false, DECIMAL_FIELD_TYPES, DECIMAL, 0, 0, ValueRequiredTypes.None, false);
        split_field_set.AddField("Project Id", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.None, false);

        var transaction_code_values_field_set = split_field_set.AddFieldSet("Transaction Code Values", ALL_FIELD_TYPES, true);
        AddTransactionCodeValueTemplate(transaction_code_values_field_set.Templates);

        return split_field_set;
    }

    /// <summary>
    /// These two fields are the ones whose picker lists BrowseStaticFieldValue builds when the
    /// current set was created from the "Transaction Code Value" template.
    /// </summary>
    private IFieldSetDefinition AddTransactionCodeValueTemplate(IFieldTemplates templates)
    {
        var transaction_code_value_fields = templates.AddFieldSet("Transaction Code Value", ALL_FIELD_TYPES, false);
        transaction_code_value_fields.AddField("Name", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.None, true);
        transaction_code_value_fields.AddField("Value", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.None, true);

        return transaction_code_value_fields;
    }

    private IFieldSetDefinition AddForm1099BoxNumberTemplate(IFieldTemplates templates)
    {
        // The template has the same name as the set that holds it, and the upload reads instances
        // using that same name.
        var form_1099_box_number_fields = templates.AddFieldSet("Form 1099 Box Numbers", ALL_FIELD_TYPES, false);
        form_1099_box_number_fields.AddField("Number", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.None, false);
        form_1099_box_number_fields.AddField("State", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.None, false);
        form_1099_box_number_fields.AddField("Amount", "", false, DECIMAL_FIELD_TYPES, DECIMAL, 0, 0, ValueRequiredTypes.None, false);

        return form_1099_box_number_fields;
    }

    /// <inheritdoc />
    public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings,
        IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
    {
        try
        {
            // A request on the top-level Distributions set adds one more instance of the
            // "Distribution" template. Count is the number of instances already present, so with
            // two existing the new one is named "Distribution[3]".
            if (current_field_set.Name == "Distributions" && current_field_set.Parent == current_field_set.Root)
            {
                var distribution_field_set_definition = custom_fields.Templates.FieldSets["Distribution"];
                var distribution = $"Distribution[{current_field_set.Count + 1}]";
                custom_fields.AddFieldSet(distribution, distribution_field_set_definition);

                return Task.FromResult(ActionResult.Success);
            }
            else if (current_field_set.Name == "Splits" && current_field_set.Parent.Definition.TemplateName == "Distribution")
            {
                var split_fields_field_set_definition = custom_fields.Templates.FieldSets["Split"];
                var split = $"Split[{current_field_set.Count + 1}]";
                custom_fields.AddFieldSet(split, split_fields_field_set_definition);

                return Task.FromResult(ActionResult.Success);
            }

            // No other set supports adding instances through this method.
            return Task.FromResult(ActionResult.Cancel);
        }
        catch (Exception ex)
        {
            // Failures while adding instances are logged and reported to the user as a Failure
            // result rather than a faulted task.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("GetCustomUploadFieldsAsync Ex: " + ex.Message);

            return Task.FromResult(ActionResult.Failure);
        }
    }

    /// <inheritdoc />
    public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings,
        ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path,
        IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
    {
        try
        {
            // All the upload work happens in UploadDocumentAsyncCore; this wrapper only maps the
            // exceptions it throws to action results.
            return await UploadDocumentAsyncCore(context, connection_settings, upload_settings, upload_field_set, document_path, index_file_path, document_references, document_info)
                .ConfigureAwait(false);
        }
        catch (HttpClientException e) when (e.StatusCode == 401) // Unauthorized
        {
            // An authentication failure returns Reconnect, a result distinct from Failure.
            context.Logger.LogWarning(e, e.ToString());
            context.LogUserErrorMessage("UploadDocumentAsync Ex: " + e.Message);

            return ActionResult.Reconnect;
        }
        catch (HttpClientException<DomainErrorMessage> e) when (e.StatusCode == 400) // Bad Request
        {
            // Service validation errors are flattened into one message. For example, Error
            // "Invalid invoice" with details "a" and "b" yields "Error: Invalid invoice\nDetails:
            // a\nb"; an empty Details list gives only the Error line.
            var details = string.Join("\n", e.Result?.Details);
            var message = string.IsNullOrEmpty(details) ? "Error: " + e.Result?.Error : "Error: " + e.Result?.Error + "\nDetails: " + details;

            context.Logger.LogWarning(e, message);
            context.LogUserErrorMessage("UploadDocumentAsync " + message);

            return ActionResult.Failure;
        }
        catch (Exception e)
        {
            // Any other exception fails the upload and shows its message to the user, including an
            // unknown transaction code name thrown from the field readers.
            context.Logger.LogWarning(e, e.ToString());
            context.LogUserErrorMessage("UploadDocumentAsync Ex: " + e.Message);

            return ActionResult.Failure;
        }
    }

    /// <summary>
    /// Builds and sends the invoice in a fixed order: header fields, optional duplicate check,
    /// payment, distributions, custom fields, 1099 box numbers, creation, then the attachment and
    /// the record reference. The attachment and the reference both need the record id returned by
    /// creation, so they must come last.
    /// </summary>
    private async Task<ActionResult> UploadDocumentAsyncCore(IContext context, ISettings connection_settings,
        ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, 
        IDocumentReferenceCollection document_references, IDocumentInfo document_info)
    {
        using var client = _connector.CreateAccountsPayableClient(context, connection_settings);

        context.Logger.LogInformation("Processing header fields");
        var invoice = new CreateInvoice();
        // PaymentDetails starts as an empty object so the invoice carries one even when the
        // Payment set is ignored.
        invoice.PaymentDetails = new CreateInvoicePaymentDetails();
        var use_default_box_numbers = false;

        foreach (var field in upload_field_set.Fields)
        {
            context.Logger.LogInformation(field.Name + " = '" + field.Value + "'");

            // Only the text after the last colon of a name is matched. For example,
            // "Header:Amount" becomes "Amount", while a name without a colon makes LastIndexOf
            // return -1 and so keeps the whole name. Names that match no case are skipped.
            switch (field.Name.Substring(field.Name.LastIndexOf(":") + 1))
            {
                case "Amount":
                    // The converted currency value is cast to double for the invoice's Amount
                    // property.
                    invoice.Amount = (double)StringConverter.ConvertToCurrency(field.Value);
                    break;
                case "Approval Status":
                    invoice.ApprovalStatus = EnumUtil.GetValue<CreateInvoiceApprovalStatus>(field.Value);
                    break;
                case "Description":
                    invoice.Description = field.Value;
                    break;
                case "Due Date":
                    invoice.DueDate = StringConverter.ConvertToDate(field.Value);
                    break;
                case "Invoice Date":
                    invoice.InvoiceDate = StringConverter.ConvertToDate(field.Value);
                    break;
                case "Invoice Number":
                    invoice.InvoiceNumber = field.Value;
                    break;
                case "Post Date":
                    invoice.PostDate = StringConverter.ConvertToDate(field.Value);
                    break;
                case "Post Status":
                    invoice.PostStatus = EnumUtil.GetValue<CreateInvoicePostStatus>(field.Value);
                    break;
                case "Tax Entity Id":
                    // An empty Tax Entity Id leaves TaxEntityId unset instead of being converted;
                    // the other header fields are converted even when empty.
                    if (string.IsNullOrEmpty(field.Value)) break;
                    invoice.TaxEntityId = StringConverter.ConvertToInteger(field.Value);
                    break;
                case "Vendor Id":
                    invoice.VendorId = UploadHelper.ExtractAndParseVendorId(field.Value);
                    break;
                case "Use Default Box Numbers":
                    // The flag is held aside and applied after all header fields are read, because
                    // the default box numbers also need the vendor id and the invoice amount.
                    use_default_box_numbers = StringConverter.ConvertToBoolean(field.Value);
                    break;
            }
        }

        // The duplicate check runs before anything is created, so finding a duplicate aborts the
        // upload without writing to the service.
        if(upload_settings[FAIL_ON_DUPLICATE].Checked)
        {
            // Invoices are listed by vendor name, so the vendor record is fetched first to turn
            // the id into a name.
            var vendor = await client.GetVendorAsync(invoice.VendorId).ConfigureAwait(false);
            // GetAll pages through results 200 at a time by passing offset and limit to the
            // callback. The callback blocks on each page and returns the total count along with
            // that page's items.
            var invoices = CollectionUtil.GetAll<InvoiceSummary>((offset, limit) =>
            {
                var r = client.ListInvoicesAsync(offset: offset, limit: limit, vendorName: vendor.VendorName, invoiceNumber: invoice.InvoiceNumber).GetAwaiter().GetResult();
                return new PageResult<InvoiceSummary>(r.Count, r.Value);
            }, 200);
            // The listing is filtered by vendor name, so each result is re-checked against the
            // exact vendor id and invoice number. Comparing to true treats a null collection as no
            // duplicate.
            var dup = invoices?.Any(x => x.VendorId == invoice.VendorId && x.InvoiceNumber == invoice.InvoiceNumber) == true;

            if (dup)
            {
                context.Logger.LogInformation($"Aborting Upload as duplicate Invoice was found (VendorId: {invoice.VendorId}, InvoiceNumber: {invoice.InvoiceNumber})");
                context.LogUserErrorMessage($"Aborting Upload as duplicate Invoice was found (VendorId: {invoice.VendorId}, InvoiceNumber: {invoice.InvoiceNumber})");

                return ActionResult.Failure;
            }
        }

        // Payment details are built only from the Payment set's built-in fields.
        if (!upload_field_set.FieldSets["Payment"].IsIgnored)
        {
            invoice.PaymentDetails = PaymentDetailsFromFields(context, upload_field_set.FieldSets["Payment"]);
        }

        context.Logger.LogInformation("Processing distribution fields");
        // Each instance of the "Distribution" template is passed to DistributionFromFields, which
        // reads its splits and transaction code values using this same client.
        invoice.Distributions = upload_field_set.FieldSets["Distributions"].ReadAsObjectCollection(
            context.Logger, "Distribution", (log, source) => DistributionFromFields(log, client, source));

        context.Logger.LogInformation("Processing custom fields");
        invoice.CustomFields = upload_field_set.FieldSets["Custom Fields"].ReadAsObjectCollection(
            context.Logger, "Custom Field", (log, source) => CustomFieldFromFields(log, source));

        context.Logger.LogInformation("Processing form 1099 box number fields");
        // The list is created up front so both sources can be appended, with vendor defaults first
        // and then the entries the user mapped.
        invoice.Form1099BoxNumbers = new List<InvoiceBoxNumber>();

        if (use_default_box_numbers)
        {
            // Relies on the vendor id and invoice amount read in the header loop, so that loop
            // must run before this step.
            var default_form_1099_box_numbers = await GetVendorDefaultBoxNumbersAndDistributeInvoiceAmount(context.Logger, client, invoice.VendorId, invoice.Amount).ConfigureAwait(false);
            if (default_form_1099_box_numbers != null && default_form_1099_box_numbers.Any())
            {
                invoice.Form1099BoxNumbers.AddRange(default_form_1099_box_numbers);
            }
        }

        // User-mapped 1099 entries are read from the instances of the template named "Form 1099
        // Box Numbers".
        var additional_form_1099_box_numbers = upload_field_set.FieldSets["Form 1099 Box Numbers"]
                    .ReadAsObjectCollection(context.Logger, "Form 1099 Box Numbers", (log, source) => Form1099BoxNumberFromFields(log, source));

        if (additional_form_1099_box_numbers != null && additional_form_1099_box_numbers.Any())
        {
            invoice.Form1099BoxNumbers.AddRange(additional_form_1099_box_numbers);
        }

        context.Logger.LogInformation("Creating invoice");
        // Creation happens before the attachment post; an exception in the later steps is still
        // reported as Failure by the wrapper, even though the invoice now exists.
        var created = await client.CreateInvoiceAsync(invoice).ConfigureAwait(false);

        // The attachment is optional: an ignored Attachment set skips the post and leaves the
        // created invoice without the file.
        var attachment_field_set = upload_field_set.FieldSets["Attachment"];
        if (attachment_field_set.IsIgnored)
        {
            context.Logger.LogInformation("Skipping '" + attachment_field_set.Name + "', field set is ignored");
        }
        else
        {
            var file_info = new FileInfo(document_path);
            // The attachment's content type is looked up from the document file's extension.
            var content_type = MimeTypeMapper.Instance.QueryMimeType(file_info.Extension);
            await PostAttachmentAsync(context.Logger, client, attachment_field_set, file_info, content_type, created.RecordId.Value).ConfigureAwait(false);
        }

        // The new record id is stored as the RECORDID reference and written into all three value
        // positions.
        document_references.Add("RECORDID", "Record ID", created.RecordId.ToString(), created.RecordId.ToString(), created.RecordId.ToString(), DocumentReferenceTypes.DatabaseField);

        return ActionResult.Success;
    }

    /// <summary>
    /// Reads one Distribution instance, matching its own fields by the text after the last colon
    /// like the invoice header. Its splits and custom fields are then read from the instance's own
    /// child sets.
    /// </summary>
    private static CreateDistribution DistributionFromFields(ILogger logger, AccountsPayableClient client, IFieldSet distribution_fields)
    {
        var distribution = new CreateDistribution();

        foreach (var field in distribution_fields.Fields)
        {
            logger.LogInformation(field.Name + " = '" + field.Value + "'");
            switch (field.Name.Substring(field.Name.LastIndexOf(":") + 1))
            {
                case "Account Number":
                    // The account number passes through UploadHelper.ExtractAccountNumber rather
                    // than being taken verbatim from the field.
                    distribution.AccountNumber = UploadHelper.ExtractAccountNumber(field.Value);
                    break;
                case "Amount":
                    distribution.Amount = (double)StringConverter.ConvertToCurrency(field.Value);
                    break;
                case "Description":
                    distribution.Description = field.Value;
                    break;
                case "Type Code":
                    distribution.TypeCode = EnumUtil.GetValue<CreateDistributionTypeCode>(field.Value);
                    break;
            }
        }

        logger.LogInformation("Processing distribution splits");
        distribution.DistributionSplits = distribution_fields.FieldSets["Splits"].ReadAsObjectCollection(
            logger, "Split", (log, source) => DistributionSplitFromFields(log, client, source));

        logger.LogInformation("Processing custom fields");
        distribution.CustomFields = distribution_fields.FieldSets["Custom Fields"].ReadAsObjectCollection(
            logger, "Custom Field", (log, source) => CustomFieldFromFields(log, source));

        return distribution;
    }

    /// <summary>
    /// Reads one Split instance, including its transaction code values; the client is passed down
    /// only so those values can resolve their ids.
    /// </summary>
    private static DistributionSplit DistributionSplitFromFields(ILogger logger, AccountsPayableClient client, IFieldSet split_fields)
    {
        var split = new DistributionSplit();

        foreach (var field in split_fields.Fields)
        {
            logger.LogInformation(field.Name + " = '" + field.Value + "'");
            switch (field.Name.Substring(field.Name.LastIndexOf(":") + 1))
            {
                case "Account Class":
                    split.AccountClass = field.Value;
                    break;
                case "Amount":
                    split.Amount = (double)StringConverter.ConvertToCurrency(field.Value);
                    break;
                case "Percent":
                    // Percent is converted as a plain decimal, whereas Amount goes through
                    // currency conversion.
                    split.Percent = (double)StringConverter.ConvertToDecimal(field.Value);
                    break;
                case "Project Id":
                    split.UiProjectId =  UploadHelper.ExtractProjectNumber(field.Value);
                    break;
            }
        }

        logger.LogInformation("Processing transaction code values");
        split.TransactionCodeValues = split_fields.FieldSets["Transaction Code Values"].ReadAsObjectCollection(
            logger, "Transaction Code Value", (log, source) => TransactionCodeValueFromFields(log, client, source));

        return split;
    }

    /// <summary>
    /// Builds a transaction code value from its Name and Value fields, then resolves the code's
    /// numeric id by looking up that name.
    /// </summary>
    private static TransactionCodeValue TransactionCodeValueFromFields(ILogger logger, AccountsPayableClient client, IFieldSet source)
    {
        var result = new TransactionCodeValue();

        foreach (var field in source.Fields)
        {
            logger.LogInformation(field.Name + " = '" + field.Value + "'");
            switch (field.Name.Substring(field.Name.LastIndexOf(":") + 1))
            {
                case "Name":
                    result.Name = field.Value;
                    break;
                case "Value":
                    result.Value = field.Value;
                    break;
            }
        }

        // The case-insensitive lookup runs against the cached transaction code list. An unknown
        // name throws, which aborts the whole upload through the wrapper's general catch.
        var transaction_code = CachedLookups.GetTransactionCodes(client)
            .FirstOrDefault(i => string.Equals(i.Name, result.Name, StringComparison.CurrentCultureIgnoreCase));

        if (transaction_code == null)
            throw new Exception("Could not find transaction code '" + result.Name + "'");

        // A matching code whose id is null gets id 0.
        result.Id = transaction_code.TransactionCodeId ?? default;

        return result;
    }

    /// <summary>
    /// Unlike the header readers, this reader and the payment and 1099 readers match the full field
    /// name without removing a colon prefix. They also skip empty values, so unset properties keep
    /// their defaults.
    /// </summary>
    private static CreateCustomField CustomFieldFromFields(ILogger logger, IFieldSet source)
    {
        var result = new CreateCustomField();

        foreach (var field in source.Fields)
        {
            if (string.IsNullOrEmpty(field.Value)) continue;
            logger.LogInformation(field.Name + " = '" + field.Value + "'");
            switch (field.Name)
            {
                case "Comments":
                    result.Comments = field.Value;
                    break;
                case DATE:
                    result.Date = StringConverter.ConvertToDate(field.Value);
                    break;
                case "Field Name":
                    result.FieldName = field.Value;
                    break;
                case "Value":
                    result.Value = field.Value;
                    break;
            }
        }

        return result;
    }

    /// <summary>
    /// Reads only the Payment set's built-in fields and skips those that are empty.
    /// </summary>
    private static CreateInvoicePaymentDetails PaymentDetailsFromFields(IContext context, IFieldSet payment_fields)
    {
        var payment_details = new CreateInvoicePaymentDetails();

        foreach (var field in payment_fields.BuiltinFields)
        {
            if (string.IsNullOrEmpty(field.Value)) continue;
            context.Logger.LogInformation(field.Name + " = '" + field.Value + "'");
            switch (field.Name)
            {
                case "Remit To":
                    // Remit To holds an address id, converted to an integer and wrapped in a
                    // RemitToAddressId object.
                    payment_details.RemitTo = new RemitToAddressId
                    {
                        AddressId = StringConverter.ConvertToInteger(field.Value)
                    };
                    break;
                case "Payment Method":
                    // The stored description is mapped back to the payment method enum, the
                    // reverse of the browse list.
                    payment_details.PaymentMethod = EnumUtil.GetValue<CreateInvoicePaymentDetailsPaymentMethod>(field.Value);
                    break;
                case "Paid From":
                    payment_details.PaidFrom = field.Value;
                    break;
                case "Hold Payment":
                    payment_details.HoldPayment = StringConverter.ConvertToBoolean(field.Value);
                    break;
                case "Create Separate Payment":
                    payment_details.CreateSeparatePayment = StringConverter.ConvertToBoolean(field.Value);
                    break;
            }
        }

        return payment_details;
    }

    /// <summary>
    /// Reads one user-mapped Form 1099 box number; these entries are appended after any vendor
    /// defaults.
    /// </summary>
    private static InvoiceBoxNumber Form1099BoxNumberFromFields(ILogger logger, IFieldSet source)
    {
        var result = new InvoiceBoxNumber();

        foreach (var field in source.Fields)
        {
            if (string.IsNullOrEmpty(field.Value)) continue;
            logger.LogInformation(field.Name + " = '" + field.Value + "'");
            switch (field.Name)
            {
                case "Amount":
                    // Amount is converted as a decimal rather than as currency, then cast to
                    // double.
                    result.Amount = (double)StringConverter.ConvertToDecimal(field.Value);
                    break;
                case "Number":
                    result.Number = field.Value;
                    break;
                case "State":
                    result.State = field.Value;
                    break;
            }
        }

        return result;
    }
}
