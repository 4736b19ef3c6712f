/*
 * Defines an upload action that turns a fixed set of named fields into one payment transaction
 * request and posts it through a payments HTTP client. GetBuiltinUploadFields declares the fields,
 * SettingDefinitions adds an ignore-errors checkbox, and BrowseStaticFieldValue offers pick lists
 * for two of the fields. UploadDocumentAsync reads the same fields back by their constant names
 * and resolves the configuration name to an id. It then converts the amount to whole cents, builds
 * the optional billing, card and direct debit parts and hands the request to AddTransactionAsync.
 * The transaction id and token, or with the checkbox set the first API error, go into document
 * references. Other failures are logged and returned as ActionResult.Exception.
 */
using PriraTor.Blackbaud.PaymentsApi;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Client.Settings;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.BlackbaudPayments.Client.Actions
{
    /// <summary>
    /// Keeps no per-upload state: the only instance field is the connector, and each browse or
    /// upload call creates and disposes its own client.
    /// </summary>
    internal class AddTransaction : IAsyncUploadDocument
    {
        /// <summary>
        /// Key of the checkbox setting: SettingDefinitions registers it under this name and
        /// UploadDocumentAsync reads it back with the same name, so both must keep using this
        /// constant.
        /// </summary>
        private const string IGNORE_TRANSACTION_ERRORS = "IgnoreTransactionErrors";

        /// <summary>
        /// Each field-name constant is both the label declared in GetBuiltinUploadFields and the
        /// key used to read the value back from BuiltinFields, so editing a string here changes
        /// both sides together.
        /// </summary>
        private const string PAYMENT_CONFIGURATION = "Payment Configuration";
        private const string AMOUNT = "Amount";
        private const string CARD_TOKEN = "Card Token";
        private const string COMMENT = "Comment";
        private const string DIRECT_DEBIT_ACCOUNT_TOKEN = "Direct Debit Account Token";
        private const string IS_BACK_OFFICE = "Is Back Office";
        private const string DONOR_EMAIL = "Donor Email";
        private const string DONOR_PHONE_NUMBER = "Donor Phone Number";

        private const string BILLING_ADDRESS = "Billing Address";
        private const string BILLING_CITY = "Billing City";
        private const string BILLING_COUNTRY = "Billing Country";
        private const string BILLING_FIRST_NAME = "Billing First Name";
        private const string BILLING_LAST_NAME = "Billing Last Name";
        private const string BILLING_POST_CODE = "Billing Post Code";
        private const string BILLING_STATE = "Billing State";

        private const string CREDIT_CARD_EXPIRY_MONTH = "Credit Card Expiry Month";
        private const string CREDIT_CARD_EXPIRY_YEAR = "Credit Card Expiry Year";
        private const string CREDIT_CARD_ISSUE_NUMBER = "Credit Card Issue Number";
        private const string CREDIT_CARD_NAME = "Credit Card Name";
        private const string CREDIT_CARD_NUMBER = "Credit Card Number";
        private const string CREDIT_CARD_VALID_FROM_MONTH = "Credit Card Valid From Month";
        private const string CREDIT_CARD_VALID_FROM_YEAR = "Credit Card Valid From Year";
        private const string CREDIT_CARD_SECURITY_CODE = "Credit Card Security Code";

        private const string DIRECT_DEBIT_ACCOUNT_HOLDER = "Direct Debit Account Holder";
        private const string DIRECT_DEBIT_ACCOUNT_NUMBER = "Direct Debit Account Number";
        private const string DIRECT_DEBIT_ACCOUNT_TYPE = "Direct Debit Account Type";
        private const string DIRECT_DEBIT_CHECK_NUMBER = "Direct Debit Check Number";
        private const string DIRECT_DEBIT_ROUTING_NUMBER = "Direct Debit Routing Number";

        /// <summary>
        /// The three group lists drive the ReadBillingInfo, ReadCreditCardInfo and
        /// ReadDirectDebitAccountInfo helpers: a group's object is built only when at least one
        /// name in its list has a non-empty value.
        /// </summary>
        private static readonly string[] BILLING_FIELD_NAMES = new[]
        {
            BILLING_ADDRESS,
            BILLING_CITY,
            BILLING_COUNTRY,
            BILLING_FIRST_NAME,
            BILLING_LAST_NAME,
            BILLING_POST_CODE,
            BILLING_STATE,
        };

        /// <summary>
        /// The security code is listed here, but the card helper leaves it out of its presence
        /// check, so a code entered alone does not create a card object.
        /// </summary>
        private static readonly string[] CREDIT_CARD_FIELD_NAMES = new[]
        {
            CREDIT_CARD_EXPIRY_MONTH,
            CREDIT_CARD_EXPIRY_YEAR,
            CREDIT_CARD_ISSUE_NUMBER,
            CREDIT_CARD_NAME,
            CREDIT_CARD_NUMBER,
            CREDIT_CARD_VALID_FROM_MONTH,
            CREDIT_CARD_VALID_FROM_YEAR,
            CREDIT_CARD_SECURITY_CODE,
        };

        private static readonly string[] DIRECT_DEBIT_FIELD_NAMES = new[]
        {
            DIRECT_DEBIT_ACCOUNT_HOLDER,
            DIRECT_DEBIT_ACCOUNT_NUMBER,
            DIRECT_DEBIT_ACCOUNT_TYPE,
            DIRECT_DEBIT_CHECK_NUMBER,
            DIRECT_DEBIT_ROUTING_NUMBER,
        };

        /// <summary>
        /// Type names given to AddField: each single-element array limits one field to exactly one
        /// type, and FIELD_TYPES offers all four as the field set's available types.
        /// </summary>
        private const string BOOLEAN = "Boolean";
        private const string CURRENCY = "Currency";
        private const string INTEGER = "Integer";
        private const string STRING = "String";

        private static readonly string[] BOOLEAN_TYPES = new[] { BOOLEAN };
        private static readonly string[] CURRENCY_TYPES = new[] { CURRENCY };
        private static readonly string[] INTEGER_TYPES = new[] { INTEGER };
        private static readonly string[] STRING_TYPES = new[] { STRING };
        private static readonly string[] FIELD_TYPES = new[] { BOOLEAN, CURRENCY, INTEGER, STRING };

        /// <summary>
        /// Used only as a factory for PaymentsHttpClient instances, one per browse or upload call.
        /// </summary>
        private readonly Connector _connector;

        public AddTransaction(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Shows a pick list for Payment Configuration or Direct Debit Account Type and writes the
        /// choice back through the ref parameter. Any exception is logged and reported to the user,
        /// and the method then returns ActionResult.Exception.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                switch (field_name)
                {
                    case PAYMENT_CONFIGURATION:
                        // The client is created from the connection settings and disposed as soon
                        // as the list has been fetched.
                        using (PaymentsHttpClient client = _connector.CreatePaymentsClient(context, connection_settings))
                        {
                            // The method is synchronous, so it blocks on the asynchronous list
                            // call with GetAwaiter().GetResult(). Only the names are offered, and
                            // the upload later matches them back to ids by name.
                            string[] payment_configuration_names = client.GetPaymentConfigurationsListAsync().GetAwaiter().GetResult()
                                .Value.Select(p => p.Name).ToArray();
                            // The current value is passed in, and the selection comes back through
                            // the same variable via out. The form's ActionResult is returned as
                            // is.
                            return context.GetService<IFormTools>().ShowChooseFromListForm("Payment Configurations", "Select an item", payment_configuration_names, field_value, out field_value, null, context.OwnerWindowHandle);
                        }
                    case DIRECT_DEBIT_ACCOUNT_TYPE:
                        // The account type list comes from DirectDebitAccountTypes.ALL and needs
                        // no network call. The upload sends whatever text the field holds without
                        // checking it against this list.
                        return context.GetService<IFormTools>().ShowChooseFromListForm("Direct Debit Account Types", "Select an item", DirectDebitAccountTypes.ALL, field_value, out field_value, null, context.OwnerWindowHandle);
                }
                // Any other field has no browse list, so field_value is left untouched and the
                // call reports success.
                return ActionResult.Ok;
            }
            catch (Exception ex)
            {
                // The full exception goes to the log and only its message reaches the user.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("BrowseStaticFieldValue Ex: " + ex.Message);
                return ActionResult.Exception;
            }
        }

        /// <summary>
        /// Declares the complete, fixed field list. Every name declared here is read back by
        /// UploadDocumentAsync or one of its helpers through the same constant, so removing one
        /// would break that lookup.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            // Only Payment Configuration and Amount are declared with true as the third argument
            // and ValueRequiredTypes.Changed. All other fields use NotRequired, and the upload
            // treats a blank value as absent.
            upload_field_set.AddField(PAYMENT_CONFIGURATION, string.Empty, true, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.Changed, true);
            upload_field_set.AddField(AMOUNT, string.Empty, true, CURRENCY_TYPES, CURRENCY, 0, 0, ValueRequiredTypes.Changed, false);
            upload_field_set.AddField(CARD_TOKEN, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(COMMENT, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(DIRECT_DEBIT_ACCOUNT_TOKEN, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(IS_BACK_OFFICE, string.Empty, false, BOOLEAN_TYPES, BOOLEAN, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(DONOR_EMAIL, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(DONOR_PHONE_NUMBER, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);

            upload_field_set.AddField(BILLING_ADDRESS, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(BILLING_CITY, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(BILLING_COUNTRY, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(BILLING_FIRST_NAME, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(BILLING_LAST_NAME, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(BILLING_POST_CODE, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(BILLING_STATE, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);

            // The expiry and valid-from month and year are the only Integer fields. Their text is
            // parsed later with int.TryParse, so a value such as "12.0" is rejected.
            upload_field_set.AddField(CREDIT_CARD_EXPIRY_MONTH, string.Empty, false, INTEGER_TYPES, INTEGER, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(CREDIT_CARD_EXPIRY_YEAR, string.Empty, false, INTEGER_TYPES, INTEGER, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(CREDIT_CARD_ISSUE_NUMBER, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(CREDIT_CARD_NAME, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(CREDIT_CARD_NUMBER, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(CREDIT_CARD_VALID_FROM_MONTH, string.Empty, false, INTEGER_TYPES, INTEGER, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(CREDIT_CARD_VALID_FROM_YEAR, string.Empty, false, INTEGER_TYPES, INTEGER, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(CREDIT_CARD_SECURITY_CODE, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);

            upload_field_set.AddField(DIRECT_DEBIT_ACCOUNT_HOLDER, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(DIRECT_DEBIT_ACCOUNT_NUMBER, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(DIRECT_DEBIT_ACCOUNT_TYPE, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(DIRECT_DEBIT_CHECK_NUMBER, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(DIRECT_DEBIT_ROUTING_NUMBER, string.Empty, false, STRING_TYPES, STRING, 0, 0, ValueRequiredTypes.NotRequired, false);

            // Users cannot add field names of their own, so the set stays exactly the names
            // declared above.
            upload_field_set.AllowArbitraryFieldNameEntry = false;
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;

            return ActionResult.Ok;
        }

        /// <summary>
        /// Custom fields are not offered; the completed task simply reports NotImplemented.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            return Task.FromResult(ActionResult.NotImplemented);
        }

        /// <summary>
        /// Registers the checkbox whose stored text is "true" or "false". The upload reads it
        /// through the setting's Checked property.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddCheckBoxSetting(
                name: IGNORE_TRANSACTION_ERRORS,
                description: "Ignore Transaction Errors",
                tooltip: "Ignore transaction error responses from Blackbaud Merchant Services and return the error details",
                checked_value: "true",
                unchecked_value: "false");
            return true;
        }

        /// <summary>
        /// Builds and posts one transaction per call. Validation failures return
        /// ActionResult.Exception before anything is posted, and thrown exceptions are caught below
        /// and turned into the same result.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, PriraTor.Connectors.Sdk.Client.IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            try
            {
                using (PaymentsHttpClient client = _connector.CreatePaymentsClient(context, connection_settings))
                {
                    // Logged first so that the entered values, with sensitive ones masked, appear
                    // in the log even when a later step fails.
                    LogPopulatedUploadFieldValues(context.Logger, upload_field_set);

                    // When set, an API error response does not fail the upload. Its details are
                    // passed on through document references instead.
                    bool ignore_errors = upload_settings[IGNORE_TRANSACTION_ERRORS].Checked;

                    string payment_configuration_name = upload_field_set.BuiltinFields[PAYMENT_CONFIGURATION].Value;
                    context.Logger.LogInformation("Looking up payment configuration '{Name}'", payment_configuration_name);
                    // Fetches the full configuration list on every upload and matches the name
                    // case-insensitively under the current culture. If several names differ only
                    // in case, the first in list order wins.
                    PaymentConfiguration payment_configuration = (await client.GetPaymentConfigurationsListAsync().ConfigureAwait(false))
                        .Value.FirstOrDefault(p => p.Name.Equals(payment_configuration_name, StringComparison.CurrentCultureIgnoreCase));
                    // An unknown name stops the upload here, before the amount is read or any
                    // request is posted.
                    if (payment_configuration == null)
                    {
                        context.Logger.LogWarning("Could not find payment configuration. Name='{Name}'", payment_configuration_name);
                        context.LogUserErrorMessage($"Could not find payment configuration with name '{payment_configuration_name}'.");
                        return ActionResult.Exception;
                    }

                    // Throws when the field is blank or unparsable, and the outer catch turns that
                    // into ActionResult.Exception.
                    decimal amount = ReadCurrencyFieldValue(upload_field_set.BuiltinFields[AMOUNT]);
                    context.Logger.LogInformation("Transaction Amount = {Amount}", amount);
                    // Rejects amounts with fractional cents instead of rounding them. For example,
                    // 12.345 gives 1234.5 cents, which differs from its floor of 1234, so it is
                    // rejected. 12.340 gives 1234.000, equal to its floor, so it passes.
                    if (AmountRequiresRounding(amount))
                    {
                        context.Logger.LogWarning("Amount cannot be converted to whole cents due to too many decimal places. Amount='{Amount}'", amount);
                        context.LogUserErrorMessage($"Amount of '{amount}' cannot be converted to whole cents due to too many decimal places.");
                        return ActionResult.Exception;
                    }
                    // After the check above the value already has whole cents, so rounding and
                    // flooring leave it unchanged. For example, 12.34 times 100 gives 1234 cents.
                    int amount_in_cents = (int)Math.Floor(Math.Round(amount, 2) * 100m);
                    context.Logger.LogInformation("Transaction Amount Cents = {AmountCents}", amount_in_cents);

                    // Each nested part is null when none of its fields is filled, so a request can
                    // carry a card token alone, full card details or direct debit details,
                    // depending on what was entered. The donor IP is looked up on the local
                    // machine, and that lookup throws if no IPv4 address is found.
                    TransactionAddRequest transaction_add_request = new TransactionAddRequest()
                    {
                        PaymentConfigurationId = payment_configuration.Id,
                        Amount = amount_in_cents,
                        BillingContact = ReadBillingInfoFromUploadFieldsOrNull(upload_field_set),
                        CardToken = upload_field_set.BuiltinFields[CARD_TOKEN].Value.NullIfEmpty(),
                        Comment = upload_field_set.BuiltinFields[COMMENT].Value.NullIfEmpty(),
                        CreditCard = ReadCreditCardInfoFromUploadFieldsOrNull(upload_field_set),
                        Csc = upload_field_set.BuiltinFields[CREDIT_CARD_SECURITY_CODE].Value.NullIfEmpty(),
                        DirectDebitAccountInfo = ReadDirectDebitAccountInfoFromUploadFieldsOrNull(upload_field_set),
                        DirectDebitAccountToken = upload_field_set.BuiltinFields[DIRECT_DEBIT_ACCOUNT_TOKEN].Value.NullIfEmpty(),
                        DonorIp = GetLocalIPv4Address(),
                        Email = upload_field_set.BuiltinFields[DONOR_EMAIL].Value.NullIfEmpty(),
                        Phone = upload_field_set.BuiltinFields[DONOR_PHONE_NUMBER].Value.NullIfEmpty(),
                        IsBackOffice = ReadNullableBooleanFieldValue(upload_field_set.BuiltinFields[IS_BACK_OFFICE]),
                    };

                    // Either records the transaction's id and token in document references or,
                    // with ignore_errors set, records the first API error. In both cases the
                    // upload then returns Ok.
                    await AddTransactionAsync(context.Logger, client, transaction_add_request, ignore_errors, document_references).ConfigureAwait(false);

                    return ActionResult.Ok;
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("UploadDocumentAsync Ex: " + ex.Message);
                return ActionResult.Exception;
            }
        }

        /// <summary>
        /// Only ApiErrorsException is handled here. Network and other failures propagate to
        /// UploadDocumentAsync's catch.
        /// </summary>
        private static async Task AddTransactionAsync(ILogger logger, PaymentsHttpClient client, TransactionAddRequest transaction, bool ignore_errors, IDocumentReferenceCollection document_references)
        {
            try
            {
                logger.LogInformation("Posting transaction");
                // On success the response's Id and Token are logged and stored as references.
                TransactionAddResponse response = await client.AddTransactionAsync(transaction).ConfigureAwait(false);
                logger.LogInformation("Transaction successful. Id='{Id}', Token='{Token}'", response.Id, response.Token);
                PopulateDocumentReferences(document_references, response.Id, response.Token);
            }
            catch (ApiErrorsException ex)
            {
                if (ignore_errors) // ignoring transaction errors and passing back the first error details through document references
                {
                    // Every error is logged, although only the first one is passed on.
                    foreach (Error error in ex.Errors)
                    {
                        logger.LogWarning("[{ErrorCode}] {ErrorName} - {Message}", error.ErrorCode, error.ErrorName, error.Message);
                    }

                    logger.LogInformation("Ignoring errors and passing through first error's details for use in chained upload");
                    // First() needs at least one entry in Errors. If the list is empty, it throws
                    // InvalidOperationException, which reaches the caller's catch.
                    PopulateDocumentReferences(document_references, error: ex.Errors.First());
                }
                else
                {
                    // Rethrown with "throw;" so the original stack trace reaches
                    // UploadDocumentAsync, which logs it and returns ActionResult.Exception.
                    throw;
                }
            }
        }

        /// <summary>
        /// Always adds all five references, filling in null for values not supplied, so a chained
        /// upload sees the same reference names after a success and after an error. A success
        /// leaves the three error entries null, and an error leaves Id and Token null.
        /// </summary>
        private static void PopulateDocumentReferences(IDocumentReferenceCollection document_references, string transaction_id = null, string account_token = null, Error error = null)
        {
            // Only the Id reference is tagged with DocumentReferenceTypes.DocumentId.
            document_references.Add("Id", "Id", transaction_id, transaction_id, null, DocumentReferenceTypes.DocumentId);
            // The account_token parameter receives the transaction response's Token.
            document_references.Add("Token", "Token", account_token, account_token);
            document_references.Add("ErrorCode", "Error Code", error?.ErrorCode, error?.ErrorCode);
            document_references.Add("ErrorName", "Error Name", error?.ErrorName, error?.ErrorName);
            document_references.Add("ErrorMessage", "Error Message", error?.Message, error?.Message);
        }

        /// <summary>
        /// Logs every non-empty built-in field as name and value. Blank fields are skipped
        /// entirely.
        /// </summary>
        private static void LogPopulatedUploadFieldValues(ILogger logger, IFieldSet upload_field_set)
        {
            foreach (var field in upload_field_set.BuiltinFields)
            {
                if (!string.IsNullOrEmpty(field.Value))
                {
                    string field_value;
                    switch (field.Name)
                    {
                        case CREDIT_CARD_NUMBER:
                        case CREDIT_CARD_SECURITY_CODE:
                        case DIRECT_DEBIT_ACCOUNT_NUMBER:
                            // The card number, security code and account number are replaced by
                            // asterisks of the same length, so "4111111111111111" is logged as
                            // sixteen asterisks. All other values are logged as entered.
                            field_value = new string('*', field.Value.Length);
                            break;
                        default:
                            field_value = field.Value;
                            break;
                    }
                    logger.LogInformation("{FieldName} = '{FieldValue}'", field.Name, field_value);
                }
            }
        }

        /// <summary>
        /// Returns null when all seven billing fields are blank, so no BillingContact is sent. If
        /// only Billing City is filled, the object is built with City set and the other six values
        /// passed through NullIfEmpty.
        /// </summary>
        private static BillingInfoAdd ReadBillingInfoFromUploadFieldsOrNull(IFieldSet upload_field_set)
        {
            if (upload_field_set.BuiltinFields.Any(f => BILLING_FIELD_NAMES.Contains(f.Name) && !string.IsNullOrEmpty(f.Value)))
            {
                return new BillingInfoAdd()
                {
                    Address = upload_field_set.BuiltinFields[BILLING_ADDRESS].Value.NullIfEmpty(),
                    City = upload_field_set.BuiltinFields[BILLING_CITY].Value.NullIfEmpty(),
                    Country = upload_field_set.BuiltinFields[BILLING_COUNTRY].Value.NullIfEmpty(),
                    FirstName = upload_field_set.BuiltinFields[BILLING_FIRST_NAME].Value.NullIfEmpty(),
                    LastName = upload_field_set.BuiltinFields[BILLING_LAST_NAME].Value.NullIfEmpty(),
                    PostCode = upload_field_set.BuiltinFields[BILLING_POST_CODE].Value.NullIfEmpty(),
                    State = upload_field_set.BuiltinFields[BILLING_STATE].Value.NullIfEmpty(),
                };
            }
            return null;
        }

        /// <summary>
        /// Returns null unless at least one card field has a value. Once any card field is filled,
        /// the expiry month and year become mandatory, and ReadIntegerFieldValue throws if either
        /// is missing. The security code does not count toward this check and is sent separately
        /// as Csc, not inside this object.
        /// </summary>
        private static CreditCardAdd ReadCreditCardInfoFromUploadFieldsOrNull(IFieldSet upload_field_set)
        {
            if (upload_field_set.BuiltinFields.Any(f => CREDIT_CARD_FIELD_NAMES.Contains(f.Name) && f.Name != CREDIT_CARD_SECURITY_CODE && !string.IsNullOrEmpty(f.Value)))
            {
                return new CreditCardAdd()
                {
                    ExpiryMonth = ReadIntegerFieldValue(upload_field_set.BuiltinFields[CREDIT_CARD_EXPIRY_MONTH]),
                    ExpiryYear = ReadIntegerFieldValue(upload_field_set.BuiltinFields[CREDIT_CARD_EXPIRY_YEAR]),
                    IssuerNumber = upload_field_set.BuiltinFields[CREDIT_CARD_ISSUE_NUMBER].Value.NullIfEmpty(),
                    Name = upload_field_set.BuiltinFields[CREDIT_CARD_NAME].Value.NullIfEmpty(),
                    Number = upload_field_set.BuiltinFields[CREDIT_CARD_NUMBER].Value.NullIfEmpty(),
                    ValidFromMonth = ReadNullableIntegerFieldValue(upload_field_set.BuiltinFields[CREDIT_CARD_VALID_FROM_MONTH]),
                    ValidFromYear = ReadNullableIntegerFieldValue(upload_field_set.BuiltinFields[CREDIT_CARD_VALID_FROM_YEAR]),
                };
            }
            return null;
        }

        /// <summary>
        /// Follows the same rule as the billing helper. Any non-empty direct debit field produces
        /// an object with all five values, and all-blank fields give null.
        /// </summary>
        private static DirectDebitAccountInfo ReadDirectDebitAccountInfoFromUploadFieldsOrNull(IFieldSet upload_field_set)
        {
            if (upload_field_set.BuiltinFields.Any(f => DIRECT_DEBIT_FIELD_NAMES.Contains(f.Name) && !string.IsNullOrEmpty(f.Value)))
            {
                return new DirectDebitAccountInfo()
                {
                    AccountHolder = upload_field_set.BuiltinFields[DIRECT_DEBIT_ACCOUNT_HOLDER].Value.NullIfEmpty(),
                    AccountNumber = upload_field_set.BuiltinFields[DIRECT_DEBIT_ACCOUNT_NUMBER].Value.NullIfEmpty(),
                    AccountType = upload_field_set.BuiltinFields[DIRECT_DEBIT_ACCOUNT_TYPE].Value.NullIfEmpty(),
                    CheckNumber = upload_field_set.BuiltinFields[DIRECT_DEBIT_CHECK_NUMBER].Value.NullIfEmpty(),
                    RoutingNumber = upload_field_set.BuiltinFields[DIRECT_DEBIT_ROUTING_NUMBER].Value.NullIfEmpty(),
                };
            }
            return null;
        }

        /// <summary>
        /// True when the amount has a fractional part below one cent. Trailing zeros do not count,
        /// so 5.100 gives 510.000 cents and returns false. Negative amounts follow the same test:
        /// -1.555 gives -155.5, whose floor is -156, so it returns true.
        /// </summary>
        private static bool AmountRequiresRounding(decimal amount)
        {
            decimal amount_in_cents = amount * 100m;
            return amount_in_cents != Math.Floor(amount_in_cents);
        }

        /// <summary>
        /// decimal.TryParse uses the current culture and NumberStyles.Number. Under an en-US
        /// culture, "1,234.50" parses to 1234.50, while "$12.34" fails because currency symbols are
        /// not allowed.
        /// </summary>
        private static decimal ReadCurrencyFieldValue(ITargetField field)
        {
            // A blank amount is an error rather than zero.
            if (string.IsNullOrEmpty(field.Value))
                throw new Exception("Field '" + field.Name + "' requires a currency value");
            if (decimal.TryParse(field.Value, out decimal value))
                return value;
            throw new Exception($"Field '{field.Name}' value is not a valid currency: Value='{field.Value}'");
        }

        /// <summary>
        /// For required integers, blank and non-numeric text both throw, with different messages.
        /// int.TryParse accepts a sign and surrounding whitespace but no decimal point.
        /// </summary>
        private static int ReadIntegerFieldValue(ITargetField field)
        {
            if (string.IsNullOrEmpty(field.Value))
                throw new Exception("Field '" + field.Name + "' requires an integer value");
            if (int.TryParse(field.Value, out int value))
                return value;
            throw new Exception($"Field '{field.Name}' value is not a valid integer: Value='{field.Value}'");
        }

        /// <summary>
        /// Blank text yields null, so the optional value is left out of the request. Non-numeric
        /// text throws the same error as the required variant.
        /// </summary>
        private static int? ReadNullableIntegerFieldValue(ITargetField field)
        {
            if (string.IsNullOrEmpty(field.Value))
                return null;
            if (int.TryParse(field.Value, out int value))
                return value;
            throw new Exception($"Field '{field.Name}' value is not a valid integer: Value='{field.Value}'");
        }

        /// <summary>
        /// Blank gives null, so IsBackOffice is left unset. Any other text is converted by
        /// StringConverter.ConvertToBoolean.
        /// </summary>
        private static bool? ReadNullableBooleanFieldValue(ITargetField field)
        {
            if (string.IsNullOrEmpty(field.Value))
                return null;
            return StringConverter.ConvertToBoolean(field.Value);
        }

        /// <summary>
        /// Resolves this machine's own host name through DNS and returns the first IPv4 address in
        /// the order the resolver lists them. IPv6 entries are skipped.
        /// </summary>
        private static string GetLocalIPv4Address()
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                    return ip.ToString();
            }
            // A host that resolves only to IPv6 addresses ends here. The exception aborts the
            // upload through UploadDocumentAsync's catch before anything is posted.
            throw new Exception("Could not find network adapter with an IPv4 address on this host");
        }
    }
}
