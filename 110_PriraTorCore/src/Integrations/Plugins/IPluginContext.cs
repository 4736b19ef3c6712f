// Interface the code implements and calls; written from its implementors (PluginContext.cs).
using Microsoft.Extensions.Logging;
using PriraTor.Collections;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Integrations.Plugins;
using PriraTor.Placeholders;

namespace PriraTor.Core.Integrations.Plugins;

/// <summary>
/// Holds per-run state for a plug-in: dialog suppression, owner window, placeholder replacement,
/// collected user error messages, and global and local ad hoc setting dictionaries that are read
/// and written by name.
/// </summary>
public interface IPluginContext
{
    bool SuppressDialogs { get; set; }
    IntPtr OwnerHwnd { get; set; }
    PlaceholderReplacer PlaceholderReplacer { get; set; }
    /// <summary>
    /// Nullable, so a context can exist before any list is assigned; Plugin.AttachContext creates
    /// one when it is missing.
    /// </summary>
    List<string>? UserErrorMessages { get; set; }
    InvariantCaseInsensitiveDictionary<string> GlobalAdhocSettings { get; set; }
    InvariantCaseInsensitiveDictionary<string> LocalAdhocSettings { get; set; }
    /// <summary>
    /// Joins the collected messages with the delimiter; by default it also clears them, so a second
    /// call returns only newer messages.
    /// </summary>
    string GetFormattedMessage(string delimiter = " ", bool clear_messages = true);
    string ReplacePlaceholders(string input_text, bool include_secure_placeholders);
    /// <summary>
    /// Each ad hoc getter and setter takes flags saying whether the value is encrypted or a path,
    /// for both the global and the local dictionary.
    /// </summary>
    string GetGlobalAdhocSetting(string name, string default_value, bool is_encrypted, bool is_path);
    void SetGlobalAdhocSetting(string name, string new_value, bool is_encrypted, bool is_path);
    string GetLocalAdhocSetting(string name, string default_value, bool is_encrypted, bool is_path);
    void SetLocalAdhocSetting(string name, string new_value, bool is_encrypted, bool is_path);
    /// <summary>
    /// Returns the concrete PluginContext rather than this interface.
    /// </summary>
    PluginContext Clone();
}
