namespace PriraTor.Connectors.Sdk.UI
{
    // Enumeration of values to be used for the second parameter of the CustomMessageBox
    public enum CustomMessageBoxIcons
    {
        /// <summary>
        /// The other values are distinct powers-of-16 steps, 0x10 to 0x40, so each maps to one
        /// icon.
        /// </summary>
        DefaultIcon = -1,

        // X icon on a red circle
        CriticalIcon = 0x00000010,

        // Question mark icon on a circle
        QuestionIcon = 0x00000020,

        // Exclamation mark on a yellow triangle
        ExclamationIcon = 0x00000030,

        // Information icon on a blue circle
        InformationIcon = 0x00000040,
    }
}
