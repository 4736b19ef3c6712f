using System.Drawing;
using System.Windows.Forms;

namespace PriraTor.Connectors.NetDocuments.UI.Forms
{
    partial class ChoosePropertyItemsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            lbxItems = new ListBox();
            lblFieldValue = new Label();
            btnSave = new Button();
            btnCancel = new Button();
            tbxFieldValue = new RichTextBox();
            SuspendLayout();
            // 
            // lbxItems
            // 
            lbxItems.Font = new Font("Consolas", 7.8F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lbxItems.FormattingEnabled = true;
            lbxItems.ItemHeight = 15;
            lbxItems.Location = new Point(9, 6);
            lbxItems.Name = "lbxItems";
            lbxItems.Size = new Size(504, 139);
            lbxItems.TabIndex = 0;
            lbxItems.DoubleClick += lbxItems_DoubleClick;
            // 
            // lblFieldValue
            // 
            lblFieldValue.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblFieldValue.AutoSize = true;
            lblFieldValue.Location = new Point(9, 179);
            lblFieldValue.Name = "lblFieldValue";
            lblFieldValue.Size = new Size(78, 17);
            lblFieldValue.TabIndex = 2;
            lblFieldValue.Text = "Field Value";
            // 
            // btnSave
            // 
            btnSave.Location = new Point(625, 66);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(92, 30);
            btnSave.TabIndex = 3;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += btnSave_Click;
            // 
            // btnCancel
            // 
            btnCancel.Location = new Point(625, 12);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(92, 30);
            btnCancel.TabIndex = 4;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // tbxFieldValue
            // 
            tbxFieldValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbxFieldValue.Font = new Font("Consolas", 7.8F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tbxFieldValue.Location = new Point(9, 199);
            tbxFieldValue.Multiline = false;
            tbxFieldValue.Name = "tbxFieldValue";
            tbxFieldValue.ScrollBars = RichTextBoxScrollBars.Horizontal;
            tbxFieldValue.Size = new Size(708, 24);
            tbxFieldValue.TabIndex = 5;
            tbxFieldValue.Text = "";
            tbxFieldValue.WordWrap = false;
            tbxFieldValue.TextChanged += tbxFieldValue_TextChanged;
            // 
            // ChoosePropertyItemsForm
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            ClientSize = new Size(728, 236);
            Controls.Add(tbxFieldValue);
            Controls.Add(btnCancel);
            Controls.Add(btnSave);
            Controls.Add(lblFieldValue);
            Controls.Add(lbxItems);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(506, 283);
            Name = "ChoosePropertyItemsForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "ChoosePropertyItemsForm";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListBox lbxItems;

        private System.Windows.Forms.Label lblFieldValue;

        private System.Windows.Forms.Button btnSave;

        private System.Windows.Forms.Button btnCancel;

        private System.Windows.Forms.RichTextBox tbxFieldValue;
    }
}
