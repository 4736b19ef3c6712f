/*
 * Implements an ABN lookup search for the connector. SettingDefinitions registers three options
 * and GetSearchTypesAsync advertises one "BusinessEntity" type with an "ABN/ACN" equal-to field.
 * SearchNodesAsync takes the first filter value and calls the ABR service with the GUID from the
 * connector. When the reply is a business entity, it serialises the entity to XML and runs XPath
 * over it to collect either every organisation name or one main name. The option keys are shared
 * constants, so the settings defined here are the ones read during the search.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using PriraTor.Connectors.AustralianBusinessRegister;
using PriraTor.Connectors.AustralianBusinessRegister.Common;
using PriraTor.Connectors.AustralianBusinessRegister.Service;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.AustralianBusinessRegister.AbrXmlSearch;

namespace PriraTor.Connectors.AustralianBusinessRegister.Service.Actions
{
    internal class AbnNamesSearchProvider : ISearch
    {
        /// <summary>
        /// These keys connect the definitions in SettingDefinitions to the lookups in
        /// SearchNodesAsync, so renaming one changes both places at once.
        /// </summary>
        private const string RETURN_ALL_NAMES = "ReturnAllNames";
        private const string REMOVE_DUPLICATES = "RemoveDuplicates";
        private const string INDIVIDUAL_NAME_FORMAT = "IndividualNameFormat";

        /// <summary>
        /// Supplies the authentication GUID and creates a new service client for each search.
        /// </summary>
        private readonly Connector _connector;

        public AbnNamesSearchProvider(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddCheckBoxSetting(
                RETURN_ALL_NAMES,
                "Return All Names",
                "Return all names, otherwise the main name.",
                "true",
                "false");

            setting_definitions.AddCheckBoxSetting(
                REMOVE_DUPLICATES,
                "Remove Duplicates",
                "Remove duplicate names from results.",
                "true",
                "false");

            // The default format is filled from an Individual object by ObjectPlaceholderReplacer
            // in SearchNodesAsync.
            setting_definitions.AddTextSetting(
                INDIVIDUAL_NAME_FORMAT,
                "Individual Name Format",
                "Format to use for Individual/Sole Trader name.",
                TextBoxValidations.None,
                "{familyName}, {givenName} {otherGivenName}");

            return true;
        }

        public Task<GetSearchTypesResult> GetSearchTypesAsync(
            IContext context,
            ISettings connection_settings,
            ClientAuthorisation client_authorisation,
            ISettings search_settings,
            CancellationToken cancellation_token)
        {
            // The result is already known, so it is returned as a completed task without any
            // awaiting.
            return Task.FromResult(new GetSearchTypesResult(
                StatusCodes.Successful,
                new SearchType[] { new("BusinessEntity", "Business Entity", null) {
                    Fields = { new("ABN/ACN", "ABN or ACN", new[] { FilterOperators.EqualTo }) } } }));
        }

        public async Task<SearchNodesResult> SearchNodesAsync(
            IContext context,
            ISettings connection_settings,
            ClientAuthorisation client_authorisation,
            ISettings search_settings,
            SearchQuery search_query,
            string parent_id,
            CancellationToken cancellation_token)
        {
            try
            {
                // If no valid GUID is available, the method returns here, before any service
                // client is created.
                if (!_connector.GetAuthenticationGuid(context, connection_settings, out var authenticationGuid))
                {
                    return new SearchNodesResult(StatusCodes.Unsuccessful, "A valid Authentication GUID is required");
                }

                // Only the first filter's value is used. A null query, null filter list or empty
                // filter list makes this null, and the empty check below then handles it.
                var searchValue = search_query
                    ?.Filters
                    ?.FirstOrDefault()
                    ?.Value;

                var names = new List<string>();
                // This is read before the empty check but only affects the all-names branch.
                var removeDuplicates = search_settings[REMOVE_DUPLICATES].Checked;

                if (string.IsNullOrEmpty(searchValue))
                {
                    context.Logger.LogInformation("Not performing ABN search, no search value was supplied");
                    return new SearchNodesResult(StatusCodes.NotSupported, "A valid Authentication GUID is required");
                }

                // The using block disposes the client on every exit path: normal returns, early
                // returns and thrown exceptions.
                using (var serviceClient = _connector.CreateServiceClient(context))
                {
                    context.Logger.LogInformation($"Executing ABR search: Method=SearchByABNv201408Async Value={searchValue}");

                    var rawResult = await serviceClient.SearchByABNv201408Async(searchValue, "N", authenticationGuid).ConfigureAwait(false);

                    // Item holds whichever response variant the service returned, and the switch
                    // below picks the handling by its runtime type. If any link in this chain is
                    // null, the exception is caught by the outer catch.
                    var result = rawResult
                        .ABRPayloadSearchResults
                        .response
                        .Item;


                    switch (result)
                    {
                        // A service-reported error is logged with its code, and its description is
                        // passed back in the result message.
                        case ResponseException exc:

                            context.Logger.LogWarning($"Search failed: Code='{exc.exceptionCode}' Description='{exc.exceptionDescription}'");

                            return new SearchNodesResult(StatusCodes.Unsuccessful, $"Search for ABN '{searchValue}' failed - {exc.exceptionDescription}");

                        case ResponseBusinessEntity201408 entity:
                        {
                            using var stream = new MemoryStream();

                            context.Logger.LogDebug("Serialising item to XML for XPath query");

                            // Uses the runtime type so that all members of the 201408 entity are
                            // written out.
                            var serialiser = new XmlSerializer(entity.GetType());

                            serialiser.Serialize(stream, entity);

                            stream.Flush();

                            // Rewinds the stream after writing. Without this, Load would start
                            // reading at the end of the stream and find no document.
                            stream.Position = 0;

                            context.Logger.LogDebug("Loading XML from stream");

                            var document = new XmlDocument();

                            document.Load(stream);

                            var namespaceManager = new XmlNamespaceManager(document.NameTable);

                            // The serialised elements are in the ABR namespace, and in XPath an
                            // unprefixed name matches only elements with no namespace. The abr
                            // prefix is therefore needed for any of the queries below to match.
                            namespaceManager.AddNamespace("abr", "http://abr.business.gov.au/ABRXMLSearch/");

                            if (search_settings[RETURN_ALL_NAMES].Checked)
                            {
                                context.Logger.LogInformation("Searching ABN entity for all names");

                                // Matches every organisationName element at any depth, including
                                // those under mainName and mainTradingName, in document order.
                                foreach (XmlNode name in document.DocumentElement.SelectNodes("//abr:organisationName", namespaceManager))
                                {
                                    var nameValue = name.InnerText;

                                    context.Logger.LogInformation($"Found name: '{nameValue}'");

                                    // The comparison ignores case, so "ABC" and "abc" count as one
                                    // name. The first spelling is kept, and the list keeps the
                                    // order in which names were found.
                                    if (!removeDuplicates || !names.Contains(nameValue, StringComparer.CurrentCultureIgnoreCase))
                                    {
                                        names.Add(nameValue);
                                    }
                                }

                                // For entity type code "IND", the names formatted from the
                                // Individual items are added after the organisation names.
                                if (entity.entityType?.entityTypeCode == "IND")
                                {
                                    var replacer = new ObjectPlaceholderReplacer(context.Logger);

                                    // Items may hold other types as well; only Individual entries
                                    // are formatted.
                                    foreach (var item in entity.Items)
                                    {
                                        if (item is Individual individual)
                                        {
                                            // A null setting value becomes an empty format.
                                            var format = search_settings[INDIVIDUAL_NAME_FORMAT].Value ?? "";

                                            var individualName = replacer.ReplacePlaceholders(format, individual);

                                            // If the last placeholder yields an empty string, the
                                            // result ends with a space, for example "Family, Given
                                            // ". TrimEnd removes it.
                                            individualName = individualName.TrimEnd();

                                            context.Logger.LogInformation($"Found name: '{individualName}'");

                                            if (!removeDuplicates || !names.Contains(individualName, StringComparer.CurrentCultureIgnoreCase))
                                            {
                                                names.Add(individualName);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                context.Logger.LogInformation("Searching ABN entity for main name");

                                // The union returns nodes in document order, and only the first is
                                // used, so whichever of mainName or mainTradingName appears first
                                // in the XML wins. If neither exists, an individual ("IND") gets
                                // the formatted individual name; otherwise the result is
                                // successful with no names.
                                var nameNodes = document.DocumentElement.SelectNodes("//abr:mainName/abr:organisationName|//abr:mainTradingName/abr:organisationName", namespaceManager);

                                if (nameNodes.Count > 0)
                                {
                                    // Only the first match in document order is used.
                                    var name = nameNodes[0].InnerText;

                                    context.Logger.LogInformation($"Found name: '{name}'");

                                    names.Add(name);
                                }
                                else if (entity.entityType?.entityTypeCode == "IND")
                                {
                                    // Only the first Individual is formatted, and duplicates are
                                    // not checked because this branch adds at most one name.
                                    var individual = entity.Items.OfType<Individual>().FirstOrDefault();
                                    if (individual != null)
                                    {
                                        var individualName = new ObjectPlaceholderReplacer(context.Logger).ReplacePlaceholders(search_settings[INDIVIDUAL_NAME_FORMAT].Value ?? "", individual).TrimEnd();

                                        context.Logger.LogInformation($"Found name: '{individualName}'");

                                        names.Add(individualName);
                                    }
                                }
                            }

                            // Each node uses the name as its Id. The status is Successful even
                            // when no names were found, in which case the list is empty.
                            return new SearchNodesResult(StatusCodes.Successful, names.Select(x => new SearchNode { Name = x, Id = x }));
                        }

                        // Any response variant other than an exception or a 201408 business entity
                        // is reported as unsuccessful.
                        default:
                            context.Logger.LogWarning($"Unexpected response type: {result.GetType().Name}");
                            return new SearchNodesResult(StatusCodes.Unsuccessful, $"Search for ABN '{searchValue}' encountered an unexpected response type");
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception, with its stack trace, goes to the log, while the caller
                // receives only the message.
                context.Logger.LogWarning(ex, ex.ToString());
                return new SearchNodesResult(StatusCodes.Unsuccessful, ex.Message);
            }
        }
    }
}
