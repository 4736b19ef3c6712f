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
    }
}
