/*
 * Supports the results and output grids of a grid-processing window: inline editing of results
 * column headers, keyboard shortcuts, writing edited cell values and formulas back into
 * `_gridDocument.Current`, swapping cell types, browse lookups, keeping the window's z-order
 * relative to its owner, and cleanup on close. A header click or Tab key calls
 * `BeginHeaderEditing`, which builds one borderless `TextBox` inside a panel the first time and
 * then lays it over the chosen header. `FinishUpHeaderEditing` copies that text into both the grid
 * header and the document's header row. `_columnHeaderEditIndex` is the shared state: a value
 * above -1 means a header edit is open, and -1 means none is. Code that writes grid cells itself
 * sets `_loadingCellValue` first, so `Results_DataGridView_CellValueChanged` does not treat those
 * writes as user edits.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Interfaces.Connectors;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Serialisers;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.LineItems;
using PriraTor.Data.Configuration;
using PriraTor.Data.Configuration.Extensions.Cultures;
using PriraTor.Data.Integrations.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Extensions;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Kfis.UI.WinForms;
using PriraTor.Desktop.LineItems.UI.WinForms.Events;
using PriraTor.Desktop.Xml.Editors.WinForms;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Images;
using PriraTor.Kfis.Data;
using PriraTor.LineItems;
using PriraTor.LineItems.Tesseract.UI.WinForms;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using PriraTor.Text;
using PriraTor.Windows.WinForms;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace PriraTor.Desktop.LineItems.UI.WinForms
{
	internal partial class GridProcessing_Form : FenveTia
	{
		/// <summary>
		/// Output header-row cells are painted in layers while a new output mapping is being
		/// created: everything except the text, then a lozenge, then the text on top. A column
		/// index above -1 leaves out the row-header cell.
		/// </summary>
		private void Output_DataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			if (CreatingNewOutputMapping && e.RowIndex == _outputHeadersRow && e.ColumnIndex > -1)
			{
				e.CellStyle.ForeColor = Color.Black;
				e.CellStyle.SelectionForeColor = Color.Black;
				e.Paint(e.CellBounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.Background | DataGridViewPaintParts.ContentBackground | DataGridViewPaintParts.ErrorIcon | DataGridViewPaintParts.Focus);

				// The lozenge is inset by LozengePadding on each side and shrunk by 2 more pixels.
				// For example, with a padding of 3 in a 100x24 cell, it starts 3 pixels in and is
				// 92 wide and 14 high.
				LozengePainter.DrawLozenge(e.Graphics, e.CellBounds.Left + LozengePainter.LozengePadding, e.CellBounds.Top + LozengePainter.LozengePadding, e.CellBounds.Width - 2 * LozengePainter.LozengePadding - 2, e.CellBounds.Height - 2 * LozengePainter.LozengePadding - 2);

				e.Paint(e.CellBounds, DataGridViewPaintParts.ContentForeground);

				// Handled stops the grid's default painting, which would otherwise paint over the
				// lozenge.
				e.Handled = true;
			}
			else if(_gridDocument.SourceType != GridSourceTypes.ExtractionLayout && e.RowIndex == _outputHeadersRow && e.ColumnIndex > -1)
			{
				// Only the back colour changes here, and the grid still paints the cell normally.
				e.CellStyle.BackColor = GridColours.OutputHeaderBackground;
			}
		}

		/// <summary>
		/// On extraction-layout grids, header editing is only allowed while a new output mapping is
		/// being created. Non-left clicks are ignored.
		/// </summary>
		private void Results_DataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (!CreatingNewOutputMapping && _gridDocument.SourceType == GridSourceTypes.ExtractionLayout)
				{
					return;
				}

				if (BeginHeaderEditing(new DataGridColumnIndex(e.ColumnIndex)))
				{
					//Send a click to the Results grid so it gets focus and the editor keeps the Editing Visisble attribute
					Win32.mouse_event(Win32.MOUSEEVENTF_LEFTDOWN, 0, 0, 0, UIntPtr.Zero);
					Win32.mouse_event(Win32.MOUSEEVENTF_LEFTUP, 0, 0, 0, UIntPtr.Zero);
					// Clearing CurrentCell removes the body-cell selection while the header editor
					// is shown.
					Results_DataGridView.CurrentCell = null;
				}
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Tab and Shift+Tab are taken over only while the header editor has focus. If
			// MoveToNextColumnHeader returns false, the key falls through to base handling.
			if (_columnHeaderEditControl != null && _columnHeaderEditControl.Focused)
			{
				if (keyData == Keys.Tab)
				{
					if (MoveToNextColumnHeader(true))
					{
						return true;
					}
				}
				else if (keyData == (Keys.Shift | Keys.Tab))
				{
					if (MoveToNextColumnHeader(false))
					{
						return true;
					}
				}
			}

			// Pending header and cell edits are committed before the find dialog opens, so the
			// search sees the typed values. Ctrl+H sets replace mode and Ctrl+F clears it.
			if (keyData == (Keys.Control | Keys.F) || keyData == (Keys.Control | Keys.H))
			{
				FinishUpGridEditing();
				_replaceMode = keyData == (Keys.Control | Keys.H);
				ShowFindReplaceDialog();
				return true;
			}

			if (keyData == Keys.F3 && Results_DataGridView.CurrentCell != null)
			{
				// F3 only drops down the list when the editing control is a combo box. Otherwise
				// the key goes on to base handling.
				if (Results_DataGridView.EditingControl is ComboBox comboBox)
				{
					comboBox.DroppedDown = true;
					return true;
				}
			}
			else if (keyData == Keys.Enter && Results_DataGridView.CurrentCell != null && Results_DataGridView.IsCurrentCellInEditMode)
			{
				//Ability to verify low confidence - edit mode
				TableCellPosition tableCellPosition = _gridDocument.Current.ConvertDataGridToTablePosition(new DataGridCellPosition(new DataGridColumnIndex(Results_DataGridView.CurrentCell.ColumnIndex), new DataGridRowIndex(Results_DataGridView.CurrentCell.RowIndex)));

				// The grid position is converted to a table position, because the document's cells
				// are addressed in table coordinates, not grid coordinates.
				GridProcessingCell gridProcessingCell = _gridDocument.Current.Cell(tableCellPosition);
				if (gridProcessingCell.IsLowConfidence)
				{
					// The low-confidence flag is cleared and the status redrawn, then the current
					// text is re-stored with a Manual source. This branch does not return true, so
					// Enter still reaches base handling.
					gridProcessingCell.Errors &= ~CellValidationErrors.LowConfidence;
					RefreshCellStatus(tableCellPosition);
					gridProcessingCell.OverrideExistingValue(gridProcessingCell.Text, CellValueSourceTypes.Manual);
				}
			}
			else if (keyData == (Keys.Alt | Keys.Left))
			{
				// Page buttons are clicked programmatically, and the key is still passed on to
				// base handling.
				PreviousPage_Button.PerformClick();
			}
			else if (keyData == (Keys.Alt | Keys.Right))
			{
				NextPage_Button.PerformClick();
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Returns true when focus moved somewhere. For example, with 5 columns, going forward from
		/// header 2 opens header 3, while going forward from header 4 moves to cell (0,0) if any
		/// rows exist. Going backward from header 0 returns false.
		/// </summary>
		private bool MoveToNextColumnHeader(bool move_forward)
		{
			DataGridColumnIndex newHeaderEditIndex = _columnHeaderEditIndex;

			if (move_forward)
			{
				if (_columnHeaderEditIndex.Value >= Results_DataGridView.ColumnCount - 1)
				{
					if (Results_DataGridView.RowCount > 0)
					{
						// This path does not call FinishUpHeaderEditing directly. Focusing the
						// grid takes focus from the editor, and its LostFocus handler commits the
						// header.
						SelectCell(new DataGridColumnIndex(0), new DataGridRowIndex(0));
						Results_DataGridView.Focus();
						return true;
					}

					return false;
				}

				newHeaderEditIndex = newHeaderEditIndex.Next();
			}
			else
			{
				if (_columnHeaderEditIndex.Value <= 0)
				{
					return false;
				}

				newHeaderEditIndex = newHeaderEditIndex.Previous();
			}

			// The single editor is reused and BeginHeaderEditing overwrites its text, so the
			// current header must be committed first or the typed text would be lost.
			FinishUpHeaderEditing();

			if (BeginHeaderEditing(newHeaderEditIndex))
			{
				_columnHeaderEditControl.Focus();
				Results_DataGridView.CurrentCell = null;
				return true;
			}

			return false;
		}

		private void _columnHeaderEditControl_LostFocus(object sender, EventArgs e)
		{
			// This commits the header whenever focus leaves the editor, for example when the user
			// clicks elsewhere.
			FinishUpHeaderEditing();
		}

		private bool BeginHeaderEditing(DataGridColumnIndex column_index)
		{
			// The panel and editor are created once and reused for every header. Their events are
			// wired only here, so handlers are never added twice.
			if (_columnHeaderEditControl == null)
			{
				_columnHeaderEditPanel = new TableLayoutPanel();
				_columnHeaderEditPanel.RowCount = 1;
				_columnHeaderEditPanel.ColumnCount = 1;

				_columnHeaderEditPanel.RowStyles.Add(new RowStyle(SizeType.Percent));
				_columnHeaderEditPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent));

				_columnHeaderEditControl = new TextBox();
				// The panel takes the text box colour, so the margin area around the editor blends
				// in with it.
				_columnHeaderEditPanel.BackColor = _columnHeaderEditControl.BackColor;
				_columnHeaderEditControl.Font = (Font)Results_DataGridView.Font.Clone();
				_columnHeaderEditControl.BorderStyle = BorderStyle.None;
				_columnHeaderEditControl.Dock = DockStyle.Fill;

				Padding paddingValue = _columnHeaderEditControl.Margin;
				// A top margin of 7 and a left margin of 1 offset the text inside the header-sized
				// panel.
				paddingValue.Top = 7;
				paddingValue.Left = 1;
				_columnHeaderEditControl.Margin = paddingValue;

				_columnHeaderEditPanel.Controls.Add(_columnHeaderEditControl, 0, 0);
				Results_GroupBox.Controls.Add(_columnHeaderEditPanel);

				_columnHeaderEditControl.KeyDown += _columnHeaderEditControl_KeyDown;

				_columnHeaderEditControl.LostFocus += _columnHeaderEditControl_LostFocus;
			}

			// The grid column is converted to a table column and then to an annotation column, and
			// annotation row 0 is highlighted on the image.
			DrawCellSelectRectangle(new AnnotationCellPosition(_gridDocument.Current.ConvertTableToAnnotationGridColumn(_gridDocument.Current.ConvertDataGridToTableColumn(column_index)), new AnnotationGridRowIndex(0)));

			// Row -1 addresses the column header. With cutOverflow true, only the visible part of
			// the header is measured.
			var location = Results_DataGridView.GetCellDisplayRectangle(column_index.Value, -1, true).Location;

			// The panel lives in Results_GroupBox, not in the grid, so the header location is
			// converted from grid coordinates to screen coordinates and then to group box
			// coordinates.
			location = Results_GroupBox.PointToClient(Results_DataGridView.PointToScreen(location));

			_columnHeaderEditPanel.Location = location;
			_columnHeaderEditPanel.Size = Results_DataGridView.GetCellDisplayRectangle(column_index.Value, -1, true).Size;

			_columnHeaderEditControl.Size = _columnHeaderEditPanel.Size;
			_columnHeaderEditControl.Text = Results_DataGridView.Columns[column_index.Value].HeaderText;
			_columnHeaderEditControl.TextAlign = HorizontalAlignment.Center;

			_columnHeaderEditPanel.Visible = true;
			_columnHeaderEditPanel.BringToFront();

			// This is set last, and any value above -1 tells FinishUpHeaderEditing that an edit is
			// open.
			_columnHeaderEditIndex = column_index;

			return true;
		}

		private void _columnHeaderEditControl_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				// Enter moves to the next header. When there is no next header and no rows, focus
				// moves to the next control in tab order.
				if (MoveToNextColumnHeader(true))
				{
					e.Handled = true;
				}
				else if (GetNextControl(ActiveControl, true) != null)
				{
					e.Handled = true;
					GetNextControl(ActiveControl, true).Focus();
				}
			}
		}

		/// <summary>
		/// Commits both the header editor and any in-progress cell edit. Failures are logged rather
		/// than thrown, so the caller can carry on.
		/// </summary>
		private void FinishUpGridEditing()
		{
			try
			{
				FinishUpHeaderEditing();

				if (Results_DataGridView.IsCurrentCellInEditMode)
				{
					Results_DataGridView.EndEdit(DataGridViewDataErrorContexts.Commit);
				}
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
		}

		private void FinishUpHeaderEditing()
		{
			// Resetting the index to -1 below makes repeat calls do nothing, for example when
			// LostFocus fires after MoveToNextColumnHeader has already committed. An index above
			// -1 is only set by BeginHeaderEditing, after it has created the editor.
			if (_columnHeaderEditIndex.Value > -1)
			{
				Results_DataGridView.Columns[_columnHeaderEditIndex.Value].HeaderText = _columnHeaderEditControl.Text;

				// The text is also written to the document's header-row cell, so the header is
				// kept in the document and not just in the grid.
				_gridDocument.Current.UserCellText(new TableCellPosition(_gridDocument.Current.ConvertDataGridToTableColumn(_columnHeaderEditIndex), _gridDocument.Current.HeaderRowIndex), _columnHeaderEditControl.Text);

				_columnHeaderEditIndex = new DataGridColumnIndex(-1);

				_columnHeaderEditPanel.Visible = false;
			}
		}

		private void Route_Button_Click(object sender, EventArgs e)
		{
			// The flag is set before closing with Cancel, so a route to exceptions can be told
			// apart from an ordinary cancel, which returns the same DialogResult.
			_manualRedirectToExceptions = true;
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void GridProcessing_Form_FormClosed(object sender, FormClosedEventArgs e)
		{
			try
			{
				RestoreGridDocumentOwnerWindow();

				// Each resource is set to null after it is disposed, so a later null-conditional
				// dispose does nothing.
				_newDocumentFont?.Dispose();
				_newDocumentFont = null;

				_lozengePainter?.Dispose();
				_lozengePainter = null;
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
		}

		private void Results_DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				try
				{
					// _loadingCellValue is true while code writes cells itself. Only user edits to
					// the tracked current cell go on from here.
					if (!_loadingCellValue)
					{
						if (e.RowIndex == _currentCell.RowIndex.Value && e.ColumnIndex == _currentCell.ColumnIndex.Value)
						{
							TableCellPosition tableCellPosition = _gridDocument.Current.ConvertDataGridToTablePosition(_currentCell);

							// Columns before DataGridViewColumnsToSkip are control columns, and
							// the include checkbox is the only one of them that is acted on.
							if (e.ColumnIndex < _gridDocument.DataGridViewColumnsToSkip)
							{
								if (e.ColumnIndex == _includeColumnIndex)
								{
									_gridDocument.Current.SetRowInclude(tableCellPosition.RowIndex, (bool)Results_DataGridView[e.ColumnIndex, e.RowIndex].Value);
									if (_gridDocument.Current.GetRowInclude(tableCellPosition.RowIndex))
									{
										// Pending updates are applied when a row becomes included.
										// Totals are recalculated across all columns because
										// inclusion affects every column's total.
										_gridDocument.Current.ApplyPendingUpdates(null);
									}

									UpdateAllDisplayedTotals();
								}
							}
							else
							{
								string newValue = Results_DataGridView[e.ColumnIndex, e.RowIndex].Value.ToNonNullString();

								if (newValue.StartsWith("="))
								{
									// A leading "=" is only calculated when the output column
									// allows calculations. Otherwise the text is stored as typed.
									if (_gridDocument.Current.ColumnDetails(tableCellPosition.ColumnIndex).OutputColumn?.AllowCalculations == true)
									{
										string calculation = newValue.Substring(1);

										// Expressions without "[" get a prefix for their column
										// type: "[0]" for Integer and "[0.00]" for Currency. For
										// example, "=2*3.5" in a currency column is calculated as
										// "[0.00]2*3.5", and other types pass through unchanged.
										if (!calculation.Contains("["))
										{
											switch (_gridDocument.Current.ColumnDetails(tableCellPosition.ColumnIndex).ColumnFormat.DataType)
											{
												case CellFormatTypes.Integer:
													calculation = "[0]" + calculation;
													break;

												case CellFormatTypes.Currency:
													calculation = "[0.00]" + calculation;
													break;
											}
										}

										var result = new NumericExpressionCalculator(_logger).Calculate(calculation, false);

										if (result.Success)
										{
											newValue = result.Value;
											try
											{
												// The result is written back under the guard, so the
												// write does not re-enter this handler as a user
												// edit. newValue is then stored in the document
												// below.
												_loadingCellValue = true;
												Results_DataGridView[e.ColumnIndex, e.RowIndex].Value = result.Value;
											}
											finally
											{
												_loadingCellValue = false;
											}
										}
										else
										{
											// On failure, the raw formula text is kept and flagged
											// with a Formula error. The return skips the totals
											// and include updates, but the finally block still
											// resizes the column.
											_gridDocument.Current.UserCellText(tableCellPosition, newValue);

											_gridDocument.Current.Cell(tableCellPosition).Errors |= CellValidationErrors.Formula;

											RefreshCellStatus(tableCellPosition);

											return;
										}
									}
								}

								_gridDocument.Current.UserCellText(tableCellPosition, newValue.ToNonNullString());

								// For an included row, only this column's total changes.
								if (_gridDocument.Current.GetRowInclude(tableCellPosition.RowIndex))
								{
									UpdateDisplayedColumnTotal(tableCellPosition.ColumnIndex);
								}
								else
								{
									try
									{
										_loadingCellValue = true;
										// Editing a value in an excluded row includes that row
										// automatically. The checkbox is ticked under the guard,
										// and all totals are refreshed because the row now counts
										// in every column.
										Results_DataGridView[_includeColumnIndex, e.RowIndex].Value = true;
										_gridDocument.Current.SetRowInclude(tableCellPosition.RowIndex, true);
									}
									finally
									{
										_loadingCellValue = false;
									}
									UpdateAllDisplayedTotals();
								}
							}
						}
					}
				}
				finally
				{
					// The finally block runs the resize even after the early return or an
					// exception. It skips the row-header column, combo-list updates made for a
					// begin-edit, and columns that the grid auto-sizes.
					if (!_updatingComboBoxListForCellBeginEdit && e.ColumnIndex > -1 && Results_DataGridView.Columns[e.ColumnIndex].AutoSizeMode == DataGridViewAutoSizeColumnMode.None)
					{
						RefreshSingleResultColumnSize(new DataGridColumnIndex(e.ColumnIndex));
					}
				}
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
		}

		private void UpdateAllDisplayedTotals()
		{
			foreach (TableColumnIndex columnIndex in _gridDocument.Current.ColumnIndexes)
			{
				UpdateDisplayedColumnTotal(columnIndex);
			}
		}

		private void Output_DataGridView_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			// The custom drag cursor is only shown for Move drags, and other effects keep the
			// default cursors.
			if (e.Effect == DragDropEffects.Move)
			{
				// Use custom cursors
				e.UseDefaultCursors = false;

				// Display cursor
				Cursor.Current = LozengePainter.CustomDragCursor;
			}
		}

		private void AttachMouseEventHandlers()
		{
			try
			{
				// Handlers are added here and removed in DetachMouseEventHandlers. Attaching twice
				// without detaching in between would subscribe each handler twice.
				_mouseMessageFilter.MouseMove += MouseMessageFilter_MouseMove;
				_mouseMessageFilter.MouseDown += MouseMessageFilter_MouseDown;
				_mouseMessageFilter.MouseUp += MouseMessageFilter_MouseUp;
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
		}

		private void DetachMouseEventHandlers()
		{
			try
			{
				_mouseMessageFilter.MouseMove -= MouseMessageFilter_MouseMove;
				_mouseMessageFilter.MouseDown -= MouseMessageFilter_MouseDown;
				_mouseMessageFilter.MouseUp -= MouseMessageFilter_MouseUp;
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
		}

		protected override void WndProc(ref Message m)
		{
			// 0x0046 is WM_WINDOWPOSCHANGING
			if (m.Msg == 0x0046 && !_formActivated && !_isClosing)
			{
				// LParam of WM_WINDOWPOSCHANGING points to a WINDOWPOS structure. A non-zero
				// insert-after handle enables Refocus_Timer, so the response is deferred instead
				// of happening inside the message.
				var windowPos = (Win32.WINDOWPOS)Marshal.PtrToStructure(m.LParam, typeof(Win32.WINDOWPOS));
				if (windowPos.hwndInsertAfter != IntPtr.Zero)
				{
					Refocus_Timer.Enabled = true;
				}
			}

			base.WndProc(ref m);
		}

		private void KeepAboveMainForm()
		{
			// Acts only while the form is inactive, not closing, and not already behind its owner.
			if (!_isClosing && !_formActivated && !FormUtil.FormIsBehindParent(Handle, OwnerHandle))
			{
				_logger.LogDebug("Bringing the form back to the top");
				// Passing OwnerHandle as the insert-after window changes only the z-order. The
				// NOMOVE, NOSIZE and NOACTIVATE flags leave the position, size and activation as
				// they are.
				Win32.SetWindowPos(
					Handle,
					OwnerHandle,
					0,
					0,
					0,
					0,
					Win32.SWP.SWP_NOACTIVATE | Win32.SWP.SWP_NOMOVE | Win32.SWP.SWP_NOSIZE);
			}
		}

		private void Main_ImageXView_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// The image position under the cursor is recorded on right-click, for use as the
				// line menu's target.
				_lineMenuTargetLocation = Main_ImageXView.ImageCursorPosition;
			}
		}

		private void NewName_TextBox_TextChanged(object sender, EventArgs e)
		{
			// Highlighting is on while the name is empty or whitespace, and off once text is
			// entered.
			HighlightNewDocumentMode(string.IsNullOrWhiteSpace(NewName_TextBox.Text));
		}

		private void MergeOrphans_ToolStripButton_Click(object sender, EventArgs e)
		{
			// The form is disabled and shows a wait cursor for the whole merge. Both are restored
			// after the try/catch, because the catch handles every exception.
			Cursor = Cursors.WaitCursor;
			Enabled = false;

			try
			{
				// The old outline is cleared before the rows are merged, then redrawn from the
				// merged document with drawing suspended.
				ClearGridOutline();
				_gridDocument.Current.MergeOrphanRows();

				SuspendDrawing(Main_ImageXView);
				try
				{
					DrawGridOutline(_gridDocument.Current);
				}
				finally
				{
					ResumeDrawing(Main_ImageXView);
				}

				// The selection is saved before ResetInputDocument and restored after the results
				// are reloaded.
				int selectIndex = InputDocument_ComboBox.SelectedIndex;

				ResetInputDocument();

				SuspendDrawing(Results_DataGridView);
				try
				{
					MergeOrphans_ToolStripButton.Enabled = false;
					Enabled = true;
					LoadValuesIntoResultsGrid();
				}
				finally
				{
					ResumeDrawing(Results_DataGridView);
				}

				RefreshAllResultsCellSizes();

				InputDocument_ComboBox.SelectedIndex = selectIndex;

				MergeOrphans_ToolStripButton.Enabled = false;
				// After a successful merge, the button stays disabled and merging is disallowed.
				// On failure, the button goes back to the _allowMergeOrphans setting.
				_allowMergeOrphans = false;
			}
			catch (Exception error)
			{
				_logger.LogError("{ex}", error);
				MergeOrphans_ToolStripButton.Enabled = _allowMergeOrphans;
			}

			Enabled = true;

			Cursor = Cursors.Default;
		}

		private void ApplyBrowseCellStyleToColumn(DataGridColumnIndex column_index, DataGridRowIndex target_row)
		{
			// Only one cell is checked: the target row, or row 0 when all rows are targeted. If
			// that cell is already a browse cell, the column is assumed to be converted already.
			if (Results_DataGridView.RowCount == 0 || Results_DataGridView[column_index.Value, Math.Max(target_row.Value, 0)].GetType() == typeof(DataGridViewBrowseCell))
			{
				return;
			}

			var rows = BuildTargetRows(target_row);

			foreach (DataGridRowIndex rowIndex in rows)
			{
				DataGridViewBrowseCell cell = new DataGridViewBrowseCell();
				cell.AllowBrowsingOnly = false;
				// Each replacement cell copies the old value as a string, so the text survives the
				// change of cell type.
				cell.Value = Results_DataGridView[column_index.Value, rowIndex.Value].Value.ToNonNullString();
				cell.BrowseHandler += BrowseCell_Click;

				Results_DataGridView.ReplaceCell(column_index.Value, rowIndex.Value, cell);
			}
		}

		private void BrowseCell_Click(object sender, ref string value, ref bool cancel_browse)
		{
			_isBrowsing = true;

			try
			{
				// The pending edit is committed first, so the current cell's typed text is in the
				// grid before the lookup reads it.
				Results_DataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);

				TableCellPosition tableCellPosition = _gridDocument.Current.ConvertDataGridToTablePosition(_currentCell);

				var cellOutputColumn = _gridDocument.Current.ColumnDetails(tableCellPosition.ColumnIndex).OutputColumn;

				if (cellOutputColumn != null)
				{
					switch (cellOutputColumn.AlternateSource)
					{
						case CellValueSources.DbSearch:
							var dbSearchSettings = DbSearchSettings.CreateFromGridOutputColumn(cellOutputColumn);

							using (var dbSearch = new DbSearch_Form(_appContext, _logger))
							{
								string browseValue = string.Empty;

								PlaceholderReplacer placeholderReplacer = _gridDocument.Current.GetRowPlaceholderReplacer(tableCellPosition.RowIndex);

								// value changes only if the search dialog returns true, and the
								// returned results table is then disposed.
								if (dbSearch.ShowSearchDialog(this, dbSearchSettings, false, placeholderReplacer, ref browseValue, out DataTable searchResults))
								{
									value = browseValue;
									searchResults?.Dispose();
								}
							}
							break;

						case CellValueSources.Connector:
						case CellValueSources.ConnectorAsList:
							GridProcessingCell cell = _gridDocument.Current.Cell(tableCellPosition);
							// The typed value is matched against the cell's list. If nothing
							// matches, a new list item is made from the value, so the browse
							// starts from what was typed.
							int listIndex = cell.FindListItemIndex(value, StringComparison.CurrentCulture);

							CellListItem cellListItem = listIndex > -1 ? cell.ListItems[listIndex] : new CellListItem(value);

							var integrationContext = new IntegrationContext(_appContext, new WrappedWindowReference(this), new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, this, _logger), _gridDocument.Current.PlaceholderReplacer, false);

							PlaceholderReplacer rowPlaceholderReplacer = _gridDocument.Current.GetRowPlaceholderReplacer(tableCellPosition.RowIndex);

							if (IntegrationsUtil.BrowseOutputColumnValue(_gridDocument.AppContext, _gridDocument.AppContext.Integrations, _kfiContext.KfiConfiguration, _currentField, cellOutputColumn, integrationContext, _kfiContext.IntegrationEvents, rowPlaceholderReplacer, ref cellListItem, ref cancel_browse, _logger))
							{
								if (cellListItem != null)
								{
									// On success, the list becomes the single chosen item, or is
									// cleared when none was chosen. The value becomes that item's
									// display value.
									cell.ListItems = new List<CellListItem>(new[] { cellListItem });

									// This will set the value to be highlighted, so no need to call UserCellText too
									value = cellListItem.DisplayValue ?? string.Empty;
								}
								else
								{
									cell.ListItems = null;

									// This will set the value to be highlighted, so no need to call UserCellText too
									value = string.Empty;
								}
							}

							break;
					}
				}
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}

			// _isBrowsing is reset after the catch, so it is cleared even when the browse fails.
			_isBrowsing = false;
		}

		/// <summary>
		///   If target row is &lt; 0 then all rows will be targeted
		/// </summary>
		private List<DataGridRowIndex> BuildTargetRows(DataGridRowIndex target_row)
		{
			// For example, -1 with 3 rows gives rows 0, 1 and 2, while 2 gives just row 2. With
			// zero rows, -1 gives an empty list.
			if (target_row.Value < 0)
			{
				return Enumerable.Range(0, Results_DataGridView.RowCount).Select(r => new DataGridRowIndex(r)).ToList();
			}

			return new List<DataGridRowIndex>() { target_row };
		}

		private void ApplyLookupCellStyleToColumn(DataGridColumnIndex column_index, DataGridRowIndex target_row)
		{
			if (Results_DataGridView.RowCount == 0 || Results_DataGridView[column_index.Value, Math.Max(target_row.Value, 0)].GetType() == typeof(DataGridViewComboBoxCell))
			{
				return;
			}

			var rows = BuildTargetRows(target_row);

			foreach (DataGridRowIndex rowIndex in rows)
			{
				DataGridViewComboBoxCell cell = new DataGridViewComboBoxCell();
				string currentValue = Results_DataGridView[column_index.Value, rowIndex.Value].Value.ToNonNullString();
				// The current value is the combo cell's only item, so the value is always in Items
				// and does not raise a grid data error.
				cell.Items.Add(currentValue);
				cell.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
				cell.FlatStyle = FlatStyle.Flat;
				cell.Value = currentValue;

				Results_DataGridView.ReplaceCell(column_index.Value, rowIndex.Value, cell);
			}
		}

		private void ApplyTextBoxCellStyleToColumn(DataGridColumnIndex column_index, DataGridRowIndex target_row)
		{
			if (Results_DataGridView.RowCount == 0 || Results_DataGridView[column_index.Value, Math.Max(target_row.Value, 0)].GetType() == typeof(DataGridViewTextBoxCell))
			{
				return;
			}

			var rows = BuildTargetRows(target_row);

			foreach (DataGridRowIndex rowIndex in rows)
			{
				DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
				cell.Value = Results_DataGridView[column_index.Value, rowIndex.Value].Value.ToNonNullString();

				Results_DataGridView.ReplaceCell(column_index.Value, rowIndex.Value, cell);
			}
		}

		private void Results_DataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			// Errors are logged only for body cells. Header and row-header errors are ignored.
			if (e.ColumnIndex > -1 && e.RowIndex > -1)
			{
				_logger.LogError($"A Data Error at row {e.RowIndex} & column {e.ColumnIndex}: {e.Exception?.Message}");
			}
		}
	}
}
