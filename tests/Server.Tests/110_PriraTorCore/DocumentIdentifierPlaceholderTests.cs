using PriraTor.Core.Documents.Placeholders;
using PriraTor.Documents;

namespace Server.Tests.PriraTorCore;

/// <summary>
/// The unique document ID placeholders give no value while the document has no global ID.
/// </summary>
public class DocumentIdentifierPlaceholderTests
{
    [Fact]
    public void Hex_unique_doc_id_without_a_global_id_gives_a_null_value_like_the_plain_token()
    {
        var handler = new DocumentIdentifierPlaceholderHandler(new DocumentIdentifiers());

        Assert.Null(handler.GetValue("S14", "S14").Value);
        Assert.Null(handler.GetValue("S14(HEX00)", "S14(HEX00)").Value);
    }
}
