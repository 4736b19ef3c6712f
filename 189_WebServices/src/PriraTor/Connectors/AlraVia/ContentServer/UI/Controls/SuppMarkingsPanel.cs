/*
 * A WinForms panel lets the user move supplemental markings between an "available" list and a
 * "selected" list, and then writes the chosen codes to a document. Initialise loads one user's
 * markings from the security clearance client into the available list. The two arrow buttons move
 * items between the lists, so the lists share one set of SuppMarkingInfo objects. SelectedItems
 * reads the selected list, and AddSuppMarkingsToDocument sends those items' SuppMark codes to the
 * client. Call Initialise first, because otherwise both lists are empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AlraVia.ContentServer.UI.Controls
{
    public class SuppMarkingsPanel : UserControl
    {
        /// <summary>
        /// This prefix is added to the text of every error message box, so the user can tell which
        /// control failed.
        /// </summary>
        private const string MODULE_NAME = "SupplementalMarkingsPanel";

        private readonly ILogger _logger;
        private readonly ISecurityClearanceClient _client;

        private IContainer components;
        private Button Add_Button;
        private Button Remove_Button;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private ListBox Selected_ListBox;
        private ListBox Available_ListBox;

        public SuppMarkingsPanel(ILogger logger, ISecurityClearanceClient client)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _client = client ?? throw new ArgumentNullException(nameof(client));
            InitializeComponent();
        }

        /// <summary>
        /// The property builds a new array on each call, in the selected list's sorted order. An
        /// empty list gives an empty array, not null. The cast expects every item to be a
        /// SuppMarkingInfo, which holds because items only arrive from Initialise and move between
        /// the lists.
        /// </summary>
        public SuppMarkingInfo[] SelectedItems
        {
            get
            {
                List<SuppMarkingInfo> items = new();

                if (Selected_ListBox.Items.Count > 0)
                {
                    for (int i = 0; i < Selected_ListBox.Items.Count; i++)
                    {
                        var item = (SuppMarkingInfo)Selected_ListBox.Items[i];
                        items.Add(item);
                    }
                }

                return items.ToArray();
            }
        }

        /// <summary>
        /// Initialise the control on the given User ID.
        /// </summary>
        /// <param name="user_id"></param>
        public void Initialise(long user_id)
        {
            try
            {
                // Both lists are reset before the call, so markings picked for an earlier user
                // never stay selected.
                Selected_ListBox.Items.Clear();
                Available_ListBox.Items.Clear();

                // The call blocks the calling thread until the client answers. A failed result and
                // an exception both end in a message box, so Initialise never throws and the
                // available list stays empty.
                var result = _client.GetUserSupplementalMarkingsAsync(user_id).GetAwaiter().GetResult();

                if (result.Success)
                {
                    // Each item is shown by its Text property, because DisplayMember is set to
                    // "Text".
                    Available_ListBox.Items.AddRange(result.Value.ToArray());
                }
                else
                {
                    MessageBox.Show(string.Format("{0}: {1}", MODULE_NAME, result.ErrorMessage), "Unable to SecurityClearance Supplemental Markings");
                }
            }
            catch (Exception ex)
            {
                string message = string.Format("Unable to SecurityClearance Supplemental Markings");
                MessageBox.Show(string.Format("{0}: {1}", MODULE_NAME,ex.Message), message);
            }
        }

        /// <summary>
        /// Sets th selected Supplemental Markings on the given document.
        /// </summary>
        /// <param name="document_id"></param>
        /// <exception cref="Exception"></exception>
        public void AddSuppMarkingsToDocument(long document_id)
        {
            var selectedItems = SelectedItems;
            // The codes are collected in the selected list's order. With nothing selected, the
            // client is still called with an empty list.
            List<string> values = new();

            if (selectedItems != null)
            {
                foreach(var item in selectedItems)
                {
                    _logger.LogInformation("Adding Supplemental Marking code of '{0}' to document", item.SuppMark);
                    values.Add(item.SuppMark);
                }
            }

            // Unlike Initialise, a failure here throws to the caller instead of showing a message
            // box. For the codes A and B, the log and the error message both read "A;B".
            var result = _client.SetSupplementalMarkingsOnDocumentAsync(document_id, values).GetAwaiter().GetResult();
            
            if (result.Success)
            {
                _logger.LogInformation("Added Supplemental Markings '{0}' to document", string.Join(";", values));
            }
            else
            {
                throw new Exception(string.Format("Unable to set Supplemental Markings '{0}' on document!\nError: {1}",
                                                    string.Join(";", values), result.ErrorMessage));
            }
        }

        /// <summary>
        /// Adds a Supp Marking from the Available List Box to the Selected list box
        /// </summary>
        private void Add_Button_Click(object sender, EventArgs e)
        {
            // When nothing is highlighted, the click does nothing.
            if (Available_ListBox.SelectedItem != null)
            {
                // The item is added before it is removed, because after Remove the SelectedItem
                // would be null and nothing would be moved.
                Selected_ListBox.Items.Add(Available_ListBox.SelectedItem);
                Available_ListBox.Items.Remove(Available_ListBox.SelectedItem);
            }
        }

        /// <summary>
        /// Removes a Supp Marking from the Selected List Box and adds it back to the Available list box
        /// </summary>
        private void Remove_Button_Click(object sender, EventArgs e)
        {
            if (Selected_ListBox.SelectedItem != null)
            {
                // This is the same add-then-remove order as the Add button uses, for the same
                // reason.
                Available_ListBox.Items.Add(Selected_ListBox.SelectedItem);
                Selected_ListBox.Items.Remove(Selected_ListBox.SelectedItem);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The layout has three columns: the available list on the left, an auto-sized column for
        /// the buttons in the middle, and the selected list on the right. The two list columns
        /// split the remaining width 50/50, and both lists are Sorted.
        /// </summary>
        private void InitializeComponent()
        {
            Add_Button = new Button();
            Remove_Button = new Button();
            tableLayoutPanel1 = new TableLayoutPanel();
            Selected_ListBox = new ListBox();
            Available_ListBox = new ListBox();
            tableLayoutPanel2 = new TableLayoutPanel();
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            SuspendLayout();
            // 
            // Add_Button
            // 
            Add_Button.BackColor = SystemColors.Control;
            Add_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Add_Button.ForeColor = Color.Black;
            Add_Button.Location = new Point(1, 1);
            Add_Button.Margin = new Padding(1);
            Add_Button.Name = "Add_Button";
            Add_Button.Size = new Size(30, 23);
            Add_Button.TabIndex = 48;
            Add_Button.Text = ">";
            Add_Button.UseVisualStyleBackColor = true;
            Add_Button.Click += new EventHandler(Add_Button_Click);
            // 
            // Remove_Button
            // 
            Remove_Button.BackColor = SystemColors.Control;
            Remove_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Remove_Button.ForeColor = Color.Black;
            Remove_Button.Location = new Point(1, 26);
            Remove_Button.Margin = new Padding(1);
            Remove_Button.Name = "Remove_Button";
            Remove_Button.Size = new Size(30, 23);
            Remove_Button.TabIndex = 49;
            Remove_Button.Text = "<";
            Remove_Button.UseVisualStyleBackColor = true;
            Remove_Button.Click += new EventHandler(Remove_Button_Click);
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(Selected_ListBox, 2, 0);
            tableLayoutPanel1.Controls.Add(Available_ListBox, 0, 0);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 1, 0);
            tableLayoutPanel1.Dock = DockStyle.Top;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new Size(377, 70);
            tableLayoutPanel1.TabIndex = 50;
            // 
            // Selected_ListBox
            // 
            Selected_ListBox.DisplayMember = "Text";
            Selected_ListBox.Dock = DockStyle.Fill;
            Selected_ListBox.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Selected_ListBox.ForeColor = Color.Black;
            Selected_ListBox.FormattingEnabled = true;
            Selected_ListBox.ItemHeight = 15;
            Selected_ListBox.Location = new Point(207, 3);
            Selected_ListBox.Name = "Selected_ListBox";
            Selected_ListBox.Size = new Size(167, 64);
            Selected_ListBox.Sorted = true;
            Selected_ListBox.TabIndex = 53;
            // 
            // Available_ListBox
            // 
            Available_ListBox.DisplayMember = "Text";
            Available_ListBox.Dock = DockStyle.Fill;
            Available_ListBox.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Available_ListBox.ForeColor = Color.Black;
            Available_ListBox.FormattingEnabled = true;
            Available_ListBox.ItemHeight = 15;
            Available_ListBox.Location = new Point(3, 3);
            Available_ListBox.Name = "Available_ListBox";
            Available_ListBox.Size = new Size(166, 64);
            Available_ListBox.Sorted = true;
            Available_ListBox.TabIndex = 52;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.Anchor = AnchorStyles.None;
            tableLayoutPanel2.AutoSize = true;
            tableLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel2.ColumnCount = 1;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.Controls.Add(Add_Button, 0, 0);
            tableLayoutPanel2.Controls.Add(Remove_Button, 0, 1);
            tableLayoutPanel2.Location = new Point(172, 10);
            tableLayoutPanel2.Margin = new Padding(0);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 2;
            tableLayoutPanel2.RowStyles.Add(new RowStyle());
            tableLayoutPanel2.RowStyles.Add(new RowStyle());
            tableLayoutPanel2.Size = new Size(32, 50);
            tableLayoutPanel2.TabIndex = 51;
            // 
            // SuppMarkingsPanel
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "SuppMarkingsPanel";
            Size = new Size(377, 71);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
