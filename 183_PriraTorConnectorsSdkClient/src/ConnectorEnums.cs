namespace PriraTor.Connectors.Sdk.Client
{
    public enum ConnectorBrowseButtons
    {
        CustomBrowseButton = 0,
        FileBrowseButton = 1,
        FolderBrowseButton = 2,
    }

    public enum ConnectorEditModes
    {
        FreeFormEntry = 0,
        GuidedEntry = 1,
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
    }
}
