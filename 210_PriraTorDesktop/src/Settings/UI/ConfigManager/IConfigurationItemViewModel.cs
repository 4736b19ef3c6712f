/*
 * Configuration manager tree item: name, visibility, expansion state, expand or collapse all, and
 * filter inclusion that returns a bool.
 */
namespace PriraTor.Desktop.Settings.UI.ConfigManager
{
    internal interface IConfigurationItemViewModel
    {
        string Name { get; }

        bool Visible { get; }

        bool Expanded { get; set; }

        void ExpandAll();

        void CollapseAll();
        
        void IncludeAll();

        bool IncludeMatching(ConfigurationFilter filter);
    }
}
