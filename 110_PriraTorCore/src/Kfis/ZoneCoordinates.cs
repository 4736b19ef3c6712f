/*
 * Maps a field's configured zone from template coordinates onto a page image and reshapes it. It
 * can rescale the zone by resolution or by registration points, shift it relative to another field
 * or to the nearest page corner, grow it or replace it with a search area, shrink it by an OMR
 * border, and clamp it to the image. Every method takes the Rectangle struct by value and returns
 * the adjusted copy. Per-page state lives in ZonalPageInfo, whose OffsetsApplied flag makes the
 * first field on a page do the page-wide setup. Per-field state lives in the field context, where
 * ZoneOffsetApplied is set after positioning.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using FluentResults;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Images;
using PriraTor.Core.Recognition;
using PriraTor.Core.Recognition.PointZones;
using PriraTor.Core.Settings;
using PriraTor.Core.Inputs;
using PriraTor.Configuration.Models.Mapping;
using PriraTor.IO;
using PriraTor.Images;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Models;
using Microsoft.Extensions.Logging;
using Point = System.Drawing.Point;
using AppContext = PriraTor.Core.Common.AppContext;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Kfis
{
	static class ZoneCoordinates
	{
		/// <summary>
		/// Apply global offset adjustments based on selected adjustment type in a field (Globally)
		/// </summary>
		public static Rectangle ApplyFixedAlignmentOffsets(IKfiFieldContext field_context, KfiTemplatePageConfiguration template_page, ZonalPageInfo page_info, Rectangle zone_rectangle, double horizontal_resolution, double vertical_resolution)
		{
			// Only the first field positioned on a page resets the page offsets; later fields find
			// OffsetsApplied already set and leave them alone.
			if (!page_info.OffsetsApplied)
			{
				page_info.OffsetX = 0;
				page_info.OffsetY = 0;
				page_info.OffsetsApplied = true;
			}

			var field = field_context.FieldConfiguration;

			// The incoming rectangle is fully replaced by the configured zone scaled by image over
			// template resolution, truncating toward zero: ZoneLeft 300 with a 200 template and a
			// 300 image gives X = 450.
			zone_rectangle.X = (int)(field.ZoneLeft * (horizontal_resolution / template_page.HorizontalResolution));
			var width = field.ZoneRight - field.ZoneLeft;
			zone_rectangle.Width = (int)(width * (horizontal_resolution / template_page.HorizontalResolution));
			var top = field.ZoneTop;
			zone_rectangle.Y = (int)(top * (vertical_resolution / template_page.VerticalResolution));
			var height = field.ZoneBottom - field.ZoneTop;
			zone_rectangle.Height = (int)(height * (vertical_resolution / template_page.VerticalResolution));

			field_context.State.ZoneOffsetApplied = true;

			return zone_rectangle;
		}
		
		/// <summary>
		/// Apply calculated offset adjustments to the zone_recatangle (field on it's own)
		/// </summary>
		public static Rectangle ApplyRegoPointOffsets(IKfiFieldContext field_context, Rectangle zone_rectangle, KfiTemplatePageConfiguration template_page, int page_index, IFilePageReference page_reference,  ZonalPageInfo page_info, ImageInfo image_info,  Func<PointRecognition> point_recognition_factory, IMemoryServices memory_services, ILogger logger)
		{
			var field = field_context.FieldConfiguration;

			// Scale stays 1:1 unless both template resolutions are positive; an image at 300 over
			// a 200 template gives 1.5.
			var scale = new PointF(1, 1);
			if (template_page.HorizontalResolution > 0 && template_page.VerticalResolution > 0)
			{
				scale.X = (float)(image_info.ResolutionX / template_page.HorizontalResolution);
				scale.Y = (float)(image_info.ResolutionY / template_page.VerticalResolution);
			}

			// Registration points are searched only once per page; the results and the scale are
			// stored on page_info and reused by every later field on that page.
			if (!page_info.OffsetsApplied)
			{
				page_info.TemplatePage = template_page;
				page_info.RegoPointResults = FieldRecognition.FindRegistrationPoints(
					template_page,
					page_index,
					page_reference,
					page_info,
					point_recognition_factory,
					memory_services,
					logger).ToList();

				page_info.Scale = scale;
				page_info.OffsetsApplied = true;
			}


			var reference_points = template_page.RegistrationPoints.RegistrationPointsToPoints();
			// Found points that are missing become an empty array rather than null before the
			// estimate.
			var found_points = page_info.FoundPoints?.ToArray() ?? Array.Empty<Point>();
			var corner = new Point(field.ZoneLeft, field.ZoneTop);
			var page_size = new Size(image_info.ImageWidth, image_info.ImageHeight);

			// When an estimate from the reference and found points succeeds, the zone moves to the
			// estimated corner and takes the field size times the estimated scale. Otherwise the
			// incoming position is scaled by the page scale. Sizes round up, so a width of 101 at
			// scale 1.5 gives 152.
			if (Point_Code.GetAverageZoneTopLeftCornerEstimate(reference_points, found_points, corner, scale, page_size, logger, out var estimate_point, out var estimate_scale))
			{
				zone_rectangle.Location = estimate_point;
				zone_rectangle.Width = Convert.ToInt32(Math.Ceiling(field.Rectangle.Width * estimate_scale.X));
				zone_rectangle.Height = Convert.ToInt32(Math.Ceiling(field.Rectangle.Height * estimate_scale.Y));
			}
			else
			{
				zone_rectangle.X = Convert.ToInt32(Math.Round(zone_rectangle.X * scale.X));
				zone_rectangle.Y = Convert.ToInt32(Math.Round(zone_rectangle.Y * scale.Y));
				zone_rectangle.Width = Convert.ToInt32(Math.Ceiling(field.Rectangle.Width * scale.X));
				zone_rectangle.Height = Convert.ToInt32(Math.Ceiling(field.Rectangle.Height * scale.Y));
			}

			field_context.State.ZoneOffsetApplied = true;

			return zone_rectangle;
		}



		/// <summary>
		/// Move this zone relative to ITS zone not the top left corner etc
		/// </summary>
		public static Rectangle MoveRelativeToZone(IKfiContext kfi_context, IKfiFieldContext field_context, Rectangle zone_rectangle, IEventNotifier event_notifier, ILogger logger)
		{
			var field = field_context.FieldConfiguration;

			// PositionRelativeToZone is a 1-based index into the KFI's fields; a value above the
			// field count is reported and the zone is returned unmoved.
			if (field.PositionRelativeToZone > kfi_context.Fields.Count)
			{
				event_notifier.NotifyWarning(new NotificationEvent("This field's 'Position Relative To Zone' option is set to an invalid setting. Unable to move the zone because of this problem", ApplicationInstance.ApplicationInfo.ApplicationName));
				return zone_rectangle;
			}

			var offset_field_context = kfi_context.Fields[field.PositionRelativeToZone - 1];
			var offset_field = offset_field_context.FieldConfiguration;

			// The offset between the referenced field's configured and found positions is computed
			// once and cached on that field's state. An anchor takes precedence over the zone's
			// own corner when ZoneAnchorLeft is positive: anchor left 120 with the zone found at
			// 100 gives an X offset of 20. If neither applies, no offset is stored and
			// ZoneOffsetIsSet stays false.
			if (!offset_field_context.State.ZoneOffsetIsSet)
			{
				if (offset_field.ZoneAnchorLeft > 0)
				{
					offset_field_context.State.ZoneOffset = new Point
					{
						X = offset_field.ZoneAnchorLeft - offset_field_context.State.ZoneRectangle.Left,
						Y = offset_field.ZoneAnchorTop - offset_field_context.State.ZoneRectangle.Top
					};

					offset_field_context.State.ZoneOffsetIsSet = true;

				}
				else if (offset_field_context.State.ZoneRectangle.Left > 0)
				{
					offset_field_context.State.ZoneOffset = new Point
					{
						X = offset_field.ZoneLeft - offset_field_context.State.ZoneRectangle.Left,
						Y = offset_field.ZoneTop - offset_field_context.State.ZoneRectangle.Top
					};

					offset_field_context.State.ZoneOffsetIsSet = true;
				}
				else
				{
					logger.LogInformation("Bypassing re-positioning zone as zone anchor was not found");
				}
			}

			// A ZoneBottom of zero is treated as an undefined zone; this only warns, and the shift
			// below still runs.
			if (offset_field.ZoneBottom == 0)
			{
				event_notifier.NotifyWarning(new NotificationEvent("This field's 'Position Relative To Zone' option is set to a field that does not have a zone defined. Unable to move the zone because of this problem", ApplicationInstance.ApplicationInfo.ApplicationName));
			}

			// Offset shifts the location only and keeps the width and height.
			var relative_offset = FieldRecognition.CalculateRelativeZoneOffset(kfi_context, field_context, event_notifier);
			zone_rectangle.Offset(relative_offset);

			field_context.State.ZoneOffsetApplied = true;

			return zone_rectangle;

		}


		/// <summary>
		/// Move this zone relative to the top left corner etc not it's own zone
		/// </summary>
		public static Rectangle MoveRelativeToCorner(KfiConfiguration kfi, KfiFieldConfiguration field, Rectangle zone_rectangle, ImageInfo image_info, AppContext app_context, ILogger logger)
		{
			var template_file_path = kfi.GetTemplatePath(app_context);

			// Without a template path or file there is no template page size to measure from, so
			// the zone is returned unchanged.
			if (string.IsNullOrEmpty(template_file_path))
			{
				logger.LogWarning("Unable to calculate zone position relative to corner - KFI has no template assigned");
				return zone_rectangle;
			}

			if (!File.Exists(template_file_path))
			{
				logger.LogWarning("Unable to calculate zone position relative to corner - KFI template file is missing");
				return zone_rectangle;
			}
			logger.LogInformation("Calculating zone position relative to corner using current zone template border offsets");

			// From here the incoming rectangle is discarded and rebuilt from the configured zone
			// size.
			zone_rectangle = new Rectangle();
			zone_rectangle.Height = field.ZoneBottom - field.ZoneTop;
			zone_rectangle.Width = field.ZoneRight - field.ZoneLeft;

			var template_image_info = ImageInfoQuery.GetImageInfo(template_file_path, field.ZonePageNumber, logger);

			// Each axis is anchored to the nearer template edge: a zone starting in the left half
			// keeps its X, otherwise it keeps its distance from the right edge. With template
			// width 1000, ZoneRight 900 and zone width 100 on a 1200-wide image, X = 1200 - 100 -
			// 100 = 1000.
			if (field.ZoneLeft < (template_image_info.ImageWidth * 0.5))
			{
				zone_rectangle.X = field.ZoneLeft;
			}
			else
			{
				zone_rectangle.X = image_info.ImageWidth - (template_image_info.ImageWidth - field.ZoneRight) - zone_rectangle.Width;
			}

			// The vertical position follows the same rule against the template's top and bottom
			// halves.
			if (field.ZoneTop < (template_image_info.ImageHeight * 0.5))
			{
				zone_rectangle.Y = field.ZoneTop;
			}
			else
			{
				zone_rectangle.Y = image_info.ImageHeight - (template_image_info.ImageHeight - field.ZoneBottom) - zone_rectangle.Height;
			}

			return LimitToImageBounds(zone_rectangle, image_info);
		}

		/// <summary>
		/// Grows or shrinks the zone about its centre. A 200 x 100 zone at (50, 50) with 150
		/// becomes 300 x 150, with offsets of 50 and 25, so it moves to (0, 25). The location may
		/// go negative and is not clamped here, and the new size truncates.
		/// </summary>
		public static Rectangle ExpandByPercentage(Rectangle zone_rectangle, int new_percentage)
		{
			var multiplier = new_percentage / 100f;
			var new_size = new SizeF(zone_rectangle.Width * multiplier, zone_rectangle.Height * multiplier);

			var offset_width = (int)Math.Floor((new_size.Width - zone_rectangle.Width) / 2);
			var offset_height = (int)Math.Floor((new_size.Height - zone_rectangle.Height) / 2);

			zone_rectangle.Offset(-offset_width, -offset_height);
			zone_rectangle.Size = new_size.ToSize();

			return zone_rectangle;
		}


		/// <summary>
		/// Replaces the zone with a page region chosen by search_area, or returns it unchanged for
		/// any other value. Right and bottom are the last pixel index, so a region spans one pixel
		/// less than the image. Thirds use integer division, so a height of 901 puts the top third
		/// at 0 to 300.
		/// </summary>
		public static Rectangle ExpandToSearchArea(Rectangle zone_rectangle, DiscoveryAreas search_area, RectangleF custom_search_area, ImageInfo image_info)
		{

			switch (search_area)
			{
				case DiscoveryAreas.EntirePage:
					return Rectangle.FromLTRB(0, 0, image_info.ImageWidth - 1, image_info.ImageHeight - 1);
				case DiscoveryAreas.Top_Third:
					return Rectangle.FromLTRB(0, 0, image_info.ImageWidth - 1, (image_info.ImageHeight - 1) / 3);
				case DiscoveryAreas.Middle_Third:
					return Rectangle.FromLTRB(0, (image_info.ImageHeight - 1) / 3, image_info.ImageWidth - 1, (image_info.ImageHeight - 1) * 2 / 3);
				case DiscoveryAreas.Bottom_Third:
					return Rectangle.FromLTRB(0, (image_info.ImageHeight - 1) * 2 / 3, image_info.ImageWidth - 1, image_info.ImageHeight - 1);
				case DiscoveryAreas.Top_Half:
					return Rectangle.FromLTRB(0, 0, image_info.ImageWidth - 1, (image_info.ImageHeight - 1) / 2);
				case DiscoveryAreas.Middle_Half:
					return Rectangle.FromLTRB(0, (image_info.ImageHeight - 1) / 4, image_info.ImageWidth - 1, (image_info.ImageHeight - 1) * 3 / 4);
				case DiscoveryAreas.Bottom_Half:
					return Rectangle.FromLTRB(0, (image_info.ImageHeight - 1) / 2, image_info.ImageWidth - 1, image_info.ImageHeight - 1);
				case DiscoveryAreas.Top_Left_Quad:
					return Rectangle.FromLTRB(0, 0, (image_info.ImageWidth - 1) / 2, (image_info.ImageHeight - 1) / 2);
				case DiscoveryAreas.Top_Right_Quad:
					return Rectangle.FromLTRB((image_info.ImageWidth - 1) / 2, 0, image_info.ImageWidth - 1, (image_info.ImageHeight - 1) / 2);
				case DiscoveryAreas.Bottom_Left_Quad:
					return Rectangle.FromLTRB(0, (image_info.ImageHeight - 1) / 2, (image_info.ImageWidth - 1) / 2, image_info.ImageHeight - 1);
				case DiscoveryAreas.Bottom_Right_Quad:
					return Rectangle.FromLTRB((image_info.ImageWidth - 1) / 2, (image_info.ImageHeight - 1) / 2, image_info.ImageWidth - 1, image_info.ImageHeight - 1);
				case DiscoveryAreas.Custom_Area:
					// Custom bounds are percentages of the last pixel index and are clamped only
					// at zero; Left 25 on a 1001-wide image gives 250.
					var custom_search_left = Math.Max(0, (int)Math.Round((image_info.ImageWidth - 1) * (custom_search_area.Left / 100.0)));
					var custom_search_top = Math.Max(0, (int)Math.Round(((image_info.ImageHeight - 1)) * (custom_search_area.Top / 100.0)));
					var custom_search_right = Math.Max(0, (int)Math.Round(((image_info.ImageWidth - 1) * (custom_search_area.Right / 100.0))));
					var custom_search_bottom = Math.Max(0, (int)Math.Round((image_info.ImageHeight - 1) * (custom_search_area.Bottom / 100.0)));
					return Rectangle.FromLTRB(custom_search_left, custom_search_top, custom_search_right, custom_search_bottom);
				default:	
					return zone_rectangle;
			}
		}

		/// <summary>
		/// Shrinks the zone_rectange by the OMR border property
		/// </summary>
		public static Rectangle ApplyOmrBorderOffset(Rectangle zone_rectangle, KfiConfiguration kfi_settings, KfiFieldConfiguration field_settings)
		{
			// Form-level defaults replace the field's own border percentage when the field asks
			// for them.
			double percentage;
			if (field_settings.UseFormLevelOmrZoneDefaults)
			{
				percentage = kfi_settings.FieldDefaults.ZoneOmrBorderPercentage / 100d;
			}
			else
			{
				percentage = field_settings.ZoneOmrBorderPercentage / 100d;
			}

			// The same truncated amount comes off each side, which keeps the zone centred: 10
			// percent on a 200-wide zone moves X by 20 and leaves a width of 160.
			zone_rectangle.X = zone_rectangle.X + (int)(zone_rectangle.Width * percentage);
			zone_rectangle.Y = zone_rectangle.Y + (int)(zone_rectangle.Height * percentage);
			zone_rectangle.Width -= (int)(zone_rectangle.Width * percentage) * 2;
			zone_rectangle.Height -= (int)(zone_rectangle.Height * percentage) * 2;

			return zone_rectangle;
		}

		/// <summary>
		/// Checks the supplied Rectangle is inside the bounds of the specified Image. if not then the offset to it is adjusted so that it does fit
		/// </summary>
		public static Rectangle MoveInsideImageBounds(Rectangle zone_rectangle, ImageInfo image_info)
		{
			// A zone starting beyond the right edge is pulled back to 100 pixels inside it,
			// negative values go to zero, and the final intersect trims any overhang.
			if (zone_rectangle.X > image_info.ImageWidth) zone_rectangle.X = image_info.ImageWidth - 100;

			zone_rectangle.X = Math.Max(zone_rectangle.X, 0);

			if (zone_rectangle.Y > image_info.ImageHeight) zone_rectangle.Y = image_info.ImageHeight - 100;

			zone_rectangle.Y = Math.Max(zone_rectangle.Y, 0);

			return LimitToImageBounds(zone_rectangle, image_info);
		}

		public static Rectangle LimitToImageBounds(Rectangle zone_rectangle, ImageInfo image_info)
		{
			// Rectangle.Intersect returns Rectangle.Empty when the zone lies wholly outside the
			// image.
			var image_bounds = new Rectangle(0, 0, image_info.ImageWidth, image_info.ImageHeight);

			return Rectangle.Intersect(zone_rectangle, image_bounds);
		}
	}
}
