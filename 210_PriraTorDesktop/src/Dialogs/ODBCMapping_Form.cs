/*
 * Lets the user pair barcode fields with import fields by reordering the right-hand list beside
 * them. ShowDialog stores both field name arrays and the print template, then passes
 * LoadListsToForm to the base dialog routine. LoadListsToForm fills the lists, using the order
 * saved on the template if there is one. Up and Down move the selected right-hand row, and
 * scrolling either list keeps the other aligned row for row. Save writes the order back to the
 * template as comma-separated import indexes, while Cancel closes without touching it.
 */
using System.ComponentModel;
using Microsoft.Extensions.Logging;
using System;
using System.Windows.Forms;
using System.Drawing;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Dialogs
{
	internal class ODBCMapping_Form : Desktop.UI.WinForms.FenveTia
	{

		public ODBCMapping_Form(Core.Common.AppContext app_context, ILogger logger) : base(app_context, logger)
		{
			InitializeComponent();
		}

		#region Globals

		IContainer components;
		Button Save_Button;
		Button Cancel_Button;
		Label Divider_Label;
		Button MoveUp_Button;
		Button MoveDown_Button;
		ToolTip toolTip1;
		Controls.ListViewExtended BarcodeFields_ListView;
		Controls.ListViewExtended ImportedItems_ListView;

		/// <summary>
		/// Set by ShowDialog before the lists load; the template is the caller's object, and
		/// SaveImportOrder writes into it directly.
		/// </summary>
		string[] _barcodeFieldList;
		string[] _importFieldList;
		BarcodePrintTemplateConfiguration _barcodePrintTemplate;

		#endregion

		#region Methods

		void Cancel_Button_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		void MoveDown_Button_Click(object sender, EventArgs e)
		{
			this.MoveField(true);
		}

		void MoveUp_Button_Click(object sender, EventArgs e)
		{
			this.MoveField(false);
		}

		void Save_Button_Click(object sender, EventArgs e)
		{
			this.SaveImportOrder();
			this.Close();
		}

		/// <summary>
		/// Shades odd-numbered rows light gray; it runs again after every move because reordering
		/// shifts row indexes.
		/// </summary>
		private void AlternateBackgroundColours(ListView list_view)
		{
			for (int i = 0; i < list_view.Items.Count; i++)
			{
				if ((i % 2) != 0)
				{
					list_view.Items[i].BackColor = Color.LightGray;
				}
				else
				{
					list_view.Items[i].BackColor = Color.Transparent;
				}

			}

		}

		/// <summary>
		/// Returns the index of the first import field whose name equals value exactly, or -1 when
		/// none does.
		/// </summary>
		private int GetMatchingIndex(string value)
		{
			int pos = -1;
			for (int i = 0; i < _importFieldList.Length; i++)
			{
				if (_importFieldList[i] == value)
				{
					return i;
				}
			}

			return pos;
		}

		private bool LoadListsToForm()
		{
			BarcodeFields_ListView.Columns.Add("Barcode Fields");
			ImportedItems_ListView.Columns.Add("Imported Items");

			for (int i = 0; i < _barcodeFieldList.Length; i++)
			{
				BarcodeFields_ListView.Items.Add(new ListViewItem(_barcodeFieldList[i].ToString()));
			}

			// A saved order "1,-1,0" with import fields Name and Code becomes the rows Code,
			// blank, Name: each numeric entry is swapped for the field at that index, and -1
			// becomes a blank row.
			if (!string.IsNullOrEmpty(_barcodePrintTemplate?.OdbcImportFieldOrder))
			{
				string[] order = _barcodePrintTemplate.OdbcImportFieldOrder.Split(',');
				for (int i = 0; i < _importFieldList.Length; i++)
				{
					for (int j = 0; j < order.Length; j++)
					{
						if (i.ToString() == order[j].Trim())
						{
							order[j] = _importFieldList[i];
						}

						if (order[j] == "-1")
						{
							order[j] = "                                             ";
						}
					}
				}

				for (int j = 0; j < order.Length; j++)
				{
					// Trailing spaces widen each row for ColumnContent auto-sizing;
					// SaveImportOrder trims them off again.
					ImportedItems_ListView.Items.Add(new ListViewItem(order[j].ToString() + "                                    "));
				}

			}
			else
			{
				// With no saved order, the import fields keep their given order, padded with blank
				// rows so that both lists have as many rows as the longer one.
				int count = Math.Max(_importFieldList.Length, _barcodeFieldList.Length);

				for (int i = 0; i < count; i++)
				{
					if (i < _importFieldList.Length)
						ImportedItems_ListView.Items.Add(new ListViewItem(_importFieldList[i].ToString() + "                                    "));
					else
						ImportedItems_ListView.Items.Add(new ListViewItem("                                             "));
				}
			}

			AlternateBackgroundColours(BarcodeFields_ListView);
			AlternateBackgroundColours(ImportedItems_ListView);
			BarcodeFields_ListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
			ImportedItems_ListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
			return true;
		}

		private void MoveField(bool down)
		{
			if (ImportedItems_ListView.SelectedItems.Count > 0)
			{
				ListViewItem item = ImportedItems_ListView.SelectedItems[0];
				int pos = item.Index;
				if (down)
					pos += 1;
				else
					pos -= 1;

				// Moves only when the target stays inside the list, so the top row cannot go up
				// and the last row cannot go down.
				if ((pos < ImportedItems_ListView.Items.Count & down) | (pos >= 0 & !down))
				{
					// Removing the item and reinserting it at pos swaps it with its neighbour; the
					// moved item is then selected again.
					ImportedItems_ListView.Items.Remove(item);
					ImportedItems_ListView.Items.Insert(pos, item);
					ImportedItems_ListView.Items[pos].Selected = true;
				}

				AlternateBackgroundColours(ImportedItems_ListView);
				ImportedItems_ListView.Focus();
			}
		}

		private void SaveImportOrder()
		{
			string order = string.Empty;
			for (int i = 0; i < ImportedItems_ListView.Items.Count; i++)
			{
				// Rows are matched by name after trimming the padding. A known name stores its
				// index, a blank row stores -1, and an unknown name is reported and also stored as
				// -1, so there is one entry per row. For example, the rows Code, blank, Name give
				// "1,-1,0".
				if (!string.IsNullOrEmpty(ImportedItems_ListView.Items[i].Text.TrimEnd()) && GetMatchingIndex(ImportedItems_ListView.Items[i].Text.TrimEnd()) != -1)
				{
					order += GetMatchingIndex(ImportedItems_ListView.Items[i].Text.TrimEnd()).ToString() + ",";
				}
				else if (string.IsNullOrEmpty(ImportedItems_ListView.Items[i].Text.TrimEnd()))
				{
					order += "-1,";
				}
				else
				{
					MessageBox.Show(string.Format("An invalid list item was encountered at index {0}: {1}", i, ImportedItems_ListView.Items[i].Text.TrimEnd()));
					order += "-1,";
				}
			}

			// Drops the trailing comma; an empty list leaves the order as an empty string.
			if (order.EndsWith(","))
			{
				order = order.Substring(0, order.Length - 1);
			}

			_barcodePrintTemplate.OdbcImportFieldOrder = order;
		}

		#endregion

		#region Public Methods

		public DialogResult ShowDialog(IWin32Window owner, string[] barcode_field_list, string[] import_field_list, BarcodePrintTemplateConfiguration barcode_print_template)
		{
			_barcodeFieldList = barcode_field_list;
			_importFieldList = import_field_list;
			_barcodePrintTemplate = barcode_print_template;
			this.Text = Core.Common.ApplicationInstance.ApplicationInfo.ApplicationName + " - ODBC Mapping";
			return ShowOIDialog(owner, LoadListsToForm, null);
		}

		#endregion

		/// <summary>
		/// Scrolls the barcode list so its top row matches this list's top row, keeping paired rows
		/// side by side; this is skipped when the barcode list is too short.
		/// </summary>
		private void ImportedItems_ListView_ScrollEvent(object sender, EventArgs e)
		{
			if (ImportedItems_ListView.TopItem.Index < BarcodeFields_ListView.Items.Count)
				BarcodeFields_ListView.TopItem = BarcodeFields_ListView.Items[ImportedItems_ListView.TopItem.Index];
		}

		/// <summary>
		/// The same alignment, applied in the other direction.
		/// </summary>
		private void BarcodeFields_ListView_ScrollEvent(object sender, EventArgs e)
		{
			if (BarcodeFields_ListView.TopItem.Index < ImportedItems_ListView.Items.Count)
				ImportedItems_ListView.TopItem = ImportedItems_ListView.Items[BarcodeFields_ListView.TopItem.Index];
		}

		private void BarcodeFields_ListView_Resize(object sender, EventArgs e)
		{
			BarcodeFields_ListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
		}

		private void ImportedItems_ListView_Resize(object sender, EventArgs e)
		{
			ImportedItems_ListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
		}

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Builds a four-column grid holding the barcode list, the divider, the import list, and
		/// the Up and Down buttons. Up is anchored to the bottom of the first row and Down to the
		/// top of the second, so they meet at mid-height. Save and Cancel flow right to left in the
		/// bottom row.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Save_Button = new System.Windows.Forms.Button();
			this.Cancel_Button = new System.Windows.Forms.Button();
			this.Divider_Label = new System.Windows.Forms.Label();
			this.MoveUp_Button = new System.Windows.Forms.Button();
			this.MoveDown_Button = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.BarcodeFields_ListView = new PriraTor.Desktop.Controls.ListViewExtended();
			this.ImportedItems_ListView = new PriraTor.Desktop.Controls.ListViewExtended();
			this.Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.tableLayoutPanel1.SuspendLayout();
			this.Buttons_FlowLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// Save_Button
			// 
			this.Save_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Save_Button.AutoSize = true;
			this.Save_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Save_Button.Location = new System.Drawing.Point(245, 2);
			this.Save_Button.Margin = new System.Windows.Forms.Padding(2);
			this.Save_Button.MinimumSize = new System.Drawing.Size(95, 30);
			this.Save_Button.Name = "Save_Button";
			this.Save_Button.Size = new System.Drawing.Size(95, 30);
			this.Save_Button.TabIndex = 4;
			this.Save_Button.Text = "&Save";
			this.Save_Button.UseVisualStyleBackColor = true;
			this.Save_Button.Click += new System.EventHandler(this.Save_Button_Click);
			// 
			// Cancel_Button
			// 
			this.Cancel_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Cancel_Button.AutoSize = true;
			this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Cancel_Button.Location = new System.Drawing.Point(344, 2);
			this.Cancel_Button.Margin = new System.Windows.Forms.Padding(2);
			this.Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
			this.Cancel_Button.Name = "Cancel_Button";
			this.Cancel_Button.Size = new System.Drawing.Size(95, 30);
			this.Cancel_Button.TabIndex = 5;
			this.Cancel_Button.Text = "&Cancel";
			this.Cancel_Button.UseVisualStyleBackColor = true;
			this.Cancel_Button.Click += new System.EventHandler(this.Cancel_Button_Click);
			// 
			// Divider_Label
			// 
			this.Divider_Label.Location = new System.Drawing.Point(186, 0);
			this.Divider_Label.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.Divider_Label.MaximumSize = new System.Drawing.Size(13, 0);
			this.Divider_Label.Name = "Divider_Label";
			this.tableLayoutPanel1.SetRowSpan(this.Divider_Label, 2);
			this.Divider_Label.Size = new System.Drawing.Size(13, 0);
			this.Divider_Label.TabIndex = 6;
			this.Divider_Label.Text = "     ==============================";
			// 
			// MoveUp_Button
			// 
			this.MoveUp_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.MoveUp_Button.AutoSize = true;
			this.MoveUp_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.MoveUp_Button.Location = new System.Drawing.Point(387, 169);
			this.MoveUp_Button.Margin = new System.Windows.Forms.Padding(2);
			this.MoveUp_Button.MinimumSize = new System.Drawing.Size(58, 24);
			this.MoveUp_Button.Name = "MoveUp_Button";
			this.MoveUp_Button.Size = new System.Drawing.Size(58, 25);
			this.MoveUp_Button.TabIndex = 2;
			this.MoveUp_Button.Text = "&Up";
			this.toolTip1.SetToolTip(this.MoveUp_Button, "Move selected item up.");
			this.MoveUp_Button.UseVisualStyleBackColor = true;
			this.MoveUp_Button.Click += new System.EventHandler(this.MoveUp_Button_Click);
			// 
			// MoveDown_Button
			// 
			this.MoveDown_Button.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.MoveDown_Button.AutoSize = true;
			this.MoveDown_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.MoveDown_Button.Location = new System.Drawing.Point(387, 198);
			this.MoveDown_Button.Margin = new System.Windows.Forms.Padding(2);
			this.MoveDown_Button.MinimumSize = new System.Drawing.Size(58, 24);
			this.MoveDown_Button.Name = "MoveDown_Button";
			this.MoveDown_Button.Size = new System.Drawing.Size(58, 25);
			this.MoveDown_Button.TabIndex = 3;
			this.MoveDown_Button.Text = "&Down";
			this.toolTip1.SetToolTip(this.MoveDown_Button, "Move selected item down");
			this.MoveDown_Button.UseVisualStyleBackColor = true;
			this.MoveDown_Button.Click += new System.EventHandler(this.MoveDown_Button_Click);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 4;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.Controls.Add(this.BarcodeFields_ListView, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.Divider_Label, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.MoveDown_Button, 3, 1);
			this.tableLayoutPanel1.Controls.Add(this.ImportedItems_ListView, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this.MoveUp_Button, 3, 0);
			this.tableLayoutPanel1.Controls.Add(this.Buttons_FlowLayoutPanel, 0, 2);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(447, 432);
			this.tableLayoutPanel1.TabIndex = 9;
			// 
			// BarcodeFields_ListView
			// 
			this.BarcodeFields_ListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.BarcodeFields_ListView.Location = new System.Drawing.Point(2, 2);
			this.BarcodeFields_ListView.Margin = new System.Windows.Forms.Padding(2);
			this.BarcodeFields_ListView.MultiSelect = false;
			this.BarcodeFields_ListView.Name = "BarcodeFields_ListView";
			this.tableLayoutPanel1.SetRowSpan(this.BarcodeFields_ListView, 2);
			this.BarcodeFields_ListView.Size = new System.Drawing.Size(180, 388);
			this.BarcodeFields_ListView.TabIndex = 7;
			this.BarcodeFields_ListView.UseCompatibleStateImageBehavior = false;
			this.BarcodeFields_ListView.View = System.Windows.Forms.View.Details;
			this.BarcodeFields_ListView.ScrollEvent += new System.EventHandler(this.BarcodeFields_ListView_ScrollEvent);
			this.BarcodeFields_ListView.Resize += new System.EventHandler(this.BarcodeFields_ListView_Resize);
			// 
			// ImportedItems_ListView
			// 
			this.ImportedItems_ListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ImportedItems_ListView.Location = new System.Drawing.Point(203, 2);
			this.ImportedItems_ListView.Margin = new System.Windows.Forms.Padding(2);
			this.ImportedItems_ListView.MultiSelect = false;
			this.ImportedItems_ListView.Name = "ImportedItems_ListView";
			this.tableLayoutPanel1.SetRowSpan(this.ImportedItems_ListView, 2);
			this.ImportedItems_ListView.Size = new System.Drawing.Size(180, 388);
			this.ImportedItems_ListView.TabIndex = 8;
			this.ImportedItems_ListView.UseCompatibleStateImageBehavior = false;
			this.ImportedItems_ListView.View = System.Windows.Forms.View.Details;
			this.ImportedItems_ListView.ScrollEvent += new System.EventHandler(this.ImportedItems_ListView_ScrollEvent);
			this.ImportedItems_ListView.Resize += new System.EventHandler(this.ImportedItems_ListView_Resize);
			// 
			// Buttons_FlowLayoutPanel
			// 
			this.Buttons_FlowLayoutPanel.AutoSize = true;
			this.Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.SetColumnSpan(this.Buttons_FlowLayoutPanel, 4);
			this.Buttons_FlowLayoutPanel.Controls.Add(this.Cancel_Button);
			this.Buttons_FlowLayoutPanel.Controls.Add(this.Save_Button);
			this.Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 395);
			this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
			this.Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(441, 34);
			this.Buttons_FlowLayoutPanel.TabIndex = 9;
			this.Buttons_FlowLayoutPanel.WrapContents = false;
			// 
			// ODBCMapping_Form
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(447, 432);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.Margin = new System.Windows.Forms.Padding(2);
			this.Name = "ODBCMapping_Form";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "ODBC Mapping";
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.Buttons_FlowLayoutPanel.ResumeLayout(false);
			this.Buttons_FlowLayoutPanel.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
	}
}
