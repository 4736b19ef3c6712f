/*
 * Scales the menu whenever the control loads or its render size changes. It recomputes its own
 * margin from its height. It also gives every page button the same font size, the smallest that
 * JobButtonsScaler finds fits any single button's caption.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PriraTor.Desktop.JobButtons;
using PriraTor.UI.Wpf.Framework.Extensions;
using UserControl = System.Windows.Controls.UserControl;
using Button = System.Windows.Controls.Button;

namespace PriraTor.Desktop.UI.Wpf.JobButtons
{
	internal partial class JobButtonsMenuView : UserControl
	{
		public JobButtonsMenuView()
		{
			InitializeComponent();

			AddHandler(LoadedEvent, new RoutedEventHandler(OnLoaded));
		}

		private void OnLoaded(object sender, EventArgs e)
		{
			UpdateMargin();
			RefreshMenuButtonFontSizes();
		}

		protected override void OnRenderSizeChanged(SizeChangedInfo size_info)
		{
			base.OnRenderSizeChanged(size_info);

			UpdateMargin();
			RefreshMenuButtonFontSizes();
		}

		private void RefreshMenuButtonFontSizes()
		{
			// Before load the buttons have no actual sizes, so font sizing waits for OnLoaded.
			if (!IsLoaded)
			{
				return;
			}

			var all_menu_buttons = ButtonsItemsControl.FindChildrenOfType<Button>();

			var desired_font_sizes = all_menu_buttons.Select(menu_button => CalculateDesiredFontSize(menu_button))
				.Where(font_size => !double.IsNaN(font_size)).ToList();

			// Nothing changes when no button has both text and room.
			if (desired_font_sizes.Any())
			{
				// Set all buttons to the smallest so called desired font size so they are all the same
				var new_font_size = desired_font_sizes.Min();
				all_menu_buttons.ForEach(menu_button => menu_button.FontSize = new_font_size);
			}
		}

		private static double CalculateDesiredFontSize(Button menu_button)
		{
			// NaN marks a button that cannot be measured, and the caller drops it.
			double desired_font_size = double.NaN;

			var text_block = (TextBlock)menu_button.FindName("NameTextBlock");

			// Space inside the padding; for example, a button 60 high with 5 top and 5 bottom
			// padding leaves 50.
			var available_size = new Size
			{
				Height = menu_button.ActualHeight - (menu_button.Padding.Top + menu_button.Padding.Bottom),
				Width = menu_button.ActualWidth - (menu_button.Padding.Left + menu_button.Padding.Right)
			};
			if (!string.IsNullOrEmpty(text_block.Text) && available_size.Height > 0 && available_size.Width > 0)
			{
				desired_font_size = JobButtonsScaler.CalculateDesiredFontSize(text_block, menu_button.ActualHeight,
					available_size);
			}
			return desired_font_size;
		}

		private void UpdateMargin()
		{
			// Skipped while the height is still zero before layout.
			if (ActualHeight > 0)
			{
				Margin = JobButtonsScaler.CalculateButtonMargin(ActualHeight, Margin);
			}
		}
	}
}
