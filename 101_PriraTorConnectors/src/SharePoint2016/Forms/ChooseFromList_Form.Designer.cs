namespace PriraTor.Connectors.SharePoint2016.Forms
{
    partial class ChooseFromList_Form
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseFromList_Form));
            Cancel_Button = new System.Windows.Forms.Button();
            OK_Button = new System.Windows.Forms.Button();
            Items_Box = new System.Windows.Forms.ListBox();
            Filter_Box = new System.Windows.Forms.TextBox();
            ClearFilter_Button = new System.Windows.Forms.Button();
            Filter_Timer = new System.Windows.Forms.Timer();
            toolTip = new System.Windows.Forms.ToolTip();
            Description_Label = new System.Windows.Forms.Label();
            FieldName_Label = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // Cancel_Button
            // 
            Cancel_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Cancel_Button.Location = new System.Drawing.Point(172, 314);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(75, 23);
            Cancel_Button.TabIndex = 2;
            Cancel_Button.Text = "Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            OK_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            OK_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            OK_Button.Location = new System.Drawing.Point(91, 314);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(75, 23);
            OK_Button.TabIndex = 1;
            OK_Button.Text = "OK";
            OK_Button.UseVisualStyleBackColor = true;
            // 
            // Items_Box
            // 
            Items_Box.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            Items_Box.FormattingEnabled = true;
            Items_Box.Location = new System.Drawing.Point(12, 62);
            Items_Box.Name = "Items_Box";
            Items_Box.Size = new System.Drawing.Size(234, 212);
            Items_Box.TabIndex = 0;
            Items_Box.DrawItem += Items_Box_DrawItem;
            Items_Box.SelectedIndexChanged += Items_Box_SelectedIndexChanged;
            Items_Box.DoubleClick += Items_Box_DoubleClick;
            // 
            // Filter_Box
            // 
            Filter_Box.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            Filter_Box.Location = new System.Drawing.Point(12, 37);
            Filter_Box.Name = "Filter_Box";
            Filter_Box.Size = new System.Drawing.Size(154, 20);
            Filter_Box.TabIndex = 3;
            toolTip.SetToolTip(Filter_Box, "Filter the list items by typing a search term here");
            Filter_Box.TextChanged += Filter_Box_TextChanged;
            Filter_Box.Enter += Filter_Box_Enter;
            Filter_Box.KeyDown += Filter_Box_KeyDown;
            Filter_Box.Leave += Filter_Box_Leave;
            // 
            // ClearFilter_Button
            // 
            ClearFilter_Button.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            ClearFilter_Button.Enabled = false;
            ClearFilter_Button.Location = new System.Drawing.Point(172, 35);
            ClearFilter_Button.Name = "ClearFilter_Button";
            ClearFilter_Button.Size = new System.Drawing.Size(75, 23);
            ClearFilter_Button.TabIndex = 4;
            ClearFilter_Button.Text = "Clear Filter";
            toolTip.SetToolTip(ClearFilter_Button, "Clear the list filter, displaying all available items");
            ClearFilter_Button.UseVisualStyleBackColor = true;
            ClearFilter_Button.Click += ClearFilter_Button_Click;
            // 
            // Filter_Timer
            // 
            Filter_Timer.Tick += Filter_Timer_Tick;
            // 
            // Description_Label
            // 
            Description_Label.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            Description_Label.Location = new System.Drawing.Point(12, 277);
            Description_Label.Name = "Description_Label";
            Description_Label.Size = new System.Drawing.Size(234, 33);
            Description_Label.TabIndex = 5;
            Description_Label.Text = "description";
            // 
            // FieldName_Label
            // 
            FieldName_Label.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            FieldName_Label.AutoSize = true;
            FieldName_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            FieldName_Label.Location = new System.Drawing.Point(10, 9);
            FieldName_Label.Name = "FieldName_Label";
            FieldName_Label.Size = new System.Drawing.Size(87, 16);
            FieldName_Label.TabIndex = 6;
            FieldName_Label.Text = "Field Name";
            // 
            // ChooseFromList_Form
            // 
            AcceptButton = OK_Button;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = Cancel_Button;
            ClientSize = new System.Drawing.Size(259, 349);
            Controls.Add(FieldName_Label);
            Controls.Add(Description_Label);
            Controls.Add(ClearFilter_Button);
            Controls.Add(Filter_Box);
            Controls.Add(Items_Box);
            Controls.Add(OK_Button);
            Controls.Add(Cancel_Button);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MinimumSize = new System.Drawing.Size(250, 300);
            Name = "ChooseFromList_Form";
            Text = "Choose an item";
            Load += ChooseFromListDialog_Load;
            Shown += ChooseFromListDialog_Shown;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.ListBox Items_Box;
        private System.Windows.Forms.TextBox Filter_Box;
        private System.Windows.Forms.Button ClearFilter_Button;
        private System.Windows.Forms.Timer Filter_Timer;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Label Description_Label;
        private System.Windows.Forms.Label FieldName_Label;
    }
}
