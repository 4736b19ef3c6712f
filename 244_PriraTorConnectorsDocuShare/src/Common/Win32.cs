/*
 * Asks the Windows shell, through ShellExecuteW, to open a file with its associated application in
 * a normal window, and reports whether the request succeeded.
 */
using System;
using System.Runtime.InteropServices;

namespace PriraTor.Connectors.DocuShare.Common;

internal class Win32
{
    [DllImport("shell32.dll", EntryPoint = "ShellExecuteW", SetLastError = true, CharSet = CharSet.Unicode)]
    public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParams, string lpDirectory, int nShowCmd);

    internal static bool OpenFile(IntPtr parent_handle, string file_path)
    {
        bool result = false;
        IntPtr pointer = ShellExecute(parent_handle, "open", file_path, null, null, 1); // 1 = SW_SHOWNORMAL

        // ShellExecute returns a value greater than 32 on success; 32 or less is an error code, so
        // a return of 2 yields false.
        if (pointer.ToInt64() > 32)
        {
            result = true;
        }

        return result;
    }
}
