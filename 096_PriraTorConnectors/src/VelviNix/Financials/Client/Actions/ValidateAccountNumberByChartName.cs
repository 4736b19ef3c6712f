/*
 * Validates one account number against a named chart through a web services call. The account
 * number and chart name come from the validation settings after placeholder replacement, and
 * either one being blank ends the action as Failure before any client is created. A single-item
 * request is sent and the reply is waited on synchronously. Every message on the first returned
 * item is logged. Only the error messages are added to validation_errors, and they decide
 * is_valid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.WebServices;
using VelviNix.FinancialsApis.WebServices.Models;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions
{
    internal sealed class ValidateAccountNumberByChartName : IValidation
    {
        private const string ACCOUNT_NUMBER = "AccountNumber";
        private const string CHART_NAME = "ChartName";

        private readonly Connector _connector;

        public ValidateAccountNumberByChartName(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings settingDefinitions)
        {
            settingDefinitions.AddTextSetting(
                ACCOUNT_NUMBER,
                "Account Number",
                "The account number to be validated."
            );

            settingDefinitions.AddTextSetting(
                CHART_NAME,
                "Chart Name",
                "The chart to validate against."
            );

            return true;
        }

        public ActionResult ValidateValues(
            IContext context,
            ISettings connection_settings,
            ISettings validation_settings,
            IEnumerable<string> values_to_validate,
            IList<string> validation_errors,
            out bool is_valid)
        {
            // Set first so every early return and the catch leave the out parameter false.
            is_valid = false;

            try
            {
                // Placeholders are replaced before the blank check, so a setting that resolves to
                // empty or spaces, for example "   ", is rejected here.
                var accountNumber = context.ReplacePlaceholders(validation_settings[ACCOUNT_NUMBER].Value);
                // The account number is checked before the chart name, so when both are blank only
                // the account number message is logged.
                if (string.IsNullOrWhiteSpace(accountNumber))
                {
                    context.Logger.LogWarning("Account Number has not been supplied.");
                    context.LogUserErrorMessage("Account Number has not been supplied.");
                    return ActionResult.Failure;
                }

                var chartName = context.ReplacePlaceholders(validation_settings[CHART_NAME].Value);
                if (string.IsNullOrWhiteSpace(chartName))
                {
                    context.Logger.LogWarning("Chart Name has not been supplied.");
                    context.LogUserErrorMessage("Chart Name has not been supplied.");
                    return ActionResult.Failure;
                }

                // Creation errors come back as a tuple rather than an exception; err is only read
                // when ok is false.
                var (ok, err, wsClient) = _connector.CreateWebServicesClient(context, connection_settings);
                if (!ok)
                {
                    context.LogUserErrorMessage(err!);
                    return ActionResult.Failure;
                }

                using (wsClient)
                {
                    var request = new ValidateAccountNumberByChartNameRequestItem
                    {
                        AccountNumber = accountNumber!,
                        ChartName = chartName!,
                    };

                    var apiRequest = new ValidateAccountNumberByChartNameRequest
                    {
                        Items = new List<ValidateAccountNumberByChartNameRequestItem> { request },
                    };

                    context.Logger.LogInformation(
                        "Validating account number by chart name. AccountNumber={AccountNumber} ChartName={ChartName}",
                        accountNumber,
                        chartName);

                    // Synchronous wait on the web call; an exception from it is handled by the
                    // catch below.
                    var response = wsClient.ValidateAccountNumberByChartName(apiRequest).GetAwaiter().GetResult();

                    // An empty Items list yields null and an explicit Failure; a null Items list
                    // makes ElementAtOrDefault throw, which the catch turns into Failure.
                    var item = response.Items.ElementAtOrDefault(0);
                    if (item is null)
                    {
                        context.Logger.LogError("Item missing from validation result.");
                        context.LogUserErrorMessage("Item missing from validation result.");
                        return ActionResult.Failure;
                    }

                    // Null Messages is treated as no messages. Each message is logged at warning
                    // level whatever its notification type, but only error messages become
                    // validation errors.
                    foreach (var message in item.Messages ?? Array.Empty<MessageInfo>())
                    {
                        context.Logger.LogWarning(
                            "Message: Code='{Code}' Text='{Text}' NotificationType='{NotificationType}'",
                            message.Code,
                            message.Message,
                            message.NotificationType);

                        // Code "E1" with text "Not found" is added as "[E1] Not found".
                        if (message.IsError)
                            validation_errors.Add("[" + message.Code + "] " + message.Message);
                    }

                    // Counts the entire list passed in, so entries already present before this
                    // call also make the result invalid.
                    is_valid = validation_errors.Count == 0;
                    return ActionResult.Success;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from client disposal, ends as Failure with is_valid
                // still false.
                context.Logger.LogWarning("Validate account number by chart name failed. Ex={ex}", ex);
                context.LogUserErrorMessage("ValidateValues Ex: " + ex.Message);
                return ActionResult.Failure;
            }
        }
    }
}
