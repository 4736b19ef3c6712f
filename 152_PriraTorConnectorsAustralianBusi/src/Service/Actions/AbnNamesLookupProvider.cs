/*
 * Fetches one register entry by number and returns its names as lookup values. SettingDefinitions
 * declares the number to search for, two check boxes and an individual-name template, and
 * LookupValuesAsync reads those same keys. A business-entity reply is serialised back to XML and
 * queried with XPath, either for every organisation name or for the first main or main trading
 * name. When the entity type code is "IND", names are also built from the template. Each name
 * becomes a lookup value whose name and value are the same string, while exception replies, other
 * reply types and thrown exceptions become error results.
 */
using PriraTor.Connectors.AustralianBusinessRegister.AbrXmlSearch;
using PriraTor.Connectors.AustralianBusinessRegister.Common;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;

namespace PriraTor.Connectors.AustralianBusinessRegister.Service.Actions
{
    internal class AbnNamesLookupProvider : ILookup
    {
        /// <summary>
        /// Setting keys shared by SettingDefinitions and LookupValuesAsync; the declaring and
        /// reading sides must stay in step.
        /// </summary>
        private const string SEARCH_FOR_NUMBER = "SearchForNumber";
        private const string RETURN_ALL_NAMES = "ReturnAllNames";
        private const string REMOVE_DUPLICATES = "RemoveDuplicates";
        private const string INDIVIDUAL_NAME_FORMAT = "IndividualNameFormat";

        private readonly Connector _connector;

        public AbnNamesLookupProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// The number setting defaults to an empty string, which LookupValuesAsync rejects with
        /// Invalid_Value, so the lookup does nothing until a number is filled in. Always returns
        /// true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(SEARCH_FOR_NUMBER, "Search For Number", "Enter the ABN or ACN number to search for.", TextBoxValidations.None, "");

            setting_definitions.AddCheckBoxSetting(RETURN_ALL_NAMES, "Return All Names", "Return all names, otherwise the main name.", "true", "false", false);
            setting_definitions.AddCheckBoxSetting(REMOVE_DUPLICATES, "Remove Duplicates", "Remove duplicate names from results.", "true", "false", false);

            setting_definitions.AddTextSetting(INDIVIDUAL_NAME_FORMAT,
                "Individual Name Format",
                "Format to use for Individual/Sole Trader name.",
                TextBoxValidations.None,
                "{familyName}, {givenName} {otherGivenName}");

            return true;
        }

