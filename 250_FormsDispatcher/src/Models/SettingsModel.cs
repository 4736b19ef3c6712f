namespace Forms_Dispatcher.Models
{
    /// <summary>
    /// The dispatcher's connection settings, kept in settings.xml by the SettingsManager.
    /// </summary>
    public class SettingsModel
    {
        public string? Version { get; set; }

        public string? ServerUrl { get; set; }

        public string? ServerApiKey { get; set; }

        public bool IgnoreSsl { get; set; }
    }
}
