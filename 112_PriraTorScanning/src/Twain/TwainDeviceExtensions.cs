/*
 * Sets a TwainDevice's owner window. It reads the device's private id field through reflection and
 * passes that id with the handle to WorkerImportsHelper.SetAppWindow. A nonzero result goes to
 * ErrorHandlerHelper.HandleError with the same id.
 */
using Drarivan.TwainProSdk;
using System;
using System.Reflection;

namespace PriraTor.Scanning.Twain;

public static class TwainDeviceExtensions
{
    private const string TWAIN_DEVICE_ID_FIELD = "twainDeviceId";

    private static nint GetTwainDeviceId(this TwainDevice device)
    {
        var twain_device_id_field = device.GetType().GetField(TWAIN_DEVICE_ID_FIELD, BindingFlags.NonPublic | BindingFlags.Instance) ?? throw new Exception($"Could not find twainDeviceId field");
        // Unboxing throws if the field holds null or a value that is not an nint.
        return (nint) twain_device_id_field.GetValue(device)!;
    }

    public static void SetOwnerWindowHandle(this TwainDevice device, nint window_handle)
    {
        var twain_device_id = device.GetTwainDeviceId();

        int setting_app_window_result_code = WorkerImportsHelper.SetAppWindow(twain_device_id, window_handle);
        if (setting_app_window_result_code != 0)
        {
            ErrorHandlerHelper.HandleError(twain_device_id, setting_app_window_result_code);
        }
    }
}
