/*
 * Lists the field column names of one category or case definition as lookup values, so a caller
 * can pick a field once its container is known. SettingDefinitions registers the Category and case
 * definition number text settings, LoadSettings reads them back into a
 * LookupCategoryFieldsSettings record, and LookupValuesAsync uses that record to decide which
 * definition to ask for fields. A non-empty Category is preferred over the case definition number;
 * with neither, an error result is returned. Both paths yield an ICategoryClient whose fields are
 * sorted, filtered and projected the same way.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Therefore.Common;
using PriraTor.Connectors.Therefore.Library;
using PriraTor.Connectors.Therefore.Library.Models;

namespace PriraTor.Connectors.Therefore.Service.Actions
{
    internal class LookupCategoryFields : ILookup
    {
        /// <summary>
        /// Keys under which the two settings are registered and later read back; both methods use
        /// these constants, so the names stay in step.
        /// </summary>
        private const string CATEGORY_PARAM_ID = "Category";
        private const string CASE_DEFINITION_NO_PARAM_ID = "CaseDefintionNo";

        private readonly Connector _connector;
        public LookupCategoryFields(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings lookup_settings)
        {
            lookup_settings.AddTextSetting(CATEGORY_PARAM_ID, CATEGORY_PARAM_ID, "Select the category of the field to retrieve keywords from");
            lookup_settings.AddTextSetting(CASE_DEFINITION_NO_PARAM_ID, "Case Definition No", "Select the case definition of the field to retrieve keywords from");
            return true;
        }

        /// <summary>
        /// Text that does not parse as an int, including empty text, leaves CaseDefintionNo null
        /// rather than failing: "12" gives 12, "abc" gives null. Category is copied as entered.
        /// </summary>
        private static LookupCategoryFieldsSettings LoadSettings(ISettings action_settings)
        {
            int? caseDefinitionNo = null;
            if (int.TryParse(action_settings[CASE_DEFINITION_NO_PARAM_ID].Value, out int caseDefNo))
            {
                caseDefinitionNo = caseDefNo;
            }

            return new LookupCategoryFieldsSettings
            {
                Category            = action_settings[CATEGORY_PARAM_ID].Value,
                CaseDefintionNo     = caseDefinitionNo,
            };
        }

        public Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
        {
            try
            {
                var settings = LoadSettings(lookup_settings);

                var result = _connector.CreateClient(context, connection_settings, client_authorisation, out var client);
                if (result.Status != StatusCodes.OK)
                {
                    context.Logger.LogWarning($"Error logging on");
                    return Task.FromResult(new LookupValuesResult(result.Status, new[] { "Error logging on" }.Concat(result.Errors)));
                }

                ICategoryClient? definition = null;
                // Category wins when both settings are filled: with Category "Invoices" and
                // CaseDefintionNo 7, only the category is fetched.
                if (!string.IsNullOrEmpty(settings.Category))
                {
                    var categoryName = settings.Category;
                    // For a value recognised as an object reference, only the name part returned
                    // by Split is looked up and the numeric part is discarded.
                    if (ObjectReferenceUtil.IsReference(categoryName))
                    {
                        ObjectReferenceUtil.Split(settings.Category, out categoryName, out int _);
                    }

                    var clientResult = client.GetCategory(categoryName);
                    if (!clientResult.Success)
                    {
                        return Task.FromResult(new LookupValuesResult(StatusCodes.Error, clientResult.ErrorMessage));
                    }

                    definition = clientResult.Value;
                }
                else if (settings.CaseDefintionNo.HasValue)
                {
                    // The case definition result is held in the same ICategoryClient variable, so
                    // its fields are read exactly like a category's.
                    var clientResult = client.GetCaseDefinition(settings.CaseDefintionNo.Value);
                    if (!clientResult.Success)
                    {
                        return Task.FromResult(new LookupValuesResult(StatusCodes.Error, clientResult.ErrorMessage));
                    }

                    definition = clientResult.Value;
                }
                else
                {
                    context.Logger.LogWarning("Category or Case Definition No is required");
                    return Task.FromResult(new LookupValuesResult(StatusCodes.Error, "Category or Case Definition No is required"));
                }

                // Sorting happens before fields with null or empty column names are dropped, and
                // the column name serves as both display name and value. A null field list from
                // GetFields gives an empty successful result.
                var fields = definition.GetFields()
                                    ?.OrderBy(field => field.ColumnName)
                                    .Where(field => !string.IsNullOrEmpty(field.ColumnName))
                                    .Select(field => new LookupValue
                                    {
                                        Name    = field.ColumnName,
                                        Value   = field.ColumnName ?? ""
                                    });

                return Task.FromResult(new LookupValuesResult(StatusCodes.OK, fields ?? Enumerable.Empty<LookupValue>()));
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return Task.FromResult(new LookupValuesResult(StatusCodes.Error, ex.Message));
            }
        }
    }
}
