/*
 * Builds error-summary text for three placeholders: KFIERRORS, GROUPERRORS and FIELDERRORS.
 * GetValue picks the placeholder and passes a lazily built sequence of per-field and/or per-group
 * lines to ErrorsAsText, which joins them. Each line pairs an index in the context's state with
 * the configuration entry at the same index. This gives the display name, falling back to a
 * 1-based position when no name is set. Only exceptions at ErrorLevels.Error are reported.
 */
using PriraTor.Placeholders;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Core.Kfis.Placeholders;

/// <summary>
/// Support for replacing KFI exception placeholders (eg. {KfiErrors}).
/// </summary>
public class KfiExceptionPlaceholderHandler : IPlaceholderHandler
{
    private readonly IKfiContext _kfiContext;

    public KfiExceptionPlaceholderHandler(IKfiContext kfi_context)
    {
        _kfiContext = kfi_context;
    }

    public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        // Matching uses the caller-supplied uppercase text, so the placeholder names are
        // case-insensitive.
        switch (uppercase_placeholder_text)
        {
            case "KFIERRORS":
                // Field lines come before group lines in the combined summary.
                return new ReplaceResult
                {
                    Value = ErrorsAsText(FieldErrors().Concat(GroupErrors()))
                };
            case "GROUPERRORS":
                return new ReplaceResult
                {
                    Value = ErrorsAsText(GroupErrors())
                };
            case "FIELDERRORS":
                return new ReplaceResult
                {
                    Value = ErrorsAsText(FieldErrors())
                };
            // Any other placeholder gets null, not a ReplaceResult.
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns null if no errors are reported.
    /// </summary>
    private static string? ErrorsAsText(IEnumerable<string> errors)
    {
        // Lines are separated by " | ", for example "Name - Required | (group 2) - Too many
        // marks". An empty sequence joins to "", which the next check turns into null.
        string result = string.Join(" | ", errors);
        if (!string.IsNullOrWhiteSpace(result))
        {
            return result;
        }
        return null;
    }

    // Error messages associated with fields
    private IEnumerable<string> FieldErrors()
    {
        // Field state and field configuration are read at the same position i.
        for (int i = 0; i < _kfiContext.Fields.Count; i++)
        {
            var field = _kfiContext.State.Fields[i];
            var field_config = _kfiContext.KfiConfiguration.Fields[i];
            // The "?." chain with "== true" skips a null field, a null exception list, and a field
            // whose exceptions are all below Error level.
            if (field?.Exceptions?.Any(v => v.Level == ErrorLevels.Error) == true)
            {
                // For example, a field named "Name" with errors "a" and "b" yields "Name - a, b".
                yield return $"{FormatFieldName(field_config.Name, i)} - {string.Join(", ", field.Exceptions.Where(v => v.Level == ErrorLevels.Error).Select(v => v.Message))}";
            }
        }
    }

    private static string FormatFieldName(string field_name, int field_index)
    {
        if (!string.IsNullOrWhiteSpace(field_name))
        {
            return field_name;
        }
        else
        {
            // An unnamed field at index 2 is shown as "(field 3)".
            return $"(field {field_index + 1})";
        }
    }

    // Error messages associated with groups
    private IEnumerable<string> GroupErrors()
    {
        for (int i = 0; i < _kfiContext.Groups.Count; i++)
        {
            var group = _kfiContext.State.Groups[i];
            // Group names come from the OMR group configuration at the same index as the group
            // state.
            var group_config = _kfiContext.KfiConfiguration.OmrGroups[i];
            if (group?.Exceptions?.Any(v => v.Level == ErrorLevels.Error) == true)
            {
                yield return $"{FormatGroupName(group_config.Name, i)} - {string.Join(", ", group.Exceptions.Where(v => v.Level == ErrorLevels.Error).Select(v => v.Message))}";
            }
        }
    }

    private static string FormatGroupName(string group_name, int group_index)
    {
        if (!string.IsNullOrWhiteSpace(group_name))
        {
            return group_name;
        }
        else
        {
            // An unnamed group at index 0 is shown as "(group 1)".
            return $"(group {group_index + 1})";
        }
    }
}
