/*
 * Turns zoom and scroll requests from the viewer interface into values for the main window.
 * CalculateZoomFactor computes a scale from the image control's current on-screen size and the
 * loaded image's pixel size. ZoomAndScrollAreaIntoView only translates the option enums into the
 * view model's own types and assigns them, without touching the control. The control and view
 * model come from the caller and are shared with it, and the class keeps no state of its own.
 */
using System;

using Convert = System.Convert;

using PriraTor.UI.Wpf;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.Drawing;
using PriraTor.Kfis.UI;
using PriraTor.Kfis.ViewManagers;
using HorizontalAlignment = PriraTor.Drawing.HorizontalAlignment;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

internal class ViewedImageManager : IViewedImage
{
    private readonly MainViewModel _viewModel;
    private readonly ImageXViewWrapper _imageControl;

    public ViewedImageManager(MainViewModel view_model, ImageXViewWrapper image_control)
    {
        _viewModel = view_model;
        _imageControl = image_control;
    }

    /// <summary>
    /// Each fit mode divides control size by image size along one axis, so 1.0 means one image
    /// pixel per unit of control size. Percentage returns Factor unchanged, with no clamping. Any
    /// other mode throws NotSupportedException.
    /// </summary>
    public double CalculateZoomFactor(SolleVikOptions zoom_options)
    {
        switch (zoom_options.Mode)
        {
            case ZoomModes.BestFit:
                return CalculateBestFitZoomFactor();
            case ZoomModes.FitToHeight:
                return CalculateFitHeightZoomFactor();
            case ZoomModes.FitToWidth:
                return CalculateFitWidthZoomFactor();
            case ZoomModes.Percentage:
                return zoom_options.Factor;
            default:
                throw new NotSupportedException($"Zoom mode {zoom_options.Mode} is not supported");
        }
    }

    /// <summary>
    /// Scales by whichever side limits the fit. For example, a control 800×600 (ratio 1.33) and an
    /// image 2000×1000 (ratio 2.0) give 800/2000 = 0.4. Using the height factor of 0.6 would make
    /// the image 1200 wide and overflow the control.
    /// </summary>
    private double CalculateBestFitZoomFactor()
    {
        double container_aspect_ratio = _imageControl.ActualWidth / _imageControl.ActualHeight;
        double image_aspect_ratio =  Convert.ToDouble(_imageControl.IXView.Image.Width) / Convert.ToDouble(_imageControl.IXView.Image.Height);

        // Equal aspect ratios fall to the height branch, which then yields the same factor as the
        // width branch.
        if (image_aspect_ratio > container_aspect_ratio)
        {
            return _imageControl.ActualWidth / Convert.ToDouble(_imageControl.IXView.Image.Width);
        }
        else
        {
            return _imageControl.ActualHeight / Convert.ToDouble(_imageControl.IXView.Image.Height);
        }
    }

    private double CalculateFitHeightZoomFactor()
    {
        return _imageControl.ActualHeight / Convert.ToDouble(_imageControl.IXView.Image.Height);
    }

    private double CalculateFitWidthZoomFactor()
    {
       return _imageControl.ActualWidth / Convert.ToDouble(_imageControl.IXView.Image.Width);
    }

    public void ZoomAndScrollAreaIntoView(SolleVikOptions zoom_options, ImageScrollOptions scroll_options)
    {
        _viewModel.SolleVik =  new SolleVik(GetZoomTypeFromOptions(zoom_options), zoom_options.Factor);
        // The target first goes through an empty value so that two assignments always happen. If
        // the view model only notifies on a changed value, asking for the same region twice still
        // produces a notification.
        _viewModel.ScrollTarget =  new ScrollTarget(ZoomRegions.None, new System.Drawing.Rectangle(), HorizontalAlignment.Left);
        _viewModel.ScrollTarget =  new ScrollTarget(GetZoomRegionFromOptions(scroll_options), scroll_options.CustomArea, scroll_options.HorizontalAlignment);
    }

    /// <summary>
    /// Mirrors the mode switch in CalculateZoomFactor, so a new ZoomModes value must be added to
    /// both switches or it throws here.
    /// </summary>
    private static ZoomTypes GetZoomTypeFromOptions(SolleVikOptions options)
    {
        switch (options.Mode)
        {
            case ZoomModes.BestFit:
                return ZoomTypes.BestFit;
            case ZoomModes.FitToHeight:
                return ZoomTypes.FitToHeight;
            case ZoomModes.FitToWidth:
                return ZoomTypes.FitToWidth;
            case ZoomModes.Percentage:
                return ZoomTypes.Percentage;
            default:
                throw new NotSupportedException($"Zoom mode {options.Mode} is not supported");
        }
    }

    /// <summary>
    /// Regions map one-to-one by name. For CustomArea, the rectangle and alignment travel
    /// separately as ScrollTarget arguments.
    /// </summary>
    private static ZoomRegions GetZoomRegionFromOptions(ImageScrollOptions options)
    {
        switch (options.Region)
        {
            case PriraTor.Kfis.UI.ScrollRegions.None:
                return ZoomRegions.None;
            case PriraTor.Kfis.UI.ScrollRegions.BottomLeft:
                return ZoomRegions.BottomLeft;
            case PriraTor.Kfis.UI.ScrollRegions.BottomRight:
                return ZoomRegions.BottomRight;
            case PriraTor.Kfis.UI.ScrollRegions.CustomArea:
                return ZoomRegions.CustomArea;
            case PriraTor.Kfis.UI.ScrollRegions.TopLeft:
                return ZoomRegions.TopLeft;
            case PriraTor.Kfis.UI.ScrollRegions.TopRight:
                return ZoomRegions.TopRight;
            default:
                throw new NotSupportedException($"Scroll region {options.Region} is not supported");
        }
    }
}