        /// <summary>
        /// Returns System_Error for a missing GUID, an exception reply, an unexpected reply type or
        /// any thrown exception. It returns Invalid_Value when no number is given, and otherwise
        /// Success with a list that may be empty.
        /// </summary>
        public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, System.Threading.CancellationToken cancellation_token)
        {
            try
            {
                if (!_connector.GetAuthenticationGuid(context, connection_settings, out var guid))
                {
                    return new LookupValuesResult(StatusCodes.System_Error, "A valid Authentication GUID is required");
                }

                var display_values = new List<string>();

                // The number comes from the lookup settings rather than from a query, so every
                // call with the same configuration repeats the same search.
                string search_value = lookup_settings[SEARCH_FOR_NUMBER].Value;
                bool remove_duplicates = lookup_settings[REMOVE_DUPLICATES].Checked;

                // This check comes before the client is created, so an empty number makes no
                // service call; the GUID check above runs first, so a missing GUID takes
                // precedence over a missing number.
                if (string.IsNullOrEmpty(search_value))
                {
                    context.Logger.LogInformation("Not performing ABN search, no search value was supplied");
                    return new LookupValuesResult(StatusCodes.Invalid_Value, "A search value is required");
                }

                using (var client = _connector.CreateServiceClient(context))
                {
                    context.Logger.LogInformation("Executing ABR search: Method=SearchByABNv201408Async Value=" + search_value);
                    // The reply's payload item can be one of several types, so the type tests
                    // below decide the outcome.
                    var response_body = (await client.SearchByABNv201408Async(search_value, "N", guid).ConfigureAwait(false)).ABRPayloadSearchResults.response.Item;

                    if (response_body is ResponseException responseException)
                    {
                        context.Logger.LogWarning($"Search failed: Code='{responseException.exceptionCode}' Description='{responseException.exceptionDescription}'");
                        // Unlike the search action, this message shows the searched number and the
                        // description, while the exception code is only logged.
                        return new LookupValuesResult(StatusCodes.System_Error, "Search for ABN '" + search_value + "' failed - " + responseException.exceptionDescription);
                    }

                    if (response_body is ResponseBusinessEntity201408 responseBusinessEntity)
                    {
                        // The entity is turned back into XML so that names nested anywhere in it
                        // can be found with one XPath query instead of walking each property.
                        using (var stream = new MemoryStream())
                        {
                            context.Logger.LogDebug("Serialising item to XML for XPath query");

                            var serializer = new XmlSerializer(responseBusinessEntity.GetType());
                            serializer.Serialize(stream, responseBusinessEntity);
                            stream.Flush();
                            // Rewinding is needed because Serialize leaves the position at the
                            // end, and loading from there would see no content.
                            stream.Position = 0;

                            context.Logger.LogDebug("Loading XML from stream");

                            var doc = new XmlDocument();
                            doc.Load(stream);

                            var namespaces = new XmlNamespaceManager(doc.NameTable);
                            // XPath 1.0 treats unprefixed names as having no namespace, so the
                            // serialised elements are matched through this prefix binding.
                            namespaces.AddNamespace("abr", "http://abr.business.gov.au/ABRXMLSearch/");

                            if (lookup_settings[RETURN_ALL_NAMES].Checked)
                            {
                                context.Logger.LogInformation("Searching ABN entity for all names");

                                // Matches every organisationName element at any depth, in document
                                // order, so main, trading and other organisation names all appear.
                                var nodes = doc.DocumentElement.SelectNodes("//abr:organisationName", namespaces);

                                foreach (var node in nodes)
                                {
                                    string name = ((XmlNode)node).InnerText;

                                    context.Logger.LogInformation("Found name: '" + name + "'");

                                    // With removal on, a name is skipped when an equal one,
                                    // ignoring case under the current culture, is already listed;
                                    // for example "ACME" is dropped after "Acme". With removal off
                                    // every occurrence is kept.
                                    if (!remove_duplicates || !display_values.Contains(name, StringComparer.CurrentCultureIgnoreCase))
                                    {
                                        display_values.Add(name);
                                    }
                                }

                                // Names built for "IND" entities are added after the organisation
                                // names and go through the same duplicate check.
                                if (responseBusinessEntity.entityType?.entityTypeCode == "IND")
                                {
                                    var replacer = new ObjectPlaceholderReplacer(context.Logger);

                                    foreach (var item in responseBusinessEntity.Items)
                                    {
                                        if (item is Individual individual)
                                        {
                                            // A null template is treated as empty, and every
                                            // Individual item in Items produces one name.
                                            var name = replacer.ReplacePlaceholders(lookup_settings[INDIVIDUAL_NAME_FORMAT].Value ?? "", individual);
                                            // Trailing spaces are removed, for example when the
                                            // final placeholder yields nothing, so "Family, Given
                                            // " becomes "Family, Given".
                                            name = name.TrimEnd();

                                            context.Logger.LogInformation("Found name: '" + name + "'");

                                            if (!remove_duplicates || !display_values.Contains(name, StringComparer.CurrentCultureIgnoreCase))
                                            {
                                                display_values.Add(name);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                context.Logger.LogInformation("Searching ABN entity for main name");

                                // The union returns matches in document order, so nodes[0] below
                                // is whichever of the two appears first in the XML, not
                                // necessarily the main name.
                                var nodes = doc.DocumentElement.SelectNodes("//abr:mainName/abr:organisationName|//abr:mainTradingName/abr:organisationName", namespaces);

                                // With no match the result is a success with an empty list, not an
                                // error; an individual ("IND") gets the formatted individual name.
                                if (nodes.Count > 0)
                                {
                                    // Only the first match is used, so this branch yields at most
                                    // one value and duplicate removal does not apply.
                                    string name = nodes[0].InnerText;

                                    context.Logger.LogInformation("Found name: '" + name + "'");

                                    display_values.Add(name);
                                }
                                else if (responseBusinessEntity.entityType?.entityTypeCode == "IND")
                                {
                                    // Only the first Individual item is used, and only when no
                                    // organisation name matched; if there is no such item the list
                                    // stays empty.
                                    var individual = responseBusinessEntity.Items.OfType<Individual>().FirstOrDefault();
                                    if (individual != null)
                                    {
                                        var name = new ObjectPlaceholderReplacer(context.Logger).ReplacePlaceholders(lookup_settings[INDIVIDUAL_NAME_FORMAT].Value ?? "", individual).TrimEnd();

                                        context.Logger.LogInformation("Found name: '" + name + "'");

                                        display_values.Add(name);
                                    }
                                }
                            }
                        }

                        // Each name serves as both the display name and the value, in the order
                        // the names were collected.
                        var results = display_values?.Select(x => new LookupValue() { Name = x, Value = x });

                        return new LookupValuesResult(StatusCodes.Success, results);
                    }

                    context.Logger.LogWarning("Unexpected response type: " + response_body.GetType().Name);
                    // The caller is told only that the type was unexpected; the type's name goes
                    // to the log.
                    return new LookupValuesResult(StatusCodes.System_Error, "Search for ABN '" + search_value + "' encountered an unexpected response type");
                }
            }
            catch (Exception ex)
            {
                // Any thrown exception, including serialisation or XML loading errors, is logged
                // in full and returned as System_Error with only its message.
                context.Logger.LogWarning(ex, ex.ToString());
                return new LookupValuesResult(StatusCodes.System_Error, ex.Message);
            }
        }

    }
}
