/*
 * Tests the discovery rules. It covers the profile condition that decides whether a profile runs
 * and the evaluator behind each comparison type. It also covers regex search over a recognised
 * page's text and the text rules that filter, convert and validate found values. Pages reuse
 * OcrLineListTests.Word, so every word sits at a known position, and each OcrWordList is one line
 * of words.
 */
using System.Drawing;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Configuration.Models;
using PriraTor.Discovery;
using PriraTor.Discovery.OutputTextFilters;
using PriraTor.Recognition.Text;
using Routing.Tests.Recognition;

namespace Routing.Tests.Discovery;

public class DiscoveryProfileConditionTests
{
    /// <summary>
    /// Every row checks whether the page text contains "invoice"; only the action type changes.
    /// </summary>
    private static bool Evaluate(DiscoveryActionTypes action, string page_text)
    {
        var profile = new DiscoveryProfileConfiguration
        {
            Name = "Invoices",
            ActionType = action,
            ComparisonType = DiscoveryComparisonsTypes.Contains,
            RightOperand = ["invoice"],
        };
        // The page text is passed as a delegate, so it is read only when the condition is
        // evaluated.
        return new DiscoveryProfileCondition(profile, () => page_text, NullLogger.Instance).Evaluate();
    }

    /// <summary>
    /// With no action the profile runs regardless. Process runs only when the text matches, and
    /// Skip only when it does not. "TAX INVOICE" matching "invoice" shows that case is ignored.
    /// </summary>
    [Theory]
    [InlineData(DiscoveryActionTypes.None, "statement", true)]
    [InlineData(DiscoveryActionTypes.ProcessIfDocumentNotDiscovered, "TAX INVOICE 42", true)]
    [InlineData(DiscoveryActionTypes.ProcessIfDocumentNotDiscovered, "statement", false)]
    [InlineData(DiscoveryActionTypes.SkipIfDocumentNotDiscovered, "TAX INVOICE 42", false)]
    [InlineData(DiscoveryActionTypes.SkipIfDocumentNotDiscovered, "statement", true)]
    public void A_profile_runs_when_its_action_and_condition_allow_it(DiscoveryActionTypes action, string page_text, bool runs)
    {
        Assert.Equal(runs, Evaluate(action, page_text));
    }

    /// <summary>
    /// IsEqual holds on "abc" even with a second operand present. A Contains with an empty operand
    /// is false. The Any forms hold when any one operand matches.
    /// </summary>
    [Theory]
    [InlineData(null, DiscoveryComparisonsTypes.IsNull, new string[0], true)]
    [InlineData("abc", DiscoveryComparisonsTypes.IsNotNull, new string[0], true)]
    [InlineData("ABC", DiscoveryComparisonsTypes.IsEqual, new[] { "abc", "ignored" }, true)]
    [InlineData("abc", DiscoveryComparisonsTypes.IsNotEqual, new[] { "abc" }, false)]
    [InlineData("abcdef", DiscoveryComparisonsTypes.BeginsWith, new[] { "ABC" }, true)]
    [InlineData("abcdef", DiscoveryComparisonsTypes.EndsWith, new[] { "abc" }, false)]
    [InlineData("abc", DiscoveryComparisonsTypes.Contains, new[] { "" }, false)]
    [InlineData("abc", DiscoveryComparisonsTypes.ContainsAny, new[] { "x", "B" }, true)]
    [InlineData("b", DiscoveryComparisonsTypes.EqualsAny, new[] { "a", "B" }, true)]
    [InlineData("order 123", DiscoveryComparisonsTypes.REGEX, new[] { @"\d{3}" }, true)]
    public void Comparisons_ignore_case_and_use_the_right_operands(string left, DiscoveryComparisonsTypes comparison, string[] right, bool expected)
    {
        Assert.Equal(expected, new DiscoveryProfileConditionEvaluator(left, comparison, right).IsTrue());
    }
}

public class OcrRegexSearchTests
{
    /// <summary>
    /// Two lines, "Total 100" and "Tax 10". Words are counted across the page from 0, so "100" is
    /// word 1 and "10" is word 3.
    /// </summary>
    private static OcrLineList Page() => new(new[]
    {
        new OcrWordList(new[] { OcrLineListTests.Word("Total", 10, 10), OcrLineListTests.Word("100", 80, 10) }),
        new OcrWordList(new[] { OcrLineListTests.Word("Tax", 10, 50), OcrLineListTests.Word("10", 80, 50) }),
    });

