/*
 * Supplies a lookup field whose choices are the payment configurations fetched from the payments
 * service. Each configuration's name is shown to the user and its id is kept as the hidden value.
 * The field type and hidden-data answers are fixed, so GetFieldValues does the real work. It opens
 * a client from the connector on each call and blocks until the list arrives. Failures are logged
 * and reported to the user rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.Blackbaud.PaymentsApi;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.BlackbaudPayments.Client.Actions
{
    /// <summary>
    /// Represents a KFI lookup action that retrieves the list of payment configurations from the client connection
    /// and returns them for use by PriraTor.
    /// </summary>
    /// <seealso cref="PriraTor.Connectors.Sdk.Client.Actions.IKfiBrowse" />
    internal class PaymentConfigurationsLookup : IKfiBrowse
    {
        /// <summary>
        /// Creates a fresh payments client from the connection settings for each lookup.
        /// </summary>
        private readonly Connector _connector;

        public PaymentConfigurationsLookup(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            return true;
        }

        public ActionResult FieldReturnsHiddenData(IContext context,
                                                   ISettings connection_settings,
                                                   ISettings kfi_field_settings,
                                                   out bool returns_hidden_data)
        {
            // True because the configuration ids are returned alongside the names, in
            // hidden_values.
            returns_hidden_data = true;

            return ActionResult.Success;
        }

        public ActionResult GetKfiFieldType(IContext context,
                                            ISettings connection_settings,
                                            ISettings kfi_field_settings,
                                            out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.Lookup;
            
            return ActionResult.Success;
        }

        public ActionResult GetFieldValues(
            IContext context,
            ISettings connection_settings,
            ISettings kfi_field_settings,
            List<string> display_values,
            List<string> hidden_values
        )
        {
            try
            {
                using (PaymentsHttpClient client = _connector.CreatePaymentsClient(context, connection_settings))
                {
                    context.Logger.LogInformation("Getting Payment Configurations list");

                    // Runs the async call on the thread pool and waits, so this synchronous
                    // interface method can return its result.
                    PaymentConfigurationListResponse payment_configurations = Task.Run(() => client.GetPaymentConfigurationsListAsync()).GetAwaiter().GetResult();

                    // Both lists are cleared only after the fetch succeeds, so a failed fetch
                    // leaves the caller's previous values in place.
                    display_values.Clear();
                    hidden_values.Clear();

                    // Names and ids are added in pairs, so index i in display_values matches index
                    // i in hidden_values.
                    foreach (PaymentConfiguration payment_configuration in payment_configurations.Value)
                    {
                        display_values.Add(payment_configuration.Name);
                        hidden_values.Add(payment_configuration.Id);
                    }

                    return ActionResult.Success;
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                
                // Only the message reaches the user; the full exception goes to the warning log.
                context.LogUserErrorMessage(ex.Message);

                return ActionResult.UnknownError;
            }
        }

        public ActionResult ShowBrowseDialog(IContext context,
                                             ISettings connection_settings,
                                             ISettings kfi_field_settings,
                                             List<string> display_values,
                                             List<string> hidden_values)
        {
            throw new NotSupportedException();
        }
    }
}
