/*
 * Lists document classes as name/value lookup entries sorted by description, optionally limited to
 * those under a named parent class. SettingDefinitions declares two text settings whose keys
 * LoadSettings reads into a LookupDocumentClassesSettings record. LookupValuesAsync uses
 * MaxResults to build the client and the parent name to choose the search argument. A failure to
 * create the client is returned as it is, API exceptions map to their service status, and any
 * other exception becomes a temporary error.
 */
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.QueryParams;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.Service.Actions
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

        /// <summary>
        /// An empty parent name, the default, means no parent restriction; MaxResults defaults to
        /// 200.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings lookup_settings)
        {
            lookup_settings.AddTextSetting(PARENT_DOCUMENT_CLASS_NAME, "Parent document class name",
                "",
                TextBoxValidations.None,
                "");

            lookup_settings.AddTextSetting(MAX_RESULTS, "Max Results",
                "Specify the maximum number of results that search can return",
                TextBoxValidations.Numeric,
                "200");

            return true;
        }

        /// <summary>
        /// The parent name is taken as stored and may be null or empty; MaxResults is read with 200
        /// as the ValueAsInt32 fallback.
        /// </summary>
        private static LookupDocumentClassesSettings LoadSettings(ISettings action_settings)
        {
            return new LookupDocumentClassesSettings
            {
                ParentDocumentClassName = action_settings[PARENT_DOCUMENT_CLASS_NAME].Value,
                MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200)
            };
        }

        public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings,
            ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
        {
            try
            {
                var settings = LoadSettings(lookup_settings);

                var status_code = _connector.CreateClient(context, connection_settings, client_authorisation, out var client,
                    out var error_message, settings.MaxResults);

                if (status_code != StatusCodes.Successful)
                {
                    return new LookupValuesResult(status_code, error_message);
                }

                IEnumerable<Class> document_classes;
                
                // Both branches make the same call; the split only turns a null parent name into
                // an empty string, so the search never receives null. For example, a parent of
                // "Legal" searches with "Legal", while null or "" searches with "".
                if (string.IsNullOrEmpty(settings.ParentDocumentClassName))
                {
                    var api_response_all = await client.SearchClassesAsync(new ClassesQueryParams(), "", cancellation_token).ConfigureAwait(false);
                    document_classes = api_response_all.Data;
                }
                else
                {
                    var api_response_specific =
                        await client.SearchClassesAsync(new ClassesQueryParams(), settings.ParentDocumentClassName, cancellation_token).ConfigureAwait(false);
                    document_classes = api_response_specific.Data;
                }
                
                // A null Data leaves class_values null; otherwise each class's Description becomes
                // the display Name and its Id the stored Value, sorted by Description when the
                // sequence is enumerated.
                var class_values = document_classes?
                    .OrderBy(document_class => document_class.Description)
                    .Select(document_class => new LookupValue
                    {
                        Name = document_class.Description,
                        Value = document_class.Id
                    });

                // Ensures the sequence is never null, so a missing or empty response still gives a
                // successful result with no entries.
                class_values ??= [];
                return new LookupValuesResult(StatusCodes.Successful, class_values);
            }
            catch (ApiException ex)
            {
                context.Logger.LogWarning(ex, $"{ex}");
                return new LookupValuesResult(ex.GetServiceStatusCode(), ex.Message);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, $"{ex}");
                return new LookupValuesResult(StatusCodes.TemporaryError, ex.Message);
            }
        }
    }
}
