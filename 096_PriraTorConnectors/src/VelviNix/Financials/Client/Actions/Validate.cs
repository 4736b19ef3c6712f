/*
 * Checks whether a lookup search finds any records and reports the outcome as a validation result,
 * with the search itself delegated to a pluggable handler. SettingDefinitions lets the handler add
 * its own settings, then adds a Validation Mode list. ValidateValuesAsync creates a client from
 * the connection settings, has the handler build search parameters from the validation settings,
 * and fetches only the first page at page size 1. The mode then turns "items found" into valid or
 * invalid. ValidateValues is the blocking entry point and simply waits on the async version.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions
{
    internal class Validate<TSearchParams, TSearchResult> : IValidation where TSearchParams : class, new()
    {
        public Connector Connector { get; }

        /// <summary>
        /// Owns the domain-specific part: the setting definitions, the mapping from settings to
        /// search parameters, and running the search; this class only interprets the first page.
        /// </summary>
        private IValidateHandler<TSearchParams, TSearchResult> _validateHandler;

        enum ValidationModes
        {
            [Description("Success When Exists")]
            SuccessWhenExists,
            [Description("Fail When Exists")]
            FailWhenExists
        }

        /// <summary>
        /// Shared setting key, so the list defined in SettingDefinitions is the one read back in
        /// ValidateValuesAsync.
        /// </summary>
        const string VALIDATION_MODE = "ValidationMode";

        public Validate(Connector connector, IValidateHandler<TSearchParams, TSearchResult> validate_handler)
        {
            Connector = connector ?? throw new ArgumentNullException(nameof(connector));
            _validateHandler = validate_handler ?? throw new ArgumentNullException(nameof(validate_handler));
        }

        public bool SettingDefinitions(
            IContext context,
            ISettings setting_definitions)
        {
            _validateHandler.AddSettingsDefinitions(setting_definitions);
            // The choices are the description texts of each mode in declaration order, and the
            // default below is the SuccessWhenExists description, not the enum member name.
            var validationModes = Enum.GetValues(typeof(ValidationModes)).Cast<ValidationModes>().Select(i => i.GetDescription()).ToArray();

            setting_definitions.AddListSetting(
                VALIDATION_MODE,
                "Validation Mode",
                "The validation mode to apply based on the lookup results",
                ConnectorEditModes.CanEdit,
                ValidationModes.SuccessWhenExists.GetDescription(),
                validationModes);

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
            // Blocks the calling thread until the async path finishes; that path catches its own
            // exceptions, so a failure arrives here as a Failure result rather than as a throw.
            var result = ValidateValuesAsync(context, connection_settings, validation_settings, values_to_validate, validation_errors)
                .GetAwaiter()
                .GetResult();

            is_valid = result.is_valid;
            return result.result;
        }

        public async Task<(ActionResult result, bool is_valid)> ValidateValuesAsync(
            IContext context,
            ISettings connection_settings,
            ISettings validation_settings,
            IEnumerable<string> values_to_validate,
            IList<string> validation_errors)
        {
            try
            {
                // A client that cannot be created gives Failure with is_valid false, which is
                // distinct from a search that ran and found nothing.
                if (!Connector.CreateClient(context, connection_settings, out var client))
                {
                    return (ActionResult.Failure, false);
                }

                // The as-cast lets clients that are not IDisposable pass through; a null using
                // target is skipped at dispose time.
                using (client as IDisposable)
                {
                    var validationMode = (validation_settings[VALIDATION_MODE].Value).GetValue<ValidationModes>();
                    var search_params = _validateHandler.GetSearchParamsFromSettings(context, validation_settings);

                    // Page size 1 is enough because only whether any item exists is checked;
                    // TotalCount is logged but never used for the decision.
                    var search_results = _validateHandler.ExecuteSearchAsync(context, client, search_params, 1);
                    await using (search_results as IAsyncDisposable)
                    {
                        await search_results.GetFirstPageAsync().ConfigureAwait(false);

                        context.Logger.LogInformation($"{search_results.TotalCount} results found");

                        switch (validationMode)
                        {
                            case ValidationModes.FailWhenExists:
                                // When Items is null, `null == false` is false, so the value is
                                // invalid; the same holds in the other branch, so a null Items is
                                // invalid in both modes.
                                var isValidFail = search_results.Items?.Any() == false;
                                return (ActionResult.Success, isValidFail);
                            // Any mode other than FailWhenExists lands here.
                            default: // SuccessWhenExists
                                var isValidSuccess = search_results.Items?.Any() == true;
                                return (ActionResult.Success, isValidSuccess);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers setting-parsing errors raised by the handler, such as a bad amount
                // format, as well as search failures; all of them become Failure with is_valid
                // false.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ValidateValues Ex: " + ex.Message);
                return (ActionResult.Failure, false);
            }
        }
    }

}
