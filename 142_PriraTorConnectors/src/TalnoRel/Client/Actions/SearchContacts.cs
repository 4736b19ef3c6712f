/*
 * Searches for contacts, either by streaming results to the caller or through a modal search
 * window. ExecuteSearchAsync fetches a single contact when the query expression matches the id
 * pattern, and otherwise streams search results from the client. ShowSearchWindow hands a contacts
 * search service and window options to a generic presenter and turns the dialog outcome into an
 * action result. Both paths use the shared lookup-fields mapper to convert the sort expression
 * into a sort order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Common;
using PriraTor.Connectors.TalnoRel.Common.FieldExtractors;
using PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;
using PriraTor.Connectors.TalnoRel.UI.Search.Contacts;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.Wpf.SearchWindow;
using PriraTor.UI.Wpf;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.TalnoRel.Client.Actions
{
    internal class SearchContacts : ISearchHandler<Contact>
    {
        /// <summary>
        /// Shared by both search paths to translate sort expressions and display field names.
        /// </summary>
        private readonly ContactLookupFieldsMapper _lookupFieldsMapper = new();

        public string DefaultDisplayValueFormat => "{name}";
        public string DefaultHiddenValueFormat => "{id}";

        public RecordPlaceholderReplacer<Contact> PlaceholderReplacer =>
            new RecordPlaceholderReplacer<Contact>(new ContactFieldExtractor());

        public IReadOnlyList<string> GetModelFields()
        {
            var mapper = new ContactLookupFieldsMapper();
            // Every ContactFields value is mapped to its string name, and the names are returned
            // sorted.
            return Enum.GetValues(typeof(ContactFields))
                       .Cast<ContactFields>()
                       .Select(mapper.MapToString)
                       .OrderBy(x => x)
                       .ToArray();
        }

        public async IAsyncEnumerable<Contact> ExecuteSearchAsync(IContext context, PrimeClient client, SearchOptions search_params, [EnumeratorCancellation] CancellationToken cancellation_token)
        {
            // An id query takes precedence over free-text search. When the pattern matches, only
            // the contact named by the "id" group is fetched, and the sequence ends after that one
            // item.
            if (Constants.IdQueryPattern.IsMatch(search_params.QueryExpression!))
            {
                var id = Constants.IdQueryPattern.Match(search_params.QueryExpression!).Groups["id"].Value;
                context.Logger.LogInformation("Getting Contract by Id");
                yield return await client.GetContactById(id, cancellation_token).ConfigureAwait(false);
                yield break;
            }

            context.Logger.LogInformation("Searching Contacts");
            var sortOrder = _lookupFieldsMapper.MapToSortOrder(search_params.SortExpression);
            // Contacts are yielded as the client produces them, so a caller can stop early, and
            // the enumerator's cancellation token reaches the client call.
            await foreach (var contact in client.SearchContacts(search_params.QueryExpression, sortOrder, cancellation_token).ConfigureAwait(false))
            {
                yield return contact;
            }
        }

        public (ActionResult, Contact?) ShowSearchWindow(IContext context, PrimeClient client, SearchOptions search_params, IReadOnlyList<Contact>? initial_search_results)
        {
            // Display field names are converted to enum values before the window options are
            // built.
            var displayFields = search_params.DisplayFields.Select(_lookupFieldsMapper.MapToEnum).ToArray();
            var sortOrder = _lookupFieldsMapper.MapToSortOrder(search_params.SortExpression);

            var searchContactsService = new SearchContactsService(client, search_params.QueryExpression, search_params.UseQueryExpressionInSearchWindow, sortOrder);
            var viewOptions = new SearchContactsWindowOptions(displayFields);

            var searchPresenter = new SearchPresenter<Contact>(searchContactsService, viewOptions, context.Logger, new NullWindowPositioner(), initial_search_results);
            context.Logger.LogInformation("Showing Contacts Search");
            // ShowDialog's result is tested with "is true", so a false or null result both give
            // Cancel with no contact.
            return searchPresenter.ShowDialog() is true
                ? (ActionResult.Ok, searchPresenter.SearchResult)
                : (ActionResult.Cancel, null);
        }
    }
}
