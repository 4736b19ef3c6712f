/*
 * Exercises PlaceholderReplacer through a small dictionary-backed handler, along with the static
 * PlaceholderFormatter and FilePlaceholderFormatter helpers. Replacer registers each handler at
 * low priority, in the order given. The tests cover case, handler priority, calculations, nested
 * values, extraction, conditional line breaks and form fields, plus the size, date and path
 * formats.
 */
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Placeholders;

namespace Routing.Tests.Placeholders;

public class PlaceholderReplacerTests
{
    private sealed class DictionaryHandler(Dictionary<string, string> values, bool contains_placeholders = false) : IPlaceholderHandler
    {
        /// <summary>
        /// Keys are matched against the upper-case form, so "&lt;&lt;name&gt;&gt;" finds "NAME".
        /// Null tells the replacer that this handler doesn't know the placeholder.
        /// </summary>
        public ReplaceResult? GetValue(string placeholder_text, string uppercase_placeholder_text)
            => values.TryGetValue(uppercase_placeholder_text, out var value) ? new ReplaceResult { Value = value, ValueContainsPlaceholders = contains_placeholders } : null;
    }

    private static PlaceholderReplacer Replacer(params IPlaceholderHandler[] handlers)
    {
        var replacer = new PlaceholderReplacer(NullLogger.Instance);
        foreach (var handler in handlers) replacer.RegisterLowPriorityHandler(handler);
        return replacer;
    }

    [Fact]
    public void Replaces_known_placeholders_case_insensitively_and_leaves_unknown_ones()
    {
        var replacer = Replacer(new DictionaryHandler(new() { ["NAME"] = "Invoice" }));

        Assert.Equal("Invoice / <<UNKNOWN>>", replacer.Replace("<<name>> / <<UNKNOWN>>"));
    }

    [Fact]
    public void The_handler_registered_last_with_RegisterHandler_wins()
    {
        // RegisterHandler returns the replacer, and its handler outranks one registered with
        // RegisterLowPriorityHandler.
        var replacer = Replacer(new DictionaryHandler(new() { ["X"] = "low" }))
            .RegisterHandler(new DictionaryHandler(new() { ["X"] = "high" }));

        Assert.Equal("high", replacer.Replace("<<X>>"));
    }

    [Fact]
    public void Calculated_placeholders_add_up_and_treat_missing_values_as_zero()
    {
        var replacer = Replacer(new DictionaryHandler(new() { ["NET"] = "100", ["TAX"] = "10", ["BLANK"] = "" }));

        // 100 + 10 gives 110. The empty BLANK counts as 0, which gives 100 with no error under
        // default options.
        Assert.Equal("110", replacer.Replace("<<=net+tax>>"));
        Assert.Equal("100", replacer.Replace("<<=net+blank>>"));
    }

    [Fact]
    public void A_calculation_with_a_missing_value_throws_only_when_asked_to()
    {
        var replacer = Replacer(new DictionaryHandler(new() { ["NET"] = "100", ["BLANK"] = "" }));
        // With both options set, the empty value that counted as zero above makes Replace throw
        // instead.
        var options = new ReplaceOptions { FailCalculationsMissingValues = true, ThrowWhenCalculationFails = true };

        Assert.Throws<PlaceholderCalculationException>(() => replacer.Replace("<<=net+blank>>", null, options));
    }

    [Fact]
    public void Values_that_hold_placeholders_are_replaced_again()
    {
        // OUTER's value is flagged as holding placeholders, so the replacer runs again on
        // "[<<INNER>>]" and the second handler supplies x.
        var replacer = Replacer(new DictionaryHandler(new() { ["OUTER"] = "[<<INNER>>]" }, contains_placeholders: true),
            new DictionaryHandler(new() { ["INNER"] = "x" }));

        Assert.Equal("[x]", replacer.Replace("<<OUTER>>"));
    }

    [Fact]
    public void Extracting_placeholders_drops_duplicates()
    {
        // Duplicates are found regardless of case and the first spelling is kept, so "<<a>>" is
        // dropped after "<<A>>".
        Assert.Equal(new[] { "<<A>>", "<<B>>" }, PlaceholderReplacer.ExtractPlaceholders("<<A>> <<a>> <<B>>"));
    }

    [Fact]
    public void Conditional_line_breaks_at_the_end_are_dropped()
    {
        var line_endings = new LineEndingPlaceholderHandler();
        var replacer = Replacer(line_endings, new DictionaryHandler(new() { ["A"] = "a" }));

        // Replace alone doesn't finish the breaks. The handler's own ReplaceLineEndingPlaceholders
        // step turns them into Environment.NewLine and drops the one at the end, so "a, break, a,
        // break" becomes "a", newline, "a".
        var value = line_endings.ReplaceLineEndingPlaceholders(replacer.Replace("<<A>><<CBR>><<A>><<CBR>>"));

        Assert.Equal("a" + Environment.NewLine + "a", value);
    }

    [Fact]
    public void Form_fields_read_from_a_demarcation_sheet_fill_placeholders_ahead_of_the_job_values()
    {
        // The form field "Client" answers <<CLIENT>> despite the case difference and wins over the
        // handler's value. DEPT has no form field, so it falls back to the handler.
        var replacer = Replacer(new DictionaryHandler(new() { ["CLIENT"] = "job default", ["DEPT"] = "Sales" }))
            .SetFormFieldsDictionary(new Dictionary<string, string> { ["Client"] = "ACME" });

        Assert.Equal("ACME/Sales", replacer.Replace("<<CLIENT>>/<<DEPT>>"));
    }
}

public class PlaceholderFormatterTests
{
    [Theory]
    [InlineData("DOCUMENTSIZE(KB)", "2 KB")]
    [InlineData("DOCUMENTSIZE(bytes)", "2,048 bytes")]
    [InlineData("DOCUMENTSIZE(auto)", "2 KB")]
    [InlineData("DOCUMENTSIZE(furlongs)", "2048")]
    public void Byte_placeholders_use_the_unit_in_their_format(string placeholder, string expected)
    {
        // 2048 bytes is 2 KB. auto picks KB for this size, bytes groups the digits, and an unknown
        // unit gives the plain number.
        var result = PlaceholderFormatter.ReplaceFormattedBytePlaceholder(2048, placeholder, "DOCUMENTSIZE(", ")");

        Assert.Equal(expected, result.Value);
    }

    [Fact]
    public void A_placeholder_without_its_suffix_is_a_syntax_error()
    {
        Assert.Throws<PlaceholderSyntaxException>(() => PlaceholderFormatter.ExtractFormat("DATE(dd-mm-yyyy", "DATE(", ")"));
    }

    [Fact]
    public void Date_placeholders_translate_the_user_format()
    {
        // DD and YYYY are not .NET specifiers, so the expected text shows that the formatter
        // translates them. 9 March 2024 gives 09-03-2024, with MM read as the month.
        var result = PlaceholderFormatter.ReplaceFormattedDatePlaceholder(new DateTime(2024, 3, 9), "DATE(DD-MM-YYYY)", "DATE(", ")");

        Assert.Equal("09-03-2024", result.Value);
    }

    [Theory]
    [InlineData("BASE", "report")]
    [InlineData("-EXT", "report")]
    [InlineData("EXT", ".pdf")]
    public void File_placeholders_take_parts_of_the_path(string format, string expected_end)
    {
        // Only the end is checked: BASE and -EXT both give the name without its extension, and EXT
        // gives ".pdf".
        Assert.EndsWith(expected_end, FilePlaceholderFormatter.Format(Path.Combine("out", "report.pdf"), format));
    }
}
