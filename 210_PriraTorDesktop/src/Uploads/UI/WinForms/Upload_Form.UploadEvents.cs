using System.Windows.Forms;
using PriraTor.Desktop.Logging;

namespace PriraTor.Desktop.Uploads.UI.WinForms
{
    // The rest of the form's IUploadEvents members (written for the build), which the upload processors (110's
    // UploadIndexFilesProcessor, UploadFolderProcessor) call while the form runs an upload.
    internal partial class Upload_Form
    {
        /// <summary>Set by the Stop button; the processors check it between records.</summary>
        public bool HaltUpload => _haltUpload;

        /// <summary>
        /// Asks whether to stop after Stop was clicked; a No clears the request so the upload goes on.
        /// </summary>
        public bool OnHaltConfirmation()
        {
            var stop = MessageBox.Show(this, "Stop the upload?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            if (!stop)
            {
                _haltUpload = false;
            }
            return stop;
        }

        public void NotifyUserOfWarning(string message, string caption)
        {
            LoggingNotification.LogWarningAndShowUser(message, caption);
        }

        public void ProfileMessage(string message)
        {
            LoggingNotification.LogInformationAndShowUser(message);
        }
    }
}
