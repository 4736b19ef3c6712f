/*
 * Turns an uploaded document into an expense invoice in two calls. GetBuiltinUploadFieldsAsync
 * declares the fields the caller fills in. UploadDocumentAsync then reads those fields into an
 * options object and uploads the file as an attachment. It passes the returned attachment id into
 * a job expense invoice create request. The string constants tie the three steps together, because
 * the same names are used to declare fields and to match them when parsing. Any exception along
 * the way is logged and returned as an ErrProvider result rather than thrown.
 */
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;
using PriraTor.Connectors.TalnoRel.Common;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Shared.Core;

using Microsoft.Extensions.Logging;

using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.TalnoRel.Service.Actions;

/// <summary>
/// Upload action that takes its whole configuration from built-in fields and adds no custom fields
/// or settings of its own.
/// </summary>
internal class BuiltinExpenseInvoiceUploadProvider : IUpload
{
    /// <summary>
    /// Each constant is both the field name registered with the field set and the case label in
    /// ParseCreateInvoiceOptions, so renaming one side alone stops that value from being read.
    /// </summary>
    private const string NEWDATE = "NEWDATE";
    private const string INVOICENUMBER = "INVOICENUMBER";
    private const string DESCRIPTION = "DESCRIPTION";
    private const string JOBID = "JOBID";
    private const string ASSIGNEDTOID = "ASSIGNEDTOID";
    private const string JOBEXPENSEINVOICESTATUS = "JOBEXPENSEINVOICESTATUS";
    private const string JOBEXPENSEINVOICETYPE = "JOBEXPENSEINVOICETYPE";
    private const string AMOUNT = "AMOUNT";
    private const string INVDATE = "INVDATE";
    private const string DUEDATE = "DUEDATE";
    private const string NOTAX = "NOTAX";
    private const string ATTACHMENTTYPE = "ATTACHMENTTYPE";
    private const string ACCOUNTNUMBER = "ACCOUNTNUMBER";
    private const string APPROVAL_STATUS = "APPROVALSTATUS";

    private const string STRING_FIELD_TYPE = "String";

    private readonly Connector _connector;
    /// <summary>
    /// A single-element list, so every declared field offers String as its only type.
    /// </summary>
    private readonly string[] FIELD_TYPES = new[] { STRING_FIELD_TYPE };

    public BuiltinExpenseInvoiceUploadProvider(Connector connector) => _connector = connector;

    /// <summary>
    /// Registers the fixed list of invoice fields on the supplied field set and does no I/O, so it
    /// completes synchronously through Task.FromResult.
    /// </summary>
    public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, Sdk.Service.Authorisation.ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
    {
        // Every field uses an empty second argument, false for the third and String as its type;
        // only INVOICENUMBER passes 50 for the two numeric arguments where the rest pass 0.
        upload_field_set.AddField(INVOICENUMBER, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 50, 50, ValueRequiredTypes.Required);
        upload_field_set.AddField(NEWDATE, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required);
        upload_field_set.AddField(DESCRIPTION, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required);
        upload_field_set.AddField(JOBID, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required);
        upload_field_set.AddField(ASSIGNEDTOID, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required);
        upload_field_set.AddField(JOBEXPENSEINVOICESTATUS, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required);
        upload_field_set.AddField(JOBEXPENSEINVOICETYPE, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required);
        upload_field_set.AddField(AMOUNT, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required);
        upload_field_set.AddField(INVDATE, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required);
        upload_field_set.AddField(DUEDATE, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required);
        upload_field_set.AddField(NOTAX, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required);
        upload_field_set.AddField(ATTACHMENTTYPE, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required);
        // ACCOUNTNUMBER and APPROVAL_STATUS are registered as InUse, while every field above is
        // Required.
        upload_field_set.AddField(ACCOUNTNUMBER, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.InUse);
        upload_field_set.AddField(APPROVAL_STATUS, string.Empty, false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.InUse);

        return Task.FromResult(new ActionResult());
    }

