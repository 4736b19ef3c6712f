/*
 * Shows validation error messages in a read-only one-column grid and lets the user ignore them or
 * go back to fix one. ShowDialog sets whether Ignore is visible and shows the form with SetupForm
 * as its setup step. After the form closes, it reads IgnoreErrors, which the buttons, double-click
 * and Enter handlers set, and on a fix choice records the current row in SelectedIndex.
 */
using PriraTor.Core.Common;
using PriraTor.Desktop.UI.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.Extensions.Logging;

using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.LineItems.UI.WinForms
{
	internal partial class GridValidationResults_Form : FenveTia
	{       
		#region public properties

		/// <summary>
		/// Set true only by the Ignore button; Fix, a cell double-click and Enter set it false, and
		/// a new form starts false.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal bool IgnoreErrors { get; private set; }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal int SelectedIndex { get; private set; }
		#endregion

		#region constructor

		public GridValidationResults_Form(AppContext app_context, ILogger logger) : base(app_context, logger)
		{
			InitializeComponent();
		}

		#endregion

		#region public methods

		public bool ShowDialog(AppContext app_context, IWin32Window owner, bool allow_ignoring, List<string> errors, string validation_type)
		{
			Ignore_Button.Visible = allow_ignoring;

			ShowOIDialog(owner, () => SetupForm(errors, validation_type));

			if (IgnoreErrors)
			{
				_logger.LogWarning("Ignoring " + validation_type + " Validation Errors");
			}
			else
			{
				try
				{
					// Prefers the current cell's row, then the first selected row, then 0; for
					// example, pressing Enter on the third error gives 2.
					SelectedIndex = Results_DataGridView.CurrentCell != null ? Results_DataGridView.CurrentCell.RowIndex : Results_DataGridView.SelectedRows.Count > 0 ? Results_DataGridView.SelectedRows[0].Index : 0;
				}
				catch (Exception ex)
				{
					SelectedIndex = 0;
					_logger.LogError("{ex}", ex);
				}

				_logger.LogInformation(validation_type + " Validation Error - returning to grid to allow the user to resolve it");
			}

			return IgnoreErrors;
		}

		#endregion

		#region private methods

		internal bool SetupForm(List<string> errors, string validation_type)
		{
			try
			{
				Text = validation_type + " Validation Error - Unable to Submit Document";
				// Lowercases and pluralises the type, so "Account" reads "invalid accounts".
				Warning_Label.Text = "Please fix the following invalid " + validation_type.ToLower() + "s before continuing:";

				Results_DataGridView.AllowUserToAddRows = false;
				Results_DataGridView.AllowUserToDeleteRows = false;
				Results_DataGridView.AllowUserToOrderColumns = false;
				Results_DataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

				Results_DataGridView.RowHeaderStyle = Windows.WinForms.Controls.DataGridViews.DataGridRowHeaderStyles.Auto;

				DataGridViewTextBoxColumn dataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();

				dataGridViewTextBoxColumn.Name = "Description";
				dataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				dataGridViewTextBoxColumn.ReadOnly = true;
				dataGridViewTextBoxColumn.SortMode = DataGridViewColumnSortMode.NotSortable;

				Results_DataGridView.Columns.Add(dataGridViewTextBoxColumn);

				// An empty or null errors list throws here or at the next step, so setup logs the
				// error and returns false.
				Results_DataGridView.Rows.Add(errors.Count);

				for (int i = 0; i < errors.Count; i++)
				{
					Results_DataGridView[dataGridViewTextBoxColumn.Index, i].Value = errors[i];
				}

				// Starting on the first error means Fix without moving reports row 0.
				Results_DataGridView.CurrentCell = Results_DataGridView[0, 0];

				return true;
			}
			catch(Exception ex)
			{
				_logger.LogError("{ex}", ex);

				return false;
			}
		}

		private void Ignore_Button_Click(object sender, EventArgs e)
		{
			IgnoreErrors = true;
			Close();
		}

		private void Fix_Button_Click(object sender, EventArgs e)
		{
			IgnoreErrors = false;
			Close();
		}

		private void Results_DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// Header cells report -1 and are skipped; moving the current cell first makes
			// ShowDialog record the double-clicked row.
			if (e.ColumnIndex > -1 && e.RowIndex > -1)
			{
				Results_DataGridView.CurrentCell = Results_DataGridView[e.ColumnIndex, e.RowIndex];
				IgnoreErrors = false;
				Close();
			}
		}

		private void Results_DataGridView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Treating Enter as an input key sends it to the grid's KeyDown instead of to the
			// form, whose accept button is Fix.
			if (e.KeyCode == Keys.Enter) e.IsInputKey = true;
		}

		private void Results_DataGridView_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				// Handled stops the grid's usual move to the next row, so the current cell stays
				// on the error where Enter was pressed.
				e.Handled = true;
				IgnoreErrors = false;
				Close();
			}
		}
		#endregion
	}
}
