using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using UserControl = System.Windows.Controls.UserControl;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;

/// <summary>
/// The KFI entry panel. Besides the bindings it hands the view model's events the view raises: a KFI chosen in
/// the list, keys pressed in the panel, a field given the focus, and the presenter's pulse to focus Submit.
/// </summary>
internal partial class KfiPanelView : UserControl
{
    /// <summary>Turns "processing locked" into "panel enabled".</summary>
    public static readonly IValueConverter InvertBoolean = new InvertBooleanConverter();

    private KfiPanelViewModel? _viewModel;

    public KfiPanelView()
    {
        InitializeComponent();
        DataContextChanged += (_, e) => Attach(e.NewValue as KfiPanelViewModel);
    }

    private void Attach(KfiPanelViewModel? view_model)
    {
        if (_viewModel != null)
            _viewModel.PropertyChanged -= ViewModel_PropertyChanged;
        _viewModel = view_model;
        if (_viewModel != null)
            _viewModel.PropertyChanged += ViewModel_PropertyChanged;
    }

    private void ViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(KfiPanelViewModel.FocusOnSubmit) && _viewModel?.FocusOnSubmit == true)
            Submit_Button.Focus();
    }

    private void Kfi_ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Only a choice the user makes switches KFI; the list being filled raises no command.
        if (_viewModel != null && Kfi_ComboBox.IsKeyboardFocusWithin && _viewModel.KfiSelectionChangedCommand?.CanExecute(null) == true)
            _viewModel.KfiSelectionChangedCommand.Execute(null);
    }

    private void KfiPanelView_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (_viewModel?.PreviewKeyDownCommand?.CanExecute(e) == true)
            _viewModel.PreviewKeyDownCommand.Execute(e);
    }

    private void FieldTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        if ((sender as FrameworkElement)?.DataContext is KfiFieldInputViewModel field && _viewModel?.MoveToFieldCommand?.CanExecute(field) == true)
            _viewModel.MoveToFieldCommand.Execute(field);
    }

    private sealed class InvertBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type target_type, object parameter, CultureInfo culture) => value is not true;

        public object ConvertBack(object value, Type target_type, object parameter, CultureInfo culture) => value is not true;
    }
}
