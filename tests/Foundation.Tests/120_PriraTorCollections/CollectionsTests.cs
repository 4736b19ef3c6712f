/*
 * Unit tests for the collection helpers: natural string ordering, integer range and list parsing,
 * dictionary variants and comparers, a two-way value map, and LINQ-style extensions. Each test
 * pins one rule with small literal inputs, including what happens on bad entries, null and
 * repeated values.
 */
using PriraTor.Collections;
using PriraTor.Collections.Extensions;

namespace Foundation.Tests.Collections;

public class NaturalSortTests
{
    [Fact]
    public void NaturalSort_orders_numbers_inside_text_by_value()
    {
        var sorted = new[] { "page10", "page2", "Page1", "page", "page02" }.NaturalSort().ToArray();
        // Numbers compare by value, so page2 comes before page10; the expected order also fixes
        // where a leading zero, a capital letter and the bare word fall.
        Assert.Equal(new[] { "page", "page02", "Page1", "page2", "page10" }, sorted);
    }

    [Fact]
    public void NaturalComparer_descending_reverses_the_order()
    {
        var comparer = new NaturalComparer(StringComparison.Ordinal, sort_ascending: false);
        // 9 is less than 10, so in descending order file9 sorts after file10.
        Assert.True(comparer.Compare("file9", "file10") > 0);
        Assert.Equal(0, comparer.Compare("a1", "a1"));
    }
}

public class RangeAndSplitTests
{
    [Fact]
    public void Int32Range_expands_ranges_in_either_order()
    {
        // "12-11" is reversed but still expands upward to 11, 12, and spaces after the commas are
        // allowed.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 9, 11, 12 }, Int32Range.Parse("1, 2, 3-5, 9, 12-11").ToArray());
    }

    [Fact]
    public void Int32Range_TryParse_gives_null_for_bad_text()
    {
        // TryParse gives null for the x instead of throwing.
        Assert.Null(Int32Range.TryParse("1, x"));
    }

    [Fact]
    public void Int32Collection_Split_refuses_an_invalid_entry_unless_told_to_ignore_it()
    {
        Assert.Equal(new[] { 1, 2, 3 }, Int32Collection.Split("1,2,3"));
        // By default a single bad entry makes the whole split null.
        Assert.Null(Int32Collection.Split("1,x,3"));
        // With these arguments the x is skipped and the other entries are kept.
        Assert.Equal(new[] { 1, 3 }, Int32Collection.Split("1,x,3", false, true, new[] { ',' }, -1));
        // Empty text gives null, not an empty array.
        Assert.Null(Int32Collection.Split(""));
    }

    [Fact]
    public void ArraysIntersect_reports_each_shared_value_once()
    {
        // 2 appears twice in the first array but is reported only once.
        Assert.True(Int32Collection.ArraysIntersect(new[] { 1, 2, 2, 3 }, new[] { 2, 3, 4 }, out var duplicates));
        Assert.Equal(new[] { 2, 3 }, duplicates);
        // A null array shares nothing with the other array.
        Assert.False(Int32Collection.ArraysIntersect(new[] { 1 }, null, out _));
    }
}

public class DictionaryTests
{
    [Fact]
    public void InvariantCaseInsensitiveDictionary_finds_keys_whatever_their_case()
    {
        var dictionary = new InvariantCaseInsensitiveDictionary<int> { ["Key"] = 1 };
        Assert.Equal(1, dictionary["KEY"]);
        // Clone copies the entries, so changing the clone leaves the original at 1.
        var clone = dictionary.Clone();
        clone["key"] = 2;
        Assert.Equal(1, dictionary["key"]);
    }

    [Fact]
    public void DictionarySequenceEqualityComparer_compares_entries_in_order()
    {
        var comparer = new DictionarySequenceEqualityComparer<string, int>();
        var left = new Dictionary<string, int> { ["a"] = 1, ["b"] = 2 };
        Assert.True(comparer.Equals(left, new Dictionary<string, int> { ["a"] = 1, ["b"] = 2 }));
        // The same keys with one different value are unequal.
        Assert.False(comparer.Equals(left, new Dictionary<string, int> { ["a"] = 1, ["b"] = 3 }));
        Assert.False(comparer.Equals(left, null));
        Assert.Equal(comparer.GetHashCode(left), comparer.GetHashCode(new Dictionary<string, int> { ["a"] = 1, ["b"] = 2 }));
    }

    [Fact]
    public void CopyItemsTo_keeps_existing_values_when_not_overwriting()
    {
        var target = new Dictionary<string, int> { ["a"] = 9 };
        // Key a already exists, so only b is copied.
        new Dictionary<string, int> { ["a"] = 1, ["b"] = 2 }.CopyItemsTo(target, overwrite_existing: false);
        Assert.Equal(9, target["a"]);
        Assert.Equal(2, target["b"]);
    }

    [Fact]
    public void ValueMapper_maps_both_ways()
    {
        var mapper = new ValueMapper<string, int>().Add("one", 1).Add("two", 2);
        Assert.Equal(2, mapper["two"]);
        Assert.Equal("one", mapper[1]);
        // Lookup maps several keys in one call, in argument order.
        Assert.Equal(new[] { 1, 2 }, mapper.Lookup("one", "two"));
    }

    [Fact]
    public void ValueMapper_indexer_replaces_the_old_pairing_in_both_directions()
    {
        var mapper = new ValueMapper<string, int>().Add("one", 1).Add("two", 2);
        // Pairing one with 3 drops the pairing with 1.
        mapper["one"] = 3;
        // 3 moves to two, which drops 2 and leaves one unpaired: one↔3 and two↔2 become two↔3.
        mapper["two"] = 3;
        Assert.False(mapper.Contains(1));
        Assert.False(mapper.Contains(2));
        Assert.False(mapper.Contains("one"));
        Assert.Equal("two", mapper[3]);
    }
}

public class EnumerableExtensionsTests
{
    [Fact]
    public void TakeUntil_includes_the_item_that_matches()
    {
        // The item that stops the sequence is included in the result.
        Assert.Equal(new[] { 1, 2, 3 }, new[] { 1, 2, 3, 4 }.TakeUntil(v => v == 3));
    }

    [Fact]
    public void TakeValuesAt_takes_the_values_at_ascending_indexes_and_refuses_negative_ones()
    {
        Assert.Equal(new[] { "b", "d" }, new[] { "a", "b", "c", "d" }.TakeValuesAt(new[] { 1, 3 }));
        // ToList forces the deferred enumeration, which is where the throw happens.
        Assert.Throws<ArgumentOutOfRangeException>(() => new[] { "a" }.TakeValuesAt(new[] { -1 }).ToList());
    }

    [Fact]
    public void ContainsSameValues_ignores_order_and_repeats_and_treats_null_as_empty()
    {
        // Repeats and order do not matter: {1, 1, 2} and {2, 1} hold the same values.
        Assert.True(new[] { 1, 1, 2 }.ContainsSameValues(new[] { 2, 1 }));
        Assert.False(new[] { 1 }.ContainsSameValues(new[] { 1, 3 }));
        // A null array equals an empty one under this method.
        Assert.True(((int[])null).IsExactlyEqualToTreatingNullAsEmpty(new int[0]));
    }

    [Fact]
    public void SurroundWithQuotes_doubles_embedded_quotes()
    {
        // Each quote inside the value is doubled, then the whole value is wrapped in quotes.
        Assert.Equal(new[] { "\"a\"\"b\"" }, new[] { "a\"b" }.SurroundWithQuotes());
    }
}
