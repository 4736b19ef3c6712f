using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Images.Enhancements;
using AppContext = PriraTor.Core.Common.AppContext;




namespace PriraTor.Core.Settings.Models.Extensions
{
    public static class EnhanceProfileExtensions
    {
        /// <summary>
        /// Copies the profile's resize and rescale fields into a ResizeSettings for the
        /// short-string formatter.
        /// </summary>
        public static ResizeSettings CurrentResizeSettings(this EnhanceProfileConfiguration enhance_profile)
        {
            var current_resize_settings = new ResizeSettings()
            {
                ResizeMode = enhance_profile.ResizeImageMode,
                ResizeLockRatio = enhance_profile.ResizeImageLockRatio,
                PaperSize = enhance_profile.ResizeImagePaperSize,
                ResizeHeight = enhance_profile.ResizeImageHeight,
                ResizeWidth = enhance_profile.ResizeImageWidth,
                RescaleDpi = enhance_profile.RescaleDPI,
                RescaleDpiHorizontal = enhance_profile.RescaleDPIHorizontal,
                RescaleDpiVertical = enhance_profile.RescaleDPIVertical
            };
            return current_resize_settings;
        }

        /// <summary>
        /// Builds a short summary of the enabled clean-up steps joined by "; ", for example "CB 10;
        /// Dskw Normal; R 90; Neg". Returns an empty string when nothing is enabled.
        /// </summary>
        public static string ToString(this EnhanceProfileConfiguration enhancement_profile, AppContext app_context, bool use_lossless_compression)
        {
            var lengths = new List<string>();



            if (enhancement_profile.CropBorder)
            {
                lengths.Add("CB " + enhancement_profile.CropBorderPixels);
            }

            if (enhancement_profile.EraseBorder)
            {
                lengths.Add("EB " + enhancement_profile.EraseBorderPixels);
            }

            // Any other deskew type adds nothing.
            if (enhancement_profile.DeskewType == DeskewTypes.Normal)
            {
                lengths.Add("Dskw Normal");
            }
            else if (enhancement_profile.DeskewType == DeskewTypes.FAX)
            {
                lengths.Add("Dskw Fax");
            }

            // Only the listed rotation methods appear; any other value adds nothing.
            if (enhancement_profile.RotationMethod == RotationMethods.RotateLeft)
            {
                lengths.Add("R -90");
            }
            else if (enhancement_profile.RotationMethod == RotationMethods.RotateRight)
            {
                lengths.Add("R 90");
            }
            else if (enhancement_profile.RotationMethod == RotationMethods.Rotate180)
            {
                lengths.Add("R 180");
            }
            else if (enhancement_profile.RotationMethod == RotationMethods.RotatePortraitTopLeft)
            {
                lengths.Add("R Port L");
            }
            else if (enhancement_profile.RotationMethod == RotationMethods.RotatePortraitTopRight)
            {
                lengths.Add("R Port R");
            }
            else if (enhancement_profile.RotationMethod == RotationMethods.RotateLandscapeTopLeft)
            {
                lengths.Add("R Land L");
            }
            else if (enhancement_profile.RotationMethod == RotationMethods.RotateLandscapeTopRight)
            {
                lengths.Add("R Land R");
            }
            else if (enhancement_profile.RotationMethod == RotationMethods.RotateOcr)
            {
                lengths.Add("R OCR");
            }
            else if (enhancement_profile.RotationMethod == RotationMethods.RotateBcr)
            {
                lengths.Add("R BCR");
            }




            // Despeckle1 takes precedence, so 3x3 is shown only when 1x1 is off.
            if (enhancement_profile.Despeckle1)
            {
                lengths.Add("Dspk 1x1");
            }
            else if (enhancement_profile.Despeckle3)
            {
                lengths.Add("Dspk 3x3");
            }

            if (enhancement_profile.RemoveExtraSeparators)
            {
                lengths.Add("RES");
            }

            if (enhancement_profile.Negate)
            {
                lengths.Add("Neg");
            }

            if (enhancement_profile.Mirror)
            {
                lengths.Add("Mir");
            }

            if (enhancement_profile.Resize)
            {
                lengths.Add(new ResizeSettingsShortStringFormatter(enhancement_profile.CurrentResizeSettings()).Format());
            }

            if (enhancement_profile.DeleteBlankPages)
            {
                // For example white 99, horizontal 90 and vertical 80 give "DBP 99% H90% V80%".
                lengths.Add("DBP " + enhancement_profile.BlankPageWhitePercent + "% H" + enhancement_profile.BlankPageHorizontalAreaPercent + "% V" + enhancement_profile.BlankPageVerticalAreaPercent + "%");
            }

            if (use_lossless_compression)
            {
                lengths.Add("LossLess");
            }

            if (enhancement_profile.ImageSplittingEnabled(app_context))
            {
                // Splits are shown as pieces, not cut lines: 2 row splits and 1 column split give
                // "Sp R 3, C2".
                lengths.Add($"Sp R {(enhancement_profile.RowSplits?.Count ?? 0) + 1}, C{(enhancement_profile.ColumnSplits?.Count ?? 0) + 1}");
            }



            return String.Join("; ", lengths);
        }

        /// <summary>
        /// True only when splitting is on, the licence is not Lite, and at least one row or column
        /// split exists; null split lists count as empty.
        /// </summary>
        public static bool ImageSplittingEnabled(this EnhanceProfileConfiguration enhancement_profile, AppContext app_context)
        {
            if (enhancement_profile.SplitImage && !app_context.License.IsLite && (enhancement_profile.RowSplits?.Any() == true || enhancement_profile.ColumnSplits?.Any() == true))
            {
                return true;
            }
            return false;
        }

    }
}
