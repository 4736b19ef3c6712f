/*
 * Keeps one saved search in a single string setting as eleven quoted, comma-joined fields: the
 * object type, then conjunction, field, operator and value for each of two criteria rows, then max
 * results, then a Y/N flag for the second row. Set writes the fields in that fixed order and Get
 * reads them back by index, so both must change together. An empty setting, or one with too few
 * fields, reads back as no saved search.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Shared.Core.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions;

internal sealed class SettingBackedSavedSearchStore : ISavedSearchStore
{
    private readonly ISetting _setting;
    private readonly ILogger _logger;

    public SettingBackedSavedSearchStore(ISetting setting, ILogger logger)
    {
        _setting = setting;
        _logger = logger;
    }

    public SavedSearch Get()
    {
        _logger.LogInformation("Loading saved search");

        if (string.IsNullOrEmpty(_setting.Value))
        {
            _logger.LogDebug("No search settings found");
            return null;
        }

        // Set wraps each field in quotes, so splitting relies on SplitExtended to separate the
        // quoted text back into fields.
        var parameters = _setting.Value?.SplitExtended(",")?.ToArray() ?? Array.Empty<string>();
        _logger.LogDebug("Saved search parameters = {parameters}", string.Join(" | ", parameters));

        // Fewer than eleven fields means unreadable data, so the dialog starts without a saved
        // search. Any fields beyond eleven are ignored.
        if (parameters.Length < 11)
        {
            _logger.LogWarning("Invalid number of parameters detected");
            return null;
        }

        // A missing or non-numeric count such as "abc" falls back to 200 results.
        if (!int.TryParse(parameters[9], out var maxResults))
        {
            maxResults = 200;
        }

        return new SavedSearch
        {
            ObjectType = parameters[0],
            MaxResults = maxResults,
            SearchCriteriaRow1 = new SavedSearchCriteriaRow
            {
                Conjunction = parameters[1],
                Field = parameters[2],
                Operator = parameters[3],
                Value = parameters[4],
                Enabled = true
            },
            SearchCriteriaRow2 = new SavedSearchCriteriaRow
            {
                Conjunction = parameters[5],
                Field = parameters[6],
                Operator = parameters[7],
                Value = parameters[8],
                Enabled = parameters[10] == "Y"
            }
        };
    }

    public void Set(SavedSearch saved_search)
    {
        _logger.LogInformation("Storing saved search");

        // Clearing to empty makes the next Get return null.
        if (saved_search == null)
        {
            _logger.LogDebug("Clearing saved search setting");
            _setting.Value = string.Empty;
            return;
        }

        // This order must match the indexes read in Get; index 9 is max results and index 10 is
        // the row-two flag.
        var parameters = new[]
        {
            saved_search.ObjectType,
            saved_search.SearchCriteriaRow1.Conjunction,
            saved_search.SearchCriteriaRow1.Field,
            saved_search.SearchCriteriaRow1.Operator,
            saved_search.SearchCriteriaRow1.Value,
            saved_search.SearchCriteriaRow2.Conjunction,
            saved_search.SearchCriteriaRow2.Field,
            saved_search.SearchCriteriaRow2.Operator,
            saved_search.SearchCriteriaRow2.Value,
            saved_search.MaxResults.ToString(),
            saved_search.SearchCriteriaRow2.Enabled ? "Y" : "N"
        };

        _logger.LogDebug("Search search parameters = {parameters}", string.Join(" | ", parameters));

        // Quoting each field is meant to keep commas inside values from being read as separators
        // when Get splits the text.
        _setting.Value = string.Join(",", parameters.SurroundWithQuotes("\""));
        _logger.LogInformation("Saved search form settings");
    }
}
