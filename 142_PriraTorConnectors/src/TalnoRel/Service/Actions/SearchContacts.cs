/*
 * Runs contact searches for the connector host, and lists and translates the contact fields that
 * can be searched. The three mapper and field objects held in readonly fields are shared by every
 * method. ExecuteSearchAsync checks the query against an id pattern first. On a match it fetches a
 * single contact by id; otherwise it maps the sort expression and streams results from the
 * client's contact search.
 */
using System.Runtime.CompilerServices;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Common;
using PriraTor.Connectors.TalnoRel.Common.FieldExtractors;
using PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;
using PriraTor.Connectors.TalnoRel.UI.Search.Contacts;
using PriraTor.Connectors.Sdk.Service;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.TalnoRel.Api.Models.SearchFieldsMappers;

namespace PriraTor.Connectors.TalnoRel.Service.Actions;

/// <summary>
/// Allows searching for Contacts.
/// </summary>
internal class SearchContacts : ISearchHandler<Contact>
{
  public (string?, string) SearchType => ("SearchContacts", "Search for Contacts");

  public string NameFieldId => "name";

  public IFieldExtractor<Contact> FieldExtractor => new ContactFieldExtractor();

  /// <summary>
  /// Fields lacking display metadata, or whose mapper name is null, are left out; the rest are
  /// ordered by name.
  /// </summary>
  public IReadOnlyList<(string, string)> GetModelFields() =>
    Enum.GetValues(typeof(ContactFields))
      .Cast<ContactFields>()
      .Where(x => _displayFields.Fields.ContainsKey(x))
      .Select(x =>
      {
        var name = _lookupFieldsMapper.MapToString(x);
        return (name, _displayFields.Fields[x].DisplayName);
      })
      .Where(x => x.name is not null)
      .OrderBy(x => x.name)
      .ToArray();

  /// <summary>
  /// Converts in two steps: model field string to enum value, then enum value to the search API's
  /// field name.
  /// </summary>
  public string ConvertModelFieldToSearch(string model_field)
  {
    var contactFields = _lookupFieldsMapper.MapToEnum(model_field);

    return _searchApiFieldsMapper.Map(contactFields);
  }

  public async IAsyncEnumerable<Contact> ExecuteSearchAsync(
    IContext context,
    PrimeClient client,
    SearchOptions search_params,
    [EnumeratorCancellation] CancellationToken cancellation_token)
  {
    // An id query bypasses the general search so that one direct lookup is made instead.
    if (Constants.IdQueryPattern.IsMatch(search_params.QueryExpression))
    {
      var match = Constants.IdQueryPattern.Match(search_params.QueryExpression);
      var id = match.Groups["id"].Value;

      context.Logger.LogInformation("Getting Contract by Id");
      Contact? response = null;
      response = await client
        .GetContactById(id, cancellation_token)
        .ConfigureAwait(false);
      yield return response;
      // Ends the sequence so the id result is not followed by general search results.
      yield break;
    }


    context.Logger.LogInformation("Searching Contacts");
    // The sort expression is translated before the search, since the client takes the mapped sort
    // order.
    var sortOrder = _lookupFieldsMapper.MapToSortOrder(search_params.SortExpression);

    await foreach (var item in client
                     .SearchContacts(search_params.QueryExpression, sortOrder, cancellation_token)
                     .ConfigureAwait(false))
    {
      yield return item;
    }
  }

  private readonly ContactLookupFieldsMapper _lookupFieldsMapper = new();

  private readonly SearchContactsDisplayFields _displayFields = new();

  private readonly ContactSearchApiFieldsMapper _searchApiFieldsMapper = new();
}
