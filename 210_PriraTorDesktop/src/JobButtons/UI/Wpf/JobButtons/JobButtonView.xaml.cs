using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PriraTor.UI.Wpf.Framework.Extensions;
using UserControl = System.Windows.Controls.UserControl;
using Size = System.Windows.Size;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons
{
    /// <summary>
    /// Interaction logic for the JobButtonView control.
    /// </summary>
    internal partial class JobButtonView : UserControl
    {
        /// <inheritdoc cref="PageScopeElement"/>
        public static readonly DependencyProperty PageScopeElementProperty = DependencyProperty.Register(nameof(PageScopeElement), typeof(FrameworkElement), typeof(JobButtonView));

        /// <inheritdoc cref="DesiredFontSize"/>
        private static readonly DependencyPropertyKey DesiredFontSizeKey = DependencyProperty.RegisterReadOnly(nameof(DesiredFontSize), typeof(double), typeof(JobButtonView), new PropertyMetadata(double.NaN));

        /// <inheritdoc cref="DesiredFontSize"/>
        public static readonly DependencyProperty DesiredFontSizeProperty = DesiredFontSizeKey.DependencyProperty;

        /// <inheritdoc cref="ButtonName" />
        public static readonly DependencyProperty ButtonNameProperty = DependencyProperty.Register(nameof(ButtonName), typeof(string), typeof(JobButtonView), new PropertyMetadata(null!, ButtonNameChangedCallback));

        /// <inheritdoc cref="JobButtonView"/>
        public JobButtonView()
        {
            // Builds the named elements (MainGrid, NameTextBlock) that the sizing methods read, so
            // it must run before any handler can fire.
            InitializeComponent();

            // Loaded is the first point where ActualHeight, ActualWidth and
            // PageScopeElement.IsLoaded can be non-zero or true, so the first sizing pass runs
            // there.
            AddHandler(LoadedEvent, new RoutedEventHandler(OnLoaded));
        }

        /// <summary>
        /// Called when the control is loaded.
        /// </summary>
        private void OnLoaded(object sender, EventArgs e)
        {
            // Margin goes first because it changes the space left for MainGrid, whose half-height
            // feeds the font calculation.
            UpdateMargin();
            UpdateDesiredFontSize();
            // Runs after this button's own DesiredFontSize is set, so the page minimum includes
            // the fresh value.
            RefreshButtonFontSizesInPageScope();
        }

        /// <inheritdoc />
        protected override void OnRenderSizeChanged(SizeChangedInfo size_info)
        {
            // The base call keeps the normal layout bookkeeping; the sizing steps below rely on
            // ActualHeight already holding the new size.
            base.OnRenderSizeChanged(size_info);

            // Each button needs to be scaled proportionally allowing different aspect ratios
            // to scale correctly. We also need to recenter the contents of the button.
            UpdateMargin();

            // The button is responsible for determining the correct size of its own font on an as-needed basis.
            UpdateDesiredFontSize();

            // Since the buttons share the same font size, we need to indicate to all buttons
            // on the page they should update in order to ensure continuity.
            RefreshButtonFontSizesInPageScope();
        }

        /// <summary>
        /// Gets or sets the element that contains other <see cref="JobButtonView"/>'s.
        /// Used to determine the minimum font size for all <see cref="JobButtonView"/> in that element.
        /// </summary>
        public FrameworkElement? PageScopeElement
        {
            get => (FrameworkElement)GetValue(PageScopeElementProperty);
            set => SetValue(PageScopeElementProperty, value);
        }

        /// <summary>
        /// Gets the desired font size based on the desired height and width of the button.
        /// </summary>
        /// <remarks>
        /// Used to indicate to the <see cref="PageScopeElement"/> so it can determine the font size to use for all buttons.
        /// </remarks>
        public double DesiredFontSize
        {
            get => (double)GetValue(DesiredFontSizeProperty);
            private set => SetValue(DesiredFontSizeKey, value);
        }

        /// <summary>
        /// Gets or sets the name of the button.
        /// </summary>
        /// <remarks>
        /// Used to figure out the correct desired font size.
        /// </remarks>
        public string? ButtonName
        {
            get => (string)GetValue(ButtonNameProperty);
            set => SetValue(ButtonNameProperty, value);
        }

        /// <summary>
        /// The <see cref="ButtonNameProperty"/> property's changed callback implementation.
        /// </summary>
        private static void ButtonNameChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as JobButtonView)?.OnButtonNameChanged();
        }

        /// <summary>
        /// Set the <see cref="DesiredFontSize"/> based on the new name.
        /// </summary>
        private void OnButtonNameChanged()
        {
            // Binding updates can cause this to get called before the control is fully loaded so
            // wait until it is.
            if (!IsLoaded)
            {
                // The Loaded handler recomputes the size later, so a name change that arrives
                // early is not lost.
                return;
            }

            // Update desired font size using new labels.
            UpdateDesiredFontSize();

            // Update fonts to match, which ensures no sudden changes in size.
            RefreshButtonFontSizesInPageScope();
        }

        /// <summary>
        /// Refreshes the fonts sizes of all the <see cref="JobButtonView"/>'s in the same page scope as the button.
        /// </summary>
        private void RefreshButtonFontSizesInPageScope()
        {
            // Update the font sizes of all the other buttons that have the same parent
            var scope_element = PageScopeElement;
            if (scope_element == null)
            {
                // Without a scope the button keeps whatever FontSize it already has and shares
                // nothing with other buttons.
                return;
            }

            // This method is potentially called when controls are being loaded so only apply the
            // desired font size when this control is loaded.
            if (!scope_element.IsLoaded)
            {
                // Buttons still loading have NaN desired sizes, so a minimum taken now would be
                // premature; the last button to load runs this again.
                return;
            }

            // Get all the sibling buttons - this includes this button.
            var sibling_job_buttons = scope_element.FindChildrenOfType<JobButtonView>();

            // Find the minimum desired font size.
            // Filter the ones with unknown font size (NaN) as invalid values.
            // If none are valid fallback to NaN (uses the default font size).
            var minimum_desired_font_size = sibling_job_buttons
                .Select(job_button => job_button.DesiredFontSize)
                .Where(font_size => !double.IsNaN(font_size))
                .DefaultIfEmpty(double.NaN)
                .Min();

            // Update the font size of all the buttons on the page.
            if (double.IsNaN(minimum_desired_font_size))
            {
                // Leaves every FontSize unchanged when no button has a measured size, rather than
                // applying NaN.
                return;
            }

            // Every button in the scope, including this one, takes the same minimum, e.g. desired
            // sizes 18, 14 and NaN give all three 14.
            sibling_job_buttons.ForEach(job_button => job_button.FontSize = minimum_desired_font_size);
        }

        /// <summary>
        /// Update the desired font size based on the button size.
        /// </summary>
        private void UpdateDesiredFontSize()
        {
            // NaN marks "unknown" and is skipped when the page minimum is taken, so an unmeasured
            // button never forces the shared size down.
            var desired_font_size = double.NaN;

            // Only perform the calculation when the name is valid and control has been measured.
            if (!string.IsNullOrEmpty(NameTextBlock.Text) &&
                ActualHeight > 0d &&
                ActualWidth > 0d)
            {
                // Desired height and width is the maximum height and width that you would not want the text to exceed.
                // Divide height by two so that the text is half the height of the button.
                // Width should be the width of the name textblock as otherwise a single charcter could take up the entire width,
                // but only show half height.
                var desired_size = new Size
                {
                    Height = MainGrid.ActualHeight / 2d,
                    Width = NameTextBlock.ActualWidth,
                };

                // MainGrid or the name block can still be zero-sized even when the control itself
                // is not, which would give a meaningless fit.
                if (desired_size.Height > 0d &&
                    desired_size.Width > 0d)
                {
                    desired_font_size = JobButtonsScaler.CalculateDesiredFontSize(NameTextBlock, ActualHeight, desired_size);
                }
            }

            // Written even when NaN, so a button that loses its name or size stops taking part in
            // the page minimum.
            DesiredFontSize = desired_font_size;
        }

        /// <summary>
        /// Updates the margin of the button based on its current height.
        /// </summary>
        private void UpdateMargin()
        {
            // Prevent division by zero.
            if (ActualHeight > 0d)
            {
                // The current Margin is passed in as well as the height, so the result can depend
                // on the previous margin and not only on the height.
                Margin = JobButtonsScaler.CalculateButtonMargin(ActualHeight, Margin);
            }
        }
    }
}
