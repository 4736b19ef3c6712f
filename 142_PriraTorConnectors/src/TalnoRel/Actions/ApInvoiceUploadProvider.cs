/*
 * Uploads a file as an accounts payable invoice in two calls to the TalnoRel client.
 * GetBuiltinUploadFieldsAsync declares the named string fields a user fills in. At upload time,
 * ParseCreateInvoiceOptions reads their values back by the same name constants into an options
 * object. UploadDocumentAsync then sends the file as an attachment and builds a
 * CreateAccountsPayableInvoice request from the returned attachment id and the parsed options. The
 * name constants are the only link between the declared fields and the parsed ones, and a failure
 * at any step comes back as an error result rather than a thrown exception.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;
using PriraTor.Connectors.TalnoRel.Common;
using PriraTor.WebApps.Connectors.Common;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.TalnoRel.Actions
{
    /// <summary>
    /// Keeps no per-upload state: the only instance data are the connector, used to build a client
    /// for each upload, and the shared field type list.
    /// </summary>
    internal class ApInvoiceUploadProvider : IUpload
    {
        /// <summary>
        /// These are the field names users see, and the switch in ParseCreateInvoiceOptions matches
        /// them exactly and case-sensitively. Both sides use these constants, so a value changed
        /// here changes in both places.
        /// </summary>
        const string InvoiceNumber = "Invoice Number";
        const string JobId = "Job ID";
        const string InvoiceStatus = "Invoice Status";
        const string WorkOrderId = "Work Order ID";
        const string Amount = "Amount";
        const string InvoicedDate = "Ivoice Date";
        const string DueDate = "Due Date";
        const string NoTax = "No Tax";
        const string AttachmentType = "Attachment Type";
        const string AttachmentName = "Attachment Name";
        const string AccountNumber = "Account Number";
        const string ApprovalStatus = "Approval Status";

        const string StringFieldType = "String";

        private readonly Connector _connector;
        /// <summary>
        /// This one-element list is reused as every field's allowed types and as the field set's
        /// AvailableFieldTypes, so every field offers only the String type.
        /// </summary>
        private readonly string[] _fieldTypes = new[] {StringFieldType};

        public ApInvoiceUploadProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Declares twelve fields in a fixed order. The first nine are AlwaysRequired; Attachment
        /// Name, Account Number and Approval Status are OptionallyRequired. Only Attachment Name
        /// gets a default value, "AP Invoice", and only it passes true for the boolean argument.
        /// </summary>
        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, IFieldSetDefinition uploadFieldSet,
            CancellationToken cancellationToken)
        {
            uploadFieldSet.AddField(InvoiceNumber, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(JobId, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(InvoiceStatus, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(WorkOrderId, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(Amount, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(InvoicedDate, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(DueDate, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(NoTax, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(AttachmentType, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(AttachmentName, "AP Invoice", true, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.OptionallyRequired);
            uploadFieldSet.AddField(AccountNumber, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.OptionallyRequired);
            uploadFieldSet.AddField(ApprovalStatus, string.Empty, false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.OptionallyRequired);
            uploadFieldSet.AvailableFieldTypes = _fieldTypes;
            // Arbitrary name entry is turned off. Any other name would be skipped by
            // ParseCreateInvoiceOptions anyway, since it has no case for it.
            uploadFieldSet.AllowArbitraryFieldNameEntry = false;

            return Task.FromResult(new ActionResult());
        }

        /// <summary>
        /// Adds nothing to customFields and returns Ok with a message saying so.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connectionSettings,
            ClientAuthorisation clientAuthorisation, ISettings uploadSettings, IFieldSet currentFieldSet,
            ICustomFields customFields, CancellationToken cancellationToken)
        {
            return Task.FromResult(new ActionResult(StatusCodes.Ok, "No custom fields to setup."));
        }

        /// <summary>
        /// Defines no upload settings and returns true without reading uploadSettings.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings uploadSettings)
        {
            return true;
        }

        /// <summary>
        /// The attachment must be uploaded first, because the invoice request needs the id that
        /// UploadAttachment returns. If the invoice call then fails, the attachment already sent
        /// stays where it is, as nothing here removes it.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connectionSettings,
            ClientAuthorisation clientAuthorisation,
            ISettings uploadSettings, IFieldSet uploadFieldSet, UploadFileInfo fileInfo,
            IDocumentReferenceCollection documentReferences, CancellationToken cancellationToken)
        {
            try
            {
                context.Logger.LogDebug("Parsing upload settings");
                // Parsing runs before the client is created. A conversion that throws on a bad
                // Amount, date or No Tax value therefore reaches the catch before anything is
                // sent.
                var createInvoiceOptions = ParseCreateInvoiceOptions(context, uploadFieldSet);
                // The client is disposed when the try block is left, whether it ends normally or
                // through an exception, and this happens before the catch runs.
                using var client = _connector.CreatePrimeClient(context, connectionSettings);
                context.Logger.LogInformation("Uploading accounts payable invoice attachment");
                // Passes the file's name and stream together with the parsed Attachment Name (by
                // default "AP Invoice"), Job ID and Attachment Type. ConfigureAwait(false) lets
                // the continuation run without returning to a captured context.
                var attachmentId = await client.UploadAttachment(fileInfo.Name, fileInfo.Stream,
                    createInvoiceOptions.AttachmentName,
                    createInvoiceOptions.JobId,
                    createInvoiceOptions.AttachementType,
                    cancellationToken).ConfigureAwait(false);
                context.Logger.LogDebug(
                    "AttachmentId = {AttachmentId}", attachmentId);
                // A field that was blank was never assigned by the parser, so its property here
                // keeps the options object's default. AttachementId is the only value that does
                // not come from the fields.
                var request = new CreateAccountsPayableInvoice
                {
                    AccountNumber = createInvoiceOptions.AccountNumber,
                    AccountsPayableInvoiceStatusName = createInvoiceOptions.AccountsPayableInvoiceStatus,
                    ApprovalStatus = createInvoiceOptions.ApprovalStatus,
                    Amount = createInvoiceOptions.Amount,
                    AttachementId = attachmentId,
                    DueDate = createInvoiceOptions.DueDate,
                    InvoicedDate = createInvoiceOptions.InvoicedDate,
                    InvoiceNumber = createInvoiceOptions.InvoiceNumber,
                    JobId = createInvoiceOptions.JobId,
                    NoTax = createInvoiceOptions.NoTax,
                    WorkOrderId = createInvoiceOptions.WorkOrderId
                };
                context.Logger.LogInformation("Creating accounts payable invoice");
                await client.CreateAccountsPayableInvoice(request, cancellationToken).ConfigureAwait(false);
                context.Logger.LogDebug("Accounts payable invoice was created");
                return new ActionResult();
            }
            catch (Exception ex)
            {
                // Every exception is caught here, including cancellation through
                // cancellationToken. It is logged with its full text at Warning level and returned
                // as an Error result that carries only the message.
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Error, ex.Message);
            }
        }

        /// <summary>
        /// Walks every field in uploadFieldSet and skips null or empty values, so a blank field
        /// leaves its option at the default. Names are matched exactly, unknown names are ignored,
        /// and a repeated name keeps its last non-empty value. Example: Amount="12.50" with Due
        /// Date="" gives options whose Amount is converted by StringConverter and whose DueDate
        /// stays unset.
        /// </summary>
        private static CreateAccountsPayableInvoiceOptions ParseCreateInvoiceOptions(IContext context,
            IFieldSet uploadFieldSet)
        {
            var createInvoiceOptions = new CreateAccountsPayableInvoiceOptions();
            foreach (var field in uploadFieldSet)
            {
                if (!string.IsNullOrEmpty(field.Value))
                {
                    // Logs each non-blank name and value at Information level before matching,
                    // including names that no case handles.
                    context.Logger.LogInformation("Setting {SettingName} = {SettingValue}", field.Name, field.Value);
                    switch (field.Name)
                    {
                        case InvoiceNumber:
                            createInvoiceOptions.InvoiceNumber = field.Value;
                            break;
                        case JobId:
                            createInvoiceOptions.JobId = field.Value;
                            break;
                        case InvoiceStatus:
                            createInvoiceOptions.AccountsPayableInvoiceStatus = field.Value;
                            break;
                        case WorkOrderId:
                            createInvoiceOptions.WorkOrderId = field.Value;
                            break;
                        case Amount:
                            // Amount, the two dates and No Tax are the only typed values;
                            // StringConverter turns their text into decimal, date and boolean.
                            // Anything it throws surfaces through the catch in
                            // UploadDocumentAsync.
                            createInvoiceOptions.Amount = StringConverter.ConvertToDecimal(field.Value);
                            break;
                        case DueDate:
                            createInvoiceOptions.DueDate = StringConverter.ConvertToDate(field.Value);
                            break;
                        case NoTax:
                            createInvoiceOptions.NoTax = StringConverter.ConvertToBoolean(field.Value);
                            break;
                        case InvoicedDate:
                            createInvoiceOptions.InvoicedDate = StringConverter.ConvertToDate(field.Value);
                            break;
                        case AttachmentType:
                            createInvoiceOptions.AttachementType = field.Value;
                            break;
                        case AttachmentName:
                            createInvoiceOptions.AttachmentName = field.Value;
                            break;
                        case AccountNumber:
                            createInvoiceOptions.AccountNumber = field.Value;
                            break;
                        case ApprovalStatus:
                            createInvoiceOptions.ApprovalStatus = field.Value;
                            break;
                    }
                }
            }

            return createInvoiceOptions;
        }
    }
}
