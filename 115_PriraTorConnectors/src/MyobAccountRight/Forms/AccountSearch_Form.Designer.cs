namespace PriraTor.Connectors.MyobAccountRight.Forms
{
    partial class AccountSearch_Form
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(416, 200);
            this.Name = "AccountSearch_Form";
            this.Text = "AccountSearch_Form";
            this.ResumeLayout(false);
        }
    }
}
