/*
 * Builds an MYOB AccountRight receive-money transaction from an upload job's field values and
 * inserts it through the connector's API client. GetBuiltinUploadFieldsAsync declares the header
 * fields and a "Lines" field set. That set has a "Line" template and one starting instance,
 * "Line[1]". UploadDocumentAsync reads the same names back, so the HeaderFieldNames and
 * LineFieldNames constants are the shared contract between declaration and upload. An upload gets
 * a client, fills the header, fills each line in natural name order, inserts the transaction and
 * records its UID as a document reference. Failures come back as ActionResult status codes instead
 * of propagating.
 */
using PriraTor.Connectors.MyobAccountRight.Library;
using PriraTor.Connectors.MyobAccountRight.Shared.Upload;
using PriraTor.Connectors.MyobAccountRight.Utils;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Collections;
using Microsoft.Extensions.Logging;
using MYOB.AccountRight.SDK.Contracts.Version2.Banking;
using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;

namespace PriraTor.Connectors.MyobAccountRight.Service.Actions;

/// <summary>
/// Upload action for receive-money transactions, holding only the connector it uses to obtain an
/// API client per upload call.
/// </summary>
internal class ReceiveMoneyUploadProvider : IUpload
{
    /// <summary>
    /// Connector that supplies the ApiClient in UploadDocumentAsync; it is set once in the
    /// constructor and not replaced.
    /// </summary>
    private readonly Connector _connector;

    /// <summary>
    /// Setup the Upload constructor.
    /// </summary>
    /// <remarks>
    /// Store the method arguments as private fields so that they are available in all methods.
    /// </remarks>
    public ReceiveMoneyUploadProvider(Connector connector)
    {
        _connector = connector;
    }

    /// <summary>
    /// Setting up configuration pages.
    /// This method is not used, yet is required because the interface mandates all methods to be implemented.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings upload_settings)
    {
        // No upload settings are declared, so this always reports success.
        return true;
    }

