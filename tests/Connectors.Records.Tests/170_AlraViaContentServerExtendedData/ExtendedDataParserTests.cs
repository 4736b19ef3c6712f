using AlraVia.ContentServer.ExtendedData;

namespace Connectors.Records.Tests.ContentServerExtendedData;

/// <summary>The Extended Data reader that the Content Server REST connector (241) reads category definitions with.</summary>
public class ExtendedDataParserTests
{
    [Fact]
    public void A_string_ending_in_an_escaped_backslash_ends_at_its_closing_quote()
    {
        var assoc = new ExtendedDataParser().ReadAssoc(new StringReader(@"A<1,?,'Path'='C:\\','Name'='Invoices'>"));

        Assert.Equal((@"C:\", "Invoices"), (assoc.GetString("Path"), assoc.GetString("Name")));
    }
}
