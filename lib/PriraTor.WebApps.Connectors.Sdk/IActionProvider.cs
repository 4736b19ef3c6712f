namespace PriraTor.WebApps.Connectors.Sdk
{
    /// <summary>
    /// Base of every action interface; RegisterType requires each registered action to implement
    /// it.
    /// </summary>
    public interface IActionProvider
    {
        bool SettingDefinitions(IContext context, ISettings setting_definitions);
    }
}
