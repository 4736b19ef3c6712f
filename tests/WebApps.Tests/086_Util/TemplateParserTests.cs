/*
 * Renders a three-line template into an output stream and checks that every line, the last one
 * included, ends with Environment.NewLine. The expected text therefore depends on the platform
 * running the test.
 */
using System.Text;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Templates;

namespace WebApps.Tests.Util;

public class TemplateParserTests
{
    [Fact]
    public async Task Each_line_of_a_template_is_rendered_on_a_line_of_its_own()
    {
        var context = new FilterContextBuilderFactory().Default().AddMember("name", "Ada").Build();
        using var template = new MemoryStream(Encoding.UTF8.GetBytes("Dear {{name}},\nYour items:\nDone"));
        using var output = new MemoryStream();

        await TemplateParser.Render(template, context, output);

        output.Position = 0;
        var nl = Environment.NewLine;
        Assert.Equal($"Dear Ada,{nl}Your items:{nl}Done{nl}", new StreamReader(output).ReadToEnd());
    }
}
