using PriraTor.Collections;
using PriraTor.Drawing;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Document enhancement batch preparation configuration settings, including blank page deletion,
    /// despeckling, resizing, splitting, mirroring, splitting and other image transformation methods.
    /// </summary>
    public class EnhanceProfileConfiguration
    {
        public EnhanceProfileConfiguration()
        {
        }

        /// <summary>
        /// A profile with default settings named by one character (the desktop viewer's stand-in profile, '-', when no
        /// job is loaded).
        /// </summary>
        public EnhanceProfileConfiguration(char name) : this()
        {
            Name = name.ToString();
        }

        /// <summary>
        /// Provide a simple default list to new workflows
        /// </summary>
        /// <returns></returns>
        public static List<EnhanceProfileConfiguration> DefaultList()
        {
            // The single entry is named "Default"; all other settings keep their property
            // defaults.
            var default_enhance_config = new EnhanceProfileConfiguration() { Name = "Default" };
            return new List<EnhanceProfileConfiguration>() { default_enhance_config };
        }

        /// <summary>
        /// Method performs a full deep clone and returns a new instance of itself
        /// </summary>
        /// <returns></returns>
        public EnhanceProfileConfiguration DeepClone()
        {
            // Only the two split lists are reference types that need copying; every other member
            // is a value, enum or immutable string and can be shared.
            var clone = (EnhanceProfileConfiguration)this.MemberwiseClone();
            clone.ColumnSplits = ColumnSplits.ToList();
            clone.RowSplits = RowSplits.ToList();

            return clone;
        }

        public int AdjustBrightness { get; set; }

        /// <summary>
        /// The default threshold is 33000.
        /// </summary>
        public int AutoBinariseThreshold { get; set; } = 33000;

        public decimal AutoCropBorderMinimumFillPercent { get; set; } = 70;

        public decimal BlankPageHorizontalAreaPercent { get; set; } = 97;

        public decimal BlankPageVerticalAreaPercent { get; set; } = 97;

        /// <summary>
        /// The default is 99.9 percent white, so a page counts as blank only when it is almost
        /// fully white.
        /// </summary>
        public decimal BlankPageWhitePercent { get; set; } = 99.9m;

        public BinariseOption BinariseImage { get; set; }

        public List<decimal> ColumnSplits { get; set; } = new List<decimal>();

        public bool CropBorder { get; set; }

        public int CropBorderPixels { get; set; }

        public DeskewTypes DeskewType { get; set; } = DeskewTypes.NormalDeskew;

        public bool Despeckle1 { get; set; } = true;

        public bool Despeckle3 { get; set; }

        public bool DespeckleBitonalImagesOnly { get; set; } = true;

        public bool DeleteBlankPages { get; set; }

        public bool EraseBorder { get; set; }

        public int EraseBorderPixels { get; set; }

        public bool ImproveBlankColouredPageDeletion { get; set; }

        public bool Mirror { get; set; }

        public string Name { get; set; } = string.Empty;

        public bool Negate { get; set; }

        public PageOrderTypes PageOrder { get; set; }

        public bool RemoveExtraSeparators { get; set; }

        public bool RescaleDPI { get; set; }

        public int RescaleDPIHorizontal { get; set; }

        public int RescaleDPIVertical { get; set; }

        public bool Resize { get; set; }

        public decimal ResizeImageHeight { get; set; }

        public ResizeUnits ResizeImageMode { get; set; }

        public PaperSizes ResizeImagePaperSize { get; set; }

        public bool ResizeImageLockRatio { get; set; } = true;

        public decimal ResizeImageWidth { get; set; }

        /// <summary>
        ///["all", "first", "last", "odd", "even", "subrange"]
        /// </summary>
        public EnhancePagesRanges RotatePagesRange { get; set; }

        /// <summary>
        /// The default is 1 page.
        /// </summary>
        public int RotateFirstPageCount { get; set; } = 1;

        public RotationMethods RotationMethod { get; set; }

        public List<decimal> RowSplits { get; set; } = new List<decimal>();

        public bool SplitImage { get; set; }

        public bool UseAutoRotateEnhanced { get; set; }
    }
}
