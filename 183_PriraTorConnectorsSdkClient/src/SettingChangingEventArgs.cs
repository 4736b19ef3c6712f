/*
 * Event data for a setting change: the context, both setting collections, the setting and its
 * previous value, all read-only. NewValue and Cancel are settable, so a handler can replace the
 * incoming value or set Cancel to refuse the change.
 */
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Client
{
    public class SettingChangingEventArgs
    {
        public SettingChangingEventArgs(IContext context, ISettings connection_settings, ISetting current_setting,
                                        ISettings action_settings, string previous_value, string new_value, bool cancel_change)
        {
            Context = context;
            CurrentSetting = current_setting;
            ConnectionSettings = connection_settings;
            ActionSettings = action_settings;
            PreviousValue = previous_value;
            NewValue = new_value;
            Cancel = cancel_change;
        }

        public IContext Context { get; }
        public ISettings ConnectionSettings { get; }
        public ISetting CurrentSetting { get; }
        public ISettings ActionSettings { get; }
        public string PreviousValue { get; }
        public string NewValue { get; set; }
        public bool Cancel { get; set; }
    }
}
