namespace PriraTor.Connectors.DocuShare.UI.Controls
{
    partial class CustomProperty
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            True_RadioButton = new System.Windows.Forms.RadioButton();
            False_RadioButton = new System.Windows.Forms.RadioButton();
            Input_ComboBox = new System.Windows.Forms.ComboBox();
            Input_DateTimePicker = new System.Windows.Forms.DateTimePicker();
            Main_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            Main_TableLayoutPanel.AutoSize = true;
            Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.ColumnCount = 2;
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Main_TableLayoutPanel.Controls.Add(True_RadioButton, 0, 2);
            Main_TableLayoutPanel.Controls.Add(False_RadioButton, 1, 2);
            Main_TableLayoutPanel.Controls.Add(Input_ComboBox, 0, 0);
            Main_TableLayoutPanel.Controls.Add(Input_DateTimePicker, 0, 1);
            Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 3;
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            Main_TableLayoutPanel.Size = new System.Drawing.Size(289, 68);
            Main_TableLayoutPanel.TabIndex = 0;
            // 
            // True_RadioButton
            // 
            True_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            True_RadioButton.AutoSize = true;
            True_RadioButton.Location = new System.Drawing.Point(1, 50);
            True_RadioButton.Margin = new System.Windows.Forms.Padding(1, 1, 3, 1);
            True_RadioButton.Name = "True_RadioButton";
            True_RadioButton.Size = new System.Drawing.Size(47, 17);
            True_RadioButton.TabIndex = 2;
            True_RadioButton.TabStop = true;
            True_RadioButton.Text = "True";
            True_RadioButton.UseVisualStyleBackColor = true;
            // 
            // False_RadioButton
            // 
            False_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            False_RadioButton.AutoSize = true;
            False_RadioButton.Location = new System.Drawing.Point(54, 50);
            False_RadioButton.Margin = new System.Windows.Forms.Padding(3, 1, 1, 1);
            False_RadioButton.Name = "False_RadioButton";
            False_RadioButton.Size = new System.Drawing.Size(50, 17);
            False_RadioButton.TabIndex = 3;
            False_RadioButton.TabStop = true;
            False_RadioButton.Text = "False";
            False_RadioButton.UseVisualStyleBackColor = true;
            // 
            // Input_ComboBox
            // 
            Input_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            Main_TableLayoutPanel.SetColumnSpan(Input_ComboBox, 2);
            Input_ComboBox.FormattingEnabled = true;
            Input_ComboBox.Location = new System.Drawing.Point(1, 1);
            Input_ComboBox.Margin = new System.Windows.Forms.Padding(1);
            Input_ComboBox.Name = "Input_ComboBox";
            Input_ComboBox.Size = new System.Drawing.Size(287, 21);
            Input_ComboBox.TabIndex = 1;
            Input_ComboBox.KeyPress += Input_ComboBox_KeyPress;
            // 
            // Input_DateTimePicker
            // 
            Input_DateTimePicker.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Main_TableLayoutPanel.SetColumnSpan(Input_DateTimePicker, 2);
            Input_DateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            Input_DateTimePicker.Location = new System.Drawing.Point(3, 26);
            Input_DateTimePicker.Name = "Input_DateTimePicker";
            Input_DateTimePicker.Size = new System.Drawing.Size(100, 20);
            Input_DateTimePicker.TabIndex = 4;
            // 
            // CustomProperty
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            Controls.Add(Main_TableLayoutPanel);
            Name = "CustomProperty";
            Size = new System.Drawing.Size(295, 118);
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.RadioButton True_RadioButton;
        private System.Windows.Forms.RadioButton False_RadioButton;
        private System.Windows.Forms.ComboBox Input_ComboBox;
        private System.Windows.Forms.DateTimePicker Input_DateTimePicker;
    }
}
