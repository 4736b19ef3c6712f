/*
 * Tests FilterHelper's {{ }} placeholder processing. helper builds the context from an object
 * member fields (with Name and Code), a collection lines with two entries, and any members a test
 * adds through the callback. Process returns the text with each placeholder replaced by its value,
 * after any methods piped with | are applied in turn. The wrap argument decides whether a failing
 * placeholder is kept or thrown.
 */
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;

namespace WebApps.Tests.Util;

public class FilterHelperTests
{
    private static FilterHelper helper(Action<FilterContextBuilder> add = null)
    {
        var builder = new FilterContextBuilderFactory().Default();
        builder.AddMember(new FilterObjectData("fields", new IFilterData[]
        {
            new FilterPrimitive<string>("Name", "ada lovelace"),
            new FilterPrimitive<string>("Code", "AB-12")
        }));
        builder.AddMember(new FilterCollectionData("lines", new IFilterData[]
        {
            new FilterPrimitive<string>("line", "first"),
            new FilterPrimitive<string>("line", "second")
        }));
        add?.Invoke(builder);
        return new FilterHelper(builder.Build());
    }

    [Fact]
    public async Task Placeholders_read_members_and_pipe_them_through_methods()
    {
        // Object members are reached with ["..."] or a dot, and collection entries by zero-based
        // index, so lines[1] is the second entry.
        string result = await helper().Process("Dear {{ fields[\"Name\"]|toUpper }}, ref {{fields.Code|replace(\"-\", \"\")}} / {{ lines[1] }}");

        Assert.Equal("Dear ADA LOVELACE, ref AB12 / second", result);
    }

    [Fact]
    public async Task Text_without_placeholders_is_returned_as_written()
    {
        // Single braces are plain text and are not treated as a placeholder.
        Assert.Equal("plain {text}", (string)await helper().Process("plain {text}"));
    }

    [Fact]
    public async Task A_failing_placeholder_is_kept_when_wrapping_and_thrown_when_not()
    {
        var filter = helper();

        // An unknown member reads as nothing; an unknown method or bad syntax is a failure.
        Assert.Equal("x  y", (string)await filter.Process("x {{ missing }} y"));
        // With wrap at its default, the failing placeholder stays in the output as written. With
        // wrap false, the same text throws FilterHelperException, and so does an unclosed bracket.
        Assert.Equal("x {{ fields|nope }} y", (string)await filter.Process("x {{ fields|nope }} y"));
        await Assert.ThrowsAsync<FilterHelperException>(() => filter.Process("{{ fields|nope }}", wrap: false));
        await Assert.ThrowsAsync<FilterHelperException>(() => filter.Process("{{ fields[\"Name\" }}", wrap: false));
    }

    [Fact]
    public async Task Financial_year_and_month_follow_the_start_month()
    {
        var filter = helper(b => b.AddMember("when", new DateOnly(2024, 8, 1)));

        // Without an argument, the month for August is expected to be 2 and the year one past the
        // calendar year, as for a start month of July. With start month 1, both equal the calendar
        // year and month (8).
        Assert.Equal("2025/2", (string)await filter.Process("{{when|asFinancialYear}}/{{when|asFinancialMonth}}"));
        Assert.Equal("2024/8", (string)await filter.Process("{{when|asFinancialYear(1)}}/{{when|asFinancialMonth(1)}}"));
    }

    [Fact]
    public async Task SanitiseText_removes_the_named_kind_of_character()
    {
        var filter = helper(b => b.AddMember("v", "a,b.c d!"));

        // Each call removes only the kind it names: "commas" leaves the space and "spaces" leaves
        // the comma, while full stops and the exclamation mark stay in both.
        Assert.Equal("ab.c d!", (string)await filter.Process("{{v|sanitiseText(\"commas\")}}"));
        Assert.Equal("a,b.cd!", (string)await filter.Process("{{v|sanitiseText(\"spaces\")}}"));
    }
}
