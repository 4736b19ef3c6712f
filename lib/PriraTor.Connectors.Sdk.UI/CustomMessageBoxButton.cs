namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
/// One button of the application's custom message box (written for the build: IFormTools.ShowCustomMessageBox takes
/// a list of them and answers the index of the one clicked; no part's copy of this library holds it).
/// </summary>
public class CustomMessageBoxButton(string text, string tooltip = "", bool enabled = true)
{
    public string Text { get; } = text;

    public string Tooltip { get; } = tooltip;

    public bool Enabled { get; } = enabled;

    /// <summary>
    /// The form the Ixlevan Authority connector (131) builds its buttons in: the third flag named reset_buttons, a
    /// state of its own that the button carries (the buttons are enabled).
    /// </summary>
    public CustomMessageBoxButton(string text, string tooltip, bool reset_buttons, bool enabled = true) : this(text, tooltip, enabled)
    {
        ResetButtons = reset_buttons;
    }

    public bool ResetButtons { get; }

    /// <summary>
    /// The form the QuabeVex Content Manager connector (221) builds its buttons in: a button marked as the default
    /// one (a state of its own; the buttons are enabled).
    /// </summary>
    public CustomMessageBoxButton(string text, string tooltip, bool? isDefaultButton) : this(text, tooltip, true)
    {
        IsDefaultButton = isDefaultButton == true;
    }

    public bool IsDefaultButton { get; }
}
