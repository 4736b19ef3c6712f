using PriraTor.Core.Settings;

namespace Server.Tests.PriraTorCore;

/// <summary>
/// The settings comparer walks two models and reports the first member that differs.
/// </summary>
public class SettingsModelComparerTests
{
    public sealed class Model
    {
        public IReadOnlyList<string> Names { get; init; } = [];
    }

    [Fact]
    public void A_changed_item_of_a_read_only_list_property_is_reported()
    {
        var changed = SettingsModelComparer.CompareModels(new SettingsModelComparerOptions(),
            new Model { Names = ["a", "b"] }, new Model { Names = ["a", "c"] });

        Assert.StartsWith("Names.", changed?.Value);
    }
}
