/*
 * Turns the configured window position into zoom and scroll options and applies them to the viewed
 * image, either for the default view or to bring a given area into sight. Both public methods log
 * exceptions instead of throwing them. When the position names no zoom, the workstation default
 * zoom is used.
 */
using PriraTor.Configuration.Models;
using PriraTor.Drawing;
using PriraTor.Kfis.UI;
using Microsoft.Extensions.Logging;

namespace PriraTor.Kfis.ViewManagers;

public class ViewedImageScrollManager
{
    /// <summary>
    /// Margin added around a scrolled-to area so its surroundings stay visible.
    /// </summary>
    private const int ZONE_PADDING = 50;
    private readonly ILogger _logger;
    private readonly IViewedImage _viewedImage;
    private readonly WindowPositions _defaultWindowPosition;
    private readonly ZoomModes _workstationDefaultZoom;

    public ViewedImageScrollManager(IViewedImage viewed_image, WindowPositions default_window_position, ZoomModes workstation_default_zoom, ILogger logger)
    {
        _viewedImage = viewed_image;
        _defaultWindowPosition = default_window_position;
        _workstationDefaultZoom = workstation_default_zoom;
        _logger = logger;
    }

    /// <summary>
    /// Applies the configured position's zoom and scroll together in one call.
    /// </summary>
    public void ResetToDefault()
    {
        try
        {
            var zoom_options = GetDefaultZoomOptions();
            var scroll_options = GetDefaultScrollOptions();

            _viewedImage.ZoomAndScrollAreaIntoView(zoom_options, scroll_options);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Starts from the default zoom, optionally raised, and scrolls to the area grown by
    /// ZONE_PADDING, aligned to the left.
    /// </summary>
    public void ScrollAreaIntoView(Rectangle area, bool zoom_in)
    {
        try
        {
            var zoom_options = GetDefaultZoomOptions();

            // Raising the zoom needs the viewer to compute the default mode's numeric factor
            // first.
            if (zoom_in)
            {
                zoom_options = IncreaseZoomByFactor(zoom_options, 1.5);
            }

            var scroll_options = new ImageScrollOptions
            {
                Region = ScrollRegions.CustomArea,
                CustomArea = Rectangle.Inflate(area, ZONE_PADDING, ZONE_PADDING),
                HorizontalAlignment = HorizontalAlignment.Left
            };

            _viewedImage.ZoomAndScrollAreaIntoView(zoom_options, scroll_options);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Fill-width positions fit the width, BestFit fits the page, and crop positions fix a factor;
    /// for example, CropHalfTopLeft shows at 0.50. Positions not listed, such as TopLeft, use the
    /// workstation default zoom with a factor of 0.
    /// </summary>
    private SolleVikOptions GetDefaultZoomOptions()
    {
        return _defaultWindowPosition switch
        {
            WindowPositions.FillWidthBottomLeft or WindowPositions.FillWidthTopLeft =>
                new SolleVikOptions
                {
                    Mode = ZoomModes.FitToWidth
                },

            WindowPositions.BestFit =>
                new SolleVikOptions
                {
                    Mode = ZoomModes.BestFit
                },

            WindowPositions.CropTopLeft or WindowPositions.CropTopRight or WindowPositions.CropBottomLeft or WindowPositions.CropBottomRight =>
                new SolleVikOptions
                {
                    Mode = ZoomModes.Cropped,
                    Factor = 1.0
                },

            WindowPositions.CropQuarterTopLeft =>
                new SolleVikOptions
                {
                    Mode = ZoomModes.Cropped,
                    Factor = 0.25
                },

            WindowPositions.CropHalfTopLeft =>
                new SolleVikOptions
                {
                    Mode = ZoomModes.Cropped,
                    Factor = 0.50
                },

            WindowPositions.CropTwoThirdsTopLeft =>
                new SolleVikOptions
                {
                    Mode = ZoomModes.Cropped,
                    Factor = 0.66
                },

            WindowPositions.CropFullTopLeft =>
                new SolleVikOptions
                {
                    Mode = ZoomModes.Cropped,
                    Factor = 1.0
                },

            WindowPositions.CropDoubleTopLeft =>
                new SolleVikOptions
                {
                    Mode = ZoomModes.Cropped,
                    Factor = 2.0
                },

            _ =>
                new SolleVikOptions
                {
                    Mode = _workstationDefaultZoom
                }
        };
    }

    /// <summary>
    /// Only the listed positions pick a corner and an alignment. All others, including BestFit and
    /// the sized crop positions such as CropHalfTopLeft, scroll to no region.
    /// </summary>
    private ImageScrollOptions GetDefaultScrollOptions()
    {
        return _defaultWindowPosition switch
        {
            WindowPositions.FillWidthBottomLeft or WindowPositions.CropBottomLeft =>
                new ImageScrollOptions
                {
                    Region = ScrollRegions.BottomLeft,
                    HorizontalAlignment = HorizontalAlignment.Left
                },

            WindowPositions.CropTopLeft or WindowPositions.TopLeft =>
                new ImageScrollOptions
                {
                    Region = ScrollRegions.TopLeft,
                    HorizontalAlignment = HorizontalAlignment.Left
                },

            WindowPositions.CropBottomRight =>
                new ImageScrollOptions
                {
                    Region = ScrollRegions.BottomRight,
                    HorizontalAlignment = HorizontalAlignment.Right
                },

            WindowPositions.CropTopRight =>
                new ImageScrollOptions
                {
                    Region = ScrollRegions.TopRight,
                    HorizontalAlignment = HorizontalAlignment.Right
                },

            _ =>
                new ImageScrollOptions
                {
                    Region = ScrollRegions.None
                }
        };
    }

    /// <summary>
    /// Converts whatever mode is in effect into a cropped zoom 1.5 times the viewer's computed
    /// factor; for example, a fit-to-width that works out to 0.8 becomes cropped at 1.2.
    /// </summary>
    private SolleVikOptions IncreaseZoomByFactor(SolleVikOptions zoom_options, double factor)
    {
        var current_factor = _viewedImage.CalculateZoomFactor(zoom_options);

        return new SolleVikOptions
        {
            Mode = ZoomModes.Cropped,
            Factor = current_factor * 1.5
        };
    }
}
