/*
 * Converts upload placeholders between named form, such as <<Total>>, and positional form <<IFn>>,
 * where n is one more than the field's index in field_names. Both methods return the text
 * unchanged when either argument is null. With names [A, B], "<<B>>" becomes "<<IF2>>" and
 * converts back.
 */
using System.Collections.Generic;

namespace PriraTor.Uploads.Placeholders;

public class UploadPlaceholderConverter
{
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull("current_text")]
    public static string ToShortFormat(string current_text, IReadOnlyList<string> field_names)
    {
        if (field_names is not null && current_text is not null)
        {
            for (var field_index = 0; field_index < field_names.Count; field_index++)
            {
                // Names are replaced in list order, so a name listed twice only ever maps to its
                // first position, because the earlier pass has already replaced every occurrence.
                current_text = current_text.Replace("<<" + field_names[field_index] + ">>", $"<<IF{field_index + 1}>>");
            }
        }

        return current_text;
    }

    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull("current_text")]
    public static string ToLongFormat(string current_text, IReadOnlyList<string> field_names)
    {
        if (field_names is not null && current_text is not null)
        {
            for (var field_index = 0; field_index < field_names.Count; field_index++)
            {
                current_text = current_text.Replace($"<<IF{field_index + 1}>>", "<<" + field_names[field_index] + ">>");
            }
        }

        return current_text;
    }
}
