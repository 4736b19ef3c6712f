/*
 * Renders report sections as plain text and writes them to a file. Sections appear in the order
 * given and are separated by a blank line.
 */
namespace PriraTor.Core.Support;

public class SupportBundleReport
{
    private readonly IBundleReportSection[] _sections;
    private static string _sectionPadding = System.Environment.NewLine + System.Environment.NewLine;

    public SupportBundleReport(IEnumerable<IBundleReportSection> sections)
    {
        _sections = sections.ToArray();
    }

    public void WriteTo(string path)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            throw new ArgumentException("path is null or just whitespace", nameof(path));
        }
        File.WriteAllText(path, ToText());
    }

    private string ToText()
    {
        return string.Join(_sectionPadding, _sections.Select(SectionToText));
    }

    /// <summary>
    /// Each section is its name, a line of dashes of the same length, and then one "key: value"
    /// line per item. For example, the name "KFI - A" (7 characters) is underlined with 7 dashes.
    /// </summary>
    private string SectionToText(IBundleReportSection section)
    {
        return string.Join(System.Environment.NewLine, new[]
        {
            section.Name,
            new string('-', section.Name.Length)
        }.Concat(section.Items.Select(v => v.Item1 + ": " + v.Item2)));
    }
}
