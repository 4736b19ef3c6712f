/*
 * Keeps a list of record links in two parallel string lists, each holding a single joined value in
 * its first entry: descriptions joined by " || " on the display side and ids joined by commas on
 * the hidden side. Load splits both values and pairs the pieces by position. Save replaces both
 * lists with newly joined values, first removing delimiter text from each piece so the two lists
 * still split into matching pieces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AuthorityAltitude.Actions.NameAddress;

internal sealed class FieldRecordLinksStore
{
    private const string ID_DELIMITER = ",";

    private const string DESCRIPTION_DELIMITER = " || ";

    private readonly ILogger _logger;
    private readonly IList<string> _displayValues;
    private readonly IList<string> _hiddenValues;

    public FieldRecordLinksStore(
        ILogger logger,
        IList<string> display_values,
        IList<string> hidden_values)
    {
        _logger = logger;
        _displayValues = display_values;
        _hiddenValues = hidden_values;
    }

    /// <summary>
    /// Only the first entry of each list is read, and an empty list gives no pieces. Pieces pair by
    /// index, and a pair with a blank id or description is dropped. For example, display "A || B"
    /// and hidden "1,2,3" give three slots, yield (1,A) and (2,B), and skip slot 3 because its
    /// description is null.
    /// </summary>
    public IReadOnlyList<RecordLinks.RecordLink> Load()
    {
        var display_values = _displayValues.FirstOrDefault()?.Split(
            [DESCRIPTION_DELIMITER],
            StringSplitOptions.None)
            ?? [];

        var hidden_values = _hiddenValues.FirstOrDefault()?.Split(
            [ID_DELIMITER],
            StringSplitOptions.None) ?? [];

        var record_count = Math.Max(display_values.Length, hidden_values.Length);

        var list = new List<RecordLinks.RecordLink>(record_count);

        for (var i = 0; i < record_count; i++)
        {
            var id = hidden_values.ElementAtOrDefault(i);
            var description = display_values.ElementAtOrDefault(i);

            if (!string.IsNullOrWhiteSpace(id)
                && !string.IsNullOrWhiteSpace(description))
            {
                list.Add(new(id, description));
            }
        }

        return list;
    }

    public void Save(IEnumerable<RecordLinks.RecordLink> record_links)
    {
        // Each list ends up with exactly one entry. An empty input stores "" in both lists, which
        // Load turns into an empty list because the single blank piece is skipped.
        _displayValues.Clear();

        var display_descriptions = record_links.Select(
            x => SanitiseDescription(x.Description));

        _displayValues!.Add(string.Join(DESCRIPTION_DELIMITER, display_descriptions));

        _logger.LogInformation("New field value: {DisplayValue}", _displayValues[0]);

        _hiddenValues.Clear();

        var hidden_ids = record_links.Select(
            x => SanitiseId(x.Id));

        _hiddenValues.Add(string.Join(ID_DELIMITER, hidden_ids));

        _logger.LogInformation("New hidden field value: {HiddenValue}", _hiddenValues[0]);
    }

    private string SanitiseId(
        string input)
        => input.Replace(ID_DELIMITER, string.Empty);

    /// <summary>
    /// Only the trimmed "||" is removed, so any "||" inside a description is stripped even without
    /// the surrounding spaces.
    /// </summary>
    private string SanitiseDescription(
        string input)
        => input.Replace(DESCRIPTION_DELIMITER.Trim(), string.Empty);
}
