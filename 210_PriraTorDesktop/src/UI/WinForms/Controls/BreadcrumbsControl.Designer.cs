namespace PriraTor.Desktop.UI.WinForms.Controls;

partial class BreadcrumbsControl
{
    private FlowLayoutPanel Main_FlowLayoutPanel;
    private Label Home_Label;
    private Label Divider_Label;
    private Label Child_Label;

    private void InitializeComponent()
    {
        Main_FlowLayoutPanel = new FlowLayoutPanel();
        Home_Label = new Label();
        Divider_Label = new Label();
        Child_Label = new Label();
        Main_FlowLayoutPanel.SuspendLayout();
        SuspendLayout();
        // 
        // Main_FlowLayoutPanel
        // 
        Main_FlowLayoutPanel.AutoSize = true;
        Main_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_FlowLayoutPanel.Controls.Add(Home_Label);
        Main_FlowLayoutPanel.Controls.Add(Divider_Label);
        Main_FlowLayoutPanel.Controls.Add(Child_Label);
        Main_FlowLayoutPanel.Dock = DockStyle.Top;
        Main_FlowLayoutPanel.Location = new Point(0, 0);
        Main_FlowLayoutPanel.Margin = new Padding(0);
        Main_FlowLayoutPanel.Name = "Main_FlowLayoutPanel";
        Main_FlowLayoutPanel.Size = new Size(711, 26);
        Main_FlowLayoutPanel.TabIndex = 0;
        // 
        // Home_Label
        // 
        Home_Label.Anchor = AnchorStyles.Left;
        Home_Label.AutoSize = true;
        Home_Label.Image = Properties.Resources.BreadcrumbHome24;
        Home_Label.Location = new Point(1, 1);
        Home_Label.Margin = new Padding(1);
        Home_Label.MinimumSize = new Size(24, 24);
        Home_Label.Name = "Home_Label";
        Home_Label.Size = new Size(24, 24);
        Home_Label.TabIndex = 1;
        // 
        // Divider_Label
        // 
        Divider_Label.Anchor = AnchorStyles.None;
        Divider_Label.Image = Properties.Resources.BreadcrumbDivider16;
        Divider_Label.Location = new Point(26, 5);
        Divider_Label.Margin = new Padding(0);
        Divider_Label.Name = "Divider_Label";
        Divider_Label.Size = new Size(16, 16);
        Divider_Label.TabIndex = 2;
        // 
        // Child_Label
        // 
        Child_Label.Anchor = AnchorStyles.None;
        Child_Label.AutoSize = true;
        Child_Label.Location = new Point(43, 6);
        Child_Label.Margin = new Padding(1);
        Child_Label.Name = "Child_Label";
        Child_Label.Size = new Size(27, 13);
        Child_Label.TabIndex = 3;
        Child_Label.Text = "Item";
        // 
        // BreadcrumbsControl
        // 
        AutoScaleMode = AutoScaleMode.Inherit;
        BackColor = SystemColors.Control;
        Controls.Add(Main_FlowLayoutPanel);
        Name = "BreadcrumbsControl";
        Size = new Size(711, 30);
        Main_FlowLayoutPanel.ResumeLayout(false);
        Main_FlowLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
