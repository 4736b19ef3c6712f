/*
 * Creates OMR box fields and OMR groups inside a rectangle on the current page, either by dividing
 * the rectangle into an even grid of default-sized boxes or from boxes found by
 * FindOmrBoxesInZone, and also creates plain data fields from rectangles drawn on the image.
 * Fields are added through CreateOmrFieldAtLocation or CreateDataField, and groups through
 * CreateOMRGroup. CreateOMRGroup gathers as members the fields that already exist on _pageNumber
 * and overlap it, so fields must be created before the groups that contain them. Hit, miss and NA
 * values come from comma-delimited configuration defaults, and DeriveBoxHitMissValue picks one per
 * box from its row and column. RedrawZones and its helpers rebuild the annotations on CurrentLayer
 * for the template mode, tagging each with a UserString prefix that names its zone kind and
 * number.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Collections;
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Exceptions;
using PriraTor.Desktop.Recognition;
using PriraTor.Desktop.Routing;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Drawing.Extensions;
using PriraTor.Images;
using PriraTor.Images.Toolkits;
using PriraTor.Kfis;
using PriraTor.Primitives;
using PriraTor.Settings;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs;

/// <summary>
///     Template_DefineZones_Form - Define Field and Barcode Zone Locations
/// </summary>
internal partial class DefineZones_Form : FenveTia, IMoveZones
{
    /// <summary>
    ///     Create all the Omr boxes at the given location
    /// </summary>
    /// <param name="group_area"></param>
    /// <param name="group_columns"></param>
    /// <param name="group_rows"></param>
    private void ManualCreateOMRGroupsAtLocation(Rectangle group_area, int group_columns, int group_rows)
    {
        // Any exception while building boxes or groups is logged and swallowed, so boxes created
        // before the failure stay in the template; the finally block restores the cursor in every
        // case.
        try
        {
            UseWaitCursor = true;
            Cursor        = Cursors.WaitCursor;
            var row_gap    = 0f;
            var column_gap = 0f;
            int row_center                = 0,
                column_center             = 0,
                box_left, box_top, box_right, box_bottom;
            // Every box gets the configured default size, not the size of its grid cell. Halving
            // uses integer division, so an odd size loses one pixel: a width of 15 gives left =
            // centre - 7 and right = centre + 7, a 14 pixel box.
            int dim_width     = _appContext.AppConfig.DefaultOmrBoxWidth;
            int dim_height    = _appContext.AppConfig.DefaultOmrBoxHeight;

            //Omr boxes are positioned in columns of groups
            //Common data entry for surveys or tallies
            if (_appContext.AppConfig.DefineOmrGroupLayoutBy is 0 or 1)
            {
                for (var i = 0; i < group_rows; i++)
                {
                    // The area is cut into equal horizontal slices and each box is centred in its
                    // slice. Example: height 300 and 3 rows, with i = 1, gives row_gap 100 and
                    // row_center 50 + 100 = 150, measured from group_area.Top.
                    row_gap = i * group_area.Height / (float)group_rows;
                    row_center = (int)(group_area.Height / (float)group_rows / 2 + row_gap);

                    //Create OMR Boxes
                    for (var b = 0; b < group_columns; b++)
                    {
                        // The width is split the same way: width 400 and 4 columns, with b = 2,
                        // gives column_gap 200 and column_center 50 + 200 = 250.
                        column_gap = b * group_area.Width / (float)group_columns;
                        column_center = (int)(group_area.Width / (float)group_columns / 2 + column_gap);
                        box_left = group_area.Left + column_center - dim_width / 2;
                        box_top = group_area.Top + row_center - dim_height / 2;
                        box_right = group_area.Left + column_center + dim_width / 2;
                        box_bottom = group_area.Top + row_center + dim_height / 2;
                        // Row and column are passed 1-based with group_columns as the limit, so
                        // DeriveBoxHitMissValue can pick each box's value from the comma-delimited
                        // defaults.
                        CreateOmrFieldAtLocation(new Rectangle(box_left, box_top, box_right - box_left,
                            box_bottom - box_top), i + 1, b + 1, group_columns);
                    }

                    //Create Detailed Row Group
                    if (_appContext.AppConfig.DefineOmrGroupLayoutBy == 0 && group_rows == 1 ||
                        _appContext.AppConfig.DefineOmrGroupLayoutBy == 1 && group_rows > 0)
                    {
                        box_left = group_area.Left;
                        // The band covers the i-th equal fraction of the area's height across its
                        // full width: top 100, bottom 400, 3 rows and i = 1 give a band from 200
                        // to 300.
                        box_top = (int)(group_area.Top +
                                        (i / (float)group_rows) * (group_area.Bottom - group_area.Top));
                        box_right = group_area.Right;
                        box_bottom = (int)(group_area.Top +
                                           ((i + 1f) / group_rows) * (group_area.Bottom - group_area.Top));

                        // Passing -1 for both counts makes CreateOMRGroup keep the values the
                        // boxes were given above rather than re-deriving them.
                        CreateOMRGroup(new Rectangle(box_left, box_top, box_right - box_left,
                            box_bottom - box_top), -1, -1);
                    }
                }
                //Survey or Tallies do not have multiple OMR groups on same page
                //If as single OMR group is defined, the answers are vertically laidout
                if (_appContext.AppConfig.DefineOmrGroupLayoutBy == 0 && group_rows > 1)
                    CreateOMRGroup(group_area, group_rows, group_columns);
            }
            else //OMR groups made out of columns
            {
                // The walk here is column-major, but each box is still numbered as row b + 1 and
                // column i + 1, the same as in the row-major branch; only the creation order
                // differs.
                for (var i = 0; i < group_columns; i++)
                {
                    column_gap = i * group_area.Width / (float)group_columns;
                    column_center =
                        (int)(group_area.Width / (float)group_columns / 2 +
                              column_gap);

                    //Create OMR Boxes
                    for (var b = 0; b < group_rows; b++)
                    {
                        row_gap = b * group_area.Height / (float)group_rows;
                        row_center = (int)(group_area.Height / (float)group_rows / 2 + row_gap);
                        box_left = group_area.Left + column_center - dim_width / 2;
                        box_top = group_area.Top + row_center - dim_height / 2;
                        box_right = group_area.Left + column_center + dim_width / 2;
                        box_bottom = group_area.Top + row_center + dim_height / 2;
                        CreateOmrFieldAtLocation(new Rectangle(box_left, box_top, box_right - box_left,
                            box_bottom - box_top), b + 1, i + 1, group_columns);
                    }

                    //Detailed Column Group
                    if (_appContext.AppConfig.DefineOmrGroupLayoutBy == 2 && group_columns > 0)
                    {
                        // This is the vertical band for column i: left 0, right 400, 4 columns and
                        // i = 1 give a band from 100 to 200 that spans the area's full height.
                        box_left = (int)(group_area.Left +
                                         (i / (float)group_columns) * (group_area.Right - group_area.Left));
                        box_top = group_area.Top;
                        box_right = (int)(group_area.Left +
                                          ((i + 1) / (float)group_columns) * (group_area.Right - group_area.Left));
                        box_bottom = group_area.Bottom;

                        CreateOMRGroup(new Rectangle(box_left, box_top, box_right - box_left,
                            box_bottom - box_top), -1, -1);
                    }
                }
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, e.ToString());
        }
        finally
        {
            Cursor = Cursors.Default;
            UseWaitCursor = false;
        }
    }

    /// <summary>
    ///     Create all the omr boxes, inc ref box, a group box with members and display omr boxes in central view port
    /// </summary>
    /// <param name="group_area"></param>
    /// <returns></returns>
    private void AutoCreateOMRGroupsAtLocation(Rectangle group_area, int group_columns, int group_rows)
    {
        try
        {
            UseWaitCursor = true;
            Cursor        = Cursors.WaitCursor;

            // Detected boxes drive creation here. If none are found, no field or group is created
            // and the dimensions label is left unchanged.
            var found_omr_boxes = FindOmrBoxesInZone(_pageNumber, group_area);
            int[] horizontal_centres;
            var current_column = new Rectangle(0, 0, 0, 0);

            if (found_omr_boxes != null && found_omr_boxes.Any())
            {
                // When there are more columns than rows, horizontally adjacent boxes are merged
                // into one field; otherwise each detected box becomes its own field.
                foreach (var omr_box in found_omr_boxes)
                    if (group_columns > group_rows)
                    {
                        // An empty current_column marks the start of a run, so the first box
                        // always opens a new field.
                        if (current_column.Width == 0 && current_column.Height == 0)
                        {
                            // Auto-created boxes get row 1, column 1 and limit 1, which makes
                            // DeriveBoxHitMissValue take the first entry of each default list;
                            // group creation below may re-derive these values.
                            CreateOmrFieldAtLocation(omr_box.Area, 1, 1, 1);
                            current_column = omr_box.Area;
                        }
                        else
                        {
                            // A box joins the run when it starts no more than 2 pixels right of
                            // the run's right edge and overlaps it vertically. Example: for a run
                            // with right 100, top 50 and bottom 70, a box with left 101, top 52
                            // and bottom 68 is merged, while one with left 103 starts a new field.
                            if (omr_box.Area.Left <= current_column.Right + 2 &&
                                omr_box.Area.Bottom > current_column.Top &&
                                omr_box.Area.Top < current_column.Bottom)
                            {
                                // The merged area goes to the last field in _kfi.Fields, and the
                                // run grows to the union of both rectangles.
                                var last_field = _kfi.Fields.Last();
                                var combined = omr_box.Area.Union(current_column);

                                last_field.Rectangle = combined;
                                current_column = combined;
                            }
                            else
                            {
                                CreateOmrFieldAtLocation(omr_box.Area, 1, 1, 1);
                                current_column = omr_box.Area;
                            }
                        }
                    }
                    else
                    {
                        CreateOmrFieldAtLocation(omr_box.Area, 1, 1, 1);
                    }

                // A single-cell layout uses one centre, the vertical middle of the area, which
                // leads CreateDetailedGroups to build one group over the whole area.
                if (group_rows <= 1 && group_columns <= 1)
                {
                    horizontal_centres = new[] { group_area.Center().Y };
                }
                else
                {
                    // Otherwise the centres come from the detected boxes: vertical centres of
                    // new-line boxes when there are several rows, or horizontal centres of
                    // distinct columns.
                    horizontal_centres = GetOMRGroupCentres(group_columns, group_rows, found_omr_boxes, group_area);
                }

                CreateDetailedGroups(group_area, group_rows, horizontal_centres);
                UpdateDimensionsLabel(string.Empty, Color.Black, true);
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, e.ToString());
        }
        finally
        {
            Cursor = Cursors.Default;
            UseWaitCursor = false;
        }
    }

    /// <summary>
    /// The grouping is chosen from the centres. One centre gives a single group with counts 1 and
    /// 1, several rows give horizontal bands, and anything else gives vertical bands; an empty
    /// array creates no group.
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
    /// The area is split into one full-width band per centre, with edges halfway between
    /// neighbouring centres. Example: centres 100, 150 and 200 in an area from 80 to 230 give bands
    /// 80–125, 125–175 and 176–230.
    /// </summary>
    private void CreateGroupRows(Rectangle group_area, int[] group_centres)
    {
        var bottom = 0;
        var member_count = group_centres.Length;

        for (var i = 0; i < member_count; i++)
        {
            var left = group_area.Left;
            int top;
            if (i == 0)
            {
                top = group_area.Top;
            }
            else if (i < member_count - 1)
            {
                top = group_centres[i] - (group_centres[i + 1] - group_centres[i]) / 2;
            }
            else
            {
                // The last band starts one pixel below the previous band's bottom, which is
                // carried across iterations in bottom.
                top = bottom + 1;
            }

            var right = group_area.Right;
            int bottom2;
            if (i == member_count - 1)
            {
                bottom2 = group_area.Bottom;
            }
            else
            {
                bottom2 = group_centres[i] + (group_centres[i + 1] - group_centres[i]) / 2;
            }

            bottom = bottom2;

            // Each band becomes a group with one row and member_count columns. CreateOMRGroup
            // therefore treats it as horizontal and numbers its members as columns 1, 2, 3 and so
            // on, with member_count as the limit.
            CreateOMRGroup(new Rectangle(left, top, right - left, bottom2 - top), 1, member_count);
        }
    }

    /// <summary>
    /// The bands are built as in CreateGroupRows but along the x axis. Afterwards the fields are
    /// reordered so that each column's boxes sit next to each other in _kfi.Fields.
    /// </summary>
    private void CreateGroupColumns(Rectangle group_area, int[] group_centres)
    {
        var right = 0;
        var member_count = group_centres.Length;
        var new_groups = new List<KfiOmrGroupConfiguration>();

        for (var i = 0; i < member_count; i++)
        {
            var top = group_area.Top;
            int left;
            if (i == 0)
            {
                left = group_area.Left;
            }
            else if (i < member_count - 1)
            {
                left = group_centres[i] - (group_centres[i + 1] - group_centres[i]) / 2;
            }
            else
            {
                left = right + 1;
            }

            var bottom = group_area.Bottom;
            int right2;
            if (i == member_count - 1)
            {
                right2 = group_area.Right;
            }
            else
            {
                right2 = group_centres[i] + (group_centres[i + 1] - group_centres[i]) / 2;
            }

            right = right2;

            // The groups are kept so their member lists can drive the field reordering below.
            new_groups.Add(CreateOMRGroup(new Rectangle(left, top, right2 - left, bottom - top), 1, member_count));
        }

        // Members hold 1-based field indexes, so one is subtracted. The result lists each group's
        // fields in turn, column after column.
        var new_fields = new_groups.SelectMany(group => group.Members.Select(m => m - 1)).ToArray();
        if (new_fields.Any())
        {
            // Names are captured in the old index order, before the reorder moves the fields.
            var names = new_fields.OrderBy(i => i).Select(i => _kfi.Fields[i].Name).ToArray();
            // All other fields keep their places, and the grouped fields are inserted as one block
            // at the lowest grouped index. Example: six boxes in two columns, detected as 0 to 5
            // with even indexes in the first column, give new_fields 0, 2, 4, 1, 3, 5 and the same
            // order after insertion at 0.
            var order = Enumerable.Range(0, _kfi.Fields.Count).Except(new_fields).ToList();
            var insert_where = new_fields.Min();
            order.InsertRange(new_fields.Min(), new_fields);

            _kfi.UpdateFieldOrder(order, _logger);

            // Names are reassigned by position only if every moved field still has a default
            // "Field n" name, so the block reads Field 1, Field 2 and so on in its new order. A
            // single custom name leaves all names as they were.
            if (names.All(name => System.Text.RegularExpressions.Regex.IsMatch(name, @"^Field \d+$")))
            {
                foreach (var i in Enumerable.Range(0, new_fields.Length))
                {
                    _kfi.Fields[i + insert_where].Name = names[i];
                }
            }
        }
    }

    /// <summary>
    ///     Create Group in model and on screen
    /// </summary>
    /// <param name="group_dimensions"></param>
    private KfiOmrGroupConfiguration CreateOMRGroup(Rectangle group_dimensions, int row_count, int column_count)
    {
        // The group takes its valid-hits and confirm-hits settings from the template defaults and
        // its members from the fields on the current page that overlap group_dimensions. It is
        // then inserted on the page.
        var kfiOmrGroupConfiguration = new KfiOmrGroupConfiguration();
        var count = _kfi.OmrGroups.Count;
        kfiOmrGroupConfiguration.ResetGroupNameToDefault();

        new ValidOmrHits(_kfi, kfiOmrGroupConfiguration, _logger).SetValueOrResetIfDefault(_kfi.OmrGroupValidHits);
        kfiOmrGroupConfiguration.ConfirmHits = _kfi.OmrGroupConfirmHits;

        kfiOmrGroupConfiguration.Rectangle       = group_dimensions;
        kfiOmrGroupConfiguration.GroupZonePageNumber = _pageNumber;

        kfiOmrGroupConfiguration.Members = new List<int>();
        var count2 = 1;

        // A group with at least as many columns as rows is horizontal, and its members are
        // numbered as columns 1, 2, 3 and so on, with column_count as the limit. Otherwise members
        // are numbered as rows, with row_count as the limit.
        var is_horizontal = column_count >= row_count;

        // Membership is decided by overlap, not containment, using the rectangle
        // GetFieldDimensions builds from the zone edges; members follow the order of _kfi.Fields.
        foreach (var field in _kfi.Fields)
            if (field.ZonePageNumber == _pageNumber && group_dimensions.IntersectsWith(GetFieldDimensions(field)))
            {
                if (row_count > -1 && column_count > -1)
                {
                    // Example: in a horizontal group of 4 columns the third member gets
                    // DeriveBoxHitMissValue(value, 1, 3, 4), and in a 5-row, 1-column group it
                    // gets (value, 3, 1, 5).
                    field.HitValue = DeriveBoxHitMissValue(_appContext.AppConfig.DefaultOmrBoxHitValue,
                        is_horizontal ? 1 : count2, is_horizontal ? count2 : 1,
                        is_horizontal ? column_count : row_count);
                    field.MissValue = DeriveBoxHitMissValue(_appContext.AppConfig.DefaultOmrBoxMissValue,
                        is_horizontal ? 1 : count2, is_horizontal ? count2 : 1,
                        is_horizontal ? column_count : row_count);
                    field.NAValue = DeriveBoxHitMissValue(_appContext.AppConfig.DefaultOmrNAValue,
                        is_horizontal ? 1 : count2, is_horizontal ? count2 : 1,
                        is_horizontal ? column_count : row_count);
                } //else leave values as default

                // Members are stored 1-based, which is why CreateGroupColumns subtracts one.
                kfiOmrGroupConfiguration.Members.Add(field.Index + 1);
                count2++;
            }

        // The group is returned after insertion so callers can read its Members.
        InsertGroupOnPage(kfiOmrGroupConfiguration);

        return kfiOmrGroupConfiguration;
    }

    private int[] GetOMRGroupCentres(int group_columns, int group_rows, OmrBoxResult[] omr_boxes,
        Rectangle group_area)
    {
        UpdateControls();
        Cursor = Cursors.WaitCursor;

        // With several rows, one vertical centre is added for each box flagged NewLine. Otherwise,
        // with several columns, a horizontal centre is added for each box whose full-height strip
        // across group_area overlaps no strip recorded so far. Example: boxes 20 wide at left 10
        // and 15 share the centre 20, and a box at left 60 adds the centre 70. With one row and
        // one column the result is empty.
        var horizontal_centres = new List<int>();
        var column_locations = new List<Rectangle>();

        foreach (var omr_box in omr_boxes)
        {
            var omr_box_area = omr_box.Area;

            if (group_rows > 1)
            {
                if (omr_box.NewLine)
                {
                    horizontal_centres.Add(omr_box_area.Top + omr_box_area.Height / 2);
                }
            }
            else if (group_columns > 1)
            {
                var add_entry = true;

                // column_locations is indexed up to horizontal_centres.Count, which is valid
                // because in this branch both lists gain an entry together.
                for (var i = 0; i < horizontal_centres.Count; i++)
                    if (column_locations[i].IntersectsWith(omr_box.Area))
                    {
                        add_entry = false;
                        break;
                    }

                if (add_entry)
                {
                    horizontal_centres.Add(omr_box_area.Left + omr_box_area.Width / 2);
                    column_locations.Add(new Rectangle(omr_box_area.Left, group_area.Top, omr_box_area.Width,
                        group_area.Height));
                }
            }
        }

        return horizontal_centres.ToArray();
    }

    /// <summary>
    ///     Create Omr zone of given size
    /// </summary>
    /// <param name="field_location"></param>
    private KfiFieldConfiguration CreateOmrFieldAtLocation(Rectangle field_location, int row_number,
        int column_number, int max_columns)
    {
        // The new OMR field gets the page, the rectangle and the configured fill, border and value
        // defaults before insertion; its default name uses the index InsertFieldOnPage returns, so
        // index 4 gives "Field 5".
        var kfiFieldConfiguration = new KfiFieldConfiguration();
        // Index is preset to the current field count, the position an appended field would take.
        kfiFieldConfiguration.Index               = _kfi.Fields.Count;
        kfiFieldConfiguration.Rectangle           = field_location;
        kfiFieldConfiguration.ZonePageNumber      = _pageNumber;
        kfiFieldConfiguration.HitValue            = DeriveBoxHitMissValue(_appContext.AppConfig.DefaultOmrBoxHitValue, row_number, column_number, max_columns);
        kfiFieldConfiguration.MissValue           = DeriveBoxHitMissValue(_appContext.AppConfig.DefaultOmrBoxMissValue, row_number, column_number, max_columns);
        kfiFieldConfiguration.NAValue             = DeriveBoxHitMissValue(_appContext.AppConfig.DefaultOmrNAValue, row_number, column_number, max_columns);
        kfiFieldConfiguration.RecognitionType     = RecognitionTypes.OMR;
        kfiFieldConfiguration.HitFillMinimumPercentage = _appContext.AppConfig.DefaultOmrFillMinimumPercentage;
        kfiFieldConfiguration.HitFillMaximumPercentage = _appContext.AppConfig.DefaultOmrFillMaximumPercentage;
        kfiFieldConfiguration.HitFillQuestionablePercentage =
            _appContext.AppConfig.DefaultOmrFillQuestionablePercentage;
        kfiFieldConfiguration.ZoneOmrBorderPercentage = _appContext.AppConfig.DefaultOmrBorderPercentage;
        var field_index = InsertFieldOnPage(kfiFieldConfiguration);
        kfiFieldConfiguration.Name = $"Field {field_index + 1}";
        return kfiFieldConfiguration;
    }

    /// <summary>
    ///     Return Rectangle from Kfi field
    /// </summary>
    /// <param name="field"></param>
    /// <returns></returns>
    private Rectangle GetFieldDimensions(KfiFieldConfiguration field)
    {
        // Zone edges are converted to a width and height: ZoneLeft 10 and ZoneRight 60 give a
        // width of 50.
        return new Rectangle(field.ZoneLeft, field.ZoneTop, field.ZoneRight - field.ZoneLeft,
            field.ZoneBottom - field.ZoneTop);
    }

    /// <summary>
    ///     Convert Comma Delimited string in to value to use with omr box
    /// </summary>
    /// <param name="value_text"></param>
    /// <param name="row_number"></param>
    /// <param name="column_number"></param>
    /// <param name="max_columns"></param>
    private string DeriveBoxHitMissValue(string value_text, int row_number, int column_number, int max_columns)
    {
        // One entry is picked from a comma-delimited list. If the list is longer than max_columns,
        // the entry is at row_number × column_number − 1; otherwise it is at column_number − 1. An
        // index past the end falls back to the last entry. Example: "1,0" with 4 columns gives "1"
        // for column 1 and "0" for columns 2, 3 and 4, while nine values with limit 3 at row 2,
        // column 3 give index 5. A text without commas splits into one entry, which every box then
        // receives.
        string box_value;
        var values = value_text.Split(',');

        if (values.Length != 0)
        {
            if (max_columns < values.Length)
            {
                if (row_number * column_number - 1 < values.Length)
                    box_value = values[row_number * column_number - 1];
                else
                    box_value = values[values.Length - 1];
            }
            else if (column_number - 1 < values.Length)
            {
                box_value = values[column_number - 1];
            }
            else
            {
                box_value = values[values.Length - 1];
            }
        }
        else
        {
            box_value = string.Empty;
        }

        return box_value;
    }

    private bool FieldIsWithinGroupZoneArea(KfiFieldConfiguration current_field, Rectangle group_boundaries)
    {
        // Any overlap counts, so a field only partly inside the group boundaries is treated as
        // within it.
        return group_boundaries.IntersectsWith(current_field.Rectangle);
    }

    /// <summary>
    ///     Create new zone and add to collection and gui
    /// </summary>
    /// <param name="element_index"></param>
    private void ConfigureNewDataZone(int element_index)
    {
        // The rectangle just drawn at element_index becomes a data field, and only KFI templates
        // are handled. ZoneCreationMode 1 asks for a name first, mode 0 opens the field form after
        // creation, and a cancelled form removes the zone again.
        if (_configurationType == TemplateConfigurationTypes.KFI_Type)
        {
            var add_field = true;
            var default_field_name = $"Field {_kfi.Fields.Count + 1}";
            var form_field_name = default_field_name;
            //Data Entry Zone
            var rectTool = (RectangleTool)CurrentLayer.Elements[element_index];
            rectTool.PenColor = DATA_COLOUR;
            rectTool.BackStyle = BackStyle.Translucent;

            if (_kfi.ZoneCreationMode == 1)
                //Ask for Field Name immediately after creating zone?
                InputBox_Dialog.InputBox("Field Name:", default_field_name, ref form_field_name);

            // A blank or whitespace-only name falls back to the default "Field n", where n is one
            // more than the current field count.
            if (string.IsNullOrEmpty(form_field_name.Trim())) form_field_name = default_field_name;

            var field_index =
                CreateDataField(form_field_name, rectTool.BoundingRectangle, _pageNumber); //Create Data Entry Field

            if (field_index != -1)
                rectTool.UserString = $"Z{field_index + 1}"; //Link Field to Rectangle
            else
            {
                _logger.LogError("Invalid Field Index");
                add_field = false;
            }

            if (add_field)
            {
                if (_kfi.ZoneCreationMode == 0 && _configurationType == TemplateConfigurationTypes.KFI_Type)
                    add_field = ShowKFIFieldForm(field_index) == DialogResult.OK;

                if (add_field)
                {
                    Zone_Label.ForeColor = DATA_COLOUR;
                    Zone_Label.Text = $"{field_index + 1}. {_kfi.Fields[field_index].Name}";
                }
                else
                {
                    _logger.LogInformation("Field Creation Cancelled");
                    // A cancelled form logs the cancellation and passes the rectangle to
                    // DeleteKFIZone.
                    DeleteKFIZone(rectTool, true);
                }
            }
        }
    }

    /// <summary>
    ///     Create a regular data entry field at given location
    /// </summary>
    /// <param name="field_name"></param>
    /// <param name="zone_dimensions"></param>
    private int CreateDataField(string field_name, Rectangle zone_dimensions, int zone_page_number)
    {
        // A new field starts from the template's FieldDefaults and then takes the given name,
        // rectangle and page. The insertion index is returned, or -1 if anything throws, which
        // ConfigureNewDataZone treats as failure.
        try
        {
            _logger.LogInformation("Adding new field");
            var NewKfiField = _kfi.FieldDefaults.DeepClone();
            NewKfiField.Name = field_name;
            NewKfiField.Rectangle = zone_dimensions;
            NewKfiField.ZonePageNumber = zone_page_number;
            return InsertFieldOnPage(NewKfiField);
        }
        catch (Exception e)
        {
            _logger.LogError(e, e.ToString());
        }

        return -1;
    }

    #region Scrollable area stuff not used

    /// <summary>
    ///     Zoom in to a given selected location
    /// </summary>
    private void ZoomToRubberbandArea()
    {
        Main_ImageXView.AutoResize = AutoResizeType.BestFit;
        // The smaller of the two image-to-selection ratios is used so the whole selection fits: an
        // image of 2000 × 1000 and a selection of 500 × 400 give ratios of 4 and 2.5, so the zoom
        // is 2.5.
        var zoom_factor_x = Main_ImageXView.Image.ImageXData.Width / (double)Main_ImageXView.Rubberband.Dimensions.Width;
        var zoom_factor_y = Main_ImageXView.Image.ImageXData.Height / (double)Main_ImageXView.Rubberband.Dimensions.Height;
        Main_ImageXView.ZoomFactor = zoom_factor_x > zoom_factor_y ? zoom_factor_y : zoom_factor_x;
        // The scroll offset is the selection's top-left corner scaled by the new zoom.
        Main_ImageXView.ScrollPosition = new Point((int)(Main_ImageXView.Rubberband.Dimensions.Left * Main_ImageXView.ZoomFactor), (int)(Main_ImageXView.Rubberband.Dimensions.Top * Main_ImageXView.ZoomFactor));
        Main_ImageXView.Rubberband.Clear();
    }

    private void ZoomIn(double zoom_factor = 1.25)
    {
        Main_ImageXView.AutoResize = AutoResizeType.BestFit;
        Main_ImageXView.ScrollBars = ScrollBars.Both;
        // Zoom steps multiply, so zooming in and then out leaves 1.25 × 0.75 = 0.9375 of the
        // starting zoom rather than the original value.
        Main_ImageXView.ZoomFactor *= zoom_factor;
    }

    private void ZoomOut(double zoom_factor = 0.75)
    {
        Main_ImageXView.AutoResize = AutoResizeType.BestFit;
        Main_ImageXView.ScrollBars = ScrollBars.Both;
        Main_ImageXView.ZoomFactor *= zoom_factor;
    }

    #endregion

    #region Template Methods

    /// <summary>
    ///     Redraw all Template zones depending on the current mode
    /// </summary>
    /// <param name="template_mode"></param>
    /// <param name="force_redraw"></param>
    private void RedrawZones(TemplateMode_Enum template_mode, bool force_redraw)
    {
        try
        {
            // Drawing is suspended and the layer hidden while annotations change; both are
            // restored in finally even when drawing fails.
            Cursor = Cursors.WaitCursor;
            _logger.LogInformation("Redrawing Zones");
            SuspendDrawing();
            CurrentLayer.Visible = false;
            if (_configurationType == TemplateConfigurationTypes.KFI_Type)
                switch (template_mode)
                {
                    case TemplateMode_Enum.Data_Mode: //Show Only Data Entry Zones (hide others zones)
                        // Without force_redraw, _currentTemplateMode, the mode being left, decides
                        // the smallest change. Leaving Group mode only clears group annotations,
                        // and leaving Omit mode adds data zones. Any other case rebuilds from
                        // InitialiseZones.
                        if (!force_redraw && _currentTemplateMode == TemplateMode_Enum.Group_Mode)
                            ClearZoneAnnotations(false, true, false, false);
                        else if (!force_redraw && _currentTemplateMode == TemplateMode_Enum.Omit_Mode)
                            DisplayExistingDataZones();
                        else
                        {
                            InitialiseZones();
                            DisplayExistingDataZones();
                            DisplayExistingOmitZones();
                        }

                        break;
                    case TemplateMode_Enum.Group_Mode:
                        // Coming from Data mode, only group zones need adding; coming from Omit
                        // mode, data zones are added as well.
                        if (!force_redraw && _currentTemplateMode == TemplateMode_Enum.Data_Mode)
                        {
                            DisplayExistingGroupZones();
                        }
                        else if (!force_redraw && _currentTemplateMode == TemplateMode_Enum.Omit_Mode)
                        {
                            DisplayExistingGroupZones();
                            DisplayExistingDataZones();
                        }
                        else
                        {
                            InitialiseZones();
                            DisplayExistingGroupZones();
                            DisplayExistingDataZones();
                            DisplayExistingOmitZones();
                        }

                        break;
                    case TemplateMode_Enum.Omit_Mode:
                        // Omit and Rego modes always rebuild the layer.
                        InitialiseZones();
                        DisplayExistingOmitZones();
                        break;
                    case TemplateMode_Enum.Rego_Mode: //Usually not available for KFI types
                        InitialiseZones();
                        DisplayExistingRegoZones();
                        break;
                    case TemplateMode_Enum.All_Mode:
                        // All mode adds only the kinds the mode being left did not show, unless a
                        // full rebuild is needed.
                        if (!force_redraw && _currentTemplateMode == TemplateMode_Enum.Data_Mode)
                        {
                            DisplayExistingGroupZones();
                            DisplayExistingRegoZones();
                        }
                        else if (!force_redraw && _currentTemplateMode == TemplateMode_Enum.Group_Mode)
                        {
                            DisplayExistingRegoZones();
                        }
                        else
                        {
                            InitialiseZones();
                            DisplayExistingGroupZones();
                            DisplayExistingDataZones();
                            DisplayExistingOmitZones();
                            DisplayExistingRegoZones();
                        }

                        break;
                    default:
                        break;
                }
            else //BCS
            {
                InitialiseZones();
                // Other configuration types read zones from _zoneLocations, which holds
                // "left,top,right,bottom" sets separated by colons; all-zero sets are skipped.
                // Example: "10,20,110,70:" draws Rectangle(10, 20, 100, 50). A set that int.Parse
                // rejects throws into the catch, and later sets are not drawn.
                if (!string.IsNullOrEmpty(_zoneLocations) && _zoneLocations != "0,0,0,0:")
                {
                    //Split string into sets of coordinates
                    var coordinates = _zoneLocations.Split(':');
                    for (var i = 0; i < coordinates.Length; i++)
                        if (!string.IsNullOrEmpty(coordinates[i]) && coordinates[i] != "0,0,0,0")
                        {
                            var coords = coordinates[i].Split(',').Select(v => int.Parse(v)).ToArray();
                            var rectangle = new RectangleTool();
                            rectangle.BoundingRectangle = new Rectangle(coords[0], coords[1], coords[2] - coords[0],
                                coords[3] - coords[1]);
                            rectangle.BackStyle = BackStyle.Translucent;
                            CurrentLayer.Elements.Add(rectangle);
                        }
                }
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, e.ToString());
        }
        finally
        {
            ResumeDrawing();
            CurrentLayer.Visible = true;
            Cursor = Cursors.Default;
        }
    }

    private void ClearZoneAnnotations(bool clear_data_zones, bool clear_group_zones,
        bool clear_rego_zones, bool clear_omit_zones)
    {
        // Walking backwards keeps each removal from shifting elements still to be checked. The
        // first letter of UserString marks the zone kind: Z data, G group, R rego, O omit.
        for (var i = CurrentLayer.Elements.Count - 1; i >= 0; i--)
        {
            var element = CurrentLayer.Elements[i];

            if (clear_data_zones && element.UserString.StartsWith("Z"))
                CurrentLayer.Elements.Remove(element);
            else if (clear_group_zones && element.UserString.StartsWith("G"))
                CurrentLayer.Elements.Remove(element);
            else if (clear_rego_zones && element.UserString.StartsWith("R"))
                CurrentLayer.Elements.Remove(element);
            else if (clear_omit_zones && element.UserString.StartsWith("O"))
                CurrentLayer.Elements.Remove(element);
        }
    }

    /// <summary>
    ///     Display all zones on screen given the list of kfi fields
    /// </summary>
    private void DisplayExistingDataZones()
    {
        var existingFields = GetFieldsFromPage(_pageNumber)
            .Where(f => IsValidDataZone(f)).ToList();
        _logger.LogInformation($"Valid Fields: {existingFields.Count}");
        foreach (var field in existingFields)
        {
            // Each data zone is tagged with Z and its 1-based field index, matching the tag
            // ConfigureNewDataZone sets.
            var name = $"Z{field.Index + 1}";
            DrawZone(field.Rectangle, name, DATA_COLOUR);
        }
    }

    private void DisplayExistingGroupZones()
    {
        if (_kfi.OmrGroups == null || !_kfi.OmrGroups.Any()) return;
        var group_index = -1;

        foreach (var group in _kfi.OmrGroups)
        {
            // group_index counts every group, including those on other pages, so the G tag is the
            // group's position in _kfi.OmrGroups plus one. Only groups on this page that pass
            // IsValidZoneSize with 10 and 10 are drawn.
            group_index++;
            if (group.GroupZonePageNumber == _pageNumber && IsValidZoneSize(group.Rectangle, 10, 10))
            {
                var name = $"G{group_index + 1}";
                DrawZone(group.Rectangle, name, GROUP_COLOUR);
            }
        }
    }

    /// <summary>
    ///     Display all omit zones on screen given the list of kfi omit zones
    /// </summary>
    private void DisplayExistingOmitZones()
    {
        var existingZones = GetOmitZonesFromPage(_pageNumber);
        for (var i = 0; i < existingZones.Count; i++)
        {
            var rectangle = existingZones[i];

            if (IsValidZoneSize(rectangle.Rectangle, 0, 0))
            {
                // Unlike group tags, omit tags number zones by their position in this page's list,
                // starting at O1.
                var name = $"O{i + 1}";
                DrawZone(rectangle.Rectangle, name, OMIT_COLOUR);
            }
        }
    }

    #endregion
}
