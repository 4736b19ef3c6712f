namespace PriraTor.Desktop.Licensing.UI.WinForms;

partial class Unlicensed_Dialog {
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Unlicensed_Dialog));
        this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        this.LocalLicense_Button = new System.Windows.Forms.Button();
        this.Continue_Button = new System.Windows.Forms.Button();
        this.ExitPriraTor_Button = new System.Windows.Forms.Button();
        this.Title_Label = new System.Windows.Forms.Label();
        this.Reason_Label = new System.Windows.Forms.Label();
        this.TryAgain_Button = new System.Windows.Forms.Button();
        this.Form_ToolTip = new System.Windows.Forms.ToolTip(this.components);
        this.Main_TableLayoutPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // Main_TableLayoutPanel
        // 
        this.Main_TableLayoutPanel.AutoSize = true;
        this.Main_TableLayoutPanel.ColumnCount = 4;
        this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.Main_TableLayoutPanel.Controls.Add(this.LocalLicense_Button, 3, 2);
        this.Main_TableLayoutPanel.Controls.Add(this.Continue_Button, 2, 2);
        this.Main_TableLayoutPanel.Controls.Add(this.ExitPriraTor_Button, 1, 2);
        this.Main_TableLayoutPanel.Controls.Add(this.Title_Label, 0, 0);
        this.Main_TableLayoutPanel.Controls.Add(this.Reason_Label, 0, 1);
        this.Main_TableLayoutPanel.Controls.Add(this.TryAgain_Button, 0, 2);
        this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        this.Main_TableLayoutPanel.RowCount = 3;
        this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.Main_TableLayoutPanel.Size = new System.Drawing.Size(558, 407);
        this.Main_TableLayoutPanel.TabIndex = 0;
        // 
        // LocalLicense_Button
        // 
        this.LocalLicense_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.LocalLicense_Button.AutoSize = true;
        this.LocalLicense_Button.Location = new System.Drawing.Point(431, 347);
        this.LocalLicense_Button.MinimumSize = new System.Drawing.Size(121, 57);
        this.LocalLicense_Button.Name = "LocalLicense_Button";
        this.LocalLicense_Button.Size = new System.Drawing.Size(130, 57);
        this.LocalLicense_Button.TabIndex = 5;
        this.LocalLicense_Button.Text = "Use &Local";
        this.Form_ToolTip.SetToolTip(this.LocalLicense_Button, "Continue with a local license");
        this.LocalLicense_Button.UseVisualStyleBackColor = true;
        this.LocalLicense_Button.Click += new System.EventHandler(this.LocalLicense_Button_Click);
        // 
        // Continue_Button
        // 
        this.Continue_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.Continue_Button.AutoSize = true;
        this.Continue_Button.Location = new System.Drawing.Point(303, 347);
        this.Continue_Button.MinimumSize = new System.Drawing.Size(121, 57);
        this.Continue_Button.Name = "Continue_Button";
        this.Continue_Button.Size = new System.Drawing.Size(122, 57);
        this.Continue_Button.TabIndex = 4;
        this.Continue_Button.Text = "&Continue";
        this.Form_ToolTip.SetToolTip(this.Continue_Button, "Continue without a license - this allows access to basic administration only");
        this.Continue_Button.UseVisualStyleBackColor = true;
        this.Continue_Button.Click += new System.EventHandler(this.Continue_Button_Click);
        // 
        // ExitPriraTor_Button
        // 
        this.ExitPriraTor_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.ExitPriraTor_Button.AutoSize = true;
        this.ExitPriraTor_Button.Location = new System.Drawing.Point(134, 347);
        this.ExitPriraTor_Button.MinimumSize = new System.Drawing.Size(121, 57);
        this.ExitPriraTor_Button.Name = "ExitPriraTor_Button";
        this.ExitPriraTor_Button.Size = new System.Drawing.Size(163, 57);
        this.ExitPriraTor_Button.TabIndex = 3;
        this.ExitPriraTor_Button.Text = "E&xit PriraTor";
        this.Form_ToolTip.SetToolTip(this.ExitPriraTor_Button, "Exit the application");
        this.ExitPriraTor_Button.UseVisualStyleBackColor = true;
        this.ExitPriraTor_Button.Click += new System.EventHandler(this.ExitPriraTor_Button_Click);
        // 
        // Title_Label
        // 
        this.Title_Label.AutoSize = true;
        this.Main_TableLayoutPanel.SetColumnSpan(this.Title_Label, 4);
        this.Title_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.Title_Label.Location = new System.Drawing.Point(8, 8);
        this.Title_Label.Margin = new System.Windows.Forms.Padding(8);
        this.Title_Label.Name = "Title_Label";
        this.Title_Label.Size = new System.Drawing.Size(487, 31);
        this.Title_Label.TabIndex = 0;
        this.Title_Label.Text = "Failed to Renew Concurrent License";
        // 
        // Reason_Label
        // 
        this.Main_TableLayoutPanel.SetColumnSpan(this.Reason_Label, 4);
        this.Reason_Label.Location = new System.Drawing.Point(8, 55);
        this.Reason_Label.Margin = new System.Windows.Forms.Padding(8);
        this.Reason_Label.Name = "Reason_Label";
        this.Reason_Label.Size = new System.Drawing.Size(357, 63);
        this.Reason_Label.TabIndex = 1;
        this.Reason_Label.Text = "(Reason)";
        // 
        // TryAgain_Button
        // 
        this.TryAgain_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.TryAgain_Button.AutoSize = true;
        this.TryAgain_Button.Location = new System.Drawing.Point(3, 347);
        this.TryAgain_Button.MinimumSize = new System.Drawing.Size(121, 57);
        this.TryAgain_Button.Name = "TryAgain_Button";
        this.TryAgain_Button.Size = new System.Drawing.Size(125, 57);
        this.TryAgain_Button.TabIndex = 2;
        this.TryAgain_Button.Text = "&Try Again";
        this.Form_ToolTip.SetToolTip(this.TryAgain_Button, "Attempt to renew the license");
        this.TryAgain_Button.UseVisualStyleBackColor = true;
        this.TryAgain_Button.Click += new System.EventHandler(this.TryAgain_Button_Click);
        // 
        // Unlicensed_Dialog
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(14F, 29F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoSize = true;
        this.ClientSize = new System.Drawing.Size(558, 407);
        this.Controls.Add(this.Main_TableLayoutPanel);
        this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "Unlicensed_Dialog";
        this.Text = "Unlicensed_Dialog";
        this.Resize += new System.EventHandler(this.Unlicensed_Dialog_Resize);
        this.Main_TableLayoutPanel.ResumeLayout(false);
        this.Main_TableLayoutPanel.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
    private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    private System.Windows.Forms.Button Continue_Button;
    private System.Windows.Forms.Button ExitPriraTor_Button;
    private System.Windows.Forms.Label Title_Label;
    private System.Windows.Forms.Label Reason_Label;
    private System.Windows.Forms.Button TryAgain_Button;
    private System.Windows.Forms.ToolTip Form_ToolTip;
    private System.Windows.Forms.Button LocalLicense_Button;
}
