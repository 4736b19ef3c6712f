/*
 * Runs contact searches for the connector. It lists the contact fields a search can use and
 * translates a model field name into the field name the search API expects. It then either fetches
 * one contact by id or streams the results of a full query. A query that matches the id pattern
 * takes the direct path, and any other query goes to the client's contact search with a mapped
 * sort order.
 */
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Api.Models.SearchFieldsMappers;
using PriraTor.Connectors.TalnoRel.Common;
using PriraTor.Connectors.TalnoRel.Common.FieldExtractors;
using PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;
using PriraTor.Connectors.TalnoRel.UI.Search.Contacts;
using PriraTor.WebApps.Connectors.Sdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.TalnoRel.Actions;

internal class SearchContacts : ISearchHandler<Contact>
{
    private readonly ContactLookupFieldsMapper _lookupFieldsMapper = new();
    private readonly SearchContactsDisplayFields _displayFields = new();
    private readonly ContactSearchApiFieldsMapper _searchApiFieldsMapper = new();

    public (string, string) SearchType => ("SearchContacts", "Search for Contacts");
    public string NameFieldId => "name";
    public IFieldExtractor<Contact> FieldExtractor => new ContactFieldExtractor();

    public IReadOnlyList<(string, string)> GetModelFields()
    {
        // Keeps only enum members that have a display field and a non-null string key, sorted by
        // that key, so a field appears only if both the display set and the lookup mapper know it.
        return Enum.GetValues(typeof(ContactFields))
            .Cast<ContactFields>()
            .Where(x => _displayFields.Fields.ContainsKey(x))
            .Select(x => (Key: _lookupFieldsMapper.MapToString(x), _displayFields.Fields[x].DisplayName))
            .Where(x => x.Key is not null)
            .OrderBy(x => x.Key)
            .ToArray();
    }

    public string ConvertModelFieldToSearch(string modelField)
    {
        // Maps in two steps: the model field string becomes a ContactFields value, and that value
        // then becomes the search API's field name.
        var mapped = _lookupFieldsMapper.MapToEnum(modelField);
        var converted = _searchApiFieldsMapper.Map(mapped);
        return converted;
    }
    
    public async IAsyncEnumerable<Contact> ExecuteSearchAsync(IContext context, PrimeClient client,
        SearchOptions searchParams,
        [EnumeratorCancellation] CancellationToken cancellationToken)
    {
        // A query that matches the id pattern skips the search, uses only the named "id" group and
        // yields exactly one item.
        if (Constants.IdQueryPattern.IsMatch(searchParams.QueryExpression))
        {
            var match = Constants.IdQueryPattern.Match(searchParams.QueryExpression);
            var id = match.Groups["id"].Value;

            context.Logger.LogInformation("Getting Contract by Id");
            var contact = await client.GetContactById(id, cancellationToken).ConfigureAwait(false);
            yield return contact;
        }
        else
        {
            context.Logger.LogInformation("Searching Contacts");
            // The sort expression goes through the same lookup mapper as the fields, so it is
            // named in model terms.
            var orderBy = _lookupFieldsMapper.MapToSortOrder(searchParams.SortExpression);
            var invoices = client.SearchContacts(searchParams.QueryExpression, orderBy, cancellationToken);
            // Each contact is yielded as soon as the client's async stream produces it, so nothing
            // is buffered in this method.
            await foreach (var contact in invoices.ConfigureAwait(false))
            {
                yield return contact;
            }
        }
    }
}
