/*
 * Holds an inclusive Minimum and Maximum, defaulting to 0 and 100. They are dependency properties
 * so they can be binding targets in markup even on an object outside the visual tree, such as one
 * set on a validation rule.
 */
using System.Windows;

namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
	internal class PageRange : DependencyObject
	{
		public static readonly DependencyProperty MinimumProperty =
			DependencyProperty.Register("Minimum", typeof(int), typeof(PageRange), new UIPropertyMetadata(0));

		public static readonly DependencyProperty MaximumProperty =
			DependencyProperty.Register("Maximum", typeof(int), typeof(PageRange), new UIPropertyMetadata(100));

		public int Minimum
		{
			get => (int)GetValue(MinimumProperty);
			set => SetValue(MinimumProperty, value);
		}

		public int Maximum
		{
			get => (int)GetValue(MaximumProperty);
			set => SetValue(MaximumProperty, value);
		}
	}
}
