/*
 * Tests integer formatting helpers, extension methods on numbers and strings, and the LIKE-style
 * pattern matcher. Each test calls a static helper or extension directly on literal inputs, so the
 * tests share no state.
 */
using PriraTor.Primitives;
using PriraTor.Primitives.Extensions;
using PriraTor.Primitives.Formatting;

namespace Foundation.Tests.Primitives;

public class FormattingTests
{
    [Theory]
    [InlineData(1, "1st")]
    [InlineData(2, "2nd")]
    [InlineData(3, "3rd")]
    [InlineData(4, "4th")]
    [InlineData(11, "11th")]
    [InlineData(13, "13th")]
    [InlineData(112, "112th")]
    [InlineData(122, "122nd")]
    public void OrdinalSuffix_follows_the_english_rules(int value, string expected)
    {
        // The suffix follows the last digit except when the last two digits are 11 to 13: 112 ends
        // in 12 and gets "th", while 122 ends in 22 and gets "nd".
        Assert.Equal(expected, Int32Formatting.WithOrdinalSuffix(value));
    }

    [Fact]
    public void OrdinalSuffix_refuses_values_below_one()
    {
        // Zero is out of range and throws instead of getting a suffix.
        Assert.Throws<ArgumentOutOfRangeException>(() => Int32Formatting.OrdinalSuffix(0));
    }

    [Fact]
    public void PluraliseWithNumber_is_singular_only_for_one()
    {
        Assert.Equal("1 row", Int32Formatting.PluraliseWithNumber(1, "row"));
        Assert.Equal("0 rows", Int32Formatting.PluraliseWithNumber(0, "row"));
    }

    [Theory]
    [InlineData(17, 5, 15)]
    [InlineData(18, 5, 20)]
    [InlineData(10, 4, 12)]
    [InlineData(-10, 4, -12)]
    [InlineData(20, 5, 20)]
    public void RoundToNearest_rounds_to_the_closest_multiple_and_ties_away_from_zero(int value, int nearest, int expected)
    {
        // 17 is 2 from 15 and 3 from 20, so it rounds to 15. 10 is halfway between 8 and 12 and
        // goes away from zero to 12, and -10 mirrors that to -12. A value already on a multiple
        // stays as it is.
        Assert.Equal(expected, value.RoundToNearest(nearest));
    }

    [Fact]
    public void IsBetween_accepts_bounds_in_either_order()
    {
        // The bounds are given high first, and the range is still 1 to 10, so 5 is inside and 11
        // is outside.
        Assert.True(5.IsBetween(10, 1));
        Assert.False(11.IsBetween(10, 1));
    }
}

public class StringExtensionsTests
{
    [Fact]
    public void SplitExtended_keeps_quoted_delimiters_and_strips_quotes()
    {
        // The quotes protect the comma inside "b,c" and are removed from the result.
        var parts = "a,\"b,c\",d".SplitExtended(",").ToArray();
        Assert.Equal(new[] { "a", "b,c", "d" }, parts);
    }

    [Fact]
    public void SplitExtended_keeps_a_doubled_quote_inside_quotes_as_one_quote()
    {
        // Inside quotes a doubled quote stands for one literal quote, so the first field becomes:
        // say "hi".
        var parts = "\"say \"\"hi\"\"\",x".SplitExtended(",").ToArray();
        Assert.Equal(new[] { "say \"hi\"", "x" }, parts);
    }

    [Fact]
    public void SplitExtended_with_a_limit_leaves_the_rest_in_the_last_part()
    {
        // With a limit of 2, splitting stops after the first delimiter, and the rest, comma
        // included, stays in the last part.
        Assert.Equal(new[] { "a", "b,c" }, "a,b,c".SplitExtended(",", limit: 2).ToArray());
    }

    [Fact]
    public void SplitExtended_matches_multi_character_delimiters()
    {
        Assert.Equal(new[] { "a", "b", "c" }, "a||b||c".SplitExtended("||").ToArray());
    }

    [Fact]
    public void Replace_honours_comparison_count_and_start_index()
    {
        // count: 2 replaces only the first two case-insensitive matches. start_index: 1 leaves the
        // leading "a" alone and, with Ordinal, replaces only the capital A's. Replacing with an
        // empty string can remove everything.
        Assert.Equal("x-x-A", "a-A-A".Replace("a", "x", StringComparison.OrdinalIgnoreCase, count: 2));
        Assert.Equal("a-x-x", "a-A-A".Replace("A", "x", StringComparison.Ordinal, start_index: 1));
        Assert.Equal(string.Empty, "aa".Replace("a", "", StringComparison.Ordinal));
    }

    [Fact]
    public void StripSurroundingQuotes_removes_one_pair_and_unescapes_doubled_quotes()
    {
        // One outer pair of quotes is removed and a doubled quote inside becomes one quote. An
        // unmatched leading quote is left as it is. SurroundWithQuotes does the reverse and
        // doubles the inner quotes.
        Assert.Equal("a\"b", "\"a\"\"b\"".StripSurroundingQuotes());
        Assert.Equal("\"ab", "\"ab".StripSurroundingQuotes());
        Assert.Equal("\"a\"\"b\"", "a\"b".SurroundWithQuotes());
    }

    [Fact]
    public void IndexOfIgnoringQuotes_skips_text_inside_quotes()
    {
        // The "=" inside the quoted "a=b" is skipped, so the first one outside the quotes, at
        // index 6, is returned.
        Assert.Equal(6, "\"a=b\" = c".IndexOfIgnoringQuotes("="));
    }
}

public class LikeComparisonTests
{
    [Theory]
    [InlineData("invoice-2024.pdf", "invoice*", true)]
    [InlineData("ab", "a?", true)]
    [InlineData("a5", "a#", true)]
    [InlineData("ax", "a#", false)]
    [InlineData("b1", "[abc]1", true)]
    [InlineData("d1", "[!abc]1", true)]
    [InlineData("a1", "[!abc]1", false)]
    [InlineData("axb", "a.b", false)]
    [InlineData("xinvoice", "invoice*", false)]
    public void Like_supports_the_wildcards_and_treats_other_characters_literally(string value, string pattern, bool expected)
    {
        // * matches any run, ? one character, # one digit, [..] one character of a set and [!..]
        // one character not in it. "." is literal, so "axb" fails "a.b". Matching starts at the
        // first character, so "xinvoice" fails "invoice*".
        Assert.Equal(expected, LikeComparison.Like(value, pattern));
    }
}
