namespace PriraTor.Desktop.JobButtons.UI.WinForms;

/// <summary>
/// Gives a control drawn in the designer's default font (Microsoft Sans Serif) the system's dialog font, for pages that
/// sit outside their form (a tabless tab control's hidden pages) and so do not take the form's font.
/// </summary>
internal sealed class FormFontFixer
{
    public static FormFontFixer Instance { get; } = new();

    private FormFontFixer()
    {
    }

    /// <summary>
    /// Replaces the designer's default font family with the dialog font's, keeping size and style; children that set
    /// their own font are fixed too, children that take their parent's font follow it.
    /// </summary>
    public void Fix(Control control)
    {
        var dialog_font = SystemFonts.MessageBoxFont;
        if (dialog_font is null)
        {
            return;
        }
        FixControl(control, dialog_font.FontFamily);
    }

    private static void FixControl(Control control, FontFamily dialog_family)
    {
        if (control.Font.FontFamily.Name == Control.DefaultFont.FontFamily.Name && control.Font.FontFamily.Name != dialog_family.Name)
        {
            control.Font = new Font(dialog_family, control.Font.Size, control.Font.Style, control.Font.Unit);
        }
        foreach (Control child in control.Controls)
        {
            FixControl(child, dialog_family);
        }
    }
}
