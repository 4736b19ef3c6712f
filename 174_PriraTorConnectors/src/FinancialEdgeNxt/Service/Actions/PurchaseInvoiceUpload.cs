/*
 * Builds a Blackbaud Accounts Payable invoice from a document's indexing fields, optionally
 * refuses to create it when an invoice with the same vendor and number already exists, then
 * creates it, attaches the document and records the new record id as a document reference.
 * SettingDefinitions registers the duplicate checkbox, and GetBuiltinUploadFieldsAsync declares
 * the field schema with nested templates. GetCustomUploadFieldsAsync grows the repeating
 * Distribution and Split field sets one item at a time. UploadDocumentAsync reads the header
 * fields, then hands each nested field set to a builder method per level (distribution, split,
 * transaction code value, custom field, payment, box number). It maps HTTP failures to result
 * status codes instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Blackbaud.SkyApi;
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.Service.Extensions;
using PriraTor.Connectors.FinancialEdgeNxt.Shared;
using PriraTor.Connectors.FinancialEdgeNxt.Shared.Actions;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt.Service.Actions
{
  /// <summary>
  /// The field and field set names declared in GetBuiltinUploadFieldsAsync are matched as literal
  /// strings by the switch cases and FieldSets lookups in the upload path, so a rename must be made
  /// in both places.
  /// </summary>
  internal class PurchaseInvoiceUpload : PurchaseInvoiceUploadSharedBase, IUpload
  {
    /// <summary>
    /// Setting key shared by SettingDefinitions, which registers the checkbox, and
    /// UploadDocumentAsync, which reads it back through the upload settings indexer.
    /// </summary>
    private const string FAIL_ON_DUPLICATE = "FailOnDuplicate";
    /// <summary>
    /// Used to create an Accounts Payable client in UploadDocumentAsync and a second, separate
    /// client in PostAttachmentAsync.
    /// </summary>
    private readonly Connector _connector;

    public PurchaseInvoiceUpload(Connector connector)
    {
      _connector = connector;
    }

    /// <summary>
    /// Registers the single checkbox that turns on the duplicate check, with "true" and "false" as
    /// its two values, and always reports success.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings upload_settings)
    {
      upload_settings.AddCheckBoxSetting(
        FAIL_ON_DUPLICATE,
        "Fail on Duplicate",
        "Fail the Upload if a duplicate Invoice exists",
        "true", "false",
        false);

      return true;
    }

    /// <summary>
    /// Declares the upload schema synchronously and returns an already completed task. The field
    /// sets given true as their third argument are also the ones given item templates (Custom
    /// Fields, Distributions, Form 1099 Box Numbers), and their items are later filled in through
    /// those templates.
    /// </summary>
    public Task<ActionResult> GetBuiltinUploadFieldsAsync(
      IContext context,
      ISettings connection_settings,
      ClientAuthorisation client_authorisation,
      ISettings upload_settings,
      IFieldSetDefinition upload_field_set,
      CancellationToken cancellation_token)
    {
      upload_field_set.AvailableFieldTypes = ALL_FIELD_TYPES;
      upload_field_set.AllowArbitraryFieldNameEntry = false;

      upload_field_set.AddField("Amount", "", false, CURRENCY_FIELD_TYPES, CURRENCY, 0, 0, ValueRequiredTypes.Required);
      // The default is the enum's description text, which UploadDocumentAsync turns back into the
      // enum with EnumUtil.GetValue, so any default written here must map back to an enum value.
      upload_field_set.AddField("Approval Status", EnumUtil.GetDescription(CreateInvoiceApprovalStatus.Unapproved), false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.Required);
      upload_field_set.AddField("Description", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired);
      upload_field_set.AddField("Due Date", "", false, DATE_FIELD_TYPES, DATE, 0, 0, ValueRequiredTypes.Required);
      upload_field_set.AddField("Invoice Date", "", false, DATE_FIELD_TYPES, DATE, 0, 0, ValueRequiredTypes.Required);
      upload_field_set.AddField("Invoice Number", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.Required);
      upload_field_set.AddField("Post Date", "", false, DATE_FIELD_TYPES, DATE, 0, 0, ValueRequiredTypes.Required);
      // Same description-to-enum round trip as Approval Status, here for the post status.
      upload_field_set.AddField("Post Status", EnumUtil.GetDescription(CreateInvoicePostStatus.Unposted), false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.Required);
      upload_field_set.AddField("Vendor Id", "", false, INTEGER_FIELD_TYPES, INTEGER, 0, 0, ValueRequiredTypes.Required);
      // When this converts to true, the vendor's default box numbers are placed in the request
      // ahead of any explicitly mapped box numbers.
      upload_field_set.AddField("Use Default Box Numbers", "", false, BOOLEAN_FIELD_TYPES, BOOLEAN, 0, 0, ValueRequiredTypes.NotRequired);

      // Attachment Fields
      var attachment = upload_field_set.AddFieldSet("Attachment", ALL_FIELD_TYPES, false, ValueRequiredTypes.NotRequired);
      attachment.AddField("Name", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired);
      attachment.AddField("Type", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired);
      attachment.AddField("Link URL", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired);
      attachment.AddField("Media Type", "", false, INTEGER_FIELD_TYPES, INTEGER, 0, 0, ValueRequiredTypes.NotRequired);

      // Custom Fields
      var custom_field_fieldset = upload_field_set.AddFieldSet("Custom Fields", ALL_FIELD_TYPES, true, ValueRequiredTypes.NotRequired);
      // The same custom field template is reused inside every distribution by
      // AddDistributionTemplate.
      AddCustomFieldTemplate(custom_field_fieldset.Templates);

      // Distributions
      var distribution_fieldset = upload_field_set.AddFieldSet("Distributions", ALL_FIELD_TYPES, true, ValueRequiredTypes.Required);
      AddDistributionTemplate(distribution_fieldset.Templates);

      // Payment
      var payment = upload_field_set.AddFieldSet("Payment", ALL_FIELD_TYPES, false, ValueRequiredTypes.NotRequired);
      // Remit To is required only within Payment, which is itself optional and skipped at upload
      // when ignored.
      payment.AddField("Remit To", "", false, INTEGER_FIELD_TYPES, INTEGER, 0, 0, ValueRequiredTypes.Required);
      payment.AddField("Payment Method", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired);
      payment.AddField("Paid From", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired);
      payment.AddField("Hold Payment", "", false, BOOLEAN_FIELD_TYPES, BOOLEAN, 0, 0, ValueRequiredTypes.NotRequired);
      payment.AddField("Create Separate Payment", "", false, BOOLEAN_FIELD_TYPES, BOOLEAN, 0, 0, ValueRequiredTypes.NotRequired);

      // Form 1099 Box Numbers
      var box_number_fieldset = upload_field_set.AddFieldSet("Form 1099 Box Numbers", ALL_FIELD_TYPES, true, ValueRequiredTypes.NotRequired);
      AddForm1099BoxNumberTemplate(box_number_fieldset.Templates);

      var result = new ActionResult();
      return Task.FromResult(result);
    }

    /// <summary>
    /// Adds the Custom Field item template. The date field is named with the DATE constant because
    /// CustomFieldFromFields matches it with case DATE rather than a literal. The returned
    /// definition is not used by the callers here.
    /// </summary>
    private IFieldSetDefinition AddCustomFieldTemplate(IFieldTemplates templates)
    {
      var custom_field = templates.AddFieldSet("Custom Field", ALL_FIELD_TYPES, false, ValueRequiredTypes.NotRequired);
      custom_field.AddField("Field Name", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired);
      custom_field.AddField("Value", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired);
      custom_field.AddField("Comments", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired);
      custom_field.AddField(DATE, "", false, DATE_FIELD_TYPES, DATE, 0, 0, ValueRequiredTypes.NotRequired);
      return custom_field;
    }

    /// <summary>
    /// Adds the Distribution item template. It nests a repeating Splits set, which in turn nests
    /// transaction code values, giving three levels that mirror the builder chain
    /// DistributionFromFields, DistributionSplitFromFields and TransactionCodeValueFromFields.
    /// </summary>
    private IFieldSetDefinition AddDistributionTemplate(IFieldTemplates templates)
    {
      var distribution = templates.AddFieldSet("Distribution", ALL_FIELD_TYPES, false, ValueRequiredTypes.NotRequired);
      distribution.AddField("Account Number", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired);
      distribution.AddField("Amount", "", false, CURRENCY_FIELD_TYPES, CURRENCY, 0, 0, ValueRequiredTypes.NotRequired);
      distribution.AddField("Description", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired);
      // The default is the description text of the Distribution type code, which
      // DistributionFromFields converts with EnumUtil.GetValue<CreateDistributionTypeCode>.
      distribution.AddField("Type Code", EnumUtil.GetDescription(DistributionTypeCode.Distribution), false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired);
      // Splits is required inside every distribution, and its items are added as Split[n] by
      // GetCustomUploadFieldsAsync.
      var splits = distribution.AddFieldSet("Splits", ALL_FIELD_TYPES, true, ValueRequiredTypes.Required);
      AddDistributionSplitTemplate(splits.Templates);
      var custom_fields = distribution.AddFieldSet("Custom Fields", ALL_FIELD_TYPES, true, ValueRequiredTypes.NotRequired);
      AddCustomFieldTemplate(custom_fields.Templates);
      return distribution;
    }

    /// <summary>
    /// Adds the Split item template. Amount is a currency field, while Percent is a decimal field
    /// converted with ConvertToDecimal.
    /// </summary>
    private IFieldSetDefinition AddDistributionSplitTemplate(IFieldTemplates templates)
    {
      var split = templates.AddFieldSet("Split", ALL_FIELD_TYPES, false, ValueRequiredTypes.NotRequired);
      split.AddField("Account Class", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired);
      split.AddField("Amount", "", false, CURRENCY_FIELD_TYPES, CURRENCY, 0, 0, ValueRequiredTypes.NotRequired);
      split.AddField("Percent", "", false, DECIMAL_FIELD_TYPES, DECIMAL, 0, 0, ValueRequiredTypes.NotRequired);
      split.AddField("Project Id", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired);
      var transaction_code_values = split.AddFieldSet("Transaction Code Values", ALL_FIELD_TYPES, true, ValueRequiredTypes.NotRequired);
      AddTransactionCodeValueTemplate(transaction_code_values.Templates);
      return split;
    }

    /// <summary>
    /// Adds the Transaction Code Value item template. Its Name is resolved to an id against the
    /// transaction code list at upload time.
    /// </summary>
    private IFieldSetDefinition AddTransactionCodeValueTemplate(IFieldTemplates templates)
    {
      var transaction_code_value = templates.AddFieldSet("Transaction Code Value", ALL_FIELD_TYPES, false, ValueRequiredTypes.NotRequired);
      transaction_code_value.AddField("Name", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired);
      transaction_code_value.AddField("Value", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired);
      return transaction_code_value;
    }

    /// <summary>
    /// Adds the box number item template. Amount here is a decimal field, not currency, and is
    /// converted with ConvertToDecimal in Form1099BoxNumberFromFields.
    /// </summary>
    private IFieldSetDefinition AddForm1099BoxNumberTemplate(IFieldTemplates templates)
    {
      var box_number = templates.AddFieldSet("Form 1099 Box Numbers", ALL_FIELD_TYPES, false, ValueRequiredTypes.NotRequired);
      box_number.AddField("Number", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired);
      box_number.AddField("State", "", false, STRING_FIELD_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired);
      box_number.AddField("Amount", "", false, DECIMAL_FIELD_TYPES, DECIMAL, 0, 0, ValueRequiredTypes.NotRequired);
      return box_number;
    }

    /// <summary>
    /// Called for the field set being edited and appends one more item named from the current
    /// count, so a new slot is always available. For example, a Distributions set holding 2 items
    /// gets Distribution[3]. Any other field set is left unchanged and gets a success result.
    /// </summary>
    public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context,
                                              ISettings connection_settings,
                                              ClientAuthorisation client_authorisation,
                                              ISettings upload_settings,
                                              IFieldSet current_field_set,
                                              ICustomFields custom_fields,
                                              CancellationToken cancellation_token)
    {
      // Ensure enough fieldsets are available for one more item
      try
      {
        // Only the top-level Distributions set, whose parent is the root, gets a new distribution.
        // A set with the same name deeper in the tree does not match.
        if (current_field_set.Name == "Distributions" && current_field_set.Parent == current_field_set.Root)
        {
          // Add 1 Distribution
          var template = custom_fields.Templates.FieldSets["Distribution"];
          var distribution_name = $"Distribution[{current_field_set.Count + 1}]";
          custom_fields.AddFieldSet(distribution_name, template, ValueRequiredTypes.NotRequired);
        }
        else if (current_field_set.Name == "Splits" && current_field_set.Parent.Definition.TemplateName == "Distribution")
        {
          var template = custom_fields.Templates.FieldSets["Split"];
          var split_name = $"Split[{current_field_set.Count + 1}]";
          custom_fields.AddFieldSet(split_name, template, ValueRequiredTypes.NotRequired);
        }
      }
      catch (Exception ex)
      {
        // Any exception, such as one raised by the template lookup, is logged and turned into a
        // Failed result instead of being propagated.
        context.Logger.LogWarning(ex, $"{ex}");
        var result2 = new ActionResult(StatusCodes.Failed, $"GetCustomUploadFieldsAsync Ex: {ex.Message}");
        return result2;
      }

      var result = new ActionResult();
      return await Task.FromResult(result);
    }

    public async Task<ActionResult> UploadDocumentAsync(IContext context,
                                                        ISettings connection_settings,
                                                        ClientAuthorisation client_authorisation,
                                                        ISettings upload_settings,
                                                        IFieldSet upload_field_set,
                                                        string document_path,
                                                        string index_file_path,
                                                        Sdk.Core.IDocumentReferenceCollection document_references,
                                                        CancellationToken cancellation_token)
    {
      try
      {
        // This client is disposed at the end of the using block. The attachment step creates its
        // own client through the same connector.
        using (var client = _connector.CreateAccountsPayableClient(context, connection_settings, client_authorisation))
        {
          // Transfer Indexing Properties into appropriate API Property
          context.Logger.LogInformation("Processing header fields");
          // PaymentDetails starts as an empty object, so the request still carries payment details
          // when the Payment field set is ignored.
          var request = new CreateInvoice
          {
            PaymentDetails = new CreateInvoicePaymentDetails()
          };

          var use_default_box_numbers = false;


          // Header fields are read first because the duplicate check needs VendorId and
          // InvoiceNumber, and the default box number split needs Amount.
          foreach (var target_field in upload_field_set.Fields)
          {
            context.Logger.LogInformation($"{target_field.Name} = '{target_field.Value}'");
            // Matches on the part of the name after the last colon, so "Header:Invoice Number"
            // gives "Invoice Number". With no colon, LastIndexOf returns -1 and the whole name is
            // used. Unknown names are ignored, and when two fields reduce to the same name the
            // later one wins.
            switch (target_field.Name[(target_field.Name.LastIndexOf(":") + 1)..])
            {
              case "Amount":
                // The converted currency value is cast to double because the API model stores
                // amounts as double.
                request.Amount = (double)StringConverter.ConvertToCurrency(target_field.Value);
                break;
              case "Approval Status":
                request.ApprovalStatus = EnumUtil.GetValue<CreateInvoiceApprovalStatus>(target_field.Value);
                break;
              case "Description":
                request.Description = target_field.Value;
                break;
              case "Due Date":
                request.DueDate = StringConverter.ConvertToDate(target_field.Value);
                break;
              case "Invoice Date":
                request.InvoiceDate = StringConverter.ConvertToDate(target_field.Value);
                break;
              case "Invoice Number":
                request.InvoiceNumber = target_field.Value;
                break;
              case "Post Date":
                request.PostDate = StringConverter.ConvertToDate(target_field.Value);
                break;
              case "Post Status":
                request.PostStatus = EnumUtil.GetValue<CreateInvoicePostStatus>(target_field.Value);
                break;
              case "Vendor Id":
                request.VendorId = UploadHelper.ExtractAndParseVendorId(target_field.Value);
                break;
              case "Use Default Box Numbers":
                use_default_box_numbers = StringConverter.ConvertToBoolean(target_field.Value);
                break;
            }
          }

          // The checkbox is read through the same key that SettingDefinitions registered.
          var fail_on_duplicate_checkbox = upload_settings[FAIL_ON_DUPLICATE];

          if (fail_on_duplicate_checkbox.Checked)
          {
            // The vendor is fetched only for its name, because the invoice listing below filters
            // by vendor name. Passing default means this call cannot be cancelled.
            var vendor = (await client.GetVendorAsync(
              vendor_id: request.VendorId,
              cancellation_token: default).ConfigureAwait(false));

            // GetAll drives the paging through this callback, which receives offset and limit. The
            // callback is synchronous, so each page request is blocked on with
            // GetAwaiter().GetResult(), and the page's count and values are wrapped in a
            // PageResult.
            var invoices = CollectionUtil.GetAll<InvoiceSummary>((offset, limit) =>
            {
              var invoice_page = client.ListInvoicesAsync(
                vendor_name: vendor.VendorName,
                invoice_number: request.InvoiceNumber,
                offset: offset,
                limit: limit).GetAwaiter().GetResult();

              return new PageResult<InvoiceSummary>(invoice_page.Count, invoice_page.Value);
            }, 200);

            // The listing is filtered by vendor name, so matches are checked again on the exact
            // VendorId and a case-sensitive InvoiceNumber. A null or empty list means there is no
            // duplicate, and the upload continues.
            if (invoices != null && invoices.Any(x => x.VendorId == request.VendorId && x.InvoiceNumber == request.InvoiceNumber))
            {
              context.Logger.LogInformation($"Aborting Upload as duplicate Invoice was found (VendorId: {request.VendorId}, InvoiceNumber: {request.InvoiceNumber})");
              return new ActionResult(StatusCodes.Failed, $"Aborting Upload as duplicate Invoice was found (VendorId: {request.VendorId}, InvoiceNumber: {request.InvoiceNumber})");
            }
          }

          // Process nested field sets
          if (!upload_field_set.FieldSets["Payment"].IsIgnored)
          {
            // Replaces the empty default payment details only when the Payment set is in use.
            request.PaymentDetails = PaymentDetailsFromFields(context: context, upload_field_set.FieldSets["Payment"]);
          }

          context.Logger.LogInformation("Processing distribution fields");
          // Each distribution item is built by DistributionFromFields. The client is passed down
          // so that transaction code names can be resolved to ids at the split level.
          request.Distributions = upload_field_set.FieldSets["Distributions"].ReadAsObjectCollection(context.Logger, "Distribution", (log, source) =>
          {
            var distribution = DistributionFromFields(log, client, source);
            return distribution;
          });

          context.Logger.LogInformation("Processing custom fields");
          request.CustomFields = upload_field_set.FieldSets["Custom Fields"].ReadAsObjectCollection(context.Logger, "Custom Field", (log, source) =>
          {
            var custom_field = CustomFieldFromFields(log, source);
            return custom_field;
          });

          // Process 1099 BoxNumbers
          context.Logger.LogInformation("Processing form 1099 box number fields");
          // Starts from an empty list so that both AddRange calls below have a target. Default and
          // explicit box numbers are appended in that order, and duplicates between them are kept.
          request.Form1099BoxNumbers = [];

          if (use_default_box_numbers)
          {
            // Uses the VendorId and Amount already read from the header fields. A null or empty
            // result adds nothing.
            var default_box_numbers = await GetVendorDefaultBoxNumbersAndDistributeInvoiceAmount(context.Logger, client, request.VendorId, request.Amount).ConfigureAwait(false);
            if (default_box_numbers != null && default_box_numbers.Any())
            {
              request.Form1099BoxNumbers.AddRange(default_box_numbers);
            }
          }


          // Despite its variable name, each item here is a box number built by
          // Form1099BoxNumberFromFields.
          var form_1099_box_numbers = upload_field_set.FieldSets["Form 1099 Box Numbers"].ReadAsObjectCollection(context.Logger, "Form 1099 Box Numbers", (log, source) =>
          {
            var custom_field = Form1099BoxNumberFromFields(log, source);
            return custom_field;
          });

          if (form_1099_box_numbers != null && form_1099_box_numbers.Any())
          {
            request.Form1099BoxNumbers.AddRange(form_1099_box_numbers);
          }

          context.Logger.LogInformation("Creating invoice");
          // Nothing is created in the remote system before this call, so every earlier failure,
          // including a detected duplicate, leaves no invoice behind.
          var response = await client.CreateInvoiceAsync(request, default).ConfigureAwait(false);

          var attachment = upload_field_set.FieldSets["Attachment"];
          if (attachment.IsIgnored)
          {
            context.Logger.LogInformation($"Skipping '{attachment.Name}', field set is ignored");
          }
          else
          {
            // The attachment needs the new invoice's RecordId, so it must follow creation. If this
            // step throws, the general catch returns Failed even though the invoice already
            // exists.
            await PostAttachmentAsync(context, connection_settings, client_authorisation, attachment, document_path, response.RecordId!.Value).ConfigureAwait(false);
          }

          // Add the RECORDID document reference
          document_references.Add("RECORDID", "Record ID", $"{response.RecordId}", $"{response.RecordId}", $"{response.RecordId}", DocumentReferenceTypes.Individual);

          var result = new ActionResult();
          return result;
        }
      }
      catch (HttpClientException<DomainErrorMessage> ex) when (ex.StatusCode == 400)
      {
        // the server determined a validation issue with our request
        var extended_details = string.Join("\n", ex.Result?.Details ?? Enumerable.Empty<string>());
        var message = string.IsNullOrEmpty(extended_details) ? $"Error: {ex.Result?.Error}" : $"Error: {ex.Result?.Error}\nDetails: {extended_details}";

        context.Logger.LogWarning(ex, message);
        var rejected_result = new ActionResult(StatusCodes.Failed, $"UploadDocumentAsync {message}");
        return rejected_result;
      }
      catch (HttpClientException ex) when (ex.StatusCode == 401)
      {
        // note the 401 here is a blanket catch-all; the rest api returns it for a number of things such as insufficient scopes
        // if they can't Authorize then its going to throw a HttpClientException and we can throw our SessionExpiredException
        // see: https://developer.blackbaud.com/skyapi/docs/services/overview#errors_result-codes
        context.Logger.LogWarning(ex, $"{ex}");
        // A 401 is reported as SessionExpired, so the caller treats it as an authorisation problem
        // rather than a data error.
        var exception = new ActionResult(StatusCodes.SessionExpired, $"UploadDocumentAsync Ex: {ex.Message}");
        return exception;
      }
      catch (HttpClientException ex) when (ex.StatusCode == 403)
      {
        // Forbidden
        context.Logger.LogWarning(ex, $"{ex}");
        // A 403 is reported as AccessDenied.
        var result = new ActionResult(StatusCodes.AccessDenied, $"UploadDocumentAsync Ex: {ex.Message}");
        return result;
      }
      catch (Exception ex)
      {
        context.Logger.LogWarning(ex, $"{ex}");
        // Every other failure becomes Failed, including an unknown transaction code name raised
        // from TransactionCodeValueFromFields deep in the distribution build.
        var result = new ActionResult(StatusCodes.Failed, $"UploadDocumentAsync Ex: {ex.Message}");
        return result;
      }
    }
    /// <summary>
    /// Builds one distribution from its fields using the same after-last-colon name matching as the
    /// header. Empty values are not skipped here, so an empty Amount string is still passed to
    /// ConvertToCurrency. The nested splits and custom fields are then read through their
    /// templates.
    /// </summary>
    private static CreateDistribution DistributionFromFields(ILogger logger, AccountsPayableClient client, IFieldSet distribution_fields)
    {
      var distribution = new CreateDistribution();
      foreach (var tf in distribution_fields.Fields)
      {
        logger.LogInformation($"{tf.Name} = '{tf.Value}'");
        switch (tf.Name[(tf.Name.LastIndexOf(":") + 1)..])
        {
          case "Account Number":
            // The account number is taken from the field value by
            // UploadHelper.ExtractAccountNumber rather than copied as is.
            distribution.AccountNumber = UploadHelper.ExtractAccountNumber(tf.Value);
            break;
          case "Amount":
            distribution.Amount = (double)StringConverter.ConvertToCurrency(tf.Value);
            break;
          case "Description":
            distribution.Description = tf.Value;
            break;
          case "Type Code":
            distribution.TypeCode = EnumUtil.GetValue<CreateDistributionTypeCode>(tf.Value);
            break;
        }
      }

      logger.LogInformation("Processing distribution splits");
      // The client is passed through to the splits because their transaction code values need a
      // lookup.
      distribution.DistributionSplits = distribution_fields.FieldSets["Splits"].ReadAsObjectCollection(logger, "Split", (log, source) =>
      {
        var split = DistributionSplitFromFields(log, client, source);
        return split;
      });

      logger.LogInformation("Processing custom fields");
      distribution.CustomFields = distribution_fields.FieldSets["Custom Fields"].ReadAsObjectCollection(logger, "Custom Field", (log, source) =>
      {
        var custom_field = CustomFieldFromFields(log, source);
        return custom_field;
      });

      return distribution;
    }

    /// <summary>
    /// Builds one split with after-last-colon name matching. Amount and Percent are both set when
    /// both are mapped, and the nested transaction code values are read afterwards.
    /// </summary>
    private static DistributionSplit DistributionSplitFromFields(ILogger logger, AccountsPayableClient client, IFieldSet split_fields)
    {
      var distribution_split = new DistributionSplit();
      foreach (var tf in split_fields.Fields)
      {
        logger.LogInformation($"{tf.Name} = '{tf.Value}'");
        switch (tf.Name[(tf.Name.LastIndexOf(":") + 1)..])
        {
          case "Account Class":
            distribution_split.AccountClass = tf.Value;
            break;
          case "Amount":
            distribution_split.Amount = (double)StringConverter.ConvertToCurrency(tf.Value);
            break;
          case "Percent":
            distribution_split.Percent = (double)StringConverter.ConvertToDecimal(tf.Value);
            break;
          case "Project Id":
            // Project Id is stored in UiProjectId after extraction by
            // UploadHelper.ExtractProjectNumber.
            distribution_split.UiProjectId = UploadHelper.ExtractProjectNumber(tf.Value);
            break;
        }
      }

      logger.LogInformation("Processing transaction code values");
      distribution_split.TransactionCodeValues = split_fields.FieldSets["Transaction Code Values"].ReadAsObjectCollection(logger,
        "Transaction Code Value",
        (log, source) =>
        {
          var dist = TransactionCodeValueFromFields(log, client, source);
          return dist;
        });

      return distribution_split;
    }

    /// <summary>
    /// Reads Name and Value by exact field name, skipping empty values, then resolves the name to
    /// an id against the transaction code list. The comparison ignores case under the current
    /// culture, so "fund" matches "FUND".
    /// </summary>
    private static TransactionCodeValue TransactionCodeValueFromFields(ILogger logger, AccountsPayableClient client, IFieldSet source)
    {
      var result = new TransactionCodeValue();

      foreach (var tf in source.Fields)
      {
        if (!string.IsNullOrEmpty(tf.Value))
        {
          logger.LogInformation($"{tf.Name} = '{tf.Value}'");
          switch (tf.Name)
          {
            case "Name":
              result.Name = tf.Value;
              break;
            case "Value":
              result.Value = tf.Value;
              break;
          }
        }
      }

      var transaction_code = CachedLookups.GetTransactionCodes(client)
        .FirstOrDefault(i => string.Equals(i.Name, result.Name, StringComparison.CurrentCultureIgnoreCase));

      if (transaction_code == null)
      {
        // An unmatched name aborts the whole upload through UploadDocumentAsync's general catch,
        // before the invoice is created.
        throw new Exception($"Could not find transaction code '{result.Name}'");
      }

      // A matched code whose TransactionCodeId is null gives an Id of 0.
      result.Id = transaction_code.TransactionCodeId ?? default;

      return result;
    }

    /// <summary>
    /// Reads a custom field by exact field name. Empty values are skipped, so unmapped properties
    /// keep their defaults, and the date field is matched through the DATE constant used by
    /// AddCustomFieldTemplate.
    /// </summary>
    private static CreateCustomField CustomFieldFromFields(ILogger logger, IFieldSet source)
    {
      var result = new CreateCustomField();
      foreach (var tf in source.Fields)
      {
        if (!string.IsNullOrEmpty(tf.Value))
        {
          logger.LogInformation($"{tf.Name} = '{tf.Value}'");
          switch (tf.Name)
          {
            case "Comments":
              result.Comments = tf.Value;
              break;
            case DATE:
              result.Date = StringConverter.ConvertToDate(tf.Value);
              break;
            case "Field Name":
              result.FieldName = tf.Value;
              break;
            case "Value":
              result.Value = tf.Value;
              break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Reads only the Payment set's built-in fields, matching exact names and skipping empty
    /// values. Remit To is converted to an integer and wrapped as an address id, and Payment Method
    /// goes through the same description-to-enum conversion as the header enums.
    /// </summary>
    private static CreateInvoicePaymentDetails PaymentDetailsFromFields(IContext context, IFieldSet payment_fields)
    {
      var result = new CreateInvoicePaymentDetails();

      foreach (var tf in payment_fields.BuiltinFields)
      {
        if (!string.IsNullOrEmpty(tf.Value))
        {
          context.Logger.LogInformation($"{tf.Name} = '{tf.Value}'");
          switch (tf.Name)
          {
            case "Remit To":
              result.RemitTo = new RemitToAddressId { AddressId = StringConverter.ConvertToInteger(tf.Value) };
              break;
            case "Payment Method":
              result.PaymentMethod = EnumUtil.GetValue<CreateInvoicePaymentDetailsPaymentMethod>(tf.Value);
              break;
            case "Paid From":
              result.PaidFrom = tf.Value;
              break;
            case "Hold Payment":
              result.HoldPayment = StringConverter.ConvertToBoolean(tf.Value);
              break;
            case "Create Separate Payment":
              result.CreateSeparatePayment = StringConverter.ConvertToBoolean(tf.Value);
              break;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Attaches the document or a link to the invoice with the given record id, using its own
    /// client. A File attachment sends file metadata and an open stream of the document. Other
    /// types send a null stream.
    /// </summary>
    private async Task PostAttachmentAsync(IContext context,
                                           ISettings connection_settings, ClientAuthorisation client_authorisation,
                                           IFieldSet attachment_fields,
                                           string document_path, int record_id)
    {
      using (var client = _connector.CreateAccountsPayableClient(context, connection_settings, client_authorisation))
      {
        context.Logger.LogInformation($"Processing '{attachment_fields.Name}'");

        var upload = new Attachment();
        upload.ParentId = record_id; // Ensure this is the record id of the PI the attachment is for
        // Type is read before the loop because the Link URL case depends on it, so field order
        // does not matter.
        upload.Type = AttachmentTypeFromName(attachment_fields.Fields["Type"].Value);
        context.Logger.LogInformation($"Attachment Type = {upload.Type}");

        foreach (var target_field in attachment_fields.Fields)
        {
          context.Logger.LogInformation($"{target_field.Name} = '{target_field.Value}'");
          switch (target_field.Name)
          {
            case "Name":
              upload.Name = target_field.Value;
              break;
            case "Media Type":
              upload.MediaType = target_field.Value;
              break;
            case "Link URL":
              // A link URL is used only for linked-document attachments and ignored for other
              // types.
              if (upload.Type == AttachmentType.LinkedDocument)
              {
                upload.Url = target_field.Value;
              }
              break;
          }
        }

        Stream? document_stream = null;
        // When uploading a file we need to send the file info and a stream over.
        if (upload.Type == AttachmentType.File)
        {
          var fi = new FileInfo(document_path);
          upload.File = new AttachmentFileInfo();
          upload.File.FileName = fi.Name;
          upload.File.ContentType = MimeTypeMapper.Instance.QueryMimeType(fi.Extension);
          // Convert.ToInt32 throws OverflowException for files larger than int.MaxValue bytes,
          // which ends the attachment step with an exception.
          upload.File.ContentLength = Convert.ToInt32(fi.Length);
          document_stream = fi.OpenRead();
        }

        // A using statement accepts a null resource, so this also works for non-file attachments.
        // An opened file stream is disposed after the upload.
        using (document_stream)
        {
          context.Logger.LogInformation($"Uploading link attachment to invoice record number {record_id}");
          var response = await client.CreateInvoiceAttachmentAsync(upload, document_stream).ConfigureAwait(false);

          context.Logger.LogInformation($"Attachment link upload successful: Id={response.RecordId}");

          return;
        }
      }
    }

    /// <summary>
    /// Reads a box number by exact field name, skipping empty values. Amount is converted as a
    /// decimal and cast to double for the API model.
    /// </summary>
    private static InvoiceBoxNumber Form1099BoxNumberFromFields(ILogger logger, IFieldSet source)
    {
      var result = new InvoiceBoxNumber();
      foreach (var tf in source.Fields)
      {
        if (!string.IsNullOrEmpty(tf.Value))
        {
          logger.LogInformation($"{tf.Name} = '{tf.Value}'");
          switch (tf.Name)
          {
            case "Amount":
              result.Amount = (double)StringConverter.ConvertToDecimal(tf.Value);
              break;
            case "Number":
              result.Number = tf.Value;
              break;
            case "State":
              result.State = tf.Value;
              break;
          }
        }
      }
      return result;
    }
  }
}