    /// <summary>
    /// Used to configure the built-in upload fields.
    /// </summary>
    public async Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
    {
        // Arbitrary names are turned off, so only the names declared below can reach the switch
        // statements in UploadDocumentAsync.
        upload_field_set.AvailableFieldTypes = UploadFieldTypes.CommonTypes;
        upload_field_set.AllowArbitraryFieldNameEntry = false;

        // Every header field accepts string types except Date, which takes date types; fields
        // differ only in the requiredType they pass.
        upload_field_set.AddField(HeaderFieldNames.DepositTo, "", isOptional: false, fieldTypes: UploadFieldTypes.StringTypes, defaultType: "String", minLength: 0, maxLength: 255, requiredType: ValueRequiredTypes.UploadJobNotRequired);
        upload_field_set.AddField(HeaderFieldNames.Account, "", isOptional: false, fieldTypes: UploadFieldTypes.StringTypes, defaultType: "String", minLength: 0, maxLength: 255, requiredType: ValueRequiredTypes.UploadJobNotRequired);
        upload_field_set.AddField(HeaderFieldNames.Contact, "", isOptional: false, fieldTypes: UploadFieldTypes.StringTypes, defaultType: "String", minLength: 0, maxLength: 255, requiredType: ValueRequiredTypes.UploadJobRequired);
        upload_field_set.AddField(HeaderFieldNames.ReceiptNumber, "", isOptional: false, fieldTypes: UploadFieldTypes.StringTypes, defaultType: "String", minLength: 0, maxLength: 255, requiredType: ValueRequiredTypes.UploadJobRequired);
        upload_field_set.AddField(HeaderFieldNames.Date, "", isOptional: false, fieldTypes: UploadFieldTypes.DateTypes, defaultType: "Date", minLength: 0, maxLength: 255, requiredType: ValueRequiredTypes.UploadJobNotRequired);
        upload_field_set.AddField(HeaderFieldNames.IsTaxInclusive, "", isOptional: false, fieldTypes: UploadFieldTypes.StringTypes, defaultType: "String", minLength: 0, maxLength: 255, requiredType: ValueRequiredTypes.UploadJobRequired);
        upload_field_set.AddField(HeaderFieldNames.PaymentMethod, "", isOptional: false, fieldTypes: UploadFieldTypes.StringTypes, defaultType: "String", minLength: 0, maxLength: 255, requiredType: ValueRequiredTypes.UploadJobRequired);
        upload_field_set.AddField(HeaderFieldNames.Memo, "", isOptional: false, fieldTypes: UploadFieldTypes.StringTypes, defaultType: "String", minLength: 0, maxLength: 255, requiredType: ValueRequiredTypes.UploadJobNotRequired);
        upload_field_set.AddField(HeaderFieldNames.Category, "", isOptional: false, fieldTypes: UploadFieldTypes.StringTypes, defaultType: "String", minLength: 0, maxLength: 255, requiredType: ValueRequiredTypes.UploadJobRequired);

        // Lines is a group of field sets rather than a single value, which is why the header
        // switch has no case for it.
        var lines = upload_field_set.AddFieldSet(HeaderFieldNames.Lines, UploadFieldTypes.CommonTypes, true, ValueRequiredTypes.UploadJobNotRequired);
        // Every line must be built from this template; UploadDocumentAsync skips any line field
        // set whose TemplateName is not "Line".
        var templateLine = lines.Templates.AddFieldSet("Line", UploadFieldTypes.CommonTypes, false, ValueRequiredTypes.UploadJobRequired);

        templateLine.AddField(LineFieldNames.Account, "", isOptional: false, fieldTypes: UploadFieldTypes.StringTypes, defaultType: "String", minLength: 0, maxLength: 0, requiredType: ValueRequiredTypes.UploadJobRequired);
        templateLine.AddField(LineFieldNames.Amount, "", isOptional: false, fieldTypes: UploadFieldTypes.DecimalTypes, defaultType: "Decimal", minLength: 0, maxLength: 255, requiredType: ValueRequiredTypes.UploadJobRequired);
        templateLine.AddField(LineFieldNames.Job, "", isOptional: false, fieldTypes: UploadFieldTypes.StringTypes, defaultType: "String", minLength: 0, maxLength: 255, requiredType: ValueRequiredTypes.UploadJobRequired);
        templateLine.AddField(LineFieldNames.Memo, "", isOptional: false, fieldTypes: UploadFieldTypes.StringTypes, defaultType: "String", minLength: 0, maxLength: 255, requiredType: ValueRequiredTypes.UploadJobNotRequired);
        templateLine.AddField(LineFieldNames.TaxCode, "", isOptional: false, fieldTypes: UploadFieldTypes.StringTypes, defaultType: "String", minLength: 0, maxLength: 255, requiredType: ValueRequiredTypes.UploadJobNotRequired);

        // Starts the job with one line instance built from the template; further instances such as
        // "Line[2]" follow the same template.
        lines.AddFieldSet("Line[1]", templateLine, ValueRequiredTypes.UploadJobNotRequired);

        // No asynchronous work happens here, so an already completed result is awaited.
        return await new ValueTask<ActionResult>(new ActionResult(StatusCodes.OK)).ConfigureAwait(false);
    }

    /// <summary>
    /// Used to enter any custom fields manually.
    /// This method is not used, yet is required because the interface mandates all methods to be implemented.
    /// </summary>
    public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
    {
        // There are no custom fields, so success is returned without touching current_field_set.
        return await new ValueTask<ActionResult>(new ActionResult(StatusCodes.OK)).ConfigureAwait(false);
    }

