/*
 * Applies an ordered list of image enhancements to one acquired image, sending each to either an
 * image processor or a ScanFix engine depending on its runtime type, and collects one result per
 * enhancement in input order. A single Processor and a lazily created ScanFix instance are shared
 * across the loop, so each enhancement works on the output of the previous one. Enhancements that
 * need undo get a copy of the working image first, and that copy replaces the working image when
 * the outcome is Error. At the end the working image is handed back to the acquirer only if it is
 * a different object, and ScanFix is disposed in the finally block whether or not an exception
 * occurs.
 */
using Drarivan.ImagXpressSdk;
using Drarivan.ScanFixXpressSdk;
using PriraTor.Core.Common;
using PriraTor.Core.Images;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Annotations.Drarivan;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Imaging;

public static class EnhancementToolkitBroker
{
    /// <summary>
    /// Results come back in the same order as enhancements; with an empty array the loop does
    /// nothing, an empty list is returned and the acquirer's image is left untouched.
    /// </summary>
    public static List<IEnhancementResult> EnhanceImage(IImageAcquirer image_acquirer, ILogger logger, params ImageEnhancement[] enhancements)
    {
        var results = new List<IEnhancementResult>();

        // Created only when the first ScanFix enhancement on a large enough image runs, then
        // reused by later ones.
        ScanFix? scanFix = null;

        try
        {
            // The processor's Image stays null until an enhancement needs it, so a run where every
            // enhancement is skipped never binds an image and never replaces the acquirer's image.
            using var img_processor = new Processor(image_acquirer.ImagXpress);

            foreach (var enhancement in enhancements)
            {
                IEnhancementResult? enhancement_result = null;

                // The condition is checked against the acquirer's original ImageInfo, not the
                // working image, so earlier enhancements that change size or depth do not change
                // this decision.
                if (!enhancement.Condition.EnhancementRequired(image_acquirer.ImageInfo))
                {
                    enhancement_result = new EnhancementResult(EnhancementOutcome.Skipped, enhancement.Enhancement.Name);
                }
                else 
                { 
                    ImageX? undo_image = null;

                    switch (enhancement.Enhancement)
                    {
                        case IProcessorEnhancement processor_enhancement:
                            {
                                // Binds the acquirer's image on first use; later enhancements keep
                                // working on whatever the processor already holds.
                                if (img_processor.Image == null)
                                {
                                    img_processor.Image = image_acquirer.Image;
                                }

                                if (processor_enhancement.RequiresUndo)
                                {
                                    // Snapshot taken before Enhance so an Error outcome can roll
                                    // back; on any other outcome it is disposed after the switch.
                                    undo_image = img_processor.Image.Copy();
                                }

                                enhancement_result = processor_enhancement.Enhance(image_acquirer.ImagXpress, img_processor);

                                break;
                            }

                        case IScanfixEnhancement scanfix_enhancement:
                            {
                                // Once the processor holds an image its dimensions are re-read,
                                // since earlier enhancements may have resized it; otherwise the
                                // acquirer's cached info is used.
                                var imageInfo = img_processor.Image != null
                                    ? Images.ImageInfoQuery.GetImageInfo(img_processor.Image, logger)
                                    : image_acquirer.ImageInfo;

                                // A side of 9 pixels or fewer causes a skip: a 9 x 500 image is
                                // skipped, while 10 x 10 passes.
                                if (imageInfo.ImageHeight <= 9 || imageInfo.ImageWidth <= 9)
                                {
                                    logger.LogInformation(
                                        "Skipping {enhancementName} on undersized image with dimensions {imageHeight} H x {imageWidth} W (must be at least 10 H x 10 W)", 
                                        scanfix_enhancement.Name,
                                        imageInfo.ImageHeight,
                                        imageInfo.ImageWidth);

                                    // This Skipped result still reaches the undo check below, but
                                    // undo_image is null on this branch, so no rollback happens.
                                    enhancement_result = new EnhancementResult(EnhancementOutcome.Skipped, scanfix_enhancement.Name);
                                }
                                else
                                {
                                    if (scanFix is null)
                                    {
                                        scanFix = ScanFixFactory.Create();
                                    }

                                    if (img_processor.Image == null)
                                    {
                                        img_processor.Image = image_acquirer.Image;
                                    }

                                    if (scanfix_enhancement.RequiresUndo)
                                    {
                                        undo_image = img_processor.Image.Copy();
                                    }

                                    // Convert 1-bit images to greyscale as Scanfix doesn't seem to process properly
                                    var colourDepthValidator = new ScanFixColourDepthValidator(img_processor, logger);
                                    colourDepthValidator.MakeValid();

                                    var isEzAnnotated = false;
                                    byte[]? annotationsPayload = null;

                                    // Annotation tags are read only for TIFF data; other formats
                                    // go to ScanFix without any preservation.
                                    if (img_processor.Image.ImageXData.Format == ImageXFormat.Tiff)
                                    {
                                        // Preserve x-annotations, ScanFix destroys these.
                                        var annotationReaderWriter = new ImageXAnnotationTagReaderWriter(img_processor.Image);

                                        annotationsPayload = annotationReaderWriter.Read();
                                        isEzAnnotated = annotationsPayload != null;
                                    }

                                    // The working image is transferred into ScanFix before Enhance
                                    // and back into the same ImageX afterwards; the enhancement
                                    // itself only sees the ScanFix instance.
                                    img_processor.Image.TransferTo(scanFix);
                                    enhancement_result = scanfix_enhancement.Enhance(image_acquirer.ImagXpress, scanFix);
                                    scanFix.TransferTo(img_processor.Image);

                                    // Restoring happens only after the transfer back, so the tags
                                    // are written onto the image ScanFix returned.
                                    if (isEzAnnotated && annotationsPayload != null)
                                    {
                                        // Restore xAnnotations using .NET Library
                                        var annotationReaderWriter = new ImageXAnnotationTagReaderWriter(img_processor.Image);

                                        annotationReaderWriter.Write(annotationsPayload);
                                    }
                                }
                                
                                break;
                            }

                        default:
                            // An enhancement of neither kind aborts the whole run; the catch
                            // reports and rethrows it, and the finally still disposes ScanFix.
                            throw new NotImplementedException($"No handling has been implemented for type '{enhancement.Enhancement.GetType().FullName}'");
                    }

                    if (enhancement.Enhancement.RequiresUndo && undo_image != null)
                    {
                        // enhancement_result is always set here, since every case either assigns
                        // it or throws.
                        if (enhancement_result!.Outcome == EnhancementOutcome.Error)
                        {
                            // The working image is disposed only if it is not the acquirer's own
                            // image, which the acquirer still owns.
                            if (img_processor.Image != image_acquirer.Image)
                            {
                                img_processor.Image?.Dispose();
                            }

                            img_processor.Image = undo_image;
                        }
                        else
                        {
                            undo_image.Dispose();
                        }
                        undo_image = null;
                    }
                }

                results.Add(enhancement_result!);
            }

            // After a rollback the processor holds the undo copy, so the references differ and the
            // acquirer's original is disposed and replaced by that copy; if enhancements only
            // changed the acquirer's image in place, the references match and nothing is swapped.
            if (img_processor.Image != null && image_acquirer.Image != img_processor.Image)
            {
                image_acquirer.Image?.Dispose();
                image_acquirer.Image = img_processor.Image;
            }
        }
        catch (Exception ex)
        {
            // Reports the exception to the application's error handler, then rethrows so callers
            // still see the failure.
            ApplicationInstance.Errors.ProcessException(ex);

            throw;
        }
        finally
        {
            scanFix?.Dispose();
        }

        return results;
    }
}
