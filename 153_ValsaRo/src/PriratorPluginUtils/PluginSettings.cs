/*
 * Wraps the host's settings interface so plugin code reads and writes typed values by a store
 * choice plus a name, which are joined into a backslash path such as
 * System\Global\IsValidationMode. Every getter and setter first checks that the host interface was
 * supplied and throws SettingsNotInitialisedException otherwise. On top of that, it saves and
 * restores a form's position, size and window state as one comma-separated string keyed by the
 * form name. It also runs text through a chain of placeholder steps that ask the host settings for
 * the replaced text. Failures in the form and placeholder methods are logged through the plugin
 * logger rather than thrown.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Interfaces;

namespace ValsaRo.PriratorPluginUtils
{
    /// <summary>
    /// Each value selects a path prefix in GetSettingPath; the plugin and system stores share the
    /// same scope names under different roots.
    /// </summary>
    public enum SettingStores
    {
        PluginGlobal,
        PluginJob,
        PluginKfi,
        PluginKfiField,
        PluginUpload,
        SystemGlobal,
        SystemJob,
        SystemKfi,
        SystemKfiField,
        SystemUpload,
        Tools
    }

    /// <summary>
    /// Thrown by every accessor here when the instance was built without a host settings object.
    /// </summary>
    public class SettingsNotInitialisedException : Exception
    {
        public SettingsNotInitialisedException()
            : base("Plugin settings not initialised")
        {
        }
    }

    public class PluginSettings
    {
        /// <summary>
        /// Can be null if the constructor received null; nothing checks it at construction, so the
        /// exception surfaces on the first setting access.
        /// </summary>
        private readonly ISystemSettings _systemSettings;
        private readonly PluginLogger _pluginLogger;

        public PluginSettings(ISystemSettings system_settings, PluginLogger plugin_logger)
        {
            _systemSettings = system_settings;
            _pluginLogger = plugin_logger;
        }

        /// <summary>
        /// Read-only, backed by System\Global\IsValidationMode with false passed as the default.
        /// </summary>
        public bool IsValidationMode
        {
            get { return GetBooleanSetting(SettingStores.SystemGlobal, "IsValidationMode", false); }
        }

        /// <summary>
        /// Backed by System\Global\ValidationErrorMessage, with an empty string passed as the read
        /// default.
        /// </summary>
        public string ValidationErrorMessage
        {
            get { return GetStringSetting(SettingStores.SystemGlobal, "ValidationErrorMessage", ""); }
            set { SetStringSetting(SettingStores.SystemGlobal, "ValidationErrorMessage", value); }
        }

        /// <summary>
        /// Maps the store to its prefix and appends the name, so PluginJob with name Timeout gives
        /// Plugin\Job\Timeout. A value outside the listed members leaves the prefix empty, giving
        /// \Timeout.
        /// </summary>
        private static string GetSettingPath(SettingStores setting_store, string setting_name)
        {
            var store_name = "";

            switch (setting_store)
            {
                case SettingStores.PluginGlobal:
                    store_name = @"Plugin\Global";
                    break;

                case SettingStores.PluginJob:
                    store_name = @"Plugin\Job";
                    break;

                case SettingStores.PluginKfi:
                    store_name = @"Plugin\KFI";
                    break;

                case SettingStores.PluginKfiField:
                    store_name = @"Plugin\KFIField";
                    break;

                case SettingStores.PluginUpload:
                    store_name = @"Plugin\Upload";
                    break;

                case SettingStores.SystemGlobal:
                    store_name = @"System\Global";
                    break;

                case SettingStores.SystemJob:
                    store_name = @"System\Job";
                    break;

                case SettingStores.SystemKfi:
                    store_name = @"System\KFI";
                    break;

                case SettingStores.SystemKfiField:
                    store_name = @"System\KFIField";
                    break;

                case SettingStores.SystemUpload:
                    store_name = @"System\Upload";
                    break;

                case SettingStores.Tools:
                    store_name = @"Tools";
                    break;
            }

            return string.Format(@"{0}\{1}", store_name, setting_name);
        }

        /// <summary>
        /// The default goes by ref to match the host's ArraySetting signature; the ref is to this
        /// local parameter, so the caller's own variable is not reassigned.
        /// </summary>
        public string[] GetArraySetting(SettingStores setting_store, string setting_name, string[] default_value)
        {
            if (_systemSettings == null)
                throw new SettingsNotInitialisedException();

            return _systemSettings.ArraySetting(GetSettingPath(setting_store, setting_name), ref default_value);
        }

        /// <summary>
        /// Same pattern as every accessor here: check the host object, build the path, then
        /// delegate to the host method of the matching type.
        /// </summary>
        public bool GetBooleanSetting(SettingStores setting_store, string setting_name, bool default_value)
        {
            if (_systemSettings == null)
                throw new SettingsNotInitialisedException();

            return _systemSettings.BooleanSetting(GetSettingPath(setting_store, setting_name), default_value);
        }

        public DateTime GetDateSetting(SettingStores setting_store, string setting_name, DateTime default_value)
        {
            if (_systemSettings == null)
                throw new SettingsNotInitialisedException();

            return _systemSettings.DateSetting(GetSettingPath(setting_store, setting_name), default_value);
        }

        public double GetDoubleSetting(SettingStores setting_store, string setting_name, double default_value)
        {
            if (_systemSettings == null)
                throw new SettingsNotInitialisedException();

            return _systemSettings.DoubleSetting(GetSettingPath(setting_store, setting_name), default_value);
        }

        public string GetEncryptedSetting(SettingStores setting_store, string setting_name, string default_value)
        {
            if (_systemSettings == null)
                throw new SettingsNotInitialisedException();

            return _systemSettings.EncryptedSetting(GetSettingPath(setting_store, setting_name), default_value);
        }

        public int GetIntegerSetting(SettingStores setting_store, string setting_name, int default_value)
        {
            if (_systemSettings == null)
                throw new SettingsNotInitialisedException();

            return _systemSettings.IntegerSetting(GetSettingPath(setting_store, setting_name), default_value);
        }

        public string GetPathSetting(SettingStores setting_store, string setting_name, string default_value)
        {
            if (_systemSettings == null)
                throw new SettingsNotInitialisedException();

            return _systemSettings.PathSetting(GetSettingPath(setting_store, setting_name), default_value);
        }

        /// <summary>
        /// Callers may omit the default, in which case an empty string is passed to the host.
        /// </summary>
        public string GetStringSetting(SettingStores setting_store, string setting_name, string default_value = "")
        {
            if (_systemSettings == null)
                throw new SettingsNotInitialisedException();

            return _systemSettings.StringSetting(GetSettingPath(setting_store, setting_name), default_value);
        }

        /// <summary>
        /// As with GetArraySetting, the array goes by ref to match the host's save call.
        /// </summary>
        public void SetArraySetting(SettingStores setting_store, string setting_name, string[] new_value)
        {
            if (_systemSettings == null)
                throw new SettingsNotInitialisedException();

            _systemSettings.SaveArraySetting(GetSettingPath(setting_store, setting_name), ref new_value);
        }

        public void SetBooleanSetting(SettingStores setting_store, string setting_name, bool new_value)
        {
            if (_systemSettings == null)
                throw new SettingsNotInitialisedException();

            _systemSettings.SaveBooleanSetting(GetSettingPath(setting_store, setting_name), new_value);
        }

        public void SetDateSetting(SettingStores setting_store, string setting_name, DateTime new_value)
        {
            if (_systemSettings == null)
                throw new SettingsNotInitialisedException();

            _systemSettings.SaveDateSetting(GetSettingPath(setting_store, setting_name), new_value);
        }

        public void SetDoubleSetting(SettingStores setting_store, string setting_name, double new_value)
        {
            if (_systemSettings == null)
                throw new SettingsNotInitialisedException();

            _systemSettings.SaveDoubleSetting(GetSettingPath(setting_store, setting_name), new_value);
        }

        public void SetEncryptedSetting(SettingStores setting_store, string setting_name, string new_value)
        {
            if (_systemSettings == null)
                throw new SettingsNotInitialisedException();

            _systemSettings.SaveEncryptedSetting(GetSettingPath(setting_store, setting_name), new_value);
        }

        public void SetIntegerSetting(SettingStores setting_store, string setting_name, int new_value)
        {
            if (_systemSettings == null)
                throw new SettingsNotInitialisedException();

            _systemSettings.SaveIntegerSetting(GetSettingPath(setting_store, setting_name), new_value);
        }

        public void SetPathSetting(SettingStores setting_store, string setting_name, string new_value)
        {
            if (_systemSettings == null)
                throw new SettingsNotInitialisedException();

            _systemSettings.SavePathSetting(GetSettingPath(setting_store, setting_name), new_value);
        }

        public void SetStringSetting(SettingStores setting_store, string setting_name, string new_value)
        {
            if (_systemSettings == null)
                throw new SettingsNotInitialisedException();

            _systemSettings.SaveStringSetting(GetSettingPath(setting_store, setting_name), new_value);
        }


        /// <summary>
        /// Serialises X, Y, width, height and the integer window state into one string stored under
        /// the form's Name. For example, a form at 100,50 sized 800x600 in normal state saves as
        /// 100,50,800,600,0. Any exception in the try block, including one from the host save, is
        /// logged and makes the result false.
        /// </summary>
        public bool SaveFormSettings(SettingStores setting_store, Form form)
        {
            if (_systemSettings == null)
                throw new SettingsNotInitialisedException();

            var success = true;

            try
            {
                var window_settings = new[]
                {form.Location.X.ToString(), form.Location.Y.ToString(), form.Size.Width.ToString(), form.Size.Height.ToString(), ((int) form.WindowState).ToString()};

                var setting_value = string.Join(",", window_settings);

                _pluginLogger.LogInfoDetail("Saving form setting: " + setting_value);

                // Two forms with the same Name saved to the same store share one entry, and the
                // later save overwrites the earlier.
                SetStringSetting(setting_store, form.Name, setting_value);
            }
            catch (Exception ex)
            {
                _pluginLogger.LogException(ex);

                success = false;
            }


            return success;
        }

        /// <summary>
        /// Restores what SaveFormSettings wrote. An entry without exactly five parts changes
        /// nothing and still returns true, and an empty string splits into one part, so a first run
        /// does nothing. A part that is not an integer makes Int32.Parse throw before anything is
        /// applied; this is logged and returns false.
        /// </summary>
        public bool LoadFormSettings(SettingStores setting_store, Form form)
        {
            if (_systemSettings == null)
                throw new SettingsNotInitialisedException();

            var success = true;

            try
            {
                var form_location = GetStringSetting(setting_store, form.Name, "").Split(new[] {','});

                if (form_location.Length == 5)
                {
                    var location_x = Int32.Parse(form_location[0]);
                    var location_y = Int32.Parse(form_location[1]);
                    var size_x = Int32.Parse(form_location[2]);
                    var size_y = Int32.Parse(form_location[3]);
                    var window_state = Int32.Parse(form_location[4]);

                    var location = new Point(location_x, location_y);
                    var size = new Size(size_x, size_y);

                    // Position is applied only when the saved top-left corner lies on some
                    // screen's working area, so a corner saved on a monitor that is no longer
                    // attached leaves the current position alone.
                    if (IsFormLocationVisible(location))
                    {
                        _pluginLogger.LogInfoDetail("Setting form position: " + location);
                        form.Location = location;
                    }

                    // Size and window state are restored only for resizable borders; for any other
                    // border style the saved size and state are skipped.
                    if (form.FormBorderStyle == FormBorderStyle.Sizable)
                    {
                        _pluginLogger.LogInfoDetail("Setting form size: " + size);
                        form.Size = size;

                        _pluginLogger.LogInfoDetail("Setting window state: " + window_state);
                        // The stored integer is cast straight back to the enum, where 0, 1 and 2
                        // are Normal, Minimized and Maximized.
                        form.WindowState = (FormWindowState) window_state;
                    }
                }
            }
            catch (Exception ex)
            {
                _pluginLogger.LogException(ex);

                success = false;
            }

            return success;
        }

        /// <summary>
        /// Builds a zero-size rectangle at the point and tests it against each screen's working
        /// area. Rectangle.IntersectsWith compares strictly, so with zero width and height the
        /// point must lie strictly right of and below the area's left and top edges. For example,
        /// point 0,0 on a working area that starts at 0,0 is reported as not visible.
        /// </summary>
        public static bool IsFormLocationVisible(Point location)
        {
            var formTopLeft = new Rectangle(location, new Size(0, 0));

            foreach (Screen s in Screen.AllScreens)
            {
                if (s.WorkingArea.IntersectsWith(formTopLeft))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The system step always runs, then the field, upload and secure steps run in that fixed
        /// order when their flags are set. Each step receives the previous step's output, and null
        /// or empty input is returned unchanged without any step running.
        /// </summary>
        public string ReplacePlaceholders(string input_string, bool replace_field_placeholders, bool replace_upload_placeholders, 
            bool replace_secure_placeholders)
        {
            var return_text = input_string;

            try
            {
                if (string.IsNullOrEmpty(return_text) == false)
                {
                    return_text = ReplaceSystemPlaceholders(return_text);

                    if (replace_field_placeholders)
                        return_text = ReplaceFieldPlaceholders(return_text);

                    if (replace_upload_placeholders)
                        return_text = ReplaceUploadPlaceholders(return_text);

                    if (replace_secure_placeholders)
                        return_text = ReplaceSecurePlaceholders(return_text);
                }
            }
            catch (Exception ex)
            {
                // If a step throws, the text produced by the steps that already finished is
                // returned.
                _pluginLogger.LogException(ex);
            }

            return return_text;
        }

        /// <summary>
        /// Only text containing a token in double angle brackets, such as &lt;&lt;JobName&gt;&gt;,
        /// triggers a lookup. The host is asked for System\Global\ReplaceSystemPlaceholders with
        /// the input as the default, and its answer becomes the result. Text without such a token
        /// comes back unchanged.
        /// </summary>
        public string ReplaceSystemPlaceholders(string input_string)
        {
            var return_text = input_string;

            try
            {
                // The pattern needs at least one character other than > between the brackets, so
                // <<>> on its own does not match.
                var has_placeholders = CommonFunctions.StringContainsRegex(input_string, "<<[^>]+>>", true);
                if (!string.IsNullOrEmpty(input_string) && has_placeholders)
                {
                    return_text = GetStringSetting(SettingStores.SystemGlobal, "ReplaceSystemPlaceholders", input_string);
                }
            }
            catch (Exception ex)
            {
                _pluginLogger.LogException(ex);
            }

            return return_text;
        }

        public string ReplaceFieldPlaceholders(string input_string)
        {
            var return_text = input_string;

            try
            {
                if (string.IsNullOrEmpty(input_string) == false &&
                    CommonFunctions.StringContainsRegex(input_string, "<<[^>]+>>", true))
                {
                    // Same lookup as the system step, but under the System\KFI store.
                    return_text = GetStringSetting(SettingStores.SystemKfi, "ReplaceFieldPlaceholders", input_string);
                }
            }
            catch (Exception ex)
            {
                _pluginLogger.LogException(ex);
            }

            return return_text;
        }

        public string ReplaceUploadPlaceholders(string input_string)
        {
            var return_text = input_string;

            try
            {
                if (string.IsNullOrEmpty(input_string) == false &&
                    CommonFunctions.StringContainsRegex(input_string, "<<[^>]+>>", true))
                {
                    // The key is System\Upload\ReplaceFieldPlaceholders, which differs from the
                    // field step's key only in its store.
                    return_text = GetStringSetting(SettingStores.SystemUpload, "ReplaceFieldPlaceholders", input_string);
                }
            }
            catch (Exception ex)
            {
                _pluginLogger.LogException(ex);
            }

            return return_text;
        }

        public string ReplaceSecurePlaceholders(string input_string)
        {
            var return_text = input_string;

            try
            {
                if (string.IsNullOrEmpty(input_string) == false &&
                    CommonFunctions.StringContainsRegex(input_string, "<<[^>]+>>", true))
                {
                    // The key is System\Global\ReplaceSecurePlaceholders: the same store as the
                    // system step but a different name.
                    return_text = GetStringSetting(SettingStores.SystemGlobal, "ReplaceSecurePlaceholders", input_string);
                }
            }
            catch (Exception ex)
            {
                _pluginLogger.LogException(ex);
            }

            return return_text;
        }

        /// <summary>
        /// Service mode is read from the setting named RoutingMode in System\Global, with false
        /// passed as the default.
        /// </summary>
        public bool IsServiceMode()
        {
            return GetBooleanSetting(SettingStores.SystemGlobal, "RoutingMode", false);
        }
    }
}