    /// <summary>
    /// The upload method called during a job
    /// </summary>
    public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
    {
        try
        {
            // Stops before any field is read when no client is available, passing the
            // interactive-authorisation flag back so the caller can see that sign-in is needed.
            var statusCode = _connector.GetOrCreateClient(context.Logger, connection_settings, client_authorisation, out ApiClient client, out var interactiveAuthorisationRequired, out var message);
            if (statusCode != StatusCodes.OK)
            {
                return new ActionResult(statusCode, message) { InteractiveAuthorisationRequired = interactiveAuthorisationRequired };
            }

            context.Logger.LogInformation("Processing header fields");

            var transaction = new ReceiveMoneyTxn();

            // Process header fields
            foreach (var field in upload_field_set.BuiltinFields)
            {
                // Empty values are skipped, so the property keeps its default instead of becoming
                // an empty string; for example, a blank Memo leaves transaction.Memo unset.
                if (string.IsNullOrEmpty(field.Value)) continue;
                context.Logger.LogInformation($"Setting header field '{field.Name}' = '{field.Value}'");
                // Names with no case here are ignored without a log entry.
                switch (field.Name)
                {
                    case HeaderFieldNames.Account:
                        transaction.Account = new AccountLink();
                        // Account values go through UploadHelper with the client, whereas Category
                        // and Contact below are converted straight to a GUID, so those two fields
                        // must already hold a UID.
                        transaction.Account.UID = UploadHelper.GetAccountUidFromFieldValue(context.Logger, client, field.Value);
                        break;
                    case HeaderFieldNames.Category:
                        transaction.Category = new CategoryLink();
                        transaction.Category.UID = field.Value.ConvertToGuid();
                        break;
                    case HeaderFieldNames.Contact:
                        transaction.Contact = new CardLink();
                        transaction.Contact.UID = field.Value.ConvertToGuid();
                        break;
                    case HeaderFieldNames.Date:
                        transaction.Date = field.Value.ConvertToDate();
                        break;
                    case HeaderFieldNames.DepositTo:
                        // DepositTo is parsed into the DepositTo enum by GetValue rather than
                        // stored as text.
                        transaction.DepositTo = field.Value.GetValue<DepositTo>();
                        break;
                    case HeaderFieldNames.IsTaxInclusive:
                        transaction.IsTaxInclusive = field.Value.ConvertToBoolean();
                        break;
                    case HeaderFieldNames.Memo:
                        transaction.Memo = field.Value;
                        break;
                    case HeaderFieldNames.PaymentMethod:
                        transaction.PaymentMethod = field.Value;
                        break;
                    case HeaderFieldNames.ReceiptNumber:
                        transaction.ReceiptNumber = field.Value;
                        break;
                }
            }

            context.Logger.LogInformation("Processing line fields");

            // Process the line fields
            var lines = new List<ReceiveMoneyTxnLine>();
            // NaturalComparer orders by number within the name, so "Line[2]" comes before
            // "Line[10]"; an ordinal sort would put "Line[10]" first and reorder the transaction
            // lines.
            foreach (var fieldSet in upload_field_set.FieldSets[HeaderFieldNames.Lines].FieldSets.OrderBy(field => field.Name, new NaturalComparer()))
            {
                // Ignored line sets are not added to the list, so they do not count toward line
                // numbers.
                if (fieldSet.IsIgnored)
                {
                    context.Logger.LogInformation("Skipping '" + fieldSet.Name + "', field set is ignored");
                    continue;
                }

                // A field set made from any other template is skipped with a warning, not treated
                // as an error.
                if (fieldSet.Definition.TemplateName != "Line")
                {
                    context.Logger.LogWarning("Skipping '" + fieldSet.Name + "', field set must derive from template 'Line'");
                    continue;
                }

                context.Logger.LogInformation("Processing '" + fieldSet.Name + "'");

                var line = new ReceiveMoneyTxnLine();
                // The line is added before its fields are read, so lineNo is its 1-based position
                // among accepted lines; if "Line[1]" is ignored, "Line[2]" is logged as line #1.
                lines.Add(line);

                var lineNo = lines.Count;

                foreach (var field in fieldSet.BuiltinFields)
                {
                    // As with the header, empty values leave the line property at its default.
                    if (string.IsNullOrEmpty(field.Value)) continue;
                    context.Logger.LogInformation($"Line #{lineNo}: Setting field '{field.Name}' = '{field.Value}'");
                    switch (field.Name)
                    {
                        case LineFieldNames.Account:
                            line.Account = new AccountLink();
                            line.Account.UID = UploadHelper.GetAccountUidFromFieldValue(context.Logger, client, field.Value);
                            break;

                        case LineFieldNames.Amount:
                            // ConvertToCurrency parses the text into the numeric Amount; a value
                            // that cannot be parsed ends in the catch block below.
                            line.Amount = field.Value.ConvertToCurrency();
                            break;

                        case LineFieldNames.Job:
                            line.Job = new JobLink();
                            // Job and TaxCode are resolved to UIDs through UploadHelper lookups
                            // against the client, like Account.
                            line.Job.UID = UploadHelper.GetJobUidFromFieldValue(context.Logger, client, field.Value);
                            break;

                        case LineFieldNames.Memo:
                            line.Memo = field.Value;
                            break;

                        case LineFieldNames.TaxCode:
                            line.TaxCode = new TaxCodeLink();
                            line.TaxCode.UID = UploadHelper.GetTaxCodeUidFromFieldValue(context.Logger, client, field.Value);
                            break;
                    }
                }
            }
            context.Logger.LogInformation($"Line Count = {lines.Count}");
            // The list is attached only after every line set has been processed; with no accepted
            // lines, the transaction is sent with an empty list.
            transaction.Lines = lines;

            // When the insert fails, its message is returned as DestinationError, and no document
            // reference is added.
            if (!client.InsertReceiveMoneyTransaction(transaction, out var transactionUid, out message))
            {
                return new ActionResult(StatusCodes.DestinationError, message);
            }

            // The new transaction UID is passed as a string in each of the three value arguments,
            // under the name "TransactionUid".
            document_references.Add("TransactionUid", "Transaction UID", transactionUid.ToString(), transactionUid.ToString(), transactionUid.ToString(), DocumentReferenceTypes.String);

            // Reached only after a successful insert and after the reference has been recorded.
            return await new ValueTask<ActionResult>(new ActionResult(StatusCodes.OK)).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // Any exception from client creation, lookups, conversions or the insert is logged in
            // full. It is then returned as DestinationError with the method name prefixed to its
            // message.
            context.Logger.LogWarning(ex, ex.ToString());
            return new ActionResult(StatusCodes.DestinationError, $"{nameof(UploadDocumentAsync)} Ex: " + ex.Message);
        }
    }

