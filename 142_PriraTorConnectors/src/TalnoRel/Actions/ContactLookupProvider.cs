/*
 * Supplies a contact lookup configured by a filter, an optional query expression and a
 * pipe-separated output format. LookupValuesAsync uses the query-expression search when that
 * setting is non-empty, otherwise the ID/ABN search when the filter is non-empty, otherwise an
 * empty success. Both searches open a client from the shared connector and pass the one contact
 * they find to SerializeToResultList. SerializeToResultList builds a single value by joining the
 * requested fields with "||".
 */
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Lookup;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.TalnoRel.Actions
{
    class ContactLookupProvider : ILookup, IActionProvider
    {
        /// <summary>
        /// Setting keys shared by SettingDefinitions, which registers them, and the lookup methods,
        /// which read them back by the same names.
        /// </summary>
        private const string SearchFilter = "SearchFilter";
        private const string QueryExpression = "QueryExpression";
        private const string OutputFormat = "OutputFormat";
        private readonly Connector _connector;

        public ContactLookupProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers all three text settings and returns true unconditionally; the query expression
        /// defaults to an empty string, so it stays inactive until filled in.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings lookupSettings)
        {
            lookupSettings.AddTextSetting(SearchFilter, "Filter", "The ID or Tax Number of the contact to lookup.", TextBoxValidations.None);
            lookupSettings.AddTextSetting(QueryExpression, "Query Expression", "Enter a custom contact query expression to use intead of Filter, otherwise leave blank to ignore.", TextBoxValidations.None, string.Empty);
            lookupSettings.AddTextSetting(OutputFormat, "Format", "Output format", TextBoxValidations.None);

            return true;
        }

        public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings lookupSettings, CancellationToken cancellationToken)
        {
            try
            {
                // The query expression is checked first, so when both settings are filled the
                // filter is ignored.
                if (!string.IsNullOrEmpty(lookupSettings[QueryExpression].Value))
                    return await FindContactByQueryExpression(context, connectionSettings, lookupSettings, cancellationToken).ConfigureAwait(false);

                if (!string.IsNullOrEmpty(lookupSettings[SearchFilter].Value))
                    return await FindContactByIdOrAbn(context, connectionSettings, lookupSettings, cancellationToken).ConfigureAwait(false);

                // With neither setting filled, the result is Success with no values rather than
                // Error.
                context.Logger.LogDebug("No search filter or query expression available");
                return new LookupValuesResult(StatusCodes.Success, Array.Empty<ILookupValue>());
            }
            catch (Exception ex)
            {
                // Any exception from client creation, the search or formatting is logged and
                // turned into an Error result carrying its message, so the caller receives a
                // result instead of an exception.
                context.Logger.LogWarning(ex, ex.ToString());
                return new LookupValuesResult(StatusCodes.Error, ex.Message);
            }
        }

        private async Task<LookupValuesResult> FindContactByIdOrAbn(IContext context, ISettings connectionSettings, ISettings lookupSettings, CancellationToken cancellationToken)
        {
            var idOrAbn = lookupSettings[SearchFilter].Value;
            // The using declaration disposes the client when the method returns, after the awaited
            // search has completed.
            using var client = _connector.CreatePrimeClient(context, connectionSettings);

            context.Logger.LogInformation("Searching for contact by ID or ABN: {SearchValue}", idOrAbn);
            var contact = await client.GetContactByIdOrAbn(idOrAbn, cancellationToken).ConfigureAwait(false);
            // A null contact means nothing matched, which is reported as Success with an empty
            // list.
            if (contact != null)
            {
                context.Logger.LogInformation("Formatting search results");
                var valueList = SerializeToResultList(contact, lookupSettings[OutputFormat].Value, context);
                return new LookupValuesResult(StatusCodes.Success, valueList);
            }

            context.Logger.LogInformation("No results found");
            return new LookupValuesResult(StatusCodes.Success, Array.Empty<ILookupValue>());
        }
        private async Task<LookupValuesResult> FindContactByQueryExpression(IContext context, ISettings connectionSettings, ISettings lookupSettings, CancellationToken cancellationToken)
        {
            var queryExpression = lookupSettings[QueryExpression].Value;
            using var client = _connector.CreatePrimeClient(context, connectionSettings);

            context.Logger.LogInformation("Searching for contact by query expression: {QueryExpression}", queryExpression);
            // Returning inside the loop stops after the first contact the search yields; later
            // matches are never read, and the client is disposed on that return.
            await foreach (var foundContact in client.SearchContacts(queryExpression, null, cancellationToken).ConfigureAwait(false))
            {
                context.Logger.LogInformation("Formatting first search result");
                var valueList = SerializeToResultList(foundContact, lookupSettings[OutputFormat].Value, context);
                return new LookupValuesResult(StatusCodes.Success, valueList);
            }

            context.Logger.LogInformation("No results found");
            return new LookupValuesResult(StatusCodes.Success, Array.Empty<ILookupValue>());
        }

        private LookupValueList SerializeToResultList(Api.Models.Responses.Contact model, string outputFormat, IContext context)
        {
            context.Logger.LogInformation("Prime: Using output format: " + outputFormat);
            // An empty or whitespace format defaults to the ID alone; otherwise fields are split
            // on '|' and each is trimmed, so "ID | Name" works.
            string[] formats = string.IsNullOrWhiteSpace(outputFormat) ? new[] { "ID" } : outputFormat.Split('|');
            LookupValueList results = new LookupValueList();

            string key = "";
            foreach (var format in formats)
            {
                context.Logger.LogInformation("Prime: Using output item: " + format.Trim());
                // The field name is matched case-insensitively against public properties of the
                // Attributes object.
                var property = model.Attributes.GetType().GetProperty(format.Trim(), BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
                // "ID", in any letter case, takes model.Id rather than an Attributes property.
                if(format.Trim().ToUpper() == "ID")
                {
                    if (key == "")
                        key = model.Id;
                    else
                        key = key.ToString() + "||" + model.Id;
                } else
                {
                    // The property is read as a string, and a null or empty value becomes "N/A" so
                    // each field still holds a visible position in the key.
                    var val = (string)property.GetValue(model.Attributes);
                    if (string.IsNullOrEmpty(val))
                        val = "N/A";
                                    
                    // Example: format "ID|Name" with Id "42" and an empty Name yields "42||N/A".
                    if (key == "")
                        key = val.ToString();
                    else
                        key = key.ToString() + "||" + val;
                }
            }
            context.Logger.LogInformation("Prime: final item: " + key);
            var v = key;
            var text = model.Attributes.Name;
            // The joined key is passed as both arguments, so the result holds exactly one entry
            // for the contact.
            results.Add(v, v);
            return results;
        }
    }
}
