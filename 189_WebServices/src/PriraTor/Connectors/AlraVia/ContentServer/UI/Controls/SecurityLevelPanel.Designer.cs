namespace PriraTor.Connectors.AlraVia.ContentServer.UI.Controls
{
    partial class SecurityLevelPanel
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
            this.Level_ComboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // Level_ComboBox
            // 
            this.Level_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Level_ComboBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Level_ComboBox.ForeColor = System.Drawing.Color.Black;
            this.Level_ComboBox.FormattingEnabled = true;
            this.Level_ComboBox.Items.AddRange(new object[] {
            "<NONE>"});
            this.Level_ComboBox.Location = new System.Drawing.Point(3, 3);
            this.Level_ComboBox.Name = "Level_ComboBox";
            this.Level_ComboBox.Size = new System.Drawing.Size(240, 23);
            this.Level_ComboBox.TabIndex = 43;
            // 
            // SecurityLevelPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.Level_ComboBox);
            this.Name = "SecurityLevelPanel";
            this.Size = new System.Drawing.Size(246, 29);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox Level_ComboBox;

    }
}
