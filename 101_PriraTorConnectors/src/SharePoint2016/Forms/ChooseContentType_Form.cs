/*
 * Dialog that lists the visible content types of the library behind FolderUrl and returns the
 * chosen name. The window manager runs the local SetupForm, which reads the types through the
 * client taken from ShowDialog's arguments. On OK with a selection, the name goes into
 * SelectedContentType.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.SharePoint2016.Library;

namespace PriraTor.Connectors.SharePoint2016.Forms
{
    /// <summary>
    /// Lists the visible content types of a folder's library and gives back the chosen name. (Written for the build:
    /// the upload action's field browse opens it, and the shipped part did not hold it.)
    /// </summary>
    public class ChooseContentType_Form : Form
    {
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill };

        public ChooseContentType_Form()
        {
            Text = "Choose Content Type";
            ClientSize = new Size(360, 360);
            var ok = new Button { Text = "OK", Width = 90, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", Width = 90, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(_list);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string FolderUrl { get; set; }

        public string SelectedContentType { get; set; }

        public DialogResult ShowDialog(IContext context, SharePointClient connection, IntPtr owner_handle)
        {
            bool SetupForm()
            {
                // FolderUrl must be set before ShowDialog, because setup reads it. A null answer
                // is reported to the user, and setup returns false.
                var content_types = connection.GetContentTypes(FolderUrl);
                if (content_types == null)
                {
                    context.LogUserErrorMessage("Unable to read the content types of " + FolderUrl);
                    return false;
                }

                // Only names are listed, so the selection and the result are plain strings.
                _list.Items.AddRange(content_types.GetVisibleContentTypes().Select(ct => (object)ct.Name).ToArray());
                // A previously chosen name is re-selected by string equality. A name not in the
                // list, or null, leaves nothing selected.
                _list.SelectedItem = SelectedContentType;
                return true;
            }

            var result = context.GetService<IWindowManager>().ShowDialog(this, (ISetting)null, owner_handle, WindowStartupLocation.CenterScreen, default(Rectangle), SetupForm, null);
            // Cancel, or OK with nothing chosen, keeps SelectedContentType as it was.
            if (result == DialogResult.OK && _list.SelectedItem != null)
            {
                SelectedContentType = (string)_list.SelectedItem;
            }

            return result;
        }
    }
}
