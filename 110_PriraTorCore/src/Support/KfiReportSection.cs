/*
 * Builds a report section for one KFI. It shows the template path with its status and the field
 * count, followed by every field's current value when a matching runtime context is supplied.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Kfis.Contexts;

namespace PriraTor.Core.Support;

public class KfiReportSection : IBundleReportSection
{
    public KfiReportSection(KfiConfiguration kfi, string template_path, KfiContext kfi_context)
    {
        Name = "KFI - " + kfi.Name;
        var items = new List<(string, string)>()
        {
            ("Template", FormatTemplatePath(template_path)),
            ("Field Count", kfi.Fields.Count.ToString())
        };
        // Values are listed only when a context exists and has the same number of fields, because
        // each value is read from the context by the field's Index. For example, Index 0 named
        // Amount with value 12.50 gives "1. Amount: '12.50'". If the counts differ, only the
        // template and count rows appear.
        if (kfi_context != null && kfi_context.Fields.Count == kfi.Fields.Count)
        {
            items.AddRange(kfi.Fields.Select(f => ($"{f.Index + 1}. {f.Name}", "'" + kfi_context.Fields[f.Index].State.FieldValue + "'")) );
        }
        Items = items.ToArray();
    }

    public string Name { get; }

    public IReadOnlyList<(string, string)> Items { get; }

    /// <summary>
    /// An empty path shows "(none)". A path whose file no longer exists is shown with " (missing)"
    /// appended.
    /// </summary>
    private string FormatTemplatePath(string template_path)
    {
        if (string.IsNullOrEmpty(template_path))
        {
            return "(none)";
        }
        if (!File.Exists(template_path))
        {
            return template_path + " (missing)";
        }
        return template_path;
    }
}
