namespace PriraTor.Core.Common
{
    public enum PropertyEditors
    {
        /// <summary>
        /// Zero is undefined, so an unset editor reads as UndefinedPropertyEditor.
        /// </summary>
        UndefinedPropertyEditor = 0,
        TextBoxPropertyEditor = 1,
        PasswordPropertyEditor = 2,
        ComboBoxPropertyEditor = 3,
        TextWithBrowseButtonPropertyEditor = 4,
        CheckBoxPropertyEditor = 5,
        ButtonPropertyEditor = 6,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Browsable = TextWithBrowseButtonPropertyEditor,
        Button = ButtonPropertyEditor,
        CheckBox = CheckBoxPropertyEditor,
        Combo = ComboBoxPropertyEditor,
        ComboBox = ComboBoxPropertyEditor,
        Label = 7,
        Lookup = 8,
        None = UndefinedPropertyEditor,
        Password = PasswordPropertyEditor,
        Text = TextBoxPropertyEditor,
        TextBox = TextBoxPropertyEditor,
        TextBoxWithBrowseButton = TextWithBrowseButtonPropertyEditor,
    }
}
