/*
 * Provides a panel where the user picks a template from a drop-down list and fills in that
 * template's fields. Initialise stores the logger and client and fills the list, with a fixed "No
 * template assigned" entry first. Choosing an entry makes the selection handler fetch that
 * template's fields through the client and add one FieldPanel per field. GetTemplateFields then
 * reads the entered values back from those panels in the order they were added, and TemplateName
 * turns the fixed entry into an empty string.
 */
using PriraTor.Connectors.Laserfiche.Library;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Connectors.Laserfiche.Controls
{
    /// <summary>
    /// Panel to allow selection of the Template and entry of Template Fields for export to Laserfiche
    /// </summary>
    internal class TemplatePanel : UserControl
    {
        /// <summary>
        /// Sentinel shown as the first list entry; it is never passed to the client and maps to an
        /// empty TemplateName.
        /// </summary>
        private const string NO_TEMPLATE_ASSIGNED = "No template assigned";
        private ILogger _logger;
        private ILaserficheClient _connection;
        /// <summary>
        /// Fields of the selected template; null when no template is selected or the client
        /// returned none.
        /// </summary>
        private IEnumerable<TemplateFieldInfo> _templateFields;

        /// <summary>
        /// Constructor
        /// </summary>
        public TemplatePanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialise the panel
        /// </summary>
        /// <param name="logger">A logger for logging</param>
        /// <param name="connection">The connection to Laserfiche returned from a previous call to CreateConnection</param>
        /// <param name="template_names">The list of template names as returned from an earlier call to GetTemplateNames</param>
        /// <param name="default_template">The template previously selected so we can show it as the default</param>
        public void Initialise(ILogger logger, ILaserficheClient connection, IEnumerable<string> template_names, string default_template)
        {
            _logger = logger;
            // The client is stored before the list's text is set below, because setting it can
            // select an item and run the selection handler, which uses both the client and the
            // logger.
            _connection = connection;
            Template_Combo.Items.Add(NO_TEMPLATE_ASSIGNED);
            if (template_names != null)
                Template_Combo.Items.AddRange(template_names.ToArray());
            // On a DropDownList combo, setting Text selects the matching item if there is one; a
            // null or empty default selects the sentinel.
            Template_Combo.Text = !string.IsNullOrEmpty(default_template) ? default_template : NO_TEMPLATE_ASSIGNED;
        }

        /// <summary>
        /// Get the Template Name selected
        /// </summary>
        public string TemplateName
        {
            get { return (Template_Combo.Text != NO_TEMPLATE_ASSIGNED) ? Template_Combo.Text : ""; }
        }

        /// <summary>
        /// Handler for when the Template selection changes
        /// </summary>
        private void Template_Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                string template_name = (string)Template_Combo.SelectedItem;

                // The previous template's panels are removed and the table is hidden while it is
                // rebuilt. If anything below throws, the warning is logged and the table stays
                // hidden.
                TemplateFields_TableLayout.Controls.Clear();
                _templateFields = null;
                TemplateFields_TableLayout.Hide();

                if (template_name != NO_TEMPLATE_ASSIGNED)
                {
                    // Load the TemplateFields for the selected template
                    _templateFields = _connection.GetTemplateFields(template_name);

                    // A null result leaves the table empty but still shown.
                    if (_templateFields != null)
                    {
                        // Count() enumerates the field sequence an extra time, only for this log
                        // line.
                        _logger.LogInformation($"Building Template fields list. {_templateFields.Count()} fields found");

                        // Change all the rows to autosize
                        foreach (var row_style in TemplateFields_TableLayout.RowStyles)
                        {
                            ((RowStyle)row_style).SizeType = SizeType.AutoSize;
                        }

                        // The row styles were switched to AutoSize first, so the designer's single
                        // 100 percent row does not stretch. Each FieldPanel is then docked to the
                        // top and auto-sized, in the order the client returned the fields.
                        foreach (var field_info in _templateFields)
                        {
                            var field_panel = new FieldPanel(field_info);
                            TemplateFields_TableLayout.Controls.Add(field_panel);

                            field_panel.Dock = DockStyle.Top;
                            field_panel.AutoSize = true;
                        }
                    }
                }
                TemplateFields_TableLayout.Show();
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
            }
            finally
            {
                UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Get the List of FieldValues for the Panel
        /// </summary>
        public IEnumerable<FieldValue> GetTemplateFields()
        {
            // Walks the table's controls by index and casts each one to FieldPanel. The cast holds
            // because only FieldPanel controls are added to the table, and their order matches the
            // template's field order. With no template selected, the result is an empty list.
            int num_fields = TemplateFields_TableLayout.Controls.Count;
            var panel = new List<FieldValue>();
            for (int i = 0; i < num_fields; i++)
            {
                var field_panel = (FieldPanel)TemplateFields_TableLayout.Controls[i];
                panel.Add(new FieldValue()
                {
                    Name = field_panel.FieldInfo.Name,
                    Type = field_panel.FieldInfo.Type,
                    StringValues = field_panel.GetValues()
                });
            }
            return panel;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Title_Panel = new System.Windows.Forms.Panel();
            this.Header_TableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.Template_Combo = new System.Windows.Forms.ComboBox();
            this.Template_Label = new System.Windows.Forms.Label();
            this.TemplateFields_TableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.Title_Panel.SuspendLayout();
            this.Header_TableLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // Title_Panel
            // 
            this.Title_Panel.AutoSize = true;
            this.Title_Panel.BackColor = System.Drawing.Color.LightSteelBlue;
            this.Title_Panel.Controls.Add(this.Header_TableLayout);
            this.Title_Panel.Dock = System.Windows.Forms.DockStyle.Top;
            this.Title_Panel.ForeColor = System.Drawing.Color.Black;
            this.Title_Panel.Location = new System.Drawing.Point(0, 0);
            this.Title_Panel.Name = "Title_Panel";
            this.Title_Panel.Padding = new System.Windows.Forms.Padding(3);
            this.Title_Panel.Size = new System.Drawing.Size(558, 35);
            this.Title_Panel.TabIndex = 0;
            // 
            // Header_TableLayout
            // 
            this.Header_TableLayout.AutoSize = true;
            this.Header_TableLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Header_TableLayout.BackColor = System.Drawing.Color.Transparent;
            this.Header_TableLayout.ColumnCount = 2;
            this.Header_TableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Header_TableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Header_TableLayout.Controls.Add(this.Template_Combo, 1, 0);
            this.Header_TableLayout.Controls.Add(this.Template_Label, 0, 0);
            this.Header_TableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Header_TableLayout.ForeColor = System.Drawing.Color.Black;
            this.Header_TableLayout.Location = new System.Drawing.Point(3, 3);
            this.Header_TableLayout.Margin = new System.Windows.Forms.Padding(0);
            this.Header_TableLayout.Name = "Header_TableLayout";
            this.Header_TableLayout.RowCount = 1;
            this.Header_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Header_TableLayout.Size = new System.Drawing.Size(552, 29);
            this.Header_TableLayout.TabIndex = 1;
            // 
            // Template_Combo
            // 
            this.Template_Combo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Template_Combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Template_Combo.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Template_Combo.FormattingEnabled = true;
            this.Template_Combo.Location = new System.Drawing.Point(76, 3);
            this.Template_Combo.Name = "Template_Combo";
            this.Template_Combo.Size = new System.Drawing.Size(473, 23);
            this.Template_Combo.TabIndex = 3;
            this.Template_Combo.SelectedIndexChanged += new System.EventHandler(this.Template_Combo_SelectedIndexChanged);
            // 
            // Template_Label
            // 
            this.Template_Label.AutoSize = true;
            this.Template_Label.BackColor = System.Drawing.Color.Transparent;
            this.Template_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Template_Label.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Template_Label.ForeColor = System.Drawing.Color.Black;
            this.Template_Label.Location = new System.Drawing.Point(3, 0);
            this.Template_Label.Name = "Template_Label";
            this.Template_Label.Size = new System.Drawing.Size(67, 29);
            this.Template_Label.TabIndex = 2;
            this.Template_Label.Text = "Template:";
            this.Template_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TemplateFields_TableLayout
            // 
            this.TemplateFields_TableLayout.AutoSize = true;
            this.TemplateFields_TableLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TemplateFields_TableLayout.ColumnCount = 1;
            this.TemplateFields_TableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TemplateFields_TableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TemplateFields_TableLayout.Location = new System.Drawing.Point(0, 35);
            this.TemplateFields_TableLayout.Name = "TemplateFields_TableLayout";
            this.TemplateFields_TableLayout.RowCount = 1;
            this.TemplateFields_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TemplateFields_TableLayout.Size = new System.Drawing.Size(558, 3);
            this.TemplateFields_TableLayout.TabIndex = 1;
            // 
            // TemplatePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.TemplateFields_TableLayout);
            this.Controls.Add(this.Title_Panel);
            this.ForeColor = System.Drawing.Color.Black;
            this.MinimumSize = new System.Drawing.Size(200, 38);
            this.Name = "TemplatePanel";
            this.Size = new System.Drawing.Size(558, 38);
            this.Title_Panel.ResumeLayout(false);
            this.Title_Panel.PerformLayout();
            this.Header_TableLayout.ResumeLayout(false);
            this.Header_TableLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel Title_Panel;
        private System.Windows.Forms.TableLayoutPanel Header_TableLayout;
        private System.Windows.Forms.ComboBox Template_Combo;
        private System.Windows.Forms.Label Template_Label;
        private System.Windows.Forms.TableLayoutPanel TemplateFields_TableLayout;
    }
}
