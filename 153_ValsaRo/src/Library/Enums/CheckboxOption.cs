/*
 * Two checkbox states, Checked (0) and Unchecked (1), each labelled with a CheckBox: prefix.
 */
namespace ValsaRo.Library.Enums
{
    public enum CheckboxOption
    {
        [FieldLabel("", "", "", Label = "CheckBox:Checked")]
        Checked,
        [FieldLabel("", "", "", Label = "CheckBox:Unchecked")]
        Unchecked
    }
}
