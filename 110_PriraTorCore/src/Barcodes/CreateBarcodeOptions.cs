/*
 * Carries the settings for rendering one barcode and converts pixel measurements from the 200 DPI
 * baseline to TargetResolution.
 */
using System;
using System.Drawing;

namespace PriraTor.Core.Barcodes
{
    public class CreateBarcodeOptions
    {
        public string Value { get; set; }
        public int FontSize { get; set; }
        public Drarivan.BarcodeXpressSdk.BarcodeType Type { get; set; }
        public int ValueGap { get; set; }
        public int Height { get; set; }
        public int BarSize { get; set; }
        public string Header { get; set; }
        public int Width2D { get; set; }
        public int Columns2D { get; set; }
        public int Rows2D { get; set; }
        public int ErrorCorrection2D { get; set; }
        public bool IncludeText2D { get; set; }
        public Size TargetResolution { get; set; } = new Size(200, 200);

        // pixels wide and high that we generate the barcodes at. Desktop defaults to 200DPI
        public int ScaleHorizontal(int value)
        {
            // A width of 0 or 200 leaves values unchanged; otherwise the value is multiplied by
            // Width/200 and rounded. For example, width 300 and value 10 gives 15, while width 250
            // and value 10 gives 12.5, which Math.Round takes to the even number 12.
            if (TargetResolution.Width == 0 || TargetResolution.Width == 200)
                return value;

            return Convert.ToInt32(Math.Round((double) TargetResolution.Width / 200 * value));
        }

        public int ScaleVertical(int value)
        {
            if (TargetResolution.Height == 0 || TargetResolution.Height == 200)
                return value;

            return Convert.ToInt32(Math.Round((double) TargetResolution.Height / 200 * value));
        }

        /// <summary>
        /// The same ratios as factors: 400 by 200 yields 2.0 by 1.0, and a zero side yields 1.
        /// </summary>
        public SizeF Scale =>
            new SizeF(TargetResolution.Width == 0 ? 1 : TargetResolution.Width / 200f,
                TargetResolution.Height == 0 ? 1 : TargetResolution.Height / 200f);
    }
}
