/*
 * Produces ImageInfo for an image given as a loaded ImageX, a file path and page, a page
 * reference, or an IntPtr handle. Each route wraps the image in an ImageInfoFromImageX or
 * ImageInfoFromImageXData reader and runs it through ImageInfoResolutionFixerDefault before Query,
 * so every successful result has passed the resolution fixer. Path-based calls chain: page
 * reference, then path and page, then a new unlocked ImagXpress, then the overload that queries
 * the file. Failures go to the application error handler and the log, and an empty ImageXInfo is
 * returned instead of throwing.
 */
using Microsoft.Extensions.Logging;
using Drarivan.ImagXpressSdk;
using PriraTor.Core.IO;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using PriraTor.Core.Common;
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Images;

public static class ImageInfoQuery
{
    public static ImageInfo GetImageInfo(this ImageX? image, ILogger logger)
    {
        // A null image, or one without ImageXData, yields an empty ImageXInfo and never reaches
        // the resolution fixer.
        if (image?.ImageXData == null)
        {
            return new ImageXInfo();
        }

        return new ImageInfoResolutionFixerDefault(new ImageInfoFromImageX(image), logger).Query();
    }

    public static ImageInfo GetImageInfo(this ImagXpress imagxpress, IFilePageReference image_page, ILogger logger) => GetImageInfo(imagxpress, image_page.Path, image_page.PageNumber,
                                                                                                                               logger);

    public static ImageInfo GetImageInfo(this ImagXpress image_control, string image_path, int page_number, ILogger logger)
    {
        try
        {
            // The queried data lives only for this block and is disposed after Query has read it.
            using var imagxdata = ImageX.QueryFile(image_control, image_path, page_number);
            return new ImageInfoResolutionFixerDefault(new ImageInfoFromImageXData(imagxdata), logger).Query();
        }
        catch (Exception problem)
        {
            ApplicationInstance.Errors.ProcessException(problem);
            logger.LogError("{ex}", problem);
        }

        return new ImageXInfo();
    }

    public static ImageInfo GetImageInfo(this IFilePageReference page_reference, ILogger logger) => GetImageInfo(page_reference.Path, page_reference.PageNumber, logger);

    public static ImageInfo GetImageInfo(string image_path, int page_number, ILogger logger)
    {
        try
        {
            using var imagxpress = new ImagXpress();
            // The new instance is unlocked before any file is queried through it.
            ExternalLicensingProxy.Instance.Unlock(imagxpress);
            // The inner overload catches its own failures, so this catch only sees failures from
            // creating, unlocking or disposing the ImagXpress.
            return GetImageInfo(imagxpress, image_path, page_number, logger);
        }
        catch (Exception problem)
        {
            ApplicationInstance.Errors.ProcessException(problem);
            logger.LogError("{ex}", problem);
        }

        return new ImageXInfo();
    }

    public static ImageInfo GetImageInfo(IntPtr image_hdib, ILogger logger)
    {
        try
        {
            using var imagxpress = new ImagXpress();
            ExternalLicensingProxy.Instance.Unlock(imagxpress);
            using var img = ImageX.FromHdib(imagxpress, image_hdib, false);
            return new ImageInfoResolutionFixerDefault(new ImageInfoFromImageX(img), logger).Query();
        }
        catch (Exception problem)
        {
            ApplicationInstance.Errors.ProcessException(problem);
            logger.LogError("{ex}", problem);
        }

        return new ImageXInfo();
    }
}
