/*
 * Checks whether the financials system already holds a purchase invoice with the same supplier
 * account number and document reference, and fails validation if it finds one. SettingDefinitions
 * declares four text settings, and ValidateAsync reads them back by the same keys. ValidateAsync
 * checks those values and creates a client through the connector. It then runs an AND search made
 * of equality conditions and reads only the first page of results. The client is disposed in the
 * finally block whatever the outcome.
 */
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions.Validation;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using VelviNix.FinancialsApis.Search.SearchFields;
using PriraTor.WebApps.Connectors.Sdk.Forms;
using VelviNix.FinancialsApis.Search;
using Microsoft.Extensions.Logging;
using StatusCodes = PriraTor.WebApps.Connectors.Sdk.StatusCodes;

namespace PriraTor.Connectors.VelviNix.Financials.Actions;

internal class DuplicateInvoiceCheckValidator : IValidator
{
    /// <summary>
    /// These keys are used both to declare the settings and to read them in ValidateAsync, so they
    /// must match in both places.
    /// </summary>
    private const string DOCUMENT_REGISTER = "DocumentRegister";
    private const string SUPPLIER_LEDGER_NAME = "SupplierLedgerName";
    private const string SUPPLIER_ACCOUNT_NUMBER = "SupplierAccountNumber";
    private const string DOCUMENT_REFERENCE = "DocumentReference";

    private readonly Connector _connector;

    public DuplicateInvoiceCheckValidator(Connector connector)
    {
        _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings settingDefinitions)
    {
        settingDefinitions.AddTextSetting(DOCUMENT_REGISTER, "Document Register", "The document register to search.", TextBoxValidations.None, "APINV");
        settingDefinitions.AddTextSetting(SUPPLIER_LEDGER_NAME, "Supplier Ledger Name", "The supplier ledger name to search.", TextBoxValidations.None, "CAUAP");
        settingDefinitions.AddTextSetting(SUPPLIER_ACCOUNT_NUMBER, "Supplier Account Number", "The supplier account number to search for.", TextBoxValidations.None, string.Empty);
        settingDefinitions.AddTextSetting(DOCUMENT_REFERENCE, "Document Reference", "The document reference to search for.", TextBoxValidations.None, "{{fieldValue}}");
        return true;
    }

    public async ValueTask<ValidationResult> ValidateAsync(
        IContext context,
        ISettings connectionSettings,
        ClientAuthorisation clientAuthorisation,
        ISettings validationSettings,
        CancellationToken cancellationToken)
    {
        // Declared outside the try block so the finally block can dispose whatever CreateClient
        // assigned, even when a later step throws.
        global::VelviNix.FinancialsApis.IFinancialsClient? client = default;
        try
        {
            var documentRegister = validationSettings[DOCUMENT_REGISTER].Value;
            // A blank register only logs a warning, and the register condition is left out below,
            // so the search covers every register.
            if (string.IsNullOrWhiteSpace(documentRegister))
            {
                context.Logger.LogWarning("Document Register has not been supplied, this will search all registers.");
            }

            var supplierLedgerName = validationSettings[SUPPLIER_LEDGER_NAME].Value;
            if (string.IsNullOrWhiteSpace(supplierLedgerName))
            {
                context.Logger.LogWarning("Supplier Ledger Name has not been supplied, this will search all ledgers.");
            }

            var supplierAccountNumber = validationSettings[SUPPLIER_ACCOUNT_NUMBER].Value;
            // The account number and the reference are required; without them the method returns
            // BadRequest before any client is created.
            if (string.IsNullOrWhiteSpace(supplierAccountNumber))
            {
                context.Logger.LogError("Supplier Account Number has not been supplied.");
                return ValidationResult.Error(StatusCodes.BadRequest, "Supplier Account Number has not been supplied.");
            }

            var documentReference = validationSettings[DOCUMENT_REFERENCE].Value;
            if (string.IsNullOrWhiteSpace(documentReference))
            {
                context.Logger.LogError("Document Reference has not been supplied");
                return ValidationResult.Error(StatusCodes.BadRequest, "Document Reference has not been supplied");
            }

            // On a non-Ok status the factory's status and errors are passed through; the finally
            // block still disposes any client that was assigned.
            var factoryResult = _connector.CreateClient(context, connectionSettings, out client);
            if (factoryResult.Status != StatusCodes.Ok)
            {
                return ValidationResult.Error(factoryResult.Status, factoryResult.Errors?.ToArray());
            }

            // Optional conditions are added only when their setting has a value, and the two
            // required ones are always added.
            var searchConditions = new List<SearchCondition<PurchaseInvoiceSearchFields>>();
            if (!string.IsNullOrWhiteSpace(documentRegister))
            {
                searchConditions.Add(new SearchCondition<PurchaseInvoiceSearchFields>
                {
                    Field = PurchaseInvoiceSearchFields.DocumentRegister,
                    Operator = global::VelviNix.FinancialsApis.Search.SearchOperators.Equals,
                    Value = documentRegister
                });
            }
            if (!string.IsNullOrWhiteSpace(supplierLedgerName))
            {
                searchConditions.Add(new SearchCondition<PurchaseInvoiceSearchFields>
                {
                    Field = PurchaseInvoiceSearchFields.SupplierCustomerLedgerName,
                    Operator = global::VelviNix.FinancialsApis.Search.SearchOperators.Equals,
                    Value = supplierLedgerName
                });
            }
            
            searchConditions.Add(new SearchCondition<PurchaseInvoiceSearchFields>
            {
                Field = PurchaseInvoiceSearchFields.SupplierCustomerAccountNumber,
                Operator = global::VelviNix.FinancialsApis.Search.SearchOperators.Equals,
                Value = supplierAccountNumber
            });
            
            searchConditions.Add(new SearchCondition<PurchaseInvoiceSearchFields>
            {
                Field = PurchaseInvoiceSearchFields.DocumentReference,
                Operator = global::VelviNix.FinancialsApis.Search.SearchOperators.Equals,
                Value = documentReference
            });
            
            // The conditions are ANDed, so a match needs every supplied field to be equal; for
            // example, register "APINV" with a blank ledger name gives three conditions: register,
            // account number and reference.
            var searchExpression = new AndSearchGrouping<PurchaseInvoiceSearchFields>(searchConditions.ToArray());
            // Only the existence of a match matters, so one item per page is enough.
            var requestOptions = new global::VelviNix.FinancialsApis.RequestOptions(pageSize: 1);

            context.Logger.LogInformation("Searching for duplicate invoice. SupplierAccountNumber={AccountNumber} DocumentReference={DocumentReference}", supplierAccountNumber, documentReference);
            var searchResults = client.SearchPurchaseInvoiceListAsync(searchExpression, requestOptions, cancellationToken);
            // Items and TotalCount are read after this call has loaded the first page.
            await searchResults.GetFirstPageAsync(cancellationToken).ConfigureAwait(false);

            context.Logger.LogInformation("Found {TotalCount} results", searchResults.TotalCount);
            // Any returned item counts as a duplicate and gives Fail; null or empty Items gives
            // Pass.
            if (searchResults.Items?.Any() == true)
                return ValidationResult.Fail();

            return ValidationResult.Pass();

        }
        catch (Exception ex)
        {
            // Log and return error response
            context.Logger.LogWarning(ex, ex.ToString());
            // Every exception, cancellation included, becomes a BadRequest error carrying the
            // exception message.
            return ValidationResult.Error(StatusCodes.BadRequest, ex.Message);
        }
        finally
        {
            (client as IDisposable)?.Dispose();
        }
    }
}
