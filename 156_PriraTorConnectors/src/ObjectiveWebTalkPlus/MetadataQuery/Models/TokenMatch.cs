/*
 * One token from the query tokeniser: Text holds the unescaped content, RawText the characters as
 * written, and CharPosition the index of the token's first character.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery.Models;

public class TokenMatch
{
    public TokenType Type { get; set; }
    public int CharPosition { get; set; }
    public string Text { get; set; }
    public string RawText { get; set; }

    public bool IsQuotedOrUnquotedString => this.Type is TokenType.QuotedText or TokenType.Text;
}