    /// <summary>
    /// No custom fields are offered; it returns an empty ActionResult without touching the current
    /// field set.
    /// </summary>
    public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, Sdk.Service.Authorisation.ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token) => Task.FromResult(new ActionResult());

    /// <summary>
    /// Declares no upload settings and reports success.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings upload_settings) => true;

    /// <summary>
    /// Parses the fields, uploads the file, then creates the invoice that references it;
    /// document_path is the only input besides the fields, and the index file and document
    /// references are not read.
    /// </summary>
    public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, Sdk.Service.Authorisation.ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
    {
        try
        {
            context.Logger.LogDebug("Parsing upload fields");
            // Parsing runs before the client is created, so an exception thrown while converting a
            // field value reaches the catch below without any network call.
            var create_invoice_options = ParseCreateInvoiceOptions(context, upload_field_set);

            // The client is disposed when the method exits, after both awaited calls below.
            using var client = _connector.CreatePrimeClient(context, connection_settings);

            context.Logger.LogInformation("Uploading expense invoice attachment");

            // The attachment must be uploaded first because the invoice request needs the id it
            // returns; the description, job id and attachment type come from the parsed fields.
            var attachmentId = await client.UploadAttachment(document_path,
                                                             create_invoice_options.Description,
                                                             create_invoice_options.JobId,
                                                             create_invoice_options.AttachementType,
                                                             cancellation_token).ConfigureAwait(false);
            context.Logger.LogDebug("AttachmentId = {AttachmentId}", attachmentId);

            // Copies the parsed options one to one into the request, with NEWDATE surfacing here
            // as IncurredDate and the type and status names passed as plain strings.
            var request = new CreateJobExpenseInvoice
            {
                AccountNumber = create_invoice_options.AccountNumber,
                Amount = create_invoice_options.Amount,
                ApprovalStatus = create_invoice_options.ApprovalStatus,
                AssignedToId = create_invoice_options.AssignedToId,
                AttachementId = attachmentId,
                Description = create_invoice_options.Description,
                DueDate = create_invoice_options.DueDate,
                IncurredDate = create_invoice_options.IncurredDate,
                InvoiceNumber = create_invoice_options.InvoiceNumber,
                JobExpenseInvoiceStatusName = create_invoice_options.JobExpenseInvoiceStatus,
                JobExpenseInvoiceTypeName = create_invoice_options.JobExpenseInvoiceType,
                JobId = create_invoice_options.JobId,
                NoTax = create_invoice_options.NoTax
            };

            context.Logger.LogInformation("Creating expense invoice");
            // If this call throws, the catch reports ErrProvider even though the attachment upload
            // above has already completed.
            await client.CreateJobExpenseInvoice(request, cancellation_token).ConfigureAwait(false);

            context.Logger.LogDebug("Expense invoice was created");

            return new ActionResult();
        }
        catch (System.Exception ex)
        {
            // The full exception text goes to the log at warning level, while the caller receives
            // only ex.Message with the ErrProvider status.
            context.Logger.LogWarning(ex, ex.ToString());
            return new ActionResult(StatusCodes.ErrProvider, ex.Message);
        }
    }

    /// <summary>
    /// Builds the options by walking the built-in fields once and copying each recognised,
    /// non-empty value onto the matching property.
    /// </summary>
    private static CreateJobExpenseInvoiceOptions ParseCreateInvoiceOptions(IContext context, IFieldSet upload_field_set)
    {
        CreateJobExpenseInvoiceOptions options = new();

        foreach (var field in upload_field_set.BuiltinFields)
        {
            // Null or empty values are skipped, so the matching option keeps whatever default a
            // new CreateJobExpenseInvoiceOptions has.
            if (string.IsNullOrEmpty(field.Value))
            {
                continue;
            }

            // Logs every non-empty field name and value at information level.
            context.Logger.LogInformation("Setting {FieldName} = {FieldValue}", field.Name, field.Value);

            // Names are matched exactly and case-sensitively against the constants; if a name
            // appears twice, the later field overwrites the earlier one.
            switch (field.Name)
            {
                case INVOICENUMBER:
                    options.InvoiceNumber = field.Value;
                    break;
                case DESCRIPTION:
                    options.Description = field.Value;
                    break;
                case JOBID:
                    options.JobId = field.Value;
                    break;
                case ASSIGNEDTOID:
                    options.AssignedToId = field.Value;
                    break;
                case JOBEXPENSEINVOICESTATUS:
                    options.JobExpenseInvoiceStatus = field.Value;
                    break;
                case JOBEXPENSEINVOICETYPE:
                    options.JobExpenseInvoiceType = field.Value;
                    break;
                case AMOUNT:
                    // AMOUNT, NEWDATE, DUEDATE and NOTAX are converted from text here; if a
                    // conversion throws, the whole upload fails through UploadDocumentAsync's
                    // catch.
                    options.Amount = StringConverter.ConvertToDecimal(field.Value);
                    break;
                case NEWDATE:
                    options.IncurredDate = StringConverter.ConvertToDate(field.Value);
                    break;
                case DUEDATE:
                    options.DueDate = StringConverter.ConvertToDate(field.Value);
                    break;
                case NOTAX:
                    options.NoTax = StringConverter.ConvertToBoolean(field.Value);
                    break;
                case ATTACHMENTTYPE:
                    options.AttachementType = field.Value;
                    break;
                case ACCOUNTNUMBER:
                    options.AccountNumber = field.Value;
                    break;
                case APPROVAL_STATUS:
                    options.ApprovalStatus = field.Value;
                    break;
                // Field names without a case, including any extra fields in the set, are ignored.
                default:
                    break;
            }
        }

        return options;
    }
}
