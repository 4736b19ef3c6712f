/*
 * Static helpers that walk the paged list of type definitions from the ECM client, either
 * collecting every page or stopping at the first definition a predicate accepts. The two lookups
 * each build their own filter options and match predicate and hand them to
 * FindObjectTypeDefinition. Each lookup turns a null result into TypeDefinitionNotFound. Both
 * walks skip pages whose Content is null.
 */
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.ObjectiveEcmApi.Params;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus
{
    internal static class TypeDefinitions
    {
        public const string DOCUMENT = "document";

        public static async Task<ResponseObjectType> GetRootDocumentTypeDefinition(EcmHttpClient api_client)
        {
            ListTypeDefinitionsOptions options = new()
            {
                Category     = new[] { "OBJECT" },
                RootTypesOnly = true
            };

            // Only root types in the OBJECT category are listed, and only InternalName is
            // compared, so a type whose display name is 'document' does not match.
            bool Match(ResponseObjectType t) => string.Equals(t.InternalName, DOCUMENT, StringComparison.CurrentCultureIgnoreCase);
            return await FindObjectTypeDefinition(api_client, Match, options).ConfigureAwait(false) ??
                   throw new TypeDefinitionNotFound(DOCUMENT);
        }

        public static async Task<ResponseObjectType> GetTypeDefinitionByName(EcmHttpClient api_client, string type_name)
        {
            ListTypeDefinitionsOptions options = new()
            {
                Category = new[] { "OBJECT" }
            };

            // Unlike the root lookup, this one includes subtypes, and either name may match.
            bool Match(ResponseObjectType t)
            {
                return MatchTypeDefinitionByName(t, type_name);
            }

            return await FindObjectTypeDefinition(api_client, Match, options).ConfigureAwait(false) ??
                   throw new TypeDefinitionNotFound(type_name);
        }

        private static bool MatchTypeDefinitionByName(ResponseObjectType type_definition, string type_name)
        {
            // InternalName is tested before Name, but both tests return true, so the result is the
            // first definition in listing order that matches either name.
            if (string.Equals(type_definition.InternalName, type_name, StringComparison.CurrentCultureIgnoreCase))
                return true;
            if (string.Equals(type_definition.Name, type_name, StringComparison.CurrentCultureIgnoreCase))
                return true;
            return false;
        }

        public static async Task<List<ResponseObjectType>> GetObjectTypeDefinitions(
            EcmHttpClient api_client, ListTypeDefinitionsOptions options, int page_size = 50)
        {
            var pages = api_client.ListTypeDefinitions(options, page_size);
            List<ResponseObjectType> type_definitions = [];
            // Every page is read before the method returns, so the whole list is held in memory.
            await foreach (var page in pages.ConfigureAwait(false))
            {
                if (page.Content != null)
                    type_definitions.AddRange(page.Content);
            }

            return type_definitions;
        }

        public static async Task<ResponseObjectType> FindObjectTypeDefinition(EcmHttpClient api_client,
            Predicate<ResponseObjectType>    match, ListTypeDefinitionsOptions options, int page_size = 50)
        {
            var pages = api_client.ListTypeDefinitions(options, page_size);
            await foreach (var page in pages.ConfigureAwait(false))
            {
                if (page.Content != null)
                {
                    foreach (var t in page.Content)
                    {
                        if (match(t))
                        {
                            // Returning here ends the enumeration, so no pages after the first
                            // match are iterated.
                            return t;
                        }
                    }
                }
            }

            // Null is returned only after every page has been read without a match.
            return null;
        }
    }
}
