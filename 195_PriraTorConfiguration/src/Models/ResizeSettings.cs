/*
 * Holds the target size and unit mode, the aspect-ratio lock and optional DPI rescaling for a
 * resize. DeepClone returns a memberwise copy and reclones nothing nested.
 */
using PriraTor.Drawing;
namespace PriraTor.Configuration.Models
{
    public class ResizeSettings
    {
        public ResizeUnits ResizeMode { get; set; }
        public PaperSizes PaperSize { get; set; }
        public decimal ResizeHeight { get; set; }
        public decimal ResizeWidth { get; set; }
        public bool ResizeLockRatio { get; set; } = true;
        public bool RescaleDpi { get; set; }
        public int RescaleDpiHorizontal { get; set; }
        public int RescaleDpiVertical { get; set; }

        public ResizeSettings DeepClone()
        {
            return (ResizeSettings)MemberwiseClone();
        }
    }
}
