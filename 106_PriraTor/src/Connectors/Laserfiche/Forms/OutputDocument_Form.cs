/*
 * Shows a dialog that saves a local file into a repository reached through the client, either as a
 * new document in a chosen folder or as a new revision of an existing document. ShowDialog copies
 * the caller's context, client, settings and reference collection into fields, then fills the
 * name, folder, volume, template and tag controls from the client before showing the form.
 * Changing the folder asks the repository again and enables the Fields and Tags tabs only when the
 * path names a folder. OK stays disabled until both name and folder are non-empty. On OK,
 * CreateDocument builds the options from the controls, uploads through the client and, on success,
 * records the new entry ID in the document references.
 */
using PriraTor.Connectors.Laserfiche.Controls;
using PriraTor.Connectors.Laserfiche.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;
using System.Drawing;
// The form's sizes are Windows Forms sizes (the client SDK has a Size of its own).
using Size = System.Drawing.Size;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace PriraTor.Connectors.Laserfiche.Forms
{
    internal class OutputDocument_Form : Form
    {
        private const string NO_TEMPLATE_ASSIGNED = "No template assigned";
        /// <summary>
        /// Shown as the first volume choice; GetSelectedVolumeName turns it back into an empty
        /// volume name, so this text is never sent to the client as a volume.
        /// </summary>
        private const string DEFAULT_FOLDER_VOLUME = "<Use parent folder's default volume>";

        /// <summary>
        /// These four fields are set only by the ShowDialog overload below, and the event handlers
        /// read them, so the form has to be opened through that overload.
        /// </summary>
        private IContext _context;
        private ILaserficheClient _connection;
        private FormSettings _formSettings;
        private IDocumentReferenceCollection _documentReferences;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Button OK_Button;
        private Button Cancel_Button;
        private Label Name_Label;
        private TextBox Name_Texbox;
        private TabControl tabControl1;
        private TabPage General_Tab;
        private ComboBox Volume_Combo;
        private Button Browse_Button;
        private TextBox Folder_Textbox;
        private Label Volume_Label;
        private Label Folder_Label;
        private TabPage Fields_Tab;
        private TabPage Tags_Tab;
        private TemplatePanel TemplateFields_Control;
        private DataGridView Tags_DataGridView;
        private DataGridViewCheckBoxColumn Check_Column;
        private DataGridViewTextBoxColumn Name_Column;
        private DataGridViewTextBoxColumn Description_Column;
        private DataGridViewTextBoxColumn Comments_Column;

        /// <summary>
        /// Supplied by the caller; ShowDialog reads the default path, volume and template and the
        /// document path, and CreateDocument uploads the file at DocumentPath.
        /// </summary>
        internal class FormSettings
        {
            public string DefaultEntryPath { get; set; }

            public string DefaultVolume { get; set; }

            public string DefaultTemplate { get; set; }

            public string DocumentPath { get; set; }

            public bool GenerateSearchableText { get; set; }

            public bool IsElectronicFile { get; set; }
        }

        internal OutputDocument_Form()
        {
            InitializeComponent();
        }

        public DialogResult ShowDialog(IContext context, ILaserficheClient connection, FormSettings form_settings, IDocumentReferenceCollection document_references)
        {
            // Assigned first because setting Folder_Textbox.Text below raises TextChanged, and
            // UpdateTabs then calls _connection and logs its failures through _context.
            _context = context;
            _connection = connection;
            _formSettings = form_settings;
            _documentReferences = document_references;

            // Name
            Name_Texbox.Text = Path.GetFileNameWithoutExtension(_formSettings.DocumentPath);

            // General..
            Folder_Textbox.Text = _formSettings.DefaultEntryPath;

            // Volume...
            Volume_Combo.Items.Clear();
            // Clearing before adding keeps the sentinel as the only first entry even though the
            // designer already put one in the list.
            Volume_Combo.Items.Add(DEFAULT_FOLDER_VOLUME);
            var volume_names = _connection.GetVolumeNames();
            if (volume_names != null)
            {
                Volume_Combo.Items.AddRange(volume_names.ToArray());
            }
            // An empty or null default volume falls back to the sentinel.
            Volume_Combo.Text = !string.IsNullOrEmpty(_formSettings.DefaultVolume) ? _formSettings.DefaultVolume : DEFAULT_FOLDER_VOLUME;

            // Fields..
            var template_names = _connection.GetTemplateNames() ?? Enumerable.Empty<string>();
            TemplateFields_Control.Initialise(_context.Logger, _connection, template_names, _formSettings.DefaultTemplate);

            // Tags...
            Tags_DataGridView.Rows.Clear();
            var tag_infos = _connection.GetAllTags();
            if (tag_infos != null)
            {
                foreach (TagInfo info in tag_infos)
                {
                    // Each tag row starts unchecked; only three values are given, so the Comments
                    // column stays empty.
                    Tags_DataGridView.Rows.Add(false, info.Name, info.Description);
                }
            }

            // Sets the OK state from the prefilled name and folder; an empty DocumentPath or
            // DefaultEntryPath leaves OK disabled.
            UpdateOKButton();

            return ShowDialog();
        }

        private System.Collections.Generic.IEnumerable<string> GetCheckedTagNames()
        {
            var output = new System.Collections.Generic.List<string>();

            foreach (DataGridViewRow row in Tags_DataGridView.Rows)
            {
                var check_cell = (DataGridViewCheckBoxCell)row.Cells[0];
                // A row counts only when its cell holds the column's TrueValue; rows still holding
                // the initial false are skipped. Cells 0 and 1 follow the column order check, then
                // tag name.
                if (check_cell.Value == check_cell.TrueValue)
                {
                    output.Add((string)row.Cells[1].Value);
                }
            }

            return output.ToArray();
        }

        private string GetSelectedVolumeName()
        {
            if (Volume_Combo.Text == DEFAULT_FOLDER_VOLUME)
            {
                return "";
            }
            return Volume_Combo.Text;
        }

        /// <summary>
        /// The dialog closes only when the upload succeeds; on failure the error has already been
        /// shown and the user can change the inputs and try again.
        /// </summary>
        private void OK_Button_Click(object sender, EventArgs e)
        {
            if (CreateDocument())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private bool CreateDocument()
        {
            var output = false;
            EntryInfo created_entry = null;
            string output_message = "";

            var folder_path = Folder_Textbox.Text;

            var create_options = new CreateDocumentOptions();
            create_options.DocumentName = Name_Texbox.Text;
            create_options.VolumeName = GetSelectedVolumeName();
            // Lets the client rename the document on its own instead of rejecting a name that may
            // already be taken.
            create_options.AutoRename = true;

            try
            {
                // Tag names..
                if (tabControl1.Controls["Tags_Tab"].Enabled)
                {
                    // Tags are sent only while the Tags tab is enabled, and UpdateTabs enables it
                    // only when the folder path names a folder.
                    create_options.TagNames = GetCheckedTagNames();
                    _context.Logger.LogInformation("Tags: " + string.Join(" || ", create_options.TagNames));
                }

                // Fields..
                if (tabControl1.Controls["Fields_Tab"].Enabled)
                {
                    var template_name = TemplateFields_Control.TemplateName;
                    _context.Logger.LogInformation("Template: " + template_name);

                    if (!string.IsNullOrEmpty(template_name))
                    {
                        var field_values = TemplateFields_Control.GetTemplateFields();
                        foreach (var fv in field_values)
                        {
                            _context.Logger.LogDebug("Field: " + fv.Name + ", Values = '" + string.Join(" || ", fv.StringValues) + "'");
                        }

                        // Runs before the template is put on the options; if it throws, the catch
                        // below shows the message and nothing is uploaded.
                        _connection.ValidateFieldValues(template_name, field_values);

                        create_options.TemplateName = template_name;
                        create_options.FieldValues = field_values;
                    }
                }

                // Create the Entry...
                // Get the Entry at that path...
                var entry = _connection.GetEntryByPath(folder_path, false);
                // A path naming a document gets a new revision of that document; any other entry
                // type is used as the parent of a new document.
                if (entry.EntryType == EntryTypes.Document)
                {
                    output = _connection.UploadRevision(entry.ID, _formSettings.DocumentPath, create_options, out created_entry, out output_message);
                }
                else
                {
                    output = _connection.CreateDocument(entry.ID, _formSettings.DocumentPath, create_options, out created_entry, out output_message);
                }

                if (output)
                {
                    _context.Logger.LogInformation("Updating document reference");
                    // The new ID as text fills three value slots of a DOCID reference typed as a
                    // number; for example, ID 1234 gives "1234" three times.
                    _documentReferences.Add("DOCID", "Document ID", created_entry.ID.ToString(), created_entry.ID.ToString(), created_entry.ID.ToString(), DocumentReferenceTypes.Number);
                }
                else
                {
                    _context.Logger.LogWarning("CreateDocument Failed: {error_message}", output_message);
                    MessageBox.Show(output_message, "Upload Error:", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch(Exception ex)
            {
                // Any exception, including from the path lookup or validation, is shown, and false
                // keeps the dialog open.
                MessageBox.Show(ex.Message, "Upload Error:", MessageBoxButtons.OK, MessageBoxIcon.Error);
                output = false;
            }

            return output;
        }

        private void Cance_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void UpdateOKButton()
        {
            // For example, a name of "Report" with an empty folder leaves OK disabled.
            OK_Button.Enabled = !string.IsNullOrEmpty(Name_Texbox.Text) && !string.IsNullOrEmpty(Folder_Textbox.Text);
        }

        /// <summary>
        /// Folder_Textbox is read-only, so this runs only when ShowDialog or the Browse button sets
        /// the text.
        /// </summary>
        private void Folder_Textbox_TextChanged(object sender, EventArgs e)
        {
            UpdateTabs();
            UpdateOKButton();
        }

        private void UpdateTabs()
        {
            try
            {
                // Trailing backslashes are trimmed before lookup, so "\Inbox\" is looked up as
                // "\Inbox". On an exception the tabs keep their previous state and the error is
                // only logged.
                var path = Folder_Textbox.Text.TrimEnd('\\');
                var entry = _connection.GetEntryByPath(path, false);
                var enable = entry.EntryType == EntryTypes.Folder;
                TemplateFields_Control.Visible = enable;
                Tags_DataGridView.Visible = enable;
                tabControl1.Controls["Fields_Tab"].Enabled = enable;
                tabControl1.Controls["Tags_Tab"].Enabled = enable;
            }
            catch (Exception ex)
            {
                _context.Logger.LogWarning(ex, ex.ToString());
            }
        }

        private void Name_Texbox_TextChanged(object sender, EventArgs e)
        {
            UpdateOKButton();
        }

        private void Browse_Button_Click(object sender, EventArgs e)
        {
            using (BrowseFolder_Form browse_form = new BrowseFolder_Form())
            {
                // On OK, the selected item's full path goes into Folder_Textbox, which raises
                // TextChanged and so updates the tabs and the OK button.
                if (browse_form.ShowDialog("", _connection, true) == DialogResult.OK)
                {
                    Folder_Textbox.Text = browse_form.SelectedItemInfo.FullPath;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Check_Column's TrueValue of "true" and its place before the tag name column are what
        /// GetCheckedTagNames relies on. The volume list is a drop-down list, so only the volumes
        /// in it can be picked.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OutputDocument_Form));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.OK_Button = new Button();
            this.Cancel_Button = new Button();
            this.Name_Label = new Label();
            this.Name_Texbox = new TextBox();
            this.tabControl1 = new TabControl();
            this.General_Tab = new TabPage();
            this.Volume_Combo = new ComboBox();
            this.Browse_Button = new Button();
            this.Folder_Textbox = new TextBox();
            this.Volume_Label = new Label();
            this.Folder_Label = new Label();
            this.Fields_Tab = new TabPage();
            this.TemplateFields_Control = new TemplatePanel();
            this.Tags_Tab = new TabPage();
            this.Tags_DataGridView = new DataGridView();
            this.Check_Column = new DataGridViewCheckBoxColumn();
            this.Name_Column = new DataGridViewTextBoxColumn();
            this.Description_Column = new DataGridViewTextBoxColumn();
            this.Comments_Column = new DataGridViewTextBoxColumn();
            this.tableLayoutPanel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.General_Tab.SuspendLayout();
            this.Fields_Tab.SuspendLayout();
            this.Tags_Tab.SuspendLayout();
            ((ISupportInitialize)(this.Tags_DataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.OK_Button, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.Cancel_Button, 1, 0);
            this.tableLayoutPanel1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tableLayoutPanel1.Location = new Point(211, 339);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new Size(176, 31);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // OK_Button
            // 
            this.OK_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.OK_Button.Location = new Point(3, 3);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new Size(82, 25);
            this.OK_Button.TabIndex = 0;
            this.OK_Button.Text = "OK";
            this.OK_Button.UseVisualStyleBackColor = true;
            this.OK_Button.Click += new EventHandler(this.OK_Button_Click);
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Cancel_Button.Location = new Point(91, 3);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new Size(82, 25);
            this.Cancel_Button.TabIndex = 1;
            this.Cancel_Button.Text = "Cancel";
            this.Cancel_Button.UseVisualStyleBackColor = true;
            this.Cancel_Button.Click += new EventHandler(this.Cance_Button_Click);
            // 
            // Name_Label
            // 
            this.Name_Label.AutoSize = true;
            this.Name_Label.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name_Label.Location = new Point(12, 15);
            this.Name_Label.Name = "Name_Label";
            this.Name_Label.Size = new Size(42, 15);
            this.Name_Label.TabIndex = 1;
            this.Name_Label.Text = "Name:";
            // 
            // Name_Texbox
            // 
            this.Name_Texbox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Name_Texbox.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name_Texbox.Location = new Point(60, 12);
            this.Name_Texbox.Name = "Name_Texbox";
            this.Name_Texbox.Size = new Size(330, 23);
            this.Name_Texbox.TabIndex = 0;
            this.Name_Texbox.TextChanged += new EventHandler(this.Name_Texbox_TextChanged);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tabControl1.Controls.Add(this.General_Tab);
            this.tabControl1.Controls.Add(this.Fields_Tab);
            this.tabControl1.Controls.Add(this.Tags_Tab);
            this.tabControl1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tabControl1.Location = new Point(12, 45);
            this.tabControl1.Margin = new Padding(0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(375, 292);
            this.tabControl1.TabIndex = 3;
            // 
            // General_Tab
            // 
            this.General_Tab.BackColor = Color.White;
            this.General_Tab.Controls.Add(this.Volume_Combo);
            this.General_Tab.Controls.Add(this.Browse_Button);
            this.General_Tab.Controls.Add(this.Folder_Textbox);
            this.General_Tab.Controls.Add(this.Volume_Label);
            this.General_Tab.Controls.Add(this.Folder_Label);
            this.General_Tab.Location = new Point(4, 24);
            this.General_Tab.Margin = new Padding(0);
            this.General_Tab.Name = "General_Tab";
            this.General_Tab.Padding = new Padding(10);
            this.General_Tab.Size = new Size(367, 264);
            this.General_Tab.TabIndex = 0;
            this.General_Tab.Text = "General";
            // 
            // Volume_Combo
            // 
            this.Volume_Combo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Volume_Combo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Volume_Combo.FormattingEnabled = true;
            this.Volume_Combo.Items.AddRange(new object[] { DEFAULT_FOLDER_VOLUME });
            this.Volume_Combo.Location = new Point(17, 86);
            this.Volume_Combo.Name = "Volume_Combo";
            this.Volume_Combo.Size = new Size(259, 23);
            this.Volume_Combo.TabIndex = 4;
            // 
            // Browse_Button
            // 
            this.Browse_Button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.Browse_Button.Location = new Point(282, 29);
            this.Browse_Button.Name = "Browse_Button";
            this.Browse_Button.Size = new Size(75, 23);
            this.Browse_Button.TabIndex = 2;
            this.Browse_Button.Text = "Browse...";
            this.Browse_Button.UseVisualStyleBackColor = true;
            this.Browse_Button.Click += new EventHandler(this.Browse_Button_Click);
            // 
            // Folder_Textbox
            // 
            this.Folder_Textbox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Folder_Textbox.Location = new Point(17, 29);
            this.Folder_Textbox.Name = "Folder_Textbox";
            this.Folder_Textbox.ReadOnly = true;
            this.Folder_Textbox.Size = new Size(259, 23);
            this.Folder_Textbox.TabIndex = 1;
            this.Folder_Textbox.TextChanged += new EventHandler(this.Folder_Textbox_TextChanged);
            // 
            // Volume_Label
            // 
            this.Volume_Label.AutoSize = true;
            this.Volume_Label.Location = new Point(13, 68);
            this.Volume_Label.Name = "Volume_Label";
            this.Volume_Label.Size = new Size(50, 15);
            this.Volume_Label.TabIndex = 3;
            this.Volume_Label.Text = "Volume:";
            // 
            // Folder_Label
            // 
            this.Folder_Label.AutoSize = true;
            this.Folder_Label.Location = new Point(13, 10);
            this.Folder_Label.Name = "Folder_Label";
            this.Folder_Label.Size = new Size(43, 15);
            this.Folder_Label.TabIndex = 0;
            this.Folder_Label.Text = "Folder:";
            // 
            // Fields_Tab
            // 
            this.Fields_Tab.AutoScroll = true;
            this.Fields_Tab.Controls.Add(this.TemplateFields_Control);
            this.Fields_Tab.Location = new Point(4, 24);
            this.Fields_Tab.Name = "Fields_Tab";
            this.Fields_Tab.Padding = new Padding(10);
            this.Fields_Tab.Size = new Size(367, 264);
            this.Fields_Tab.TabIndex = 1;
            this.Fields_Tab.Text = "Fields";
            this.Fields_Tab.UseVisualStyleBackColor = true;
            // 
            // TemplateFields_Control
            // 
            this.TemplateFields_Control.AutoSize = true;
            this.TemplateFields_Control.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.TemplateFields_Control.BackColor = Color.Transparent;
            this.TemplateFields_Control.BorderStyle = BorderStyle.FixedSingle;
            this.TemplateFields_Control.Dock = DockStyle.Top;
            this.TemplateFields_Control.ForeColor = Color.Black;
            this.TemplateFields_Control.Location = new Point(10, 10);
            this.TemplateFields_Control.MinimumSize = new Size(233, 30);
            this.TemplateFields_Control.Name = "TemplateFields_Control";
            this.TemplateFields_Control.Size = new Size(347, 37);
            this.TemplateFields_Control.TabIndex = 0;
            // 
            // Tags_Tab
            // 
            this.Tags_Tab.Controls.Add(this.Tags_DataGridView);
            this.Tags_Tab.Location = new Point(4, 24);
            this.Tags_Tab.Margin = new Padding(0);
            this.Tags_Tab.Name = "Tags_Tab";
            this.Tags_Tab.Size = new Size(367, 264);
            this.Tags_Tab.TabIndex = 2;
            this.Tags_Tab.Text = "Tags";
            this.Tags_Tab.UseVisualStyleBackColor = true;
            // 
            // Tags_DataGridView
            // 
            this.Tags_DataGridView.AllowUserToAddRows = false;
            this.Tags_DataGridView.AllowUserToDeleteRows = false;
            this.Tags_DataGridView.AllowUserToResizeRows = false;
            this.Tags_DataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.Tags_DataGridView.BackgroundColor = Color.White;
            this.Tags_DataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.Tags_DataGridView.Columns.AddRange(new DataGridViewColumn[] {
                this.Check_Column,
                this.Name_Column,
                this.Description_Column,
                this.Comments_Column});
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Window;
            dataGridViewCellStyle1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Window;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
            this.Tags_DataGridView.DefaultCellStyle = dataGridViewCellStyle1;
            this.Tags_DataGridView.Dock = DockStyle.Fill;
            this.Tags_DataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
            this.Tags_DataGridView.GridColor = Color.White;
            this.Tags_DataGridView.Location = new Point(0, 0);
            this.Tags_DataGridView.Margin = new Padding(0);
            this.Tags_DataGridView.MultiSelect = false;
            this.Tags_DataGridView.Name = "Tags_DataGridView";
            this.Tags_DataGridView.RowHeadersVisible = false;
            this.Tags_DataGridView.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.Tags_DataGridView.ShowCellErrors = false;
            this.Tags_DataGridView.ShowEditingIcon = false;
            this.Tags_DataGridView.ShowRowErrors = false;
            this.Tags_DataGridView.Size = new Size(367, 264);
            this.Tags_DataGridView.TabIndex = 1;
            // 
            // Check_Column
            // 
            this.Check_Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.Check_Column.FalseValue = "false";
            this.Check_Column.FillWeight = 101.5228F;
            this.Check_Column.HeaderText = "";
            this.Check_Column.IndeterminateValue = "false";
            this.Check_Column.Name = "Check_Column";
            this.Check_Column.Resizable = DataGridViewTriState.False;
            this.Check_Column.TrueValue = "true";
            this.Check_Column.Width = 40;
            // 
            // Name_Column
            // 
            this.Name_Column.FillWeight = 99.49239F;
            this.Name_Column.HeaderText = "Tag";
            this.Name_Column.Name = "Name_Column";
            this.Name_Column.ReadOnly = true;
            // 
            // Description_Column
            // 
            this.Description_Column.FillWeight = 99.49239F;
            this.Description_Column.HeaderText = "Description";
            this.Description_Column.Name = "Description_Column";
            this.Description_Column.ReadOnly = true;
            // 
            // Comments_Column
            // 
            this.Comments_Column.FillWeight = 99.49239F;
            this.Comments_Column.HeaderText = "Comments";
            this.Comments_Column.Name = "Comments_Column";
            this.Comments_Column.ReadOnly = true;
            // 
            // OutputDocument_Form
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(399, 382);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.Name_Texbox);
            this.Controls.Add(this.Name_Label);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new Size(415, 420);
            this.Name = "OutputDocument_Form";
            this.Text = "Save Document";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.General_Tab.ResumeLayout(false);
            this.General_Tab.PerformLayout();
            this.Fields_Tab.ResumeLayout(false);
            this.Fields_Tab.PerformLayout();
            this.Tags_Tab.ResumeLayout(false);
            ((ISupportInitialize)(this.Tags_DataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
