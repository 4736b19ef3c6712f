/*
 * The contract for resolving one placeholder's text; the replacer treats a null result as
 * unhandled.
 */
namespace PriraTor.Placeholders;

public interface IPlaceholderHandler
{
    ReplaceResult? GetValue(string placeholder_text, string uppercase_placeholder_text);
}
