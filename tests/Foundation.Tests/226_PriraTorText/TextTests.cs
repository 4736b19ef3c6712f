/*
 * Tests text helpers: edit distance and the confidence derived from it, an expression calculator,
 * a bracket matcher and a spelling dictionary. The spelling tests build a dictionary in memory
 * with AddWord, AddIgnoredWord and AddReplaceWord. They then check the per-word states from
 * SpellCheckText, the suggestions, lookups after removals, and a save and load round trip through
 * a temp file. The static constructor registers the encoding provider once, before any spelling
 * test runs.
 */
using System.Text;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Text;
using PriraTor.Text.Spelling;

namespace Foundation.Tests.Text;

public class LevenshteinTests
{
    [Theory]
    [InlineData("kitten", "sitting", 3)]
    [InlineData("", "abc", 3)]
    [InlineData("abc", "abc", 0)]
    public void Compute_counts_the_edits_between_two_strings(string a, string b, int expected)
    {
        // kitten to sitting takes three edits (k to s, e to i, insert g), and an empty string
        // against "abc" costs one insertion per character.
        Assert.Equal(expected, LevenshteinDistance.Compute(a, b));
    }

    [Fact]
    public void Compute_uses_the_comparison_given()
    {
        Assert.Equal(0, LevenshteinDistance.Compute("ABC", "abc", StringComparison.OrdinalIgnoreCase));
        // Ordinal compares case, so "ABC" and "aBC" differ only in the first letter, giving
        // distance 1.
        Assert.Equal(1, LevenshteinDistance.Compute("ABC", "aBC", StringComparison.Ordinal));
    }

    [Fact]
    public void ComputeConfidence_is_a_percentage_of_the_average_length_clamped_at_zero()
    {
        Assert.Equal(100m, LevenshteinDistance.ComputeConfidence("same", "same"));
        // The confidence is (1 − distance / average length) × 100. "abc" against "abd" has
        // distance 1 over an average length of 3, giving 66.666…, rounded here to 66.67. "abc"
        // against "xyz" has distance 3 over 3, giving 0.
        Assert.Equal(66.67m, Math.Round(LevenshteinDistance.ComputeConfidence("abc", "abd"), 2));
        Assert.Equal(0m, LevenshteinDistance.ComputeConfidence("abc", "xyz"));
    }
}

public class NumericExpressionCalculatorTests
{
    private static CalculationResult Calculate(string expression) =>
        new NumericExpressionCalculator(NullLogger.Instance).Calculate(expression, true);

    [Fact]
    public void Calculate_applies_a_leading_format()
    {
        // A leading bracketed format is applied to the result: 10 / 4 = 2.5, written with two
        // decimals as "2.50".
        var result = Calculate("[0.00]10/4");
        Assert.True(result.Success);
        Assert.Equal("2.50", result.Value);
    }

    [Fact]
    public void Calculate_goes_on_after_a_bracketed_part()
    {
        // Evaluation must carry on after the closing bracket: 1 + 6 + 4 = 11.
        var result = Calculate("1+(2*3)+4");
        Assert.True(result.Success);
        Assert.Equal("11", result.Value);
    }

    [Theory]
    [InlineData("")]
    [InlineData("1 2")]
    [InlineData("[0.00]")]
    public void Calculate_reports_failure_for_bad_expressions(string expression)
    {
        // An empty string, two numbers with no operator, and a format with no expression all fail
        // with a null Value rather than throwing.
        var result = Calculate(expression);
        Assert.False(result.Success);
        Assert.Null(result.Value);
    }
}

public class TextUtilTests
{
    [Fact]
    public void FindClosingCharacter_skips_nested_pairs_and_quoted_text()
    {
        // In this text the inner "(b)" is skipped as a nested pair and the quoted ")" is ignored,
        // so the match is the last ")" at index 8; when the outer bracket is never closed the
        // result is -1.
        Assert.Equal(8, TextUtil.FindClosingCharacter("(a(b)\")\")"));
        Assert.Equal(-1, TextUtil.FindClosingCharacter("(a(b)"));
    }
}

