/*
 * Loads and stores the SettingsModel as XML at a fixed file path, and checks a server URL and
 * application id by asking the server for its current user. GetSettings and SaveSettings share the
 * serializer type and path, so a saved model loads back with its pages and selected page id.
 */
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Pages.Indexing;
using OutlookAddIn.Models;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace OutlookAddIn.Services
{
    public static class SettingsService
    {

        /// <summary>
        /// With no settings file yet, a new model is returned whose properties are all null, so
        /// callers must cope with null values.
        /// </summary>
        public static SettingsModel GetSettings()
        {
            if (File.Exists(Constants.SETTINGS_FILE_PATH))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SettingsModel));
                FileStream fileStream = new FileStream(Constants.SETTINGS_FILE_PATH, FileMode.Open, FileAccess.Read, FileShare.Read);
                SettingsModel result = (SettingsModel)serializer.Deserialize(fileStream);
                fileStream.Close();
                return result;
            }
            else
            {
                SettingsModel result = new SettingsModel();
                return result;
            }
        }

        public static void SaveSettings(SettingsModel settings)
        {
            // CreateDirectory does nothing if the folder already exists, and the StreamWriter then
            // replaces any earlier file.
            Directory.CreateDirectory(Constants.APPLICATION_FILE_DIRECTORY);
            var serializer = new XmlSerializer(typeof(SettingsModel));
            TextWriter writer = new StreamWriter(Constants.SETTINGS_FILE_PATH);
            serializer.Serialize(writer, settings);
            writer.Close();
        }



        /// <summary>
        /// The outcome is reported only through message boxes: a welcome with the user name when
        /// authenticated, a warning when not, and an error with the exception message when the
        /// request throws.
        /// </summary>
        public static async Task<bool> TestConnectionSettings(string serverUrl, string appId)
        {
            try
            {
                User user;
                using (var client = new AccountClient(serverUrl, appId))
                {
                    user = await client.CurrentUser(CancellationToken.None);
                }

                if (user.Authenticated)
                    MessageBox.Show("Welcome " + user.Name + "!", "PriraTor WebApps", MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    MessageBox.Show("User credentials could not be verified. Please check the provided token and try again", "PriraTor WebApps", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {

                MessageBox.Show("Connection failed!. " + ex.Message, "PriraTor WebApps", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return false;

        }



    }
}
