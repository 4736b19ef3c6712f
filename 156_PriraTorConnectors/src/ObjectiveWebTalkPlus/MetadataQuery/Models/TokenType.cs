/*
 * Token kinds for metadata query text, including group markers and quoted text.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery.Models;

public enum TokenType
{
    None,
    StartGroup,
    EndGroup,
    Text,
    QuotedText,
    Undefined
}
