/*
 * Event data for a setting browse: the context, both setting collections and the setting being
 * browsed. It also holds NewValue and Cancel, the only members a handler can change, which start
 * from the constructor's new_value and cancel_change.
 */
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Client
{
    public class SettingBrowsingEventArgs
    {
        public SettingBrowsingEventArgs(IContext context, ISettings connection_settings, ISetting current_setting, ISettings action_settings,
                                        string new_value, bool cancel_change)
        {
            Context = context;
            CurrentSetting = current_setting;
            ConnectionSettings = connection_settings;
            ActionSettings = action_settings;
            NewValue = new_value;
            Cancel = cancel_change;
        }

        public IContext Context { get; }
        public ISetting CurrentSetting { get; }
        public ISettings ConnectionSettings { get; }
        public ISettings ActionSettings { get; }
        public string NewValue { get; set; }
        public bool Cancel { get; set; }
    }
}
