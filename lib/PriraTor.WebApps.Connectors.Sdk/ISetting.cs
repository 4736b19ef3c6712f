namespace PriraTor.WebApps.Connectors.Sdk
{
    /// <summary>
    /// One setting a connector or action defines, with the value the host gives it.
    /// </summary>
    public interface ISetting
    {
        string Id { get; }
        string DisplayName { get; set; }
        string Tooltip { get; set; }
        string Value { get; set; }
        string DefaultValue { get; set; }
        bool Checked { get; set; }
        IEnumerable<string> LookupValues { get; set; }

        SettingEditors SettingEditor { get; }

        TextBoxValidations TextBoxValidation { get; }

        /// <summary>
        /// The values a checkbox setting takes when ticked and when not.
        /// </summary>
        string CheckedValue { get; }

        string UncheckedValue { get; }

        /// <summary>
        /// When the setting is shown, or null when it always is.
        /// </summary>
        SettingVisibilityRule VisibilityRule { get; }
    }
}
