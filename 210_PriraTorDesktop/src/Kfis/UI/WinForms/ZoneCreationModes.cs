namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    /// <summary>
    /// How a zone drawn in the template editor becomes a field, stored as a number in the KFI's ZoneCreationMode
    /// (the editor's "Advanced", "Basic" and "Silent" choices, in that order).
    /// </summary>
    internal static class ZoneCreationModes
    {
        /// <summary>Advanced: the new field's properties form opens.</summary>
        public const int EditProperties = 0;

        /// <summary>Basic: only the new field's name is asked for.</summary>
        public const int PromptForName = 1;

        /// <summary>Silent: the field is added with default settings.</summary>
        public const int Silent = 2;
    }
}
