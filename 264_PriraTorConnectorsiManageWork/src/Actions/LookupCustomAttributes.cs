/*
 * Supplies a lookup list of the values of one numbered custom attribute. SettingDefinitions
 * declares the attribute number, an optional parent alias and a result cap. LookupValuesAsync
 * reads these back, builds a client through the shared connector with the cap, searches that
 * attribute's values and returns them sorted by description. Failures are logged and returned as a
 * status-bearing result rather than thrown.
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
    internal class LookupCustomAttributes : ILookup
    {
        private const string CUSTOM_ATTRIBUTE_NUMBER = "CustomAttributeNumber";
        private const string PARENT_CUSTOM_ATTRIBUTE_NAME = "ParentCustomAttributeName";
        private const string MAX_RESULTS = "MaxResults";

        private readonly Connector _connector;

        public LookupCustomAttributes(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings lookup_settings)
        {
            // Validation here only requires a number; the one bound applied later is the check in
            // LookupValuesAsync that the number is above zero.
            lookup_settings.AddTextSetting(CUSTOM_ATTRIBUTE_NUMBER, "Custom attribute number", "Specify the custom attribute, between 1 and 30, to lookup", TextBoxValidations.Numeric, "1");
            // Empty by default; whatever is entered goes unchanged to the search as the parent
            // attribute alias.
            lookup_settings.AddTextSetting(PARENT_CUSTOM_ATTRIBUTE_NAME, "Restrict view using parent attribute alias", "", TextBoxValidations.None, "");
            lookup_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", TextBoxValidations.Numeric, "200");
            return true;
        }

        /// <summary>
        /// The -1 passed for the attribute number is chosen so that it fails the later positive
        /// check, while the 200 passed for the cap matches the declared default.
        /// </summary>
        private static LookupCustomAttributesSettings LoadSettings(ISettings action_settings) => new LookupCustomAttributesSettings
        {
            CustomAttributeNumber = action_settings[CUSTOM_ATTRIBUTE_NUMBER].ValueAsInt32(-1),
            ParentCustomAttributeName = action_settings[PARENT_CUSTOM_ATTRIBUTE_NAME].Value,
            MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200)
        };

        public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
        {
            try
            {
                var settings = LoadSettings(lookup_settings);

                // The client is built before the attribute number is checked, so a failed
                // connection reports its own status even if the number is also invalid.
                var status = _connector.CreateClient(context, connection_settings, client_authorisation, out var client, out var error_message, settings.MaxResults);
                if (status != StatusCodes.OK) 
                    return new LookupValuesResult(status, error_message);
                
                // Zero and the -1 default both fail here; for example, a setting of 0 returns
                // CONNECTOR_ERROR without any search being made.
                if (!(settings.CustomAttributeNumber > 0))
                {
                    context.Logger.LogWarning("Custom attribute number is required to lookup custom attributes");
                    return new LookupValuesResult(StatusCodes.CONNECTOR_ERROR, "Custom attribute number is required to lookup custom attributes");
                }

                var custom_attributes_result = await client.SearchCustomAttributesAsync(settings.CustomAttributeNumber, new CustomsQueryParams(), settings.ParentCustomAttributeName, cancellation_token).ConfigureAwait(false);
                var custom_attributes = custom_attributes_result.Data;
                // A null Data gives an empty list instead of an exception; each value shows the
                // description as its name and stores the attribute Id.
                var lookup_values = (custom_attributes ?? [])
                    .OrderBy(attribute => attribute.Description)
                    .Select(attribute => new LookupValue
                    {
                        Name = attribute.Description,
                        Value = attribute.Id,
                    });
                return new LookupValuesResult(StatusCodes.OK, lookup_values);
            }
            catch (ApiException ex)
            {
                // API errors keep the service's own status code, while any other exception below
                // becomes CONNECTOR_ERROR.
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
