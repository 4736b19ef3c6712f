/*
 * A Description report section whose single Value entry can be replaced at any time through
 * IDescriptionUpdater. It starts out empty.
 */
namespace PriraTor.Core.Support;

public interface IDescriptionUpdater
{
    void SetDescription(string description);
}

public class DescriptionReportSection : IBundleReportSection, IDescriptionUpdater
{
    private (string, string)[] _items;
    public DescriptionReportSection()
    {
        Name = "Description";
        _items = new[]
        {
            ("Value", string.Empty)
        };
    }

    public string Name { get; }

    public IReadOnlyList<(string, string)> Items => _items;

    /// <summary>
    /// Null becomes an empty string. A new array replaces the old one rather than editing it, so an
    /// Items list obtained earlier keeps the previous value.
    /// </summary>
    public void SetDescription(string description)
    {
        _items = new[]
        {
            ("Value", description ?? string.Empty)
        };
    }
}
