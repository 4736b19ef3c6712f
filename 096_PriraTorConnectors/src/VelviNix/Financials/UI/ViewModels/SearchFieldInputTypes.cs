namespace PriraTor.Connectors.VelviNix.Financials.UI.ViewModels;

/// <summary>
/// Chooses which editor template renders a search field.
/// </summary>
public enum SearchFieldInputTypes
{
    TextBox = 0,
    ComboBox = 1,
    // The name the search window's template selector uses for TextBox.
    Text = TextBox,
}
