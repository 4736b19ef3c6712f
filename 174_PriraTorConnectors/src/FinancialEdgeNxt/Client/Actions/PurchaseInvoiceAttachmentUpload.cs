/*
 * Uploads a document as an attachment to an existing purchase invoice in accounts payable.
 * GetBuiltinUploadFields declares a required integer "Invoice Id" field and an "Attachment" field
 * set whose fields the base class defines. BrowseStaticFieldValue fills the invoice id from an
 * invoice search and hands attachment fields to the base class. UploadDocumentAsync wraps
 * UploadDocumentAsyncCore, which checks the attachment set, parses the invoice id, derives the
 * MIME type from the file extension and posts the file through PostAttachmentAsync. Failures
 * become Unauthorized or Error results, and the message is logged and shown to the user.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Blackbaud.SkyApi;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt.Client.Actions;


/// <summary>
/// Upload client action implementation.
/// </summary>
internal class PurchaseInvoiceAttachmentUpload :
  PurchaseInvoiceUploadBase,
  IAsyncUploadDocument,
  IActionProvider
{
  // Passes in the required client connector.
  public PurchaseInvoiceAttachmentUpload(Connector connector) : base(connector)
  {
  }


  // Event sink for 'BrowseStaticFieldValue' event that is raised when the user clicks the "Ellipsis" button
  // for a Static field. The "Invoice Id" field and the attachment fields support the "Ellipsis" button.
  public ActionResult BrowseStaticFieldValue(
    IContext context,
    ISettings connection_settings,
    ISettings upload_settings,
    IFieldSet current_field_set,
    string field_name,
    ref string field_value)
  {
    try
    {
      // Checking against the root separates top-level fields, such as "Invoice Id", from fields
      // nested inside the "Attachment" set.
      if (current_field_set == current_field_set.Root)
      {
        if (field_name == "Invoice Id")
        {
          using var accounts_payable_client =
            _connector.CreateAccountsPayableClient(
              context,
              connection_settings
              );

          // 'KfiBrowseInvoices' implements the invoice browse search form.
          var invoice = KfiBrowseInvoices.BrowseInvoices(
            context,
            accounts_payable_client,
            null
            );

          if (invoice != null)
          {
            // The id of the invoice picked in the search becomes the field's text.
            field_value = $"{invoice.InvoiceId}";
            return ActionResult.OK;
          }
        }
      }
      else if (current_field_set.Name == "Attachment" && current_field_set.Parent == current_field_set.Root)
      {
        return BrowseAttachmentStaticFields(
          context,
          connection_settings,
          upload_settings,
          current_field_set,
          field_name,
          ref field_value
          );
      }
      // None is also returned when the invoice search ends with no selection or when the field is
      // not one this action browses.
      return ActionResult.None;
    }
    catch (Exception ex)
    {
      context.Logger.LogWarning(ex, ex.ToString());
      context.LogUserErrorMessage($"Browse static value error - {ex.Message}");
      return ActionResult.Error;
    }
  }


  // Defines the built-in upload fields: the invoice id and the attachment field set.
  public ActionResult GetBuiltinUploadFields(
    IContext context,
    ISettings connection_settings,
    ISettings upload_settings,
    IFieldSetDefinition upload_field_set
    )
  {
    // Initialize to accept all field types.
    upload_field_set.AvailableFieldTypes = ALL_FIELD_TYPES;
    // Users cannot type field names beyond the ones defined here.
    upload_field_set.AllowArbitraryFieldNameEntry = false;

    // Invoice Id accepts only integer field types and requires a non-empty value;
    // UploadDocumentAsyncCore still parses it and rejects text that is not an integer.
    upload_field_set.AddField(
      "Invoice Id",
      "",
      false,
      INTEGER_FIELD_TYPES,
      INTEGER,
      0,
      0,
      ValueRequiredTypes.RequireNonNullOrEmpty,
      true
      );

    // UploadDocumentAsyncCore returns Error when this set is ignored, so an upload cannot proceed
    // without the attachment fields.
    var attachment_field_set =
      upload_field_set.AddFieldSet(
        "Attachment",
        ALL_FIELD_TYPES,
        false,
        ValueRequiredTypes.None
        );
    GetAttachmentBuiltinUploadFields(
      context,
      connection_settings,
      upload_settings,
      attachment_field_set
      );
    return ActionResult.OK;
  }



  // No custom upload fields are provided.
  public Task<ActionResult> GetCustomUploadFieldsAsync(
    IContext context,
    ISettings connection_settings,
    ISettings upload_settings,
    IFieldSet current_field_set,
    ICustomFields custom_fields,
    CancellationToken cancellation_token
    )
  {
    // None signals that no custom fields are added.
    return Task.FromResult(ActionResult.None);
  }



  // This method posts the data to the back-end.
  public async Task<ActionResult> UploadDocumentAsync(
    IContext context,
    ISettings connection_settings,
    ISettings upload_settings,
    IFieldSet upload_field_set,
    string document_path,
    string index_file_path,
    IDocumentReferenceCollection document_references,
    IDocumentInfo document_info,
    CancellationToken cancellation_token
    )
  {
    try
    {
      return await UploadDocumentAsyncCore(
        context,
        connection_settings,
        upload_settings,
        upload_field_set,
        document_path,
        index_file_path,
        document_references,
        document_info
        ).ConfigureAwait(false);
    }
    catch (HttpClientException ex) when (ex.StatusCode == 401)
    {
      context.Logger.LogWarning(ex, ex.ToString());
      context.LogUserErrorMessage($"UploadDocumentAsync Ex: {ex.Message}");
      return ActionResult.Unauthorized;
    }
    catch (HttpClientException<Blackbaud.SkyApi.AccountsPayable.DomainErrorMessage> ex) when (ex.StatusCode == 400)
    {
      // A 400 response's Details lines are joined under its Error text; for example, Error
      // "Invalid" with details "a" and "b" gives "Error: Invalid\nDetails: a\nb". When there are
      // no details, only the "Error:" line is used.
      var details = string.Join("\n", ex.Result?.Details ?? []);
      var error_msg = string.IsNullOrEmpty(details)
        ? $"Error: {ex.Result?.Error}"
        : $"Error: {ex.Result?.Error}\nDetails: {details}";
      context.Logger.LogWarning(ex, error_msg);
      context.LogUserErrorMessage($"UploadDocumentAsync {error_msg}");
      return ActionResult.Error;
    }
    catch (Exception ex)
    {
      context.Logger.LogWarning(ex, ex.ToString());
      context.LogUserErrorMessage($"UploadDocumentAsync Ex: {ex.Message}");
      return ActionResult.Error;
    }
  }


  async Task<ActionResult> UploadDocumentAsyncCore(
    IContext context,
    ISettings connection_settings,
    ISettings upload_settings,
    IFieldSet upload_field_set,
    string document_path,
    string index_file_path,
    IDocumentReferenceCollection document_references,
    IDocumentInfo document_info
    )
  {
    // The await sits inside the using block, so the client stays alive until the attachment post
    // completes.
    using (var accounts_payable_client =
      _connector.CreateAccountsPayableClient(context, connection_settings))
    {
      var attachment_fieldset = upload_field_set.FieldSets["Attachment"];
      // This returns Error before any attachment request is sent.
      if (attachment_fieldset.IsIgnored)
      {
        context.Logger.LogWarning("Attachment fields are not defined");
        context.LogUserErrorMessage("Attachment fields are not defined");
        return ActionResult.Error;
      }

      var attachment_parent_id = upload_field_set.Fields["Invoice Id"].Value;
      // For example, "1042" parses to 1042, while "" or "12a" fail and return Error with the raw
      // text in the message.
      var isOk = int.TryParse(attachment_parent_id, out int parent_id);
      if (!isOk)
      {
        context.Logger.LogWarning($"{attachment_parent_id} is not a valid Invoice record id");
        context.LogUserErrorMessage($"{attachment_parent_id} is not a valid Invoice record id");
        return ActionResult.Error;
      }

      var fileinfo = new FileInfo(document_path);
      // The MIME type is looked up from the file's extension, such as ".pdf", and is sent along
      // with the attachment.
      string mimeType = Connectors.Shared.Core.IO.Windows.MimeTypeMapper.Instance.QueryMimeType(fileinfo.Extension);

      // Create and upload attachment.
      await PostAttachmentAsync(
        context.Logger,
        accounts_payable_client,
        attachment_fieldset,
        fileinfo,
        mimeType,
        parent_id
        ).ConfigureAwait(false);

      return ActionResult.OK;
    }
  }
}
