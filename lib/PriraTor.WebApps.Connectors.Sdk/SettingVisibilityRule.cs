namespace PriraTor.WebApps.Connectors.Sdk
{
    /// <summary>
    /// A rule for when a setting is shown. The connector settings (038) hold one per setting and
    /// read none of its members, so it has none here.
    /// </summary>
    public class SettingVisibilityRule
    {
    }
}
