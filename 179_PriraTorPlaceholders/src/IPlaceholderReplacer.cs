namespace PriraTor.Placeholders;

/// <summary>
/// Expands the placeholders in a text; PlaceholderReplacer does the work, NoOpPlaceholderReplacer
/// leaves texts as they are.
/// </summary>
public interface IPlaceholderReplacer
{
    string Replace(string value, Func<ReplaceResult, string>? value_mutate = null, ReplaceOptions? options = null);
}

/// <summary>
/// Hands every text back unchanged, for when no placeholder values are to be applied.
/// </summary>
public sealed class NoOpPlaceholderReplacer : IPlaceholderReplacer
{
    public string Replace(string value, Func<ReplaceResult, string>? value_mutate = null, ReplaceOptions? options = null) => value;
}
