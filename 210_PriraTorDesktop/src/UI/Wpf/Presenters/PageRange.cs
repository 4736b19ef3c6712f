/*
 * Holds an inclusive range of page indexes as dependency properties, so both ends can be set by
 * binding in XAML. PageRangeRule checks entered page numbers against them.
 */
using System.Windows;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
    /// <summary>
    /// A class to hold a Minimum and Maximum page index
    /// </summary>
    internal class PageRange : DependencyObject
    {
        /// <summary>
        /// The registered default of 0 applies until a value is set or bound.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
        DependencyProperty.Register("Minimum", typeof(int), typeof(PageRange), new UIPropertyMetadata(0));

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// The registered default upper limit is 100 until a value is set or bound.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(int), typeof(PageRange), new UIPropertyMetadata(100));

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }
    }
}
