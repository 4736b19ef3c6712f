/*
 * Handles user lookups in two ways. ExecuteSearchAsync either fetches one user by ID or streams
 * the client's search results. ShowSearchWindow opens an interactive search dialog over the same
 * client, query and sort order, and returns the chosen user. Both paths share one lookup-field
 * mapper, which turns configured field names and sort expressions into the API's types. The
 * default formats use the fullName and id placeholders, which the placeholder replacer fills
 * through its field extractor.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using PriraTor.Connectors.TalnoRel.Common;
using PriraTor.Connectors.TalnoRel.Common.FieldExtractors;
using PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.UI.Search.Users;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.Wpf.SearchWindow;
using PriraTor.UI.Wpf;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.TalnoRel.Client.Actions;

internal class SearchUsers : ISearchHandler<User>
{
    /// <summary>
    /// Shared by both search paths to map the sort expression and display field names;
    /// GetModelFields builds its own instance instead.
    /// </summary>
    private readonly UserLookupFieldsMapper _lookupFieldsMapper = new ();
        
    public string DefaultDisplayValueFormat => "{fullName}";

    public string DefaultHiddenValueFormat => "{id}";

    public RecordPlaceholderReplacer<User> PlaceholderReplacer => new (new UserFieldExtractor());

    public IReadOnlyList<string> GetModelFields()
    {
        var mapper = new UserLookupFieldsMapper();

        // Every UserFields value becomes its mapped string name, and the list is returned sorted
        // alphabetically.
        return Enum.GetValues(typeof(UserFields))
            .Cast<UserFields>()
            .Select(mapper.MapToString)
            .OrderBy(x => x)
            .ToArray();
    }

    public async IAsyncEnumerable<User?> ExecuteSearchAsync(
        IContext context, 
        PrimeClient client, 
        SearchOptions search_params, 
        [EnumeratorCancellation] CancellationToken cancellation_token)
    {
        // If the query expression matches the ID pattern, get the user with that ID
        if (Constants.IdQueryPattern.IsMatch(search_params.QueryExpression))
        {
            // The pattern is matched a second time only to read its named "id" group, which
            // IsMatch has already shown succeeds.
            var id = Constants.IdQueryPattern.Match(search_params.QueryExpression).Groups["id"].Value;
            context.Logger.LogInformation("Getting User by Id");
            // Yields exactly one item, possibly null, and then ends the enumeration so no text
            // search runs.
            yield return await client.GetUserById(id, cancellation_token).ConfigureAwait(false);
            yield break;
        }

        // Otherwise, search for the users
        context.Logger.LogInformation("Searching Users");

        var sortOrder = _lookupFieldsMapper.MapToSortOrder(search_params.SortExpression);

        // Results are passed on as the client produces them, and the cancellation token is
        // forwarded to the client.
        await foreach (var user in client
                           .SearchUsers(search_params.QueryExpression, sortOrder, cancellation_token)
                           .ConfigureAwait(false))
        {
            yield return user;
        }
    }

    public (ActionResult, User?) ShowSearchWindow(
        IContext context, 
        PrimeClient client, 
        SearchOptions search_params, 
        IReadOnlyList<User> initial_search_results)
    {
        var displayFields = search_params.DisplayFields
            .Select(_lookupFieldsMapper.MapToEnum)
            .ToArray();

        var sortOrder = _lookupFieldsMapper.MapToSortOrder(search_params.SortExpression);

        var searchService = new SearchUsersService(
            client,
            search_params.QueryExpression,
            search_params.UseQueryExpressionInSearchWindow,
            sortOrder);

        var searchOptions = new SearchUsersWindowOptions(displayFields);

        var presenter = new SearchPresenter<User>(
            searchService,
            searchOptions,
            context.Logger,
            new NullWindowPositioner(),
            initial_search_results);

        context.Logger.LogInformation("Showing Users Search");

        // ShowDialog returns a nullable bool, so a false or null result both count as cancellation
        // and return no user.
        return presenter.ShowDialog() == true
            ? (ActionResult.Continue, presenter.SearchResult)
            : (ActionResult.Cancel, null);
    }
}
