/*
 * Measures one page's white and black pixel density for the document properties and never lets a
 * failure escape. CalculateForPageOrDefault wraps CalculateForPage, which loads the page and
 * builds tester options for each test that is switched on. Those tests are the blank page test
 * from the enhancement profile, the separator test from the job, and a full page test that always
 * runs. A single BitonalThresholdAnalyser pass then measures all of them, and each result is
 * converted through DocumentImportManager.CreateImageDensityResult.
 */
using System.Drawing;
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Documents.Imaging;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Imaging;
using PriraTor.Core.Recognition;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements.Drarivan;

namespace PriraTor.Desktop.Imaging.DocumentPropertyProviders
{
    /// <summary>
    /// Measures a page's white and black pixels for the document properties: the blank page test of the enhancement
    /// profile, the separator page test of the job and the full page, as the viewer measures pages when they are
    /// acquired (MainPresenter.ProcessPageForDensity).
    /// </summary>
    internal static class ImageDensityDetailsQuery
    {
        /// <summary>The page's density details; empty details when the page cannot be read or measured.</summary>
        public static ImageDensityDetails CalculateForPageOrDefault(IFilePageReference page_reference, JobConfiguration? job,
            EnhanceProfileConfiguration enhancement_profile, ILogger logger)
        {
            // Any exception from loading or analysing is logged with its message only, and empty
            // details are returned, so the properties view still shows the page.
            try
            {
                return CalculateForPage(page_reference, job, enhancement_profile, logger);
            }
            catch (Exception ex)
            {
                logger.LogWarning("Unable to measure the density of page {page} of '{path}': {error}", page_reference.PageNumber, page_reference.Path, ex.Message);
                return new ImageDensityDetails();
            }
        }

        private static ImageDensityDetails CalculateForPage(IFilePageReference page_reference, JobConfiguration? job,
            EnhanceProfileConfiguration enhancement_profile, ILogger logger)
        {
            var page_density_details = new ImageDensityDetails();

            // The acquirer owns the loaded image and its ImagXpress instance. The processor is
            // declared after it, so the processor is disposed first.
            using var page_image_instance = new FileImageAcquirer(page_reference, logger);
            using var image_xpress_processor = new Processor(page_image_instance.ImagXpress);
            image_xpress_processor.Image = page_image_instance.Image;
            var page_bounds = new Rectangle(0, 0, image_xpress_processor.Image.Width, image_xpress_processor.Image.Height);

            var blank_test = enhancement_profile.DeleteBlankPages;
            // The fine despeckle step is added only when all three hold: blank pages are deleted,
            // the improved coloured-page option is on, and the image is not 1 bit per pixel. In
            // every other case the analyser gets null enhancements.
            IProcessorEnhancement[]? processor_enhancements =
                blank_test && enhancement_profile.ImproveBlankColouredPageDeletion && image_xpress_processor.Image.BitsPerPixel > 1
                    ? [new DespeckleFineEnhancement()]
                    : null;

            // With no job, the detection methods fall back to Recognise. The separator test then
            // runs only if that value carries the Separator flag.
            var separator_test = (job?.DocumentDetectionMethods ?? DocumentDetectionMethods.Recognise).HasFlag(DocumentDetectionMethods.Separator);
            // SeparatorPageWhitePercent is stored scaled by 100 (6000 is 60%), as DocumentImportManager's limit.
            var separator_white_percent = (job?.SeparatorPageWhitePercent ?? 1000) / 100.0;
            // The threshold decides which separator tester is built. A stored 6000 gives 60, which
            // is at most 65, so a black page tester is built with 60. A stored 8000 gives 80, so a
            // white page tester is built with 100 − 80 = 20.
            var separator_found_black = separator_white_percent <= 65;
            var blank_page_white_percent = Convert.ToDouble(enhancement_profile.BlankPageWhitePercent);
            var analyser_options = new ThresholdAnalyserOptions { AnalyseEntireArea = true };

            if (blank_test)
            {
                var blank_search_rectangle = new SearchAreaPercent(page_bounds.Size,
                        new SizeD(enhancement_profile.BlankPageHorizontalAreaPercent, enhancement_profile.BlankPageVerticalAreaPercent))
                    .CalculateRectangle();
                // The blank test is a white page tester over the profile's search area. Its limit
                // is the complement of the white percent, so a BlankPageWhitePercent of 95 gives
                // 5.
                analyser_options.BlankPageOptions = ThresholdTesterOptions.CreateWhitePageTester(blank_search_rectangle, 100.0 - blank_page_white_percent);
            }

            if (separator_test)
            {
                var search_rectangle = new SearchAreaPercent(page_bounds.Size, new SizeD(job!.SeparatorPageSearchArea, job.SeparatorPageSearchArea))
                    .CalculateRectangle();
                analyser_options.SeparatorPageOptions = separator_found_black
                    ? ThresholdTesterOptions.CreateBlackPageTester(search_rectangle, separator_white_percent)
                    : ThresholdTesterOptions.CreateWhitePageTester(search_rectangle, 100.0 - separator_white_percent);
            }

            // The full page tester covers the whole image bounds with a limit of 100, and it is
            // set whatever the other tests are.
            analyser_options.FullPageOptions = ThresholdTesterOptions.CreateWhitePageTester(page_bounds, 100.0);

            // One analysis pass fills the blank, separator and full page results together from the
            // options set above.
            var analyser = new BitonalThresholdAnalyser(page_image_instance.ImagXpress, image_xpress_processor, processor_enhancements, analyser_options);
            var page_results = analyser.AnalyseImage();

            if (blank_test)
            {
                // The last argument is true unless the tester reports that its threshold could not
                // be reached.
                page_density_details.BlankPageTestResult = DocumentImportManager.CreateImageDensityResult(page_results.BlankPageResult,
                    enhancement_profile.BlankPageHorizontalAreaPercent, enhancement_profile.BlankPageVerticalAreaPercent, blank_page_white_percent,
                    !ThresholdTesterResult.ThresholdUnreachable(page_results.BlankPageResult));
            }
            if (separator_test)
            {
                // The separator search area is square, so SeparatorPageSearchArea is passed as
                // both the horizontal and the vertical percent.
                page_density_details.SeparatorPageTestResult = DocumentImportManager.CreateImageDensityResult(page_results.SeparatorPageResult,
                    job!.SeparatorPageSearchArea, job.SeparatorPageSearchArea, separator_white_percent,
                    !ThresholdTesterResult.ThresholdUnreachable(page_results.SeparatorPageResult));
            }
            // The full page result always uses the whole area (100 by 100) and is always marked
            // reachable.
            page_density_details.FullPageTestResult = DocumentImportManager.CreateImageDensityResult(page_results.FullPageResult, 100.0M, 100.0M, 1000, true);

            return page_density_details;
        }
    }
}
