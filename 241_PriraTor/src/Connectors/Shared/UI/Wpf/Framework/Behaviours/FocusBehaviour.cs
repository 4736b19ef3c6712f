/*
 * Attached property that moves keyboard focus to an element when the property becomes true. It
 * also tracks focus moving into and out of the element's descendants. The change callback attaches
 * GotFocus and LostFocus handlers that also run for handled events. Those handlers write the flag
 * back when a child element gains or loses focus.
 */
using System.Windows;

namespace PriraTor.Connectors.Shared.UI.Wpf.Framework.Behaviours;

public static class FocusBehaviour
{
    public static readonly DependencyProperty IsFocusedProperty =
        DependencyProperty.RegisterAttached(
            "IsFocused",
            typeof(bool),
            typeof(FocusBehaviour),
            new UIPropertyMetadata(false, OnIsFocusedPropertyChanged));

    public static bool GetIsFocused(DependencyObject o)
    {
        return (bool)o.GetValue(IsFocusedProperty);
    }

    public static void SetIsFocused(DependencyObject o, bool value)
    {
        o.SetValue(IsFocusedProperty, value);
    }

    private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var property = (UIElement)d;

        // Handlers from an earlier change are removed first, so each handler is attached once.
        if (e.OldValue is bool)
        {
            // Removing before adding keeps the same static handler from being attached more than
            // once, however many times the value changes.
            property.RemoveHandler(UIElement.GotFocusEvent, new RoutedEventHandler(FrameworkElement_GotFocus));
            property.RemoveHandler(UIElement.LostFocusEvent, new RoutedEventHandler(FrameworkElement_LostFocus));

            // The true argument makes the handler run even when a child has already marked the
            // routed event as handled.
            property.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler(FrameworkElement_GotFocus), true);
            property.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler(FrameworkElement_LostFocus), true);
        }

        if ((bool)e.NewValue)
        {
            property.Focus();
        }
    }

    private static void FrameworkElement_GotFocus(object sender, RoutedEventArgs e)
    {
        // Events raised by the element itself are skipped. Only focus changes that bubble up from
        // a descendant update the flag.
        if (sender != e.OriginalSource && sender is FrameworkElement element)
        {
            SetIsFocused(element, true);
        }
    }

    private static void FrameworkElement_LostFocus(object sender, RoutedEventArgs e)
    {
        if (sender != e.OriginalSource && sender is FrameworkElement element)
        {
            SetIsFocused(element, false);
        }
    }
}
