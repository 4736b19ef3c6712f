/*
 * Scroll viewer that zooms its content with Ctrl plus mouse wheel and scrolls sideways with Shift
 * plus wheel. Setting Zoom, by code, binding or the wheel, triggers ApplyZoom. ApplyZoom puts a
 * scale as a LayoutTransform on each FrameworkElement among the logical children, so the scroll
 * extent grows and shrinks with the content.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PriraTor.Windows.Wpf;
using WpfUnitConverter = PriraTor.Windows.Wpf.UnitConverter;

namespace PriraTor.Desktop.Discovery.UI.Wpf.DiscoverySettings
{
    public class ZoomScrollViewer : ScrollViewer
    {
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register(nameof(Zoom), typeof(double), typeof(ZoomScrollViewer),
                new UIPropertyMetadata(1d, ZoomPropertyChanged));

        private static void ZoomPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ZoomScrollViewer viewer)
            {
                viewer.ApplyZoom();
            }
        }

        /// <summary>
        /// The change callback runs only when Zoom changes, so content added afterwards stays
        /// unscaled until this is called again. A single ScaleTransform is shared by every child.
        /// </summary>
        public void ApplyZoom()
        {
            var zoom = Zoom;
            var scaleTransform = new ScaleTransform(zoom, zoom);
            var children = LogicalChildren;
            if (children == null)
            {
                return;
            }

            while (children.MoveNext())
            {
                if (children.Current is FrameworkElement element)
                {
                    element.LayoutTransform = scaleTransform;
                }
            }
        }

        public double Zoom
        {
            get => (double)GetValue(ZoomProperty);
            set => SetValue(ZoomProperty, value);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            // Modifiers are compared with ==, so Ctrl+Shift or any other combination falls through
            // to ordinary scrolling.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                ZoomUsingMouseWheel(e);
            }
            else
            {
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    ScrollHorizontallyUsingMouseWheel(e);
                }
                else
                {
                    base.OnMouseWheel(e);
                }
            }
        }

        private void ScrollHorizontallyUsingMouseWheel(MouseWheelEventArgs e)
        {
            // A negative delta, from the wheel turned toward the user, moves right; a positive one
            // moves left.
            if (e.Delta < 0)
            {
                LineRight();
            }
            else
            {
                LineLeft();
            }

            e.Handled = true;
        }

        private void ZoomUsingMouseWheel(MouseWheelEventArgs e)
        {
            var zoom = Zoom;
            // Each notch changes the zoom by 0.1, and a zero delta leaves it unchanged. The result
            // is clamped to 0.1 through 8, so at zoom 8 a step up computes 8.1, clamps back to 8,
            // and Zoom is not reassigned. The event is marked handled either way, so the base
            // viewer does not also scroll.
            if (e.Delta > 0)
            {
                zoom += 0.1;
            }
            else
            {
                if (e.Delta < 0)
                {
                    zoom -= 0.1;
                }
            }

            zoom = Math.Max(0.1, zoom);
            zoom = Math.Min(8, zoom);
            if (zoom == Zoom)
            {
                e.Handled = true;
            }
            else
            {
                Zoom = zoom;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Viewport size converted from device-independent units to device pixels through the
        /// project's unit converter.
        /// </summary>
        public int ViewportPixelHeight =>
            WpfUnitConverter.ConvertDipsToPixelsY(this, ViewportHeight);

        public int ViewportPixelWidth =>
            WpfUnitConverter.ConvertDipsToPixelsX(this, ViewportWidth);
    }
}
