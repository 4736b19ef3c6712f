namespace PriraTor.Connectors.Sdk.Client
{
    public enum ConnectorBrowseButtons
    {
        CustomBrowseButton = 0,
        FileBrowseButton = 1,
        FolderBrowseButton = 2,
        // The name connectors give settings that show no browse button; only browse editors read the value.
        None = CustomBrowseButton,
        // Names Core (110) uses; new members.
        BrowseFile = 3,
        BrowseFolder = 4,
        Custom = 5,
        File = 6,
        Folder = 7,
    }

    public enum ConnectorEditModes
    {
        FreeFormEntry = 0,
        GuidedEntry = 1,
        // Names Core (110) uses; new members.
        None = 2,
        Operator = 3,
        Password = 4,
        ReadOnly = 5,
    }

    /// <summary>
    /// Zero is UndefinedSettingEditor, so a setting left at its default has no editor chosen.
    /// </summary>
    public enum ConnectorSettingEditors
    {
        UndefinedSettingEditor = 0,
        TextBoxSettingEditor = 1,
        PasswordSettingEditor = 2,
        ComboBoxSettingEditor = 3,
        TextWithBrowseButtonSettingEditor = 4,
        CheckBoxSettingEditor = 5,
        // Names Core (110) uses; new members.
        Browse = 6,
        CheckBox = 7,
        CheckBoxEditor = 8,
        ComboBox = 9,
        ComboBoxEditor = 10,
        DropdownList = 11,
        MultiLineString = 12,
        Password = 13,
        PasswordEditor = 14,
        String = 15,
        Text = 16,
        TextBox = 17,
        TextBoxEditor = 18,
        TextWithBrowseButtonEditor = 19,
    }

    /// <summary>
    /// Zero means no validation, which is what an unset field gets.
    /// </summary>
    public enum ConnectorTextBoxValidations
    {
        NoValidation = 0,
        IntegerValidation = 1,
        PositiveIntegerValidation = 2,
        DecimalValidation = 3,
        PositiveDecimalValidation = 4,
        // The name connectors and the host use for NoValidation.
        None = NoValidation,
        // Names Core (110) uses; new members.
        AnyText = 5,
        Decimal = 6,
        DecimalPositive = 7,
        Integer = 8,
        IntegerPositive = 9,
        Numbers = 10,
        Numeric = 11,
    }
}
