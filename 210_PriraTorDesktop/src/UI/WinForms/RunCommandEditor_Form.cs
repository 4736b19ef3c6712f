/*
 * A modal editor for a run command line. The constructor fills the text box with the given command
 * and the list with the placeholders. The user edits the text or inserts quoted file or folder
 * paths and <<placeholder>> tokens at the cursor, and OK or Cancel sets DialogResult and closes.
 * Command returns whatever the box holds, whether or not OK was chosen.
 */
using System;
using System.Windows.Forms;
using PriraTor.Desktop.Common;
using PriraTor.Windows.Native;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.WinForms
{
    internal partial class RunCommandEditor_Form : Form
    {
        private readonly ILogger _logger;

        public string Command => Command_Box.Text;

        public RunCommandEditor_Form(string run_command, string[] placeholders, string application_name, ILogger logger)
        {
            _logger = logger;
            
            InitializeComponent();
            
            Command_Box.Text = run_command;
            
            Placeholders_ListBox.Items.Clear();
            // AddRange throws if placeholders is null.
            Placeholders_ListBox.Items.AddRange(placeholders);
            
            Text = application_name + " - Command Line Editor";
        }

        private void RunCommandEditor_Form_Load(object sender, EventArgs e)
        {
            this.SetupPriraTorForm();
        }
        
        // Automatically focus on the command line box when this window loads
        private void RunCommandEditor_Form_Shown(object sender, EventArgs e)
        {
            Command_Box.Focus();
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void Command_Box_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
                Command_Box.SelectAll();
                // Marking the key handled stops it from being processed further once the text is
                // selected.
                e.Handled = true;
            }
        }

        private void InsertFile_Button_Click(object sender, EventArgs e)
        {
            using (var file_dialog = new OpenFileDialog {Multiselect = false})
            {
                if (file_dialog.ShowDialog() == DialogResult.OK)
                {
                    // Quotes keep a path with spaces as one argument, so C:\My Files\a.txt is
                    // inserted as "C:\My Files\a.txt".
                    Command_Box.InsertText("\"" + file_dialog.FileName + "\"");
                }
                
                Command_Box.Focus();
            }
        }

        private void InsertFolder_Button_Click(object sender, EventArgs e)
        {
            try
            {
                if (OIFileDialog.BrowseForFolder(this, "Select a folder", string.Empty, out var selected_folder))
                {
                    Command_Box.InsertText("\"" + selected_folder + "\"");
                }
                
                Command_Box.Focus();
            }
            catch (Exception ex)
            {
                // A failing folder browser is only logged, and focus is not returned to the
                // command box on this path.
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Shared by the list's double-click and the "&lt;" button. A selected item input is
        /// inserted as &lt;&lt;input&gt;&gt;; with nothing selected only focus moves.
        /// </summary>
        private void InsertSelectedPlaceholder(object sender, EventArgs e)
        {
            if (Placeholders_ListBox.SelectedItem != null)
            {
                Command_Box.InsertText("<<" + Placeholders_ListBox.Text + ">>");
            }
            
            Command_Box.Focus();
        }
    }
}
