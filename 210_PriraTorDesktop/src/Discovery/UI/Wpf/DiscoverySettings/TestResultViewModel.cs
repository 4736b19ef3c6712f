/*
 * Holds one test match for display: the matched profile, text and confidence, plus a zone
 * rectangle in image pixels that is rescaled to the on-screen size of the page image. The view
 * should set Area and the ImagePixel sizes first, then call UpdateHorizontalScale and
 * UpdateVerticalScale whenever the displayed image's width or height changes, and bind to the four
 * Zone properties.
 */
using System;
using System.Drawing;
using PriraTor.Documents.Abstractions;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Discovery.UI.Wpf.DiscoverySettings
{
    internal sealed class TestResultViewModel : ObservableObject
    {
        private IFilePageReference _page = null!;
        private double _zoneLeft;
        private double _zoneTop;
        private double _zoneHeight;
        private double _zoneWidth;
        private double _imageActualWidth;
        private double _imageActualHeight;

        public required IFilePageReference Page
        {
            get => _page;
            set => SetProperty(ref _page, value);
        }

        public int PageNumber { get; set; }

        public Rectangle Area { get; set; }

        public string ProfileName { get; set; } = string.Empty;

        public bool IsPrimaryMatch { get; set; }

        public string Text { get; set; } = string.Empty;

        public int Confidence { get; set; }

        public int ImagePixelWidth { get; set; }

        public int ImagePixelHeight { get; set; }

        public void UpdateHorizontalScale(double actual_width)
        {
            _imageActualWidth = actual_width;
            // This is the ratio of displayed width to source pixel width. A 2000-pixel-wide image
            // shown 500 wide gives 0.25, so an Area with Left 400 and Width 200 becomes ZoneLeft
            // 100 and ZoneWidth 50. An ImagePixelWidth of 0 makes the double division yield
            // Infinity, or NaN when the actual width is also 0.
            var scale = actual_width / Convert.ToDouble(ImagePixelWidth);
            ZoneLeft = Area.Left * scale;
            ZoneWidth = Area.Width * scale;
        }

        public void UpdateVerticalScale(double actual_height)
        {
            _imageActualHeight = actual_height;
            var scale = actual_height / Convert.ToDouble(ImagePixelHeight);
            ZoneTop = Area.Top * scale;
            ZoneHeight = Area.Height * scale;
        }

        public double ZoneLeft
        {
            get => _zoneLeft;
            set => SetValueProperty(ref _zoneLeft, value);
        }

        public double ZoneTop
        {
            get => _zoneTop;
            set => SetValueProperty(ref _zoneTop, value);
        }

        public double ZoneHeight
        {
            get => _zoneHeight;
            set => SetValueProperty(ref _zoneHeight, value);
        }

        public double ZoneWidth
        {
            get => _zoneWidth;
            set => SetValueProperty(ref _zoneWidth, value);
        }
    }
}