    /// <summary>
    /// The definition of the various field names used in MYOB
    /// </summary>
    private static class HeaderFieldNames
    {
        /// <summary>
        /// These values are both the names declared in GetBuiltinUploadFieldsAsync and the keys
        /// matched in UploadDocumentAsync, so changing one renames the field in both places at
        /// once.
        /// </summary>
        public const string Account = nameof(Account);
        public const string Category = nameof(Category);
        public const string Contact = nameof(Contact);
        public const string Date = nameof(Date);
        /// <summary>
        /// Multi-word names are literal strings containing spaces, while single-word names use
        /// nameof and equal their identifier.
        /// </summary>
        public const string DepositTo = "Desposit To";
        public const string IsTaxInclusive = "Is Tax Inclusive";
        /// <summary>
        /// Names the line field set itself; it is looked up through FieldSets, not read as a header
        /// value.
        /// </summary>
        public const string Lines = nameof(Lines);
        public const string Memo = nameof(Memo);
        public const string PaymentMethod = "Payment Method";
        public const string ReceiptNumber = "Receipt Number";
    }

    /// <summary>
    /// The definition of the various field names used in MYOB
    /// </summary>
    private static class LineFieldNames
    {
        /// <summary>
        /// Line field names, matched against each line's BuiltinFields; Account and Memo share
        /// their text with the header constants but are compared separately.
        /// </summary>
        public const string Account = nameof(Account);
        public const string Amount = nameof(Amount);
        public const string Job = nameof(Job);
        public const string Memo = nameof(Memo);
        /// <summary>
        /// The only line name with a space, so it must be entered exactly as "Tax Code".
        /// </summary>
        public const string TaxCode = "Tax Code";
    }
}
