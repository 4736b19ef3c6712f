/*
 * Uploads a file as a job expense invoice through the TalnoRel client, in the same two steps as
 * the accounts payable provider. The file is sent as an attachment first, then a
 * CreateJobExpenseInvoice request carries the returned attachment id plus the values parsed from
 * the user's fields. GetBuiltinUploadFieldsAsync declares those fields, and
 * ParseCreateInvoiceOptions reads them back, matched by the shared name constants. No Attachment
 * Name field exists here, so the invoice Description is passed where the attachment's name goes.
 * Any exception is returned as an error result.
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
    /// Keeps no per-upload state beyond the connector and the shared one-entry type list.
    /// </summary>
    internal class BuiltinExpenseInvoiceUploadProvider : IUpload
    {
        /// <summary>
        /// These are the names users see and the parser matches exactly. Both sides use these
        /// constants, so they cannot drift apart.
        /// </summary>
        const string IncurredDate = "Incurred Date";
        const string InvoiceNumber = "Invoice Number";
        const string Description = "Description";
        const string JobId = "Job ID";
        const string AssignedToId = "Assigned To ID";
        const string JobExpenseInvoiceStatus = "Job Expense Invoice Status";
        const string JobExpenseInvoiceType = "Job Expense Invoice Type";
        const string Amount = "Amount";
        const string DueDate = "Due Date";
        const string NoTax = "No Tax";
        const string AttachmentType = "Attachment Type";
        const string AccountNumber = "Account Number";
        const string ApprovalStatus = "Approval Status";

        const string StringFieldType = "String";

        private readonly Connector _connector;
        private readonly string[] _fieldTypes = new[] {StringFieldType};

        public BuiltinExpenseInvoiceUploadProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Declares thirteen fields. The first eleven are AlwaysRequired and the last two, Account
        /// Number and Approval Status, are OptionallyRequired; none has a default value. Invoice
        /// Number passes 50, 50 for the two numeric arguments, where every other field passes 0, 0.
        /// Unlike the accounts payable provider, AvailableFieldTypes and
        /// AllowArbitraryFieldNameEntry are left as the definition already has them.
        /// </summary>
        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, IFieldSetDefinition uploadFieldSet,
            CancellationToken cancellationToken)
        {
            uploadFieldSet.AddField(InvoiceNumber, "", false, _fieldTypes, StringFieldType, 50, 50,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(IncurredDate, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(Description, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(JobId, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(AssignedToId, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(JobExpenseInvoiceStatus, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(JobExpenseInvoiceType, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(Amount, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(DueDate, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(NoTax, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(AttachmentType, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.AlwaysRequired);
            uploadFieldSet.AddField(AccountNumber, "", false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.OptionallyRequired);
            uploadFieldSet.AddField(ApprovalStatus, string.Empty, false, _fieldTypes, StringFieldType, 0, 0,
                ValueRequiredTypes.OptionallyRequired);

            return Task.FromResult(new ActionResult());
        }

        /// <summary>
        /// Adds no custom fields and returns a default ActionResult, without the message the
        /// accounts payable provider includes.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connectionSettings,
            ClientAuthorisation clientAuthorisation, ISettings uploadSettings, IFieldSet currentFieldSet,
            ICustomFields customFields, CancellationToken cancellationToken)
        {
            return Task.FromResult(new ActionResult());
        }

        /// <summary>
        /// No upload settings are defined; true is returned without reading uploadSettings.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings uploadSettings)
        {
            return true;
        }

        /// <summary>
        /// The attachment upload must come first, because the expense invoice request needs its id.
        /// A failure after that leaves the sent attachment in place, since nothing here removes it.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connectionSettings,
            ClientAuthorisation clientAuthorisation,
            ISettings uploadSettings, IFieldSet uploadFieldSet, UploadFileInfo fileInfo,
            IDocumentReferenceCollection documentReferences, CancellationToken cancellationToken)
        {
            try
            {
                context.Logger.LogDebug("Parsing upload fields");
                // Parsing runs before the client is created, so a value that StringConverter
                // rejects by throwing ends in the catch before anything is sent.
                var createInvoiceOptions = ParseCreateInvoiceOptions(context, uploadFieldSet);
                // The client is disposed on leaving the try block, whether the block ends normally
                // or by an exception.
                using var client = _connector.CreatePrimeClient(context, connectionSettings);
                context.Logger.LogInformation("Uploading expense invoice attachment");
                // Description is passed as the attachment's name argument, alongside Job ID and
                // Attachment Type. The same Description also goes into the invoice request below.
                var attachmentId = await client.UploadAttachment(fileInfo.Name, fileInfo.Stream,
                    createInvoiceOptions.Description,
                    createInvoiceOptions.JobId,
                    createInvoiceOptions.AttachementType,
                    cancellationToken).ConfigureAwait(false);
                context.Logger.LogDebug(
                    "AttachmentId = {AttachmentId}", attachmentId);
                // Any field left blank was never assigned by the parser, so its property here
                // keeps the options object's default. AttachementId is the only value that does
                // not come from the fields.
                var request = new CreateJobExpenseInvoice
                {
                    AccountNumber = createInvoiceOptions.AccountNumber,
                    Amount = createInvoiceOptions.Amount,
                    ApprovalStatus = createInvoiceOptions.ApprovalStatus,
                    AssignedToId = createInvoiceOptions.AssignedToId,
                    AttachementId = attachmentId,
                    Description = createInvoiceOptions.Description,
                    DueDate = createInvoiceOptions.DueDate,
                    IncurredDate = createInvoiceOptions.IncurredDate,
                    InvoiceNumber = createInvoiceOptions.InvoiceNumber,
                    JobExpenseInvoiceStatusName = createInvoiceOptions.JobExpenseInvoiceStatus,
                    JobExpenseInvoiceTypeName = createInvoiceOptions.JobExpenseInvoiceType,
                    JobId = createInvoiceOptions.JobId,
                    NoTax = createInvoiceOptions.NoTax
                };
                context.Logger.LogInformation("Creating expense invoice");
                await client.CreateJobExpenseInvoice(request, cancellationToken).ConfigureAwait(false);
                context.Logger.LogDebug("Expense invoice was created");
                return new ActionResult();
            }
            catch (Exception ex)
            {
                // Catches every exception, cancellation included, logs its full text at Warning
                // level and returns an Error result that holds only the message.
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Error, ex.Message);
            }
        }

        /// <summary>
        /// Reads only uploadFieldSet.BuiltinFields, whereas the accounts payable parser enumerates
        /// the whole field set, so a field outside the built-in list is never considered here.
        /// Blank values are skipped, names are matched exactly, unknown names are ignored, and a
        /// repeated name keeps its last non-empty value. Example: Job ID="J1" with No Tax="" sets
        /// JobId to J1 and leaves NoTax at its default.
        /// </summary>
        private static CreateJobExpenseInvoiceOptions ParseCreateInvoiceOptions(IContext context,
            IFieldSet uploadFieldSet)
        {
            var createInvoiceOptions = new CreateJobExpenseInvoiceOptions();
            foreach (var field in uploadFieldSet.BuiltinFields)
            {
                if (!string.IsNullOrEmpty(field.Value))
                {
                    // Logs every non-blank field at Information level, even one whose name matches
                    // no case below.
                    context.Logger.LogInformation("Setting {FieldName} = {FieldValue}", field.Name, field.Value);
                    switch (field.Name)
                    {
                        case InvoiceNumber:
                            createInvoiceOptions.InvoiceNumber = field.Value;
                            break;
                        case Description:
                            createInvoiceOptions.Description = field.Value;
                            break;
                        case JobId:
                            createInvoiceOptions.JobId = field.Value;
                            break;
                        case AssignedToId:
                            createInvoiceOptions.AssignedToId = field.Value;
                            break;
                        case JobExpenseInvoiceStatus:
                            createInvoiceOptions.JobExpenseInvoiceStatus = field.Value;
                            break;
                        case JobExpenseInvoiceType:
                            createInvoiceOptions.JobExpenseInvoiceType = field.Value;
                            break;
                        case Amount:
                            // Amount, Incurred Date, Due Date and No Tax are converted from text
                            // by StringConverter. A conversion that throws aborts the whole upload
                            // through the catch in UploadDocumentAsync.
                            createInvoiceOptions.Amount = StringConverter.ConvertToDecimal(field.Value);
                            break;
                        case IncurredDate:
                            createInvoiceOptions.IncurredDate = StringConverter.ConvertToDate(field.Value);
                            break;
                        case DueDate:
                            createInvoiceOptions.DueDate = StringConverter.ConvertToDate(field.Value);
                            break;
                        case NoTax:
                            createInvoiceOptions.NoTax = StringConverter.ConvertToBoolean(field.Value);
                            break;
                        case AttachmentType:
                            createInvoiceOptions.AttachementType = field.Value;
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
