/*
 * Fills each "{name}" placeholder in a text with the named field read from a model through the
 * field extractor, rendering booleans as "True"/"False", DateTimes as "yyyy-MM-dd HH:mm:ss" and
 * other values by ToString.
 */
using System.Text.RegularExpressions;
using PriraTor.Connectors.TalnoRel.Common.FieldExtractors;

namespace PriraTor.Connectors.TalnoRel.Common;

public class RecordPlaceholderReplacer<TModel>
{
    private readonly IFieldExtractor<TModel> _fieldExtractor;
    /// <summary>
    /// Captures the text between a brace pair, so "Due {dueDate}" looks up field "dueDate".
    /// </summary>
    private readonly Regex _regex = new("\\{(?<name>[^\\}]+)\\}");

    public RecordPlaceholderReplacer(IFieldExtractor<TModel> placeholder_replacer)
    {
        _fieldExtractor = placeholder_replacer;
    }
    
    public string Replace(TModel model, string input_text)
    {
        return string.IsNullOrEmpty(input_text)
            ? input_text
            : _regex.Replace(input_text, match =>
            {
                var field_name = match.Groups["name"].Value;
                var member_value = _fieldExtractor.GetFieldValue(model, field_name);

                return GetMemberValue(member_value);
            });
    }

    private string GetMemberValue(object member_value)
    {
        switch (member_value)
        {
            case bool rename:
                return rename ? "True" : "False";

            case DateTime date:
                return date.ToString("yyyy-MM-dd HH:mm:ss");
        }

        // A null field value becomes an empty string, so its placeholder simply disappears from
        // the output.
        return member_value?.ToString() ?? string.Empty;
    }
}
