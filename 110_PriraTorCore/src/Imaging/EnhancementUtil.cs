/*
 * Runs a set of enhancements on a page image through EnhancementToolkitBroker and writes the image
 * to disk only when at least one enhancement reports Succeeded. The caller can pass either a page
 * reference, which is wrapped in a FileImageAcquirer for the length of the call, or an existing
 * acquirer.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Annotations.Drarivan;
using PriraTor.Images.Enhancements;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Imaging;

public static class EnhancementUtil
{
    public static List<IEnhancementResult> EnhanceAndSavePage(IFilePageReference page_reference, string save_path, Func<ImageX, SaveOptions?> save_options_factory, ILogger logger, params ImageEnhancement[] enhancements)
    {
        // The acquirer is disposed when this overload returns, which is after the save.
        using var image_acquirer = new FileImageAcquirer(page_reference, logger);

        return EnhanceAndSavePage(image_acquirer, save_path, save_options_factory, logger, enhancements);
    }

    public static List<IEnhancementResult> EnhanceAndSavePage(IImageAcquirer image_acquirer, string save_path, Func<ImageX, SaveOptions?> save_options_factory, ILogger logger, params ImageEnhancement[] enhancements)
    {
        var results = EnhancementToolkitBroker.EnhanceImage(image_acquirer, logger, enhancements);

        // If every result is Skipped or Error, no file is written to save_path.
        if (results.Any(result => result.Outcome == EnhancementOutcome.Succeeded))
        {
            // The factory sees the final enhanced image and can return null to save with default
            // options.
            var save_options = save_options_factory(image_acquirer.Image);

            if (save_options is null)
            {
                image_acquirer.Image.Save(save_path);
            }
            else
            {
                image_acquirer.Image.Save(save_path, save_options);
            }
        }

        return results;
    }
}
