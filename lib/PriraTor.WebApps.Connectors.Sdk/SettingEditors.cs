namespace PriraTor.WebApps.Connectors.Sdk
{
    /// <summary>
    /// The editor a setting is shown with; values as the integration service's (005).
    /// </summary>
    public enum SettingEditors
    {
        Text = 0,
        Password = 1,
        Choice = 2,
        Boolean = 3,
        // The names the connector settings (038) use for the editors above.
        TextBox = Text,
        ComboBox = Choice,
        CheckBox = Boolean,
        Toggle = Boolean,
        Lookup = Choice,
    }
}
