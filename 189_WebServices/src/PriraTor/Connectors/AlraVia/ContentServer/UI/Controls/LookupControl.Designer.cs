namespace PriraTor.Connectors.AlraVia.ContentServer.UI.Controls
{
    partial class LookupControl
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
            this.ComboBox_Control = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // ComboBox_Control
            // 
            this.ComboBox_Control.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBox_Control.Font = new System.Drawing.Font("Arial", 9F);
            this.ComboBox_Control.FormattingEnabled = true;
            this.ComboBox_Control.Location = new System.Drawing.Point(0, 0);
            this.ComboBox_Control.Margin = new System.Windows.Forms.Padding(0);
            this.ComboBox_Control.MaxDropDownItems = 20;
            this.ComboBox_Control.Name = "ComboBox_Control";
            this.ComboBox_Control.Size = new System.Drawing.Size(179, 23);
            this.ComboBox_Control.TabIndex = 0;
            // 
            // LookupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ComboBox_Control);
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Margin = new System.Windows.Forms.Padding(1);
            this.Name = "LookupControl";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Size = new System.Drawing.Size(180, 24);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox ComboBox_Control;

    }
}