    [Fact]
    public void Matches_come_in_the_search_direction_with_the_words_they_cover()
    {
        var search = new OcrRegexSearch(NullLogger.Instance);

        // Down reads the lines top to bottom and Up bottom to top, so the same two matches come in
        // opposite orders.
        var down = search.FindMatches(Page(), @"\d+", SearchDirections.Down, string.Empty, NullOutputTextFilter.Instance);
        var up = search.FindMatches(Page(), @"\d+", SearchDirections.Up, string.Empty, NullOutputTextFilter.Instance);

        Assert.Equal(new[] { "100", "10" }, down.Select(r => r.Text));
        Assert.Equal(new[] { "10", "100" }, up.Select(r => r.Text));
        // "10", the second match going down, is the fourth word on the page.
        Assert.Equal(3, down[1].FoundAtWord);
    }

    [Fact]
    public void Matches_overlapping_the_skip_regex_are_dropped()
    {
        // "Tax 10" matches the skip regex and overlaps the "10" match, so only "100" remains.
        var results = new OcrRegexSearch(NullLogger.Instance).FindMatches(Page(), @"\d+", SearchDirections.Down, @"Tax \d+", NullOutputTextFilter.Instance);

        Assert.Equal("100", Assert.Single(results).Text);
    }

    [Fact]
    public void A_match_that_begins_with_a_space_covers_the_word_after_it()
    {
        // The leading space is the gap before the number. So the covered words are "100" at word 1
        // and "10" at word 3, not the words before the space.
        var found = new OcrRegexSearch(NullLogger.Instance).FindMatches(Page(), @" \d+", SearchDirections.Down, string.Empty, NullOutputTextFilter.Instance);
        // This search yields its matches lazily, so they are put into an array before the two
        // results are compared.
        var found_lazily = new PriraTor.Discovery.RegexFind.OcrRegexSearch(NullLogger.Instance).FindMatches(Page(), @" \d+", SearchDirections.Down, string.Empty, NullOutputTextFilter.Instance);

        foreach (var results in new[] { found, found_lazily.ToArray() })
            Assert.Equal(new[] { ("100", 1), ("10", 3) }, results.Select(r => (r.MatchedWords.Text, r.FoundAtWord)));
    }
}

public class DiscoveryTextRulesTests
{
    [Fact]
    public void Replace_filters_apply_pattern_and_replacement_pairs_in_order()
    {
        // Items go in pattern, replacement pairs. Trailing spaces are removed first, then "inv"
        // becomes "Invoice", and "inv 7" shows that the pattern ignores case.
        var filter = new ReplaceRegexFilter(new RegexUtil(NullLogger.Instance), new[] { @"\s+$", "", "INV", "Invoice" });

        Assert.Equal("Invoice 7", filter.Filter("inv 7   "));
    }

    [Theory]
    [InlineData("$1,234.56", 1234.56)]
    [InlineData("£12.50", 12.50)]
    public void Currency_text_takes_the_last_two_digits_as_cents(string text, double expected)
    {
        Assert.True(CurrencyStringConverter.TryConvertToDecimal(text, out var value));
        Assert.Equal((decimal)expected, value);
    }

    [Theory]
    [InlineData(TargetWordDataTypes.NumericDataType, "1234", true)]
    [InlineData(TargetWordDataTypes.NumericDataType, "12a4", false)]
    [InlineData(TargetWordDataTypes.AlphaDataType, "abc1", false)]
    [InlineData(TargetWordDataTypes.CustomDataType, "AB-12", true)]
    public void Search_results_must_match_the_target_data_type(TargetWordDataTypes type, string text, bool valid)
    {
        var util = new DiscoveryValidationUtil(NullLogger.Instance, new RegexUtil(NullLogger.Instance), null, null);
        var result = new DiscoverResult(new[] { OcrLineListTests.Word(text, 0, 0) }, text, 0);

        // The custom row passes because "AB-12" is two capitals, a hyphen and digits, as
        // CustomRegex requires.
        Assert.Equal(valid, util.ValidateSearchResult(result, new ValidationOptions { DataType = type, CustomRegex = @"^[A-Z]{2}-\d+$" }));
    }

    [Theory]
    [InlineData("$1,200.50", true)]
    [InlineData("AUD$1,500.00", true)]
    public void Numeric_range_reads_currency_text_with_a_dollar_sign(string text, bool valid)
    {
        // Read as currency, "$1,200.50" is 1200.50 and "AUD$1,500.00" is 1500.00, both between
        // 1000 and 2000.
        var util = new DiscoveryValidationUtil(NullLogger.Instance, new RegexUtil(NullLogger.Instance), null, null);
        var result = new DiscoverResult(new[] { OcrLineListTests.Word(text, 0, 0) }, text, 0);

        Assert.Equal(valid, util.ValidateSearchResult(result, new ValidationOptions { DataType = TargetWordDataTypes.Currency, NumericRangeMinimum = 1000m, NumericRangeMaximum = 2000m }));
    }
}
