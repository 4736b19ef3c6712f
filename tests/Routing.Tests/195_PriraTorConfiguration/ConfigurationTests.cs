/*
 * Checks three areas of the configuration. First, that settings validation with repair fills in
 * missing "_Default" jobs and routes, and that validation without repair fails and changes
 * nothing. Second, that the discovery profile comparer treats null and empty text as equal, counts
 * list order as a change and handles null models. Third, that clones have their own nested objects
 * and that the discard options follow their type.
 */
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Configuration.Comparers;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Validation;

namespace Routing.Tests.Configuration;

public class SettingsValidatorTests
{
    [Fact]
    public void Repair_adds_missing_defaults_and_points_current_names_at_them()
    {
        var config = new ApplicationConfiguration();

        // A fresh configuration has no "_Default" job or route. With repair on, both are added,
        // the current names are pointed at them and the result counts as valid.
        var valid = SettingsValidator.ValidateFullConfig(config, attempt_repair: true);

        Assert.True(valid);
        Assert.True(config.Jobs.ContainsName("_Default"));
        Assert.True(config.Routes.ContainsName("_Default"));
        Assert.Equal("_Default", config.CurrentJobName);
        Assert.Equal("_Default", config.CurrentRoutingName);
    }

    [Fact]
    public void Without_repair_a_missing_current_job_fails_and_keeps_its_name()
    {
        var config = new ApplicationConfiguration { CurrentJobName = "Missing" };

        // Without repair, the missing job makes validation fail, and the bad name is left as it
        // was.
        var valid = SettingsValidator.ValidateFullConfig(config, attempt_repair: false);

        Assert.False(valid);
        Assert.Equal("Missing", config.CurrentJobName);
    }

    [Fact]
    public void HasDefault_records_a_failed_repair_when_the_repair_throws()
    {
        // The rule is given a repair that throws. The test expects the rule to catch it and report
        // a RepairFailed failure carrying the exception message.
        var rule = new PrimaryCollectionRules.HasDefault<RouteConfiguration>(_ => throw new InvalidOperationException("boom"));

        // An empty collection has no default, so exactly one failure is expected.
        var failure = Assert.Single(rule.Execute(new PrimaryConfigurationCollection<RouteConfiguration>()));

        Assert.Equal(RepairStatuses.RepairFailed, failure.RepairStatus);
        Assert.Contains("boom", failure.RepairedMessage);
    }
}

public class DiscoveryProfileComparerTests
{
    /// <summary>
    /// Builds a new comparer on each access, so no state carries over between tests.
    /// </summary>
    private static DiscoveryProfileComparer Comparer => DiscoveryProfileComparer.Default(NullLogger.Instance);

    [Fact]
    public void Null_and_empty_text_settings_count_as_equal()
    {
        var original = new DiscoveryProfileConfiguration { SkipRegex = null };
        var current = original.DeepClone();
        current.SkipRegex = string.Empty;

        Assert.True(Comparer.AreEqual(original, current));
    }

    [Fact]
    public void Changed_properties_are_reported_by_name_and_list_order_matters()
    {
        var original = new DiscoveryProfileConfiguration { RightOperand = ["a", "b"] };
        var current = original.DeepClone();
        // The same items in reverse order must count as a change.
        current.RightOperand = ["b", "a"];
        current.Enabled = !original.Enabled;

        var changed = Comparer.CompareProperties(original, current).Select(r => r.Property.Name).ToArray();

        Assert.False(Comparer.AreEqual(original, current));
        // The order of the reported names is not asserted, so the names are sorted before
        // comparing.
        Assert.Equal(new[] { "Enabled", "RightOperand" }, changed.OrderBy(n => n));
    }

    [Fact]
    public void Clone_as_new_has_its_own_custom_search_area()
    {
        var original = new DiscoveryProfileConfiguration();
        var copy = original.CloneAsNew("Copy");

        // The change must not reach the original, so the area must be a separate object.
        copy.CustomSearchArea.Left = 25;

        Assert.Equal(0, original.CustomSearchArea.Left);
    }

    [Fact]
    public void Exactly_one_null_model_is_unequal_and_two_nulls_are_equal()
    {
        Assert.False(Comparer.AreEqual(new DiscoveryProfileConfiguration(), null));
        Assert.True(Comparer.AreEqual(null, null));
    }
}

public class ModelRulesTests
{
    [Theory]
    [InlineData(DiscardPagesType.DoNot, 0, false)]
    [InlineData(DiscardPagesType.FirstPages, 3, false)]
    [InlineData(DiscardPagesType.FirstFromFirstDocumentAndPageStartBits, 3, true)]
    [InlineData(DiscardPagesType.FirstFromFirstDocumentAndPageStartBitsAfterBarcode, 3, true)]
    public void Discard_options_turn_off_with_DoNot_and_limit_the_first_document_types(DiscardPagesType type, int expected_pages, bool first_document_only)
    {
        // PagesToDiscard is always 3, so the expected 0 for DoNot shows that this type disables
        // discarding regardless of the count.
        var options = new DiscardPagesOptions { DiscardType = type, PagesToDiscard = 3 };

        Assert.Equal(expected_pages, options.ActualPagesToDiscard);
        Assert.Equal(first_document_only, options.OnlyAppliesToFirstDocument);
    }

    [Fact]
    public void Annotation_tool_clone_has_its_own_fonts()
    {
        var original = new AnnotationToolsConfiguration();
        var clone = original.DeepClone();

        // Changing both fonts on the clone must leave the original's fonts at their defaults.
        clone.StampToolFont.Bold = true;
        clone.TextToolFont.Size = 40;

        Assert.False(original.StampToolFont.Bold);
        Assert.NotEqual(40, original.TextToolFont.Size);
    }
}
