namespace ValsaRo.Library
{
    /// <summary>
    /// LanlaRioDatabases is the only member, so it is also this enum's zero default.
    /// </summary>
    public enum SettingsName
    {
        LanlaRioDatabases
    }
}
