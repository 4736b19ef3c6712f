using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal static class KfiConfigurationFormExtensions
{
    /// <summary>
    /// The names of the fields before <paramref name="field_count"/>, each after its number from 1 ("2. Surname"),
    /// as the field forms list the earlier fields; the forms take the name back as the text after ". ".
    /// </summary>
    public static IEnumerable<string> GetNumberedFieldNames(this KfiConfiguration kfi, int field_count) =>
        (kfi.Fields ?? []).Take(field_count).Select((field, index) => $"{index + 1}. {field.Name}");
}
