/*
 * Code-behind for an overlay user control that loads its XAML and exposes a bindable Cancel
 * command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.UI.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for WaitSpinnerOverlay.xaml
    /// </summary>
    internal partial class WaitSpinnerOverlay : UserControl
    {
        /// <summary>
        /// Registered without metadata, so Cancel is null until a binding or a caller sets it.
        /// </summary>
        public static readonly DependencyProperty CancelProperty = DependencyProperty.Register(
            "Cancel", typeof(ICommand), typeof(WaitSpinnerOverlay));

        public WaitSpinnerOverlay()
        {
            InitializeComponent();
        }

        public ICommand Cancel
        {
            get => (ICommand)GetValue(CancelProperty);
            set => SetValue(CancelProperty, value);
        }
    }
}
