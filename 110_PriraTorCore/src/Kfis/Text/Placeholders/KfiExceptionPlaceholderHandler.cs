/*
 * Turns Error-level exceptions recorded on a KFI's fields and groups into placeholder text.
 * GetValue maps KFIERRORS, GROUPERRORS and FIELDERRORS to lazily built error lists and joins each
 * list with ' | '. It returns null for any other placeholder. Field and group states are paired
 * with their configurations by shared index.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Kfis;
using PriraTor.Kfis.Contexts;
using PriraTor.Placeholders;

namespace PriraTor.Core.Kfis.Text.Placeholders;

public class KfiExceptionPlaceholderHandler : IPlaceholderHandler
{
    private readonly IKfiContext _kfiContext;

    public KfiExceptionPlaceholderHandler(IKfiContext kfi_context)
    {
        _kfiContext = kfi_context;
    }

    public ReplaceResult? GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        switch (uppercase_placeholder_text)
        {
            case "KFIERRORS":
                // Field errors come first and group errors follow, all in one joined string.
                return new ReplaceResult { Value = ErrorsAsText(FieldErrors().Concat(GroupErrors())) };
            case "GROUPERRORS":
                return new ReplaceResult { Value = ErrorsAsText(GroupErrors()) };
            case "FIELDERRORS":
                return new ReplaceResult { Value = ErrorsAsText(FieldErrors()) };
            default:
                return null;
        }
    }

    private static string? ErrorsAsText(IEnumerable<string> errors)
    {
        // An empty sequence joins to an empty string, and that becomes null rather than an empty
        // value. For example, one field error and one group error give 'Name - bad | Group A -
        // missing'.
        var value = string.Join(" | ", errors);
        return string.IsNullOrWhiteSpace(value) ? null : value;
    }

    private IEnumerable<string> FieldErrors()
    {
        // The loop runs to the context's Fields count but also indexes State.Fields and
        // KfiConfiguration.Fields, so both of those lists must be at least that long.
        for (var i = 0; i < _kfiContext.Fields.Count; i++)
        {
            var field_state = _kfiContext.State.Fields[i];
            var field_configuration = _kfiContext.KfiConfiguration.Fields[i];

            // The != true test skips a null state, a null Exceptions list, and states that hold
            // only non-Error levels, all in one check.
            if (field_state?.Exceptions?.Any(v => v.Level == ErrorLevels.Error) != true)
                continue;

            // Each field gives one entry such as 'Name - msg1, msg2', built only from its
            // Error-level messages.
            yield return $"{FormatFieldName(field_configuration.Name, i)} - {string.Join(", ", field_state.Exceptions.Where(v => v.Level == ErrorLevels.Error).Select(v => v.Message))}";
        }
    }

    private static string FormatFieldName(string field_name, int field_index)
    {
        if (!string.IsNullOrWhiteSpace(field_name))
            return field_name;

        // An unnamed field at index 2 is shown as '(field 3)'.
        return $"(field {field_index + 1})";
    }

    private IEnumerable<string> GroupErrors()
    {
        for (var i = 0; i < _kfiContext.Groups.Count; i++)
        {
            var group_state = _kfiContext.State.Groups[i];
            var group_configuration = _kfiContext.KfiConfiguration.OmrGroups[i];

            if (group_state?.Exceptions?.Any(v => v.Level == ErrorLevels.Error) != true)
                continue;

            yield return $"{FormatGroupName(group_configuration.Name, i)} - {string.Join(", ", group_state.Exceptions.Where(v => v.Level == ErrorLevels.Error).Select(v => v.Message))}";
        }
    }

    private static string FormatGroupName(string group_name, int group_index)
    {
        if (!string.IsNullOrWhiteSpace(group_name))
            return group_name;

        return $"(group {group_index + 1})";
    }
}
