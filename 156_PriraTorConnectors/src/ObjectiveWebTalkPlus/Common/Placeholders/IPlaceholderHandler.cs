namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Common.Placeholders;

/// <summary>
/// Manages the placeholders used in default values
/// </summary>
internal interface IPlaceholderHandler
{
    /// <summary>
    /// Gets the value associated with the specified placeholder text
    /// </summary>
    /// <param name="placeholder_text">The placeholder text to query</param>
    PlaceholderValue GetValue (string placeholder_text);
}
