/*
 * Holds shared values for the add-in: two category label strings, a per-user application-data
 * folder with a Temp subfolder and a settings.xml path inside it, and the two supported output
 * formats.
 */
using System;
using System.IO;

namespace OutlookAddIn {
    static class Constants {

        public const string PENDING_CATEGORY = "Pending upload to PriraTor WebApps.";
        public const string COMPLETED_CATEGORY = "Submitted to PriraTor WebApps.";

        public static string APPLICATION_FILE_DIRECTORY = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) 
            + "\\WelroMex.OutlookAddin\\";

        /// <summary>
        /// Static initializers run in text order, so the base folder is set before this line
        /// combines it.
        /// </summary>
        public static string TEMP_FILE_DIRECTORY = Path.Combine(APPLICATION_FILE_DIRECTORY, "Temp");

        public static string SETTINGS_FILE_PATH = Path.Combine(APPLICATION_FILE_DIRECTORY, "settings.xml");

        public enum SupportedOutputFormats {
            MSG,
            PDF
        }
    }
}
