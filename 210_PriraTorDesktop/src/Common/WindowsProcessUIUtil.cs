/*
 * Windows shell and process helpers. They show the shell properties dialog for a file through
 * ShellExecuteEx, open paths with their shell handler and map a window to its process id. They
 * also close other running instances of this executable by asking their main windows to close and
 * waiting for them to exit. Failures are logged and reported as false rather than thrown.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Desktop.Interop;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Common
{
    internal static class WindowsProcessUIUtil
    {
        internal static bool ShowFileDetails(string file_path, ILogger logger)
        {
            try
            {
                var info = new NativeMethods.ShellExecuteInfo();
                // ShellExecuteEx requires Size to hold the structure's own size.
                info.Size = Marshal.SizeOf(info);
                info.Verb = "properties";
                info.File = file_path;
                info.Show = 5; // SW_SHOW
                info.Mask = 0xC;

                // On failure the Win32 error is read straight away, before another call can
                // overwrite it.
                if (!UnsafeNativeMethods.ShellExecuteEx(ref info))
                {
                    // Handle error
                    var error = Marshal.GetLastWin32Error();
                    logger.LogWarning($"File properties dialog failed to show for '{file_path}' - Error = '{FormatWin32Error(error)}'");
                    return false;
                }

                logger.LogDebug("File properties dialog shown for '" + file_path + "'");
                return true;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return false;
            }
        }

        private static string FormatWin32Error(int error_code)
        {
            // Win32Exception looks up the system's message text for the code.
            return $"Error {error_code}: {new Win32Exception(error_code).Message}";
        }

        internal static bool CloseWindow(IntPtr window_handle)
        {
            // Returns whether the message was posted, not whether the window actually closed.
            return UnsafeNativeMethods.PostMessage(window_handle, 0x0010, IntPtr.Zero, IntPtr.Zero) != 0; // WM_CLOSE
        }

        /// <summary>
        /// Returns false at the first instance that fails to exit, which leaves any later instances
        /// running; with no other instances it returns true.
        /// </summary>
        internal static bool CloseOtherPriraTorInstances(ILogger logger)
        {
            try
            {
                foreach (var other in RuntimeProcess.GetOtherInstances())
                {
                    logger.LogWarning($"Closing other instance {other.Process.Id} name: '{other.Process.ProcessName}'   path: '{other.Path}'   command line '{other.CommandLine}'");
                    var closed = false;
                    // Each instance gets two attempts. For example, if CloseMainWindow succeeds
                    // but the process is still running after 2000 ms, tries drops to 1 and the
                    // process data is refreshed. The same result again drops it to 0 and the
                    // instance counts as not closed, after about four seconds.
                    var tries = 2;
                    do
                    {
                        var main_window_handle = other.Process?.MainWindowHandle ?? IntPtr.Zero;
                        // On an error we'll still have a valid handle, so we can keep retrying
                        if (main_window_handle != IntPtr.Zero)
                        {
                            var main_window_title = other.Process?.MainWindowTitle ?? string.Empty;
                            logger.LogDebug($"Window title: '{main_window_title}', hwnd: {main_window_handle}");
                            // CloseMainWindow is tried first, with a directly posted WM_CLOSE as
                            // the fallback; if both fail, one try is used up.
                            closed = other.Process!.CloseMainWindow();
                            if (!closed)
                            {
                                closed = CloseWindow(main_window_handle);
                                if (!closed)
                                {
                                    tries--;
                                }
                            }

                            if (closed)
                            {
                                if (!other.Process!.WaitForExit(2000))
                                {
                                    closed = false;
                                    tries--;
                                    // Process caches MainWindowHandle, so Refresh is needed for
                                    // the next pass to see a new or changed window.
                                    other.Process!.Refresh();
                                }
                                else
                                {
                                    tries = 0; // We're closed - done
                                }
                            }
                        }
                        else
                        {
                            tries--;
                        }
                    } while (!closed && tries > 0);

                    if (!closed)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return false;
            }
        }

        internal static IntPtr GetProcessId(IntPtr window_handle)
        {
            // GetWindowThreadProcessId returns zero on failure, for example for an invalid handle,
            // and zero is then returned here too.
            if (UnsafeNativeMethods.GetWindowThreadProcessId(window_handle, out var process_id) != 0)
            {
                return process_id;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Shell execution lets Windows choose the handler for a URL, UNC or file path. True only
        /// means that starting it did not throw.
        /// </summary>
        internal static bool LaunchPath(string path, ILogger logger)
        {
            try
            {
                logger.LogInformation($"Launching URL/UNC path = {path}");
                _ = Process.Start(new ProcessStartInfo(fileName: path)
                {
                    Verb = "open",
                    UseShellExecute = true,
                    WindowStyle = ProcessWindowStyle.Normal
                });
                return true;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return false;
            }
        }

    }
}
