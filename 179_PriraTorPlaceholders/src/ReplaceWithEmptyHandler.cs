/*
 * Answers every placeholder with the shared empty result, whatever its text.
 */
namespace PriraTor.Placeholders;

public class ReplaceWithEmptyHandler : IPlaceholderHandler
{
    public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        return ReplaceResult.Empty;
    }
}
