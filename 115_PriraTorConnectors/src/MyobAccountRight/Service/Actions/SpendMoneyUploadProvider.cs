/*
 * Maps an uploaded document's field values onto a MYOB SpendMoneyTxn and submits it.
 * GetBuiltinUploadFieldsAsync declares the accepted header fields and a cardinal "Lines" set whose
 * "Line" template has one instance, "Line[1]". UploadDocumentAsync obtains an API client through
 * the connector and copies the non-empty header values onto the transaction. It then builds one
 * line for each non-ignored set derived from the "Line" template and inserts the transaction. On
 * success the returned UID is recorded as a document reference; a failed insert or any exception
 * becomes a RejectDocument result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Collections;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.MyobAccountRight.Library;
using PriraTor.Connectors.MyobAccountRight.Shared.Upload;
using PriraTor.Connectors.MyobAccountRight.Utils;
using MYOB.AccountRight.SDK.Contracts.Version2.Banking;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;
using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.MyobAccountRight.Service.Actions;

class SpendMoneyUploadProvider :
    IUpload
{
  // --------------------------------------------------------------------------------------------
  // Contructors...
  // --------------------------------------------------------------------------------------------

  public SpendMoneyUploadProvider( 
    Connector connector )
  {
    // The connector supplies the API client; it is asked for one on every upload call.
    _connector = connector;
  }

  // --------------------------------------------------------------------------------------------
  // IUpload Methods...
  // --------------------------------------------------------------------------------------------

  public bool SettingDefinitions( 
    IContext context,
    ISettings upload_settings )
  {
    // Always returns true; this upload defines no settings of its own.
    return true;
  }

  public async Task<ActionResult> GetBuiltinUploadFieldsAsync(
    IContext context,
    ISettings connection_settings,
    ClientAuthorisation client_authorisation,
    ISettings upload_settings,
    IFieldSetDefinition upload_field_set,
    CancellationToken cancellation_token )
  {
    // Define the type of upload which determines shape of the data structure...
    upload_field_set.AvailableFieldTypes = UploadFieldTypes.CommonTypes;
    // Only the names declared below are offered, so the switches in UploadDocumentAsync cover
    // every accepted field.
    upload_field_set.AllowArbitraryFieldNameEntry = false;

    // Header Fields

    upload_field_set.AddField( HeaderFieldNames.PayFrom, "", required: false, UploadFieldTypes.StringTypes, "String", minimum_length: 0, maximum_length: 255, value_required: ValueRequiredTypes.Custom );
    // Pay From, Account, Date and Memo use ValueRequiredTypes.Custom; the other header fields use
    // Never.
    upload_field_set.AddField( HeaderFieldNames.Account, "", required: false, UploadFieldTypes.StringTypes, "String", minimum_length: 0, maximum_length: 255, value_required: ValueRequiredTypes.Custom );
    upload_field_set.AddField( HeaderFieldNames.Category, "", required: false, UploadFieldTypes.StringTypes, "String", minimum_length: 0, maximum_length: 255, value_required: ValueRequiredTypes.Never );
    upload_field_set.AddField( HeaderFieldNames.ChequePrinted, "", required: false, UploadFieldTypes.StringTypes, "String", minimum_length: 0, maximum_length: 255, value_required: ValueRequiredTypes.Never );
    upload_field_set.AddField( HeaderFieldNames.Contact, "", required: false, UploadFieldTypes.StringTypes, "String", minimum_length: 0, maximum_length: 255, value_required: ValueRequiredTypes.Never );
    upload_field_set.AddField( HeaderFieldNames.Date, "", required: false, UploadFieldTypes.DateTypes, "Date", minimum_length: 0, maximum_length: 255, value_required: ValueRequiredTypes.Custom );
    upload_field_set.AddField( HeaderFieldNames.DeliveryStatus, "", required: false, UploadFieldTypes.StringTypes, "String", minimum_length: 0, maximum_length: 255, value_required: ValueRequiredTypes.Never );
    upload_field_set.AddField( HeaderFieldNames.IsTaxInclusive, "", required: false, UploadFieldTypes.StringTypes, "String", minimum_length: 0, maximum_length: 255, value_required: ValueRequiredTypes.Never );
    upload_field_set.AddField( HeaderFieldNames.Memo, "", required: false, UploadFieldTypes.StringTypes, "String", minimum_length: 0, maximum_length: 255, value_required: ValueRequiredTypes.Custom );
    upload_field_set.AddField( HeaderFieldNames.PaymentNumber, "", required: false, UploadFieldTypes.StringTypes, "String", minimum_length: 0, maximum_length: 255, value_required: ValueRequiredTypes.Never );
    upload_field_set.AddField( HeaderFieldNames.PayeeAddress, "", required: false, UploadFieldTypes.StringTypes, "String", minimum_length: 0, maximum_length: 255, value_required: ValueRequiredTypes.Never );
    upload_field_set.AddField( HeaderFieldNames.StatementReference, "", required: false, UploadFieldTypes.StringTypes, "String", minimum_length: 0, maximum_length: 255, value_required: ValueRequiredTypes.Never );
    upload_field_set.AddField( HeaderFieldNames.StatementCode, "", required: false, UploadFieldTypes.StringTypes, "String", minimum_length: 0, maximum_length: 255, value_required: ValueRequiredTypes.Never );
    upload_field_set.AddField( HeaderFieldNames.StatementParticulars, "", required: false, UploadFieldTypes.StringTypes, "String", minimum_length: 0, maximum_length: 255, value_required: ValueRequiredTypes.Never );

    // Line Fields

    var lines_set = upload_field_set.AddFieldSet( HeaderFieldNames.Lines, UploadFieldTypes.CommonTypes, is_cardinal: true, ValueRequiredTypes.Custom );

    // The template is not itself an upload line; concrete sets are created from it, and
    // UploadDocumentAsync accepts only sets whose TemplateName is "Line".
    var line_template = lines_set.Templates.AddFieldSet( "Line", UploadFieldTypes.CommonTypes, is_cardinal: false, ValueRequiredTypes.Never );

    line_template.AddField( LineFieldNames.Account, "", required: false, UploadFieldTypes.StringTypes, "String", minimum_length: 0, maximum_length: 0, value_required: ValueRequiredTypes.Never );
    line_template.AddField( LineFieldNames.Amount, "", required: false, UploadFieldTypes.DecimalTypes, "Decimal", minimum_length: 0, maximum_length: 255, value_required: ValueRequiredTypes.Never );
    line_template.AddField( LineFieldNames.Job, "", required: false, UploadFieldTypes.StringTypes, "String", minimum_length: 0, maximum_length: 255, value_required: ValueRequiredTypes.Never );
    line_template.AddField( LineFieldNames.Memo, "", required: false, UploadFieldTypes.StringTypes, "String", minimum_length: 0, maximum_length: 255, value_required: ValueRequiredTypes.Custom );
    line_template.AddField( LineFieldNames.TaxCode, "", required: false, UploadFieldTypes.StringTypes, "String", minimum_length: 0, maximum_length: 255, value_required: ValueRequiredTypes.Custom );

    // Seeds one concrete line set from the template, so the field set starts with a single line.
    lines_set.AddFieldSet( "Line[1]", line_template, ValueRequiredTypes.Custom );

    return new ActionResult();
  }

  public async Task<ActionResult> GetCustomUploadFieldsAsync(
    IContext context,
    ISettings connection_settings,
    ClientAuthorisation client_authorisation,
    ISettings upload_settings,
    IFieldSet current_field_set,
    ICustomFields custom_fields,
    CancellationToken cancellation_token)
  {
    return new ActionResult();
  }

  public async Task<ActionResult> UploadDocumentAsync(
    IContext context,
    ISettings connection_settings,
    ClientAuthorisation client_authorisation,
    ISettings upload_settings,
    IFieldSet upload_field_set,
    string document_path,
    string index_file_path,
    IDocumentReferenceCollection document_references,
    CancellationToken cancellation_token)
  {
    // Failures from client creation, value conversion, lookups or the insert all land in the catch
    // below and are reported as RejectDocument.
    try
    {
      // Obtain a valid client by name & configuration...
      var result = _connector.GetOrCreateClient(
        context.Logger, connection_settings, client_authorisation, out var api_client, out var additional_auth_required, out var status_message );

      // Any non-default status is returned unchanged, together with whether interactive
      // authorisation is needed, before any fields are read.
      if ( result != StatusCodes.Default )
      {
        return new ActionResult( result, status_message) { InteractiveAuthorisationRequired = additional_auth_required }; 
      }

      context.Logger.LogInformation( "Processing header fields");

      // Setup the header...

      var txn = new SpendMoneyTxn();

      foreach ( var tgt_field in upload_field_set.BuiltinFields )
      {
        // Interpolating the value turns null into an empty string, so null and empty values are
        // both skipped and those transaction properties keep their defaults.
        if (!string.IsNullOrEmpty($"{tgt_field.Value}"))
        {
          context.Logger.LogInformation( $"Setting header field '{tgt_field.Name}' = '{tgt_field.Value}'");

          // Field names are matched by exact string against HeaderFieldNames; a name without a
          // case is ignored silently.
          switch (tgt_field.Name)
          {
            case HeaderFieldNames.Account:
              txn.Account = new AccountLink();
              // The account value is resolved to a UID through the API client, whereas Category
              // and Contact below are parsed directly as GUIDs with no lookup.
              txn.Account.UID = UploadHelper.GetAccountUidFromFieldValue( context.Logger, api_client, tgt_field.Value );
              break;

            case HeaderFieldNames.Category:
              txn.Category = new CategoryLink();               
              txn.Category.UID = StringConverter.ConvertToGuid( tgt_field.Value );
              break;

            case HeaderFieldNames.ChequePrinted:
              txn.ChequePrinted = StringConverter.ConvertToBoolean( tgt_field.Value );
              break;

            case HeaderFieldNames.Contact:
              txn.Contact = new CardLink();
              txn.Contact.UID = StringConverter.ConvertToGuid( tgt_field.Value );
              break;

            case HeaderFieldNames.Date:
              txn.Date = StringConverter.ConvertToDate( tgt_field.Value );
              break;

            case HeaderFieldNames.DeliveryStatus:
              // Delivery Status and Pay From are parsed by name into their MYOB enums through
              // EnumUtil.
              txn.DeliveryStatus = EnumUtil.GetValue<DocumentAction>( tgt_field.Value );
              break;

            case HeaderFieldNames.PayFrom:
              txn.PayFrom = EnumUtil.GetValue<PayFrom>( tgt_field.Value);
              break;

            case HeaderFieldNames.IsTaxInclusive:
              txn.IsTaxInclusive = StringConverter.ConvertToBoolean( tgt_field.Value );
              break;

            case HeaderFieldNames.Memo:
              txn.Memo = tgt_field.Value;
              break;

            case HeaderFieldNames.PayeeAddress:
              txn.PayeeAddress = tgt_field.Value;
              break;

            case HeaderFieldNames.PaymentNumber:
              txn.PaymentNumber = tgt_field.Value;
              break;

            case HeaderFieldNames.StatementReference:
              txn.StatementReference = tgt_field.Value;
              break;

            case HeaderFieldNames.StatementCode:
              txn.StatementCode = tgt_field.Value;
              break;

            case HeaderFieldNames.StatementParticulars:
              txn.StatementParticulars = tgt_field.Value;
              break;
          }
        }        
      }

      // Process details, customized following the data structure required...

      context.Logger.LogInformation("Processing line fields");

      var lines = new List<SpendMoneyTxnLine>();

      // Line sets are sorted by name with NaturalComparer, and that order decides the order in
      // which lines are appended to the transaction.
      foreach ( var set in upload_field_set.FieldSets[ HeaderFieldNames.Lines ].FieldSets.OrderBy( @field => @field.Name, new NaturalComparer() ) )
      {
        if ( set.IsIgnored )
        {
          context.Logger.LogInformation("Skipping '" + set.Name + "', field set is ignored");

          continue;
        }

        // Only sets built from the "Line" template become transaction lines; any other set is
        // logged as a warning and skipped.
        if ( set.Definition.TemplateName == "Line" )
        {
          context.Logger.LogInformation("Processing '" + set.Name + "'");

          var line = new SpendMoneyTxnLine();
          // The line is added before its fields are filled, so id is its 1-based position among
          // accepted lines. Ignored or skipped sets do not advance it, and it is used only in log
          // messages.
          lines.Add( line );
          var id = lines.Count;

          foreach ( var tgt_field in set.BuiltinFields )
          {
            if (!string.IsNullOrEmpty($"{tgt_field.Value}"))
            {
              context.Logger.LogInformation( $"Line #{id}: Setting field '{tgt_field.Name}' = '{tgt_field.Value}'");

              switch (tgt_field.Name)
              {
                case LineFieldNames.Account:
                  line.Account = new AccountLink();
                  // Account, Job and Tax Code values are each resolved to a MYOB UID through
                  // UploadHelper with the same API client.
                  line.Account.UID = UploadHelper.GetAccountUidFromFieldValue(context.Logger, api_client, tgt_field.Value);
                  break;
                case LineFieldNames.Amount:
                  line.Amount = StringConverter.ConvertToCurrency( tgt_field.Value );
                  break;

                case LineFieldNames.Job:
                  line.Job = new JobLink();
                  line.Job.UID = UploadHelper.GetJobUidFromFieldValue(context.Logger, api_client, tgt_field.Value);
                  break;

                case LineFieldNames.Memo:
                  line.Memo = tgt_field.Value;
                  break;

                case LineFieldNames.TaxCode:
                  line.TaxCode = new TaxCodeLink();
                  line.TaxCode.UID = UploadHelper.GetTaxCodeUidFromFieldValue( context.Logger, api_client, tgt_field.Value );
                  break;
              }
            }
          }
        }
        else
        {
          context.Logger.LogWarning( $"Skipping '{set.Name}', field set must derive from template 'Line'" );
        }
      }

      context.Logger.LogInformation( $"Line Count = {lines.Count}" );

      // Assigned even when no line set qualified, in which case the transaction is submitted with
      // an empty line list.
      txn.Lines = lines;

      // Submit the transaction...

      if (
        api_client.InsertSpendMoneyTransaction(
          txn,
          out var uid,
          out string err_request ) )
      {
        // The same UID string fills all three value slots of the reference, under the key
        // "TransactionUid".
        document_references.Add( "TransactionUid", "Transaction UID", $"{uid}", $"{uid}", $"{uid}", DocumentReferenceTypes.DocumentNumber );

        return new ActionResult();
      }

      // A false return from the insert passes the client's error text through as the rejection
      // message.
      return new ActionResult( StatusCodes.RejectDocument, err_request );
    }
    catch ( Exception ex )
    {
      // The full exception is logged, while only its Message is returned to the caller.
      context.Logger.LogWarning( ex, $"{ex}" );

      return new ActionResult(StatusCodes.RejectDocument, "UploadDocumentAsync Ex: "+ ex.Message );
    }
  }

  // --------------------------------------------------------------------------------------------
  // Private Members...
  // --------------------------------------------------------------------------------------------
 
  // Internal Data Members...
  private readonly Connector _connector;

  // Internal typedef's...
  private static class HeaderFieldNames
  {
    /// <summary>
    /// These strings serve both as the field names declared in GetBuiltinUploadFieldsAsync and as
    /// the case labels in UploadDocumentAsync, so changing one changes which uploaded fields are
    /// recognised.
    /// </summary>
    public const string Account = "Account";
    public const string Category = "Category";
    public const string Contact = "Contact";
    public const string ChequePrinted = "Cheque Printed";
    public const string Date = "Date";
    public const string DeliveryStatus = "Delivery Status";
    public const string IsTaxInclusive = "Is Tax Inclusive";
    public const string Lines = "Lines";
    public const string Memo = "Memo";
    public const string PayeeAddress = "Payee Address";
    public const string PayFrom = "Pay From";
    public const string PaymentNumber = "Payment Number";
    public const string StatementReference = "Statement Reference";
    public const string StatementCode = "Statement Code";
    public const string StatementParticulars = "StatementParticulars";
  }

  private static class LineFieldNames
  {
    /// <summary>
    /// These names are matched only within line sets, so Account and Memo can repeat the header
    /// names without clashing.
    /// </summary>
    public const string Account = "Account";
    public const string Amount = "Amount";
    public const string Job = "Job";
    public const string Memo = "Memo";
    public const string TaxCode = "Tax Code";
  }
}
