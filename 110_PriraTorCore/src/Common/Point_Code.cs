/*
 * Estimates where a zone's top-left corner lies on a scanned page from registration points.
 * original_points are the configured positions and found_points are the positions located on the
 * image; the two arrays are index-aligned, and Point.Empty means not found. The main method first
 * derives a page scale from the spacing between pairs of found points, falling back to the
 * caller's scale. It then projects the zone's original offset from each found point and blends
 * these projections, weighting nearer points more. The averaging, summing and conversion helpers
 * feed that path.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Drawing.Extensions;

namespace PriraTor.Core.Common
{
    static class Point_Code
    {
        /// <summary>
        /// Returns true only when at least one point was found and the blend completed; otherwise
        /// average_point stays zone_point. A found point at (0,0) equals Point.Empty and counts as
        /// not found. Exceptions are logged and give false, including Min over an empty sequence,
        /// which happens when every found point sits exactly on zone_point.
        /// </summary>
        internal static bool GetAverageZoneTopLeftCornerEstimate(System.Drawing.Point[] original_points, System.Drawing.Point[] found_points, System.Drawing.Point zone_point, System.Drawing.PointF current_scale, System.Drawing.Size image_size, Microsoft.Extensions.Logging.ILogger logger, out System.Drawing.Point average_point, out System.Drawing.PointF average_scale)
        {
            bool average_calculated = false;
            average_point = zone_point;
            average_scale = new System.Drawing.PointF(1.0f, 1.0f);
            try
            {
                // Without a pair of found points far enough apart, no scale can be measured, so
                // the caller's scale is used for both axes.
                if (!GetAveragePointScale(original_points, found_points, image_size, logger, out average_scale))
                {
                    Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(logger, "Not enough points found to determine scale, calculating based on image resolution instead");
                    average_scale = current_scale;
                }
                // An axis that no pair could measure takes the caller's current_scale.
                if (average_scale.X == 0.0f)
                {
                    average_scale.X = current_scale.X;
                }
                if (average_scale.Y == 0.0f)
                {
                    average_scale.Y = current_scale.Y;
                }
                // Any axis still at or below 0.1 after the zero checks, including a negative ratio
                // or a small current_scale, is forced to 1.0.
                average_scale = SanitiseRegoScaling(average_scale);
                System.Collections.Generic.List<System.Drawing.Point> zone_point_estimates = new System.Collections.Generic.List<System.Drawing.Point>();
                int found_count = 0;
                int max_length = original_points.Length;
                // Estimates are built only when found_points covers every original point; a
                // shorter array leaves found_count at 0 and the method returns false.
                if (found_points.Length >= max_length)
                {
                    for (int i = 0; i < max_length; i++)
                    {
                        if (found_points[i].IsEmpty == false)
                        {
                            zone_point_estimates.Add(EstimateZoneTopLeftCorner(zone_point, original_points[i], found_points[i], average_scale));
                            found_count++;
                        }
                        else
                        {
                            // The placeholder keeps zone_point_estimates index-aligned with
                            // original_points, so the weights below line up; its weight is 0.
                            zone_point_estimates.Add(System.Drawing.Point.Empty);
                        }
                    }
                }
                if (found_count > 0)
                {
                    // Distances run from zone_point to each original position, not the found one.
                    // The query is lazy and is re-evaluated by each later use.
                    System.Collections.Generic.IEnumerable<double> distances = original_points.Select(p => PointExtensions.DistanceTo(zone_point, p));
                    double smallest = distances.Where((d, i) => found_points[i].IsEmpty == false && d != 0.0).Min();
                    // The nearest found point gets weight 1 and the others smaller weights in
                    // inverse proportion to their distance; e.g. found points at distances 100 and
                    // 500 give weights 1 and 0.2.
                    System.Collections.Generic.IEnumerable<double> weights = distances.Select((d, i) => found_points[i].IsEmpty ? 0.0 : smallest / d);
                    double total_weight = weights.Sum();
                    // With those weights and estimates (110,105) and (122,111), the total weight
                    // is 1.2. So x = (110 + 24.4) / 1.2 = 112 and y = (105 + 22.2) / 1.2 = 106.
                    double estimate_x = zone_point_estimates.Select((p, i) => p.X * weights.ElementAt(i)).Sum() / total_weight;
                    double estimate_y = zone_point_estimates.Select((p, i) => p.Y * weights.ElementAt(i)).Sum() / total_weight;
                    // Truncate drops the fraction instead of rounding, so 112.9 becomes 112.
                    average_point = new System.Drawing.Point(System.Convert.ToInt32(System.Math.Truncate(estimate_x)), System.Convert.ToInt32(System.Math.Truncate(estimate_y)));
                    average_calculated = true;
                }
            }
            catch (System.Exception ex)
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogError(logger, "{ex}", ex);
            }
            return average_calculated;
        }

        // this assumes found_rego_point is the top left of the rego (which indeed should have been modified to the top right of the rego points if the text angle is such)
        private static System.Drawing.Point EstimateZoneTopLeftCorner(System.Drawing.Point original_zone_point, System.Drawing.Point original_rego_point, System.Drawing.Point found_rego_point, System.Drawing.PointF current_point_scale)
        {
            System.Drawing.Point estimate = System.Drawing.Point.Empty;
            // The original horizontal and vertical offsets from registration point to zone are
            // scaled per axis and added to the found point. E.g. an offset of 50 at scale 1.2 adds
            // 60 to the found X.
            estimate.X = found_rego_point.X + System.Convert.ToInt32(System.Math.Round(PointExtensions.HorizontalDistanceTo(original_rego_point, original_zone_point) * current_point_scale.X));
            estimate.Y = found_rego_point.Y + System.Convert.ToInt32(System.Math.Round(PointExtensions.VerticalDistanceTo(original_rego_point, original_zone_point) * current_point_scale.Y));

            return estimate;
        }

        /// <summary>
        /// Measures scale from every pair of found points, per axis, as the found span divided by
        /// the original span. It returns true with the averaged scale when any pair yields a value;
        /// otherwise it returns false with (1,1).
        /// </summary>
        private static bool GetAveragePointScale(System.Drawing.Point[] original_points, System.Drawing.Point[] found_points, System.Drawing.Size page_size,
            Microsoft.Extensions.Logging.ILogger logger, out System.Drawing.PointF average_scale)
        {
            bool average_scale_found = false;
            average_scale = new System.Drawing.PointF(1.0f, 1.0f);
            try
            {
                System.Collections.Generic.List<System.Drawing.PointF> point_scales = [];
                // For more than two points double loop
                for (int i = 0; i < original_points.Length - 1; i++)
                {
                    if (found_points[i].IsEmpty == false)
                    {
                        for (int j = i + 1; j < original_points.Length; j++)
                        {
                            if (found_points[j].IsEmpty == false)
                            {
                                System.Drawing.PointF scale_point = new System.Drawing.PointF(0.0f, 0.0f);
                                // An axis is measured only when the original pair is more than a
                                // tenth of the page apart on it, e.g. more than 100 on a page 1000
                                // wide. This also rules out dividing by a zero span.
                                if (System.Math.Abs(PointExtensions.HorizontalDistanceTo(original_points[i], original_points[j])) > (0.1 * page_size.Width))
                                {
                                    scale_point.X =
                                        (float)
                                        (PointExtensions.HorizontalDistanceTo(found_points[i], found_points[j]) /
                                         PointExtensions.HorizontalDistanceTo(original_points[i], original_points[j]));
                                }
                                if (System.Math.Abs(PointExtensions.VerticalDistanceTo(original_points[i], original_points[j])) > (0.1 * page_size.Height))
                                {
                                    scale_point.Y =
                                        (float)
                                        (PointExtensions.VerticalDistanceTo(found_points[i], found_points[j]) /
                                         PointExtensions.VerticalDistanceTo(original_points[i], original_points[j]));
                                }
                                // A pair that measured only one axis is kept with 0 on the other
                                // axis. AveragePoints leaves those zeros out of its counts.
                                if (scale_point.X != 0.0f || scale_point.Y != 0.0f)
                                {
                                    point_scales.Add(scale_point);
                                }
                            }
                        }
                    }
                }
                if (point_scales.Count > 0)
                {
                    average_scale = AveragePoints(point_scales.ToArray(), logger);
                    average_scale_found = true;
                }
                else
                {
                    average_scale_found = false;
                }
            }
            catch (System.Exception ex)
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogError(logger, "{ex}", ex);
            }
            return average_scale_found;
        }

        /// <summary>
        /// Divides each axis sum by the number of entries that are positive on that axis, so
        /// (1.2,0) and (1.0,0.9) give (1.1,0.9). An axis with no positive entry keeps its plain
        /// sum, which is 0 when all entries were 0, and the caller then substitutes current_scale.
        /// </summary>
        private static System.Drawing.PointF AveragePoints(System.Drawing.PointF[] point_array, Microsoft.Extensions.Logging.ILogger logger)
        {
            System.Drawing.PointF average_point = System.Drawing.PointF.Empty;
            try
            {
                if (point_array is { } && point_array.Any())
                {
                    int x_count = 0;
                    int y_count = 0;
                    for (int i = 0; i < point_array.Length; i++)
                    {
                        if (point_array[i].X > 0.0f)
                        {
                            x_count++;
                        }
                        if (point_array[i].Y > 0.0f)
                        {
                            y_count++;
                        }
                    }
                    average_point = SumPoints(point_array);
                    if (x_count > 0)
                    {
                        average_point.X = average_point.X / x_count;
                    }
                    if (y_count > 0)
                    {
                        average_point.Y = average_point.Y / y_count;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogError(logger, "{ex}", ex);
            }
            return average_point;
        }

        /// <summary>
        /// Plain integer mean over all entries, rounded by Math.Round's default to-even rule, so X
        /// values 2 and 3 average to 2.5 and give 2. Null or empty input gives Point.Empty.
        /// </summary>
        internal static System.Drawing.Point AveragePoints(System.Drawing.Point[] point_array, Microsoft.Extensions.Logging.ILogger logger)
        {
            System.Drawing.Point average_point = System.Drawing.Point.Empty;
            try
            {
                if (point_array is { } && point_array.Any())
                {
                    average_point = SumPoints(point_array);
                    average_point.X = System.Convert.ToInt32(System.Math.Round(average_point.X / (double)point_array.Length));
                    average_point.Y = System.Convert.ToInt32(System.Math.Round(average_point.Y / (double)point_array.Length));
                }
            }
            catch (System.Exception ex)
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogError(logger, "{ex}", ex);
            }
            return average_point;
        }

        /// <summary>
        /// A null array sums to zero on both axes.
        /// </summary>
        private static System.Drawing.PointF SumPoints(System.Drawing.PointF[] point_array)
        {
            return new System.Drawing.PointF()
            {
                X = point_array is { } ? point_array.Sum(p => p.X) : 0,
                Y = point_array is { } ? point_array.Sum(p => p.Y) : 0
            };
        }

        internal static System.Drawing.Point SumPoints(System.Drawing.Point[] point_array)
        {
            return new System.Drawing.Point()
            {
                X = point_array is { } ? point_array.Sum(p => p.X) : 0,
                Y = point_array is { } ? point_array.Sum(p => p.Y) : 0
            };
        }

        /// <summary>
        /// Keeps a scale axis only when it is above 0.1 and replaces anything else, including zero
        /// and negatives, with 1.0; e.g. (0.05, 1.3) becomes (1.0, 1.3).
        /// </summary>
        private static System.Drawing.PointF SanitiseRegoScaling(System.Drawing.PointF current_point_scale)
        {
            System.Drawing.PointF point = System.Drawing.PointF.Empty;
            if (current_point_scale.X > 0.1)
            {
                point.X = current_point_scale.X;
            }
            else
            {
                point.X = 1.0f;
            }
            if (current_point_scale.Y > 0.1)
            {
                point.Y = current_point_scale.Y;
            }
            else
            {
                point.Y = 1.0f;
            }
            return point;
        }

        /// <summary>
        /// Converts configured points through ToPoint in list order, leaving out points whose
        /// PointEnabled is false when enabled_only is set. A null list gives an empty array.
        /// </summary>
        internal static System.Drawing.Point[] RegistrationPointsToPoints(this System.Collections.Generic.IReadOnlyList<KfiPointConfiguration> registration_points, bool enabled_only = false)
        {
            return registration_points?.Where(point => !enabled_only || (enabled_only && point.PointEnabled)).Select(point => point.ToPoint()).ToArray() ?? [];
        }
    }
}
