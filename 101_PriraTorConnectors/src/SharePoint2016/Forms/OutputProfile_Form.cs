/*
 * A Windows Forms dialog that asks how a document is saved through the SharePoint connection: as a
 * new document (title, folder, reuse-folder flag) or as a new version of an existing document
 * (document URL plus comments). ShowDialog copies the caller's FormSettings into the controls,
 * picks the starting mode from whether an imported document URL was supplied, and shows the form
 * through the context's IWindowManager. The radio buttons switch which controls are enabled. Text
 * edits, radio changes and browse results all recompute whether OK is enabled. The browse buttons
 * open BrowseFolders_Form with the same context and connection, and the caller reads the results
 * through the read-only properties once the dialog closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.SharePoint2016.Library;

namespace PriraTor.Connectors.SharePoint2016.Forms
{
    internal class OutputProfile_Form : Form
    {
        #region Member fields
        /// <summary>
        /// Placeholder shown in Folder_Box; the Folder property turns it back into an empty string.
        /// </summary>
        const string FOLDER_NAG_MESSAGE = "Please choose a folder";

        private readonly IContext _context;
        private readonly SharePointClient _connection;
        /// <summary>
        /// Assigned only in ShowDialog. The browse handlers read their position settings from it,
        /// so they depend on ShowDialog having run first.
        /// </summary>
        private FormSettings _formSettings;
        #endregion

        #region Designer fields
        private IContainer components;
        private Button Cancel_Button;
        private Button OK_Button;
        private GroupBox NewDocument_GroupBox;
        private TextBox Title_Box;
        private Label Title_Label;
        private Button BrowseFolder_Button;
        private TextBox Folder_Box;
        private Label Folder_Label;
        private ToolTip toolTip1;
        private CheckBox ReuseFolder_Checkbox;
        private RadioButton NewDocument_Radio;
        private Button BrowseFile_Button;
        private Label Comments_Label;
        private TextBox Comments_Box;
        private Label DocumentURL_Label;
        private TextBox DocumentURL_Box;
        private RadioButton NewVersion_Radio;
        #endregion

        #region Types
        /// <summary>
        /// Input from the caller. The ISetting values are passed on to the window manager and to
        /// BrowseFolders_Form for placing their windows.
        /// </summary>
        public class FormSettings 
        {
            public string Title { get; set; }
            
            public string InitialFolderUrl { get; set; }
            public bool ReuseFolder { get; set; }
            public string ImportedDocumentUrl{ get; set; }
            public ISetting PositionSetting { get; set; }
            public ISetting SearchFormPositionSetting { get; set; }
            public ISetting BrowseFormPositionSetting { get; set; }
        }
        #endregion

        #region Constructor
        public OutputProfile_Form(IContext context, SharePointClient connection)
        {
            InitializeComponent();

            _context = context;
            _connection = connection;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// The mode method is called directly as well as by checking the radio, because setting
        /// Checked to a value it already has raises no CheckedChanged event. Without the direct
        /// call, the enabled states could be left unset.
        /// </summary>
        public DialogResult ShowDialog(FormSettings form_settings, IntPtr owner_handle)
        {
            _formSettings = form_settings;

            this.Title_Box.Text = _formSettings.Title;
            this.Folder_Box.Text = _formSettings.InitialFolderUrl;
            this.ReuseFolder_Checkbox.Checked = _formSettings.ReuseFolder;
            this.DocumentURL_Box.Text = _formSettings.ImportedDocumentUrl;

            if (String.IsNullOrEmpty(this.DocumentURL_Box.Text)) // Batch has not been opened by recognition profile
            {
                this.SetDialogToNewDocumentMode();
                this.NewDocument_Radio.Checked = true;
            }
            else
            {
                this.SetDialogToNewVersionMode();
                this.NewVersion_Radio.Checked = true;
            }

            // Returns whatever the window manager returns. The designer gives OK_Button and
            // Cancel_Button their DialogResult values, so clicking either one closes the form.
            return _context.GetService<IWindowManager>().ShowDialog(this, _formSettings.PositionSetting, owner_handle);
        }
        #endregion

        #region Public properties
        public bool DocumentMode
        {
            get 
            { 
                return this.NewDocument_Radio.Checked; 
            }
        }

        public bool VersionMode
        {
            get
            {
                return this.NewVersion_Radio.Checked;
            }
        }

        public string Title
        {
            get
            {
                return this.Title_Box.Text;
            }
        }

        /// <summary>
        /// Example: if Folder_Box shows "Please choose a folder", this returns "". Callers and the
        /// folder browser therefore never receive the placeholder as a URL.
        /// </summary>
        public string Folder
        {
            get
            {
                if(this.Folder_Box.Text == FOLDER_NAG_MESSAGE)
                {
                    return "";
                }
                else
                {
                    return this.Folder_Box.Text;
                }                
            }
        }

        public bool ReuseFolder
        {
            get
            {
                return this.ReuseFolder_Checkbox.Checked;
            }
        }

        public string DocumentURL
        {
            get
            {
                return this.DocumentURL_Box.Text;
            }
        }

        public string Comments
        {
            get
            {
                return this.Comments_Box.Text;
            }
        }
        #endregion

        #region Private helpers
        private void SetFolderNagMessageOn()
        {
            // Red text marks the placeholder. SetFolderNagMessageOff only restores the colour, so
            // whoever calls it must also replace the text.
            this.Folder_Box.ForeColor = Color.Red;
            this.Folder_Box.Text = FOLDER_NAG_MESSAGE;
        }

        private void SetFolderNagMessageOff()
        {
            this.Folder_Box.ForeColor = SystemColors.ControlText;
        }

        /// <summary>
        /// Enables the new-document controls and disables the new-version ones.
        /// SetDialogToNewVersionMode does the exact opposite on the same seven controls.
        /// </summary>
        private void SetDialogToNewDocumentMode()
        {
            this.Title_Box.Enabled = true;
            this.Folder_Box.Enabled = true;
            this.BrowseFolder_Button.Enabled = true;
            this.ReuseFolder_Checkbox.Enabled = true;

            this.DocumentURL_Box.Enabled = false;
            this.BrowseFile_Button.Enabled = false;
            this.Comments_Box.Enabled = false;
        }

        private void SetDialogToNewVersionMode()
        {
            this.DocumentURL_Box.Enabled = true;
            this.BrowseFile_Button.Enabled = true;
            this.Comments_Box.Enabled = true;

            this.Title_Box.Enabled = false;
            this.Folder_Box.Enabled = false;
            this.BrowseFolder_Button.Enabled = false;
            this.ReuseFolder_Checkbox.Enabled = false;
        }

        /// <summary>
        /// Title is never required. Example: in version mode with a URL filled in but Comments
        /// empty, OK stays disabled until a comment is typed.
        /// </summary>
        private void SetOKButtonState()
        {
            this.OK_Button.Enabled =
                (this.DocumentMode && (this.Folder_Box.Text != "")) ||
                (this.VersionMode && (this.DocumentURL_Box.Text != "") && (this.Comments_Box.Text != ""));
        }
        #endregion

        #region Event handling
        /// <summary>
        /// Browsing starts at the current folder, with the placeholder already filtered out. The
        /// chosen URL replaces the box text only when the browser returns OK. The OK state is
        /// recomputed whether or not a folder was chosen.
        /// </summary>
        private void BrowseFolder_Button_Click(object sender, EventArgs e)
        {
            var settings = BrowseFolders_Form.FormSettings.FolderBrowseDefaults();
            settings.InitialFolderUrl = this.Folder;
            settings.PositionSetting = _formSettings.BrowseFormPositionSetting;
            settings.SearchFormPositionSetting = _formSettings.SearchFormPositionSetting;

            using (var form = new BrowseFolders_Form(_context, _connection))
            {
                if (form.ShowDialog(settings, this.Handle) == DialogResult.OK)
                {
                    SetFolderNagMessageOff();
                    this.Folder_Box.Text = form.ChosenUrl;
                }
            }

            SetOKButtonState();
        }

        /// <summary>
        /// The file browser starts from the folder box, not from the current document URL. Search
        /// is turned off, so no search-form position is passed.
        /// </summary>
        private void BrowseFile_Button_Click(object sender, EventArgs e)
        {
            var settings = BrowseFolders_Form.FormSettings.FileBrowseDefaults();
            settings.InitialFolderUrl = this.Folder;
            settings.PositionSetting = _formSettings.BrowseFormPositionSetting;
            settings.EnableSearch = false;

            using (var form = new BrowseFolders_Form(_context, _connection))
            {
                if (form.ShowDialog(settings, this.Handle) == DialogResult.OK)
                {
                    this.DocumentURL_Box.Text = form.ChosenUrl;
                }
            }

            SetOKButtonState();
        }
        
        /// <summary>
        /// Runs when the form is shown, after ShowDialog has filled the boxes, so the first OK
        /// state reflects the caller's settings.
        /// </summary>
        private void SPOutputProfileDialog_Load(object sender, EventArgs e)
        {
            this.CenterToParent();
            this.SetOKButtonState();
        }

        /// <summary>
        /// Moving the selection raises CheckedChanged on both radios, once for the one being
        /// unchecked. The guard means only the newly checked radio switches the mode, while OK is
        /// recomputed on both events.
        /// </summary>
        private void NewDocument_Radio_CheckedChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                this.SetDialogToNewDocumentMode();
            }

            this.SetOKButtonState();
        }

        private void NewVersion_Radio_CheckedChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                this.SetDialogToNewVersionMode();
            }

            this.SetOKButtonState();
        }

        /// <summary>
        /// Shared by the Title, Folder, DocumentURL and Comments boxes.
        /// </summary>
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            this.SetOKButtonState();
        }
        #endregion

        #region Designer
        /// <summary>
        /// Disposes the designer's component container, if there is one, before the base form is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton and CancelButton map Enter and Escape to OK and Cancel. MinimumSize and
        /// MaximumSize share a height of 330, so the dialog can only be resized horizontally.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OutputProfile_Form));
            this.Cancel_Button = new Button();
            this.OK_Button = new Button();
            this.NewDocument_GroupBox = new GroupBox();
            this.BrowseFile_Button = new Button();
            this.Comments_Label = new Label();
            this.Comments_Box = new TextBox();
            this.DocumentURL_Label = new Label();
            this.DocumentURL_Box = new TextBox();
            this.NewVersion_Radio = new RadioButton();
            this.NewDocument_Radio = new RadioButton();
            this.ReuseFolder_Checkbox = new CheckBox();
            this.BrowseFolder_Button = new Button();
            this.Folder_Box = new TextBox();
            this.Folder_Label = new Label();
            this.Title_Box = new TextBox();
            this.Title_Label = new Label();
            this.toolTip1 = new ToolTip();
            this.NewDocument_GroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Cancel_Button.DialogResult = DialogResult.Cancel;
            this.Cancel_Button.Location = new Point(398, 247);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new Size(75, 23);
            this.Cancel_Button.TabIndex = 1;
            this.Cancel_Button.Text = "Cancel";
            this.Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            this.OK_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.OK_Button.DialogResult = DialogResult.OK;
            this.OK_Button.Location = new Point(317, 247);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new Size(75, 23);
            this.OK_Button.TabIndex = 0;
            this.OK_Button.Text = "OK";
            this.OK_Button.UseVisualStyleBackColor = true;
            // 
            // NewDocument_GroupBox
            // 
            this.NewDocument_GroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.NewDocument_GroupBox.Controls.Add(this.BrowseFile_Button);
            this.NewDocument_GroupBox.Controls.Add(this.Comments_Label);
            this.NewDocument_GroupBox.Controls.Add(this.Comments_Box);
            this.NewDocument_GroupBox.Controls.Add(this.DocumentURL_Label);
            this.NewDocument_GroupBox.Controls.Add(this.DocumentURL_Box);
            this.NewDocument_GroupBox.Controls.Add(this.NewVersion_Radio);
            this.NewDocument_GroupBox.Controls.Add(this.NewDocument_Radio);
            this.NewDocument_GroupBox.Controls.Add(this.ReuseFolder_Checkbox);
            this.NewDocument_GroupBox.Controls.Add(this.BrowseFolder_Button);
            this.NewDocument_GroupBox.Controls.Add(this.Folder_Box);
            this.NewDocument_GroupBox.Controls.Add(this.Folder_Label);
            this.NewDocument_GroupBox.Controls.Add(this.Title_Box);
            this.NewDocument_GroupBox.Controls.Add(this.Title_Label);
            this.NewDocument_GroupBox.Location = new Point(12, 12);
            this.NewDocument_GroupBox.Name = "NewDocument_GroupBox";
            this.NewDocument_GroupBox.Size = new Size(461, 219);
            this.NewDocument_GroupBox.TabIndex = 0;
            this.NewDocument_GroupBox.TabStop = false;
            // 
            // BrowseFile_Button
            // 
            this.BrowseFile_Button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.BrowseFile_Button.Location = new Point(423, 155);
            this.BrowseFile_Button.Name = "BrowseFile_Button";
            this.BrowseFile_Button.Size = new Size(24, 20);
            this.BrowseFile_Button.TabIndex = 17;
            this.BrowseFile_Button.Text = "...";
            this.BrowseFile_Button.UseVisualStyleBackColor = true;
            this.BrowseFile_Button.Click += new EventHandler(this.BrowseFile_Button_Click);
            // 
            // Comments_Label
            // 
            this.Comments_Label.AutoSize = true;
            this.Comments_Label.Location = new Point(6, 185);
            this.Comments_Label.Name = "Comments_Label";
            this.Comments_Label.Size = new Size(56, 13);
            this.Comments_Label.TabIndex = 16;
            this.Comments_Label.Text = "Comments";
            // 
            // Comments_Box
            // 
            this.Comments_Box.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Comments_Box.Location = new Point(91, 182);
            this.Comments_Box.Name = "Comments_Box";
            this.Comments_Box.Size = new Size(357, 20);
            this.Comments_Box.TabIndex = 15;
            this.Comments_Box.TextChanged += new EventHandler(this.TextBox_TextChanged);
            // 
            // DocumentURL_Label
            // 
            this.DocumentURL_Label.AutoSize = true;
            this.DocumentURL_Label.Location = new Point(6, 158);
            this.DocumentURL_Label.Name = "DocumentURL_Label";
            this.DocumentURL_Label.Size = new Size(81, 13);
            this.DocumentURL_Label.TabIndex = 14;
            this.DocumentURL_Label.Text = "Document URL";
            // 
            // DocumentURL_Box
            // 
            this.DocumentURL_Box.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.DocumentURL_Box.Location = new Point(91, 155);
            this.DocumentURL_Box.Name = "DocumentURL_Box";
            this.DocumentURL_Box.Size = new Size(331, 20);
            this.DocumentURL_Box.TabIndex = 13;
            this.DocumentURL_Box.TextChanged += new EventHandler(this.TextBox_TextChanged);
            // 
            // NewVersion_Radio
            // 
            this.NewVersion_Radio.AutoSize = true;
            this.NewVersion_Radio.Location = new Point(9, 131);
            this.NewVersion_Radio.Name = "NewVersion_Radio";
            this.NewVersion_Radio.Size = new Size(248, 17);
            this.NewVersion_Radio.TabIndex = 12;
            this.NewVersion_Radio.TabStop = true;
            this.NewVersion_Radio.Text = "Save as a new version of an existing document";
            this.NewVersion_Radio.UseVisualStyleBackColor = true;
            this.NewVersion_Radio.CheckedChanged += new EventHandler(this.NewVersion_Radio_CheckedChanged);
            // 
            // NewDocument_Radio
            // 
            this.NewDocument_Radio.AutoSize = true;
            this.NewDocument_Radio.Location = new Point(9, 19);
            this.NewDocument_Radio.Name = "NewDocument_Radio";
            this.NewDocument_Radio.Size = new Size(146, 17);
            this.NewDocument_Radio.TabIndex = 5;
            this.NewDocument_Radio.TabStop = true;
            this.NewDocument_Radio.Text = "Save as a new document";
            this.NewDocument_Radio.UseVisualStyleBackColor = true;
            this.NewDocument_Radio.CheckedChanged += new EventHandler(this.NewDocument_Radio_CheckedChanged);
            // 
            // ReuseFolder_Checkbox
            // 
            this.ReuseFolder_Checkbox.AutoSize = true;
            this.ReuseFolder_Checkbox.Location = new Point(91, 98);
            this.ReuseFolder_Checkbox.Name = "ReuseFolder_Checkbox";
            this.ReuseFolder_Checkbox.Size = new Size(248, 17);
            this.ReuseFolder_Checkbox.TabIndex = 3;
            this.ReuseFolder_Checkbox.Text = "Reuse this folder for all documents in this batch";
            this.ReuseFolder_Checkbox.UseVisualStyleBackColor = true;
            // 
            // BrowseFolder_Button
            // 
            this.BrowseFolder_Button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.BrowseFolder_Button.Location = new Point(424, 72);
            this.BrowseFolder_Button.Name = "BrowseFolder_Button";
            this.BrowseFolder_Button.Size = new Size(24, 20);
            this.BrowseFolder_Button.TabIndex = 2;
            this.BrowseFolder_Button.Text = "...";
            this.toolTip1.SetToolTip(this.BrowseFolder_Button, "Browse for a folder to store the document.");
            this.BrowseFolder_Button.UseVisualStyleBackColor = true;
            this.BrowseFolder_Button.Click += new EventHandler(this.BrowseFolder_Button_Click);
            // 
            // Folder_Box
            // 
            this.Folder_Box.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Folder_Box.Location = new Point(91, 72);
            this.Folder_Box.Name = "Folder_Box";
            this.Folder_Box.Size = new Size(331, 20);
            this.Folder_Box.TabIndex = 1;
            this.Folder_Box.TextChanged += new EventHandler(this.TextBox_TextChanged);
            // 
            // Folder_Label
            // 
            this.Folder_Label.AutoSize = true;
            this.Folder_Label.Location = new Point(6, 75);
            this.Folder_Label.Name = "Folder_Label";
            this.Folder_Label.Size = new Size(36, 13);
            this.Folder_Label.TabIndex = 4;
            this.Folder_Label.Text = "Folder";
            // 
            // Title_Box
            // 
            this.Title_Box.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Title_Box.Location = new Point(91, 45);
            this.Title_Box.Name = "Title_Box";
            this.Title_Box.Size = new Size(357, 20);
            this.Title_Box.TabIndex = 0;
            this.Title_Box.TextChanged += new EventHandler(this.TextBox_TextChanged);
            // 
            // Title_Label
            // 
            this.Title_Label.AutoSize = true;
            this.Title_Label.Location = new Point(6, 48);
            this.Title_Label.Name = "Title_Label";
            this.Title_Label.Size = new Size(79, 13);
            this.Title_Label.TabIndex = 2;
            this.Title_Label.Text = "Document Title";
            // 
            // OutputProfile_Form
            // 
            this.AcceptButton = this.OK_Button;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.Cancel_Button;
            this.ClientSize = new Size(484, 291);
            this.Controls.Add(this.NewDocument_GroupBox);
            this.Controls.Add(this.OK_Button);
            this.Controls.Add(this.Cancel_Button);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximumSize = new Size(2000, 330);
            this.MinimumSize = new Size(500, 330);
            this.Name = "OutputProfile_Form";
            this.Text = "Document Details";
            this.Load += new EventHandler(this.SPOutputProfileDialog_Load);
            this.NewDocument_GroupBox.ResumeLayout(false);
            this.NewDocument_GroupBox.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
