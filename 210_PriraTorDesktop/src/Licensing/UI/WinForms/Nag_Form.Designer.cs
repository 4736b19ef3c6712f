namespace PriraTor.Desktop.Licensing.UI.WinForms;

partial class Nag_Form {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
        if (disposing && (components != null)) {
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
        this.components = new System.ComponentModel.Container();
        this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        this.Icon_PictureBox = new System.Windows.Forms.PictureBox();
        this.Warning_Label = new System.Windows.Forms.Label();
        this.Nag_Label = new System.Windows.Forms.Label();
        this.Reason_Label = new System.Windows.Forms.Label();
        this.Address_Label = new System.Windows.Forms.Label();
        this.Delay_Timer = new System.Windows.Forms.Timer(this.components);
        this.Main_TableLayoutPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.Icon_PictureBox)).BeginInit();
        this.SuspendLayout();
        // 
        // Main_TableLayoutPanel
        // 
        this.Main_TableLayoutPanel.AutoSize = true;
        this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Main_TableLayoutPanel.ColumnCount = 3;
        this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.Main_TableLayoutPanel.Controls.Add(this.Icon_PictureBox, 0, 0);
        this.Main_TableLayoutPanel.Controls.Add(this.Warning_Label, 1, 0);
        this.Main_TableLayoutPanel.Controls.Add(this.Nag_Label, 0, 1);
        this.Main_TableLayoutPanel.Controls.Add(this.Reason_Label, 0, 2);
        this.Main_TableLayoutPanel.Controls.Add(this.Address_Label, 0, 3);
        this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        this.Main_TableLayoutPanel.RowCount = 4;
        this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 76F));
        this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 106F));
        this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 126F));
        this.Main_TableLayoutPanel.Size = new System.Drawing.Size(522, 413);
        this.Main_TableLayoutPanel.TabIndex = 0;
        // 
        // Icon_PictureBox
        // 
        this.Icon_PictureBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
        this.Icon_PictureBox.Image = global::PriraTor.Desktop.Properties.Resources.Critical;
        this.Icon_PictureBox.Location = new System.Drawing.Point(134, 28);
        this.Icon_PictureBox.Name = "Icon_PictureBox";
        this.Icon_PictureBox.Size = new System.Drawing.Size(44, 48);
        this.Icon_PictureBox.TabIndex = 0;
        this.Icon_PictureBox.TabStop = false;
        // 
        // Warning_Label
        // 
        this.Warning_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.Warning_Label.AutoSize = true;
        this.Warning_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.Warning_Label.ForeColor = System.Drawing.Color.Red;
        this.Warning_Label.Location = new System.Drawing.Point(184, 37);
        this.Warning_Label.Name = "Warning_Label";
        this.Warning_Label.Size = new System.Drawing.Size(153, 31);
        this.Warning_Label.TabIndex = 1;
        this.Warning_Label.Text = "WARNING";
        this.Warning_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // Nag_Label
        // 
        this.Main_TableLayoutPanel.SetColumnSpan(this.Nag_Label, 3);
        this.Nag_Label.Dock = System.Windows.Forms.DockStyle.Fill;
        this.Nag_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.Nag_Label.Location = new System.Drawing.Point(3, 105);
        this.Nag_Label.Name = "Nag_Label";
        this.Nag_Label.Size = new System.Drawing.Size(516, 76);
        this.Nag_Label.TabIndex = 2;
        this.Nag_Label.Text = "An PriraTor licensing alert on computer COMPUTER_NAME has been detected. Please no" +
    "tify your system administrator and report the following message: ";
        this.Nag_Label.TextAlign = System.Drawing.ContentAlignment.TopCenter;
        // 
        // Reason_Label
        // 
        this.Main_TableLayoutPanel.SetColumnSpan(this.Reason_Label, 3);
        this.Reason_Label.Dock = System.Windows.Forms.DockStyle.Fill;
        this.Reason_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.Reason_Label.ForeColor = System.Drawing.Color.Red;
        this.Reason_Label.Location = new System.Drawing.Point(3, 181);
        this.Reason_Label.Name = "Reason_Label";
        this.Reason_Label.Size = new System.Drawing.Size(516, 106);
        this.Reason_Label.TabIndex = 3;
        this.Reason_Label.Text = "Reason Licence Is Invalid";
        this.Reason_Label.TextAlign = System.Drawing.ContentAlignment.TopCenter;
        // 
        // Address_Label
        // 
        this.Main_TableLayoutPanel.SetColumnSpan(this.Address_Label, 3);
        this.Address_Label.Dock = System.Windows.Forms.DockStyle.Fill;
        this.Address_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.Address_Label.Location = new System.Drawing.Point(3, 287);
        this.Address_Label.Name = "Address_Label";
        this.Address_Label.Size = new System.Drawing.Size(516, 126);
        this.Address_Label.TabIndex = 4;
        this.Address_Label.Text = "Please contact your Reseller to:\r\n\r\n - Obtain an extended evaluation license\r\n - " +
    "Purchase a production license\r\n - Upgrade your license to include other modules";
        // 
        // Delay_Timer
        // 
        this.Delay_Timer.Interval = 10000;
        this.Delay_Timer.Tick += new System.EventHandler(this.Delay_Timer_Tick);
        // 
        // Nag_Form
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.ClientSize = new System.Drawing.Size(522, 413);
        this.ControlBox = false;
        this.Controls.Add(this.Main_TableLayoutPanel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.MinimumSize = new System.Drawing.Size(522, 413);
        this.Name = "Nag_Form";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Nag_Form";
        this.Main_TableLayoutPanel.ResumeLayout(false);
        this.Main_TableLayoutPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.Icon_PictureBox)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    private System.Windows.Forms.PictureBox Icon_PictureBox;
    private System.Windows.Forms.Label Warning_Label;
    private System.Windows.Forms.Label Nag_Label;
    private System.Windows.Forms.Label Reason_Label;
    private System.Windows.Forms.Label Address_Label;
    private System.Windows.Forms.Timer Delay_Timer;
}
