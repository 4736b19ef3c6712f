/*
 * Lets the user split an image into rows and columns, each sized as a percentage.
 * ShowSplitImageDialog copies the caller's lists, fills two grids through SetupForm and
 * LoadGridValues, and on OK reads them back with ExtractGridValues. A list of n values gives n+1
 * grid rows, and the last row takes whatever remains of 100. The up-down controls resize a grid,
 * and AllocateSpace then shares 100 equally. Editing a size cell runs AdjustPercentages so the
 * grid still sums to 100.
 */
using PriraTor.Core.Common;
using PriraTor.Primitives;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.WinForms
{
	internal class Split_Dialog : FenveTia
	{
		#region Constructors

		public Split_Dialog(AppContext app_context, ILogger logger)
			: base(app_context, logger)
		{
			InitializeComponent();

			CreateGridColumns();
		}

		/// <summary>
		/// Column order matters, because the other methods reach the name by index 0 and the size
		/// by index 1. Sizes run from 1 to 100 with two decimals, and AllocateSpace later narrows
		/// each cell's maximum.
		/// </summary>
		private void CreateGridColumns()
		{
			var row_column = new DataGridViewTextBoxColumn();
			row_column.Name = "RowName";
			row_column.HeaderText = "Name";
			row_column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			row_column.ReadOnly = true;
			RowSize_Grid.Columns.Add(row_column);

			var row_size_column = new DataGridViewNumericUpDownColumn();
			row_size_column.Name = "RowSize";
			row_size_column.HeaderText = "Size";
			row_size_column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			row_size_column.Maximum = 100;
			row_size_column.Minimum = 1;
			row_size_column.Increment = 1;
			row_size_column.DecimalPlaces = 2;
			RowSize_Grid.Columns.Add(row_size_column);

			var column_column = new DataGridViewTextBoxColumn();
			column_column.Name = "ColumnName";
			column_column.HeaderText = "Name";
			column_column.ReadOnly = true;
			column_column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			ColumnSize_Grid.Columns.Add(column_column);

			var column_size_column = new DataGridViewNumericUpDownColumn();
			column_size_column.Name = "ColumnSize";
			column_size_column.HeaderText = "Size";
			column_size_column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			column_size_column.Maximum = 100;
			column_size_column.Minimum = 1;
			column_size_column.Increment = 1;
			column_size_column.DecimalPlaces = 2;
			ColumnSize_Grid.Columns.Add(column_size_column);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Works on copies and reads a null list as empty. It replaces the caller's lists only on
		/// OK, so any other result leaves the ref arguments unchanged.
		/// </summary>
		public DialogResult ShowSplitImageDialog(IWin32Window owner, ref List<decimal> row_splits, ref List<decimal> column_splits)
		{
			var row_splits_temp = new List<decimal>(row_splits ?? new List<decimal>());
			var column_splits_temp = new List<decimal>(column_splits ?? new List<decimal>());

			ShowOIDialog(owner, () => SetupForm(row_splits_temp, column_splits_temp));

			if (_dialogResult == DialogResult.OK)
			{
				row_splits = ExtractGridValues(RowSize_Grid);
				column_splits = ExtractGridValues(ColumnSize_Grid);
			}

			return _dialogResult;
		}

		#endregion

		#region Private Methods

		private bool SetupForm(List<decimal> row_splits, List<decimal> column_splits)
		{
			Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Split Image Settings";

			LoadGridValues(RowSize_Grid, "Row", row_splits, Rows_UpDown);
			LoadGridValues(ColumnSize_Grid, "Column", column_splits, Columns_UpDown);
			
			return true;
		}

		private void LoadGridValues(DataGridView grid, string item_name, List<decimal> item_values, NumericUpDown updown)
		{
			// Held true so that setting updown.Value, which raises ValueChanged, does not make
			// Item_UpDown_ValueChanged add rows of its own.
			_loadingSizes = true;

			updown.Value = item_values.Count + 1;

			for (int new_row_index = 0; new_row_index < item_values.Count + 1; new_row_index++)
			{
				grid.Rows.Add();
				grid[0, grid.RowCount - 1].Value = $"{item_name} {grid.RowCount}";
			}

			AllocateSpace(grid);

			_loadingSizes = true;

			if (item_values.Any())
			{
				decimal total = item_values.Sum();
				// Values 30 and 20 total 50, so the three rows get 30, 20 and 50. A total above 99
				// would leave the last row under the 1% minimum, so the equal split is kept and a
				// warning is logged.
				if (total <= 99)
				{
					for (int row_index = 0; row_index < item_values.Count; row_index++)
					{
						grid[1, row_index].Value = item_values[row_index];
					}

					grid[1, item_values.Count].Value = 100 - total;
				}
				else
				{
					_logger.LogWarning($"Resetting {item_name} split sizes as total of {total}% leaves less than 1% for the remaining column");
				}
			}

			_loadingSizes = false;
		}

		private static List<decimal> ExtractGridValues(DataGridView grid)
		{
			// Commits a value still being typed in the active cell so that it is included.
			if (grid.IsCurrentCellDirty)
			{
				grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
			// The last row is left out because it is the remainder of 100, and LoadGridValues
			// rebuilds it next time.
			var result = new List<decimal>(grid.RowCount - 1);

			for (int row_index = 0; row_index < grid.RowCount - 1; row_index++)
			{
				result.Add(grid[1, row_index].Value.ToDecimal());
			}

			return result;
		}

		private void Rows_UpDown_ValueChanged(object sender, EventArgs e)
		{
			Item_UpDown_ValueChanged(Rows_UpDown, RowSize_Grid, "Row");
		}

		/// <summary>
		/// Rows are added or removed only at the end, and new rows are named by position.
		/// AllocateSpace then resets every size to an equal share, so typed sizes are discarded
		/// whenever the count changes.
		/// </summary>
		private void Item_UpDown_ValueChanged(NumericUpDown updown, DataGridView grid, string item_name)
		{
			if (!_loadingSizes)
			{
				while (updown.Value > grid.Rows.Count)
				{
					grid.Rows.Add();
					grid[0, grid.RowCount - 1].Value = $"{item_name} {grid.RowCount}";
				}

				while (updown.Value < grid.Rows.Count)
				{
					grid.Rows.RemoveAt(grid.Rows.Count - 1);
				}

				AllocateSpace(grid);
			}
		}
		
		/// <summary>
		/// With 3 rows, the first two get 100/3 = 33.333… each, and the last gets 100 minus their
		/// sum, so the total is exactly 100. The maximum of 98 lets the other rows keep at least 1
		/// each. A lone row gets minimum 100, which pins it at 100.
		/// </summary>
		private void AllocateSpace(DataGridView grid)
		{
			_loadingSizes = true;

			decimal percent = 100M / grid.RowCount;
			decimal last_row = 100 - (percent * (grid.RowCount - 1));
			decimal max = 101 - grid.RowCount;
			for (int row_index = 0; row_index < grid.RowCount; row_index++)
			{
				var cell = grid[1, row_index] as DataGridViewNumericUpDownCell;

				cell.Maximum = max;

				if (row_index == grid.RowCount - 1)
				{
					cell.Value = last_row;
				}
				else
				{
					cell.Value = percent;
				}

				if (grid.RowCount > 1)
				{
					cell.Minimum = 1;
				}
				else
				{
					cell.Minimum = 100;
				}
			}

			_loadingSizes = false;
		}

		private static decimal[] GetGridPercentages(DataGridView grid)
		{ 
			decimal[] percents = new decimal[grid.RowCount];
			
			for (int row_index = 0;row_index < percents.Length;row_index++)
			{
				percents[row_index] = grid[1, row_index].Value.ToDecimal();
			}

			return percents;
		}

		/// <summary>
		/// Writes only the cells whose value differs, so unchanged cells raise no CellValueChanged.
		/// </summary>
		private static void SetGridPercentages(DataGridView grid, decimal[] percents)
		{
			for (int row_index = 0; row_index < percents.Length; row_index++)
			{
				if (grid[1, row_index].Value.ToDecimal() != percents[row_index])
				{
					grid[1, row_index].Value = percents[row_index];
				}
			}
		}

		/// <summary>
		/// Rebalances in place after percents[changed_indexed] was edited. The difference from 100
		/// goes first to the following rows and then to the preceding rows, each clamped to 1..max,
		/// and anything left returns to the edited row. For [97, 5, 5] the total is -7: row 1 falls
		/// to -2, is clamped to 1 and passes -3 on, and row 2 becomes 2, giving [97, 1, 2].
		/// </summary>
		private static void AdjustPercentages(decimal[] percents, int changed_indexed)
		{
			decimal total = 100;
			decimal max = 101 - percents.Length;

			for (int percent_index = 0; percent_index < percents.Length; percent_index++)
			{ 
				total -= percents[percent_index];
			}

			int index = changed_indexed + 1;
			while ((total != 0) && (index < percents.Length))
			{
				percents[index] += total;
				total = 0;

				if (percents[index] < 1)
				{
					total = percents[index] - 1;
					percents[index] = 1;
				}
				else if (percents[index] > max)
				{
					total = percents[index] - max;
					percents[index] = max;
				}

				index++;
			}

			index = changed_indexed - 1;
			while ((total != 0) && (index > -1))
			{
				percents[index] += total;
				total = 0;

				if (percents[index] < 1)
				{
					total = percents[index] - 1;
					percents[index] = 1;
				}
				else if (percents[index] > max)
				{
					total = percents[index] - max;
					percents[index] = max;
				}

				index--;
			}

			if (total != 0)
			{
				percents[changed_indexed] += total;
			}
		}

		private void RowSize_Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			Size_Grid_CellValueChanged(RowSize_Grid);
		}

		private void Size_Grid_CellValueChanged(DataGridView grid)
		{
			// Acts only while a NumericUpDown is the editing control, and takes the current row as
			// the edited one.
			if (!_loadingSizes && grid.EditingControl is NumericUpDown)
			{
				var percents = GetGridPercentages(grid);
				AdjustPercentages(percents, grid.CurrentRow.Index);

				// Set around the write-back so the CellValueChanged events it raises do not start
				// another rebalance.
				_loadingSizes = true;
				SetGridPercentages(grid, percents);
				_loadingSizes = false;
			}
		}

		private void ColumnSize_Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			Size_Grid_CellValueChanged(ColumnSize_Grid);
		}

		private void Columns_UpDown_ValueChanged(object sender, EventArgs e)
		{
			Item_UpDown_ValueChanged(Columns_UpDown, ColumnSize_Grid, "Column");
		}

		#endregion

		#region Event Handlers

		private void Ok_Button_Click(object sender, EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();
		}

		private void Cancel_Button_Click(object sender, EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
			Close();
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Split_Dialog));
			this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.ColumnSize_Grid = new System.Windows.Forms.DataGridView();
			this.Rows_Label = new System.Windows.Forms.Label();
			this.Rows_UpDown = new System.Windows.Forms.NumericUpDown();
			this.Columns_Label = new System.Windows.Forms.Label();
			this.Columns_UpDown = new System.Windows.Forms.NumericUpDown();
			this.RowSize_Grid = new System.Windows.Forms.DataGridView();
			this.Button_FlowLayout = new System.Windows.Forms.FlowLayoutPanel();
			this.Cancel_Button = new System.Windows.Forms.Button();
			this.Ok_Button = new System.Windows.Forms.Button();
			this.Form_ToolTips = new System.Windows.Forms.ToolTip(this.components);
			this.Main_TableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ColumnSize_Grid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Rows_UpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Columns_UpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.RowSize_Grid)).BeginInit();
			this.Button_FlowLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// Main_TableLayoutPanel
			// 
			this.Main_TableLayoutPanel.AutoSize = true;
			this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Main_TableLayoutPanel.ColumnCount = 2;
			this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
			this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.Main_TableLayoutPanel.Controls.Add(this.ColumnSize_Grid, 0, 3);
			this.Main_TableLayoutPanel.Controls.Add(this.Rows_Label, 0, 0);
			this.Main_TableLayoutPanel.Controls.Add(this.Rows_UpDown, 1, 0);
			this.Main_TableLayoutPanel.Controls.Add(this.Columns_Label, 0, 2);
			this.Main_TableLayoutPanel.Controls.Add(this.Columns_UpDown, 1, 2);
			this.Main_TableLayoutPanel.Controls.Add(this.RowSize_Grid, 0, 1);
			this.Main_TableLayoutPanel.Controls.Add(this.Button_FlowLayout, 0, 4);
			this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
			this.Main_TableLayoutPanel.Padding = new System.Windows.Forms.Padding(5, 5, 2, 0);
			this.Main_TableLayoutPanel.RowCount = 5;
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
			this.Main_TableLayoutPanel.Size = new System.Drawing.Size(400, 355);
			this.Main_TableLayoutPanel.TabIndex = 0;
			// 
			// ColumnSize_Grid
			// 
			this.ColumnSize_Grid.AllowUserToAddRows = false;
			this.ColumnSize_Grid.AllowUserToDeleteRows = false;
			this.ColumnSize_Grid.AllowUserToResizeColumns = false;
			this.ColumnSize_Grid.AllowUserToResizeRows = false;
			this.ColumnSize_Grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ColumnSize_Grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.ColumnSize_Grid.ColumnHeadersVisible = false;
			this.Main_TableLayoutPanel.SetColumnSpan(this.ColumnSize_Grid, 2);
			this.ColumnSize_Grid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.ColumnSize_Grid.Location = new System.Drawing.Point(35, 192);
			this.ColumnSize_Grid.Margin = new System.Windows.Forms.Padding(30, 6, 3, 12);
			this.ColumnSize_Grid.Name = "ColumnSize_Grid";
			this.ColumnSize_Grid.RowHeadersVisible = false;
			this.ColumnSize_Grid.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.ColumnSize_Grid.Size = new System.Drawing.Size(360, 109);
			this.ColumnSize_Grid.TabIndex = 5;
			this.Form_ToolTips.SetToolTip(this.ColumnSize_Grid, "Set the width of each column as a percentage of the page width");
			this.ColumnSize_Grid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.ColumnSize_Grid_CellValueChanged);
			// 
			// Rows_Label
			// 
			this.Rows_Label.AutoSize = true;
			this.Rows_Label.Location = new System.Drawing.Point(14, 8);
			this.Rows_Label.Margin = new System.Windows.Forms.Padding(9, 3, 3, 3);
			this.Rows_Label.Name = "Rows_Label";
			this.Rows_Label.Size = new System.Drawing.Size(41, 15);
			this.Rows_Label.TabIndex = 0;
			this.Rows_Label.Text = "Rows:";
			// 
			// Rows_UpDown
			// 
			this.Rows_UpDown.Location = new System.Drawing.Point(79, 8);
			this.Rows_UpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.Rows_UpDown.Name = "Rows_UpDown";
			this.Rows_UpDown.Size = new System.Drawing.Size(97, 21);
			this.Rows_UpDown.TabIndex = 2;
			this.Form_ToolTips.SetToolTip(this.Rows_UpDown, "Set the number of rows to split the image in to");
			this.Rows_UpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.Rows_UpDown.ValueChanged += new System.EventHandler(this.Rows_UpDown_ValueChanged);
			// 
			// Columns_Label
			// 
			this.Columns_Label.AutoSize = true;
			this.Columns_Label.Location = new System.Drawing.Point(14, 162);
			this.Columns_Label.Margin = new System.Windows.Forms.Padding(9, 3, 3, 3);
			this.Columns_Label.Name = "Columns_Label";
			this.Columns_Label.Size = new System.Drawing.Size(59, 15);
			this.Columns_Label.TabIndex = 1;
			this.Columns_Label.Text = "Columns:";
			// 
			// Columns_UpDown
			// 
			this.Columns_UpDown.Location = new System.Drawing.Point(79, 162);
			this.Columns_UpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.Columns_UpDown.Name = "Columns_UpDown";
			this.Columns_UpDown.Size = new System.Drawing.Size(97, 21);
			this.Columns_UpDown.TabIndex = 3;
			this.Form_ToolTips.SetToolTip(this.Columns_UpDown, "Set the number of columns to split the image in to");
			this.Columns_UpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.Columns_UpDown.ValueChanged += new System.EventHandler(this.Columns_UpDown_ValueChanged);
			// 
			// RowSize_Grid
			// 
			this.RowSize_Grid.AllowUserToAddRows = false;
			this.RowSize_Grid.AllowUserToDeleteRows = false;
			this.RowSize_Grid.AllowUserToResizeColumns = false;
			this.RowSize_Grid.AllowUserToResizeRows = false;
			this.RowSize_Grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.RowSize_Grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.RowSize_Grid.ColumnHeadersVisible = false;
			this.Main_TableLayoutPanel.SetColumnSpan(this.RowSize_Grid, 2);
			this.RowSize_Grid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.RowSize_Grid.Location = new System.Drawing.Point(35, 38);
			this.RowSize_Grid.Margin = new System.Windows.Forms.Padding(30, 6, 3, 12);
			this.RowSize_Grid.Name = "RowSize_Grid";
			this.RowSize_Grid.RowHeadersVisible = false;
			this.RowSize_Grid.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.RowSize_Grid.Size = new System.Drawing.Size(360, 109);
			this.RowSize_Grid.TabIndex = 4;
			this.Form_ToolTips.SetToolTip(this.RowSize_Grid, "Set the height of each row as a percentage of the page height");
			this.RowSize_Grid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.RowSize_Grid_CellValueChanged);
			// 
			// Button_FlowLayout
			// 
			this.Button_FlowLayout.AutoSize = true;
			this.Button_FlowLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Main_TableLayoutPanel.SetColumnSpan(this.Button_FlowLayout, 2);
			this.Button_FlowLayout.Controls.Add(this.Cancel_Button);
			this.Button_FlowLayout.Controls.Add(this.Ok_Button);
			this.Button_FlowLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Button_FlowLayout.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.Button_FlowLayout.Location = new System.Drawing.Point(8, 316);
			this.Button_FlowLayout.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
			this.Button_FlowLayout.Name = "Button_FlowLayout";
			this.Button_FlowLayout.Size = new System.Drawing.Size(390, 36);
			this.Button_FlowLayout.TabIndex = 6;
			this.Button_FlowLayout.WrapContents = false;
			// 
			// Cancel_Button
			// 
			this.Cancel_Button.AutoSize = true;
			this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Cancel_Button.Location = new System.Drawing.Point(292, 3);
			this.Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
			this.Cancel_Button.Name = "Cancel_Button";
			this.Cancel_Button.Size = new System.Drawing.Size(95, 30);
			this.Cancel_Button.TabIndex = 1;
			this.Cancel_Button.Text = "&Cancel";
			this.Form_ToolTips.SetToolTip(this.Cancel_Button, "Cancel Changes");
			this.Cancel_Button.UseVisualStyleBackColor = true;
			this.Cancel_Button.Click += new System.EventHandler(this.Cancel_Button_Click);
			// 
			// Ok_Button
			// 
			this.Ok_Button.AutoSize = true;
			this.Ok_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Ok_Button.Location = new System.Drawing.Point(191, 3);
			this.Ok_Button.MinimumSize = new System.Drawing.Size(95, 30);
			this.Ok_Button.Name = "Ok_Button";
			this.Ok_Button.Size = new System.Drawing.Size(95, 30);
			this.Ok_Button.TabIndex = 0;
			this.Ok_Button.Text = "&OK";
			this.Form_ToolTips.SetToolTip(this.Ok_Button, "Accept changes");
			this.Ok_Button.UseVisualStyleBackColor = true;
			this.Ok_Button.Click += new System.EventHandler(this.Ok_Button_Click);
			// 
			// Split_Dialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(400, 355);
			this.Controls.Add(this.Main_TableLayoutPanel);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Split_Dialog";
			this.Text = "Split Image Settings";
			this.Main_TableLayoutPanel.ResumeLayout(false);
			this.Main_TableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.ColumnSize_Grid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Rows_UpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Columns_UpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.RowSize_Grid)).EndInit();
			this.Button_FlowLayout.ResumeLayout(false);
			this.Button_FlowLayout.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		#endregion

		#region Private Variables and Constants

		/// <summary>
		/// True while the code itself fills or rebalances the grids; the up-down and cell-change
		/// handlers do nothing while it is set.
		/// </summary>
		private bool _loadingSizes;

		private TableLayoutPanel Main_TableLayoutPanel;
		private NumericUpDown Columns_UpDown;
		private Label Rows_Label;
		private Label Columns_Label;
		private NumericUpDown Rows_UpDown;
		private DataGridView RowSize_Grid;
		private DataGridView ColumnSize_Grid;
		private FlowLayoutPanel Button_FlowLayout;

		private Button Ok_Button;
		private Button Cancel_Button;
		private ToolTip Form_ToolTips;

		#endregion
	}
}
