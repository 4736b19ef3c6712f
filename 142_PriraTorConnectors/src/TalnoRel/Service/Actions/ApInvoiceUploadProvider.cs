/*
 * Uploads a document to the remote API as an accounts-payable invoice. SettingDefinitions declares
 * twelve text settings. UploadDocumentAsync reads their non-empty values into an options object
 * and builds a client through the shared connector. It then uploads the document file as an
 * attachment and creates the invoice record that carries the returned attachment id. The
 * attachment must be uploaded first, because the invoice request needs its id. Exceptions from
 * parsing, client creation or either request are caught and returned as a failed result rather
 * than thrown.
 */
using PriraTor.Connectors.TalnoRel.Common;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.TalnoRel.Service.Actions
{
    internal class ApInvoiceUploadProvider : IUpload
    {
        /// <summary>
        /// Each id equals its constant's own name through nameof, and ParseCreateInvoiceOptions
        /// switches on these same ids, so renaming a constant changes the stored setting id that
        /// the parser looks for.
        /// </summary>
        private const string INVOICENUMBER = nameof(INVOICENUMBER);
        private const string JOBID = nameof(JOBID);
        private const string APINVOICESTATUS = nameof(APINVOICESTATUS);
        private const string WORKORDERID = nameof(WORKORDERID);
        private const string AMOUNT = nameof(AMOUNT);
        private const string INVOICEDDATE = nameof(INVOICEDDATE);
        private const string DUEDATE = nameof(DUEDATE);
        private const string NOTAX = nameof(NOTAX);
        private const string ATTACHMENTTYPE = nameof(ATTACHMENTTYPE);
        /// <summary>
        /// These two ids are written as literals; the switch compares strings exactly and
        /// case-sensitively, so "AttachmentName" must keep this casing.
        /// </summary>
        private const string ATTACHMENT_NAME = "AttachmentName";
        private const string ACCOUNTNUMBER = nameof(ACCOUNTNUMBER);
        private const string APPROVAL_STATUS = "APPROVALSTATUS";

        /// <summary>
        /// Kept only so each upload can ask the connector for a freshly configured client.
        /// </summary>
        private readonly Connector _connector;

        public ApInvoiceUploadProvider(Connector connector)
        {
            _connector = connector;
        }

        public async Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            await Task.CompletedTask;

            return new(StatusCodes.Successful, "TODO: Setup fields.");
        }

        /// <summary>
        /// Reports success without adding anything, so this action never offers custom fields.
        /// </summary>
        public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            await Task.CompletedTask;

            return new(StatusCodes.Successful, "No custom fields to setup.");
        }

        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            upload_settings.AddTextSetting(INVOICENUMBER, INVOICENUMBER, "Invoice Number.");
            upload_settings.AddTextSetting(JOBID, JOBID, "Job ID");
            upload_settings.AddTextSetting(APINVOICESTATUS, APINVOICESTATUS, "Invoice Status.");
            upload_settings.AddTextSetting(WORKORDERID, WORKORDERID, "Workorder ID");
            upload_settings.AddTextSetting(AMOUNT, AMOUNT, "Amount.");
            upload_settings.AddTextSetting(INVOICEDDATE, INVOICEDDATE, "Invoice Date");
            upload_settings.AddTextSetting(DUEDATE, DUEDATE, "Due Date.");
            upload_settings.AddTextSetting(NOTAX, NOTAX, "No Tax?");
            upload_settings.AddTextSetting(ATTACHMENTTYPE, ATTACHMENTTYPE, "Attachment Type.");
            // Unlike the other settings, this one has a display name that differs from its id, and
            // it passes two extra arguments ending with the text "AP Invoice".
            upload_settings.AddTextSetting(ATTACHMENT_NAME, "Attachment Name", "Attachment Name.", default, "AP Invoice");
            upload_settings.AddTextSetting(ACCOUNTNUMBER, ACCOUNTNUMBER, "Account Number");
            upload_settings.AddTextSetting(APPROVAL_STATUS, APPROVAL_STATUS, "Approval Status.");

            // Returns true unconditionally; no setting definition can fail here.
            return true;
        }

        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, Sdk.Core.IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            try
            {
                context.Logger.LogDebug("Parsing upload settings");

                // Parsing runs before the client is created, so a converter exception reaches the
                // catch block before any request is sent.
                var create_invoice_options =
                    ParseCreateInvoiceOptions(context, upload_settings);

                // The using declaration disposes the client when the method exits, on both the
                // success path and the exception path.
                using var client = _connector.CreatePrimeClient(context, connection_settings);

                // Upload attachments
                context.Logger.LogInformation("Uploading accounts payable invoice attachment");

                // The id returned here is the only link between the uploaded file and the invoice,
                // which is why this call must finish before the invoice request is built.
                var attachment_id = await client.UploadAttachment(
                    document_path,
                    create_invoice_options.AttachmentName,
                    create_invoice_options.JobId,
                    create_invoice_options.AttachementType,
                    cancellation_token).ConfigureAwait(false);

                context.Logger.LogDebug("AttachmentId = {AttachmentId}", attachment_id);

                // Any option whose setting was empty or absent keeps its default value in the
                // request.
                var inv = new Api.Models.Requests.CreateAccountsPayableInvoice
                {
                    AccountNumber = create_invoice_options.AccountNumber,
                    AccountsPayableInvoiceStatusName = create_invoice_options.AccountsPayableInvoiceStatus,
                    ApprovalStatus = create_invoice_options.ApprovalStatus,
                    Amount = create_invoice_options.Amount,
                    AttachementId = attachment_id,
                    DueDate = create_invoice_options.DueDate,
                    InvoicedDate = create_invoice_options.InvoicedDate,
                    InvoiceNumber = create_invoice_options.InvoiceNumber,
                    JobId = create_invoice_options.JobId,
                    NoTax = create_invoice_options.NoTax,
                    WorkOrderId = create_invoice_options.WorkOrderId,
                };

                context.Logger.LogInformation("Creating accounts payable invoice");
                await client.CreateAccountsPayableInvoice(inv, cancellation_token).ConfigureAwait(false);
                context.Logger.LogDebug("Accounts payable invoice was created");

                return new ActionResult(StatusCodes.Successful);
            }
            catch (Exception ex)
            {
                // Every exception, including cancellation, is logged at warning level with its
                // full text, then turned into a Failure result carrying only its message, so
                // callers never see a thrown exception.
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Failure, ex.Message);
            }
        }

        /// <summary>
        /// Walks every setting once and copies recognised ids onto a new options object. Empty or
        /// null values are skipped, so those properties stay at their defaults. Unknown ids fall
        /// through to the default case. If an id appears twice, the later value overwrites the
        /// earlier one. Amount, the two dates and the no-tax flag are converted through
        /// StringConverter; all other values are copied as strings.
        /// </summary>
        private static CreateAccountsPayableInvoiceOptions ParseCreateInvoiceOptions(
            IContext context,
            ISettings upload_settings)
        {
            var options = new CreateAccountsPayableInvoiceOptions();

            foreach (var setting in upload_settings)
            {
                if (string.IsNullOrEmpty(setting.Value))
                    continue;

                // Logs each non-empty setting name and value at information level before it is
                // applied.
                context.Logger.LogInformation("Setting {SettingName} = {SettingValue}", setting.Id, setting.Value);

                switch (setting.Id)
                {
                    case INVOICENUMBER:
                        options.InvoiceNumber = setting.Value;
                        break;
                    case JOBID:
                        options.JobId = setting.Value;
                        break;
                    case APINVOICESTATUS:
                        options.AccountsPayableInvoiceStatus = setting.Value;
                        break;
                    case WORKORDERID:
                        options.WorkOrderId = setting.Value;
                        break;
                    case AMOUNT:
                        options.Amount = StringConverter.ConvertToDecimal(setting.Value);
                        break;
                    case DUEDATE:
                        options.DueDate = StringConverter.ConvertToDate(setting.Value);
                        break;
                    case NOTAX:
                        options.NoTax = StringConverter.ConvertToBoolean(setting.Value);
                        break;
                    case INVOICEDDATE:
                        options.InvoicedDate = StringConverter.ConvertToDate(setting.Value);
                        break;
                    case ATTACHMENTTYPE:
                        options.AttachementType = setting.Value;
                        break;
                    case ATTACHMENT_NAME:
                        options.AttachmentName = setting.Value;
                        break;
                    case ACCOUNTNUMBER:
                        options.AccountNumber = setting.Value;
                        break;
                    case APPROVAL_STATUS:
                        options.ApprovalStatus = setting.Value;
                        break;
                    default:
                        break;
                }
            }

            return options;
        }
    }
}
