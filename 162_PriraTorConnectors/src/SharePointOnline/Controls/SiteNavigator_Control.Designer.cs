using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PriraTor.Connectors.SharePointOnline.Controls
{
    partial class SiteNavigator_Control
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
            // Only the designer's components container is released here; the fetch task, its
            // cancellation source and the node collection subscription are not touched, so a
            // running fetch is not cancelled by disposing this control.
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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SiteNavigator_Control));
            SP_ListView = new System.Windows.Forms.ListView();
            ItemName_ColumnHeader = new System.Windows.Forms.ColumnHeader();
            imageList1 = new System.Windows.Forms.ImageList(components);
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            Location_TextBox = new System.Windows.Forms.TextBox();
            Back_Button = new System.Windows.Forms.Button();
            tooltip = new System.Windows.Forms.ToolTip(components);
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // SP_ListView
            // 
            SP_ListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { ItemName_ColumnHeader });
            tableLayoutPanel1.SetColumnSpan(SP_ListView, 2);
            SP_ListView.Dock = DockStyle.Fill;
            SP_ListView.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            SP_ListView.FullRowSelect = true;
            SP_ListView.HeaderStyle = ColumnHeaderStyle.None;
            SP_ListView.Location = new System.Drawing.Point(3, 39);
            SP_ListView.MultiSelect = false;
            SP_ListView.Name = "SP_ListView";
            SP_ListView.Size = new System.Drawing.Size(523, 433);
            SP_ListView.SmallImageList = imageList1;
            SP_ListView.Sorting = SortOrder.Ascending;
            SP_ListView.TabIndex = 9;
            SP_ListView.UseCompatibleStateImageBehavior = false;
            SP_ListView.View = View.Details;
            SP_ListView.VirtualMode = true;
            SP_ListView.RetrieveVirtualItem += SP_ListView_RetrieveVirtualItem;
            SP_ListView.SearchForVirtualItem += SP_ListView_SearchForVirtualItem;
            SP_ListView.SelectedIndexChanged += SP_ListView_SelectedIndexChanged;
            SP_ListView.DoubleClick += SP_ListView_DoubleClick;
            // ItemName_ColumnHeader
            ItemName_ColumnHeader.Width = 521;
            // 
            // imageList1
            // 
            imageList1.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            imageList1.TransparentColor = System.Drawing.Color.Transparent;
            imageList1.Images.SetKeyName(0, "site");
            imageList1.Images.SetKeyName(1, "folder");
            imageList1.Images.SetKeyName(2, "file");
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(Location_TextBox, 1, 0);
            tableLayoutPanel1.Controls.Add(Back_Button, 0, 0);
            tableLayoutPanel1.Controls.Add(SP_ListView, 0, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new System.Drawing.Size(529, 475);
            tableLayoutPanel1.TabIndex = 10;
            // 
            // Location_TextBox
            // 
            Location_TextBox.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
            Location_TextBox.Enabled = false;
            Location_TextBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Location_TextBox.Location = new System.Drawing.Point(39, 6);
            Location_TextBox.Name = "Location_TextBox";
            Location_TextBox.Size = new System.Drawing.Size(487, 23);
            Location_TextBox.TabIndex = 11;
            // 
            // Back_Button
            // 
            Back_Button.Anchor = AnchorStyles.None;
            Back_Button.AutoSize = true;
            Back_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Back_Button.BackColor = Color.Transparent;
            Back_Button.Image = (System.Drawing.Image)resources.GetObject("Back_Button.Image");
            Back_Button.Location = new System.Drawing.Point(3, 3);
            Back_Button.Name = "Back_Button";
            Back_Button.Size = new System.Drawing.Size(30, 30);
            Back_Button.TabIndex = 10;
            Back_Button.UseVisualStyleBackColor = false;
            Back_Button.Click += Back_Button_Click;
            tooltip.IsBalloon = true;
            // 
            // SiteNavigator_Control
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "SiteNavigator_Control";
            Size = new System.Drawing.Size(529, 475);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// The virtual ListView reads rows from the node collection by index, so its
        /// VirtualListSize must never exceed that collection's count.
        /// </summary>
        private ListView SP_ListView;
        private TableLayoutPanel tableLayoutPanel1;
        private Button Back_Button;
        private TextBox Location_TextBox;
        private ImageList imageList1;
        private ToolTip tooltip;
        private ColumnHeader ItemName_ColumnHeader;
    }
}
