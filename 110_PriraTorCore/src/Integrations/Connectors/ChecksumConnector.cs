/*
 * Provides a connector whose only work is checksum validation: Load, Unload and Heartbeat return
 * UserAccepted without doing anything, and it defines no connection settings. RegisterActions
 * registers five IValidation types, each with a factory that builds a new validator and a
 * description. Each validator checks every input value through a ChecksumUtil routine and adds one
 * message per failed value. The returned ActionResult only reports whether validation could run.
 * The pass or fail outcome is carried by is_valid, so a failing value still produces UserAccepted.
 * Only the Modulo N validator reads settings, and only it can return Error.
 */
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Core.Common;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations.Connectors
{
    public class ChecksumConnector : IConnector
    {
        /// <summary>
        /// Passed on to the ABN and IRD validators only. The other three validators take no logger.
        /// </summary>
        private readonly ILogger _logger;

        public ChecksumConnector(ILogger logger)
        {
            _logger = logger;
        }

        public string Id => "Checksum";
        public string DisplayName => "Checksum";
        public string Description => "Provides checksum validation.";
        public string DocumentationPath => string.Empty;

        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            return ActionResult.UserAccepted;
        }

        public ActionResult Unload(IBasicContext context)
        {
            return ActionResult.UserAccepted;
        }

        public ActionResult Heartbeat(IBasicContext context)
        {
            return ActionResult.UserAccepted;
        }

        /// <summary>
        /// Returns true without adding any definitions, so the connector has no connection-level
        /// settings.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            return true;
        }

        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Each lambda captures the connector's _logger, so every validator created from these
            // factories logs through the same logger.
            actions.RegisterType<IValidation, AbnValidator>(() => new AbnValidator(_logger), new ActionDescription("Abn", "Validate Australian Business Number (ABN)", "Check if a value is a valid ABN number."));
            actions.RegisterType<IValidation, IrdValidator>(() => new IrdValidator(_logger), new ActionDescription("Ird", "Validate New Zealand GST Number (IRD)", "Check if a value is a valid IRD number."));
            actions.RegisterType<IValidation, LuhnValidator>(() => new LuhnValidator(), new ActionDescription("Luhn", "Validate Credit Card Number (Luhn)", "Check if a credit card number is valid using Luhn algorithm."));
            actions.RegisterType<IValidation, ModuloNValidator>(() => new ModuloNValidator(), new ActionDescription("ModN", "Validate Check Digit (Modulo N)", "Validate a check digit using Modulo between 10-36."));
            actions.RegisterType<IValidation, TfnValidator>(() => new TfnValidator(), new ActionDescription("Tfn", "Validate Australian Tax File Number (TFN)", "Check if a value is a valid TFN."));
        }

        private class AbnValidator : IValidation
        {
            private readonly ILogger _logger;

            public AbnValidator(ILogger logger)
            {
                _logger = logger;
            }

            public bool SettingDefinitions(IContext context, ISettings setting_definitions)
            {
                return true;
            }

            public ActionResult ValidateValues(IContext context, ISettings connection_settings, ISettings validation_settings, IEnumerable<string> values_to_validate, IList<string> validation_errors, out bool is_valid)
            {
                // is_valid starts true, so an empty value list counts as valid and adds no errors.
                is_valid = true;

                foreach (string value in values_to_validate)
                {
                    // A failure does not stop the loop. Every failing value adds its own
                    // ChecksumUtil error text, in input order.
                    if (!ChecksumUtil.ValidateStringUsingAbnChecksum(value, out string error, _logger))
                    {
                        is_valid = false;
                        validation_errors.Add(error);
                    }
                }

                return ActionResult.UserAccepted;
            }
        }

        private class IrdValidator : IValidation
        {
            private readonly ILogger _logger;

            public IrdValidator(ILogger logger)
            {
                _logger = logger;
            }

            public bool SettingDefinitions(IContext context, ISettings setting_definitions)
            {
                return true;
            }

            public ActionResult ValidateValues(IContext context, ISettings connection_settings, ISettings validation_settings, IEnumerable<string> values_to_validate, IList<string> validation_errors, out bool is_valid)
            {
                // Works the same way as the ABN validator, using the IRD routine and its per-value
                // error text.
                is_valid = true;

                foreach (string value in values_to_validate)
                {
                    if (!ChecksumUtil.ValidateStringUsingIrdChecksum(value, out string error, _logger))
                    {
                        is_valid = false;
                        validation_errors.Add(error);
                    }
                }

                return ActionResult.UserAccepted;
            }
        }

        private class LuhnValidator : IValidation
        {
            public bool SettingDefinitions(IContext context, ISettings setting_definitions)
            {
                return true;
            }

            public ActionResult ValidateValues(IContext context, ISettings connection_settings, ISettings validation_settings, IEnumerable<string> values_to_validate, IList<string> validation_errors, out bool is_valid)
            {
                is_valid = true;

                foreach (string value in values_to_validate)
                {
                    // Only plain spaces are removed. For example, "4111 1111 1111 1111" is checked
                    // as 16 digits, while tabs or dashes are left in place.
                    string luhnInput = value.Replace(" ", string.Empty);

                    // An exception from ChecksumUtil becomes a validation error that holds the
                    // exception message, so one malformed value does not abort the rest.
                    try
                    {
                        if (!ChecksumUtil.ValidateStringUsingLuhnChecksum(luhnInput))
                        {
                            is_valid = false;
                            // The fixed text does not say which value failed. Callers see one such
                            // line per failing value.
                            validation_errors.Add("Checksum is not valid");
                        }
                    }
                    catch (Exception ex)
                    {
                        is_valid = false;
                        validation_errors.Add(ex.Message);
                    }
                }

                return ActionResult.UserAccepted;
            }
        }

        private class ModuloNValidator : IValidation
        {
            /// <summary>
            /// Setting keys shared by SettingDefinitions and ValidateValues. Renaming one without
            /// the other breaks the lookup.
            /// </summary>
            private const string MODULO_NUMBER = "ModuloNumber";
            private const string WEIGHTING_MASK = "WeightingMask";

            public bool SettingDefinitions(IContext context, ISettings setting_definitions)
            {
                // Modulo defaults to "10" and uses a numbers-only box. The 36 maximum appears only
                // in the prompt text and is not checked in this class.
                setting_definitions.AddTextSetting(MODULO_NUMBER, "Modulo Number", "Enter the Modulo base value (e.g. 10, maximum is 36)", ConnectorTextBoxValidations.Numbers, "10");
                setting_definitions.AddTextSetting(WEIGHTING_MASK, "Weighting Mask", "Enter the checksum Module Weighting Mask (e.g. 13131313)", ConnectorTextBoxValidations.None, string.Empty);

                return true;
            }

            public ActionResult ValidateValues(IContext context, ISettings connection_settings, ISettings validation_settings, IEnumerable<string> values_to_validate, IList<string> validation_errors, out bool is_valid)
            {
                // A modulo that does not parse, such as "" or "1x", fails the whole call with
                // Error before any value is examined, and is_valid is false.
                if (!int.TryParse(validation_settings[MODULO_NUMBER].Value, out int modulo))
                {
                    is_valid = false;
                    validation_errors.Add("Modulo is not a valid number");

                    return ActionResult.Error;
                }

                // The mask is passed through unchanged, including when it is empty. How it is read
                // is decided by ChecksumUtil.
                string weight_mask = validation_settings[WEIGHTING_MASK].Value;

                is_valid = true;

                foreach (string value in values_to_validate)
                {
                    try
                    {
                        if (!ChecksumUtil.ValidateStringUsingModnChecksum(value, modulo, weight_mask))
                        {
                            is_valid = false;
                            validation_errors.Add("Checksum is not valid");
                        }
                    }
                    catch (Exception ex)
                    {
                        is_valid = false;
                        validation_errors.Add(ex.Message);
                    }
                }

                return ActionResult.UserAccepted;
            }
        }

        /// <summary>
        /// Like the ABN validator, but without a logger. Its error text comes from the TFN routine.
        /// </summary>
        private class TfnValidator : IValidation
        {
            public bool SettingDefinitions(IContext context, ISettings setting_definitions)
            {
                return true;
            }

            public ActionResult ValidateValues(IContext context, ISettings connection_settings, ISettings validation_settings, IEnumerable<string> values_to_validate, IList<string> validation_errors, out bool is_valid)
            {
                is_valid = true;

                foreach (string value in values_to_validate)
                {
                    if (!ChecksumUtil.ValidateStringUsingTfnChecksum(value, out string error))
                    {
                        is_valid = false;
                        validation_errors.Add(error);
                    }
                }

                return ActionResult.UserAccepted;
            }
        }
    }
}
