/*
 * Links a settings source of type T to the app's own PropertyGrid, which the alias picks over the
 * WinForms control: load and save per category id, each returning a bool, plus a per-property
 * change hook.
 */
using PriraTor.Desktop.UI.WinForms.Controls;
using PropertyGrid = PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid;

namespace PriraTor.Desktop.Settings
{
    internal interface ISettingsHandler<T>
    {
        bool Load(PropertyGrid property_grid, string category_id, T settings_source);

        bool Save(PropertyGrid property_grid, string category_id, T settings_source);

        void PropertyChanged(PropertyGrid property_grid, string property_id, T settings_source);
    }
}