public class SpellingTests
{
    static SpellingTests()
    {
        // As the programs do at start: the dictionary's characters use code page 1252.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    [Fact]
    public void SpellCheckText_marks_known_words_correct_and_others_misspelt()
    {
        var dictionary = new SpellingDictionary(NullLogger.Instance);
        dictionary.AddWord("hello");
        dictionary.AddWord("world");

        // The filter drops whitespace and the ", " pieces, because SpellCheckText returns
        // separators as items too; the number comes back Ignored rather than Misspelt.
        var words = dictionary.SpellCheckText("hello wrld, 2024").Where(w => w.Value.Trim().Length > 0 && w.Value != ", ").ToList();

        Assert.Equal(SpellingWordStates.Correct, words.Single(w => w.Value == "hello").State);
        Assert.Equal(SpellingWordStates.Misspelt, words.Single(w => w.Value == "wrld").State);
        Assert.Equal(SpellingWordStates.Ignored, words.Single(w => w.Value == "2024").State);
    }

    [Fact]
    public void Ignored_and_replace_words_change_the_result()
    {
        var dictionary = new SpellingDictionary(NullLogger.Instance);
        dictionary.AddIgnoredWord("ACME");
        dictionary.AddReplaceWord("teh", "the");

        // "acme" matches the ignored word "ACME" despite the case difference, and "teh" comes back
        // already replaced by "the" and marked Fixed.
        var words = dictionary.SpellCheckText("acme teh");

        Assert.Equal(SpellingWordStates.Ignored, words.First(w => w.Value == "acme").State);
        var fixed_word = words.Single(w => w.State == SpellingWordStates.Fixed);
        Assert.Equal("the", fixed_word.Value);
    }

    [Fact]
    public void SuggestWords_offers_close_dictionary_words()
    {
        var dictionary = new SpellingDictionary(NullLogger.Instance);
        dictionary.AddWord("receive");
        dictionary.AddWord("banana");

        // "recieve" is two swapped letters away from "receive", so it is offered, while "banana"
        // is too far away to appear.
        Assert.Contains("receive", dictionary.SuggestWords("recieve"));
        Assert.DoesNotContain("banana", dictionary.SuggestWords("recieve"));
    }

    [Fact]
    public void Adding_words_after_compressing_adds_no_other_words()
    {
        var dictionary = new SpellingDictionary(NullLogger.Instance);
        // These words share beginnings and endings (b-ot, c-ot, c-ox), and adding "cox" afterwards
        // must make it findable without also making "box" appear from the shared parts.
        dictionary.AddWord("bot");
        dictionary.AddWord("cot");
        dictionary.AddWord("zz");
        dictionary.RemoveWord("zz");

        dictionary.AddWord("cat");
        dictionary.AddWord("cox");

        Assert.True(dictionary.Contains("cox"));
        Assert.False(dictionary.Contains("box"));
    }

    [Fact]
    public void A_saved_dictionary_loads_back_with_the_same_words()
    {
        // A new GUID in the name keeps runs apart, and the finally block deletes the file even
        // when an assertion fails.
        var path = Path.Combine(Path.GetTempPath(), $"spelling-{Guid.NewGuid():N}.dic");
        try
        {
            var dictionary = new SpellingDictionary(NullLogger.Instance);
            dictionary.AddWord("alpha");
            dictionary.AddWord("alphabet");
            dictionary.AddWord("beta");
            Assert.True(dictionary.Save(path));

            var loaded = new SpellingDictionary(NullLogger.Instance);
            Assert.True(loaded.Load(path));
            Assert.True(loaded.Contains("alphabet"));
            Assert.True(loaded.Contains("beta"));
            // "alph" is a prefix of stored words but was never added, so it must not count as a
            // word.
            Assert.False(loaded.Contains("alph"));

            // Removing a word from a loaded dictionary must leave the others, including "alpha",
            // which is a prefix of "alphabet".
            loaded.RemoveWord("beta");
            Assert.False(loaded.Contains("beta"));
            Assert.True(loaded.Contains("alpha"));
        }
        finally
        {
            File.Delete(path);
        }
    }
}
