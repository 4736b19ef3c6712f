/*
 * Parses each query with the search parser and turns the result into an expression over Matter
 * through the object condition factory. That expression then filters three fixed matters, and the
 * names that match are returned.
 */
using PriraTor.WebApps.Connectors.Search.Evaluation;
using PriraTor.WebApps.Connectors.Search.Parsing;

namespace WebApps.Integrations.Tests.ConnectorsSearch;

/// <summary>
/// The connector search language (262): a query is parsed into and/or groupings of conditions and evaluated
/// against objects, each condition comparing one property by the type of its value.
/// </summary>
public class SearchExpressionTests
{
    public record Matter(string Name, int Number, DateTime Opened, Client Client);

    public record Client(string Surname, bool Active);

    private static readonly Matter[] Matters =
    [
        new("Smith v Jones", 120, new DateTime(2023, 3, 1), new Client("Smith", true)),
        new("Estate of Brown", 45, new DateTime(2021, 7, 9), new Client("Brown", false)),
        new("Smith lease", 300, new DateTime(2024, 1, 15), new Client("Smith", false)),
    ];

    private static string[] search(string query)
    {
        var element = new SearchParser().Parse(query);
        var expression = new SearchElementToExpressionConverter<Matter>(new ObjectConditionFactory<Matter>()).Convert(element);
        return Matters.Where(expression.Evaluate).Select(m => m.Name).ToArray();
    }

    [Fact]
    public void A_query_mixing_and_or_and_brackets_is_parsed_and_evaluated()
    {
        var query = "{Client.Surname} eq {smith} and ({Number} > {200} or {Client.Active} == {true})";

        // ToString shows the parsed form: symbolic operators become eq and gt, and the whole query
        // gains outer brackets. The matter numbered 120 passes through Client.Active and the one
        // numbered 300 through Number. The one numbered 45 fails the surname, which is compared
        // without regard to case.
        Assert.Equal("(Client.Surname eq smith and (Number gt 200 or Client.Active eq true))", new SearchParser().Parse(query).ToString());
        Assert.Equal(new[] { "Smith v Jones", "Smith lease" }, search(query));
    }

    [Fact]
    public void A_bracketed_group_that_changes_from_and_to_or_is_parsed()
    {
        // Only the 300 matter matching means this groups as Number > 100 and (Active false or Name
        // contains Brown). Grouping as (A and B) or C would also admit the 45 matter.
        Assert.Equal(new[] { "Smith lease" }, search("({Number} > {100} and {Client.Active} == {false} or {Name} contains {Brown})"));
    }

    [Fact]
    public void Operators_compare_by_the_property_type()
    {
        Assert.Equal(new[] { "Estate of Brown" }, search("{Opened} lt {2022-01-01}"));
        Assert.Equal(new[] { "Smith v Jones", "Smith lease" }, search("{Name} startswith {SMITH}"));
        // Here && reads as and. The matters numbered 120 and 45 pass <= 120 and both names hold an
        // o, while 300 fails the number test.
        Assert.Equal(new[] { "Smith v Jones", "Estate of Brown" }, search("{Number} <= {120} && {Name} contains {o}"));
        // A value that does not parse as the property's type matches nothing.
        Assert.Empty(search("{Number} eq {many}"));
    }

    /// <summary>
    /// A trailing operator, an unclosed bracket and an unknown operator each throw while parsing.
    /// </summary>
    [Theory]
    [InlineData("{Name} eq {x} and")]
    [InlineData("({Name} eq {x}")]
    [InlineData("{Name} like {x}")]
    public void Malformed_queries_are_refused(string query)
    {
        Assert.Throws<SearchSyntaxException>(() => new SearchParser().Parse(query));
    }
}
