/*
 * Wraps a field sequence and converts it once, at construction, replacing connector browse and
 * search fields with IntegrationFindField entries; enumeration then reads only that converted
 * list. First, each name shared by exactly one search field and one browse field becomes a single
 * find field holding both settings, placed at the earlier of the two positions. Then every
 * remaining browse field, and after that every remaining search field, is replaced in place by a
 * find field carrying only its own settings. A null input gives an empty sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Fields.Integration;
using Serilog;

#nullable enable

namespace PriraTor.WebApps.Administration.Fields;

public class FindFieldConverterDecorator : IEnumerable<Field>
{
    private readonly IEnumerable<Field> _wrapped;
    private readonly ILogger _logger = Log.ForContext<FindFieldConverterDecorator>();

    public FindFieldConverterDecorator(IEnumerable<Field> wrapped)
    {
        // A null source skips logging and conversion entirely.
        if (wrapped == null)
        {
            _wrapped = Enumerable.Empty<Field>();
            return;
        }

        _logger.Verbose("Mapping find fields from Browse and Search");
        // Copied into a new list so conversion can index and replace entries without touching the
        // caller's collection.
        var enumerated = wrapped.ToList();
        // Pairs must merge before the single conversions. Otherwise each half would already have
        // become a separate find field, and no pair would be left to merge.
        convertMatchingPairs(enumerated);
        convertBrowse(enumerated);
        convertSearch(enumerated);
        _wrapped = enumerated;
    }

    private void convertSearch(List<Field> list)
    {
        // Snapshotted with ToList because the loop writes into list while it runs.
        var enumerable = list.OfType<ConnectorSearchField>().ToList();
        foreach (var search in enumerable)
        {
            var insertIndex = list.IndexOf(search);
            var findField = createBase(search);
            findField.IntegrationId = search.ConnectorSource;
            findField.Search = buildFromSearch(search);
            // Replacing at the same index keeps the field's position in the form.
            list[insertIndex] = findField;
        }
    }

    private SearchSettings buildFromSearch(ConnectorSearchField search)
    {
        return new SearchSettings
        {
            Enabled = true,
            ActionId = search.IntegrationAction,
            Display = new SearchDisplay { DefaultShown = search.DefaultShown, RestrictShown = search.RestrictFields },
            Settings = search.Settings
        };
    }

    /// <summary>
    /// Copies only the name, display name, disabled and label-hidden values. Other base settings,
    /// such as validation and visibility rules, start fresh on the new field.
    /// </summary>
    private static IntegrationFindField createBase(Field search)
    {
        return new IntegrationFindField
        {
            FieldName = search.FieldName,
            DisplayName = search.DisplayName,
            Disabled = search.Disabled,
            LabelHidden = search.LabelHidden
        };
    }

    private void convertBrowse(List<Field> list)
    {
        var enumerable = list.OfType<BrowseField>().ToList();
        foreach (var browse in enumerable)
        {
            var insertIndex = list.IndexOf(browse);
            var findField = createBase(browse);
            findField.IntegrationId = browse.ConnectorSource;
            findField.Browse = buildFromBrowse(browse);
            list[insertIndex] = findField;
        }
    }

    private BrowseSettings buildFromBrowse(BrowseField browse)
    {
        return new BrowseSettings
        {
            Enabled = true,
            ActionId = browse.IntegrationAction,
            DefaultContainer = browse.DefaultContainer,
            Display = new BrowseDisplay { DefaultShown = browse.DefaultShown, RestrictShown = browse.RestrictFields },
            Settings = browse.Settings
        };
    }

    private void convertMatchingPairs(List<Field> enumerated)
    {
        var nonDistinctGroups = nonDistinct(enumerated, field => field.FieldName).ToList();
        _logger.Verbose("Found {nonUnique} matching pairs", nonDistinctGroups.Count);
        foreach (var group in nonDistinctGroups)
        {
            var nonUniqueList = group.ToList();
            // A name shared by three or more fields is left as it is here and falls to the single
            // conversions.
            if (nonUniqueList.Count != 2) continue;

            // Groups without exactly one search field and one browse field are skipped.
            var search = nonUniqueList.OfType<ConnectorSearchField>().FirstOrDefault();
            var browse = nonUniqueList.OfType<BrowseField>().FirstOrDefault();
            if (search == null || browse == null) continue;

            if (search.ConnectorSource != browse.ConnectorSource)
            {
                _logger.Warning(@"Merging find field failed, due to inconsistency in integration source. {browseSource} != {searchSource}",
                    browse.ConnectorSource, search.ConnectorSource);
                // This is break, not continue, so a source mismatch ends merging for all later
                // groups as well; their fields are converted singly afterwards.
                break;
            }

            var searchIndex = enumerated.IndexOf(search);
            var browseIndex = enumerated.IndexOf(browse);
            var findField = createFindField(search, browse);

            // Example: search at index 4 and browse at 1. The find field is inserted at 1, which
            // shifts them to 5 and 2; both are then removed by reference, leaving the find field
            // at 1.
            enumerated.Insert(Math.Min(searchIndex, browseIndex), findField);
            enumerated.Remove(search);
            enumerated.Remove(browse);
        }
    }

    /// <summary>
    /// Called here only with both fields present. Where both supply a value, the search field's
    /// value is used.
    /// </summary>
    private IntegrationFindField createFindField(ConnectorSearchField? search = null, BrowseField? browse = null)
    {
        if (search == null && browse == null) throw new ArgumentException("At least one existing field is required");
        var findField = new IntegrationFindField();
        findField.DisplayName = search?.DisplayName ?? browse?.DisplayName;
        findField.FieldName = search?.FieldName ?? browse?.DisplayName;
        findField.Disabled = search?.Disabled ?? browse?.Disabled ?? false;
        findField.LabelHidden = search!.LabelHidden;
        findField.IntegrationId = search?.ConnectorSource ?? browse?.ConnectorSource;
        findField.Browse = buildFromBrowse(browse);
        findField.Search = buildFromSearch(search);
        findField.ShowInSummary = search?.ShowInSummary ?? browse?.ShowInSummary ?? false;
        return findField;
    }

    /// <summary>
    /// Groups by key and keeps only keys seen more than once; for names [a, b, a] it yields one
    /// group, a, with two members.
    /// </summary>
    private static IEnumerable<IGrouping<TKey, T>> nonDistinct<T, TKey>(IEnumerable<T> source, Func<T, TKey> keySelector)
    {
        return source.GroupBy(keySelector).Where(g => g.Count() > 1);
    }
    
    public IEnumerator<Field> GetEnumerator()
    {
        return _wrapped.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((IEnumerable)_wrapped).GetEnumerator();
    }
}
