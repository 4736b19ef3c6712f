/*
 * Turns card details entered as field settings into a card token from the payments service, and
 * makes that token the field's value. SettingDefinitions declares eight text settings.
 * ShowBrowseDialog reads each one back by the same key, expands placeholders and converts the
 * numeric and optional parts. It then sends one tokenise request through a client created from the
 * connector. The field is edited externally and returns no hidden data, so GetFieldValues is not
 * supported.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using PriraTor.Blackbaud.PaymentsApi;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.BlackbaudPayments.Client.Actions
{
    internal class TokeniseCard : IKfiBrowse
    {
        /// <summary>
        /// Setting keys; each must match between SettingDefinitions and ReadSetting in
        /// ShowBrowseDialog.
        /// </summary>
        private const string NAME = "Name";
        private const string NUMBER = "Number";
        private const string ISSUE_NUMBER = "IssueNumber";
        private const string EXPIRY_MONTH = "ExpiryMonth";
        private const string EXPIRY_YEAR = "ExpiryYear";
        private const string VALID_FROM_YEAR = "ValidFromYear";
        private const string VALID_FROM_MONTH = "ValidFromMonth";
        private const string IS_BACK_OFFICE = "IsBackOffice";
        private readonly Connector _connector;

        public TokeniseCard(Connector connector)
        {
            // Rejects a null connector at construction rather than at the first tokenise call.
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public ActionResult FieldReturnsHiddenData(IContext context,
                                                   ISettings connection_settings,
                                                   ISettings kfi_field_settings,
                                                   out bool returns_hidden_data)
        {
            // No hidden values are produced; the token goes into display_values only.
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
            // ShowBrowseDialog produces the value instead of it being chosen from a list, which is
            // why GetFieldValues throws.
            field_type = KfiFieldTypes.PluginValueEditedExternally;
            return ActionResult.Success;
        }

        

        /// <summary>
        /// Every setting is plain text, including months, years and the back-office flag;
        /// ShowBrowseDialog converts them later.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(
                NAME,
                "Card Name",
                "The name of the card holder.");
            setting_definitions.AddTextSetting(
                NUMBER,
                "Card Number",
                "The primary account number for this card.");
            setting_definitions.AddTextSetting(
                ISSUE_NUMBER,
                "Issue Number",
                "Optional issue number for the card.");
            setting_definitions.AddTextSetting(
                EXPIRY_MONTH,
                "Expiry Month",
                "The expiration month for the card.");
            setting_definitions.AddTextSetting(
                EXPIRY_YEAR,
                "Expiry Year",
                "The 4-digit expiration year for the card.");
            setting_definitions.AddTextSetting(
                VALID_FROM_MONTH,
                "Valid From Month",
                "Optional issue month for the card.");
            setting_definitions.AddTextSetting(
                VALID_FROM_YEAR,
                "Valid From Year",
                "Optional issue year for the card.");
            setting_definitions.AddTextSetting(
                IS_BACK_OFFICE,
                "Is Back Office",
                "Optional parameter that requests exemption from Strong Customer Authentication.");
            return true;
        }

        public ActionResult ShowBrowseDialog(IContext context,
                                             ISettings connection_settings,
                                             ISettings kfi_field_settings,
                                             List<string> display_values,
                                             List<string> hidden_values)
        {
            // Reads a setting after placeholder replacement and logs it, masking the card number
            // except for its last four characters; the unmasked text is what gets returned.
            string ReadSetting(string setting_id)
            {
                string safe = context.ReplacePlaceholders(kfi_field_settings[setting_id].Value);
                var masked = new StringBuilder(safe);
                // For example, a 16-character number is logged as 12 asterisks followed by its
                // last four digits; numbers of four characters or fewer are logged unchanged.
                if (setting_id == NUMBER && masked.Length > 4)
                {
                    for (int i = 0; i < masked.Length - 4; i++)
                    {
                        masked[i] = '*';
                    }
                }
                context.Logger.LogInformation($"{setting_id} = {masked}");
                return safe;
            }

            int? ConvertToOptionalInteger(string value)
            {
                // A null or empty value means the optional part was not given, so it becomes null
                // instead of being converted.
                return string.IsNullOrEmpty(value) ? null : StringConverter.ConvertToInteger(value);
            }

            bool? ConvertToOptionalBoolean(string value)
            {
                return string.IsNullOrEmpty(value) ? null : StringConverter.ConvertToBoolean(value);
            }

            try
            {
                // Settings are read in initializer order, so the log lists them in that order.
                // Expiry month and year are always converted, while the valid-from parts and the
                // back-office flag may be null.
                CardTokenRequest request = new CardTokenRequest
                {
                    Name = ReadSetting(NAME),
                    Number = ReadSetting(NUMBER),
                    IssuerNumber = ReadSetting(ISSUE_NUMBER),
                    ExpiryMonth = ConvertToInteger(ReadSetting(EXPIRY_MONTH)),
                    ExpiryYear = ConvertToInteger(ReadSetting(EXPIRY_YEAR)),
                    ValidFromMonth = ConvertToOptionalInteger(ReadSetting(VALID_FROM_MONTH)),
                    ValidFromYear = ConvertToOptionalInteger(ReadSetting(VALID_FROM_YEAR)),
                    IsBackOffice = ConvertToOptionalBoolean(ReadSetting(IS_BACK_OFFICE))
                };

                using (PaymentsHttpClient payments_client = _connector.CreatePaymentsClient(context, connection_settings))
                {
                    // Runs the async request on the thread pool and blocks for the response,
                    // because this method is synchronous.
                    CardTokenResponse token_response = Task.Run(() => payments_client.TokeniseCardAsync(request)).GetAwaiter().GetResult();
                    context.Logger.LogInformation("Card Token = {token}", token_response.CardToken);
                    // The token replaces any existing display values and becomes the only entry;
                    // hidden_values is left untouched.
                    display_values.Clear();
                    display_values.Add(token_response.CardToken);

                    return ActionResult.Success;
                }

            }
            catch (Exception ex)
            {
                // Any exception from reading, converting or sending is logged in full and shown to
                // the user with a card-specific prefix.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("Tokenise card error - " + ex.Message);
                return ActionResult.UnknownError;
            }
        }


        /// <summary>
        /// Wraps StringConverter.ConvertToInteger for the required expiry fields.
        /// </summary>
        internal static int ConvertToInteger(string value)
        {
            return StringConverter.ConvertToInteger(value);
        }
    }
}
