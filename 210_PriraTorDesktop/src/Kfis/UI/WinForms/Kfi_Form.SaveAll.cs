namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class Kfi_Form
    {
        /// <summary>
        /// Saves the grid's pending edits into the KFI being edited without committing them to the settings, as the
        /// field grid's commands do before they change fields.
        /// </summary>
        private bool SaveAll(bool ignore_warnings = false) => SaveAll(ignore_warnings, false);

        /// <summary>As the two-argument form; text that is not a number gives 0.</summary>
        private int ToInt32(string value) => ToInt32(value, 0);
    }
}
