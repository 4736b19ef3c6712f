namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// The setting calls in the parameter names the FentaRen Altus ECM connector (145) gives them
    /// (proeprtyId, as both its import actions spell it, propertyId/displayName/initialValue, id/caption/mode); each hands on to the ISettings member of the same name.
    /// </summary>
    public static class FentaRenAltusEcmSettingsExtensions
    {
        public static bool AddBrowseSetting(this ISettings settings, string proeprtyId, string displayName, string description,
                                            ConnectorBrowseButtons buttons)
            => settings.AddBrowseSetting(proeprtyId, displayName, description, buttons);

        public static bool AddTextSetting(this ISettings settings, string propertyId, string displayName, string description,
                                          ConnectorTextBoxValidations textBoxValidation, string initialValue)
            => settings.AddTextSetting(propertyId, displayName, description, textBoxValidation, initialValue);

        /// <summary>A browse setting holds no shown text or file filter of its own: default_text and file_filter are not kept.</summary>
        public static bool AddBrowseSetting(this ISettings settings, string id, string caption, string description,
                                            ConnectorBrowseButtons buttons, ConnectorEditModes mode, string default_value,
                                            string? default_text, string? file_filter)
            => settings.AddBrowseSetting(id, caption, description, buttons, mode, default_value);
    }

    // AddTextSetting in the names 145's routing import gives it (id/caption/validation/default_value) is in
    // NamedTextSettingsExtensions (SettingsExtensions.cs), beside the form that the same named call also fits.
}
