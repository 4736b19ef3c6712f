/*
 * Two static helpers. One picks a random file path that did not exist when it was checked. The
 * other joins an exception's message, and that of its inner exception, into one text.
 */
using System;
using System.IO;

namespace PriraTor.Connectors.Laserfiche.Library
{
    internal static class ClientUtils
    {
        internal static string GenerateTempFilePath(string folder_path = "", string extension = "tmp")
        {
            if (string.IsNullOrEmpty(folder_path))
            {
                folder_path = Path.GetTempPath();
            }
            // The random name's own extension is swapped out, so with the default a name like
            // "ab12cd34.xyz" becomes "ab12cd34.tmp".
            var temp_file_name = Path.ChangeExtension(Path.GetRandomFileName(), extension);
            var temp_full_name = Path.Combine(folder_path, temp_file_name);

            while (File.Exists(temp_full_name))
            {
                temp_file_name = Path.ChangeExtension(Path.GetRandomFileName(), extension);
                temp_full_name = Path.Combine(folder_path, temp_file_name);
            }

            return temp_full_name;
        }

        internal static string FormatException(string message_prefix, Exception ex)
        {
            var msg = $"{message_prefix}\r\n\r\nError = {ex.Message}";
            // Only the first inner exception is appended; deeper nested ones are left out.
            if (ex.InnerException != null)
            {
                msg += $"\r\n\r\nAdditional Info:\r\n{ex.InnerException.Message}";
            }

            return msg;
        }
    }
}
