/*
 * Behaviour that sends every PreviewKeyDown of its element to a bound command. The KeyEventArgs is
 * passed as the parameter to both CanExecute and Execute. The handler is attached in OnAttached
 * and removed in OnDetaching, so a detached behaviour keeps no reference to the element.
 */
using System.Windows;
using System.Windows.Input;

using PriraTor.UI.Wpf.Framework;

using Microsoft.Xaml.Behaviors;

namespace PriraTor.Connectors.Shared.UI.Wpf.Framework.Behaviours;

public sealed class PreviewKeyDownBehaviour : Behavior<UIElement>
{
    public static readonly DependencyProperty CommandProperty =
        DependencyProperty.Register(
            "Command",
            typeof(IDelegateCommand),
            typeof(PreviewKeyDownBehaviour),
            new PropertyMetadata(null));

    public IDelegateCommand Command
    {
        get => (IDelegateCommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();

        AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
    }

    protected override void OnDetaching()
    {
        AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;

        base.OnDetaching();
    }

    private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // With no command bound, or when CanExecute returns false, the key press passes through
        // untouched. The event is not marked handled here, so that is left to the command.
        if (Command != null && Command.CanExecute(e))
        {
            Command.Execute(e);
        }
    }
}
