/*
 * Contract for a titled report section made of key/value text pairs.
 */
namespace PriraTor.Core.Support;

public interface IBundleReportSection
{
    string Name { get; }
    IReadOnlyList<(string key, string val)> Items { get; }
}
