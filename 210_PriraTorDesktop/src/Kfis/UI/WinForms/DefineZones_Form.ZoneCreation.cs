using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Imaging;
using PriraTor.Desktop.Recognition;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Drawing.Extensions;
using PriraTor.Images.Enhancements;
using PriraTor.Kfis;
using PriraTor.Kfis.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class DefineZones_Form : FenveTia, IMoveZones
{
    /// <summary>
    /// Returns null when the image cannot be loaded or any step throws; callers have to check for
    /// null. The image is cleaned before detection: omit zones are blanked, the image is binarised,
    /// and lines are removed.
    /// </summary>
    private OmrBoxResult[] FindOmrBoxesInZone(int page_number, Rectangle zone_rectangle)
    {
        OmrBoxResult[] omr_boxes = null;

        Drarivan.ImagXpressSdk.ImageX imagex = null;

        try
        {
            using (var local_imagex_control = new ImageProcessor_Class(ImagXpress_Control, _logger))
            {
                _logger.LogInformation("Loading image for OMR box detection");

                if (local_imagex_control.LoadImage(CurrentImagePath, _pageNumber))
                {
                    // Options to use to aid with OMR box identification:
                    var line_removal_options = new ImageLineRemovalOptions
                    {
                        MinimumAspectRatio = 10,
                        MaximumThickness = 20,
                        // Leave this vaule at 1 so that dashed line elements are removed correctly and can not be misread as lots of OMR boxes detected:
                        MaximumGap = 1,
                        // Use 90% of the zone, this way line pieces are more likely to be removed as otheriwse on some documents the elements were not removed correctly:
                        MinimumHorizontalLength = (int)(zone_rectangle.Width * 0.9),
                        MinimumVerticalLength = (int)(zone_rectangle.Height * 0.9),
                    };

                    // Set the character repair size to the same as the minimum h line length so that lines are removed correctly:
                    line_removal_options.CharacterRepairSize = line_removal_options.MinimumHorizontalLength;

                    _logger.LogInformation("Enhancing image for detection");

                    FieldImageUtil.ApplyTemplateOmitZones(local_imagex_control, _kfi, page_number, zone_rectangle,
                        new ZonalPageInfo(_logger), false, _logger);

                    local_imagex_control.BinariseAdvanced(
                        ImageProcessor_Class.DefaultAdvancedBinariseOptions());

                    local_imagex_control.RemoveLinesFromImage(line_removal_options);
                    // imagex is disposed in finally, so it is freed even when detection throws.
                    local_imagex_control.TransferTo(ref imagex);
                    _logger.LogInformation("Starting FindOmrBoxesUsingIcr");

                    omr_boxes = OmrRecognition.FindOmrBoxes(imagex.ToHdib(true),
                        zone_rectangle, _logger);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            imagex?.Dispose();
        }

        return omr_boxes;
    }

    private IEnumerable<KfiFieldConfiguration> GetFieldsAtLocation(Rectangle location_dimensions)
    {
        // We use fields on the current page to find any which are completely contained within the location dimensions.
        var fields_in_location = GetFieldsFromPage(_pageNumber)
            .Where(f =>
                FieldIsWithinGroupZoneArea(f, location_dimensions)).ToList();

        return fields_in_location;
    }

    private int CreateSimpleGroup(Rectangle group_dimensions, IEnumerable<KfiFieldConfiguration> group_members)
    {
        KfiOmrGroupConfiguration single_group = new KfiOmrGroupConfiguration
        {
            Rectangle = group_dimensions,
            GroupZonePageNumber = _pageNumber,
        };

        // Members are stored as 1-based field indexes.
        single_group.Members = group_members.Select(field => (field.Index + 1)).ToList();

        return InsertGroupOnPage(single_group);
    }

    /// <summary>
    /// Keeps _kfi.Fields sorted by page number. The new field goes after the last field on its own
    /// page, or before the first field of a later page. With pages [1,1,2,3] and a new field on
    /// page 2, it is inserted at index 3.
    /// </summary>
    private int InsertFieldOnPage(KfiFieldConfiguration new_field)
    {
        int insert_index = _kfi.Fields.Count;

        for (var test_index = 0; test_index < _kfi.Fields.Count; test_index++)
        {
            var current_field_config = _kfi.Fields[test_index];

            if (current_field_config.ZonePageNumber > new_field.ZonePageNumber)
            {
                // insert_index is the list count or a position just after a same-page field, which
                // is never below test_index here. Min therefore yields test_index: the slot before
                // the first field of a later page.
                insert_index = Math.Min(insert_index, test_index);
                _kfi.InsertField(new_field, insert_index, _logger);

                return insert_index;
            }

            if (current_field_config.ZonePageNumber == new_field.ZonePageNumber)
                insert_index = test_index + 1;
        }

        _kfi.InsertField(new_field, insert_index, _logger);
        return new_field.Index;
    }

    /// <summary>
    /// Same page-ordered insertion as InsertFieldOnPage, applied to _kfi.OmrGroups. The returned
    /// value is the position the group was inserted at.
    /// </summary>
    private int InsertGroupOnPage(KfiOmrGroupConfiguration new_group)
    {
        int insert_index = _kfi.OmrGroups.Count;

        for (var test_index = 0; test_index < _kfi.OmrGroups.Count; test_index++)
        {
            var current_group_config = _kfi.OmrGroups[test_index];

            if (current_group_config.GroupZonePageNumber > new_group.GroupZonePageNumber)
            {
                insert_index = Math.Min(insert_index, test_index);
                _kfi.InsertGroup(new_group, insert_index, _logger);

                return insert_index;
            }

            if (current_group_config.GroupZonePageNumber == new_group.GroupZonePageNumber)
            {
                insert_index = test_index + 1;
            }
        }

        _kfi.InsertGroup(new_group, insert_index, _logger);

        return insert_index;
    }

    /// <summary>
    /// A zone that covers existing fields and touches no existing group becomes a simple group
    /// straight away. Otherwise the user chooses rows, columns and whether to use automatic
    /// detection.
    /// </summary>
    private void ConfigureNewGroupZone(int element_index)
    {
        var current_element = CurrentLayer.Elements[element_index];

        // Should any fields in the _kfi file at this page location be helped within this new group?
        var new_group_bounds = current_element.BoundingRectangle;
        var group_fields = GetFieldsAtLocation(new_group_bounds);

        var contains_fields = group_fields.Any();

        var intersects_group = _kfi.OmrGroups.Any(group => group.Rectangle.IntersectsWith(new_group_bounds));

        // If there are field zones within the group then we need to ask the user if they want to set this up as an OMR field group.
        if (contains_fields && !intersects_group) // If we intersect an existing group, we have to use the manual method.
        {
            CreateSimpleGroup(new_group_bounds, group_fields);
        }
        else
        {
            _logger.LogInformation($"Showing Define OMR Group Zones form");

            var result = DialogResult.Abort;
            var columns = 0;
            var rows = 0;
            var auto_scan = false; // Create fields from the automatically scanned OMR boxes.

            using (var define_group_form = new DefineOmrGroupZones_Form(_appContext, _logger))
            {
                result = define_group_form.ShowDefineOMRGroupZonesForm(_kfi, this,
                    ref columns, ref rows, ref auto_scan);
            }

            _logger.LogInformation("Closed Define OMR Group Zones form");

            // If zone creation cancelled then do nothing.
            UpdateDimensionsLabel("Creating OMR Zones...", Color.Black, false);
            if (result == DialogResult.OK)
            {
                if (auto_scan)
                {
                    AutoCreateOMRGroupsAtLocation(new_group_bounds, columns, rows);
                }
                else
                {
                    ManualCreateOMRGroupsAtLocation(new_group_bounds, columns, rows);
                }
            }
        }

        RedrawZones(_currentTemplateMode);
        UpdateDimensionsLabel(string.Empty, Color.Black);
    }

    /// <summary>
    /// Lays out a grid of default-sized boxes centred in equal cells of the drawn area. With a
    /// width of 300 and 3 columns, the centres are at x 50, 150 and 250, and a 20-wide box in the
    /// first column starts at left 40. An odd box size loses one pixel, because half the width is
    /// an integer division on each side.
    /// </summary>
    private void ManualCreateOMRGroupsAtLocation(Rectangle group_area, int group_columns, int group_rows)
    {
        try
        {
            UseWaitCursor = true;
            Cursor = Cursors.WaitCursor;

            var default_element_w = _appContext.AppConfig.DefaultOmrBoxWidth;
            var default_element_h = _appContext.AppConfig.DefaultOmrBoxHeight;

            // Rows/Columns
            if (_appContext.AppConfig.DefineOmrGroupLayoutBy == 0 || _appContext.AppConfig.DefineOmrGroupLayoutBy == 1)
            {
                for (int row = 0; row < group_rows; row++)
                {
                    var grp_position_y = (float)row * group_area.Height / group_rows;
                    var grp_center_y = (int)(group_area.Height / (float)group_rows / 2 + grp_position_y);

                    // It is expected that the user will have drawn a zone around the entire table or spread of OMR boxes.
                    // Here we calculate the top left position of the very first OMR field to create in the group from that zone.
                    // We then proceed with creating the fields for the group on the page, but note they are not part of the group yet.
                    // We create the "Group" further below after the fields have been created.
                    for (int column = 0; column < group_columns; column++)
                    {
                        var grp_position_x = (float)column * group_area.Width / group_columns;
                        var grp_center_x = (int)(group_area.Width / (float)group_columns / 2 + grp_position_x);

                        var fld_left = group_area.Left + grp_center_x - default_element_w / 2;
                        var fld_top = group_area.Top + grp_center_y - default_element_h / 2;
                        var fld_right = group_area.Left + grp_center_x + default_element_w / 2;
                        var fld_bottom = group_area.Top + grp_center_y + default_element_h / 2;

                        // Fields are created before any group, because CreateOMRGroup collects its
                        // members from the fields that already exist inside its rectangle.
                        CreateOmrFieldAtLocation(new Rectangle(fld_left, fld_top, fld_right - fld_left, fld_bottom - fld_top), row + 1, column + 1, group_columns);
                    }

                    // Create a dedicated line level group for the row if specified.
                    if ((_appContext.AppConfig.DefineOmrGroupLayoutBy == 0 && group_rows == 1) || (_appContext.AppConfig.DefineOmrGroupLayoutBy == 1 && group_rows > 0))
                    {
                        var grp_left = group_area.Left;
                        var grp_top = (int)(group_area.Top + (float)row / group_rows * (group_area.Bottom - group_area.Top));
                        var grp_right = group_area.Right;
                        var grp_bottom = (int)(group_area.Top + ((row + 1.0f) / group_rows) * (group_area.Bottom - group_area.Top));

                        CreateOMRGroup(new Rectangle(grp_left, grp_top, grp_right - grp_left, grp_bottom - grp_top), -1, -1);
                    }
                }
            }
            else //column has been chosen so go vertically(down each column):
            {
                for (int column = 0; column < group_columns; column++)
                {
                    var grp_position_x = (float)column * group_area.Width / group_columns;
                    var grp_center_x = (int)(group_area.Width / (float)group_columns / 2 + grp_position_x);

                    for (int row = 0; row < group_rows; row++)
                    {
                        var grp_position_y = (float)row * group_area.Height / group_rows;
                        var grp_center_y = (int)(group_area.Height / (float)group_rows / 2 + grp_position_y);
                        var fld_left = group_area.Left + grp_center_x - default_element_w / 2;
                        var fld_top = group_area.Top + grp_center_y - default_element_h / 2;
                        var fld_right = group_area.Left + grp_center_x + default_element_w / 2;
                        var fld_bottom = group_area.Top + grp_center_y + default_element_h / 2;

                        CreateOmrFieldAtLocation(new Rectangle(fld_left, fld_top, fld_right - fld_left, fld_bottom - fld_top), row + 1, column + 1, group_columns);
                    }

                    // Create a dedicated line level group for the column if specified.
                    if (_appContext.AppConfig.DefineOmrGroupLayoutBy == 2 && group_columns > 0)
                    {
                        var grp_left = (int)(group_area.Left + (float)column / group_columns * (group_area.Right - group_area.Left));
                        var drp_top = group_area.Top;
                        var grp_right = (int)(group_area.Left + ((column + 1.0f) / group_columns) * (group_area.Right - group_area.Left));
                        var drp_bottom = group_area.Bottom;

                        CreateOMRGroup(new Rectangle(grp_left, drp_top, grp_right - grp_left, drp_bottom - drp_top), -1, -1);
                    }
                }
            }

            // Create the overall group.
            if (_appContext.AppConfig.DefineOmrGroupLayoutBy == 0 && group_rows > 1)
            {
                CreateOMRGroup(group_area, group_rows, group_columns);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            Cursor = Cursors.Default;
            UseWaitCursor = false;
        }
    }

    /// <summary>
    /// Boxes found by detection become fields first, and groups are then built from the centres of
    /// rows or column heads. When detection fails or finds nothing, no fields or groups are
    /// created.
    /// </summary>
    private void AutoCreateOMRGroupsAtLocation(Rectangle group_area, int group_columns, int group_rows)
    {
        try
        {
            UseWaitCursor = true;
            Cursor = Cursors.WaitCursor;

            var omr_boxes = FindOmrBoxesInZone(_pageNumber, group_area);


            if (omr_boxes != null && omr_boxes.Any())
            {
                // For the field itself don't think it matters right now.
                Rectangle last_field_area = new Rectangle(0, 0, 0, 0);
                KfiFieldConfiguration last_field = null;
                foreach (var omr_box in omr_boxes)
                {
                    var box_result = omr_box;

                    // Create the fields on this page, we will group them later.
                    if (group_columns > group_rows)
                    {
                        if (last_field_area.Width == 0 && last_field_area.Height == 0)
                        {
                            last_field = CreateOmrFieldAtLocation(box_result.Area, 1, 1, 1);
                            last_field_area = box_result.Area;
                        }
                        else // The first field on each new line is effectively also the first field on a column.
                        if (box_result.Area.Left <= last_field_area.Right + 2 &&
                            box_result.Area.Bottom > last_field_area.Top && box_result.Area.Top < last_field_area.Bottom)
                        {
                            // Check if the fields are within 2 pixels horizontally, and vertically within each other.
                            // If so then just increase the last field's area to include the next one.
                            // This is designed to catch dashed pixel lines which cause us to find double the number of fields.
                            var current_field = last_field;

                            // After each next field, just update the related previous/last field in the area for reliable detection moving forward.
                            var updated_field_area =
                                box_result.Area.Union(last_field_area);

                            current_field.Rectangle = updated_field_area;
                            last_field_area = updated_field_area;
                        }
                        else
                        {
                            last_field = CreateOmrFieldAtLocation(box_result.Area, 1, 1, 1);
                            last_field_area = box_result.Area;
                        }
                    }
                    else
                    {
                        CreateOmrFieldAtLocation(box_result.Area, 1, 1, 1);
                    }
                }

                // When we are only creating one group (for the entire page), we need only use the middle of the top row fields to determine its location.
                int[] group_centres;
                // With a single row and column, one centre at the middle of the area leads
                // CreateDetailedGroups to create one group over the whole area.
                if (group_rows <= 1 && group_columns <= 1)
                {
                    group_centres = [group_area.Center().Y];
                }
                else
                {
                    group_centres = GetOMRGroupCentres(group_columns, group_rows, omr_boxes, group_area);
                }

                CreateDetailedGroups(group_area, group_rows, group_centres);

                UpdateDimensionsLabel(string.Empty, Color.Black);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            Cursor = Cursors.Default;
            UseWaitCursor = false;
        }
    }

    /// <summary>
    /// One centre gives one group for the whole area. Several centres with more than one row give
    /// row bands, and otherwise they give column bands.
    /// </summary>
    private void CreateDetailedGroups(Rectangle group_area, int group_rows, int[] group_centres)
    {
        if (group_centres.Length == 1)
        {
            CreateOMRGroup(group_area, 1, 1);
        }
        else if (group_rows > 1)
        {
            CreateGroupRows(group_area, group_centres);
        }
        else
        {
            CreateGroupColumns(group_area, group_centres);
        }
    }

    /// <summary>
    /// Row bands are split halfway between neighbouring centres. With centres 100, 140, 180 in an
    /// area from 80 to 200, the bands are 80-120, 120-160 and 161-200. The first band is stretched
    /// to the area top and the last to the area bottom, so boxes near the edges still fall inside a
    /// band.
    /// </summary>
    private void CreateGroupRows(Rectangle group_area, int[] group_centres)
    {
        // Create an OMR group across each row of the table.
        var previous_bottom = 0;
        var total_fields = group_centres.Length;
        for (int omr_grp_index = 0; omr_grp_index < total_fields; omr_grp_index++)
        {
            // If we haven't aligned to the table properly, we use the top of the area for top of the first field,
            // and the bottom of the area for the bottom of the final field.
            var grp_left = group_area.Left;
            var grp_top = omr_grp_index == 0 ? group_area.Top :
                omr_grp_index < (total_fields - 1) ? group_centres[omr_grp_index] - (group_centres[omr_grp_index + 1] - group_centres[omr_grp_index]) / 2 : previous_bottom + 1;
            var grp_right = group_area.Right;
            var grp_bottom = omr_grp_index == (total_fields - 1) ? group_area.Bottom : group_centres[omr_grp_index] + (group_centres[omr_grp_index + 1] - group_centres[omr_grp_index]) / 2;
            previous_bottom = grp_bottom;
            var new_group_bounds = new Rectangle(grp_left, grp_top, grp_right - grp_left, grp_bottom - grp_top);

            // Create a new group to hold all fields in a row.
            CreateOMRGroup(new_group_bounds, 1, total_fields);
        }
    }

    /// <summary>
    /// Same halfway split as CreateGroupRows, applied along the x axis to the column head centres.
    /// </summary>
    private void CreateGroupColumns(Rectangle group_area, int[] group_centres)
    {
        // This was not requested, but it's a useful feature anyway. If there are no rows, then assume there are columns, and group them similarly.
        var previous_right = 0;
        var total_heads = group_centres.Length;
        List<KfiOmrGroupConfiguration> created_groups = [];
        for (int omr_grp_index = 0; omr_grp_index < total_heads; omr_grp_index++)
        {
            // If we haven't aligned to the table properly, we use the left of the area for left of the first head,
            // and the right of the area for the right of the final head.
            var grp_top = group_area.Top;
            var grp_left = omr_grp_index == 0 ? group_area.Left :
                omr_grp_index < (total_heads - 1) ? group_centres[omr_grp_index] - (group_centres[omr_grp_index + 1] - group_centres[omr_grp_index]) / 2 : previous_right + 1;
            var grp_bottom = group_area.Bottom;
            var grp_right = omr_grp_index == (total_heads - 1) ? group_area.Right :
                group_centres[omr_grp_index] + (group_centres[omr_grp_index + 1] - group_centres[omr_grp_index]) / 2;
            previous_right = grp_right;
            var new_group_bounds = new Rectangle(grp_left, grp_top, grp_right - grp_left, grp_bottom - grp_top);

            created_groups.Add(CreateOMRGroup(new_group_bounds, 1, total_heads));
        }

        // Now we have detected multiple columns with different heading names, we should update the field order to reflect this
        var grouped_fields = created_groups
            .SelectMany(group => group.Members.Select(m => m - 1)) // Remember to back-track these field indexes for now
                                                                   // so that we can move the fields back as needed.
            .ToArray();

        if (grouped_fields.Any())
        {
            // Get the generated field names for later comparison:
            var current_names = grouped_fields.OrderBy(i => i).Select(i => _kfi.Fields[i].Name).ToArray();

            // Re-order the field index based on the group order. This will then move the fields around with the new Index too:
            var new_field_order = Enumerable.Range(0, _kfi.Fields.Count)
                .Except(grouped_fields).ToList();
            var insert_pos = grouped_fields.Min();
            new_field_order.InsertRange(grouped_fields.Min(), grouped_fields);
            _kfi.UpdateFieldOrder(new_field_order, _logger);

            // "Field #" is the default name for an unnamed field, and these columns have not been named yet.
            // To avoid overwriting potential good user names given to the headings before column separation,
            // we only rename the columns if they are all still set to the default "Field #".
            bool all_default_names = current_names.All((name) => Regex.IsMatch(name, @"^Field \d+$"));
            if (all_default_names)
            {
                // Rename the fields to the group indexes:
                foreach (var group_index in Enumerable.Range(0, grouped_fields.Length))
                {
                    _kfi.Fields[group_index + insert_pos].Name =
                        current_names[group_index];
                }
            }
        }
    }

    /// <summary>
    /// row_count and column_count of -1 mean only the membership is set and each field keeps its
    /// hit, miss and NA values. Otherwise the values are derived again from the field's position
    /// within this group.
    /// </summary>
    private KfiOmrGroupConfiguration CreateOMRGroup(Rectangle group_dimensions, int row_count, int column_count)
    {
        // Create a new OMR group including the fields previously found within its boundaries.
        var new_group = new KfiOmrGroupConfiguration();
        new_group.ResetGroupNameToDefault();
        var hits_requirement = new ValidOmrHits(_kfi, new_group, _logger);
        hits_requirement.SetValueOrResetIfDefault(_kfi.OmrGroupValidHits);
        new_group.ConfirmHits = _kfi.OmrGroupConfirmHits;

        new_group.Rectangle = group_dimensions;
        new_group.GroupZonePageNumber = _pageNumber;
        new_group.Members = [];

        // For adding the field rows/columns
        bool process_vertically = column_count >= row_count;
        int members_count = 1;
        // Add the fields to the group in index order.
        foreach (var @field in _kfi.Fields.Where(field => field.ZonePageNumber == _pageNumber))
        {
            // Check the field against the group area and add it to the group (to only fields in the group):
            if (group_dimensions.IntersectsWith(GetFieldDimensions(field)))
            {
                if( row_count > -1 && column_count > -1 )
                {
                    // Set the field's hit, miss and NA values:
                    field.HitValue = DeriveBoxHitMissValue(_appContext.AppConfig.DefaultOmrBoxHitValue,
                        process_vertically ? 1 : members_count,
                        process_vertically ? members_count : 1,
                        process_vertically ? column_count : row_count);
                    field.MissValue = DeriveBoxHitMissValue(_appContext.AppConfig.DefaultOmrBoxMissValue,
                        process_vertically ? 1 : members_count,
                        process_vertically ? members_count : 1,
                        process_vertically ? column_count : row_count);
                    field.NAValue = DeriveBoxHitMissValue(_appContext.AppConfig.DefaultOmrNAValue,
                        process_vertically ? 1 : members_count,
                        process_vertically ? members_count : 1,
                        process_vertically ? column_count : row_count);
                }

                // Members are stored as 1-based field indexes.
                new_group.Members.Add(field.Index + 1);
                members_count += 1;
            }
        }

        InsertGroupOnPage(new_group);
        return new_group;
    }

    /// <summary>
    /// With several rows, each box flagged NewLine adds the vertical centre of a new row. With one
    /// row and several columns, a box adds a column head only if it does not overlap the
    /// full-height strip of an earlier head, so repeated boxes below a head are not counted twice.
    /// </summary>
    private int[] GetOMRGroupCentres(int group_columns, int group_rows, OmrBoxResult[] omr_boxes,
        Rectangle group_area)
    {
        UpdateControls();
        Cursor = Cursors.WaitCursor;

        var omr_group_centres = new List<int>();
        var group_column_edges = new List<Rectangle>();
        var row_box_count = 0;
        var row_box_reached = 1;
        foreach (var omr_box in omr_boxes)
        {
            var box_result = omr_box;

            // FindOmrBoxes() only returns the first row and column, and then a further row for each new line or box separation change.
            // It also returns ascending box counts all from 1, like two tables next to each other would start at 1 again for the second.
            // We aren't concerned with the actual row and column here, just whether we found a new one or not.
            if (group_rows > 1)
            {
                if (box_result.NewLine)
                {
                    row_box_count = 0;
                    omr_group_centres.Add(box_result.Area.Top + box_result.Area.Height / 2);
                }
                else
                {
                    row_box_count++;
                }
            }
            else if (group_columns > 1)
            {
                var is_new_head = true;
                for (int head = 0; head < omr_group_centres.Count; head++)
                {
                    if (group_column_edges[head].IntersectsWith(box_result.Area))
                    {
                        is_new_head = false;
                        break;
                    }
                }

                if (is_new_head)
                {
                    omr_group_centres.Add(box_result.Area.Left + box_result.Area.Width / 2);
                    group_column_edges.Add(new Rectangle(box_result.Area.Left, group_area.Top, box_result.Area.Width, group_area.Height));

                    row_box_reached++;
                }
            }
        }

        return omr_group_centres.ToArray();
    }

    /// <summary>
    /// The index set here is only a provisional value. InsertFieldOnPage places the field by page,
    /// and the name is built from the index it returns.
    /// </summary>
    private KfiFieldConfiguration CreateOmrFieldAtLocation(Rectangle field_location, int row_number, int column_number, int max_columns)
    {
        var new_field = new KfiFieldConfiguration();
        new_field.Index = _kfi.Fields.Count;
        new_field.Rectangle = field_location;
        new_field.ZonePageNumber = _pageNumber;
        new_field.HitValue = DeriveBoxHitMissValue(_appContext.AppConfig.DefaultOmrBoxHitValue, row_number, column_number, max_columns);
        new_field.MissValue = DeriveBoxHitMissValue(_appContext.AppConfig.DefaultOmrBoxMissValue, row_number, column_number, max_columns);
        new_field.NAValue = DeriveBoxHitMissValue(_appContext.AppConfig.DefaultOmrNAValue, row_number, column_number, max_columns);
        new_field.RecognitionType = RecognitionTypes.OMR;
        new_field.HitFillMinimumPercentage = _appContext.AppConfig.DefaultOmrFillMinimumPercentage;
        new_field.HitFillMaximumPercentage = _appContext.AppConfig.DefaultOmrFillMaximumPercentage;
        new_field.HitFillQuestionablePercentage = _appContext.AppConfig.DefaultOmrFillQuestionablePercentage;
        new_field.ZoneOmrBorderPercentage = _appContext.AppConfig.DefaultOmrBorderPercentage;

        // Note this will update the Index property to where it has been added in the List, which may not was we came into this function with!
        var field_id = InsertFieldOnPage(new_field);

        new_field.Name = $"Field {field_id + 1}";

        return new_field;
    }

    private Rectangle GetFieldDimensions(KfiFieldConfiguration field)
    {
        return new Rectangle(
            field.ZoneLeft,
            field.ZoneTop,
            field.ZoneRight - field.ZoneLeft,
            field.ZoneBottom - field.ZoneTop);
    }

    /// <summary>
    /// Picks one value from the comma separated list in value_text by the box's position. With
    /// "A,B,C" and max_columns 2, row 1 column 3 gives index 1*3-1 = 2, so "C". With "Y,N" and
    /// max_columns 4, column 3 asks for index 2, which is past the end, so the last value "N" is
    /// used.
    /// </summary>
    private string DeriveBoxHitMissValue(string value_text, int row_number, int column_number, int max_columns)
    {
        // Parse the provided comma spearted values, and use the correct one based on the row and column number.
        // If not enough values are present then fall back on the last one.
        string? content_parsed;

        // Individual columns or group columns
        var grouped_values = value_text.Split(',');
        // Split always returns at least one element, so an empty value_text yields a single empty
        // string rather than an empty list.
        if (grouped_values.Length > 0)
        {
            // More fields values than columns (therefore this should be a grouped multi-row table with 1:1 and 1:n)
            if (max_columns < grouped_values.Length)
            {
                if (((row_number * column_number) - 1) < grouped_values.Length)
                {
                    content_parsed = grouped_values[((row_number * column_number) - 1)];
                }
                else
                {
                    content_parsed = grouped_values[grouped_values.Length - 1];
                }
            }
            // Column is present in group, use correct index(column - 1 as this is zero-indexed).
            else if (( column_number - 1) < grouped_values.Length)
            {
                content_parsed = grouped_values[( column_number - 1)];
            }
            else
            {
                // There are not enough in the list to cover this column, just use the last one.
                content_parsed = grouped_values[grouped_values.Length - 1];
            }
        }
        else
        {
            content_parsed = string.Empty;
        }

        return content_parsed;
    }

    /// <summary>
    /// IntersectsWith also matches fields that only partly overlap the group.
    /// </summary>
    private bool FieldIsWithinGroupZoneArea(KfiFieldConfiguration current_field, Rectangle group_boundaries)
    {
        // Implementing as IntersectsWith so that the GetFieldsFromPage returns things which are partially contained within or touching a group on its edges.
        return group_boundaries.IntersectsWith(current_field.Rectangle);
    }

    private void ConfigureNewDataZone(int element_index)
    {
        if (_configurationType == TemplateConfigurationTypes.KFI_Type)
        {
            bool continue_creation = true;

            // The default name uses the count before insertion, so it can differ from the index
            // the field ends up at.
            string default_name = $"Field {_kfi.Fields.Count + 1}";
            var field_name = default_name;

            var current_element = (RectangleTool)CurrentLayer.Elements[element_index];
            current_element.PenColor = DATA_COLOUR;
            current_element.BackStyle = BackStyle.BackTransparent;

            // Prompt user for custom field name:
            if (_kfi.ZoneCreationMode == ZoneCreationModes.PromptForName)
                InputBox_Dialog.InputBox("Field Name:", default_name, ref field_name);

            // Use the default if the field is still empty for some reason.
            if (string.IsNullOrEmpty(field_name.Trim()))
                field_name = default_name;

            // Create a data field with the name the user has just entered:
            var new_data_field_index = CreateDataField(field_name, current_element.BoundingRectangle, _pageNumber);

            // CreateDataField returns -1 when creating the field throws.
            if (new_data_field_index != -1)
            {
                current_element.UserString = $"Z{new_data_field_index + 1}";
            }
            else
            {
                _logger.LogError("Invalid Field Index");
                continue_creation = false;
            }

            if (continue_creation)
            {
                // Show the field properties form if / when required:
                if (_kfi.ZoneCreationMode == ZoneCreationModes.EditProperties && _configurationType == TemplateConfigurationTypes.KFI_Type)
                {
                    continue_creation = ShowKFIFieldForm(new_data_field_index) == DialogResult.OK;
                }

                // Update the related field label for the zone on the form:
                if (continue_creation)
                {
                    Zone_Label.ForeColor = DATA_COLOUR;
                    Zone_Label.Text = $"{new_data_field_index + 1}. {_kfi.Fields[new_data_field_index].Name}";
                }
                else
                {
                    _logger.LogInformation("Field Creation Cancelled");

                    // Delete this field:
                    DeleteKFIZone(current_element, true);
                }
            }
        }
    }

    private int CreateDataField(string field_name, Rectangle zone_dimensions, int zone_page_number)
    {
        try
        {
            _logger.LogInformation("Adding new field");

            var field = _kfi.FieldDefaults.DeepClone();
            field.Name = field_name;
            field.Rectangle = zone_dimensions;
            field.ZonePageNumber = zone_page_number;

            return InsertFieldOnPage(field);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return -1;
    }

    /// <summary>
    /// Taking the smaller of the two ratios fits the whole rubberband area in both directions. The
    /// scroll position is scaled by the same zoom factor.
    /// </summary>
    private void ZoomToRubberbandArea()
    {
        Main_ImageXView.AutoResize = AutoResizeType.DisableAll;
        var x_factor = ((double)Main_ImageXView.Image.ImageXData.Width / Main_ImageXView.Rubberband.Dimensions.Width);
        var y_factor = ((double)Main_ImageXView.Image.ImageXData.Height / Main_ImageXView.Rubberband.Dimensions.Height);
        Main_ImageXView.ZoomFactor = x_factor > y_factor ? y_factor : x_factor;
        Main_ImageXView.ScrollPosition = new Point(
            (int)(Main_ImageXView.Rubberband.Dimensions.Left * Main_ImageXView.ZoomFactor),
            (int)(Main_ImageXView.Rubberband.Dimensions.Top * Main_ImageXView.ZoomFactor));
        Main_ImageXView.Rubberband.Clear();
    }

    private void ZoomIn(double zoom_factor = 1.25)
    {
        // Automatic resizing is turned off first; otherwise it could override the manual zoom
        // factor.
        Main_ImageXView.AutoResize = AutoResizeType.DisableAll;
        Main_ImageXView.ScrollBars = ScrollBars.Both;
        Main_ImageXView.ZoomFactor *= zoom_factor;
    }

    private void ZoomOut(double zoom_factor = 0.75)
    {
        Main_ImageXView.AutoResize = AutoResizeType.DisableAll;
        Main_ImageXView.ScrollBars = ScrollBars.Both;
        Main_ImageXView.ZoomFactor *= zoom_factor;
    }
}
