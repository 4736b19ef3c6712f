/*
 * Controls zoom and scrolling of an image viewer in image coordinates. Scroll positions are image
 * coordinates multiplied by ZoomFactor, and these methods convert in both directions.
 * ScrollAreaIntoView relies on GetImageDisplayRectangle to learn what is visible.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Drawing;
using PriraTor.Drawing.Extensions;
using System.Drawing;

namespace PriraTor.Images.Drarivan;

public class ImageDisplay
{
    private readonly ImageXView _imageViewer;

    public ImageDisplay(ImageXView image_viewer)
    {
        _imageViewer = image_viewer;
    }

    /// <summary>
    /// A zero-width or zero-height target is ignored.
    /// </summary>
    public void ZoomToRectangle(Rectangle target_view, int margin)
    {
        if (target_view.Height == 0 || target_view.Width == 0)
        {
            return;
        }

        _imageViewer.AutoResize = AutoResizeType.BestFit;
        _imageViewer.ScrollBars = System.Windows.Forms.ScrollBars.Both;

        // Inflate adds the margin on every side, so width and height each grow by twice the
        // margin.
        target_view.Inflate(margin, margin);
        var zoom_width = (double)_imageViewer.ClientRectangle.Width / (double)target_view.Width;
        var zoom_height = (double)_imageViewer.ClientRectangle.Height / (double)target_view.Height;
        // Takes the smaller ratio so the whole target fits. A client of 800 by 600 and a target of
        // 400 by 600 give 2.0 and 1.0, so the zoom is 1.0.
        _imageViewer.ZoomFactor = zoom_width > zoom_height ?
            zoom_height : zoom_width;

        // Clamped at 0 because the margin can push the target's left or top edge below zero.
        _imageViewer.ScrollPosition = new Point(
            (int)(Math.Max(0, target_view.Left) * _imageViewer.ZoomFactor),
            (int)(Math.Max(0, target_view.Top) * _imageViewer.ZoomFactor));
    }

    /// <summary>
    /// Returns the visible part of the image in image pixels: the scroll position and client size
    /// divided by the zoom, then clipped to the image bounds. With zoom 2, scroll 300,100 and
    /// client 800 by 600, the result is 150,50 and 400 by 300. Without an image the result is
    /// empty.
    /// </summary>
    public Rectangle GetImageDisplayRectangle()
    {
        if (_imageViewer.Image == null)
        {
            return Rectangle.Empty;
        }

        if (_imageViewer.AutoResize == AutoResizeType.StretchImage) //The image filled the viewer
        {
            return new Rectangle(0, 0, _imageViewer.Image.Width, _imageViewer.Image.Height); //The zoom factor must be irrelevant
        }

        var displayed_area = new Rectangle(0, 0, _imageViewer.Image.Width, _imageViewer.Image.Height);
        // Location stays 0 on any axis whose scroll position is 0.
        var displayed_location = Rectangle.Empty;

        if (_imageViewer.ScrollPosition.X > 0)
        {
            displayed_location.X = Convert.ToInt32(Math.Round(
                _imageViewer.ScrollPosition.X / _imageViewer.ZoomFactor,
                MidpointRounding.AwayFromZero));
        }

        if (_imageViewer.ScrollPosition.Y > 0)
        {
            displayed_location.Y = Convert.ToInt32(Math.Round(
                _imageViewer.ScrollPosition.Y / _imageViewer.ZoomFactor,
                MidpointRounding.AwayFromZero));
        }

        displayed_location.Width = Convert.ToInt32(Math.Round(
            _imageViewer.ClientSize.Width / _imageViewer.ZoomFactor,
            MidpointRounding.AwayFromZero));
        displayed_location.Height = Convert.ToInt32(Math.Round(
            _imageViewer.ClientSize.Height / _imageViewer.ZoomFactor,
            MidpointRounding.AwayFromZero));

        return Rectangle.Intersect(displayed_location, displayed_area);
    }

    /// <summary>
    /// Does nothing when the area is already fully visible, when there is no image, or when the
    /// image is stretched to fit.
    /// </summary>
    public void ScrollAreaIntoView(Rectangle area, HorizontalAlignment horizontal_alignment)
    {
        var display_rectangle = GetImageDisplayRectangle();
        if (!display_rectangle.IsEmpty && !display_rectangle.Contains(area) && _imageViewer.AutoResize != AutoResizeType.StretchImage)
        {
            // Starts from the current view so that an axis left unadjusted keeps its position.
            var location = display_rectangle.Location;
            var center = area.Center();

            // Horizontal position is not changed when the viewer fits height, and vertical
            // position is not changed when it fits width.
            if (_imageViewer.AutoResize != AutoResizeType.FitHeight)
            {
                if (area.Left < display_rectangle.Left || area.Left > display_rectangle.Right || area.Right > display_rectangle.Right)
                {
                    // Center puts the area's centre mid-view, Left lines up the left edges and
                    // Right lines up the right edges. Any other value leaves X unchanged.
                    switch (horizontal_alignment)
                    {
                        case HorizontalAlignment.Center:
                            location.X = center.X - (display_rectangle.Width / 2);
                            break;
                        case HorizontalAlignment.Left:
                            location.X = area.Left;
                            break;
                        case HorizontalAlignment.Right:
                            location.X = area.Right - display_rectangle.Width;
                            break;
                    }
                }
            }

            if (_imageViewer.AutoResize != AutoResizeType.FitWidth)
            {
                if (area.Top < display_rectangle.Top || area.Top > display_rectangle.Bottom || area.Bottom > display_rectangle.Bottom)
                {
                    // Vertical placement always centres the area.
                    location.Y = center.Y - (display_rectangle.Height / 2);
                }
            }
            // Converts image coordinates back to scroll units. For example, with a view 400 wide
            // and an area centred at x 1000, X becomes 800, which is 1600 at zoom 2.
            location.X = Convert.ToInt32(location.X * _imageViewer.ZoomFactor);
            location.Y = Convert.ToInt32(location.Y * _imageViewer.ZoomFactor);

            _imageViewer.ScrollPosition = location;
        }
    }
}
