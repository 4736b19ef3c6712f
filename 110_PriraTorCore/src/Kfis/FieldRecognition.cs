/*
 * Places each configured field zone on a page and reads a value from it with one of seven
 * recognition types. CalculateFieldZonePosition runs the configured coordinates through a fixed
 * chain of alignment, expansion and clamping steps, then caches the rectangle in
 * field_context.State.ZoneRectangle for later calls. PerformRecognitionOnField routes that
 * rectangle to one reader per type; most of them load only the zone from the page file, enhance it
 * and fill a FieldRecognitionResult. The processing and designer entry points add zone offsets,
 * warnings and field state on top. They share per-page data that CreateZonalPageSummary keeps in
 * kfi_state.ZonalPages, and most failures are logged and returned as false or empty results.
 */
using Result = FluentResults.Result;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Drarivan.ImagXpressSdk;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Data;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Images;
using PriraTor.Core.Imaging;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Contexts.Extensions;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Core.Kfis.Recognition;
using PriraTor.Core.Pdf;
using PriraTor.Core.Recognition;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Core.Recognition.Cheque;
using PriraTor.Core.Recognition.Discovery;
using PriraTor.Core.Recognition.LinearBarcode;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Recognition.Text.SmartZone;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Core.Text;
using PriraTor.Discovery;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.Drawing.Extensions;
using PriraTor.Images;
using PriraTor.Kfis;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Models;
using PriraTor.Ocr;
using PriraTor.Placeholders;
using PriraTor.Recognition.Barcode;
using PriraTor.Recognition.Cheque;
using PriraTor.Recognition.SmartZone;
using PriraTor.Recognition.SmartZone.Icr;
using PriraTor.Recognition.SmartZone.Ocr;
using PriraTor.Recognition.SmartZone.Text;
using PriraTor.Recognition.Text;
using FluentResults;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Kfis
{
    /// <summary>
    /// Has no fields, so everything it reads or changes comes in through parameters: mainly
    /// field_context.State, the KFI configuration objects, the page summaries and the shared image
    /// processor.
    /// </summary>
    public static class FieldRecognition
    {

        /// <summary>
        /// Tries each registration point of a template page against the page image and returns one
        /// result per point, in template order, so list position i belongs to point i. A template
        /// page without points yields an empty list. On the way it resets
        /// page_info.HasRegoException and, for the first page only, sets it when fewer than
        /// MinimumPoints succeed. Exceptions are logged rather than thrown, and the points gathered
        /// so far are still returned.
        /// </summary>
        public static IEnumerable<Result<RegoPointMatch>> FindRegistrationPoints(
            KfiTemplatePageConfiguration template_page,
            int page_index,
            IFilePageReference page_reference,
            ZonalPageInfo page_info,
            Func<PointRecognition> point_recognition_factory,
            IMemoryServices memory_services,
            ILogger logger)
        {
            // Filled as the loop runs rather than built at the end, so a throw part-way through
            // still leaves the earlier results for the final return.
            List<Result<RegoPointMatch>> point_results = [];
            try
            {
                // A null or empty point list skips both the loop and the engine creation. The
                // PointRecognition made by the factory is disposed when this block ends, after
                // every crop.
                if (template_page.RegistrationPoints?.Any() == true)
                {
                    using PointRecognition point_recognition = point_recognition_factory();
                    // Memory is logged just before and just after the crop loop, so the two
                    // entries bracket the cost of cropping all the points.
                    memory_services.LogDiagnostics();

                    //  Loop through the available registration points, forming zones..
                    for (int index = 0; index < template_page.RegistrationPoints.Count; index++)
                    {
                        var point = template_page.RegistrationPoints[index];
                        // A disabled point still adds a failed entry instead of being skipped.
                        // Without it, later results would shift down and stop lining up with the
                        // index passed to CropAndGetPoint.
                        if (point.PointEnabled)
                        {
                            //  Crop the image so we have the image available
                            var result = point_recognition.CropAndGetPoint(
                                    template_page,
                                    point,
                                    index,
                                    page_reference,
                                    false, false
                                );
                            // The crop's success or failure is kept as it is; later code only
                            // looks at IsSuccess, both for the minimum count and for the log
                            // breakdown.
                            point_results.Add(result);
                        }
                        else
                            point_results.Add(Result.Fail("Point not enabled"));
                    }

                    memory_services.LogDiagnostics();
                }

                //  Has the required number of points been found?
                page_info.HasRegoException = false;

                // page_index is zero-based, while the minimum check and the log message use
                // one-based page numbers.
                var page_number = page_index + 1;

                // Only the first page enforces MinimumPoints; every other page, and a first page
                // with a minimum of 0 or less, keeps the flag false. Example: minimum 3 with
                // results ok, failed, ok, ok gives 3 found, which is not below 3, so no exception
                // is flagged. With ok, failed, failed, ok only 2 are found and the flag becomes
                // true.
                if ((page_number == 1) && (template_page.MinimumPoints > 0))
                {
                    //  Count successful ones 
                    var found_points = point_results.Count(point => point.IsSuccess);

                    //  Set page info flag based on minimum found
                    page_info.HasRegoException = found_points < template_page.MinimumPoints;

                    // The minimum is passed on so the log can state the required count, or report
                    // the shortfall when it was not met.
                    LogPointResults(point_results, template_page.MinimumPoints, page_number, logger);
                }
                else
                {
                    // Passing 0 as the minimum selects the plain message, without any
                    // required-count wording.
                    LogPointResults(point_results, 0, page_number, logger);
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed after logging, so a caller can only tell a thrown
                // error from a page with no points by an empty or short list.
                logger.LogError("{ex}", ex);
            }

            return point_results;
        }

        /// <summary>
        /// Builds one information log line for a page, listing one-based point numbers in a found
        /// group and a missed group. Example: results ok, failed, ok give found 1 and 3, missed 2,
        /// and the breakdown text 'found: 1, 3 - missed: 2'. A minimum of 0 picks a plain message,
        /// a minimum that was met adds the required count, and a shortfall uses wording that leads
        /// with the found count against the minimum.
        /// </summary>
        private static void LogPointResults(List<Result<RegoPointMatch>> point_results, int minimum_points, int page_number, ILogger logger)
        {
            // Indexes are shifted by one so the log numbers points from 1, in the list order that
            // FindRegistrationPoints keeps.
            var found = Enumerable.Range(0, point_results.Count)
                .Where(i => point_results[i].IsSuccess)
                .Select(i => i + 1)
                .ToArray();
            // For a FluentResults result, IsFailed is the complement of IsSuccess, so every point
            // lands in exactly one of the two arrays.
            var missed = Enumerable.Range(0, point_results.Count)
                .Where(i => point_results[i].IsFailed)
                .Select(i => i + 1)
                .ToArray();
            // The ' - ' separator is added only when both groups are non-empty. An all-found or
            // all-missed page therefore shows a single group, and an empty result list gives an
            // empty breakdown.
            var breakdown = found.Length > 0 ? $"found: {string.Join(", ", found)}" : string.Empty;
            if ((found.Length > 0) && (missed.Length > 0))
                breakdown += " - ";
            // Missed numbers are joined with a bare comma, while found numbers use a comma and a
            // space, e.g. 'missed: 2,4'.
            if (missed.Length > 0)
                breakdown += $"missed: {string.Join(",", missed)}";

            // Zero means no requirement. FindRegistrationPoints passes it for every page other
            // than the first, and for a first page whose MinimumPoints is not positive.
            if (0 == minimum_points)
            {
                logger.LogInformation(
                    "Found {found_count} of {total_count} points on page {page_number} [{point_breakdown:l}]",
                    found.Length, point_results.Count, page_number, breakdown
                );
            }
            else if (found.Length >= minimum_points)
            {
                logger.LogInformation(
                   "Found {found_count} of {total_count} points on page {page_number}, {minimum_points} points required [{point_breakdown:l}]",
                   found.Length, point_results.Count, page_number, minimum_points, breakdown
                );
            }
            else
            {
                // Shortfall case: the arguments are ordered to fit this template, with the total
                // count last, unlike the other two messages.
                logger.LogInformation(
                    "Page only has {found_count} registration points of the minimum {minimum_points} that are required [{point_breakdown:l}] (page {page_number}, {total_count} total points)",
                    found.Length, minimum_points, breakdown, page_number, point_results.Count
                );
            }
        }

        /// <summary>
        /// Maps a recognition type to the short label used inside positioning warnings. None maps
        /// to an empty string, and any type without a case here, such as LineMark, falls to
        /// '(Unknown)'.
        /// </summary>
        private static string RecognitionTypeToName(RecognitionTypes recognition_type)
        {
            switch (recognition_type)
            {
                case RecognitionTypes.None: return string.Empty;
                case RecognitionTypes.Barcode: return "BCR";
                case RecognitionTypes.OCR: return "OCR";
                case RecognitionTypes.ICR: return "ICR";
                case RecognitionTypes.OMR: return "OMR";
                case RecognitionTypes.MICR: return "MICR";
                case RecognitionTypes.Discovery: return "Discovery";
                default: return "(Unknown)";
            }
        }

        /// <summary>
        /// Gives the offset a relative field should inherit from its target field.
        /// PositionRelativeToZone is used as a one-based field number, so a value of 3 reads
        /// Fields[2]; a value outside the field list makes the indexer throw, and nothing here
        /// catches it. When the target has a stored offset, only the axes enabled in
        /// ZoneMovementDirection are copied; otherwise a warning is raised and (0, 0) is returned.
        /// </summary>
        public static Point CalculateRelativeZoneOffset(
            IKfiContext kfi_context,
            IKfiFieldContext field_context,
            IEventNotifier event_notifier
        )
        {
            Point zone_offset = Point.Empty;
            int target_zone_index = (int)field_context.FieldConfiguration.PositionRelativeToZone - 1;
            IKfiFieldContext target_zone = kfi_context.Fields[target_zone_index];
            KfiFieldConfiguration target_zone_field = target_zone.FieldConfiguration;

            // PerformRecognitionOnFieldForProcessing sets ZoneOffsetIsSet once an OCR find-text,
            // barcode or discovery read of the target returns text. Until that has happened this
            // falls to the warning branch, so the target field has to be read first.
            if (target_zone.State.ZoneOffsetIsSet == true)
            {
                //	There is a offset already applied to the target zone, so calculate the offset to the current zone
                if (field_context.FieldConfiguration.ZoneMovementDirection.HasFlag(ZoneMovementDirections.Horizontal))
                    zone_offset.X = target_zone.State.ZoneOffset.X;
                if (field_context.FieldConfiguration.ZoneMovementDirection.HasFlag(ZoneMovementDirections.Vertical))
                    zone_offset.Y = target_zone.State.ZoneOffset.Y;
            }
            else
            {
                //	Field to take position from has not been recognised.
                if (target_zone_field.RecognitionType == RecognitionTypes.None)							//	Target zone has no position
                {
                    // A target with no recognition type can never store an offset, so the warning
                    // blames its missing coordinates rather than a failed read.
                    event_notifier.NotifyWarning(new NotificationEvent(
                        $"Unable to position this field as it's 'Position Relative To Zone' option is set to use the field '{target_zone_field.Name}' that has no co-ordinates for this document",
                        ApplicationInstance.ApplicationInfo.ApplicationName
                    ));
                }
                else
                {
                    // For any other target the warning names its recognition type, e.g. 'BCR' for
                    // a barcode field, and says that read failed on this document.
                    string recognition_type_name = RecognitionTypeToName(target_zone_field.RecognitionType);
                    event_notifier.NotifyWarning(new NotificationEvent(
                        $"Unable to position this field as it's 'Position Relative To Zone' option is set to use the {recognition_type_name} field '{target_zone_field.Name}' that has failed template {recognition_type_name} recognition for this document",
                        ApplicationInstance.ApplicationInfo.ApplicationName
                    ));
                }
            }

            // Returned after a warning as well, so a caller can only tell a missing target from a
            // genuine zero offset by the notification.
            return zone_offset;
        }

        /// <summary>
        /// Convenience form that seeds the rectangle from the configured left, top, right and
        /// bottom and returns it. The boolean result of the core overload is dropped, so after an
        /// exception the caller receives the rectangle as it stood when the error was caught,
        /// possibly still the configured one.
        /// </summary>
        public static Rectangle CalculateFieldZonePosition(
            IKfiContext kfi_context,
            IKfiFieldContext field_context,
            DiscoveryProfileConfiguration? discovery_profile,
            ZonalPageSummary page_summary,
            bool apply_template_page_offsets,
            bool apply_relative_zone_offsets,
            bool apply_omr_border_offset,
            bool ignore_existing_zone_calculations,
            AppContext app_context,
            Func<PointRecognition> point_recognition_factory,
            IEventNotifier event_notifier,
            IMemoryServices memory_services,
            ILogger logger
        )
        {
            var zone_rectangle = Rectangle.FromLTRB(
                field_context.FieldConfiguration.ZoneLeft, field_context.FieldConfiguration.ZoneTop,
                field_context.FieldConfiguration.ZoneRight, field_context.FieldConfiguration.ZoneBottom
            );
            CalculateFieldZonePosition(
                kfi_context,
                field_context,
                discovery_profile,
                page_summary,
                ref zone_rectangle,
                apply_template_page_offsets, apply_relative_zone_offsets, apply_omr_border_offset, ignore_existing_zone_calculations,
                app_context, point_recognition_factory, event_notifier, memory_services, logger
            );
            return zone_rectangle;
        }

        /// <summary>
        /// Core placement pipeline. A rectangle cached in field state is returned at once unless
        /// ignore_existing_zone_calculations is set. Otherwise the zone is seeded, aligned by one
        /// template method, shifted for an OMR border, and pulled inside the image. It is then
        /// expanded for barcode, OCR find, discovery and grid searches, moved relative to a corner,
        /// and widened to the page when a fixed area has no zone. Finally it is clamped and cached
        /// in field_context.State.ZoneRectangle. Returns false only when an exception is caught.
        /// </summary>
        internal static bool CalculateFieldZonePosition(
            IKfiContext kfi_context,
            IKfiFieldContext field_context,
            DiscoveryProfileConfiguration? discovery_profile,
            ZonalPageSummary page_summary,
            ref Rectangle zone_rectangle,
            bool apply_template_page_offsets,
            bool apply_relative_zone_offsets,
            bool apply_omr_border_offset,
            bool ignore_existing_zone_calculations,
            AppContext app_context,
            Func<PointRecognition> point_recognition_factory,
            IEventNotifier event_notifier,
            IMemoryServices memory_services,
            ILogger logger
        )
        {
            try
            {
                KfiFieldConfiguration field_settings = field_context.FieldConfiguration;

                // Each completed run stores its rectangle in State.ZoneRectangle, so a second call
                // returns that cached value whatever flags it passes. A caller that needs
                // different flags for the same field, such as the designer's OMR border pass, must
                // set ignore_existing_zone_calculations.
                if (field_context.State.ZoneRectangle.IsEmpty == false && ignore_existing_zone_calculations == false)
                {
                    zone_rectangle = field_context.State.ZoneRectangle;
                    logger.LogDebug($"Using existing zone calculations for field #{field_context.Index + 1} '{field_context.FieldConfiguration.Name}'");
                    return true;
                }

                // Resolution and size of the whole page image. They feed the resolution ratios and
                // every clamp and page-wide expansion below.
                var image_info = ImageInfoQuery.GetImageInfo(page_summary.PageReference, logger);

                // A zero or negative header resolution falls back to 200 on that axis. Only the
                // no-alignment offset step receives these values.
                double recognition_resolution_x = (image_info.ResolutionX > 0) ? image_info.ResolutionX : 200;
                double recognition_resolution_y = (image_info.ResolutionY > 0) ? image_info.ResolutionY : 200;

                //	If we don't have an existing rectangle, create from the field's x and y coordinates
                if (field_settings.ZoneRight > 0 || field_settings.ZoneBottom > 0)
                {
                    if (zone_rectangle.IsEmpty)
                        zone_rectangle = Rectangle.FromLTRB(field_settings.ZoneLeft, field_settings.ZoneTop, field_settings.ZoneRight, field_settings.ZoneBottom);
                }

                //	If this is a zone (not container) stored in the table we are
                //	done as the zone in the table is the right one (x and y coords are saved at time of tagging)
                if ((field_context.State.ZoneOffsetApplied && ignore_existing_zone_calculations == false) || kfi_context.KfiConfiguration.TemplatePages.Count == 0)
                {
                    zone_rectangle = field_context.State.ZoneRectangle;
                }
                else
                {
                    //	Get the document type
                    logger.LogDebug($"Getting settings for template page: {field_settings.ZonePageNumber}");
                    // Zero-based index of the template page, passed on to the registration-point
                    // offsets.
                    var page_index = field_settings.ZonePageNumber - 1;
                    // A missing template page throws here and is caught below, so the method
                    // returns false with the rectangle as seeded.
                    var template_page = kfi_context.KfiConfiguration.TemplatePageByNumber(field_settings.ZonePageNumber);
                    if (template_page == null) {
                        throw new Exception($"Template page {field_settings.ZonePageNumber} is not defined");
                    }

                    // Ratio of template resolution to image resolution per axis; e.g. a 300 dpi
                    // template on a 200 dpi image gives 1.5, and an axis stays 1 when either value
                    // is zero. The ratio is kept in field state for the OCR and ICR word filters.
                    // The readers later overwrite it through SetFieldResizeFactor, using the zone
                    // image.
                    if (apply_template_page_offsets)
                    {
                        //	If required, resolution to make the zone on that page line up... make sure we aren't
                        //	dividing by zero (happens sometimes when image resolution is undefined in file header).
                        DoublePoint resolution_resize = new(1, 1);
                        if ((template_page.HorizontalResolution > 0) && (image_info.ResolutionX > 0))
                            resolution_resize.X = (double)template_page.HorizontalResolution / image_info.ResolutionX;
                        if ((template_page.VerticalResolution > 0) && (image_info.ResolutionY > 0))
                            resolution_resize.Y = (double)template_page.VerticalResolution / image_info.ResolutionY;
                        field_context.State.ZoneResolutionResize = resolution_resize;
                    }

                    // Relative placement takes precedence over every alignment type. With relative
                    // offsets disabled, a relative field keeps its seeded rectangle and gets no
                    // template alignment at all.
                    if (field_settings.EnablePositionIsRelativeTo && field_settings.PositionRelativeToZone != RelativeZoneOptions.ThisZone)
                    {
                        //	This zone is generated based on a previous zone...

                        if (apply_relative_zone_offsets)
                        {
                            // The rectangle handed in is the seeded one, so the relative shift
                            // starts from the configured or incoming coordinates, never from the
                            // cached state value.
                            zone_rectangle = ZoneCoordinates.MoveRelativeToZone(
                                kfi_context,
                                field_context,
                                zone_rectangle,
                                event_notifier,
                                logger
                            );
                        }
                    }
                    else
                    {
                        //	Not relative to a previous zone... check alignment type
                        if (template_page.TemplateAlignmentType == TemplateAlignmentTypes.NoAlignment)
                        {
                            //	No alignment, pure co-ordinates

                            if (apply_template_page_offsets)
                                zone_rectangle = ZoneCoordinates.ApplyFixedAlignmentOffsets(field_context, template_page, page_summary.PageInfo, zone_rectangle, recognition_resolution_x, recognition_resolution_y);
                        }
                        else if (template_page.TemplateAlignmentType == TemplateAlignmentTypes.OcrBased)
                        {
                            //	Alignment by OCR words is no longer supported
                            logger.LogWarning("Template page alignment by OCR is no longer supported, consider using recognition points instead");
                        }
                        else if (template_page.TemplateAlignmentType == TemplateAlignmentTypes.RegistrationPointsBased && template_page.UseRegistrationPoints())
                        {
                            //	Alignment by recognition points (up to 4 or until enough found)

                            if (apply_template_page_offsets)
                            {
                                // Receives the zero-based page index, page reference, page info,
                                // image info and the point factory; the shift comes from the
                                // registration points of this page.
                                zone_rectangle = ZoneCoordinates.ApplyRegoPointOffsets(
                                    field_context,
                                    zone_rectangle, template_page, page_index,
                                    page_summary.PageReference, page_summary.PageInfo, image_info,
                                    point_recognition_factory, memory_services,
                                    logger
                                );
                            }
                        }
                    }
                }

                //	Move zone right if OMR field and zone has border
                if (field_settings.RecognitionType == RecognitionTypes.OMR && apply_omr_border_offset)
                    zone_rectangle = ZoneCoordinates.ApplyOmrBorderOffset(zone_rectangle, kfi_context.KfiConfiguration, field_context.FieldConfiguration);

                //	The zone we are left with should now be taggable on the
                //	currently displayed image... limit to only the image area
                if (zone_rectangle.IsEmpty == false)
                    zone_rectangle = ZoneCoordinates.MoveInsideImageBounds(zone_rectangle, image_info);

                //	If searching for a barcode anywhere, expand to entire page
                if (field_settings.RecognitionType == RecognitionTypes.Barcode && field_settings.BarcodeLocatedAnywhere)
                    zone_rectangle = ZoneCoordinates.ExpandToSearchArea(zone_rectangle, DiscoveryAreas.WholePage, RectangleF.Empty, image_info);

                //	If text is defined for OCR find and expansion value set
                if (field_settings.RecognitionType == RecognitionTypes.OCR && !string.IsNullOrEmpty(field_settings.OcrFindText))
                    zone_rectangle = ZoneCoordinates.ExpandByPercentage(zone_rectangle, field_settings.OcrSearchAreaPercent);

                //	Overridden Search Area on Discovery Recognition
                if ((field_settings.RecognitionType == RecognitionTypes.Discovery) && (discovery_profile is not null) &&
                    (discovery_profile.DiscoverySearchArea != DiscoveryAreas.Grid_FixedArea && discovery_profile.DiscoverySearchArea != DiscoveryAreas.Grid_FromTopLeft))
                {
                    var custom_search_area = RectangleF.FromLTRB(
                        (float)discovery_profile.CustomSearchArea.Left,
                        (float)discovery_profile.CustomSearchArea.Top,
                        (float)discovery_profile.CustomSearchArea.Right,
                        (float)discovery_profile.CustomSearchArea.Bottom
                    );
                    zone_rectangle = ZoneCoordinates.ExpandToSearchArea(zone_rectangle, discovery_profile.DiscoverySearchArea, custom_search_area, image_info);
                }

                //	Is this a grid, if so and we are expanding by a specific search size, expand now
                if (field_settings.IsGrid && (field_settings.GridSearchArea != DiscoveryAreas.Grid_FixedArea && field_settings.GridSearchArea != DiscoveryAreas.Grid_FromTopLeft))
                    zone_rectangle = ZoneCoordinates.ExpandToSearchArea(zone_rectangle, field_settings.GridSearchArea, RectangleF.Empty, image_info);

                //	If position to corner required, carry out here
                if (field_settings.ZoneLocatedRelativeToCorner || (field_settings.RecognitionType == RecognitionTypes.Discovery && discovery_profile != null && discovery_profile.DiscoverySearchArea == DiscoveryAreas.Grid_FromTopLeft))
                    zone_rectangle = ZoneCoordinates.MoveRelativeToCorner(kfi_context.KfiConfiguration, field_context.FieldConfiguration, zone_rectangle, image_info, app_context, logger);

                //	If no fixed zone is defined for a fixed area search, expand to fit the page size
                if ((field_settings.RecognitionType == RecognitionTypes.Discovery && discovery_profile != null && discovery_profile.DiscoverySearchArea == DiscoveryAreas.Grid_FixedArea) ||
                    (field_settings.IsGrid && field_settings.GridSearchArea == DiscoveryAreas.Grid_FixedArea))
                {
                    if (zone_rectangle.IsEmpty)
                    {
                        logger.LogWarning("No fixed zone defined for this field - assuming whole page search is required");
                        zone_rectangle = ZoneCoordinates.ExpandToSearchArea(zone_rectangle, DiscoveryAreas.WholePage, RectangleF.Empty, image_info);
                    }
                }

                // Clamps whatever rectangle the earlier steps produced, including a state
                // rectangle taken over above, before it is cached.
                zone_rectangle = ZoneCoordinates.LimitToImageBounds(zone_rectangle, image_info);
                // This cached value is what later calls without ignore_existing_zone_calculations
                // return at the top of this method.
                field_context.State.ZoneRectangle = zone_rectangle;

                //	Return the position
                return true;
            }
            catch (Exception ex)
            {
                // On failure the ref rectangle holds whatever the last completed step produced,
                // and the cache is not updated.
                logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Places the zone like the core overload, using the first discovery profile and honouring
        /// a cached rectangle. It then reports whether the field depends on registration points and
        /// whether enough of them were found. The outs are set before the try, so after an
        /// exception the caller still gets defined values.
        /// </summary>
        public static bool CalculateFieldZonePositionAndRegoStatus(
            IKfiContext kfi_context,
            IKfiFieldContext field_context,
            ZonalPageSummary page_summary,
            out Rectangle zone_rectangle,
            bool apply_template_page_offsets,
            bool apply_relative_zone_offsets,
            bool apply_omr_border_offset,
            AppContext app_context,
            Func<PointRecognition> point_recognition_factory,
            IEventNotifier event_notifier,
            IMemoryServices memory_services,
            ILogger logger,
            out bool using_rego_points,
            out bool rego_points_are_valid
        )
        {
            // These defaults keep every out defined on the exception path. Validity starts true,
            // so a field that does not use points never reports them as missing.
            zone_rectangle = new Rectangle();
            using_rego_points = false;
            rego_points_are_valid = true;

            try
            {
                zone_rectangle = Rectangle.FromLTRB(
                    field_context.FieldConfiguration.ZoneLeft, field_context.FieldConfiguration.ZoneTop,
                    field_context.FieldConfiguration.ZoneRight, field_context.FieldConfiguration.ZoneBottom
                );
                bool zone_position_found = CalculateFieldZonePosition(
                    kfi_context, field_context, field_context.FieldConfiguration.DiscoveryProfiles.FirstOrDefault(),
                    page_summary,
                    ref zone_rectangle,
                    apply_template_page_offsets, apply_relative_zone_offsets, apply_omr_border_offset, false,
                    app_context, point_recognition_factory, event_notifier, memory_services, logger
                );

                // Relative fields skip template alignment in the pipeline, so for them
                // using_rego_points stays false and validity stays true.
                if (field_context.FieldConfiguration.EnablePositionIsRelativeTo == false ||
                    field_context.FieldConfiguration.PositionRelativeToZone == RelativeZoneOptions.ThisZone)
                {
                    var template_page = kfi_context.KfiConfiguration.TemplatePageByNumber(field_context.FieldConfiguration.ZonePageNumber);

                    // Uses the same tests as the registration-point branch of the core overload. A
                    // missing template page gives false here, where that overload throws instead.
                    using_rego_points = (template_page != null) &&
                        template_page.TemplateAlignmentType == TemplateAlignmentTypes.RegistrationPointsBased &&
                        template_page.UseRegistrationPoints();

                    if (using_rego_points)
                    {
                        // Judged from page_summary.PageInfo, the same kind of page record on which
                        // FindRegistrationPoints sets HasRegoException. The null-forgiving
                        // operator relies on using_rego_points having already proved that the page
                        // exists.
                        rego_points_are_valid = PointRecognition.WereRequiredRegistrationPointsFound(page_summary.PageInfo, template_page!, logger);
                    }
                }

                //	Return the position
                return zone_position_found;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and reported as false; the rectangle may already have been
                // placed by then.
                logger.LogError("{ex}", ex);
            }

            //	Return the position
            return false;
        }

        /// <summary>
        /// Returns the resolution recorded on a template page, or SizeF.Empty when the page number
        /// is unknown. SizeF.Empty is (0, 0), so to SetFieldResizeFactor an existing page with both
        /// resolutions zero looks the same as a missing page, and both end in a 1:1 factor.
        /// </summary>
        public static SizeF GetTemplatePageResolution(KfiConfiguration kfi, int template_page_number)
        {
            SizeF resolution = SizeF.Empty;
            if (kfi.TemplatePageExists(template_page_number))
            {
                var template_page = kfi.TemplatePageByNumber(template_page_number);
                resolution.Width = template_page.HorizontalResolution;
                resolution.Height = template_page.VerticalResolution;
            }
            return resolution;
        }

        /// <summary>
        /// Works out the last page a multi-page discovery search reaches. A positive
        /// ZoneSearchToPageNumber is an absolute page, capped at the page count; a negative one
        /// counts back from the end. Example with 10 pages: 4 stays 4, 14 becomes 10, -3 gives 10 +
        /// 1 - 3 = 8, and -12 gives -1, which is raised to 1. Zero, or a page count of zero or
        /// less, keeps the zone's own page.
        /// </summary>
        public static int CalculateZoneSearchToPageNumber(KfiFieldConfiguration field, int zone_page_number, int document_page_count, ILogger logger)
        {
            var search_to_page_number = zone_page_number;
            if (document_page_count > 0)
            {
                if (field.ZoneSearchToPageNumber > 0)
                {
                    search_to_page_number = field.ZoneSearchToPageNumber;
                    if (search_to_page_number > document_page_count)
                    {
                        logger.LogWarning($"Search page number does not fall into the valid page number range: {search_to_page_number}");
                        search_to_page_number = document_page_count;
                    }
                }
                if (field.ZoneSearchToPageNumber < 0)
                {
                    // Adding one makes -1 land on the last page rather than on the page before it.
                    search_to_page_number = document_page_count + 1 + field.ZoneSearchToPageNumber;
                    if (search_to_page_number <= 0)
                    {
                        logger.LogWarning($"Search page number does not fall into the valid page number range: {search_to_page_number}");
                        search_to_page_number = 1;
                    }
                }
            }
            else
            {
                logger.LogWarning($"Unable to calculate search to zone page number, document page count is invalid");
                search_to_page_number = zone_page_number;
            }
            logger.LogInformation($"Zone search to page number = {search_to_page_number}");
            return search_to_page_number;
        }

        /// <summary>
        /// Lists the pages a field is read on. Only a discovery field outside ad-hoc recognition,
        /// with a non-zero ZoneSearchToPageNumber, gets more than one page: every page from the
        /// zone page to the computed end page, in search order. Each summary also registers its
        /// page in kfi_state.ZonalPages.
        /// </summary>
        public static IReadOnlyList<ZonalPageSummary> GetRecognitionPageSetForField(KfiState kfi_state, KfiFieldConfiguration field, IDocumentSummary document_info, bool is_adhoc_recognition, int zone_page_number, ILogger logger)
        {
            if (field.RecognitionType == RecognitionTypes.Discovery && field.ZoneSearchToPageNumber != 0 && !is_adhoc_recognition)
            {
                var zone_search_start_page = zone_page_number;
                var zone_search_to_page_number = CalculateZoneSearchToPageNumber(field, zone_page_number, document_info.InputPageCount, logger);
                // The range starts at the lower page and spans the inclusive distance. Example:
                // zone page 5 with end page 2 gives Range(2, 4), that is 2, 3, 4, 5, which the
                // next step reverses to 5, 4, 3, 2; equal pages give a single page.
                var page_numbers_to_search = Enumerable.Range(Math.Min(zone_search_start_page, zone_search_to_page_number), Math.Abs(zone_search_to_page_number - zone_search_start_page) + 1);
                if (zone_search_start_page > zone_search_to_page_number)
                    page_numbers_to_search = page_numbers_to_search.Reverse();
                return page_numbers_to_search.Select(page_number => CreateZonalPageSummary(kfi_state, document_info, page_number, logger)).ToArray();
            }
            else
                return new[] { CreateZonalPageSummary(kfi_state, document_info, zone_page_number, logger) };
        }

        /// <summary>
        /// Builds the options for a normal or ad-hoc read. Ad-hoc reads turn Discovery into OCR and
        /// switch off zone calculation and both offset kinds, so the zone is read exactly as handed
        /// in. DiscoveryUseOptimisticPageSearch is copied in either case.
        /// </summary>
        public static FieldRecognitionOptions CreateFieldRecognitionOptions(KfiFieldConfiguration field, bool is_adhoc_recognition)
        {
            var effective_recognition_type = field.RecognitionType;
            if (is_adhoc_recognition && field.RecognitionType == RecognitionTypes.Discovery)
                effective_recognition_type = RecognitionTypes.OCR;

            return new FieldRecognitionOptions
            {
                RecognitionType = effective_recognition_type,
                CalculateZonePosition = is_adhoc_recognition == false,
                ApplyTemplatePageOffsets = is_adhoc_recognition == false,
                ApplyRelativeZoneOffsets = is_adhoc_recognition == false,
                DiscoveryUseOptimisticPageSearch = field.DiscoveryUseOptimisticPageSearch,
            };
        }

        /// <summary>
        /// Full recognition of one field during processing. It picks the pages, runs the reader
        /// with validation and offset tracking, and records confidence, fill and mark counts in
        /// field state. It then suppresses confidence warnings on a blank value the field may
        /// ignore, cleanses the text, and either fills the drop-down list from the matches or sets
        /// the value directly. A field with no recognition type throws before the try, so that
        /// NotSupportedException reaches the caller; other errors are logged and return false.
        /// </summary>
        public static bool PerformFieldRecognition(
            KfiContext kfi_context,
            KfiFieldContext field_context,
            FieldValueManager field_value_manager,
            int jump_to_page_number,
            Rectangle zone_rectangle,
            AppContext app_context,
            PlaceholderReplacer placeholder_replacer,
            IMemoryServices memory_services,
            ILogger logger
        )
        {
            if (field_context.FieldConfiguration.RecognitionType == RecognitionTypes.None)
                throw new NotSupportedException("Field does not support recognition");

            // Cleared first, so warnings, a match area or a user-drawn zone from an earlier read
            // cannot survive into this one, even if this read fails.
            field_context.State.RecognitionWarnings = null;
            field_context.State.RecognitionSearchResultArea = null;
            field_context.State.UserDrawnZoneRectangle = null;

            try
            {
                var kfi_settings = kfi_context.KfiConfiguration;
                var field_settings = field_context.FieldConfiguration;
                var return_text = string.Empty;

                // jump_to_page_number doubles as the zone page, so a caller that jumped to another
                // page reads there rather than on the configured page.
                var recognition_pages = GetRecognitionPageSetForField(kfi_context.State, field_context.FieldConfiguration, kfi_context.DocumentSummary, false, jump_to_page_number, logger);

                // These are the non-ad-hoc options: zone calculation and both offset kinds on, and
                // Discovery kept as Discovery.
                var recognition_options = CreateFieldRecognitionOptions(field_settings, false);
                RecognitionResultAndWarnings recognition_result_and_warnings;
                // The image processor lives only for the read itself; nothing after the block
                // needs an image.
                using (ImageProcessor_Class image_processor = new ImageProcessor_Class(logger))
                {
                    // validate_result and update_zone_offsets are both true. Warnings are
                    // therefore built, and barcode, discovery or OCR find matches store the offset
                    // that relative placement reads.
                    recognition_result_and_warnings = PerformRecognitionOnFieldForProcessing(
                        image_processor,
                        kfi_context, field_context, app_context, placeholder_replacer,
                        recognition_pages, recognition_options,
                        ref zone_rectangle, true, true,
                        memory_services, logger
                    );
                }
                var result = recognition_result_and_warnings.Result;
                // Warnings can be null if the processing call failed before creating the list;
                // falling back to an empty list keeps the later code working.
                var recognition_warnings = recognition_result_and_warnings.Warnings ?? new();
                return_text = result.Text;

                // A match that carries a page number, for instance from a multi-page discovery
                // search, moves the field to that page for state and for drawing the match.
                if (result.MatchFound && result.PageNumber > 0)
                    jump_to_page_number = result.PageNumber;

                // The reader's figures go into field state before validation, so they stand even
                // when validation later rewrites the text.
                field_context.State.ZonePageNumber = jump_to_page_number;
                field_context.State.RecognitionConfidence = result.Confidence;
                field_context.State.ZoneFillPercentage = Convert.ToDecimal(result.FillPercentage);
                field_context.State.HasQuestionableFill = result.HasQuestionableFill;
                field_context.State.LineMarkCount = result.MarkCount;
                field_context.State.DiscoveryProfileName = result.DiscoveryProfileName;


                // Suppression needs a blank value, and only warnings flagged as confidence
                // warnings are candidates; all other warnings survive.
                if ((recognition_warnings?.Any() ?? false) && string.IsNullOrEmpty(return_text))
                {
                    //	There is a blank value, but some warnings... only display warnings for monitored fields
                    var confidence_warnings = recognition_warnings.Where(error => error.IsConfidenceWarning).ToList();
                    // The proxy overrides this field's value with the blank text, so
                    // CanIgnoreField judges the ignore rule against the value just read.
                    if (confidence_warnings.Any() && FieldAutomation.FieldHasIgnoreAction(kfi_settings, field_settings, logger))
                    {
                        var proxy = new FieldValueProxy(kfi_context);
                        proxy.OverrideFieldValue(field_settings.Index, return_text);

                        if (FieldAutomation.CanIgnoreField(kfi_context, field_context, placeholder_replacer, FieldProcessAs.Keyboard, logger, proxy))
                        {
                            // Iterates the separate confidence_warnings list while removing from
                            // recognition_warnings, so the removals do not disturb the loop; each
                            // suppression is logged.
                            confidence_warnings.ForEach(warning =>
                            {
                                logger.LogDebug("Suppressing recognition warning due to blank value and ignore rule. Warning = '" + warning.Message + "'");
                                recognition_warnings.Remove(warning);
                            });
                        }
                    }
                }

                // Validation may rewrite the text and produces the final warning list. Its Errors
                // replace the state warnings that were cleared at the start.
                var cleaned_up = FieldValidation.ValidateRecognitionValue(
                    kfi_context, field_context, placeholder_replacer,
                    return_text, recognition_warnings, logger
                );
                return_text = cleaned_up.CleansedText;
                field_context.State.RecognitionWarnings = cleaned_up.Errors;

                //	If the zone has to be drawn by hand for a field, it needs to go into the dropdown
                //	list, so we need to clear the field and the list and add this as a list item
                if (field_settings.RequiresRecognitionSearchResultZone())
                {
                    // Both the list and the value are emptied before refilling, so a read with no
                    // match leaves the field blank instead of holding the previous read's entries.
                    field_value_manager.ClearListItems();
                    field_value_manager.ClearFieldValue();

                    //  In this case we need to actually "draw" the rectangle, so use the manager.
                    var match_display_manager = new RecognitionMatchDisplayManager(kfi_context.ViewManager, kfi_context.DocumentSummary, logger);

                    if (field_settings.RecognitionType == RecognitionTypes.Discovery)
                    {
                        // Best mode keeps one value. The discovery reader stores Area relative to
                        // the profile's search area, so adding SearchArea.Location restores page
                        // coordinates: a search area at (100, 200) and an area at (10, 20) draw at
                        // (110, 220).
                        if (field_settings.DiscoveryMatchReturnMode == DiscoveryMatchReturnMode.Best)
                        {
                            field_value_manager.AutomaticFieldValue(return_text);

                            if (result.MatchFound)
                            {
                                Rectangle match_rectangle = result.Area;
                                match_rectangle.Offset(result.SearchArea.Location);
                                match_display_manager.DisplayMatch(field_context, match_rectangle, jump_to_page_number);
                            }
                        }
                        else
                        {
                            // Any other mode lists every ranked match. The full results stay in
                            // state so the selected index can be mapped back to its page, area and
                            // profile.
                            field_context.State.DiscoveryResults = result.DiscoveryResults;

                            var case_change = field_context.FieldConfiguration.IndexCase;
                            // The first item uses the validated return_text, which already came
                            // from the top-ranked match; the rest use their raw text with
                            // IndexCase applied. A null DiscoveryResults gives a null sequence.
                            IEnumerable<string>? discovery_result_texts =
                                result.DiscoveryResults?.Select((discovery_result, index) => index == 0 ? return_text :
                                    case_change != CaseChanges.NoChange ? discovery_result.Text.ChangeTo(case_change) :
                                    discovery_result.Text);

                            field_value_manager.AppendListItems(discovery_result_texts, true, true);
                            // With at most one item there is nothing to choose: the single item is
                            // selected automatically, or nothing is selected when the list is
                            // empty.
                            if (field_context.State.ListCount <= 1)
                            {
                                field_value_manager.SelectSingleListItemOrNoneIfEmpty(FieldSourceInformation.Automatic(AutomaticValueSources.AutomaticField));
                            }
                            else
                            {
                                // With several matches a configured default item wins. Otherwise
                                // index -1 leaves nothing selected and records a manual source
                                // tied to recognition confidence.
                                if (!FieldListValue.SelectDefaultItem(field_context, field_value_manager, placeholder_replacer, logger))
                                {
                                    field_value_manager.SelectListItemAtIndex(-1, FieldSourceInformation.Manual(ManualValueSources.RecognitionConfidence));
                                }
                            }

                            // A selected item replaces the reported confidence and profile with
                            // those of that match and draws it on its own page. It uses the area
                            // held in DiscoveryResults, which the discovery reader copies without
                            // the search-area shift applied to the best match.
                            if (field_context.State.ListIndex > -1)
                            {
                                var discovery_result = field_context.State.DiscoveryResults[field_context.State.ListIndex]!;
                                field_context.State.RecognitionConfidence = discovery_result.Confidence;
                                field_context.State.DiscoveryProfileName = discovery_result.ProfileName;
                                match_display_manager.DisplayMatch(field_context, discovery_result.Area, discovery_result.PageNumber);
                            }
                            else
                            {
                                // With nothing selected, confidence becomes -1 and the profile
                                // name is cleared, so state does not describe the top match as if
                                // it had been chosen.
                                field_context.State.RecognitionConfidence = -1;
                                field_context.State.DiscoveryProfileName = null;
                            }
                        }

                    }
                    else if (field_settings.RecognitionType == RecognitionTypes.OCR && result.MatchFound)
                    {
                        // An OCR find-text match is drawn on the field's page at the area the
                        // reader reported.
                        match_display_manager.DisplayMatch(field_context, result.Area, jump_to_page_number);
                    }
                }
                else
                {
                    // Plain fields take the value directly; its length is added to the keystroke
                    // counter first, and a null text counts as 0.
                    app_context.KeystrokesCounter += return_text?.Length ?? 0;
                    field_value_manager.SelectListItemOrSetText(field_settings, return_text, FieldSourceInformation.Automatic(AutomaticValueSources.AutomaticField));
                }

                // The processing-filter flag is only raised here and never cleared, so it stays
                // true across later reads of the field.
                bool filters_applied = cleaned_up.ProcessingFiltersApplied;
                if (filters_applied == true)
                    field_context.State.ProcessingFiltersApplied = true;

                //	Return the OMR/BCR/ICR result
                return true;
            }
            catch (Exception ex)
            {
                // Anything set before the failure, such as the cleared warnings and the copied
                // confidence, stays as it is.
                logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Runs the reader and adds two optional extras. With update_zone_offsets, an OCR find,
        /// barcode or discovery read that returned text stores how far the match sits from the
        /// configured anchor; e.g. search area left 100 plus match left 15 minus anchor 90 gives X
        /// = 25. With validate_result, a type-specific check adds warnings. The reader's own return
        /// value is ignored, and exceptions are logged with the partly filled output returned.
        /// </summary>
        public static RecognitionResultAndWarnings PerformRecognitionOnFieldForProcessing(
            ImageProcessor_Class image_processor,
            KfiContext kfi_context, IKfiFieldContext field_context,
            AppContext app_context, PlaceholderReplacer? placeholder_replacer,
            IReadOnlyList<ZonalPageSummary> recognition_pages,
            FieldRecognitionOptions recognition_options,
            ref Rectangle zone_rectangle,
            bool validate_result, bool update_zone_offsets,
            IMemoryServices memory_services,
            ILogger logger
        )
        {
            RecognitionResultAndWarnings output = new RecognitionResultAndWarnings();
            try
            {
                var field_settings = field_context.FieldConfiguration;

                // A new lookup handler factory is made for each call, bound to this placeholder
                // replacer. It only reaches the discovery reader and the point factory.
                var data_source_lookup_handler_factory = kfi_context.CreateDataSourceLookupHandlerFactory(placeholder_replacer, logger);

                logger.LogDebug("Executing PerformRecognitionOnFieldForProcessing");

                PerformRecognitionOnField( 
                    image_processor,
                    kfi_context, field_context, app_context, 
                    kfi_context.DiscoveryProfileRepositoryFactory, placeholder_replacer,
                    recognition_pages, recognition_options,
                    data_source_lookup_handler_factory,
                    kfi_context.EventNotifier, 
                    ref zone_rectangle, out FieldRecognitionResult result,
                    memory_services, logger
                );
                // The result is stored even when the read failed, so callers work from an empty or
                // partial result rather than an error.
                output.Result = result;

                if (update_zone_offsets == true)
                {
                    //	Keep the top corner location so we can find this field on other pages
                    switch (recognition_options.RecognitionType)
                    {
                        case RecognitionTypes.OCR:
                            // An OCR read only has a movable match when find text is configured; a
                            // plain OCR zone records no offset.
                            if (string.IsNullOrEmpty(field_settings.OcrFindText) == false && !string.IsNullOrEmpty(result.Text))
                            {
                                field_context.State.ZoneOffset = new()
                                {
                                    X = result.SearchArea.Left + result.Area.Left - field_settings.ZoneAnchorLeft,
                                    Y = result.SearchArea.Top + result.Area.Top - field_settings.ZoneAnchorTop
                                };
                                field_context.State.ZoneOffsetIsSet = true;
                            }
                            break;
                        case RecognitionTypes.Barcode:
                        // Barcode and discovery matches record the offset whenever any text was
                        // read. Other types leave ZoneOffsetIsSet untouched, including a true
                        // value left from an earlier read.
                        case RecognitionTypes.Discovery:
                            if (!string.IsNullOrEmpty(result.Text))
                            {
                                field_context.State.ZoneOffset = new()
                                {
                                    X = result.SearchArea.Left + result.Area.Left - field_settings.ZoneAnchorLeft,
                                    Y = result.SearchArea.Top + result.Area.Top - field_settings.ZoneAnchorTop
                                };
                                field_context.State.ZoneOffsetIsSet = true;
                            }

                            break;
                    }
                }

                if (validate_result == true)
                {
                    //	Check if the field was misaligned with the template - check after it's been read so we can
                    //	use the recogntion confidence level and possibly not show an error :)
                    output.Warnings = new();

                    switch (recognition_options.RecognitionType)
                    {
                        case RecognitionTypes.Barcode:
                            //	No barcode? If valid data field then flag to review :)
                            var proxy = new FieldValueProxy(kfi_context);
                            proxy.OverrideFieldValue(field_settings.Index, result.Text);
                            if (FieldAutomation.FieldIgnoresItself(kfi_context, field_context, placeholder_replacer, logger, proxy) == false && string.IsNullOrEmpty(result.Text))
                                output.Warnings.Add(new()
                                {
                                    Level = ErrorLevels.Warning,
                                    Code = FieldErrorCodes.BarcodeNotFound,
                                    Message = "Barcode not found"
                                });

                            break;

                        case RecognitionTypes.Discovery:
                            //	Check confidence level
                            if (result.Area.IsEmpty && !string.IsNullOrEmpty(result.Text) && result.Confidence < field_settings.DiscoveryConfidenceThreshold)
                                output.Warnings.Add(new()
                                {
                                    Level = ErrorLevels.Warning,
                                    Code = FieldErrorCodes.LowRecognitionConfidence,
                                    Message = GetConfidenceWarningMessage(result.Confidence, field_settings.DiscoveryConfidenceThreshold)
                                });

                            break;
                        // The ICR, MICR and OCR checks use strict less-than against their own
                        // thresholds, so a confidence equal to the threshold passes. A failed MICR
                        // read's -1 warns against any threshold of 0 or more.
                        case RecognitionTypes.ICR:
                            //	Check confidence level
                            if (result.Confidence < field_settings.IcrConfidenceThreshold)
                                output.Warnings.Add(new()
                                {
                                    Level = ErrorLevels.Warning,
                                    Code = FieldErrorCodes.LowRecognitionConfidence,
                                    Message = GetConfidenceWarningMessage(result.Confidence, field_settings.IcrConfidenceThreshold)
                                });

                            break;
                        case RecognitionTypes.LineMark:
                            // More than one detected mark warns unless the field allows several.
                            // MarkCount also counts marks the reader left out of the text.
                            if (result.MarkCount > 1 && !field_settings.LineMarkAllowMultiple)
                                output.Warnings.Add(new()
                                {
                                    Level = ErrorLevels.Warning,
                                    Code = FieldErrorCodes.WrongNumberOfMarks,
                                    Message = "Too many line marks were detected"
                                });
                            break;
                        case RecognitionTypes.MICR:
                            //	Check confidence level
                            if (result.Confidence < field_settings.MicrConfidenceThreshold)
                                output.Warnings.Add(new()
                                {
                                    Level = ErrorLevels.Warning,
                                    Code = FieldErrorCodes.LowRecognitionConfidence,
                                    Message = GetConfidenceWarningMessage(result.Confidence, field_settings.MicrConfidenceThreshold)
                                });

                            break;
                        case RecognitionTypes.OCR:
                            //	Check confidence level
                            if (result.Confidence < field_settings.OcrConfidenceThreshold)
                                output.Warnings.Add(new()
                                {
                                    Level = ErrorLevels.Warning,
                                    Code = FieldErrorCodes.LowRecognitionConfidence,
                                    Message = GetConfidenceWarningMessage(result.Confidence, field_settings.OcrConfidenceThreshold)
                                });

                            break;
                        case RecognitionTypes.OMR:
                            //	Check questionable fill
                            if (result.HasQuestionableFill)
                                output.Warnings.Add(new()
                                {
                                    Level = ErrorLevels.Warning,
                                    Code = FieldErrorCodes.FillWithinQuestionableLimits,
                                    Message = "Verify the questionable field value"
                                });

                            break;
                    }
                }

                // Logged at debug level for every read, whatever its outcome.
                logger.LogDebug("Recognition Text = " + result.Text);
                logger.LogDebug($"Recognition Confidence = {result.Confidence}");
                logger.LogDebug($"Recognition FillPercentage = {result.FillPercentage}");
                foreach (var warning in output.Warnings)
                {
                    logger.LogWarning($"Field {field_settings.Index + 1} '{field_settings.Name}' recognition warning = '{warning.Message}''");
                }

            }
            catch (Exception ex)
            {
                // Errors are logged and the output is returned as far as it was filled, so the
                // caller cannot tell this from a read that found nothing.
                logger.LogError("{ex}", ex);
            }

            return output;
        }

        /// <summary>
        /// The form the KFI field editor calls (the zone images by ref): as the out form below.
        /// </summary>
        public static FieldRecognitionResult PerformRecognitionOnField(
            ImageProcessor_Class image_processor,
            IKfiContext kfi_context, IKfiFieldContext field_context, IDocumentSummary document_info,
            AppContext app_context, DiscoveryProfileRepositoryFactory discovery_profile_repository_factory,
            PlaceholderReplacer placeholder_replacer,
            bool update_zone_anchors, bool find_all_discovery_matches, bool? apply_zone_offsets,
            IDataSourceLookupHandlerFactory data_source_lookup_handler_factory,
            IEventNotifier event_notifier,
            ref ImageX? before_image, ref ImageX? after_image,
            IMemoryServices memory_services,
            ILogger logger)
        {
            // A null apply_zone_offsets counts as false, so the designer reads the configured zone
            // unless it explicitly asks for offsets.
            var result = PerformRecognitionOnField(image_processor, kfi_context, field_context, document_info, app_context, discovery_profile_repository_factory,
                placeholder_replacer, update_zone_anchors, find_all_discovery_matches, apply_zone_offsets == true, data_source_lookup_handler_factory, event_notifier,
                out var before, out var after, memory_services, logger);
            before_image = before;
            after_image = after;
            return result;
        }

        /// <summary>
        /// Designer read that also returns images for display. It runs the test read on the field's
        /// configured page and picks a rectangle for the pictures. It loads the before image,
        /// recomputes with the border offset for OMR, loads the after image and applies the field's
        /// enhancements to the after image only. The returned result is the test read's; an
        /// exception returns the type's default value after logging.
        /// </summary>
        public static FieldRecognitionResult PerformRecognitionOnField(
            ImageProcessor_Class image_processor,
            IKfiContext kfi_context, IKfiFieldContext field_context, IDocumentSummary document_info,
            AppContext app_context, DiscoveryProfileRepositoryFactory discovery_profile_repository_factory,
            PlaceholderReplacer placeholder_replacer,
            bool update_zone_anchors, bool find_all_discovery_matches, bool apply_zone_offsets,
            IDataSourceLookupHandlerFactory data_source_lookup_handler_factory,
            IEventNotifier event_notifier,
            out ImageX? before_image, out ImageX? after_image,
            IMemoryServices memory_services,
            ILogger logger
        )
        {
            //	Declarations
            before_image = null;
            after_image = null;

            try
            {
                var recognition_result = FieldRecognitionResult.Empty;

                var field_settings = field_context.FieldConfiguration;

                //	Get the calculated zone position
                ZonalPageSummary page_summary = CreateZonalPageSummary(kfi_context.State, document_info, field_settings.ZonePageNumber, logger);
                // Override page 0 keeps the configured page. This call writes confidence, fill and
                // the zone rectangle into field state.
                recognition_result = PerformRecognitionOnFieldForTesting(
                    image_processor,
                    kfi_context, field_context, document_info, app_context, discovery_profile_repository_factory, placeholder_replacer,
                    update_zone_anchors, data_source_lookup_handler_factory, event_notifier,
                    memory_services, logger,
                    0, find_all_discovery_matches, apply_zone_offsets
                );

                // A discovery read that found text shows the profile's search area. Any other case
                // recomputes with ignore_existing_zone_calculations true, because the test read
                // has just cached its own rectangle in state and would otherwise come back
                // unchanged. The OMR border stays off for the before image.
                var zone_rectangle = field_settings.RecognitionType == RecognitionTypes.Discovery && !recognition_result.SearchArea.IsEmpty && !string.IsNullOrEmpty(recognition_result.Text)
                     ? recognition_result.SearchArea
                     : CalculateFieldZonePosition(kfi_context, field_context, field_context.FieldConfiguration.DiscoveryProfiles.FirstOrDefault(), page_summary, apply_zone_offsets, apply_zone_offsets, false, true, app_context, () => new PointRecognition(app_context, data_source_lookup_handler_factory, logger), event_notifier, memory_services, logger);

                //	Load the pre-enhanced image
                LoadZoneImageFromFile(image_processor, field_settings, page_summary.PageReference, zone_rectangle, logger, out before_image);

                //	Do OMR BORDER OFFSET as we don't draw the zone on the image when border is present
                if (field_settings.RecognitionType == RecognitionTypes.OMR)
                    zone_rectangle = CalculateFieldZonePosition(kfi_context, field_context, field_context.FieldConfiguration.DiscoveryProfiles.FirstOrDefault(), page_summary, apply_zone_offsets, apply_zone_offsets, true, true, app_context, () => new PointRecognition(app_context, data_source_lookup_handler_factory, logger), event_notifier, memory_services, logger);

                // For OMR the after image comes from the rectangle with the border offset,
                // matching the area GetFieldValueUsingOmr reads; every other type reuses the
                // before rectangle.
                LoadZoneImageFromFile(image_processor, field_settings, page_summary.PageReference, zone_rectangle, logger, out after_image);


                SizeF recognition_zone_image_scale;
                // Enhancements change only the after image, so the two images compare the raw zone
                // with the enhanced one. The returned scale is not used.
                FieldImageUtil.ApplyEnhancements(image_processor, kfi_context, field_settings, zone_rectangle, page_summary.PageInfo, logger, ref after_image, out recognition_zone_image_scale, DynamicEnhancements.None);

                return recognition_result;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return default;
            }
        }

        /// <summary>
        /// A designer test on a single page. When update_zone_anchors is set, the anchors are reset
        /// to 0 before the read, so the offset is measured against the page origin. For barcode and
        /// discovery fields they are then set to the match position.
        /// </summary>
        /// <summary>
        /// The named form the zone editor tests a field in: direct_to_new (a zone just drawn) resets the zone anchors.
        /// </summary>
        public static FieldRecognitionResult PerformRecognitionOnFieldForTesting(
            ImageProcessor_Class image_processor,
            IKfiContext kfi_context, IKfiFieldContext field_context, IDocumentSummary document_info,
            AppContext app_context, DiscoveryProfileRepositoryFactory discovery_profile_repository_factory,
            PlaceholderReplacer placeholder_replacer,
            bool? direct_to_new, IDataSourceLookupHandlerFactory data_source_lookup_handler_factory,
            IEventNotifier event_notifier,
            IMemoryServices memory_services, ILogger logger)
            => PerformRecognitionOnFieldForTesting(image_processor, kfi_context, field_context, document_info, app_context, discovery_profile_repository_factory,
                placeholder_replacer, direct_to_new == true, data_source_lookup_handler_factory, event_notifier, memory_services, logger);

        /// <summary>
        /// Single-page designer read. Its options mark design mode, which stops the OCR reader from
        /// merging PDF text, and always ask for zone calculation, with offsets only when
        /// apply_zone_offsets is set. The zone page can be overridden, and the page's discovery OCR
        /// cache is cleared before and after. The figures and the zone rectangle are copied into
        /// field state, and for barcode and discovery fields the anchors are taken from the match.
        /// </summary>
        public static FieldRecognitionResult PerformRecognitionOnFieldForTesting(
            ImageProcessor_Class image_processor,
            IKfiContext kfi_context, IKfiFieldContext field_context, IDocumentSummary document_info,
            AppContext app_context, DiscoveryProfileRepositoryFactory discovery_profile_repository_factory,
            PlaceholderReplacer placeholder_replacer,
            bool update_zone_anchors, IDataSourceLookupHandlerFactory data_source_lookup_handler_factory,
            IEventNotifier event_notifier,
            IMemoryServices memory_services, ILogger logger, 
            int override_zone_page_number = 0, bool find_all_discovery_matches = false, bool apply_zone_offsets = false
        )
        {
            var recognition_result = FieldRecognitionResult.Empty;
            try
            {
                var field_settings = field_context.FieldConfiguration;
                // The anchors live on the field configuration, not on the per-document state.
                // Resetting them here changes what the processing offset calculation subtracts on
                // every later read.
                if (update_zone_anchors)
                {
                    field_settings.ZoneAnchorLeft = 0;
                    field_settings.ZoneAnchorTop = 0;
                }

                // Zone calculation runs with ignore_existing_zone_calculations false, so a
                // rectangle already cached in field state is used instead of being recomputed.
                var recognition_options = new FieldRecognitionOptions
                {
                    DesignMode = true,
                    RecognitionType = field_settings.RecognitionType,
                    CalculateZonePosition = true,
                    ApplyTemplatePageOffsets = apply_zone_offsets,
                    ApplyRelativeZoneOffsets = apply_zone_offsets,
                    FindAllDiscoveryMatches = find_all_discovery_matches,
                };

                var zone_rectangle = Rectangle.FromLTRB(
                    field_settings.ZoneLeft, field_settings.ZoneTop,
                    field_settings.ZoneRight, field_settings.ZoneBottom
                );

                // An override above zero picks another page to test on; 0 or less keeps the
                // configured page.
                var zone_page_number = override_zone_page_number > 0 ? override_zone_page_number : field_settings.ZonePageNumber;
                var page_summary = CreateZonalPageSummary(kfi_context.State, document_info, zone_page_number, logger);

                //  Prep OCR Page info
                //  We must ensure none is cached on the page info currently as we just want to provide the field summary when used in KFI Designer
                page_summary.PageInfo.DiscoveryOcrCache = null;


                // A single page, so even a discovery field set to search several pages is tested
                // on this one only.
                var pages = new List<ZonalPageSummary> { page_summary };

                PerformRecognitionOnField(
                    image_processor,
                    kfi_context, field_context, app_context, discovery_profile_repository_factory, placeholder_replacer,
                    pages, recognition_options,
                    data_source_lookup_handler_factory,
                    event_notifier,
                    ref zone_rectangle,
                    out recognition_result,
                    memory_services, logger
                );

                // The computed rectangle is cached below, so later placement calls for this field
                // return it until one passes ignore_existing_zone_calculations.
                field_context.State.RecognitionConfidence = recognition_result.Confidence;
                field_context.State.ZoneFillPercentage = Convert.ToDecimal(recognition_result.FillPercentage);
                field_context.State.HasQuestionableFill = recognition_result.HasQuestionableFill;
                field_context.State.LineMarkCount = recognition_result.MarkCount;
                field_context.State.ZoneRectangle = zone_rectangle;
                field_context.State.DiscoveryProfileName = recognition_result.DiscoveryProfileName;

                if (update_zone_anchors && ((field_settings.RecognitionType == RecognitionTypes.Barcode) || (field_settings.RecognitionType == RecognitionTypes.Discovery)))
                {
                    logger.LogInformation("Updating zone anchors on field");
                    // The anchor becomes the match's page position: the search area's corner plus
                    // the match's offset inside it, e.g. (100, 200) plus (15, 8) gives (115, 208).
                    // A later processing read at the same position then yields an offset of (0,
                    // 0).
                    field_settings.ZoneAnchorLeft = recognition_result.SearchArea.Left + recognition_result.Area.Left;
                    field_settings.ZoneAnchorTop = recognition_result.SearchArea.Top + recognition_result.Area.Top;
                }

                //  Now revoke PageInfo OCR 
                page_summary.PageInfo.DiscoveryOcrCache = null;

            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }

            return recognition_result;
        }

        /// <summary>
        /// Shared dispatcher behind the processing and designer reads. The first page positions the
        /// zone for every type except discovery, which receives all pages and works from its
        /// profiles; the positioned rectangle goes back through the ref. The reader's success is
        /// returned. No recognition pages gives false, and a type without a case leaves return_code
        /// true with an empty result.
        /// </summary>
        public static bool PerformRecognitionOnField(
            ImageProcessor_Class image_processor,
            IKfiContext kfi_context, IKfiFieldContext field_context,
            AppContext app_context, DiscoveryProfileRepositoryFactory discovery_profile_repository_factory,
            PlaceholderReplacer placeholder_replacer,
            IReadOnlyList<ZonalPageSummary> recognition_pages,
            FieldRecognitionOptions recognition_options,
            IDataSourceLookupHandlerFactory data_source_lookup_handler_factory,
            IEventNotifier event_notifier,
            ref Rectangle zone_rectangle, out FieldRecognitionResult recognition_result,
            IMemoryServices memory_services, ILogger logger
        )
        {
            bool return_code = true;

            recognition_result = FieldRecognitionResult.Empty;

            try
            {
                var page_summary = recognition_pages.FirstOrDefault();
                if (page_summary is null)
                {
                    logger.LogWarning("No recognition pages defined");
                    return false;
                }

                //	Get the calculated zone position
                if (recognition_options.CalculateZonePosition
                    && recognition_options.RecognitionType != RecognitionTypes.Discovery) // Not used for discovery!
                {
                    logger.LogDebug($"Calculating field zone position: CurrentZone={zone_rectangle}; ApplyTemplatePageOffsets={recognition_options.ApplyTemplatePageOffsets}; ApplyRelativeZoneOffsets={recognition_options.ApplyRelativeZoneOffsets}");
                    // The OMR border is left off because GetFieldValueUsingOmr adds it itself, and
                    // cached rectangles are honoured. The boolean result is not checked, so after
                    // a failed placement the reader gets the rectangle as the failure left it.
                    CalculateFieldZonePosition(
                        kfi_context, field_context, field_context.FieldConfiguration.DiscoveryProfiles.FirstOrDefault(),
                        page_summary,
                        ref zone_rectangle,
                        recognition_options.ApplyTemplatePageOffsets, recognition_options.ApplyRelativeZoneOffsets, false, false,
                        app_context, () => new PointRecognition(app_context, data_source_lookup_handler_factory, logger), event_notifier, memory_services, logger
                    );
                }

                logger.LogInformation($"Zone rectangle = {zone_rectangle}");

                //	Route to processing functions
                switch (recognition_options.RecognitionType)
                {
                    case RecognitionTypes.ICR:
                        {
                            return_code = GetFieldValueUsingIcr(image_processor, kfi_context, field_context, page_summary, zone_rectangle, logger, out recognition_result);
                            break;
                        }
                    case RecognitionTypes.MICR:
                        {
                            return_code = GetFieldValueUsingMicr(image_processor, kfi_context, field_context, page_summary, zone_rectangle, logger, out recognition_result);
                            break;
                        }
                    case RecognitionTypes.OCR:
                        {
                            // Only the OCR reader receives DesignMode, which decides whether PDF
                            // text is merged in.
                            return_code = GetFieldValueUsingOcr(image_processor, kfi_context, field_context, page_summary, zone_rectangle, recognition_options.DesignMode, memory_services, logger, out recognition_result);
                            break;
                        }
                    case RecognitionTypes.Barcode:
                        {
                            return_code = GetFieldValueUsingBcr(image_processor, kfi_context, field_context, page_summary, zone_rectangle, logger, out recognition_result);
                            break;
                        }
                    case RecognitionTypes.OMR:
                        {
                            return_code = GetFieldValueUsingOmr(image_processor, kfi_context, field_context, page_summary, zone_rectangle, logger, out recognition_result);
                            break;
                        }
                    case RecognitionTypes.Discovery:
                        {
                            // Discovery gets the whole page list and no zone rectangle.
                            // DiscoveryUtil searches its pages, and the search areas come back
                            // with each profile result.
                            return_code = GetFieldValueUsingDiscovery(
                                image_processor, app_context,
                                kfi_context, field_context,
                                discovery_profile_repository_factory, placeholder_replacer,
                                recognition_pages,
                                recognition_options, recognition_options.FindAllDiscoveryMatches,
                                data_source_lookup_handler_factory,
                                event_notifier,
                                out recognition_result,
                                memory_services,
                                logger
                            );
                            break;
                        }
                    case RecognitionTypes.LineMark:
                        return_code = GetFieldValueUsingLineMarkRecognition(image_processor, kfi_context, field_context, page_summary, zone_rectangle, logger, out recognition_result);
                        break;
                }


            }
            catch (Exception ex)
            {
                // An exception from any reader becomes false here, although each reader also
                // catches its own.
                logger.LogError("{ex}", ex);
                return_code = false;
            }

            return return_code;
        }
        /// <summary>
        /// Limits up to 100 quote the read confidence in the message. A limit above 100, which a
        /// confidence of at most 100 cannot meet, asks for mandatory verification instead. Example:
        /// 87 against a limit of 90 gives 'confidence = 87%', while against 101 it gives the
        /// mandatory text.
        /// </summary>
        private static string GetConfidenceWarningMessage(int field_confidence, int confidence_limit) => 
            confidence_limit <= 100 ? $"Verify the field value (confidence = {field_confidence}%)" :
            "Verify the field value (mandatory verification required)";

        /// <summary>
        /// Loads just zone_rectangle of the given page into the processor and hands the resulting
        /// image to the caller, who must dispose it; the readers do so in their finally blocks. On
        /// failure the processor's image is discarded, the out stays null and false is returned,
        /// which the readers treat as nothing to read.
        /// </summary>
        public static bool LoadZoneImageFromFile(ImageProcessor_Class image_processor, KfiFieldConfiguration field, IFilePageReference page_reference, Rectangle zone_rectangle, ILogger logger, [NotNullWhen(true)] out ImageX? zone_image)
        {
            zone_image = null;

            try
            {
                logger.LogDebug($"Loading field zone image from file {page_reference.Path}, Page={page_reference.PageNumber}");
                // The rectangle is applied during the load, so the processor holds only the zone,
                // not the whole page.
                image_processor.LoadImage(page_reference.Path, page_reference.PageNumber, zone_rectangle);

                logger.LogDebug("Releasing image from ImageProcessor");
                zone_image = image_processor.ReleaseImage();

                return true;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                // Clears any partly loaded image so the shared processor is empty for the next
                // reader.
                image_processor.DisposeImage();
                return false;
            }
        }

        /// <summary>
        /// Factor that maps configured sizes onto the enhanced zone image: template resolution over
        /// image resolution per axis, multiplied by the scale the enhancements applied. Example: a
        /// 300 dpi template, a 200 dpi zone image and a scale of 0.5 give 1.5 × 0.5 = 0.75. An
        /// unknown page or a zero resolution leaves that axis at 1, and an empty scale is skipped
        /// rather than zeroing the factor.
        /// </summary>
        private static SizeF GetZoneImageResizeFactor(KfiConfiguration kfi_settings, KfiFieldConfiguration field_settings, SizeF image_scale, ImageInfo image_info)
        {
            //	Declarations
            SizeF zone_image_resize_factor = new(1, 1);

            //	Resize the image back to the specified resolution...  for some reason an image that is captured is acquired
            //	at 300x300 is actually maybe 400x200 when displayed in a viewer... it is then broken to an image
            //	of 200x200 when displayed in the workview...   	Confused yet?
            //	If this happens, the zone on the target document needs to be resized to sit correctly.
            if (kfi_settings.TemplatePageExists(field_settings.ZonePageNumber))
            {
                var template_page_settings = kfi_settings.TemplatePageByNumber(field_settings.ZonePageNumber);
                if ((template_page_settings.HorizontalResolution > 0) && (image_info.ResolutionX > 0))
                    zone_image_resize_factor.Width = (float)(template_page_settings.HorizontalResolution / image_info.ResolutionX);
                if ((template_page_settings.VerticalResolution > 0) && (image_info.ResolutionY > 0))
                    zone_image_resize_factor.Height = (float)(template_page_settings.VerticalResolution / image_info.ResolutionY);
            }

            //	If the image has been scaled come taggable display (on workview) as it was too
            //	big to display scaled 1:1, then we need to adjust the zone accordingly...
            //	if the image is 400x200 original, but when scaled looks bigger than the viewport
            //	it is rescaled to 300x150 (to illustrate), the scaled factor values are 0.75x0.75,
            //	for this reason if the zone size is 100x100 and this is what the field recognition code
            //	thinks it might be - it will get the zone wrong... so we resize it down to 75x75 (in this example).
            if (!image_scale.IsEmpty)
            {
                zone_image_resize_factor.Width *= image_scale.Width;
                zone_image_resize_factor.Height *= image_scale.Height;
            }

            //	Return the resize factor
            return zone_image_resize_factor;
        }

        /// <summary>
        /// MICR reader: it loads and enhances the zone, scales the configured character heights by
        /// the resize factor and runs the MICR engine. Confidence starts at -1, so a failed read
        /// reports -1. A success reports the whole zone as both the search area and the match area.
        /// A load or enhancement failure returns false without any logging here.
        /// </summary>
        private static bool GetFieldValueUsingMicr(ImageProcessor_Class image_processor, IKfiContext kfi_context, IKfiFieldContext field_context, ZonalPageSummary page_summary, Rectangle zone_rectangle, ILogger logger, out FieldRecognitionResult recognition_result)
        {
            bool return_code = false;


            //	Declarations
            ImageX? zone_image = null;

            //	Check parameters
            KfiConfiguration kfi_settings = kfi_context.KfiConfiguration;
            KfiFieldConfiguration field_settings = field_context.FieldConfiguration;

            recognition_result = FieldRecognitionResult.Empty;
            recognition_result.PageNumber = page_summary.PageNumber;
            // Set before the try, so every failure path, including an engine returning false,
            // leaves -1 for the confidence checks.
            recognition_result.Confidence = -1;

            try
            {
                //	Load the image from file
                if (LoadZoneImageFromFile(image_processor, field_context.FieldConfiguration, page_summary.PageReference, zone_rectangle, logger, out zone_image))    
                {
                    //	Apply enhancements to the image

                    if (FieldImageUtil.ApplyEnhancements(image_processor, kfi_context, field_settings, zone_rectangle, page_summary.PageInfo, logger, ref zone_image, out var recognition_zone_image_scale, DynamicEnhancements.None))
                    {
                        var image_info = ImageInfoQuery.GetImageInfo(zone_image, logger);
                        SizeF enhanced_image_resize_factor = GetZoneImageResizeFactor(kfi_settings, field_settings, recognition_zone_image_scale, image_info);

                        // Example: a minimum height of 20 with a width factor of 1.5 becomes 30.
                        // The minimum uses the width factor and the maximum the height factor, and
                        // both are truncated to whole pixels.
                        MicrOptions recognition_options = new MicrOptions
                        {
                            MinimumCharacterHeight = (int)(field_settings.MicrMinimumCharacterHeight * enhanced_image_resize_factor.Width),
                            MaximumCharacterHeight = (int)(field_settings.MicrMaximumCharacterHeight * enhanced_image_resize_factor.Height)
                        };

                        //	Perform MICR recognition on the captured image
                        using (MicrRecognition micr_recognition = new MicrRecognition(logger))
                        {

                            // The engine is given a DIB handle made from the enhanced image rather
                            // than the image object itself.
                            nint zone_hdib = zone_image.ToHdib(true);
                            if (micr_recognition.PerformRecognition(zone_hdib, recognition_options, out MicrResult results))
                            {
                                //	Process the MICR recognition results
                                if ((field_settings.RowsInZone > 0) && (results.TextLines.Length > field_settings.RowsInZone))
                                {
                                    //	Restrict the amount of lines to be used for the field value
                                    results.TextLines = results.TextLines.Take(field_settings.RowsInZone).ToArray();
                                }

                                // Lines are joined with single spaces, capped at RowsInZone when
                                // that is positive; e.g. three lines with RowsInZone 2 keep the
                                // first two on one text line.
                                recognition_result.Text = string.Join(" ", results.TextLines);
                                recognition_result.SearchArea = zone_rectangle;
                                recognition_result.Area = zone_rectangle;
                                recognition_result.Confidence = results.Confidence;
                                return_code = true;
                            }
                            else
                            {
                                logger.LogError("MICR recognition failed");
                                return_code = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return_code = false;
            }
            finally
            {
                // The zone image is disposed on every path, whether the engine succeeded, failed
                // or threw.
                zone_image?.Dispose();
                zone_image = null;
            }

            return return_code;
        }

        /// <summary>
        /// OCR fields forward unchanged to GetFieldValueUsingImageGear.
        /// </summary>
        private static bool GetFieldValueUsingOcr(ImageProcessor_Class image_processor, IKfiContext kfi_context, IKfiFieldContext field_context, ZonalPageSummary page_summary, Rectangle zone_rectangle, bool design_mode, IMemoryServices memory_services, ILogger logger, out FieldRecognitionResult recognition_result)
        {
            return GetFieldValueUsingImageGear(image_processor, kfi_context, field_context, page_summary, zone_rectangle, design_mode, out recognition_result, memory_services, logger);
        }

        /// <summary>
        /// Zone OCR reader. It loads and enhances the zone, runs OCR, optionally runs a second
        /// pass, moves the words into page coordinates, merges PDF text outside design mode and
        /// filters the words per field. With find text it returns the matched word. Without it, it
        /// returns the flattened text, the lowest letter confidence (100 when there are no letters)
        /// and the union of letter areas. A null word list or a missing find phrase returns false.
        /// </summary>
        private static bool GetFieldValueUsingImageGear(ImageProcessor_Class image_processor, IKfiContext kfi_context, IKfiFieldContext field_context, ZonalPageSummary page_summary, Rectangle zone_rectangle, bool design_mode, out FieldRecognitionResult recognition_result, IMemoryServices memory_services, ILogger logger)
        {
            bool return_code = false;


            //	Declarations
            ImageX? zone_image = null;

            //	Check parameters
            KfiFieldConfiguration field_settings = field_context.FieldConfiguration;

            recognition_result = FieldRecognitionResult.Empty;
            recognition_result.PageNumber = page_summary.PageNumber;

            try
            {
                //	Load the image from file
                if (LoadZoneImageFromFile(image_processor, field_context.FieldConfiguration, page_summary.PageReference, zone_rectangle, logger, out zone_image))    
                {
                    //	Apply enhancements to the image
                    if (FieldImageUtil.ApplyEnhancements(image_processor, kfi_context, field_settings, zone_rectangle, page_summary.PageInfo, logger, ref zone_image, out var recognition_zone_image_scale, DynamicEnhancements.None))
                    {
                        //	Setup the OCR recognition options
                        using (ImageOcrRecognition ocr = ImageOcrRecognitionFactory.Instance.Create(true, NullOcrImageOptimiser.Instance))
                        {
                            // Rejected characters come back as '~' in the text, and high accuracy
                            // is requested together with zone location.
                            var ocrOptions = new OcrRecognitionOptions()
                            {
                                CharacterSetLanguage = field_settings.OcrLanguage,
                                CharacterSets = field_settings.OcrCharacterSets,
                                FillingMethod = field_settings.OcrAdvancedFillingMethod,
                                PerformanceTradeoff = OcrPerformanceTradeoffs.HighAccuracy,
                                RejectionCharacter = "~",
                                LogRecognitionText = true,
                                LocateZones = true
                            };

                            //	Perform OCR recognition on the captured image
                            var image_info = ImageInfoQuery.GetImageInfo(zone_image, logger);
                            // Recomputes the resolution ratio from the enhanced zone image,
                            // overwriting the one set during placement, before the word filter
                            // below reads it.
                            SetFieldResizeFactor(kfi_context.KfiConfiguration, field_context, image_info);
                            var recognition_words = ocr.PerformOcrRecognitionOnImageX(image_processor.ImagXpressControl, zone_image, ocrOptions);
                            // A null list means OCR gave nothing. Returning here still runs the
                            // finally block that disposes the zone image, and the result keeps
                            // only its page number.
                            if (recognition_words == null)
                            {
                                return false;
                            }

                            //	Second pass OCR, if enabled the first pass might not get accurate data
                            if (field_settings.OcrRunSecondPass)
                            {
                                // The second pass reuses the same engine, options, image and word
                                // list, and refines the list in place.
                                SecondPassOcr secondPassOcr = new(logger, ocr, ocrOptions)
                                {
                                    UseHighestConfidenceCharacter = field_settings.OcrUseHighestConfidenceCharacter
                                };

                                secondPassOcr.Run(image_processor.ImagXpressControl, zone_image, recognition_words);
                            }

                            //  Resize and offset the recognition words to match the original image offsets and resolution.
                            recognition_words.OffsetAndScale(zone_rectangle.Location, recognition_zone_image_scale);

                            //  Merge in PDF Text if enabled
                            bool handle_as_pdf_text = false;
                            // Design-mode reads never merge PDF text; in processing only
                            // ExtractPdfTextModes.Always does.
                            if (!design_mode)
                            {
                                var extract_pdf_text = field_settings.ExtractPdfText;
                                if (extract_pdf_text == ExtractPdfTextModes.Always)
                                {
                                    // PDF words are extracted at the zone image's resolution, each
                                    // axis rounded to a whole number with ties to even, and sorted
                                    // by Y then X.
                                    var pdf_recognition_words = PdfText.ExtractRecognitionWordsFromPdf(
                                        DocumentOutputManager.OriginalPdfPageOrCurrent(page_summary.DocumentPage), new Size(Convert.ToInt32(Math.Round(image_info.ResolutionX, MidpointRounding.ToEven)), Convert.ToInt32(Math.Round(image_info.ResolutionY, MidpointRounding.ToEven))),
                                        RecognitionWordSortMode.ByYX,
                                        true, memory_services, logger
                                    );

                                    if (pdf_recognition_words != null && pdf_recognition_words.Any())
                                    {
                                        // Only words inside the zone are merged. A successful
                                        // merge makes the text flatten later without regrouping
                                        // into lines.
                                        pdf_recognition_words = PdfText.LimitWordsToZone(pdf_recognition_words, zone_rectangle);                                            
                                        recognition_words = PdfText.MergeOcrAndPdfRecognitionWords(recognition_words, pdf_recognition_words, logger).ToArray();
                                        handle_as_pdf_text = true;
                                    }
                                }
                            }

                            //  Allow any custom filtering on a field by field basis to occur
                            OcrZoneRecognition recognition = new OcrZoneRecognition(field_settings, field_context.State.ZoneResolutionResize);
                            // Filtering runs after the merge, so PDF-derived words pass the same
                            // per-field rules as OCR words.
                            recognition_words = recognition.FilterWords(recognition_words).ToArray();

                            //	If the field contains a known phrase we need to look for it in the recognised words,
                            //	then if it is not found, assume this field has failed...
                            if (!string.IsNullOrWhiteSpace(field_settings.OcrFindText))
                            {
                                // The phrase is trimmed and must sit inside one recognised word.
                                // The result carries only that word's text, area and confidence,
                                // with the zone as the search area.
                                if (FindMatchInRecognitionWords(field_settings.OcrFindText.Trim(), recognition_words, out RecognitionWord? found))
                                {
                                    recognition_result.Text = found.Text;
                                    recognition_result.SearchArea = zone_rectangle;
                                    recognition_result.Area = found.Area;
                                    recognition_result.Confidence = found.Confidence;
                                    recognition_result.MatchFound = true;
                                    return_code = true;
                                }
                                else
                                {
                                    logger.LogWarning("Unable to find word " + field_settings.OcrFindText + " in OCR results");
                                    return_code = false;
                                }
                            }
                            else
                            {
                                //	Repetitions are always handled on a character by character basis, so this isn't really the
                                //	normal way to do things, but we could have a single word recognised here (possibly)

                                List<RecognitionLetter> letters;
                                // PDF-merged words are flattened in their existing order; OCR-only
                                // words are first regrouped into lines by
                                // ReturnLinesFromRecognitionWords.
                                if (handle_as_pdf_text)
                                {
                                    letters = PdfText.FlatternToLettersWithWhitespace(recognition_words, field_settings.RowsInZone, field_settings.RowsInZoneDelimiter);
                                }
                                else
                                {
                                    letters = ReturnLinesFromRecognitionWords(recognition_words, image_info, field_settings);
                                }

                                recognition_result.Text = new string(letters.Select(letter => letter.Character).ToArray());
                                recognition_result.RecognitionLetters = letters;
                                // No letters gives an empty text with confidence 100, which passes
                                // any threshold up to 100.
                                recognition_result.Confidence = letters.MinOrDefault(letter => letter.Confidence, 100);
                                recognition_result.SearchArea = zone_rectangle;
                                recognition_result.Area = letters.Select(letter => letter.Area).Union();
                                return_code = true;
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return_code = false;
            }
            finally
            {
                if (zone_image != null)
                {
                    zone_image.Dispose();
                    zone_image = null;
                }
            }

            return return_code;
        }

        /// <summary>
        /// Barcode reader. Up to 30 barcodes are read from the enhanced zone, and the first one
        /// that passes the prefix and length rules, an optional checksum and the BarcodeIndex rule
        /// is taken. Its area is scaled back from the enhanced image but stays relative to the
        /// zone, which is reported as the search area, so the page position is SearchArea plus
        /// Area. Finding no barcode still returns true with empty text; only a load, enhancement or
        /// thrown failure returns false.
        /// </summary>
        private static bool GetFieldValueUsingBcr(ImageProcessor_Class image_processor, IKfiContext kfi_context, IKfiFieldContext field_context, ZonalPageSummary page_summary, Rectangle zone_rectangle, ILogger logger, out FieldRecognitionResult recognition_result)
        {
            bool return_code = false;


            //	Declarations
            ImageX? zone_image = null;

            //	Check parameters
            KfiFieldConfiguration field_settings = field_context.FieldConfiguration;

            recognition_result = FieldRecognitionResult.Empty;
            recognition_result.PageNumber = page_summary.PageNumber;

            try
            {
                //	Load the image from file
                if (LoadZoneImageFromFile(image_processor, field_context.FieldConfiguration, page_summary.PageReference, zone_rectangle, logger, out zone_image))    
                {
                    //	Apply enhancements to the image
                    if (FieldImageUtil.ApplyEnhancements(image_processor, kfi_context, field_settings, zone_rectangle, page_summary.PageInfo, logger, ref zone_image, out var recognition_zone_image_scale, DynamicEnhancements.None))
                    {
                        using (BarcodeRecognition barcode_recognition = new BarcodeRecognition(logger))
                        {
                            BarcodeRecognitionOptions recognition_options = new BarcodeRecognitionOptions
                            {
                                BarcodeTypes = field_settings.ZoneBarcodeTypes,
                                MaximumBarcodes = 30,
                                AutoRepairImage = true,
                                ScanDistance = field_settings.BarcodeScanDistance,
                                IgnoreMissingCode39StartStop = field_settings.BarcodeIgnoreMissingCode39StartStop
                            };

                            BarcodeResult[]? results = null;
                            // The image is passed by ref, so whatever image the engine leaves in
                            // zone_image is the one the finally block disposes.
                            if (barcode_recognition.RecogniseBarcodesOnImageXDestructive(ref zone_image, recognition_options, out results))
                            {
                                var found_barcode = false;
                                // The loop ends at the first accepted result, and a null result
                                // array counts as empty.
                                for (int result_index = 0, result_count = results?.Length ?? 0; (result_index < result_count) && (!found_barcode); result_index++)
                                {
                                    BarcodeResult result = results![result_index];
                                    logger.LogInformation("Barcode Value: " + result.Value);
                                    logger.LogInformation("Barcode Type: " + result.BarcodeName);

                                    // The prefix and length rules come first; a value that fails
                                    // them is never checksum-checked.
                                    found_barcode = BarcodeRecognition.FoundRequiredBarcode(result.Value, field_settings.BarcodeStartsWith, field_settings.BarcodeMinimumLength, field_settings.BarcodeMaximumLength, logger);
                                    if (found_barcode)
                                    {
                                        var checksum_validation = field_settings.BarcodeChecksumValidation;
                                        // When a checksum applies and holds, the last character is
                                        // removed from the value. An invalid checksum, or any
                                        // exception during the check, rejects this barcode and the
                                        // loop moves on.
                                        if (checksum_validation.ValueRequiresChecksumValidation(result.Value, field_settings.BarcodeModuloValue, field_settings.BarcodeModuloWeightingMask, ModuloModes.BarcodeValue, logger))
                                        {
                                            try
                                            {
                                                // A modulo value that is not an integer is passed on
                                                // as -1.
                                                if (!int.TryParse(field_settings.BarcodeModuloValue, out var modulo_value))
                                                    modulo_value = -1;
                                                if (checksum_validation.IsChecksumValid(result.Value, logger, modulo_value, field_settings.BarcodeModuloWeightingMask))
                                                {
                                                    logger.LogInformation("Barcode checksum is valid");
                                                    result.Value = result.Value.Substring(0, result.Value.Length - 1);
                                                }
                                                else
                                                {
                                                    logger.LogInformation("Barcode checksum is invalid, ignoring barcode");
                                                    found_barcode = false;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                logger.LogWarning("Barcode checksum validation error: " + ex.Message);
                                                found_barcode = false;
                                            }
                                        }
                                    }

                                    if (found_barcode)
                                    {
                                        // BarcodeIndex -1 accepts the first qualifying barcode;
                                        // any other value accepts only the barcode at that
                                        // position in the engine's list. Example: with index 2,
                                        // qualifying results at positions 0 and 1 are skipped, and
                                        // position 2 is taken only if it qualifies too.
                                        found_barcode = field_settings.BarcodeIndex == -1;
                                        found_barcode |= result_index == field_settings.BarcodeIndex;

                                        if (found_barcode)
                                        {
                                            recognition_result.Text = result.Value;
                                            recognition_result.Confidence = result.Confidence;
                                            recognition_result.BarcodeName = result.BarcodeName;
                                            recognition_result.BarcodeStyle = result.BarcodeType;

                                            //  Scale the barcode area back to the original image resolution
                                            var area = result.Area;
                                            // Dividing by the enhancement scale maps the area back
                                            // to source pixels, e.g. a scale of 2 turns X = 100
                                            // into 50; the values are truncated.
                                            area.X = (int)(area.X / recognition_zone_image_scale.Width);
                                            area.Y = (int)(area.Y / recognition_zone_image_scale.Height);
                                            area.Width = (int)(area.Width / recognition_zone_image_scale.Width);
                                            area.Height = (int)(area.Height / recognition_zone_image_scale.Height);

                                            recognition_result.SearchArea = zone_rectangle;
                                            recognition_result.Area = area;
                                            recognition_result.Rotation = result.Skew;
                                            logger.LogInformation($"Barcode skew angle = {result.Skew}");
                                            logger.LogInformation($"Barcode confidence = {result.Confidence}");

                                            // The column mask applies to the value after any
                                            // checksum character has been removed.
                                            if (field_settings.UseBarcodeMask)
                                            {
                                                logger.LogDebug($"Applying column mask to barcode text");
                                                recognition_result.Text =
                                                    BarcodeRecognition.ApplyColumnMask(
                                                        recognition_result.Text,
                                                        field_settings.BarcodeMaskStartColumn, field_settings.BarcodeMaskEndColumn
                                                    );
                                            }
                                        }
                                    }
                                }
                            }

                            return_code = true;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return_code = false;
            }
            finally
            {
                if (zone_image != null)
                {
                    zone_image.Dispose();
                    zone_image = null;
                }
            }

            return return_code;
        }

        /// <summary>
        /// OMR reader. It adds the border offset and clamps to the page, loads and enhances the
        /// zone, and counts pure black pixels in it. The fill percentage is compared with the hit
        /// limits to choose the hit or miss value and a questionable flag. The enhanced image is
        /// handed to the processor, which owns it from then on, and the finally block discards the
        /// processor's image on every path.
        /// </summary>
        private static bool GetFieldValueUsingOmr(ImageProcessor_Class image_processor, IKfiContext kfi_context, IKfiFieldContext field_context, ZonalPageSummary page_summary, Rectangle zone_rectangle, ILogger logger, out FieldRecognitionResult recognition_result)
        {
            //	Declarations
            bool return_code = false;
            ImageX? zone_image = null;

            var kfi_settings = kfi_context.KfiConfiguration;
            var field_settings = field_context.FieldConfiguration;

            recognition_result = FieldRecognitionResult.Empty;
            recognition_result.PageNumber = page_summary.PageNumber;

            try
            {
                //	Apply the zone border offset for OMR only
                ImageInfo image_info = ImageInfoQuery.GetImageInfo(page_summary.DocumentPage.PageReference, logger);
                // The border offset is applied here rather than during placement, which is why
                // placement callers pass apply_omr_border_offset false. The bounds come from the
                // whole page image.
                zone_rectangle = ZoneCoordinates.ApplyOmrBorderOffset(zone_rectangle, kfi_context.KfiConfiguration, field_context.FieldConfiguration);
                zone_rectangle = ZoneCoordinates.LimitToImageBounds(zone_rectangle, image_info);
                logger.LogDebug($"OMR Zone with Border Offset = {zone_rectangle}");

                //	Load the image from file
                if (LoadZoneImageFromFile(image_processor, field_context.FieldConfiguration, page_summary.PageReference, zone_rectangle, logger, out zone_image))    
                {
                    //	Apply enhancements to the image
                    if (FieldImageUtil.ApplyEnhancements(image_processor, kfi_context, field_settings, zone_rectangle, page_summary.PageInfo, logger, ref zone_image, out var recognition_zone_image_scale, DynamicEnhancements.None))
                    {
                        //	Read the resulting UNPACKED DIB into the master OmrZoneImageProcessor object
                        if (image_processor.LoadImage(zone_image))
                        {
                            //	We have just transferred ownership of the zone image
                            zone_image = null;

                            //	Now get some information we need to determine the hit/miss level
                            image_info = image_processor.GetImageInfo();
                            // Only pixels that are exactly black count; any other colour,
                            // including dark grey, counts as unfilled. Example: a 100 × 50 zone
                            // has 5000 pixels, and 1200 black ones give 24%.
                            long blacked_out_points = image_processor.GetColourCount(Color.FromArgb(0, 0, 0));
                            // Width and height are widened to long before multiplying, so the
                            // pixel total of a large zone cannot overflow int.
                            long total_points = Convert.ToInt64(image_info.ImageWidth) * Convert.ToInt64(image_info.ImageHeight);
                            double black_percentage = 100.0 * ((double)blacked_out_points / (double)total_points);

                            //	Check the hit/miss level
                            double hit_fill_minimum_percentage, hit_fill_maximum_percentage, hit_fill_questionable_percentage;
                            string? not_filled_value, filled_value;
                            // Form-level defaults replace all five values together, and a null hit
                            // or miss value becomes an empty string.
                            if (field_settings.UseFormLevelOmrZoneDefaults)
                            {
                                hit_fill_minimum_percentage = (double)kfi_settings.FieldDefaults.HitFillMinimumPercentage;
                                hit_fill_maximum_percentage = (double)kfi_settings.FieldDefaults.HitFillMaximumPercentage;
                                hit_fill_questionable_percentage = (double)kfi_settings.FieldDefaults.HitFillQuestionablePercentage;
                                not_filled_value = kfi_settings.FieldDefaults.MissValue ?? string.Empty;
                                filled_value = kfi_settings.FieldDefaults.HitValue ?? string.Empty;
                            }
                            else
                            {
                                hit_fill_minimum_percentage = (double)field_settings.HitFillMinimumPercentage;
                                hit_fill_maximum_percentage = (double)field_settings.HitFillMaximumPercentage;
                                hit_fill_questionable_percentage = (double)field_settings.HitFillQuestionablePercentage;
                                not_filled_value = field_settings.MissValue ?? string.Empty;
                                filled_value = field_settings.HitValue ?? string.Empty;
                            }
                            // This is a questionable band around the minimum: minimum 20 with
                            // questionable 5 gives 15 to 25. A fill of 17 is a questionable miss,
                            // 22 a questionable hit and 30 a clear hit. A questionable value of 0
                            // turns the flag off.
                            var questionables_lower_bound = hit_fill_minimum_percentage - hit_fill_questionable_percentage;
                            var questionables_upper_bound = hit_fill_minimum_percentage + hit_fill_questionable_percentage;
                            var questionable_check = hit_fill_questionable_percentage != 0;

                            //	Write the results
                            recognition_result.SearchArea = zone_rectangle;
                            recognition_result.Area = zone_rectangle;
                            recognition_result.FillPercentage = black_percentage;
                            if (black_percentage < hit_fill_minimum_percentage)
                            {
                                //	This is now a miss
                                recognition_result.Text = not_filled_value;
                                recognition_result.HasQuestionableFill = questionable_check && (recognition_result.FillPercentage >= questionables_lower_bound);
                            }
                            else if ((hit_fill_maximum_percentage < 100) && (black_percentage > hit_fill_maximum_percentage))
                            {
                                //	This is now a miss
                                recognition_result.Text = not_filled_value;
                                // Above a maximum that is below 100, the zone counts as a miss and
                                // is always questionable when the check is on. A maximum of 100 or
                                // more disables this test.
                                recognition_result.HasQuestionableFill = questionable_check;
                            }
                            else
                            {
                                //	This is now a hit
                                recognition_result.Text = filled_value;
                                recognition_result.HasQuestionableFill = questionable_check && (recognition_result.FillPercentage < questionables_upper_bound);
                            }
                            return_code = true;

                        }
                        else
                        {
                            logger.LogError("Failed to load image after enhancements");
                            return_code = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return_code = false;
            }
            finally
            {
                //	Clean up - gut the image from the master OmrZoneImageProcessor
                image_processor.DisposeImage();

                // zone_image is null here when the processor took it, so only an image that was
                // never handed over is disposed.
                if (zone_image != null)
                {
                    zone_image.Dispose();
                    zone_image = null;
                }
            }

            return return_code;
        }

        /// <summary>
        /// ICR entry. With dynamic enhancement the zone is read three times (thinned, unchanged and
        /// thickened), and FindMostAccurateRecognitionResult picks one pass, whose own success flag
        /// is returned. Otherwise a single unchanged pass is made.
        /// </summary>
        private static bool GetFieldValueUsingIcr(ImageProcessor_Class image_processor, IKfiContext kfi_context, IKfiFieldContext field_context, ZonalPageSummary page_summary, Rectangle zone_rectangle, ILogger logger, out FieldRecognitionResult recognition_result)
        {
            bool return_code = false;

            if (field_context.FieldConfiguration.UseDynamicEnhancement)
            {
                var recognition_results = new FieldRecognitionResult[3];
                var enhancements = new DynamicEnhancements[] {
                    DynamicEnhancements.Thin, DynamicEnhancements.None, DynamicEnhancements.Thicken
                };
                var pass_results = new bool[3];

                for (var i = 0; i < enhancements.Length; i++)
                {
                    logger.LogInformation("Performing ICR/OCR recognition pass #" + (i + 1));
                    // All three passes run even if an early one succeeds, because the choice
                    // compares them all.
                    pass_results[i] = GetFieldValueUsingIcrSinglePass(image_processor, kfi_context, field_context, page_summary, zone_rectangle, enhancements[i], logger, out recognition_results[i]);
                }

                var most_accurate = FindMostAccurateRecognitionResult(recognition_results, logger);
                logger.LogInformation("Most accurate enhancement pass was calculated to be pass " + (most_accurate + 1) + " of 3. Using those results");
                recognition_result = recognition_results[most_accurate];
                return_code = pass_results[most_accurate];
            }
            else
            {
                return_code = GetFieldValueUsingIcrSinglePass(image_processor, kfi_context, field_context, page_summary, zone_rectangle, DynamicEnhancements.None, logger, out recognition_result);
            }

            return return_code;
        }

        /// <summary>
        /// Stores the template-to-image resolution ratio for the word filters, computed from the
        /// zone image rather than the page. Example: a 300 dpi template over a 150 dpi image gives
        /// 2. An axis with a zero on either side, or a template page that cannot be found, gets 1.
        /// </summary>
        private static void SetFieldResizeFactor(KfiConfiguration kfi, IKfiFieldContext field_context, ImageInfo source_image_info)
        {
            SizeF template_resolution = GetTemplatePageResolution(kfi, field_context.FieldConfiguration.ZonePageNumber);
            if (template_resolution != SizeF.Empty)
            {
                field_context.State.ZoneResolutionResize = new()
                {
                    X = ((template_resolution.Width > 0) && (source_image_info.ResolutionX > 0)) ? template_resolution.Width / source_image_info.ResolutionX : 1,
                    Y = ((template_resolution.Height > 0) && (source_image_info.ResolutionY > 0)) ? template_resolution.Height / source_image_info.ResolutionY : 1
                };
            }
            else
            {
                field_context.State.ZoneResolutionResize = new(1, 1);
            }
        }

        /// <summary>
        /// Turns the bits of IcrZoneRecSet into SmartZone character filters. A filter is added only
        /// when every bit of its mask is present, so a value of 3 meets masks 1, 2 and 3 but not 7,
        /// since 3 &amp; 7 is 3. Several filters can apply together, and the custom filter is added
        /// first when enabled.
        /// </summary>
        private static SmartZoneCharacterFilters SmartZoneICRFilterFromFieldSettings(KfiFieldConfiguration field)
        {
            var filter = default(SmartZoneCharacterFilters);

            if (field.UseCustomCharacterFilter)
                filter |= SmartZoneCharacterFilters.CustomFilter;

            if (IsEnumFlagSet(field.IcrZoneRecSet, 3))
                filter |= SmartZoneCharacterFilters.NumericsIncludingPeriod;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 255))
                filter |= SmartZoneCharacterFilters.AlphaNumerics;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 7))
                filter |= SmartZoneCharacterFilters.Numerics;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 288))
                filter |= SmartZoneCharacterFilters.Punctuation;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 32))
                filter |= SmartZoneCharacterFilters.Uppercase;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 272))
                filter |= SmartZoneCharacterFilters.Arithmetic;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 16))
                filter |= SmartZoneCharacterFilters.Lowercase;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 4))
                filter |= SmartZoneCharacterFilters.Special;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 1))
                filter |= SmartZoneCharacterFilters.Signs;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 8))
                filter |= SmartZoneCharacterFilters.Currency;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 2))
                filter |= SmartZoneCharacterFilters.Alpha;

            return filter;
        }

        /// <summary>
        /// Builds the same mapping for the OCR engine options, also from IcrZoneRecSet, so the ICR
        /// and OCR engines receive identical filters for a field.
        /// </summary>
        private static SmartZoneCharacterFilters SmartZoneOCRFilterFromFieldSettings(KfiFieldConfiguration field)
        {
            var filter = default(SmartZoneCharacterFilters);

            if (field.UseCustomCharacterFilter)
                filter |= SmartZoneCharacterFilters.CustomFilter;

            if (IsEnumFlagSet(field.IcrZoneRecSet, 3))
                filter |= SmartZoneCharacterFilters.NumericsIncludingPeriod;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 255))
                filter |= SmartZoneCharacterFilters.AlphaNumerics;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 7))
                filter |= SmartZoneCharacterFilters.Numerics;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 288))
                filter |= SmartZoneCharacterFilters.Punctuation;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 32))
                filter |= SmartZoneCharacterFilters.Uppercase;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 272))
                filter |= SmartZoneCharacterFilters.Arithmetic;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 16))
                filter |= SmartZoneCharacterFilters.Lowercase;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 4))
                filter |= SmartZoneCharacterFilters.Special;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 1))
                filter |= SmartZoneCharacterFilters.Signs;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 8))
                filter |= SmartZoneCharacterFilters.Currency;
            if (IsEnumFlagSet(field.IcrZoneRecSet, 2))
                filter |= SmartZoneCharacterFilters.Alpha;

            return filter;
        }

        /// <summary>
        /// True only when all bits of flag_to_check are set; a zero flag always counts as set.
        /// </summary>
        private static bool IsEnumFlagSet(int input_value, int flag_to_check)
        {
            return (input_value & flag_to_check) == flag_to_check;
        }

        /// <summary>
        /// Expands comma-separated line-mark values into one entry per segment. An item a-b, where
        /// either number may be negative, becomes every integer from a to b; anything else is kept
        /// as written, surrounding spaces included. Example: 'A,1-3,-2--1' gives A, 1, 2, 3, -2,
        /// -1. A descending range such as 5-3 makes Enumerable.Range throw, which the line-mark
        /// reader's catch turns into false; null gives an empty array.
        /// </summary>
        private static string[] ExtractLineMarkRangeValues(string input_value)
        {
            var split_values = (input_value ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            var values = new List<string>();
            foreach (var value in split_values)
            {
                var match = System.Text.RegularExpressions.Regex.Match(value, @"^(\-?\d+)\-(\-?\d+)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    var range_start = int.Parse(match.Groups[1].Value);
                    var range_end = int.Parse(match.Groups[2].Value);
                    values.AddRange(Enumerable.Range(range_start, (range_end - range_start) + 1).Select(n => n.ToString()));
                }
                else
                {
                    values.Add(value);
                }
            }

            return values.ToArray();
        }
        /// <summary>
        /// Line-mark reader. The number of configured values sets the number of segments; the
        /// recogniser returns the segment index of each detected mark, and those indexes pick the
        /// values. Example: values A, B, C with marks in segments 2 and 0 give 'C' when only one
        /// mark is allowed, or C and A joined by the delimiter when several are, with MarkCount 2
        /// either way. An index beyond the value list throws and is caught as a failed read.
        /// </summary>
        private static bool GetFieldValueUsingLineMarkRecognition(ImageProcessor_Class image_processor, IKfiContext kfi_context, IKfiFieldContext field_context, ZonalPageSummary page_summary, Rectangle zone_rectangle, ILogger logger, out FieldRecognitionResult recognition_result)
        {
            bool return_code = false;


            //	Declarations
            ImageX? zone_image = null;

            //	Check parameters
            var field_settings = field_context.FieldConfiguration;

            recognition_result = FieldRecognitionResult.Empty;
            recognition_result.PageNumber = page_summary.PageNumber;

            try
            {
                //	Load the image from file
                if (LoadZoneImageFromFile(image_processor, field_context.FieldConfiguration, page_summary.PageReference, zone_rectangle, logger, out zone_image))    
                {
                    
                    //	Apply enhancements to the image
                    if (FieldImageUtil.ApplyEnhancements(image_processor, kfi_context, field_settings, zone_rectangle, page_summary.PageInfo, logger, ref zone_image, out var recognition_zone_image_scale, DynamicEnhancements.None))
                    {
                        ImageInfo image_info = ImageInfoQuery.GetImageInfo(zone_image, logger);
                        SetFieldResizeFactor(kfi_context.KfiConfiguration, field_context, image_info);

                        var segments = ExtractLineMarkRangeValues(field_settings.LineMarkRangeValues);
                        var detect_multiple = field_settings.LineMarkAllowMultiple;

                        var line_mark_recognition = new LineMarkRecognition(logger)
                        {
                            LineSegments = segments.Length,
                            BlockLengthPercent = field_settings.LineMarkBlockLengthPercent,
                            MinimumFillPercent = field_settings.LineMarkMinimumFillPercent,
                            MaximumFillPercent = field_settings.LineMarkMaximumFillPercent,
                            RoundingAmount = field_settings.LineMarkRoundingAmount,
                            DetectEndPoints = field_settings.LineMarkDetectEndPoints
                        };

                        var segment_results = line_mark_recognition.DetectLineMarks(image_processor, zone_image);
                        var values = new List<string>();
                        for (int i = 0; i < segment_results.Length; i++)
                        {
                            // The first detected mark is always kept; the others only when
                            // multiple marks are allowed.
                            if ((i == 0) || detect_multiple)
                                values.Add(segments[segment_results[i]]);
                        }

                        recognition_result.MarkCount = segment_results.Length;
                        recognition_result.Text = string.Join(field_settings.LineMarkValueDelimiter, values);

                        return_code = true;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return_code = false;
            }
            finally
            {
                if (zone_image != null)
                {
                    zone_image.Dispose();
                    zone_image = null;
                }
            }

            return return_code;
        }

        /// <summary>
        /// Reads one zone with the Drarivan ICR engine, the OS OCR engine, or both, depending on
        /// IcrEngineType. The drarivan_ocr_run and os_ocr_run flags are set only when that engine
        /// threw, so they mark failure rather than execution.
        /// </summary>
        private static bool GetFieldValueUsingIcrSinglePass(ImageProcessor_Class image_processor, IKfiContext kfi_context, IKfiFieldContext field_context, ZonalPageSummary page_summary, Rectangle zone_rectangle, DynamicEnhancements dynamic_enhancement, ILogger logger, out FieldRecognitionResult recognition_result)
        {
            // Each engine works on its own copy of the enhanced image, filters its words per field
            // and flattens them into letters, giving text, the lowest letter confidence (100 when
            // there are none) and the union of letter areas. With both engines, ICR wins when it
            // did not throw and has positive confidence, unless OCR did not throw and scored
            // strictly higher. If enhancement fails, neither engine runs, yet a single-engine type
            // still returns the empty result with true.
            KfiFieldConfiguration field_settings = field_context.FieldConfiguration;
            bool drarivan_ocr_run = false;
            bool os_ocr_run = false;
            bool return_code = false;
            //	Declarations
            ImageX? zone_image = null;
     
            recognition_result = FieldRecognitionResult.Empty;
            recognition_result.PageNumber = page_summary.PageNumber;
            // The zone becomes the search area even for an empty result, so a failed read still
            // tells callers where it looked.
            recognition_result.SearchArea = zone_rectangle;

            try
            {
                //	Load the image from file
                if (LoadZoneImageFromFile(image_processor, field_context.FieldConfiguration, page_summary.PageReference, zone_rectangle, logger, out zone_image))    
                {
                    IcrEngineTypes icr_type = field_settings.IcrEngineType;
                    SizeF recognition_zone_image_scale = new(1, 1);
                    // Each engine fills its own result so the two can be compared afterwards.
                    var drarivan_results = new FieldRecognitionResult { SearchArea = zone_rectangle };
                    var os_results = new FieldRecognitionResult { SearchArea = zone_rectangle };

                    //	Apply enhancements to the image
                    if (FieldImageUtil.ApplyEnhancements(image_processor, kfi_context, field_settings, zone_rectangle, page_summary.PageInfo, logger, ref zone_image, out recognition_zone_image_scale, dynamic_enhancement))    
                    {
                        ImageInfo image_info = ImageInfoQuery.GetImageInfo(zone_image, logger);
                        SetFieldResizeFactor(kfi_context.KfiConfiguration, field_context, image_info);

                        if ((icr_type == IcrEngineTypes.Drarivan) || (icr_type == IcrEngineTypes.Both))
                        {
                            //	Setup the ICR options
                            logger.LogInformation("Processing zone using Drarivan ICR engine");
                            using (SmartZoneIcr ocr = new SmartZoneIcr(logger, SmartZoneIcrEngineFactory.Instance))
                            {
                                // Language, segmentation switches and field type come straight
                                // from the field, and the character filters are built from
                                // IcrZoneRecSet.
                                var ocrOptions = new SmartZoneIcrOptions()
                                {
                                    LanguageName = field_settings.IcrLanguage,
                                    MultipleTextLines = field_settings.IcrSegmentationMultipleTextLines,
                                    SplitMergedCharacters = field_settings.IcrSegmentationSplitMergedChars,
                                    SplitOverlappingCharacters = field_settings.IcrSegmentationSplitOverlappingChars,
                                    DetectSpaces = !(field_settings.InputCharactersToRemove?.Contains(" ") ?? false), // default to detect spaces if this is not defined
                                    CharacterFilters = SmartZoneICRFilterFromFieldSettings(field_settings),
                                    CustomFilterCharacters = field_settings.CustomCharacterFilterValues,
                                    RecognitionFieldType = FieldTypeMapper.Map(field_settings.IcrFieldType),
                                    RecognitionFieldRegularExpression = field_settings.IcrFieldTypeRegex
                                };

                                try
                                {
                                    // Each engine works on a disposable copy, leaving zone_image
                                    // as enhanced for the other engine and for the finally block.
                                    using (var image = zone_image.Copy())
                                    {
                                        var sz_image = SmartZoneImage.FromImageX(image);

                                        var results = ocr.RecogniseText(sz_image, ocrOptions);

                                        //  Resize and offset the recognition words to match the original image offsets and resolution.
                                        results.OffsetAndScale(zone_rectangle.Location, recognition_zone_image_scale);

                                        //  Allow any custom filtering on a field by field basis to occur
                                        IcrZoneRecognition recognition = new IcrZoneRecognition(field_settings, field_context.State.ZoneResolutionResize);
                                        // Filtering uses the resolution ratio that
                                        // SetFieldResizeFactor has just stored from this zone
                                        // image.
                                        results = recognition.FilterWords(results);

                                        //  Flatten to abstract characters.
                                        var recognition_letters = ReturnLinesFromRecognitionWords(results, image_info, field_settings);

                                        drarivan_results.Text = new string(recognition_letters.Select(letter => letter.Character).ToArray());
                                        drarivan_results.RecognitionLetters = recognition_letters;
                                        drarivan_results.Confidence = recognition_letters.MinOrDefault(letter => letter.Confidence, 100); //if there is no confidence level, then default to 100%
                                        drarivan_results.SearchArea = zone_rectangle;
                                        drarivan_results.Area = recognition_letters.Select(letter => letter.Area).Union();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    logger.LogError("{ex}", ex);
                                    // Confidence -1 and the failure flag steer the selection below
                                    // away from this engine.
                                    drarivan_results.Confidence = -1;
                                    drarivan_ocr_run = true;
                                }
                            }
                        }

                        if ((icr_type == IcrEngineTypes.OS) || (icr_type == IcrEngineTypes.Both))
                        {
                            //	Setup the OCR options
                            logger.LogInformation("Processing zone using OCR engine");
                            using (SmartZoneOcr ocr = new SmartZoneOcr(logger, SmartZoneOcrEngineFactory.Instance))
                            {
                                // The OCR engine accepts a list of languages but is given only the
                                // ICR language, and its multi-line switch comes from the OCR
                                // segmentation setting.
                                var ocrOptions = new SmartZoneOcrOptions()
                                {
                                    LanguageNames = new string[] { field_settings.IcrLanguage },
                                    MultipleTextLines = field_settings.OcrSegmentationMultipleTextLines,
                                    DetectSpaces = !(field_settings.InputCharactersToRemove?.Contains(" ") ?? false), // default to detect spaces if this is not defined
                                    CharacterFilters = SmartZoneOCRFilterFromFieldSettings(field_settings),
                                    CustomFilterCharacters = field_settings.CustomCharacterFilterValues,
                                    RecognitionFieldType = FieldTypeMapper.Map(field_settings.IcrFieldType),
                                    RecognitionFieldRegularExpression = field_settings.IcrFieldTypeRegex
                                };

                                try
                                {
                                    using (var image = zone_image.Copy())
                                    {
                                        var sz_image = SmartZoneImage.FromImageX(image);

                                        var results = ocr.RecogniseText(sz_image, ocrOptions);

                                        //  Resize and offset the recognition words to match the original image offsets and resolution.
                                        results.OffsetAndScale(zone_rectangle.Location, recognition_zone_image_scale);

                                        //  Allow any custom filtering on a field by field basis to occur
                                        IcrZoneRecognition recognition = new IcrZoneRecognition(field_settings, field_context.State.ZoneResolutionResize);
                                        results = recognition.FilterWords(results);

                                        //  Flatten to abstract characters.
                                        var recognition_letters = ReturnLinesFromRecognitionWords(results, image_info, field_settings);

                                        os_results.Text = new string(recognition_letters.Select(letter => letter.Character).ToArray());
                                        os_results.RecognitionLetters = recognition_letters;
                                        os_results.Confidence = recognition_letters.MinOrDefault(letter => letter.Confidence, 100); //if there is no confidence level, then default to 100%
                                        os_results.SearchArea = zone_rectangle;
                                        os_results.Area = recognition_letters.Select(letter => letter.Area).Union();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    logger.LogError("{ex}", ex);
                                    os_results.Confidence = -1;
                                    os_ocr_run = true;
                                }
                            }
                        }
                    }

                    // The engine type decides which result is returned. Any other engine type
                    // value leaves the empty result and false.
                    switch (icr_type)
                    {
                        case IcrEngineTypes.Drarivan:
                            recognition_result = drarivan_results;
                            return_code = !drarivan_ocr_run;
                            break;
                        case IcrEngineTypes.OS:
                            recognition_result = os_results;
                            return_code = !os_ocr_run;
                            break;
                        case IcrEngineTypes.Both:
                            {
                                // Example: ICR 80 with OCR 85 picks OCR, while ICR 80 with OCR 80
                                // keeps ICR, since OCR must score strictly higher. ICR at 0 or
                                // failed falls to OCR even if OCR failed too, which then returns
                                // false.
                                if (!drarivan_ocr_run && drarivan_results.Confidence > 0)
                                {
                                    if (!os_ocr_run && os_results.Confidence > drarivan_results.Confidence)
                                    {
                                        logger.LogInformation($"Using OCR results (confidence = {os_results.Confidence}), not ICR results (confidence = {drarivan_results.Confidence})");
                                        recognition_result = os_results;
                                        return_code = !os_ocr_run;
                                    }
                                    else
                                    {
                                        logger.LogInformation($"Using ICR results (confidence = {drarivan_results.Confidence}), not OCR results (confidence = {os_results.Confidence})");
                                        recognition_result = drarivan_results;
                                        return_code = !drarivan_ocr_run;
                                    }
                                }
                                else
                                {
                                    logger.LogInformation($"Using OCR results (confidence = {os_results.Confidence}), not ICR results (confidence = {drarivan_results.Confidence})");
                                    recognition_result = os_results;
                                    return_code = !os_ocr_run;
                                }

                                break;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return_code = false;
            }
            finally
            {
                zone_image?.Dispose();
                zone_image = null;
            }

            return return_code;
        }

        /// <summary>
        /// Chooses among the three dynamic-enhancement passes. The highest-confidence pass with
        /// non-empty text is the first choice; if two passes returned the same non-empty text, the
        /// higher-confidence one of those wins instead. Example: '123' at 70, '128' at 90 and '123'
        /// at 75 pick index 2, not the pass at 90. With no usable text at all, index 1 is returned.
        /// </summary>
        private static int FindMostAccurateRecognitionResult(FieldRecognitionResult[] recognition_results, ILogger logger)
        {
            logger.LogInformation("Comparing the dynamic enhancement results to determine the value with the highest confidence %");
            for (int index = 0; index < recognition_results.Length; index++)
            {
                var result = recognition_results[index];
                var display = $"Value = {result.Text}, Confidence % = {result.Confidence}";
                switch (index)
                {
                    case 0: logger.LogInformation("Pass 1 Thinned Characters: " + display); break;
                    case 1: logger.LogInformation("Pass 2 Normal Characters: " + display); break;
                    case 2: logger.LogInformation("Pass 3 Thickened Characters: " + display); break;
                }
            }

            var highest_recognition_index = -1;
            var most_common_recognition_index = -1;
            // Starting below -1 lets a pass whose engine failed, with confidence -1, still be
            // chosen if it has text.
            var highest_recognition_confidence = -2;
            for (int index = 0; index < recognition_results.Length; index++)
            {
                var result = recognition_results[index];
                if (string.IsNullOrEmpty(result.Text) == false && result.Confidence > highest_recognition_confidence)
                {
                    highest_recognition_confidence = result.Confidence;
                    highest_recognition_index = index;
                }
            }

            //	If there are duplicates, take the one with the highest confidence
            var duplicated_text = string.Empty;
            // Each outer pass overwrites duplicated_text, so the last pass with a twin decides.
            // Among three passes only one distinct text can repeat, so this cannot change the
            // outcome.
            for (int index_a = 0; index_a < recognition_results.Length; index_a++)
            {
                for (int index_b = 0; index_b < recognition_results.Length; index_b++)
                {
                    var result_a = recognition_results[index_a];
                    var result_b = recognition_results[index_b];

                    if ((index_a != index_b) && result_a.Text == result_b.Text)
                    {
                        duplicated_text = result_a.Text;
                        break;
                    }
                }
            }
            // An empty shared text is ignored, so two blank passes never outvote a single pass
            // that read something.
            if (string.IsNullOrEmpty(duplicated_text) == false)
            {
                highest_recognition_confidence = -2;
                for (int index = 0; index < recognition_results.Length; index++)
                {
                    var result = recognition_results[index];
                    if (result.Text == duplicated_text && result.Confidence > highest_recognition_confidence)
                    {
                        highest_recognition_confidence = result.Confidence;
                        most_common_recognition_index = index;
                    }
                }
            }

            //	If there are individual instances that match the highest confidence level, and this is different
            //	to the index with the highest confidence, use this value instead
            if ((highest_recognition_index != most_common_recognition_index) && (most_common_recognition_index != -1))
            {
                logger.LogInformation("Several passes returned same information, using highest confidence results");
                highest_recognition_index = most_common_recognition_index;
            }

            //	No pass returned valid information, use the default enhancement setting
            if (highest_recognition_index == -1)
            {
                // -1 means no pass had text. Index 1 is the DynamicEnhancements.None pass in
                // GetFieldValueUsingIcr.
                highest_recognition_index = 1;
            }

            return highest_recognition_index;
        }

        /// <summary>
        /// Discovery reader. It loads the field's profiles, keeping disabled ones only when
        /// find_all_matches is set, runs them over the search pages and ranks the matches. The
        /// best-ranked match becomes the result, with its area made relative to its profile's
        /// search area, and every ranked match is listed in DiscoveryResults. OCR text and browse
        /// words come from the winning page and profile, or from the first page and profile when
        /// nothing matched. Returns whether any match was ranked.
        /// </summary>
        public static bool GetFieldValueUsingDiscovery(
            ImageProcessor_Class image_processor,
            AppContext app_context,
            IKfiContext kfi_context, IKfiFieldContext field_context,
            DiscoveryProfileRepositoryFactory profile_repository_factory,
            PlaceholderReplacer placeholder_replacer,
            IReadOnlyList<ZonalPageSummary> search_pages,
            FieldRecognitionOptions field_recognition_options,
            bool find_all_matches,
            IDataSourceLookupHandlerFactory data_source_lookup_handler_factory,
            IEventNotifier event_notifier,
            out FieldRecognitionResult recognition_result,
            IMemoryServices memory_services,
            ILogger logger,
            CancellationToken cancellation_token = default
        )
        {
            // Clear context that might not be updated except on the last discovery page in case where we page through (like city lists!)
            field_context.State.LastJoinedOcrWords = string.Empty;
            field_context.State.DiscoveryBrowseWords = Array.Empty<RecognitionWord>();

            recognition_result = FieldRecognitionResult.Empty;

            var profiles = profile_repository_factory.Create(field_context.FieldConfiguration)
                .Where(profile => profile.Enabled || find_all_matches)
                .Select(p => p.DeepClone()).ToArray();

            //  If no profiles, just return
            if (profiles.Length == 0)
            {
                // With no profiles the user is warned and false is returned before any page is
                // searched; the state cleared above stays empty.
                event_notifier.NotifyWarning(new NotificationEvent("Unable to perform Discovery recognition, no profiles are configured", string.Empty));
                return false;
            }

            //  Search zones
            IList<DiscoveryPageResult> page_results = DiscoveryUtil.PerformDiscoveryRecognitionOnPages(
                image_processor,
                app_context, kfi_context, field_context, search_pages, profiles,
                field_recognition_options,
                placeholder_replacer, data_source_lookup_handler_factory, event_notifier,
                memory_services,
                logger,
                cancellation_token
            );
            // Ranking orders all matches across pages and profiles, and the code below treats the
            // first entry as the best.
            List<RankedDiscoveryResult> ranked_page_results = DiscoveryUtil.RankSearchResults(page_results, [.. search_pages], profiles); // This logs the raw state on detailed mode

            //  Analyse results
            var match_found = ranked_page_results.Any();

            // Checked here after the search and ranking; a cancelled token throws
            // OperationCanceledException out of this method, which has no catch of its own.
            cancellation_token.ThrowIfCancellationRequested();

            // Inside rank search results we dont see the raw state for non optimistic and can be quite important
            if (field_recognition_options.DiscoveryUseOptimisticPageSearch == false)
            {
                foreach (var page_result in ranked_page_results)
                {
                    logger.LogDebug($"Discovery result: Rank={page_result.Rank} Score={page_result.Score} Page={page_result.PageNumber} Text='{page_result.Result.Text}' Profile='{page_result.Profile.Name}'");
                }
            }

            DiscoveryPageResult result_page;
            DiscoveryProfileResult result_profile;
            if (match_found)
            {
                var first_page_result = ranked_page_results.First();
                result_page = first_page_result.PageResult;
                result_profile = first_page_result.ProfileResult;
                var result = first_page_result.Result;

                var result_match_rectangle = result.Area;
                // Shifting by the negative search-area corner makes the area relative to the
                // profile's search area. Example: a match at (330, 520) in a search area starting
                // at (300, 500) becomes (30, 20); PerformFieldRecognition and the processing
                // offset add the corner back.
                result_match_rectangle.Offset(-result_profile.SearchArea.Left, -result_profile.SearchArea.Top);

                recognition_result.PageNumber = result_page.PageNumber;
                recognition_result.Text = result.Text;
                // The weakest character's confidence stands for the whole match, as in the
                // letter-based readers.
                recognition_result.Confidence = result.MinimumCharacterConfidence;
                recognition_result.SearchArea = result_profile.SearchArea;   //  OK out as we convert the actual calculated field zone into actual co-ordinates to discovery profile for FIELD_INFO during save...
                recognition_result.Area = result_match_rectangle;
                recognition_result.MatchFound = true;
                recognition_result.DiscoveryProfileName = result_profile.Profile.Name;

                // These entries keep the unshifted Result.Area and their own search area, so list
                // selection can draw any match without further shifting.
                recognition_result.DiscoveryResults = ranked_page_results.Select(ranked_result =>
                new FieldDiscoveryResult()
                {
                    PageNumber = ranked_result.PageNumber,
                    Text = ranked_result.Result.Text,
                    Confidence = ranked_result.Result.MinimumCharacterConfidence,
                    Area = ranked_result.Result.Area,
                    ProfileName = ranked_result.Profile.Name,
                    SearchArea = ranked_result.ProfileResult.SearchArea
                }).ToArray();

                //  Save last set of results used for profile or json API. this is used post recognition to dump into state appropriately
                if (field_context.FieldConfiguration.CaptureOcrWords)
                {
                    logger.LogDebug("Capturing OCR word text for current field");
                    // The winning profile's OCR lines are joined with newlines. The capture after
                    // the if/else runs again with the same page and profile.
                    field_context.State.LastJoinedOcrWords = result_profile.OcrLines.GetText("\n");
                }


                //  Save the OCR Words for inspection (if enabled) - for browsing!.
                if (field_context.FieldConfiguration.BrowseOcrWordList)
                {
                    // Browse words collect the OCR words of every profile on the result page,
                    // passed through Distinct.
                    logger.LogDebug("Capturing OCR word list for current field");
                    // Don't dedupe or ensure unique - do that in inspector (as we match area too...
                    field_context.State.DiscoveryBrowseWords = [.. result_page.ProfileResults.SelectMany(profile => profile.OcrLines.Words).Distinct()];
                }
            }
            else
            {
                //  Save at least one page result discovery OCR for the purposes of inspection / text API used in service layer
                result_page = page_results.First();
                // With no match, the first searched page and its first profile still supply OCR
                // text for inspection. First() throws when either list is empty, and that
                // exception leaves this method.
                result_profile = result_page.ProfileResults.First();
            }

            //  Save last set of results used for profile or json API. this is used post recognition to dump into state appropriately
            if (field_context.FieldConfiguration.CaptureOcrWords)
            {
                logger.LogDebug("Capturing OCR word text for current field");
                field_context.State.LastJoinedOcrWords = result_profile.OcrLines.GetText("\n");
            }


            //  Save the OCR Words for inspection (if enabled) - for browsing!.
            if (field_context.FieldConfiguration.BrowseOcrWordList)
            {
                logger.LogDebug("Capturing OCR word list for current field");
                // Don't dedupe or ensure unique - do that in inspector (as we match area too...
                field_context.State.DiscoveryBrowseWords = [.. result_page.ProfileResults.SelectMany(profile => profile.OcrLines.Words).Distinct()];
            }

            //  If save all results is enabled, then copy this info to the state
            if (find_all_matches)
            {
                // All page results, not just the ranked ones, are handed back when every match was
                // asked for.
                recognition_result.DiscoveryPageResults = page_results;
            }

            return match_found;
        }

        /// <summary>
        /// Looks for the phrase inside each word in turn, case-sensitively, and returns a new word
        /// holding just the matching letters. The phrase must lie within one word, so a phrase
        /// split across two words is not found. Example: the word 'Invoice:' and the phrase 'voice'
        /// match at index 2 and take letters 2 to 6. GetRange expects the word to have one letter
        /// per character of its text.
        /// </summary>
        private static bool FindMatchInRecognitionWords(string search_for, IReadOnlyList<RecognitionWord> recognition_words, [NotNullWhen(true)] out RecognitionWord? found_word)
        {
            if (recognition_words != null && recognition_words.Any())
            {
                foreach (var word in recognition_words)
                {
                    int index = (word.Text ?? string.Empty).IndexOf(search_for);
                    if (index > -1)
                    {
                        var letter_range = word.Letters.GetRange(index, search_for.Length);
                        found_word = new();
                        found_word.Letters.AddRange(letter_range);
                        return true;
                    }
                }
            }

            found_word = null;
            return false;
        }
        /// <summary>
        /// OcrLineList receives the image resolution rounded to whole units. The letter flattening
        /// then applies RowsInZone and RowsInZoneDelimiter, the same way the PDF path does.
        /// </summary>
        private static List<RecognitionLetter> ReturnLinesFromRecognitionWords(IReadOnlyList<RecognitionWord> recognition_words, ImageInfo image_info, KfiFieldConfiguration field_settings)
        {
            //	This takes the list of word information structures for the current OCR result,
            //	arranges the words into lines, then flattens them back into words in line order
            recognition_words = new OcrLineList(recognition_words, Size.Round(image_info.ResolutionInches()), 2.5)
                .SelectMany(line => line).ToArray();

            //	Assemble a text string for the recognition results
            return PdfText.FlatternToLettersWithWhitespace(recognition_words, field_settings.RowsInZone, field_settings.RowsInZoneDelimiter);
        }

        /// <summary>
        /// Returns the summary for a one-based page number and makes sure the state holds a
        /// ZonalPageInfo for its zero-based index, creating one on first use; e.g. page 3 uses key
        /// 2. Because the info object is shared through kfi_state.ZonalPages, registration-point
        /// flags and the discovery OCR cache set through one summary are seen by every later
        /// summary of that page.
        /// </summary>
        public static ZonalPageSummary CreateZonalPageSummary(KfiState kfi_state, IDocumentSummary document_info, int page_number, ILogger logger)
        {
            int page_index = page_number - 1;

            if (!kfi_state.ZonalPages.TryGetValue(page_index, out var page_info))
            {
                page_info = new ZonalPageInfo(logger);
                kfi_state.ZonalPages.Add(page_index, page_info);
            }

            return new ZonalPageSummary()
            {
                PageNumber = page_number,
                DocumentPage = document_info.Pages.PageAtIndex(page_index),
                PageInfo = page_info,
            };
        }

    }
}
