/*
 * Tests the command-line parser and the byte formatter. Each parser test builds a fresh
 * ArgumentParser and registers switches or complex arguments, keeping the objects they return. It
 * then calls Parse and reads values and Provided flags back from those objects. Parse problems
 * collect in the result's Exceptions list unless the parser was built to throw. The byte formatter
 * tests pass sizes through FormatValue, with and without an explicit ByteFormats.
 */
using PriraTor.Environment;
using PriraTor.Environment.CommandLine;

namespace Foundation.Tests.Environment;

public class ArgumentParserTests
{
    [Fact]
    public void Parse_gives_switches_their_values_and_expands_combined_short_switches()
    {
        var parser = new ArgumentParser();
        var output = parser.AddParameterSwitch("--output", "path");
        var verbose = parser.AddSwitch("-v");
        var quiet = parser.AddSwitch("-q");

        // "-vq" is a combined short switch, which the parser expands into -v and -q, so both
        // switches report Provided without separate tokens.
        var result = parser.Parse(new[] { "--output", "out.txt", "-vq" });

        Assert.Empty(result.Exceptions);
        Assert.Equal(new[] { "out.txt" }, output.Values);
        Assert.True(verbose.Provided);
        Assert.True(quiet.Provided);
    }

    [Fact]
    public void Parse_of_a_command_line_string_keeps_quoted_values_whole()
    {
        var parser = new ArgumentParser();
        var name = parser.AddParameterSwitch("--name", "name");

        // The string overload splits the line itself, and the quotes group the two words, so the
        // single value keeps its space and loses the quotes.
        parser.Parse("--name \"John Smith\"");

        Assert.Equal(new[] { "John Smith" }, name.Values);
    }

    [Fact]
    public void A_switchless_argument_takes_a_bare_word()
    {
        var parser = new ArgumentParser();
        // CanBeSwitchless lets a bare word fill this argument's mandatory parameter when no switch
        // names it, so "report.csv" becomes its value rather than an orphan.
        var file = parser.AddComplex("file", null).WithMandatoryParameter("file").CanBeSwitchless();

        var result = parser.Parse(new[] { "report.csv" });

        Assert.Empty(result.Exceptions);
        Assert.Equal(new[] { "report.csv" }, file.Values);
    }

    [Fact]
    public void Parse_reports_unknown_duplicate_orphaned_and_short_arguments()
    {
        var parser = new ArgumentParser();
        parser.AddSwitch("--force");
        parser.AddComplex("copy", null).WithMandatoryParameter("from").WithMandatoryParameter("to");

        // One input trips four checks: "--nope" is not registered, the second "--force" repeats,
        // "stray" belongs to no argument, and "copy" gets only "a" of its two mandatory
        // parameters, which is why the message says missing 1.
        var messages = parser.Parse(new[] { "--nope", "--force", "--force", "stray", "copy", "a" })
            .Exceptions.Select(e => e.Message).ToList();

        Assert.Contains(messages, m => m.StartsWith("Unknown Argument '--nope'"));
        Assert.Contains(messages, m => m.StartsWith("Duplicate argument '--force'"));
        Assert.Contains(messages, m => m.StartsWith("Orphaned Parameter 'stray'"));
        Assert.Contains(messages, m => m.Contains("is missing 1 parameter(s)"));
    }

    [Fact]
    public void Throwing_parser_stops_at_the_first_problem()
    {
        // With throw_parse_exceptions set, the first problem comes out of Parse as an
        // ArgumentParserException instead of becoming an entry in Exceptions.
        var parser = new ArgumentParser("", throw_parse_exceptions: true);
        parser.AddSwitch("--force");

        Assert.Throws<ArgumentParserException>(() => parser.Parse(new[] { "--bad" }));
    }

    [Fact]
    public void Two_multi_valued_switchless_arguments_are_a_definition_error()
    {
        var parser = new ArgumentParser();
        parser.AddComplex("a", null, max_parameters: -1, min_parameters: 1).CanBeSwitchless();
        parser.AddComplex("b", null, max_parameters: -1, min_parameters: 1).CanBeSwitchless();

        // Two unbounded switchless arguments (max -1) have no way to divide bare words between
        // them, and this definition error throws from Parse even though the parser was not built
        // to throw.
        Assert.Throws<ArgumentParserException>(() => parser.Parse(new[] { "x" }));
    }

    [Fact]
    public void HelpText_lists_switches_under_their_category()
    {
        var parser = new ArgumentParser("General Options");
        parser.AddParameterSwitch("--output", "path", "Where to write");

        // The 80 is passed as the text width, and the category given to the constructor must
        // appear in the output with the switch and its description.
        var help = parser.HelpText(80);

        Assert.Contains("General Options", help);
        Assert.Contains("--output", help);
        Assert.Contains("Where to write", help);
    }
}

public class ByteFormatterTests
{
    [Theory]
    [InlineData(1024L, "1,024 bytes")]
    [InlineData(1536L, "1 KB")]
    public void FormatValue_picks_the_unit_only_above_it(long bytes, string expected)
    {
        // 1024 stays in bytes while 1536 becomes KB, so a unit is used only above its size, not at
        // it; 1536 / 1024 = 1.5 is shown in the default format as "1 KB".
        Assert.Equal(expected, ByteFormatter.FormatValue(bytes));
    }

    [Theory]
    [InlineData(1_500_000L, ByteFormats.Decimal, "1.5 MB")]
    [InlineData(1_500_000L, ByteFormats.Binary, "1.4 MiB")]
    [InlineData(999L, ByteFormats.Decimal, "999 bytes")]
    [InlineData(2048L, ByteFormats.Binary, "2 KiB")]
    public void Decimal_and_binary_formats_scale_by_1000_or_1024(long bytes, ByteFormats format, string expected)
    {
        // Decimal divides by 1000, so 1,500,000 / 1000² = 1.5 MB. Binary divides by 1024, so
        // 1,500,000 / 1,048,576 ≈ 1.43, shown as 1.4 MiB. 999 stays below 1000 and remains bytes,
        // and 2048 / 1024 = 2 KiB.
        Assert.Equal(expected, ByteFormatter.FormatValue(bytes, format));
    }
}
