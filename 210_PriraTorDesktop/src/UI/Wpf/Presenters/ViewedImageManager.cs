using System;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.Kfis.UI;
using PriraTor.Kfis.ViewManagers;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
    /// <summary>
    /// Manages the zoom and scroll value of a ImageXView allowed views to be zoomed into smart/focused areas.
    /// </summary>
    class ViewedImageManager : IViewedImage
    {
        private readonly ViewModels.MainViewModel _viewModel;
        private readonly Controls.ImageXViewWrapper _imageControl;

        public ViewedImageManager(ViewModels.MainViewModel view_model, ImageXViewWrapper image_control)
            {
            _viewModel = view_model;
            _imageControl = image_control;
            }
        /// <summary>
        /// Returns the scale factor for the mode, where 1.0 is actual size. PercentAmount passes
        /// the caller's factor through unchanged, and any unlisted mode throws.
        /// </summary>
        public double CalculateZoomFactor(SolleVikOptions zoom_options)
            {
            switch (zoom_options.Mode)
                {
                case ZoomModes.BestFit:
                    return CalculateBestFitZoomFactor();
                case ZoomModes.FitHeight:
                    return CalculateFitHeightZoomFactor();
                case ZoomModes.FitWidth:
                    return CalculateFitWidthZoomFactor();
                case ZoomModes.PercentAmount:
                    return zoom_options.Factor;
                default:
                    throw new NotSupportedException($"Zoom mode {zoom_options.Mode} is not supported");
                }
            }
        /// <summary>
        /// Imagine a rectangle matching the aspect ratio of the image view and the zoomed image. One can zoom the image until the dimensions
        /// match the visible rectangle i.e. fits the entire image. The zoom value is the either the image height/image view height or the image width / image view width,
        /// whichever has the least deviation between the image view and the image.
        /// e.g.
        /// **********    --
        /// * IMAGE  *     |\ Y difference
        /// * VIEW   *     |
        /// *        * ---- }
        /// **********    |
        ///   |   |    \ X difference
        /// Here the X deviation is least. However there is one caveat to this approach as GDI+/ImageX does not scale the
        /// image asymetrically (it is one factor used to zoom so that width and height are equal) so must choose the zoom factor
        /// of the least deviation.
        /// </summary>
        /// <returns>The zoom factor</returns>
        private double CalculateBestFitZoomFactor()
            {
            // An image with zero height gives an infinite or NaN ratio here; nothing guards
            // against an empty image.
            double image_aspect_ratio = Convert.ToDouble(_imageControl.IXView.Image.Width) / Convert.ToDouble(_imageControl.IXView.Image.Height);

            double view_aspect_ratio = (_imageControl.ActualWidth / _imageControl.ActualHeight);
            // The image is relatively wider than the view, so width is the limiting side. E.g. a
            // 2000x1000 image in an 800x800 view: 2.0 > 1.0, factor 800/2000 = 0.4, and the height
            // becomes 400, which fits.
            if (image_aspect_ratio > view_aspect_ratio)
                { // using width induces the least distortions, ignore height
                return (_imageControl.ActualWidth / Convert.ToDouble(_imageControl.IXView.Image.Width));
                }
            // using height induces the least distortions, ignore width
            return (_imageControl.ActualHeight / Convert.ToDouble(_imageControl.IXView.Image.Height));
            }

        /// <summary>
        /// The height ratio on its own, so the width may overflow the view. E.g. an 800-high view
        /// and a 1600-high image give 0.5.
        /// </summary>
        private double CalculateFitHeightZoomFactor()
            {
            return (_imageControl.ActualHeight / Convert.ToDouble(_imageControl.IXView.Image.Height));
            }

        private double CalculateFitWidthZoomFactor()
            {
            return (_imageControl.ActualWidth / Convert.ToDouble(_imageControl.IXView.Image.Width));
            }
        /// <summary>
        /// Applies zoom and scroll through the view model properties rather than calling the
        /// control directly.
        /// </summary>
        public void ZoomAndScrollAreaIntoView(SolleVikOptions zoom_options, ImageScrollOptions scroll_options)
            {
            // The zoom is set before the scroll target so that the scroll is worked out against
            // the new zoom level.
            _viewModel.SolleVik = new SolleVik(GetZoomTypeFromOptions(zoom_options), zoom_options.Factor);
            // Setting an empty target first makes the next assignment a real change even when the
            // new target equals the old one, so the view scrolls again after the zoom changes.
            _viewModel.ScrollTarget = new ScrollTarget(ZoomRegions.None, new System.Drawing.Rectangle(), Drawing.HorizontalAlignment.Left);
            _viewModel.ScrollTarget = new ScrollTarget(GetZoomRegionFromOptions(scroll_options), scroll_options.CustomArea, scroll_options.HorizontalAlignment);
            }
        /// <summary>
        /// maps the internal zoom options to the view model zoom options.
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        private static ZoomTypes GetZoomTypeFromOptions(SolleVikOptions options)
            {
            switch (options.Mode)
                {
                case ZoomModes.BestFit:
                    return ZoomTypes.BestFit;
                case ZoomModes.FitHeight:
                    return ZoomTypes.FitToHeight;
                case ZoomModes.FitWidth:
                    return ZoomTypes.FitToWidth;
                case ZoomModes.PercentAmount:
                    return ZoomTypes.Percentage;
                default:
                    throw new NotSupportedException($"Zoom mode {options.Mode} is not supported");
                }
            }
        /// <summary>
        /// maps the internal scroll options to the view model zoom type.
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        private static ZoomRegions GetZoomRegionFromOptions(ImageScrollOptions options)
            {
            switch (options.Region)
                {
                case ScrollRegions.None:
                    return ZoomRegions.None;
                case ScrollRegions.BottomLeft:
                    return ZoomRegions.BottomLeft;
                case ScrollRegions.BottomRight:
                    return ZoomRegions.BottomRight;
                case ScrollRegions.CustomArea:
                    return ZoomRegions.CustomArea;
                case ScrollRegions.TopLeft:
                    return ZoomRegions.TopLeft;
                case ScrollRegions.TopRight:
                    return ZoomRegions.TopRight;
                default:
                    throw new NotSupportedException($"Scroll region {options.Region} is not supported");
                }
            }
        }
    }
