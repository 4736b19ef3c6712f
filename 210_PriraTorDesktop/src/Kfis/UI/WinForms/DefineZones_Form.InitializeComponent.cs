namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    partial class DefineZones_Form
    {
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PriraTor.Desktop.Kfis.UI.WinForms.DefineZones_Form));
            this.DefineZones_GroupBox = new System.Windows.Forms.GroupBox();
            this.Main_ImageXView = new Drarivan.ImagXpressSdk.ImageXView(this.components);
            this.Temp_ImageXView = new Drarivan.ImagXpressSdk.ImageXView(this.components);
            this.Main_ToolStrip = new System.Windows.Forms.ToolStrip();
            this.Select_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.Add_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.Ruler_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.Delete_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.Trash_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.Deskew_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.ReOrder_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.AddRemovePages_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.Rotate_ToolStripButton = new System.Windows.Forms.ToolStripSplitButton();
            this.Rotate90_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Rotate180_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Rotate270_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ZoomIn_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.ZoomOut_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.Align_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.Clone_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.Resize_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.ToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.Move_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.AdjustOMRZones_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.AdjustGroupZones_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.Properties_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.Test_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.Duplicate_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.Finish_Button = new System.Windows.Forms.Button();
            this.Close_Button = new System.Windows.Forms.Button();
            this.Main_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.PreviousPage_Button = new System.Windows.Forms.Button();
            this.NextPage_Button = new System.Windows.Forms.Button();
            this.PageNumber_TextBox = new System.Windows.Forms.TextBox();
            this.ObjectType_Label = new System.Windows.Forms.Label();
            this.Object_Type_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.ObjectType_ComboBox = new System.Windows.Forms.ComboBox();
            this.Defaults_Button = new System.Windows.Forms.Button();
            this.Dimensions_Label = new System.Windows.Forms.Label();
            this.Main_ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ZoomIn_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ZoomOut_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Ruler_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ImagXpress_Control = new Drarivan.ImagXpressSdk.ImagXpress(this.components);
            this.NotateXpress_Control = new Drarivan.NotateXpressSdk.NotateXpress(this.components);
            this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Labels_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.Testing_Label = new System.Windows.Forms.Label();
            this.Zone_Label = new System.Windows.Forms.Label();
            this.Pages_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.DefineZones_GroupBox.SuspendLayout();
            this.Main_ImageXView.SuspendLayout();
            this.Main_ToolStrip.SuspendLayout();
            this.Buttons_FlowLayoutPanel.SuspendLayout();
            this.Object_Type_FlowLayoutPanel.SuspendLayout();
            this.Main_ContextMenuStrip.SuspendLayout();
            this.Main_TableLayoutPanel.SuspendLayout();
            this.Labels_FlowLayoutPanel.SuspendLayout();
            this.Pages_TableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // DefineZones_GroupBox
            // 
            this.Main_TableLayoutPanel.SetColumnSpan(this.DefineZones_GroupBox, 3);
            this.DefineZones_GroupBox.Controls.Add(this.Main_ImageXView);
            this.DefineZones_GroupBox.Controls.Add(this.Main_ToolStrip);
            this.DefineZones_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DefineZones_GroupBox.Location = new System.Drawing.Point(3, 3);
            this.DefineZones_GroupBox.Name = "DefineZones_GroupBox";
            this.DefineZones_GroupBox.Size = new System.Drawing.Size(782, 573);
            this.DefineZones_GroupBox.TabIndex = 0;
            this.DefineZones_GroupBox.TabStop = false;
            this.DefineZones_GroupBox.Text = "Define Zones";
            // 
            // Main_ImageXView
            // 
            this.Main_ImageXView.AutoResize = Drarivan.ImagXpressSdk.AutoResizeType.BestFit;
            this.Main_ImageXView.AutoSize = true;
            this.Main_ImageXView.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_ImageXView.Controls.Add(this.Temp_ImageXView);
            this.Main_ImageXView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_ImageXView.Location = new System.Drawing.Point(3, 17);
            this.Main_ImageXView.Name = "Main_ImageXView";
            this.Main_ImageXView.Size = new System.Drawing.Size(776, 514);
            this.Main_ImageXView.TabIndex = 2;
            this.Main_ImageXView.DoubleClick += new System.EventHandler(this.Main_ImageXView_DoubleClick);
            this.Main_ImageXView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Main_ImageXView_KeyDown);
            this.Main_ImageXView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Main_ImageXView_MouseDown);
            this.Main_ImageXView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Main_ImageXView_MouseMove);
            this.Main_ImageXView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Main_ImageXView_MouseUp);
            this.Main_ImageXView.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.Main_ImageXView_PreviewKeyDown);
            // 
            // Temp_ImageXView
            // 
            this.Temp_ImageXView.Location = new System.Drawing.Point(33, 57);
            this.Temp_ImageXView.Name = "Temp_ImageXView";
            this.Temp_ImageXView.Size = new System.Drawing.Size(101, 72);
            this.Temp_ImageXView.TabIndex = 0;
            this.Temp_ImageXView.Visible = false;
            // 
            // Main_ToolStrip
            // 
            this.Main_ToolStrip.BackColor = System.Drawing.SystemColors.Control;
            this.Main_ToolStrip.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Main_ToolStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.Main_ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Select_ToolStripButton,
            this.Add_ToolStripButton,
            this.Ruler_ToolStripButton,
            this.Delete_ToolStripButton,
            this.Trash_ToolStripButton,
            this.ToolStripSeparator1,
            this.Deskew_ToolStripButton,
            this.ReOrder_ToolStripButton,
            this.AddRemovePages_ToolStripButton,
            this.Rotate_ToolStripButton,
            this.ZoomIn_ToolStripButton,
            this.ZoomOut_ToolStripButton,
            this.Align_ToolStripButton,
            this.Clone_ToolStripButton,
            this.Resize_ToolStripButton,
            this.ToolStripSeparator2,
            this.Move_ToolStripButton,
            this.AdjustOMRZones_ToolStripButton,
            this.AdjustGroupZones_ToolStripButton,
            this.Properties_ToolStripButton,
            this.Test_ToolStripButton,
            this.Duplicate_ToolStripButton});
            this.Main_ToolStrip.Location = new System.Drawing.Point(3, 531);
            this.Main_ToolStrip.Name = "Main_ToolStrip";
            this.Main_ToolStrip.Size = new System.Drawing.Size(776, 39);
            this.Main_ToolStrip.TabIndex = 1;
            this.Main_ToolStrip.Text = "toolStrip1";
            // 
            // Select_ToolStripButton
            // 
            this.Select_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Select_ToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("Select_ToolStripButton.Image")));
            this.Select_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Select_ToolStripButton.Name = "Select_ToolStripButton";
            this.Select_ToolStripButton.Size = new System.Drawing.Size(36, 36);
            this.Select_ToolStripButton.Text = "Select a object to resize or delete it";
            this.Select_ToolStripButton.Click += new System.EventHandler(this.Select_ToolStripButton_Click);
            // 
            // Add_ToolStripButton
            // 
            this.Add_ToolStripButton.BackColor = System.Drawing.SystemColors.Control;
            this.Add_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Add_ToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("Add_ToolStripButton.Image")));
            this.Add_ToolStripButton.ImageTransparentColor = System.Drawing.Color.DarkMagenta;
            this.Add_ToolStripButton.Name = "Add_ToolStripButton";
            this.Add_ToolStripButton.Size = new System.Drawing.Size(36, 36);
            this.Add_ToolStripButton.Text = "Define a new object using your mouse to rope off an area on the image";
            this.Add_ToolStripButton.Click += new System.EventHandler(this.Add_ToolStripButton_Click);
            // 
            // Ruler_ToolStripButton
            // 
            this.Ruler_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Ruler_ToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("Ruler_ToolStripButton.Image")));
            this.Ruler_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Ruler_ToolStripButton.Name = "Ruler_ToolStripButton";
            this.Ruler_ToolStripButton.Size = new System.Drawing.Size(36, 36);
            this.Ruler_ToolStripButton.Text = "Use ruler mode to determine size of lines, boxes or characters";
            this.Ruler_ToolStripButton.Click += new System.EventHandler(this.Ruler_ToolStripButton_Click);
            // 
            // Delete_ToolStripButton
            // 
            this.Delete_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Delete_ToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("Delete_ToolStripButton.Image")));
            this.Delete_ToolStripButton.ImageTransparentColor = System.Drawing.Color.DarkMagenta;
            this.Delete_ToolStripButton.Name = "Delete_ToolStripButton";
            this.Delete_ToolStripButton.Size = new System.Drawing.Size(36, 36);
            this.Delete_ToolStripButton.Text = "Delete the selected object(s) only";
            this.Delete_ToolStripButton.Click += new System.EventHandler(this.Delete_ToolStripButton_Click);
            // 
            // Trash_ToolStripButton
            // 
            this.Trash_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Trash_ToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("Trash_ToolStripButton.Image")));
            this.Trash_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Trash_ToolStripButton.Name = "Trash_ToolStripButton";
            this.Trash_ToolStripButton.Size = new System.Drawing.Size(36, 36);
            this.Trash_ToolStripButton.Text = "Delete all items of the selected object type from this page";
            this.Trash_ToolStripButton.Click += new System.EventHandler(this.Trash_ToolStripButton_Click);
            // 
            // ToolStripSeparator1
            // 
            this.ToolStripSeparator1.Name = "ToolStripSeparator1";
            this.ToolStripSeparator1.Size = new System.Drawing.Size(6, 39);
            // 
            // Deskew_ToolStripButton
            // 
            this.Deskew_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Deskew_ToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("Deskew_ToolStripButton.Image")));
            this.Deskew_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Deskew_ToolStripButton.Name = "Deskew_ToolStripButton";
            this.Deskew_ToolStripButton.Size = new System.Drawing.Size(36, 36);
            this.Deskew_ToolStripButton.Text = "Deskew template page";
            this.Deskew_ToolStripButton.Click += new System.EventHandler(this.Deskew_ToolStripButton_Click);
            // 
            // ReOrder_ToolStripButton
            // 
            this.ReOrder_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ReOrder_ToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("ReOrder_ToolStripButton.Image")));
            this.ReOrder_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ReOrder_ToolStripButton.Name = "ReOrder_ToolStripButton";
            this.ReOrder_ToolStripButton.Size = new System.Drawing.Size(36, 36);
            this.ReOrder_ToolStripButton.Text = "Reorder objects";
            this.ReOrder_ToolStripButton.Click += new System.EventHandler(this.ReOrder_ToolStripButton_Click);
            // 
            // AddRemovePages_ToolStripButton
            // 
            this.AddRemovePages_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AddRemovePages_ToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("AddRemovePages_ToolStripButton.Image")));
            this.AddRemovePages_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.AddRemovePages_ToolStripButton.Name = "AddRemovePages_ToolStripButton";
            this.AddRemovePages_ToolStripButton.Size = new System.Drawing.Size(36, 36);
            this.AddRemovePages_ToolStripButton.Text = "Add or remove a page from this template";
            this.AddRemovePages_ToolStripButton.Click += new System.EventHandler(this.ModifyPages_ToolStripButton_Click);
            // 
            // Rotate_ToolStripButton
            // 
            this.Rotate_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Rotate_ToolStripButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Rotate90_ToolStripMenuItem,
            this.Rotate180_ToolStripMenuItem,
            this.Rotate270_ToolStripMenuItem});
            this.Rotate_ToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("Rotate_ToolStripButton.Image")));
            this.Rotate_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Rotate_ToolStripButton.Name = "Rotate_ToolStripButton";
            this.Rotate_ToolStripButton.Size = new System.Drawing.Size(48, 36);
            this.Rotate_ToolStripButton.Text = "Rotate template page";
            this.Rotate_ToolStripButton.ButtonClick += new System.EventHandler(this.Rotate_ToolStripButton_ButtonClick);
            this.Rotate_ToolStripButton.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.Rotate_ToolStripButton_DropDownItemClicked);
            // 
            // Rotate90_ToolStripMenuItem
            // 
            this.Rotate90_ToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("Rotate90_ToolStripMenuItem.Image")));
            this.Rotate90_ToolStripMenuItem.Name = "Rotate90_ToolStripMenuItem";
            this.Rotate90_ToolStripMenuItem.Size = new System.Drawing.Size(190, 38);
            this.Rotate90_ToolStripMenuItem.Text = "Rotate 90 Degrees";
            this.Rotate90_ToolStripMenuItem.Click += new System.EventHandler(this.Rotate90_ToolStripMenuItem_Click);
            // 
            // Rotate180_ToolStripMenuItem
            // 
            this.Rotate180_ToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("Rotate180_ToolStripMenuItem.Image")));
            this.Rotate180_ToolStripMenuItem.Name = "Rotate180_ToolStripMenuItem";
            this.Rotate180_ToolStripMenuItem.Size = new System.Drawing.Size(190, 38);
            this.Rotate180_ToolStripMenuItem.Text = "Rotate 180 Degrees";
            this.Rotate180_ToolStripMenuItem.Click += new System.EventHandler(this.Rotate180_ToolStripMenuItem_Click);
            // 
            // Rotate270_ToolStripMenuItem
            // 
            this.Rotate270_ToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("Rotate270_ToolStripMenuItem.Image")));
            this.Rotate270_ToolStripMenuItem.Name = "Rotate270_ToolStripMenuItem";
            this.Rotate270_ToolStripMenuItem.Size = new System.Drawing.Size(190, 38);
            this.Rotate270_ToolStripMenuItem.Text = "Rotate 270 Degrees";
            this.Rotate270_ToolStripMenuItem.Click += new System.EventHandler(this.Rotate270_ToolStripMenuItem_Click);
            // 
            // ZoomIn_ToolStripButton
            // 
            this.ZoomIn_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ZoomIn_ToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("ZoomIn_ToolStripButton.Image")));
            this.ZoomIn_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ZoomIn_ToolStripButton.Name = "ZoomIn_ToolStripButton";
            this.ZoomIn_ToolStripButton.Size = new System.Drawing.Size(36, 36);
            this.ZoomIn_ToolStripButton.Text = "Zoom In";
            this.ZoomIn_ToolStripButton.Click += new System.EventHandler(this.ZoomIn_ToolStripButton_Click);
            // 
            // ZoomOut_ToolStripButton
            // 
            this.ZoomOut_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ZoomOut_ToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("ZoomOut_ToolStripButton.Image")));
            this.ZoomOut_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ZoomOut_ToolStripButton.Name = "ZoomOut_ToolStripButton";
            this.ZoomOut_ToolStripButton.Size = new System.Drawing.Size(36, 36);
            this.ZoomOut_ToolStripButton.Text = "Zoom Out";
            this.ZoomOut_ToolStripButton.Click += new System.EventHandler(this.ZoomOut_ToolStripButton_Click);
            // 
            // Align_ToolStripButton
            // 
            this.Align_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Align_ToolStripButton.Image = global::PriraTor.Desktop.Properties.Resources.Align;
            this.Align_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Align_ToolStripButton.Name = "Align_ToolStripButton";
            this.Align_ToolStripButton.Size = new System.Drawing.Size(36, 36);
            this.Align_ToolStripButton.Text = "Align To Field";
            this.Align_ToolStripButton.Click += new System.EventHandler(this.Align_ToolStripButton_Click);
            // 
            // Clone_ToolStripButton
            // 
            this.Clone_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Clone_ToolStripButton.Image = global::PriraTor.Desktop.Properties.Resources.Clone;
            this.Clone_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Clone_ToolStripButton.Name = "Clone_ToolStripButton";
            this.Clone_ToolStripButton.Size = new System.Drawing.Size(36, 36);
            this.Clone_ToolStripButton.Text = "Clone Field Settings";
            this.Clone_ToolStripButton.Click += new System.EventHandler(this.Clone_ToolStripButton_Click);
            // 
            // Resize_ToolStripButton
            // 
            this.Resize_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Resize_ToolStripButton.Image = global::PriraTor.Desktop.Properties.Resources.Resize;
            this.Resize_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Resize_ToolStripButton.Name = "Resize_ToolStripButton";
            this.Resize_ToolStripButton.Size = new System.Drawing.Size(36, 36);
            this.Resize_ToolStripButton.Text = "Resize selected fields";
            this.Resize_ToolStripButton.Click += new System.EventHandler(this.Resize_ToolStripButton_Click);
            // 
            // ToolStripSeparator2
            // 
            this.ToolStripSeparator2.Name = "ToolStripSeparator2";
            this.ToolStripSeparator2.Size = new System.Drawing.Size(6, 39);
            // 
            // Move_ToolStripButton
            // 
            this.Move_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.Move_ToolStripButton.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Move_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Move_ToolStripButton.Name = "Move_ToolStripButton";
            this.Move_ToolStripButton.Size = new System.Drawing.Size(42, 36);
            this.Move_ToolStripButton.Text = "M";
            this.Move_ToolStripButton.ToolTipText = "Move all data objects by an offset value";
            this.Move_ToolStripButton.Click += new System.EventHandler(this.Move_ToolStripButton_Click);
            // 
            // AdjustOMRZones_ToolStripButton
            // 
            this.AdjustOMRZones_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.AdjustOMRZones_ToolStripButton.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold);
            this.AdjustOMRZones_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.AdjustOMRZones_ToolStripButton.Name = "AdjustOMRZones_ToolStripButton";
            this.AdjustOMRZones_ToolStripButton.Size = new System.Drawing.Size(37, 36);
            this.AdjustOMRZones_ToolStripButton.Text = "O";
            this.AdjustOMRZones_ToolStripButton.ToolTipText = "Bulk change all OMR data objects settings";
            this.AdjustOMRZones_ToolStripButton.Click += new System.EventHandler(this.AdjustOMRZones_ToolStripButton_Click);
            // 
            // AdjustGroupZones_ToolStripButton
            // 
            this.AdjustGroupZones_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.AdjustGroupZones_ToolStripButton.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold);
            this.AdjustGroupZones_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.AdjustGroupZones_ToolStripButton.Name = "AdjustGroupZones_ToolStripButton";
            this.AdjustGroupZones_ToolStripButton.Size = new System.Drawing.Size(36, 36);
            this.AdjustGroupZones_ToolStripButton.Text = "G";
            this.AdjustGroupZones_ToolStripButton.ToolTipText = "Bulk change all Group objects settings";
            this.AdjustGroupZones_ToolStripButton.Click += new System.EventHandler(this.AdjustGroupZones_ToolStripButton_Click);
            // 
            // Properties_ToolStripButton
            // 
            this.Properties_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.Properties_ToolStripButton.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold);
            this.Properties_ToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("Properties_ToolStripButton.Image")));
            this.Properties_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Properties_ToolStripButton.Name = "Properties_ToolStripButton";
            this.Properties_ToolStripButton.Size = new System.Drawing.Size(34, 36);
            this.Properties_ToolStripButton.Text = "P";
            this.Properties_ToolStripButton.ToolTipText = "Modify the properties of the selected object";
            this.Properties_ToolStripButton.Click += new System.EventHandler(this.Modify_ToolStripButton_Click);
            // 
            // Test_ToolStripButton
            // 
            this.Test_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.Test_ToolStripButton.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold);
            this.Test_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Test_ToolStripButton.Name = "Test_ToolStripButton";
            this.Test_ToolStripButton.Size = new System.Drawing.Size(33, 36);
            this.Test_ToolStripButton.Text = "T";
            this.Test_ToolStripButton.ToolTipText = "Test all data zones";
            this.Test_ToolStripButton.Click += new System.EventHandler(this.Test_ToolStripButton_Click);
            // 
            // Duplicate_ToolStripButton
            // 
            this.Duplicate_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.Duplicate_ToolStripButton.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold);
            this.Duplicate_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Duplicate_ToolStripButton.Name = "Duplicate_ToolStripButton";
            this.Duplicate_ToolStripButton.Size = new System.Drawing.Size(37, 36);
            this.Duplicate_ToolStripButton.Text = "D";
            this.Duplicate_ToolStripButton.ToolTipText = "Duplicate selected zone";
            this.Duplicate_ToolStripButton.Click += new System.EventHandler(this.Duplicate_ToolStripButton_Click);
            // 
            // Buttons_FlowLayoutPanel
            // 
            this.Buttons_FlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Buttons_FlowLayoutPanel.AutoSize = true;
            this.Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Finish_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Close_Button);
            this.Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.Buttons_FlowLayoutPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(583, 629);
            this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            this.Main_TableLayoutPanel.SetRowSpan(this.Buttons_FlowLayoutPanel, 2);
            this.Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(202, 36);
            this.Buttons_FlowLayoutPanel.TabIndex = 1;
            this.Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Finish_Button
            // 
            this.Finish_Button.AutoSize = true;
            this.Finish_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Finish_Button.Location = new System.Drawing.Point(104, 3);
            this.Finish_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Finish_Button.Name = "Finish_Button";
            this.Finish_Button.Size = new System.Drawing.Size(95, 30);
            this.Finish_Button.TabIndex = 0;
            this.Finish_Button.Text = "&Finish";
            this.Main_ToolTip.SetToolTip(this.Finish_Button, "Finish the OCR Process");
            this.Finish_Button.UseVisualStyleBackColor = true;
            this.Finish_Button.Visible = false;
            this.Finish_Button.Click += new System.EventHandler(this.Finish_Button_Click);
            // 
            // Close_Button
            // 
            this.Close_Button.AutoSize = true;
            this.Close_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Close_Button.Location = new System.Drawing.Point(3, 3);
            this.Close_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Close_Button.Name = "Close_Button";
            this.Close_Button.Size = new System.Drawing.Size(95, 30);
            this.Close_Button.TabIndex = 1;
            this.Close_Button.Text = "&Close";
            this.Main_ToolTip.SetToolTip(this.Close_Button, "Close this screen");
            this.Close_Button.UseVisualStyleBackColor = true;
            this.Close_Button.Click += new System.EventHandler(this.Close_Button_Click);
            // 
            // PreviousPage_Button
            // 
            this.PreviousPage_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.PreviousPage_Button.Image = ((System.Drawing.Image)(resources.GetObject("PreviousPage_Button.Image")));
            this.PreviousPage_Button.Location = new System.Drawing.Point(3, 3);
            this.PreviousPage_Button.Name = "PreviousPage_Button";
            this.PreviousPage_Button.Size = new System.Drawing.Size(49, 40);
            this.PreviousPage_Button.TabIndex = 0;
            this.Main_ToolTip.SetToolTip(this.PreviousPage_Button, "Previous Page");
            this.PreviousPage_Button.UseVisualStyleBackColor = true;
            this.PreviousPage_Button.Click += new System.EventHandler(this.PreviousPage_Button_Click);
            // 
            // NextPage_Button
            // 
            this.NextPage_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.NextPage_Button.Image = ((System.Drawing.Image)(resources.GetObject("NextPage_Button.Image")));
            this.NextPage_Button.Location = new System.Drawing.Point(113, 3);
            this.NextPage_Button.Name = "NextPage_Button";
            this.NextPage_Button.Size = new System.Drawing.Size(49, 40);
            this.NextPage_Button.TabIndex = 1;
            this.Main_ToolTip.SetToolTip(this.NextPage_Button, "Next Page");
            this.NextPage_Button.UseVisualStyleBackColor = true;
            this.NextPage_Button.Click += new System.EventHandler(this.NextPage_Button_Click);
            // 
            // PageNumber_TextBox
            // 
            this.PageNumber_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.PageNumber_TextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PageNumber_TextBox.Location = new System.Drawing.Point(58, 4);
            this.PageNumber_TextBox.Name = "PageNumber_TextBox";
            this.PageNumber_TextBox.Size = new System.Drawing.Size(49, 38);
            this.PageNumber_TextBox.TabIndex = 2;
            this.PageNumber_TextBox.Text = "1";
            this.PageNumber_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.PageNumber_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PageNumber_TextBox_KeyPress);
            this.PageNumber_TextBox.Leave += new System.EventHandler(this.PageNumber_TextBox_Leave);
            // 
            // ObjectType_Label
            // 
            this.ObjectType_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ObjectType_Label.AutoSize = true;
            this.ObjectType_Label.Enabled = false;
            this.ObjectType_Label.Location = new System.Drawing.Point(3, 8);
            this.ObjectType_Label.Name = "ObjectType_Label";
            this.ObjectType_Label.Size = new System.Drawing.Size(74, 15);
            this.ObjectType_Label.TabIndex = 3;
            this.ObjectType_Label.Text = "Object Type:";
            // 
            // Object_Type_FlowLayoutPanel
            // 
            this.Object_Type_FlowLayoutPanel.AutoSize = true;
            this.Object_Type_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.SetColumnSpan(this.Object_Type_FlowLayoutPanel, 3);
            this.Object_Type_FlowLayoutPanel.Controls.Add(this.ObjectType_Label);
            this.Object_Type_FlowLayoutPanel.Controls.Add(this.ObjectType_ComboBox);
            this.Object_Type_FlowLayoutPanel.Controls.Add(this.Defaults_Button);
            this.Object_Type_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Object_Type_FlowLayoutPanel.Location = new System.Drawing.Point(3, 582);
            this.Object_Type_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(352, 31);
            this.Object_Type_FlowLayoutPanel.Name = "Object_Type_FlowLayoutPanel";
            this.Object_Type_FlowLayoutPanel.Size = new System.Drawing.Size(782, 31);
            this.Object_Type_FlowLayoutPanel.TabIndex = 4;
            this.Object_Type_FlowLayoutPanel.WrapContents = false;
            // 
            // ObjectType_ComboBox
            // 
            this.ObjectType_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ObjectType_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ObjectType_ComboBox.Enabled = false;
            this.ObjectType_ComboBox.FormattingEnabled = true;
            this.ObjectType_ComboBox.Location = new System.Drawing.Point(83, 5);
            this.ObjectType_ComboBox.Name = "ObjectType_ComboBox";
            this.ObjectType_ComboBox.Size = new System.Drawing.Size(122, 23);
            this.ObjectType_ComboBox.TabIndex = 4;
            this.ObjectType_ComboBox.SelectedIndexChanged += new System.EventHandler(this.ObjectType_ComboBox_SelectedIndexChanged);
            // 
            // Defaults_Button
            // 
            this.Defaults_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Defaults_Button.AutoSize = true;
            this.Defaults_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Defaults_Button.Enabled = false;
            this.Defaults_Button.Location = new System.Drawing.Point(211, 3);
            this.Defaults_Button.MinimumSize = new System.Drawing.Size(90, 25);
            this.Defaults_Button.Name = "Defaults_Button";
            this.Defaults_Button.Size = new System.Drawing.Size(90, 25);
            this.Defaults_Button.TabIndex = 5;
            this.Defaults_Button.Text = "&Defaults";
            this.Defaults_Button.UseVisualStyleBackColor = true;
            this.Defaults_Button.Click += new System.EventHandler(this.Defaults_Button_Click);
            // 
            // Dimensions_Label
            // 
            this.Dimensions_Label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Dimensions_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Dimensions_Label.Location = new System.Drawing.Point(3, 646);
            this.Dimensions_Label.Name = "Dimensions_Label";
            this.Dimensions_Label.Size = new System.Drawing.Size(298, 21);
            this.Dimensions_Label.TabIndex = 6;
            // 
            // Main_ContextMenuStrip
            // 
            this.Main_ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ZoomIn_ToolStripMenuItem,
            this.ZoomOut_ToolStripMenuItem,
            this.Ruler_ToolStripMenuItem});
            this.Main_ContextMenuStrip.Name = "Main_ContextMenuStrip";
            this.Main_ContextMenuStrip.Size = new System.Drawing.Size(107, 48);
            this.Main_ContextMenuStrip.MouseEnter += new System.EventHandler(this.Main_ContextMenuStrip_MouseEnter);
            this.Main_ContextMenuStrip.MouseLeave += new System.EventHandler(this.Main_ContextMenuStrip_MouseLeave);
            // 
            // ZoomIn_ToolStripMenuItem
            // 
            this.ZoomIn_ToolStripMenuItem.Name = "ZoomIn_ToolStripMenuItem";
            this.ZoomIn_ToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.ZoomIn_ToolStripMenuItem.Text = "Zoom In";
            this.ZoomIn_ToolStripMenuItem.Click += new System.EventHandler(this.ZoomIn_ToolStripMenuItem_Click);
            // 
            // ZoomOut_ToolStripMenuItem
            // 
            this.ZoomOut_ToolStripMenuItem.Name = "ZoomOut_ToolStripMenuItem";
            this.ZoomOut_ToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.ZoomOut_ToolStripMenuItem.Text = "Zoom Out";
            this.ZoomOut_ToolStripMenuItem.Click += new System.EventHandler(this.ZoomOut_ToolStripMenuItem_Click);
            // 
            // Ruler_ToolStripMenuItem
            // 
            this.Ruler_ToolStripMenuItem.Name = "Ruler_ToolStripMenuItem";
            this.Ruler_ToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.Ruler_ToolStripMenuItem.Text = "Ruler";
            this.Ruler_ToolStripMenuItem.Click += new System.EventHandler(this.Ruler_ToolStripMenuItem_Click);
            // 
            // NotateXpress_Control
            // 
            this.NotateXpress_Control.AllowPaint = true;
            this.NotateXpress_Control.FontScaling = Drarivan.NotateXpressSdk.FontScaling.Normal;
            this.NotateXpress_Control.ImagXpressLoad = true;
            this.NotateXpress_Control.ImagXpressSave = true;
            this.NotateXpress_Control.InteractMode = Drarivan.NotateXpressSdk.AnnotationMode.Edit;
            this.NotateXpress_Control.LineScaling = Drarivan.NotateXpressSdk.LineScaling.Normal;
            this.NotateXpress_Control.MultiLineEdit = false;
            this.NotateXpress_Control.RecalibrateXdpi = -1;
            this.NotateXpress_Control.RecalibrateYdpi = -1;
            this.NotateXpress_Control.ToolTipTimeEdit = 0;
            this.NotateXpress_Control.ToolTipTimeInteractive = 0;
            this.NotateXpress_Control.UserDraw += new Drarivan.NotateXpressSdk.NotateXpress.UserDrawEventHandler(this.NotateXpress_Control_UserDraw);
            this.NotateXpress_Control.MenuSelect += new Drarivan.NotateXpressSdk.NotateXpress.MenuEventHandler(this.NotateXpress_Control_MenuSelect);
            this.NotateXpress_Control.AnnotationMoved += new Drarivan.NotateXpressSdk.NotateXpress.AnnotationMovedEventHandler(this.NotateXpress_Control_AnnotationMoved);
            this.NotateXpress_Control.AnnotationSelected += new Drarivan.NotateXpressSdk.NotateXpress.AnnotationSelectedEventHandler(this.NotateXpress_Control_AnnotationSelected);
            this.NotateXpress_Control.AnnotationEndSelected += new Drarivan.NotateXpressSdk.NotateXpress.AnnotationEndSelectedEventHandler(this.NotateXpress_Control_AnnotationEndSelected);
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.ColumnCount = 3;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 49.99999F));
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50.00001F));
            this.Main_TableLayoutPanel.Controls.Add(this.DefineZones_GroupBox, 0, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 2, 2);
            this.Main_TableLayoutPanel.Controls.Add(this.Dimensions_Label, 0, 3);
            this.Main_TableLayoutPanel.Controls.Add(this.Object_Type_FlowLayoutPanel, 0, 1);
            this.Main_TableLayoutPanel.Controls.Add(this.Labels_FlowLayoutPanel, 0, 2);
            this.Main_TableLayoutPanel.Controls.Add(this.Pages_TableLayoutPanel, 1, 2);
            this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 4;
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(788, 668);
            this.Main_TableLayoutPanel.TabIndex = 8;
            // 
            // Labels_FlowLayoutPanel
            // 
            this.Labels_FlowLayoutPanel.Controls.Add(this.Testing_Label);
            this.Labels_FlowLayoutPanel.Controls.Add(this.Zone_Label);
            this.Labels_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Labels_FlowLayoutPanel.Location = new System.Drawing.Point(0, 616);
            this.Labels_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.Labels_FlowLayoutPanel.Name = "Labels_FlowLayoutPanel";
            this.Labels_FlowLayoutPanel.Size = new System.Drawing.Size(308, 30);
            this.Labels_FlowLayoutPanel.TabIndex = 7;
            // 
            // Testing_Label
            // 
            this.Testing_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Testing_Label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Testing_Label.Location = new System.Drawing.Point(3, 0);
            this.Testing_Label.Name = "Testing_Label";
            this.Testing_Label.Size = new System.Drawing.Size(301, 21);
            this.Testing_Label.TabIndex = 5;
            this.Testing_Label.Visible = false;
            // 
            // Zone_Label
            // 
            this.Zone_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Zone_Label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Zone_Label.Location = new System.Drawing.Point(3, 21);
            this.Zone_Label.Name = "Zone_Label";
            this.Zone_Label.Size = new System.Drawing.Size(301, 21);
            this.Zone_Label.TabIndex = 7;
            // 
            // Pages_TableLayoutPanel
            // 
            this.Pages_TableLayoutPanel.AutoSize = true;
            this.Pages_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Pages_TableLayoutPanel.ColumnCount = 3;
            this.Pages_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.Pages_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.Pages_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.Pages_TableLayoutPanel.Controls.Add(this.NextPage_Button, 2, 0);
            this.Pages_TableLayoutPanel.Controls.Add(this.PageNumber_TextBox, 1, 0);
            this.Pages_TableLayoutPanel.Controls.Add(this.PreviousPage_Button, 0, 0);
            this.Pages_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Pages_TableLayoutPanel.Location = new System.Drawing.Point(311, 619);
            this.Pages_TableLayoutPanel.Name = "Pages_TableLayoutPanel";
            this.Pages_TableLayoutPanel.RowCount = 1;
            this.Main_TableLayoutPanel.SetRowSpan(this.Pages_TableLayoutPanel, 2);
            this.Pages_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Pages_TableLayoutPanel.Size = new System.Drawing.Size(165, 46);
            this.Pages_TableLayoutPanel.TabIndex = 8;
            // 
            // DefineZones_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(788, 668);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(796, 706);
            this.Name = "DefineZones_Form";
            this.Text = "Define Zones";
            this.DefineZones_GroupBox.ResumeLayout(false);
            this.DefineZones_GroupBox.PerformLayout();
            this.Main_ImageXView.ResumeLayout(false);
            this.Main_ToolStrip.ResumeLayout(false);
            this.Main_ToolStrip.PerformLayout();
            this.Buttons_FlowLayoutPanel.ResumeLayout(false);
            this.Buttons_FlowLayoutPanel.PerformLayout();
            this.Object_Type_FlowLayoutPanel.ResumeLayout(false);
            this.Object_Type_FlowLayoutPanel.PerformLayout();
            this.Main_ContextMenuStrip.ResumeLayout(false);
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.Labels_FlowLayoutPanel.ResumeLayout(false);
            this.Pages_TableLayoutPanel.ResumeLayout(false);
            this.Pages_TableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
