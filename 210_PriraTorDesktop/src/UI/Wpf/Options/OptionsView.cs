using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Button = System.Windows.Controls.Button;
using Orientation = System.Windows.Controls.Orientation;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Binding = System.Windows.Data.Binding;
using ListBox = System.Windows.Controls.ListBox;
using TextBox = System.Windows.Controls.TextBox;
using CheckBox = System.Windows.Controls.CheckBox;
using Label = System.Windows.Controls.Label;
using TabControl = System.Windows.Controls.TabControl;
using ComboBox = System.Windows.Controls.ComboBox;

namespace PriraTor.Desktop.UI.Wpf.Options;

/// <summary>
/// The workstation options window, bound to <see cref="OptionsViewModel"/> (the presenter sets the
/// DataContext). Built in code in its plainest form: the connection profiles page (list, name,
/// target, redirect) and the Save / Save and Close / Cancel bar. The other option pages have no
/// markup in this tree yet.
/// </summary>
internal class OptionsView : Window
{
    public OptionsView()
    {
        Width = 800;
        Height = 600;
        ShowInTaskbar = false;
        ResizeMode = ResizeMode.CanResizeWithGrip;

        var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(8) };
        buttons.Children.Add(CommandButton("Save", nameof(OptionsViewModel.Save)));
        buttons.Children.Add(CommandButton("Save and Close", nameof(OptionsViewModel.SaveAndClose), is_default: true));
        buttons.Children.Add(CommandButton("Cancel", nameof(OptionsViewModel.Cancel), is_cancel: true));
        DockPanel.SetDock(buttons, Dock.Bottom);

        var tabs = new TabControl { Margin = new Thickness(8) };
        tabs.Items.Add(new TabItem { Header = "Connection Profiles", Content = ConnectionProfilesPage() });

        var root = new DockPanel();
        root.Children.Add(buttons);
        root.Children.Add(tabs);
        Content = root;
    }

    private static Button CommandButton(string text, string command_path, bool is_default = false, bool is_cancel = false)
    {
        var button = new Button { Content = text, MinWidth = 90, Margin = new Thickness(4, 0, 0, 0), IsDefault = is_default, IsCancel = is_cancel };
        button.SetBinding(System.Windows.Controls.Primitives.ButtonBase.CommandProperty, new Binding(command_path));
        return button;
    }

    private static UIElement ConnectionProfilesPage()
    {
        const string profiles = nameof(OptionsViewModel.ConnectionProfiles);
        const string selected = profiles + "." + nameof(ConnectionProfilesViewModel.SelectedProfile) + ".ViewModel.";

        var list = new ListBox { Width = 220, DisplayMemberPath = "Name" };
        list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(profiles + "." + nameof(ConnectionProfilesViewModel.Profiles)));
        list.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty,
            new Binding(profiles + "." + nameof(ConnectionProfilesViewModel.SelectedProfile)) { Mode = BindingMode.TwoWay });

        var list_buttons = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 4, 0, 0) };
        list_buttons.Children.Add(CommandButton("Add", profiles + "." + nameof(ConnectionProfilesViewModel.AddProfileCommand)));
        list_buttons.Children.Add(CommandButton("Delete", profiles + "." + nameof(ConnectionProfilesViewModel.DeleteProfileCommand)));
        list_buttons.Children.Add(CommandButton("Tokens...", profiles + "." + nameof(ConnectionProfilesViewModel.ManageTokensCommand)));
        var left = new DockPanel { Margin = new Thickness(0, 0, 8, 0) };
        DockPanel.SetDock(list_buttons, Dock.Bottom);
        left.Children.Add(list_buttons);
        left.Children.Add(list);
        DockPanel.SetDock(left, Dock.Left);

        var name = new TextBox();
        name.SetBinding(TextBox.TextProperty, new Binding(selected + nameof(ConnectionProfileViewModel.Name)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        var redirect = new CheckBox { Content = "Redirect to another profile", Margin = new Thickness(0, 8, 0, 0) };
        redirect.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding(selected + nameof(ConnectionProfileViewModel.RedirectToProfileEnabled)));
        var redirect_to = new ComboBox { DisplayMemberPath = "Name" };
        redirect_to.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(selected + nameof(ConnectionProfileViewModel.OtherConnectionProfiles)));
        redirect_to.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding(selected + nameof(ConnectionProfileViewModel.RedirectToProfile)));
        redirect_to.SetBinding(IsEnabledProperty, new Binding(selected + nameof(ConnectionProfileViewModel.RedirectToProfileEnabled)));
        var target = new ComboBox { DisplayMemberPath = nameof(ConnectionTargetViewModel.DisplayName), SelectedValuePath = nameof(ConnectionTargetViewModel.Id) };
        target.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(selected + nameof(ConnectionProfileViewModel.Targets)));
        target.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedValueProperty, new Binding(selected + nameof(ConnectionProfileViewModel.SelectedTargetId)));
        var reset_token = new CheckBox { Content = "Reset token on startup", Margin = new Thickness(0, 8, 0, 0) };
        reset_token.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding(selected + nameof(ConnectionProfileViewModel.ResetTokenOnStartup)));
        var error = new TextBlock { Foreground = System.Windows.Media.Brushes.Firebrick, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 8, 0, 0) };
        error.SetBinding(TextBlock.TextProperty, new Binding(selected + nameof(ConnectionProfileViewModel.ErrorMessage)));

        var details = new StackPanel();
        details.Children.Add(new Label { Content = "Name" });
        details.Children.Add(name);
        details.Children.Add(new Label { Content = "Target" });
        details.Children.Add(target);
        details.Children.Add(redirect);
        details.Children.Add(redirect_to);
        details.Children.Add(reset_token);
        details.Children.Add(error);

        var page = new DockPanel { Margin = new Thickness(8) };
        page.Children.Add(left);
        page.Children.Add(details);
        return page;
    }
}
