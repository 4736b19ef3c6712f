/*
 * Detects which configured forms start at each page of a document by checking registration points
 * on template pages. RecogniseFormsInDocument walks every page and tries each RecognitionFormType
 * in order through RecogniseForm, optionally retrying rotated 180 degrees, and records the first
 * form that matches. RecogniseForm maps the template's recognisable pages onto source pages from a
 * starting index and requires each one to meet its minimum point count. All attempts share one
 * PointRecognition from the factory, which is disposed when the scan ends. An engine exception
 * aborts the whole scan with an unsuccessful result.
 */
using Drarivan.ImagXpressSdk;

using Drawing = System.Drawing;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Images;
using PriraTor.Documents.Abstractions;

using Microsoft.Extensions.Logging;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;

using AppContext = PriraTor.Core.Common.AppContext;
using LoggerExtensions = Microsoft.Extensions.Logging.LoggerExtensions;
using PriraTor.Kfis.Models;

namespace PriraTor.Core.Recognition.FormsRecognition;

internal static class FormsRecognitionUtil
{
    /// <summary>
    /// Returns true only when every recognisable template page, mapped to source page
    /// starting_page_index plus its index, yields at least its minimum number of recognised points.
    /// recognition_successful is false only when an exception was caught, so callers can tell a
    /// plain mismatch from an engine failure.
    /// </summary>
    public static bool RecogniseForm(PointRecognition point_recognition, string recognition_form_name, KfiConfiguration recognition_kfi, out bool recognition_successful, IList<IFilePageReference> source_pages, int starting_page_index, bool rotate_180, IMemoryServices memory_services, ILogger logger)
    {
        try
        {
            recognition_successful = true;

            // Build list of recognizable pages from template pages
            var recognizablePageIndexes = GetRecognisableTemplatePageIndexes(recognition_kfi.TemplatePages).ToList();

            // Determine minimum pages required based on highest recognizable page index
            var minPagesRequired = recognizablePageIndexes.Count > 0
                ? recognizablePageIndexes.Max() + 1
                : -1;

            LoggerExtensions.LogInformation(logger, $"Comparing document, starting at page {starting_page_index + 1}, against KFI '{recognition_kfi.Name}'{(rotate_180 ? " (testing rotated)" : string.Empty)}");
            LoggerExtensions.LogInformation(logger, "Recognisable page indexes = '" + string.Join(",", recognizablePageIndexes) + "'");
            LoggerExtensions.LogInformation(logger, $"Minimum pages required = {minPagesRequired}");

            // Example: recognisable indexes {0,2} give minPagesRequired 3, so starting at page
            // index 3 of a 5-page document leaves 2 pages, and the method returns false with
            // recognition_successful still true. With no recognisable template page,
            // minPagesRequired is -1, this test always passes, the page loop never runs and the
            // form counts as recognised.
            if (source_pages.Count - starting_page_index >= minPagesRequired)
            {
                var keepTesting = true;
                // Pages are tested in order, and the method returns false at the first page short
                // of its minimum, so later pages are not examined.
                for (int templatePageIndex = 0; templatePageIndex < minPagesRequired && keepTesting; templatePageIndex++)
                {
                    var templatePage = recognition_kfi.TemplatePages[templatePageIndex];
                    // Only test pages we know are registered as recognizable
                    if (recognizablePageIndexes.Contains(templatePageIndex) is false) continue;

                    memory_services.LogDiagnostics();

                    // The page minimum falls back to MinimumPoints when
                    // MinimumFormRecognitionPoints is 0, and is then raised to at least 1, so a
                    // page always needs one recognised point.
                    var minimumPointsRequiredOnPage = templatePage.MinimumFormRecognitionPoints;
                    if (minimumPointsRequiredOnPage == 0)
                    {
                        minimumPointsRequiredOnPage = templatePage.MinimumPoints;
                    }
                    minimumPointsRequiredOnPage = Math.Max(1, minimumPointsRequiredOnPage);

                    var recognitionPoints = GetEnabledRecognitionPoints(templatePage);
                    var recognizedPoints = new List<Point>();

                    bool stillProcessingRecognitionPoints = true;
                    // Points are tried in configuration order, and the loop stops early once the
                    // minimum is reached or can no longer be reached. Example: with 5 points, a
                    // minimum of 3 and none found after the third, 2 points remain, fewer than the
                    // 3 required, so the page stops there and fails.
                    for (int pointIndex = 0; pointIndex < recognitionPoints.Count && stillProcessingRecognitionPoints; pointIndex++)
                    {
                        var point = recognitionPoints[pointIndex];
                        var regoPoint = point_recognition.CropAndGetPoint(templatePage, point, pointIndex, source_pages[templatePageIndex + starting_page_index], rotate_180, false);
                        if (regoPoint.IsSuccess)
                        {
                            recognizedPoints.Add(regoPoint.Value.Area.Location);
                        }

                        if (recognizedPoints.Count >= minimumPointsRequiredOnPage)
                        {
                            // we have recognized enough points, stop processing...
                            LoggerExtensions.LogDebug(logger, $"Found minimum required points ({minimumPointsRequiredOnPage}) on page #{templatePageIndex + 1}: Found={recognizedPoints.Count}; Total={recognitionPoints.Count}");
                            stillProcessingRecognitionPoints = false;
                        }
                        else
                        {
                            var pointsRemaining = recognitionPoints.Count - (pointIndex + 1);
                            var pointsRequired = minimumPointsRequiredOnPage - recognizedPoints.Count;
                            if (pointsRemaining < pointsRequired)
                            {
                                LoggerExtensions.LogDebug(logger, $"Not enough points remaining ({pointsRemaining}) to find minimum required points ({minimumPointsRequiredOnPage}) on page #{templatePageIndex + 1}: Found={recognizedPoints.Count}; Total={recognitionPoints.Count}");
                                stillProcessingRecognitionPoints = false;
                            }
                        }
                    }

                    memory_services.LogDiagnostics();

                    if (recognizedPoints.Count < minimumPointsRequiredOnPage)
                    {
                        return false;
                    }
                }

                LoggerExtensions.LogInformation(logger, "Recognised form " + recognition_form_name);
                return true;
            }
        }
        catch (Exception ex)
        {
            // Any exception is logged and turned into a false result with recognition_successful
            // false, instead of being thrown.
            recognition_successful = false;
            LoggerExtensions.LogError(logger, "{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// Each page index is tried as a possible form start, including pages inside an earlier match,
    /// so matches may overlap. For each page the form types are tried in order and only the first
    /// match is kept. A document with zero pages gives Success true with no matches.
    /// </summary>
    [SuppressMessage("Design", "CA1031:Do not catch general exception types",
        Justification = "Operation must not terminate due to recognition engine errors")]
    public static RecogniseFormsResult RecogniseFormsInDocument(
        FormsRecognitionOptions recognition_options,
        IList<IFilePageReference> source_pages,
        AppContext app_context,
        Func<PointRecognition> point_recognition_factory,
        IMemoryServices memory_services,
        ILogger logger)
    {
        try
        {
            using var point_recognition = point_recognition_factory.Invoke();

            var matches = new List<RecognitionFormMatch>();
            var totalPages = source_pages.Count;
            var remainingPages = totalPages;
            // A null RecognitionFormTypes array means no form types, so every page goes unmatched
            // and only the page-1 placeholder below is produced.
            var numRecognitionKfis = recognition_options.RecognitionFormTypes?.Length ?? 0;

            for (var pageIndex = 0; pageIndex < totalPages; pageIndex++)
            {
                var isRecognized = false;

                for (var kfiIndex = 0; kfiIndex < numRecognitionKfis && !isRecognized; kfiIndex++)
                {
                    var recognitionFormType = recognition_options.RecognitionFormTypes[kfiIndex];

                    // Any exception from this keyed lookup reaches the outer catch and fails the
                    // whole scan.
                    var recognitionKfi = app_context.AppConfig.Kfis[recognitionFormType.RecognitionFormKfi];
                    var recognitionSuccessful = true;
                    var rotatePageFlag = false;

                    // The unrotated attempt passes the KFI's Name as the logged form name, while
                    // the rotated retry below uses RecognitionFormName.
                    isRecognized = RecogniseForm(
                        point_recognition,
                        recognitionKfi.Name,
                        recognitionKfi,
                        out recognitionSuccessful,
                        source_pages,
                        pageIndex,
                        false, // rotate 180
                        memory_services,
                        logger);

                    // The rotated retry runs only when TestForRotatedPages is set and the
                    // unrotated attempt completed without error but did not match. rotatePageFlag
                    // is true only for a match found this way.
                    if (recognitionSuccessful && !isRecognized && recognition_options.TestForRotatedPages)
                    {
                        isRecognized = RecogniseForm(
                            point_recognition,
                            recognitionFormType.RecognitionFormName,
                            recognitionKfi,
                            out recognitionSuccessful,
                            source_pages,
                            pageIndex,
                            true, // rotate 180
                            memory_services,
                            logger);
                        rotatePageFlag = isRecognized;
                    }

                    // An engine failure on any attempt discards the matches collected so far and
                    // returns an unsuccessful result with an empty FormMatches array.
                    if (!recognitionSuccessful)
                    {
                        return new RecogniseFormsResult { Success = false };
                    }

                    if (isRecognized)
                    {
                        LoggerExtensions.LogDebug(logger, "Appending " + recognitionFormType.RecognitionFormName + " recognition form matches");

                        var match = new RecognitionFormMatch
                        {
                            MatchedFormType = recognitionFormType,
                            RotatePagesRequired = rotatePageFlag,
                            StartingPageNumber = pageIndex + 1,
                        };

                        matches.Add(match);
                    }
                }

                // Page 1 always gets an entry: when no form matches it, it gets a match with no
                // MatchedFormType, so a non-empty document's result always begins with
                // StartingPageNumber 1.
                if (pageIndex == 0 && !isRecognized)
                {
                    LoggerExtensions.LogInformation(logger, "No match found for page 1 - adding empty match");
                    var match = new RecognitionFormMatch
                    {
                        StartingPageNumber = pageIndex + 1
                    };

                    matches.Add(match);
                }

                --remainingPages;
            }

            return new RecogniseFormsResult { Success = true, FormMatches = matches.ToArray() };
        }
        catch (Exception ex)
        {
            LoggerExtensions.LogError(logger, "{ex}", ex);
            return new RecogniseFormsResult { Success = false };
        }
    }

    public class RecogniseFormsResult
    {
        public bool Success { get; init; }
        /// <summary>
        /// Defaults to an empty array so that failed results still expose a non-null FormMatches.
        /// </summary>
        public RecognitionFormMatch[] FormMatches { get; init; } = Array.Empty<RecognitionFormMatch>();
    }

    private static bool IsPointEnabledForRecognition(KfiPointConfiguration point)
    {
        return point.PointEnabled && point.UseForRecognition;
    }

    /// <summary>
    /// Keeps the registration points that are enabled and flagged for recognition, in configured
    /// order; the point index RecogniseForm passes on counts positions in this filtered list.
    /// </summary>
    private static List<KfiPointConfiguration> GetEnabledRecognitionPoints(KfiTemplatePageConfiguration template_page)
    {
        return template_page.RegistrationPoints.Where(IsPointEnabledForRecognition).ToList();
    }

    private static bool TemplatePageIsRecognisable(KfiTemplatePageConfiguration template_page)
    {
        // A template page is recognisable if it has at least one enabled recognition point
        return GetEnabledRecognitionPoints(template_page).Any();
    }

    /// <summary>
    /// Returns the zero-based positions of template pages that have at least one enabled
    /// recognition point. RecogniseForm takes the highest value plus one as the page count a
    /// document must still have.
    /// </summary>
    private static IEnumerable<int> GetRecognisableTemplatePageIndexes(IEnumerable<KfiTemplatePageConfiguration> template_pages)
    {
        // Find which template pages can be recognized (have enabled points)
        return Enumerable.Range(0, template_pages.Count())
            .Where(page => TemplatePageIsRecognisable(template_pages.ElementAt(page)))
            .ToList();
    }
}
