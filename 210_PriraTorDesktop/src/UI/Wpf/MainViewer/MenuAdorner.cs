/*
 * Draws one corner button over another element by making the button the adorner's only visual
 * child, so WPF layout places it through MeasureOverride and ArrangeOverride. A press on the
 * button is raised again through the adorner's Click event, with the adorner as sender.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Button = System.Windows.Controls.Button;
using Size = System.Windows.Size;
using HorizontalAlignment = System.Windows.HorizontalAlignment;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

/// <summary>
/// Adorner showing a small menu button in the top right corner of the adorned element, kept clear
/// of the scroll bar by <see cref="ButtonMargin"/>. <see cref="Click"/> is raised when it is pressed.
/// </summary>
internal sealed class MenuAdorner : Adorner
{
    private readonly VisualCollection _visuals;
    private readonly Button _button;

    public MenuAdorner(UIElement adorned_element) : base(adorned_element)
    {
        _button = new Button
        {
            Content = "\u2630",
            Width = 24,
            Height = 24,
            Padding = new Thickness(0),
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Top,
            Cursor = System.Windows.Input.Cursors.Hand,
        };
        _button.Click += (s, e) => Click?.Invoke(this, e);
        // Parenting the collection to this adorner attaches the button to the visual tree.
        // VisualChildrenCount and GetVisualChild expose this one child.
        _visuals = new VisualCollection(this) { _button };
    }

    public event RoutedEventHandler? Click;

    public Thickness ButtonMargin
    {
        get => _button.Margin;
        set
        {
            _button.Margin = value;
            InvalidateArrange();
        }
    }

    protected override int VisualChildrenCount => _visuals.Count;

    protected override Visual GetVisualChild(int index) => _visuals[index];

    protected override Size MeasureOverride(Size constraint)
    {
        _button.Measure(constraint);
        // Returns the adorned element's size rather than the button's, so the adorner spans the
        // whole element and the button has room to sit in its corner.
        return AdornedElement.RenderSize;
    }

    protected override Size ArrangeOverride(Size final_size)
    {
        var margin = _button.Margin;
        var width = _button.DesiredSize.Width - margin.Left - margin.Right;
        var height = _button.DesiredSize.Height - margin.Top - margin.Bottom;
        // Right-aligns the button. A desired width of 32 with side margins of 4 gives width 24,
        // and in a 200-wide adorner x = 200 - 4 - 24 = 172. A negative x is clamped to 0.
        var x = final_size.Width - margin.Right - width;
        _button.Arrange(new Rect(x < 0 ? 0 : x, margin.Top, width, height));
        return final_size;
    }
}
