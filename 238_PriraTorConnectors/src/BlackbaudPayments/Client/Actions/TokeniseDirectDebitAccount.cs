/*
 * Turns direct debit account details, entered as five text settings, into an account token from
 * the payments service, and makes that token the field's value. SettingDefinitions declares the
 * settings under keys that ShowBrowseDialog reads back. ShowBrowseDialog expands placeholders in
 * each value and copies them into a token request, which it sends through a client created from
 * the connector. The field is edited externally and has no hidden data, so list-based value
 * fetching is not supported.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using PriraTor.Blackbaud.PaymentsApi;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.BlackbaudPayments.Client.Actions
{
    internal class TokeniseDirectDebitAccount : IKfiBrowse
    {
        /// <summary>
        /// Setting keys shared by SettingDefinitions and ReadSetting; they must stay identical in
        /// both places.
        /// </summary>
        private const string ACCOUNT_HOLDER = "AccountHolder";
        private const string ACCOUNT_NUMBER = "AccountNumber";
        private const string ACCOUNT_TYPE = "AccountType";
        private const string CHECK_NUMBER = "CheckNumber";
        private const string ROUTING_NUMBER = "RoutingNumber";
        private readonly Connector _connector;

        public TokeniseDirectDebitAccount(Connector connector)
        {
            // A null connector fails here, before any setting is read.
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public ActionResult FieldReturnsHiddenData(IContext context,
                                                   ISettings connection_settings,
                                                   ISettings kfi_field_settings,
                                                   out bool returns_hidden_data)
        {
            // The token is returned as the display value, so there is nothing hidden to store.
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        public ActionResult GetFieldValues(IContext context,
                                           ISettings connection_settings,
                                           ISettings kfi_field_settings,
                                           List<string> display_values,
                                           List<string> hidden_values)
        {
            throw new NotSupportedException();
        }

        public ActionResult GetKfiFieldType(IContext context,
                                            ISettings connection_settings,
                                            ISettings kfi_field_settings,
                                            out KfiFieldTypes field_type)
        {
            // ShowBrowseDialog supplies the value rather than a list, which is why GetFieldValues
            // throws.
            field_type = KfiFieldTypes.PluginValueEditedExternally;
            return ActionResult.Success;
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(
                ACCOUNT_HOLDER,
                "Account Holder",
                "The name of the account holder of the direct debit transaction.");
            setting_definitions.AddTextSetting(
                ACCOUNT_NUMBER,
                "Account Number",
                "The account used to make the transaction.");
            // The type is free text; the description names the possible values for the user.
            setting_definitions.AddTextSetting(
                ACCOUNT_TYPE,
                "Account Type",
                "The account type." +
                "Possible values are " +
                "Checking, " +
                "Savings, " +
                "Corporatechecking, or " +
                "Corporatesavings.");
            setting_definitions.AddTextSetting(
                CHECK_NUMBER,
                "Check Number",
                "The check number of the transaction.");
            setting_definitions.AddTextSetting(
                ROUTING_NUMBER,
                "Routing Number",
                "The routing number of the direct debit transaction.");
            return true;
        }

        public ActionResult ShowBrowseDialog(IContext context,
                                             ISettings connection_settings,
                                             ISettings kfi_field_settings,
                                             List<string> display_values,
                                             List<string> hidden_values)
        {
            // Returns the setting after placeholder replacement and logs it. The account number is
            // masked except for its last four characters; other values are logged as they are.
            string ReadSetting(string setting_id)
            {
                string safe = context.ReplacePlaceholders(kfi_field_settings[setting_id].Value);
                var masked = new StringBuilder(safe);
                // For example, account number 12345678 is logged as ****5678, while a value of
                // four characters or fewer is logged unmasked.
                if (setting_id == ACCOUNT_NUMBER && masked.Length > 4)
                {
                    for (int i = 0; i < masked.Length - 4; i++)
                    {
                        masked[i] = '*';
                    }
                }
                context.Logger.LogInformation($"{setting_id} = {masked}");
                return safe;
            }

            try
            {
                // All five values are passed as strings with no conversion, and the account type
                // is sent exactly as entered.
                DirectDebitAccountInfo account_info = new DirectDebitAccountInfo
                {
                    AccountHolder = ReadSetting(ACCOUNT_HOLDER),
                    AccountNumber = ReadSetting(ACCOUNT_NUMBER),
                    AccountType = ReadSetting(ACCOUNT_TYPE),
                    CheckNumber = ReadSetting(CHECK_NUMBER),
                    RoutingNumber = ReadSetting(ROUTING_NUMBER)
                };

                // The account info is wrapped in a request object, which is what the client's
                // tokenise call takes.
                DirectDebitAccountTokenRequest request = new DirectDebitAccountTokenRequest();
                request.DirectDebitAccountInfo = account_info;

                using (PaymentsHttpClient payments_client = _connector.CreatePaymentsClient(context, connection_settings))
                {
                    // Blocks on the async call through the thread pool so the synchronous action
                    // can return the token.
                    DirectDebitAccountTokenResponse response = Task.Run(() => payments_client.TokeniseDirectDebitAccountAsync(request)).GetAwaiter().GetResult();
                    context.Logger.LogInformation("Direct Debit Account Token = {token}", response.DirectDebitAccountToken);
                    // Clears earlier values so the new token is the single display entry.
                    display_values.Clear();
                    display_values.Add(response.DirectDebitAccountToken);

                    return ActionResult.Success;
                }

            }
            catch (Exception ex)
            {
                // Any exception is logged with its details and shown to the user with a
                // direct-debit prefix, and the action ends with UnknownError.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("Tokenise direct debit account error - " + ex.Message);
                return ActionResult.UnknownError;
            }
        }
    }
}
