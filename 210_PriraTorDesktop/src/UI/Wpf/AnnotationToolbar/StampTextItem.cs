using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.AnnotationToolbar;

/// <summary>
/// Stamp text item.
/// </summary>
internal class StampTextItem : ObservableObject
{
    /// <summary>
    /// IsSelected is kept on the item itself so a list or menu can show a check mark for each
    /// entry.
    /// </summary>
    private bool _isSelected;
    private string _name = string.Empty;
    private string _text = string.Empty;

    /// <summary>
    /// Gets or sets the name of the text item.
    /// </summary>
    public string Name
    {
        get { return _name; }
        set { SetProperty(ref _name, value); }
    }

    /// <summary>
    /// Gets or sets the stamp text, which may be applied to the stamp tool
    /// when selected by the end user.
    /// </summary>
    public string Text
    {
        // The text may hold short placeholders such as %d%, which are filled when the stamp is
        // applied.
        get { return _text; }
        set { SetProperty(ref _text, value); }
    }

    /// <summary>
    /// Gets or sets whether the text item is selected.
    /// </summary>
    public bool IsSelected
    {
        get { return _isSelected; }
        set { SetValueProperty(ref _isSelected, value); }
    }
}
