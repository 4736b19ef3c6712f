// Written for the build (not shipped): the instance form the desktop client's (210) ODBC dialog calls the converter in.
using System.Collections.Generic;

namespace PriraTor.Uploads.Placeholders;

public static class UploadPlaceholderConverterExtensions
{
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull("current_text")]
    public static string ToShortFormat(this string current_text, IReadOnlyList<string> field_names)
        => UploadPlaceholderConverter.ToShortFormat(current_text, field_names);
}
