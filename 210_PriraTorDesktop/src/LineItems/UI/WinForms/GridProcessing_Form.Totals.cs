using System.Globalization;
using PriraTor.Configuration.Models;
using PriraTor.Core.LineItems;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.LineItems.UI.WinForms
{
	internal partial class GridProcessing_Form
	{
		/// <summary>
		/// Shows one column's summary cells: its total (the grid document's sum over every filled table, for a numeric
		/// output column), the expected total it is compared to (a single-value total validation, its placeholders
		/// replaced) and the difference total - expected when both are numbers. A column with no output column, or a
		/// non-numeric one, shows blanks.
		/// </summary>
		private void UpdateDisplayedColumnTotal(TableColumnIndex column_index)
		{
			try
			{
				var data_grid_column = _gridDocument.Current.ConvertTableToDataGridColumn(column_index).Value;
				if (data_grid_column < 0 || data_grid_column >= Output_DataGridView.ColumnCount || Output_DataGridView.RowCount == 0)
				{
					return;
				}

				var total = _gridDocument.ColumnTotal(column_index) ?? string.Empty;
				Output_DataGridView[data_grid_column, _totalsRow].Value = total;

				var output_column = _gridDocument.Primary?.ColumnDetails(column_index).OutputColumn;
				var expected = output_column != null && output_column.TotalValidationType == ColumnValidationTypes.Single
					? _gridDocument.PlaceholderReplacer.Replace(output_column.TotalValidationText ?? string.Empty)
					: string.Empty;
				Output_DataGridView[data_grid_column, _checkRow].Value = expected;

				Output_DataGridView[data_grid_column, _differenceRow].Value =
					decimal.TryParse(total, NumberStyles.Any, CultureInfo.CurrentCulture, out var total_value)
					&& decimal.TryParse(expected, NumberStyles.Any, CultureInfo.CurrentCulture, out var expected_value)
						? (total_value - expected_value).ToString(CultureInfo.CurrentCulture)
						: string.Empty;
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
		}
	}
}
