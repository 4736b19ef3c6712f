namespace PriraTor.Connectors.AlraVia.ContentServer.UI.Controls
{
    partial class IntegerControl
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
            this.Textbox_Control = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // Textbox_Control
            // 
            this.Textbox_Control.Font = new System.Drawing.Font("Arial", 9F);
            this.Textbox_Control.Location = new System.Drawing.Point(0, 0);
            this.Textbox_Control.Margin = new System.Windows.Forms.Padding(1);
            this.Textbox_Control.MaximumSize = new System.Drawing.Size(116, 25);
            this.Textbox_Control.MaxLength = 255;
            this.Textbox_Control.Name = "Textbox_Control";
            this.Textbox_Control.Size = new System.Drawing.Size(116, 21);
            this.Textbox_Control.TabIndex = 0;
            this.Textbox_Control.Text = "-2147483647";
            this.Textbox_Control.WordWrap = false;
            this.Textbox_Control.TextChanged += new System.EventHandler(this.Textbox_Control_TextChanged);
            // 
            // IntegerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.Textbox_Control);
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "IntegerControl";
            this.Size = new System.Drawing.Size(117, 22);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox Textbox_Control;

    }
}
