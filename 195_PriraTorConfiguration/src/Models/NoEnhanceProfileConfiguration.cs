using System.Collections.Generic;

namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Represents an "empty" profile to be loaded by default.
    /// This profile name can never be edited or saved to a settings file.
    /// </summary>
    public sealed class NoEnhanceProfileConfiguration : EnhanceProfileConfiguration
    {
        /// <summary>
        /// Returned as the base type so callers must use IsInstanceOf, not the name, to recognise
        /// this profile.
        /// </summary>
        public static EnhanceProfileConfiguration Create()
        {
            return new NoEnhanceProfileConfiguration
            {
                Name = "(none)",
                AutoBinariseThreshold = 33000,
                AutoCropBorderMinimumFillPercent = 70,               
                BlankPageHorizontalAreaPercent = 97,
                BlankPageVerticalAreaPercent = 97,
                BlankPageWhitePercent = 99.9m,
                ColumnSplits = new List<decimal>(),
                DeskewType = DeskewTypes.None,
                Despeckle1 = false,
                DespeckleBitonalImagesOnly = true,
                ResizeImageLockRatio = true,
                RotateFirstPageCount = 0,
                RowSplits = new List<decimal>()
            };
        }

        public static bool IsInstanceOf(EnhanceProfileConfiguration profile)
        {
            return profile is NoEnhanceProfileConfiguration;
        }
    }

}
