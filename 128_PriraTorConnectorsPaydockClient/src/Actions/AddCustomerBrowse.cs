/*
 * Creates a Paydock customer with a card payment source from a field's browse button and writes
 * the new customer's id into the field. SettingDefinitions declares the field's settings and hooks
 * OnSettingBrowsing, which lets the user pick a gateway from those the client returns. When the
 * browse dialog opens, ShowBrowseDialog validates the settings through LoadSettings, builds the
 * request with CreateCustomer and calls the client synchronously. The field's display value list
 * receives the customer id. Any exception in that path, including a validation failure, is logged
 * and shown to the user as an error.
 */
using PriraTor.Connectors.Paydock.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using Paydock_dotnet_sdk.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PriraTor.Connectors.Paydock.Client.Actions
{
    /// <summary>
    /// Represents the action to add a Customer browse.
    /// </summary>
    internal class AddCustomerBrowse : IActionProvider, IKfiBrowse
    {
        /// <summary>
        /// Setting id used by the browse setting added in SettingDefinitions, by the check in
        /// OnSettingBrowsing and by LoadSettings.
        /// </summary>
        private const string GATEWAY_ID = "GatewayId";
        private readonly Connector _connector;

        // define settings constants here
        private const string FIRST_NAME = "FirstName";
        private const string LAST_NAME = "LastName";
        private const string CARD_NAME = "CardName";
        private const string CARD_NUMBER = "CardNumber";
        private const string CARD_CCV = "CardCCV";
        private const string EXPIRY_DATE = "ExpiryDate";
        private const string EMAIL_ADDRESS = "EmailAddress";
        private const string CONTACT_NUMBER = "ContactNumber";
        private const string REFERENCE = "Reference";

        /// <summary>
        /// Initializes a new instance of the <see cref="AddCustomerBrowse"/> class.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <exception cref="ArgumentNullException"><paramref name="connector"/> is <see langword="null"/>.</exception>
        public AddCustomerBrowse(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <summary>
        /// The field holds only the visible customer id, so hidden data is reported as absent and
        /// ShowBrowseDialog leaves hidden_values untouched.
        /// </summary>
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        /// <summary>
        /// The value written to the field is the customer id string taken from the add-customer
        /// response.
        /// </summary>
        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.string_type;
            return ActionResult.Success;
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // The gateway picker is subscribed before the gateway setting is added; the handler
            // acts only for GATEWAY_ID and cancels browsing for any other setting id.
            setting_definitions.SettingBrowsing += new EventHandler<SettingBrowsingEventArgs>(OnSettingBrowsing);

            setting_definitions.AddBrowseSetting(GATEWAY_ID, "Gateway Id", "[Optional] The Gateway; this will override the one set in Connection Settings.", ConnectorBrowseButtons.Add);

            // add the settings here
            setting_definitions.AddTextSetting(CARD_NAME, "Card Name", "[Mandatory] The card name. Must be between 3 and 255 characters in length.", ConnectorTextBoxValidations.None);
            setting_definitions.AddTextSetting(CARD_NUMBER, "Card Number", "[Mandatory] The card number with no spaces. Must be between 13 and 16 digits in length.", ConnectorTextBoxValidations.None);
            setting_definitions.AddTextSetting(CARD_CCV, "Card CCV", "[Optional] The card CCV.", ConnectorTextBoxValidations.None);
            setting_definitions.AddTextSetting(EXPIRY_DATE, "Expiry Date", "[Mandatory] The card expiry date formatted as MM/YY.", ConnectorTextBoxValidations.None);
            setting_definitions.AddTextSetting(FIRST_NAME, "First Name", "[Optional] The customer's First Name.", ConnectorTextBoxValidations.None);
            setting_definitions.AddTextSetting(LAST_NAME, "Last Name", "[Optional] The customer's Last Name.", ConnectorTextBoxValidations.None);
            setting_definitions.AddTextSetting(EMAIL_ADDRESS, "Email Address", "[Optional] The email address.", ConnectorTextBoxValidations.None);
            setting_definitions.AddTextSetting(CONTACT_NUMBER, "Contact Number", "[Optional] The contact number. Must be in a valid Australian or International mobile number format.", ConnectorTextBoxValidations.None);
            setting_definitions.AddTextSetting(REFERENCE, REFERENCE, "[Optional] The Reference.", ConnectorTextBoxValidations.None);

            return true;
        }

        /// <summary>
        /// Reads each setting through context.ReplacePlaceholders and throws on the first invalid
        /// mandatory value; ShowBrowseDialog catches the exception and shows it as a user error.
        /// </summary>
        private static AddCustomerBrowseSettings LoadSettings(IContext context, ISettings action_settings)
        {
            string card_name = context.ReplacePlaceholders(action_settings[CARD_NAME].Value);
            // Length is measured after placeholders are replaced; e.g. 'Jo' (2 characters) throws
            // and 'Joe' (3) passes.
            if (string.IsNullOrEmpty(card_name) || card_name.Length < 3 || card_name.Length > 255)
                throw new ArgumentOutOfRangeException("Card Name must be between 3 and 255 characters in length.");

            string card_number = context.ReplacePlaceholders(action_settings[CARD_NUMBER].Value);
            // Only the character count is checked here: a 16-character value passes and a
            // 17-character one throws.
            if (string.IsNullOrEmpty(card_number) || card_number.Length < 13 || card_number.Length > 16)
                throw new ArgumentOutOfRangeException("Card Number must be between 13 and 16 digits in length.");

            string expiry_date = context.ReplacePlaceholders(action_settings[EXPIRY_DATE].Value);
            // Requires exactly five characters with '/' at index 2, e.g. '07/27'; '7/27' fails on
            // length.
            if (string.IsNullOrEmpty(expiry_date) || expiry_date.Length != 5 || expiry_date[2] != '/')
                throw new ArgumentException("Expiry Date must be formatted as MM/YY.");

            // For '07/27' the month part is '07'; both characters must be digits, so '0a/27'
            // throws.
            string card_exp_month = expiry_date.Split('/')[0];
            if (!char.IsDigit(card_exp_month, 0) || !char.IsDigit(card_exp_month, 1))
                throw new ArgumentException("Expiry Date must be formatted as MM/YY.");

            // For '07/27' the year part is '27', which CreateCustomer later expands to four
            // digits.
            string card_exp_year = expiry_date.Split('/')[1];
            if (!char.IsDigit(card_exp_year, 0) || !char.IsDigit(card_exp_year, 1))
                throw new ArgumentException("Expiry Date YY contains invalid characters.");

            // Optional settings are not validated; blank values become null in the record below.
            string card_ccv = context.ReplacePlaceholders(action_settings[CARD_CCV].Value);
            string first_name = context.ReplacePlaceholders(action_settings[FIRST_NAME].Value);
            string last_name = context.ReplacePlaceholders(action_settings[LAST_NAME].Value);
            string email_address = context.ReplacePlaceholders(action_settings[EMAIL_ADDRESS].Value);
            string contact_number = context.ReplacePlaceholders(action_settings[CONTACT_NUMBER].Value);
            string reference = context.ReplacePlaceholders(action_settings[REFERENCE].Value);

            // GatewayId keeps an empty string when unset, and CreateCustomer then falls back to
            // the connection gateway.
            var settings = new AddCustomerBrowseSettings()
            {
                GatewayId = context.ReplacePlaceholders(action_settings[GATEWAY_ID].Value),
                CardName = card_name,
                CardNumber = card_number,
                ExpiryDate = expiry_date,
                ExpiryDateMonth = card_exp_month,
                ExpiryDateYear = card_exp_year,
                CardCCV = !string.IsNullOrEmpty(card_ccv) ? card_ccv : null,
                FirstName = !string.IsNullOrEmpty(first_name) ? first_name : null,
                LastName = !string.IsNullOrEmpty(last_name) ? last_name : null,
                EmailAddress = !string.IsNullOrEmpty(email_address) ? email_address : null,
                ContactNumber = !string.IsNullOrEmpty(contact_number) ? contact_number : null,
                Reference = !string.IsNullOrEmpty(reference) ? reference : null,
            };

            return settings;
        }

        /// <summary>
        /// Maps the validated settings onto a CustomerRequest whose payment source carries the
        /// card; other_gateway is the connection-level gateway used when the field has none.
        /// </summary>
        private static CustomerRequest CreateCustomer(AddCustomerBrowseSettings add_customer_browse_settings, string other_gateway = null)
        {
            // The field's own gateway wins; if both it and other_gateway are null or empty,
            // ArgumentNullException is thrown and ShowBrowseDialog reports it.
            string gateway_id = !string.IsNullOrEmpty(add_customer_browse_settings.GatewayId) ? add_customer_browse_settings.GatewayId : other_gateway;
            if (string.IsNullOrEmpty(gateway_id))
                throw new ArgumentNullException("gateway");
            // Parsing 'yy' with the invariant culture maps the two digits to a full year through
            // the calendar's two-digit-year rule, so '27' becomes expire_year '2027'; the month
            // string is passed unchanged.
            DateTime expiry = DateTime.ParseExact(add_customer_browse_settings.ExpiryDateYear, "yy", CultureInfo.InvariantCulture);
            var customer = new CustomerRequest
            {
                first_name = add_customer_browse_settings.FirstName,
                last_name = add_customer_browse_settings.LastName,
                email = add_customer_browse_settings.EmailAddress,
                phone = add_customer_browse_settings.ContactNumber,
                reference = add_customer_browse_settings.Reference,
                payment_source = new PaymentSource()
                {
                    gateway_id = gateway_id,
                    card_name = add_customer_browse_settings.CardName,
                    card_number = add_customer_browse_settings.CardNumber,
                    card_ccv = add_customer_browse_settings.CardCCV,
                    expire_month = add_customer_browse_settings.ExpiryDateMonth,
                    expire_year = expiry.ToString("yyyy"),
                }
            };

            return customer;
        }

        /// <summary>
        /// Validation, client creation and the add-customer call all run inside one try block, so
        /// any failure ends as ActionResult.Error with a message to the user.
        /// </summary>
        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                var cSettings = Connector.LoadConnectionSettings(connection_settings);
                var browse_settings = LoadSettings(context, kfi_field_settings);

                // Returns Error before any request is made if no client can be created.
                if (!_connector.CreateClient(context, connection_settings, out var client))
                    return ActionResult.Error;

                // Returns Cancel without calling the API when the field already holds a non-empty
                // value, so an existing customer id is not replaced; a null list, an empty list or
                // one holding only null or empty strings continues.
                if (display_values != null && display_values.Any() && !display_values.All(x => string.IsNullOrEmpty(x)))
                    return ActionResult.Cancel;

                // Without a list to receive the new customer ID, no customer is created.
                if (display_values == null)
                {
                    context.LogUserErrorMessage("Add card error - no field value list was supplied.");
                    return ActionResult.Error;
                }

                // The async call is blocked on with GetAwaiter().GetResult(), so the dialog waits
                // for the response and an exception reaches the catch below unwrapped.
                var result = client.AddCustomerAsync(CreateCustomer(browse_settings, cSettings.GatewayId)).GetAwaiter().GetResult();
                if (result.Success)
                {
                    // Logs the status, then the id and last four card digits of the first payment
                    // source.
                    var data = result.Value.resource.data;
                    var payment_source = data.payment_sources[0];
                    context.Logger.LogInformation($"Response Code = '{result.Value.status}'");
                    context.Logger.LogInformation($"Card ID = '{payment_source._id}'");
                    context.Logger.LogInformation($"Card Number = '{payment_source.card_number_last4}'");

                    // Clearing first leaves the list holding only the new customer id, which
                    // becomes the field's value.
                    display_values.Clear();
                    display_values.Add(data._id);

                    return ActionResult.Success;
                }
                else
                {
                    // The client's error message goes both to the log and to the user.
                    context.Logger.LogWarning(result.ErrorMessage);
                    context.LogUserErrorMessage($"Add card failed - {result.ErrorMessage}.");

                    return ActionResult.Error;
                }
            }
            catch (Exception e)
            {
                // The full exception text goes to the log; only the message is shown to the user.
                context.Logger.LogWarning(e, e.ToString());
                context.LogUserErrorMessage("Add card error - " + e.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Called when the Setting Gateway Id browsing.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SettingBrowsingEventArgs"/> instance containing the event data.</param>
        private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                // Only the gateway setting has a picker; any other setting id falls through to
                // Cancel.
                if (e.CurrentSetting.Id == GATEWAY_ID)
                {
                    // If no client can be created, the handler returns without setting Cancel or
                    // NewValue.
                    if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
                        return;

                    var result = client.GetGatewaysAsync().GetAwaiter().GetResult();
                    if (result.Success)
                    {
                        var gateways = result.Value;
                        // ids and names come from the same sequence in the same order, so an index
                        // chosen from names maps to the matching id.
                        var ids = gateways.Select(x => x._id).ToList();
                        var names = gateways.Select(x => x.name).ToList();

                        // Opens a single-selection list with no preselected items; any result
                        // other than Success falls through to Cancel.
                        if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Choose a Gateway", "", names, (IEnumerable<int>?)null, false, out var selectedIndexes, null, e.Context.OwnerWindowHandle) == ActionResult.Success)
                        {
                            // With single selection, the first selected index is the chosen
                            // gateway; e.g. picking the second name stores ids[1].
                            e.NewValue = ids[selectedIndexes.First()];
                            return;
                        }
                    }
                }

                // Reached for other settings, a failed gateway fetch or a dismissed list, and
                // marks the browse as cancelled.
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and the browse is cancelled instead of propagating to the
                // settings UI.
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Cancel = true;
            }
        }
    }
}
