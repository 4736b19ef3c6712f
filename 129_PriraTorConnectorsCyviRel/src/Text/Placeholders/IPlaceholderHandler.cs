/*
 * One source of placeholder values: given a placeholder's text, it returns a PlaceholderResult.
 */
namespace PriraTor.Connectors.CyviRel.Text.Placeholders
{
    internal interface IPlaceholderHandler
    {
        PlaceholderResult GetValue(string placeholder_text);
    }
}
