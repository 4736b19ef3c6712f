/*
 * Supplies a lookup list of document classes, optionally narrowed to those under a named parent
 * class. SettingDefinitions declares the parent name and a result cap. LookupValuesAsync reads
 * them back, builds a client through the shared connector with the cap, searches the classes and
 * returns them sorted by description, with each class Id as the stored value. Errors are logged
 * and returned as a status result, not thrown.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.QueryParams;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Lookup;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.WebApps.Connectors.Sdk.Extensions;
using Microsoft.Extensions.Logging;


namespace PriraTor.Connectors.iManageWork.Actions
{
    internal class LookupDocumentClasses : ILookup
    {
        private const string PARENT_DOCUMENT_CLASS_NAME = "ParentDocumentClassName";
        private const string MAX_RESULTS = "MaxResults";

        private readonly Connector _connector;

        public LookupDocumentClasses(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings lookup_settings)
        {
            lookup_settings.AddTextSetting(PARENT_DOCUMENT_CLASS_NAME, "Parent document class name", "", TextBoxValidations.None, "");
            lookup_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", TextBoxValidations.Numeric, "200");
            return true;
        }

        /// <summary>
        /// The parent name is taken as entered, possibly empty, and the cap uses 200 as its passed
        /// default, matching the declared default.
        /// </summary>
        private static LookupDocumentClassesSettings LoadSettings(ISettings action_settings) => new LookupDocumentClassesSettings
        {
            ParentDocumentClassName = action_settings[PARENT_DOCUMENT_CLASS_NAME].Value,
            MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200)
        };

        public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
        {
            try
            {
                var settings = LoadSettings(lookup_settings);

                // MaxResults is handed over when the client is created; the search call itself
                // takes no cap.
                var status = _connector.CreateClient(context, connection_settings, client_authorisation, out var client, out var error_message, settings.MaxResults);
                if (status != StatusCodes.OK) 
                    return new LookupValuesResult(status, error_message);

                System.Collections.Generic.IEnumerable<PriraTor.iManageWork.RestApi.Models.Class> classes;
                // Both branches run the same search: a null or empty parent name is sent as an
                // empty string, and any other name is sent as entered.
                if (string.IsNullOrEmpty(settings.ParentDocumentClassName))
                {
                    var classes_result = await client.SearchClassesAsync(new ClassesQueryParams(), "", cancellation_token).ConfigureAwait(false);
                    classes = classes_result.Data;
                }
                else
                {
                    var classes_result = await client.SearchClassesAsync(new ClassesQueryParams(), settings.ParentDocumentClassName, cancellation_token).ConfigureAwait(false);
                    classes = classes_result.Data;
                }
                // A null Data becomes an empty array, so a search that finds no classes still
                // gives an OK result with no values.
                var lookup_values = (classes ?? System.Array.Empty<PriraTor.iManageWork.RestApi.Models.Class>())
                    .OrderBy(document_class => document_class.Description)
                    .Select(document_class => new LookupValue
                    {
                        Name = document_class.Description,
                        Value = document_class.Id,
                    });
                return new LookupValuesResult(StatusCodes.OK, lookup_values);
            }
            catch (ApiException ex)
            {
                // An ApiException keeps the service's own status code; every other exception falls
                // through to CONNECTOR_ERROR.
                context.Logger.LogWarning(ex, ex.ToString());
                return new LookupValuesResult(ex.GetServiceStatusCode(), ex.Message);
            }
            catch (System.Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new LookupValuesResult(StatusCodes.CONNECTOR_ERROR, ex.Message);
            }
        }
    }
}
