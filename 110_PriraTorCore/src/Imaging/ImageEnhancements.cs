/*
 * Builds the ordered enhancement steps for an image, each pairing an enhancement with a condition
 * that decides per image whether it runs. CommonEnhancements yields one fixed colour-depth step
 * for every profile. EnhancementsForProfile walks a profile configuration and yields steps in a
 * fixed order: brightness, binarise, negate, mirror, resize, rotate, crop border, erase border,
 * deskew, then fine and rough despeckle. It hands deskew and rotation choices to the two helper
 * methods at the end. Because both sequence methods are iterators, nothing is built until
 * enumeration, and each enumeration creates fresh enhancement objects.
 */
using System;
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.Core.Images.Enhancements;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Drawing;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Imaging
{
    public static class ImageEnhancements
    {
        /// <summary>
        /// Default enhancements applied regardless of profile options
        /// </summary>
        public static IEnumerable<ImageEnhancement> CommonEnhancements(ILogger logger)
        {
            //load 24bit as 24 bit - ImagXpress treats 24+bit as 32bit
            yield return new ImageEnhancement
            {
                Enhancement = new ClampColourDepth24Enhancement(logger),
                Condition = new Beyond24bitColourCondition()
            };
        }

        /// <summary>
        /// Callers get steps in yield order, so the position of each block below sets when it runs
        /// relative to the others; moving a block changes the processing order.
        /// </summary>
        public static IEnumerable<ImageEnhancement> EnhancementsForProfile(EnhanceProfileConfiguration enhancement_profile, OcrRotateEnhancementFactory ocr_rotate_enhancement_factory, ILogger logger)
        {
            // In an iterator this check runs on the first MoveNext, not when the method is called,
            // so a null profile only throws once enumeration begins.
            ArgumentNullException.ThrowIfNull(enhancement_profile, nameof(enhancement_profile));

            // ensure brightness and contrast adjust happen before everything else (we can't be sure of the order otherwise)
            if (enhancement_profile.AdjustBrightness != 0)
            {
                // Convert.ToInt16 throws OverflowException during enumeration if the configured
                // brightness lies outside the short range.
                yield return new ImageEnhancement
                {
                    Enhancement = new AdjustBrightnessEnhancement(Convert.ToInt16(enhancement_profile.AdjustBrightness)),
                    Condition = AlwaysEnhanceCondition.Instance,
                };
            }

            if (enhancement_profile.BinariseImage != BinariseOption.BinariseNoChange)
            {
                // Unlike negate and mirror, this step is gated by a colour-or-grayscale condition
                // rather than running on every image.
                yield return new ImageEnhancement
                {
                    Enhancement = new BinariseEnhancement(enhancement_profile.BinariseImage, enhancement_profile.AutoBinariseThreshold, logger),
                    Condition = new ColourOrGrayscaleCondition()
                };
            }

            if (enhancement_profile.Negate)
            {
                yield return new ImageEnhancement
                {
                    Enhancement = new NegateEnhancement(),
                    Condition = AlwaysEnhanceCondition.Instance,
                };
            }

            if (enhancement_profile.Mirror)
            {
                yield return new ImageEnhancement
                {
                    Enhancement = new MirrorEnhancement(),
                    Condition = AlwaysEnhanceCondition.Instance,
                };
            }

            if (enhancement_profile.Resize)
            {
                // Resize settings are read only when the resize flag is on; a step is yielded only
                // if those settings are also enabled.
                var resize_settings = enhancement_profile.CurrentResizeSettings();

                if (ResizeEnhancement.ResizeEnabled(resize_settings))
                {
                    // The condition re-checks each image, so an enabled resize can still be
                    // skipped for images that don't need it.
                    yield return new ImageEnhancement
                    {
                        Enhancement = new ResizeEnhancement(resize_settings, logger),
                        Condition = new ResizeEnhancement.ResizeRequiredCondition(resize_settings, logger),
                    };
                }
            }

            // Rotation is added only when the rotate range is all pages; any other range yields no
            // rotation step from this method.
            if (enhancement_profile.RotatePagesRange == EnhancePagesRanges.AllPages)
            {
                // The helper returns null for None, Partial and unlisted methods, which the null
                // check below drops.
                var rotate = RotationEnhancementOrDefaultFromMethod(enhancement_profile.RotationMethod, ocr_rotate_enhancement_factory);

                if (rotate != null)
                {
                    yield return rotate;
                }
            }

            if (enhancement_profile.CropBorder)
            {
                yield return new ImageEnhancement
                {
                    Enhancement = new CropBorderEnhancement(enhancement_profile.CropBorderPixels, enhancement_profile.AutoCropBorderMinimumFillPercent, logger),
                    Condition = AlwaysEnhanceCondition.Instance,
                };
            }

            // An enabled erase with zero or negative pixels yields no step.
            if (enhancement_profile.EraseBorder && enhancement_profile.EraseBorderPixels > 0)
            {
                yield return new ImageEnhancement
                {
                    Enhancement = new EraseBorderEnhancement(enhancement_profile.EraseBorderPixels),
                    Condition = AlwaysEnhanceCondition.Instance,
                };
            }

            // None is filtered here, so the helper's None branch is only reached by other callers.
            if (enhancement_profile.DeskewType != DeskewTypes.None)
            {
                yield return DeskewEnhancementFromType(enhancement_profile.DeskewType, logger);
            }

            if (enhancement_profile.Despeckle1)
            {
                // Both despeckle steps share the bitonal-only flag; with both options set, fine
                // despeckle runs before rough.
                yield return new ImageEnhancement
                {
                    Enhancement = new DespeckleFineEnhancement(),
                    Condition = enhancement_profile.DespeckleBitonalImagesOnly ? new BitonalCondition() : AlwaysEnhanceCondition.Instance,
                };
            }

            if (enhancement_profile.Despeckle3)
            {
                yield return new ImageEnhancement
                {
                    Enhancement = new DespeckleRoughEnhancement(),
                    Condition = enhancement_profile.DespeckleBitonalImagesOnly ? new BitonalCondition() : AlwaysEnhanceCondition.Instance,
                };
            }
        }

        /// <summary>
        /// Builds one deskew step with shared default options tuned below; the type only chooses
        /// between the general and fax deskew enhancements.
        /// </summary>
        public static ImageEnhancement DeskewEnhancementFromType(DeskewTypes deskew_type, ILogger logger)
        {
            // create options for all types, even if they aren't being used
            var deskew_options = ImageDeskewOptions.CreateDefault();

            // ensure maintain original size is false, as determined by enhancement operator spec and PRIRATOR-605
            deskew_options.MinimumCorrectableAngle = 0.1;
            // Angles smaller than the minimum set above are left uncorrected.
            deskew_options.MaintainOriginalSize = false;

            switch (deskew_type)
            {
                // None falls through to the same general deskew as Smart rather than returning
                // nothing.
                case DeskewTypes.None:
                case DeskewTypes.Smart:
                    return new ImageEnhancement
                    {
                        Enhancement = new DeskewEnhancement(deskew_options, logger),
                        Condition = AlwaysEnhanceCondition.Instance,
                    };

                case DeskewTypes.Fax:
                    return new ImageEnhancement
                    {
                        Enhancement = new FaxDeskewEnhancement(deskew_options, logger),
                        Condition = AlwaysEnhanceCondition.Instance,
                    };

                default:
                    // Any enum value not listed above, including undefined casts, ends here with
                    // an ArgumentException.
                    throw new ArgumentException($"Deskew type '{deskew_type}' is not supported");
            }
        }

        // OCR is now considered within the factory, so partial and none are removed here.
        public static ImageEnhancement? RotationEnhancementOrDefaultFromMethod(RotationMethods rotation_method, OcrRotateEnhancementFactory ocr_rotate_enhancement_factory)
        {
            // Maps a rotation method to a step, or null when no rotation applies.
            switch (rotation_method)
            {
                case RotationMethods.Rotate180:
                    return new ImageEnhancement { Enhancement = new RotateEnhancement(180), Condition = AlwaysEnhanceCondition.Instance };

                case RotationMethods.Rotate90:
                    return new ImageEnhancement { Enhancement = new RotateEnhancement(90), Condition = AlwaysEnhanceCondition.Instance };

                case RotationMethods.Rotate270:
                    // Rotate270 is expressed as -90, which is the same turn as 270 modulo 360.
                    return new ImageEnhancement { Enhancement = new RotateEnhancement(-90), Condition = AlwaysEnhanceCondition.Instance };

                case RotationMethods.Autorotate:
                    // The factory is called on each use, so every Autorotate step gets its own
                    // enhancement; a null factory throws NullReferenceException here.
                    return new ImageEnhancement { Enhancement = ocr_rotate_enhancement_factory.Create(), Condition = AlwaysEnhanceCondition.Instance };

                case RotationMethods.PortraitToLandscapeRotateLeft:
                    // The Portrait condition makes this act only on portrait pages; pages already
                    // landscape pass through unchanged. The next three cases follow the same
                    // pattern with the opposite turn or orientation.
                    return new ImageEnhancement { Enhancement = new RotateEnhancement(-90), Condition = new PaperOrientationCondition(PaperOrientation.Portrait) };

                case RotationMethods.PortraitToLandscapeRotateRight:
                    return new ImageEnhancement { Enhancement = new RotateEnhancement(90), Condition = new PaperOrientationCondition(PaperOrientation.Portrait) };

                case RotationMethods.LandscapeToPortraitRotateLeft:
                    return new ImageEnhancement { Enhancement = new RotateEnhancement(-90), Condition = new PaperOrientationCondition(PaperOrientation.Landscape) };

                case RotationMethods.LandscapeToPortraitRotateRight:
                    return new ImageEnhancement { Enhancement = new RotateEnhancement(90), Condition = new PaperOrientationCondition(PaperOrientation.Landscape) };

                // None, Partial and any unlisted value all return null, so callers must check the
                // result before yielding it.
                case RotationMethods.None:
                case RotationMethods.Partial:
                default:
                    // no enhancement required
                    return null;
            }
        }
    }
}
