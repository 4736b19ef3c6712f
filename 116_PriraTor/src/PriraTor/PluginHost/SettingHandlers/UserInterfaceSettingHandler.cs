/*
 * Reports the dialog-suppression flag and the owner window handle, both fixed at construction, as
 * strings. Booleans come back as "True" or "False", and the handle as its decimal value. Two keys
 * map to each stored value. Every other key yields null, and every write is refused.
 */
using System;

namespace PriraTor.PluginHost.SettingHandlers;

internal sealed class UserInterfaceSettingHandler : ISettingHandler
{
    private readonly IntPtr _ownerWindowHandle;
    private readonly bool _suppressDialogs;

    public UserInterfaceSettingHandler(IntPtr owner_window_handle, bool suppress_dialogs)
    {
        _ownerWindowHandle = owner_window_handle;
        _suppressDialogs = suppress_dialogs;
    }

    /// <summary>
    /// IntPtr.ToString gives the handle as a decimal number, so a handle of 0 is read as "0".
    /// </summary>
    public GetSettingValueResult GetValue(SettingKey key, string default_value, bool is_encrypted, bool is_path)
    {
        return key.LowercasePath switch
        {
            @"system\global\suppressdialogs" => new GetSettingValueResult(_suppressDialogs.ToString()),
            @"system\global\routingmode" => new GetSettingValueResult(_suppressDialogs.ToString()),
            @"system\global\uploadformhwnd" => new GetSettingValueResult(_ownerWindowHandle.ToString()),
            @"system\global\mainformhwnd" => new GetSettingValueResult(_ownerWindowHandle.ToString()),
            _ => null
        };
    }

    public bool SetValue(SettingKey key, string new_value, bool is_encrypted, bool is_path)
    {
        return false;
    }
}
