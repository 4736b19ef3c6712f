/*
 * Lays out children as equal squares on a grid of Columns by Rows cells. Measure and arrange both
 * start from the same square size, so the requested size and the final layout agree. Arrange then
 * spreads the leftover width and height evenly as gaps around and between the squares.
 */
using System.Windows;
using System.Windows.Controls;
using Size = System.Windows.Size;
using Panel = System.Windows.Controls.Panel;

namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
	internal sealed class ScanViewItemsPanel : Panel
	{
		private const double MIN_MARGIN = 10.0;

		public static readonly DependencyProperty ColumnsProperty =
			DependencyProperty.Register(nameof(Columns), typeof(int), typeof(ScanViewItemsPanel),
				new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure));

		public static readonly DependencyProperty RowsProperty =
			DependencyProperty.Register(nameof(Rows), typeof(int), typeof(ScanViewItemsPanel),
				new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure));

		public int Columns
		{
			get => (int)GetValue(ColumnsProperty);
			set => SetValue(ColumnsProperty, value);
		}

		public int Rows
		{
			get => (int)GetValue(RowsProperty);
			set => SetValue(RowsProperty, value);
		}

		protected override Size MeasureOverride(Size constraint)
		{
			var uniform_size = CalculateUniformSize(constraint);

			// Requests room for each square plus one minimum margin per column and per row.
			return new Size(
				(uniform_size.Width + MIN_MARGIN) * Columns,
				(uniform_size.Height + MIN_MARGIN) * Rows);
		}

		protected override Size ArrangeOverride(Size arrange_size)
		{
			var uniform_size = CalculateUniformSize(arrange_size);

			// Any width left after the squares is split into Columns + 1 equal gaps, one at each
			// edge and one between each pair; the height is split the same way by Rows.
			double wide_margin = (arrange_size.Width - uniform_size.Width * Columns) / (Columns + 1);
			double tall_margin = (arrange_size.Height - uniform_size.Height * Rows) / (Rows + 1);

			var slot = new Rect(wide_margin, tall_margin, uniform_size.Width, uniform_size.Height);
			var jump_increment_right = slot.Width + wide_margin;
			var jump_increment_down = slot.Height + tall_margin;
			// Allows one pixel of rounding. For example, at 440 wide with 4 columns of 97.5 and
			// gaps of 10, the fifth step lands on X = 440, which passes 439 and wraps to the next
			// row.
			var width_threshold = arrange_size.Width - 1;

			foreach (UIElement element in InternalChildren)
			{
				element.Arrange(slot);
				// A collapsed child is still arranged but does not take up a cell, so the next
				// visible child fills it.
				if (element.Visibility != Visibility.Collapsed)
				{
					slot.X += jump_increment_right;
					if (slot.X >= width_threshold)
					{
						slot.Y += jump_increment_down;
						slot.X = wide_margin;
					}
				}
			}

			return arrange_size;
		}

		private Size CalculateUniformSize(Size constraint)
		{
			var wide_margin = MIN_MARGIN * (Columns + 1);
			var tall_margin = MIN_MARGIN * (Rows + 1);

			var uniform_width = Math.Max((constraint.Width - wide_margin) / Columns, 0);
			var uniform_height = Math.Max((constraint.Height - tall_margin) / Rows, 0);
			// The smaller of the two fits is used so that squares fit both ways. For 440 by 230
			// with 4 columns and 2 rows, the fits are (440-50)/4 = 97.5 and (230-30)/2 = 100,
			// giving 97.5.
			var uniform_dimension = Math.Min(uniform_width, uniform_height);

			return new Size(uniform_dimension, uniform_dimension);
		}
	}
}
