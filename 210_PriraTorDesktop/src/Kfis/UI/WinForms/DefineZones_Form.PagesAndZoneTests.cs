/*
 * Duplicates data zones, OMR groups, omit zones and registration points in the template
 * configuration _kfi; moves between template pages; resizes, reorders and deletes zone elements in
 * the annotation layer; draws resize handles; and tests registration points. Duplicates are deep
 * clones. Most get a new position when they stay on the page they came from, and keep their
 * rectangle on another page; they are drawn here only when their target is the page on view. Page
 * changes pass through MoveToNextPage or ChangePages, which settle unsaved template image edits
 * before JumpToPage updates _pageNumber, the viewer, the page text box and the zone overlay.
 * _processingPageMove makes ChangePages skip its work while MoveToNextPage is moving, and the
 * registration point test drives ChangePages page by page before showing its rows in a results
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Images;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Environment.Constants;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Data.Windows;
using PriraTor.Desktop.Essentials;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Images;
using PriraTor.Images.Toolkits.ImagXpress.Drawing;
using PriraTor.Kfis;
using PriraTor.Ocr.Abstractions;
using PriraTor.Ocr.Abstractions.OcrApi.Abstractions;
using PriraTor.Placeholders;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class DefineZones_Form : FenveTia, IMoveZones
{
    /// <summary>
    /// Offsets a rectangle without resizing it; for example (10, 20, 100, 50) moved down 5 and
    /// right 3 becomes (13, 25, 100, 50).
    /// </summary>
    private Rectangle MoveRectangle(Rectangle original_position, int shift_down, int shift_right)
    {
        return new Rectangle(original_position.Left + shift_right, original_position.Top + shift_down,
            original_position.Width, original_position.Height);
    }

    /// <summary>
    /// Clones one data zone of source_kfi and appends the copy to _kfi's field list; source_kfi can
    /// be _kfi itself. On the source page the copy is either auto-placed or shifted by the given
    /// offsets, and on another page it keeps the source rectangle. The returned field lets group
    /// duplication collect the new member numbers.
    /// </summary>
    private KfiFieldConfiguration CreateDuplicateDataZone(int source_field_index, bool auto_position, int shift_down,
        int shift_right, int source_page_number, int target_page_number, KfiConfiguration source_kfi)
    {
        var source_field = source_kfi.Fields[source_field_index];
        var origin_rectangle = source_field.Rectangle;
        Rectangle new_rectangle;
        // Only a copy on the source page needs a new position; otherwise it would sit exactly on
        // top of its source.
        if (target_page_number == source_page_number)
        {
            if (auto_position)
            {
                // Find the best position the new zone.
                new_rectangle = FindBestDuplicatePosition(origin_rectangle, 50);
            }
            else
            {
                // Group duplication takes this branch so every member moves by the same offset as
                // its group.
                new_rectangle = MoveRectangle(origin_rectangle, shift_down, shift_right);
            }
        }
        else
        {
            // On a different page the same coordinates cannot overlap the source, so the rectangle
            // is kept.
            new_rectangle = origin_rectangle;
        }

        var new_field = source_field.DeepClone();
        // The new index is the current count of _kfi.Fields, the next slot at the end of the list,
        // so with 4 fields the copy gets index 4 and the label Z5.
        new_field.Index = _kfi.Fields.Count;
        // Name clashes are checked against source_kfi's fields, not against _kfi's.
        new_field.Name = CreateDuplicateName(source_field.Name, false, source_kfi);
        new_field.Rectangle = new_rectangle;
        new_field.ZonePageNumber = target_page_number;
        InsertFieldOnPage(new_field);
        // The zone is drawn only when the target page is the page shown and its rectangle passes
        // the size check.
        if (target_page_number == _pageNumber && IsValidDataZone(new_field))
        {
            DrawZone(new_rectangle, $"Z{new_field.Index + 1}", DATA_COLOUR);
        }

        return new_field;
    }

    /// <summary>
    /// Produces a duplicate name by appending " Copy" once. When that name is already taken, it
    /// asks SettingsItemNameUtil.SuggestNewName for one using all existing names. For example
    /// "Total" becomes "Total Copy"; duplicating "Total Copy" keeps the text, finds it taken and
    /// asks for a suggestion.
    /// </summary>
    private string CreateDuplicateName(string base_name, bool is_group, KfiConfiguration source_kfi)
    {
        var dup_name = base_name;
        // Group names come through GroupNameOrDefault for every group index, so unnamed groups
        // also take part in the clash check; field names come from the field list.
        var existing_names =
            is_group
                ? Enumerable.Range(0, source_kfi.OmrGroups.Count).Select(i => source_kfi.GroupNameOrDefault(i)).ToArray()
                : source_kfi.Fields.Names().ToArray();

        // This is a substring test, so a name containing " Copy" anywhere is left unchanged before
        // the clash check.
        if (!dup_name.Contains(" Copy"))
        {
            dup_name += " Copy";
        }

        if (existing_names.Contains(dup_name))
        {
            dup_name = SettingsItemNameUtil.SuggestNewName(dup_name, existing_names);
        }

        return dup_name;
    }

    /// <summary>
    /// Clones one OMR group, inserts it into _kfi, renames it and, when asked, duplicates its
    /// member fields by the same offset. On the source page the group is auto-placed; on another
    /// page it keeps its rectangle and takes the target page number.
    /// </summary>
    private void CreateDuplicateGroupZone(int source_group_index, int source_page_number, int target_page_number,
        bool include_field_members, KfiConfiguration source_kfi)
    {
        var source_group = source_kfi.OmrGroups[source_group_index];
        var origin_rectangle = source_group.Rectangle;
        var new_group = source_group.DeepClone();
        if (target_page_number == source_page_number)
        {
            new_group.Rectangle = FindBestDuplicatePosition(origin_rectangle, 100);
        }
        else
        {
            new_group.Rectangle = origin_rectangle;
            new_group.GroupZonePageNumber = target_page_number;
        }

        // the source name is read before the insert, which can shift the source group's index
        var source_group_name = source_kfi.GroupNameOrDefault(source_group_index);

        // insert the new group gets a new index
        var new_group_index = InsertGroupOnPage(new_group);

        // update the group name
        _kfi.UpdateGroupName(new_group_index, CreateDuplicateName(source_group_name, true, source_kfi));

        // The offset is measured after positioning so member fields follow the group. For example,
        // a group moved from (100, 200) to (100, 320) gives shift_down 120 and shift_right 0; on
        // another page both shifts are zero.
        var shift_down = new_group.Rectangle.Top - origin_rectangle.Top;
        var shift_right = new_group.Rectangle.Left - origin_rectangle.Left;
        if (include_field_members)
        {
            // duplicate the members
            var new_members = new List<int>();
            // Member numbers are 1-based field numbers, hence member_number - 1 for the source
            // index and Index + 1 for the new entry. A null member list counts as empty and leaves
            // the copy with an empty list.
            foreach (var member_number in source_group.Members ?? new List<int>())
            {
                // copy the field but this time don't auto position it
                var new_member_field = CreateDuplicateDataZone(source_field_index: member_number - 1, auto_position: false,
                    shift_down: shift_down, shift_right: shift_right, source_page_number, target_page_number, source_kfi);

                // points to the new member field
                new_members.Add(new_member_field.Index + 1);
            }

            // update new_group with the new member list
            new_group.Members = new_members;
        }
    }

    /// <summary>
    /// Clones an omit zone from a source page and appends it to the target page's omit zone list in
    /// _kfi. Page numbers are 1-based and index TemplatePages after subtracting one.
    /// </summary>
    private OmitZoneConfiguration CreateDuplicateOmitZone(int zone_index, int source_page_number,
        int target_page_number, KfiConfiguration source_kfi)
    {
        var source_omit_zone = source_kfi.TemplatePages[source_page_number - 1].OmitZones[zone_index];
        var new_page = _kfi.TemplatePages[target_page_number - 1];
        var origin_rectangle = source_omit_zone.Rectangle;

        Rectangle new_rectangle;
        if (target_page_number == source_page_number)
        {
            // Only a copy on its source page is moved to a new position.
            new_rectangle = FindBestDuplicatePosition(origin_rectangle, 50);
        }
        else
        {
            new_rectangle = origin_rectangle;
        }

        var new_omit_zone = source_omit_zone.DeepClone();
        new_omit_zone.Rectangle = new_rectangle;

        // add the new omit zone on to the same page in the new_kfi
        new_page.OmitZones.Add(new_omit_zone);

        // A zone whose Left, Top, Right and Bottom add up to zero is stored but not drawn. The
        // label uses the list count after the add, so the third omit zone on the page is labelled
        // O3.
        if (target_page_number == _pageNumber && new_omit_zone.Left + new_omit_zone.Top + new_omit_zone.Right +
            new_omit_zone.Bottom > 0)
        {
            DrawZone(new_rectangle, $"O{new_page.OmitZones.Count}", OMIT_COLOUR);
        }

        return new_omit_zone;
    }

    /// <summary>
    /// Clones a registration point from a source page and appends it to the target page's list in
    /// _kfi, drawing it only when it lands on the page shown.
    /// </summary>
    private void CreateDuplicateRegoPoint(int point_index, int source_page_number, int target_page_number,
        KfiConfiguration source_kfi)
    {
        var source_point = source_kfi.TemplatePages[source_page_number - 1].RegistrationPoints[point_index];
        var origin_rectangle = source_point.Rectangle;
        var new_page = _kfi.TemplatePages[target_page_number - 1];
        var new_rego_point = source_point.DeepClone();

        // Here auto-placement is chosen when the target is the page currently shown, whatever the
        // source page is.
        if (target_page_number == _pageNumber)
        {
            new_rego_point.Rectangle = FindBestDuplicatePosition(origin_rectangle, 50);
        }
        else
        {
            new_rego_point.Rectangle = origin_rectangle;
        }

        // add the new rego point on to the same page in the new_kfi
        new_page.RegistrationPoints.Add(new_rego_point);

        // As with omit zones, a point with all-zero edges is stored but not drawn, and its label
        // is its 1-based position in the page's list.
        if (target_page_number == _pageNumber &&
            new_rego_point.Left + new_rego_point.Top + new_rego_point.Right + new_rego_point.Bottom > 0)
        {
            DrawZone(new_rego_point.Rectangle, $"R{new_page.RegistrationPoints.Count}", REGO_COLOUR);
        }
    }

    /// <summary>
    /// Moves one page forward or back from the number in the page text box. Pending template image
    /// edits are settled first: they are saved when no prompt is due or the operator answers Yes,
    /// and otherwise discarded by restoring the viewer image. Errors are logged and the navigation
    /// buttons re-enabled; these include a text box that does not hold an integer.
    /// </summary>
    private void MoveToNextPage(bool direction_forward)
    {
        try
        {
            if (_templateImageModified)
            {
                // Ask the operator if they want to save the modified template page image
                if (!_promptToSaveTemplate || MessageBox.Show("Do you want to save the changes you've made to the current template page image?", "Save Changes?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // After saving, the image is reloaded unrotated and _promptToSaveTemplate is
                    // set, so later edits prompt again.
                    SaveTemplatePageImageChanges();
                    LoadImageToViewer(Rotations.Rotate_None);
                    _promptToSaveTemplate = true;
                }
                else
                {
                    // Refresh the tempfile
                    Main_ImageXView.Visible = false;

                    // Without a temp file there is nothing to restore, so only the rotation is
                    // reset.
                    if (string.IsNullOrEmpty(_tempImageFilePath))
                    {
                        ResetDocumentRotation(false);
                    }
                    else
                    {
                        ResetDocumentRotation(true);
                        // The image is closed before the temp file is overwritten with a copy of
                        // the original, then reloaded so the viewer shows the unedited page.
                        CloseViewedImage(Main_ImageXView);
                        File.Copy(_imageFilePath, _tempImageFilePath, true);
                        LoadImageToViewer(Rotations.Rotate_None);
                    }

                    Main_ImageXView.Visible = true;
                }
            }

            // The flag is cleared on both paths so the same edits are not asked about twice.
            _templateImageModified = false;

            var page_movement = (direction_forward ? 1 : -1);
            // Section to prevent user from changing pages and modifying the template window below when JumpToPage is not complete
            _processingPageMove = true;
            NextPage_Button.Enabled = false;
            PreviousPage_Button.Enabled = false;

            // The text box, not _pageNumber, is the base for the step, so _pageNumber is set from
            // it first. JumpToPage then sees a different number and can move; stepping past either
            // end makes it return false without changing page.
            _pageNumber = int.Parse(PageNumber_TextBox.Text);

            // Move to the new page
            JumpToPage(_pageNumber + page_movement);

            _processingPageMove = false;
        }
        catch (Exception ex)
        {
            NextPage_Button.Enabled = true;
            PreviousPage_Button.Enabled = true;
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Shows the given 1-based page and returns true only when it switched to a different valid
    /// page, after updating _pageNumber, the viewer, the text box and the zone overlay. A
    /// different, out-of-range number returns false with no change. When the number equals
    /// _pageNumber nothing is redrawn: an out-of-range current page is clamped by a recursive call,
    /// otherwise the viewer is just set to that page, and both return false.
    /// </summary>
    private bool JumpToPage(int page_number)
    {
        try
        {
            if (Main_ImageXView.Image.PageCount > 0)
            {
                if (page_number != _pageNumber)
                {
                    if (page_number > 0 && page_number <= Main_ImageXView.Image.PageCount)
                    {
                        _pageNumber = page_number;
                        Main_ImageXView.Image.Page = page_number;
                        PageNumber_TextBox.Text = page_number.ToString();
                        AddRemovePages_ToolStripButton.Enabled = true;

                        RedrawZones(_currentTemplateMode, true);
                        UpdatePageNavigation();
                        return true;
                    }

                    return false;
                }

                // Reached only when page_number equals _pageNumber, so this clamps a stored page
                // that lies outside the document. For example, with _pageNumber 5 and three pages,
                // JumpToPage(5) recurses with 3, which differs from 5 and makes a real jump.
                if (page_number > Main_ImageXView.Image.PageCount)
                {
                    _logger.LogWarning(
                        "Specified page was higher than the document page count. Setting viewer to last page in document.");
                    JumpToPage(Main_ImageXView.Image.PageCount);
                    return false;
                }

                if (page_number < 1)
                {
                    _logger.LogWarning("Specified page was invalid. Setting viewer to page 1.");
                    JumpToPage(1);
                    return false;
                }

                // Keeps the viewer in step with _pageNumber without redrawing zones.
                Main_ImageXView.Image.Page = page_number;
            }

            return false;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Applies a page number typed into the text box, and does nothing while MoveToNextPage is
    /// mid-move. Otherwise it settles pending template image edits as MoveToNextPage does, checks
    /// the range 1 to the viewer page count and jumps. If the jump fails, the text box is reset to
    /// _pageNumber. The text box must hold an integer, since int.Parse throws otherwise.
    /// </summary>
    private void ChangePages()
    {
        var typed_page_number = int.Parse(PageNumber_TextBox.Text);

        if (!_processingPageMove)
        {
            // If image was modified, check if these edits need to be saved
            if (_templateImageModified)
            {
                // Ask the operator if they want to save the modified template page image
                if (!_promptToSaveTemplate ||
                    MessageBox.Show("Do you want to save the changes made you've made to the current template page image?",
                        "Save Changes?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    SaveTemplatePageImageChanges();
                    LoadImageToViewer(Rotations.Rotate_None);
                    _promptToSaveTemplate = true;
                }
                else
                {
                    // Refresh the tempfile
                    Main_ImageXView.Visible = false;

                    if (string.IsNullOrEmpty(_tempImageFilePath))
                    {
                        ResetDocumentRotation(false);
                    }
                    else
                    {
                        ResetDocumentRotation(true);
                        CloseViewedImage(Main_ImageXView);
                        File.Copy(_imageFilePath, _tempImageFilePath, true);
                        LoadImageToViewer(Rotations.Rotate_None);
                    }

                    Main_ImageXView.Visible = true;
                }
            }

            _templateImageModified = false;

            if (typed_page_number > 0 && typed_page_number <= Main_ImageXView.Image.PageCount)
            {
                // An equal number skips JumpToPage and leaves the page and the text as they are.
                if (int.Parse(PageNumber_TextBox.Text) != _pageNumber &&
                    !JumpToPage(int.Parse(PageNumber_TextBox.Text)))
                {
                    PageNumber_TextBox.Text = _pageNumber.ToString();
                }
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser($"Page numbers entered must be between 1 and {Main_ImageXView.Image.PageCount}", "Invalid page number");
            }
        }
    }

    /// <summary>
    /// A data zone counts as valid when its rectangle passes IsValidZoneSize with both extra
    /// arguments zero.
    /// </summary>
    private bool IsValidDataZone(KfiFieldConfiguration field)
    {
        return IsValidZoneSize(field.Rectangle, 0, 0);
    }

    /// <summary>
    /// Toggles resize mode for the selected rectangle. Entering it highlights the element, asks
    /// Resize_Form for a new width and height, records the ratio of new to old size and resizes
    /// around the centre. Calling it again returns to select mode and restores the element's
    /// transparent look. With nothing selected and resize mode off, it returns at once.
    /// </summary>
    private void ResizeFields()
    {
        var element = FirstSelectedElement as RectangleTool;
        if (element == null && _contextMode != ContextMode_Enum.Resize_Mode)
        {
            return;
        }

        // Leaving resize mode works without a selection because it uses _resizeSourceElement,
        // saved on entry.
        _contextMode = _contextMode == ContextMode_Enum.Resize_Mode
            ? ContextMode_Enum.Select_Mode
            : ContextMode_Enum.Resize_Mode;
        if (_contextMode == ContextMode_Enum.Resize_Mode)
        {
            UpdateControls();
            ZoomIn_ToolStripButton.Enabled = true;
            ZoomOut_ToolStripButton.Enabled = true;
            Resize_ToolStripButton.ToolTipText = "Stop Resizing";
            _resizeSourceElement = element;
            element.BackStyle = BackStyle.Translucent;
            element.FillColor = RESIZE_COLOUR;

            // Code to resize element in toolbox
            var new_width = Convert.ToDecimal(element.BoundingRectangle.Width);
            var new_height = Convert.ToDecimal(element.BoundingRectangle.Height);

            using (Resize_Form dialog = new Resize_Form(_appContext, _logger))
            {
                dialog.ShowResizeForm(this, ref new_width, ref new_height);
            }

            // The ratios use the size before resizing, because they are computed before
            // ResizeFieldFromCenter changes the bounding rectangle; for example 200 wide changed
            // to 300 gives 1.5.
            _widthResizePercentage = new_width / _resizeSourceElement.BoundingRectangle.Width;
            _heightResizePercentage = new_height / _resizeSourceElement.BoundingRectangle.Height;
            ResizeFieldFromCenter(_resizeSourceElement, new_width, new_height);
        }
        else
        {
            UpdateControls();
            Resize_ToolStripButton.ToolTipText = "Resize";
            _resizeSourceElement.BackStyle = BackStyle.Transparent;
            _resizeSourceElement.FillColor = Color.Transparent;
        }
    }

    /// <summary>
    /// Keeps the centre fixed by moving the corner half the size change the other way. For example
    /// (100, 100, 40, 20) resized to 60 by 30 gives (90, 95, 60, 30). An odd change leaves a half
    /// that the int cast truncates, so 40 to 61 puts X at 89.
    /// </summary>
    private void ResizeFieldFromCenter(Element element, decimal new_width, decimal new_height)
    {
        var rc = element.BoundingRectangle;
        rc = new Rectangle(
            (int) (rc.X - (new_width - rc.Width) / new decimal(2)),
            (int) (rc.Y - (new_height - rc.Height) / new decimal(2)), (int) new_width, (int) new_height);
        element.BoundingRectangle = rc;
    }

    /// <summary>
    /// Repeats DuplicateZone on the current page as many times as the operator enters, using the
    /// selected element's UserString as the zone key. With no selection or an empty key it returns,
    /// and Cancel does nothing. Zero, negative or non-numeric input only shows a warning.
    /// </summary>
    private void DuplicateZoneMultipleTimes()
    {
        const string num_duplicate_times = "1";
        var number_of_times = string.Empty;
        var zone_name = FirstSelectedElement?.UserString;

        if (string.IsNullOrEmpty(zone_name))
        {
            return;
        }

        var result = InputBox_Dialog.InputBox("Enter the number of times to duplicate this zone:", num_duplicate_times,
            ref number_of_times);
        if (result == DialogResult.OK)
        {
            if (int.TryParse(number_of_times, out var i))
            {
                if (i > 0)
                {
                    for (int j = 0; j < i; j++)
                    {
                        DuplicateZone(zone_name, _pageNumber, _pageNumber, _kfi);
                    }
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser(
                        "The value entered must be a positive integer greater than zero.", string.Empty);
                }
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser("The value entered must be a positive integer.",
                    string.Empty);
            }
        }
    }

    /// <summary>
    /// Moves every element whose UserString starts with "G" to the front or back by selecting those
    /// elements, reordering, then deselecting everything. The layer is hidden during the change and
    /// shown again afterwards.
    /// </summary>
    private void AdjustGroupFocus(bool bring_to_front)
    {
        CurrentLayer.Visible = false;
        // Selected all "G" group elements, send/bring to front, and deselect all to clear the toolbox
        foreach (Element currentZoneCheck in CurrentLayer.Elements)
        {
            if (currentZoneCheck.UserString.StartsWith("G"))
            {
                currentZoneCheck.Selected = true;
            }
        }

        if (bring_to_front)
        {
            CurrentLayer.Elements.BringToFront();
        }
        else
        {
            CurrentLayer.Elements.SendToBack();
        }

        CurrentLayer.Elements.SelectAll(false);
        CurrentLayer.Visible = true;
    }

    /// <summary>
    /// Removes from the configuration every selected element whose zone type matches the current
    /// template mode; selected elements of other types stay.
    /// </summary>
    private void DeleteSelectedZones()
    {
        var some_field_or_group_has_been_deleted = false;
        // Iterate downwards because this collection gets smaller as we remove elements
        for (var index = CurrentLayer.Elements.Count - 1; index >= 0; index--)
        {
            var element = CurrentLayer.Elements[index];

            if (element.Selected == false)
            {
                continue;
            }

            if (ElementIsTargetZoneType(element, _currentTemplateMode) == false)
            {
                continue;
            }
           
            // Delete this zone from KFI
            DeleteKFIZone(element as RectangleTool, some_field_or_group_has_been_deleted);
            // The flag tells DeleteKFIZone whether an earlier deletion happened in this pass; the
            // first call gets false and later ones true.
            some_field_or_group_has_been_deleted = true;

            // One deletion can remove more than one element and leave index past the end; setting
            // it to Count makes the loop's decrement land on the last element. For example, with
            // index 8 and the count dropping from 10 to 7, index becomes 7 and the next pass reads
            // element 6.
            if (index > CurrentLayer.Elements.Count)
            {
                // we've being deleteing element above the current index
                // re SYNC the current index
                index = CurrentLayer.Elements.Count;
            }
        }
    }

    /// <summary>
    /// Maps an element's zone key to its ZoneType and checks it against the mode; a null element is
    /// treated as an empty key. Group mode also accepts the enum value 0, and any other mode
    /// accepts every type except Unknown.
    /// </summary>
    private bool ElementIsTargetZoneType(Element element, TemplateMode_Enum template_mode)
    {
        var zone_type = ZoneKeyToZoneType(element?.UserString ?? string.Empty);

        switch (template_mode)
        {
            case TemplateMode_Enum.Data_Mode:
                return (zone_type == ZoneType.Data_Zone);

            case TemplateMode_Enum.Rego_Mode:
                return (zone_type == ZoneType.Rego_Point);

            case TemplateMode_Enum.Omit_Mode:
                return (zone_type == ZoneType.Omit_Zone);

            case TemplateMode_Enum.Group_Mode:
                return (zone_type == 0 || zone_type == ZoneType.Group_Zone);

            default:
                return (zone_type != ZoneType.Unknown);
        }
    }

    private void UpdateDocumentRotation(Rotations rotation)
    {
        // Adds the rotations as integers, shifts by two, takes modulo four and subtracts one, then
        // maps -1 to 3 so the result stays within 0 to 3. For example 0 plus 1 gives (3 % 4) - 1 =
        // 2, and 1 plus 1 gives (4 % 4) - 1 = -1, stored as 3.
        var new_rotation = (((int)_documentRotation + (int)rotation + 2) % 4) - 1;
        new_rotation = (new_rotation >= 0) ? new_rotation : 3;
        _documentRotation = (Rotations)new_rotation;
        _logger.LogInformation("Current Rotation: " + _documentRotation.ToString());
    }

    /// <summary>
    /// Draws eight filled square handles at the corners and edge midpoints of the rectangle, each
    /// centred on its point. The side is one tenth of the smaller dimension clamped to 5 to 15; for
    /// example a 120 by 40 rectangle gives 12 and 4, so the side is 4 raised to 5.
    /// </summary>
    private void DrawHandles(Rectangle field_dimensions, Graphics graphics)
    {
        float handle_width = 0;
        float handle_height = 0;
        float handle_location_x = 0;
        float handle_location_y = 0;

        // Width / 10 is integer division done before the float assignment, so 125 gives 12, not
        // 12.5.
        handle_width = field_dimensions.Width / 10;
        handle_height = field_dimensions.Height / 10;

        if (handle_height > handle_width)
        {
            handle_width = (handle_width > 15) ? 15 : handle_width;
            handle_width = (handle_width < 5) ? 5 : handle_width;
            handle_height = handle_width;
        }
        else
        {
            handle_height = (handle_height > 15) ? 15 : handle_height;
            handle_height = (handle_height < 5) ? 5 : handle_height;
            handle_width = handle_height;
        }

        using (SolidBrush solidBrush = new SolidBrush(Color.Black))
        {
            using (Pen pen = new Pen(Color.Black))
            {
                // Top Left Corner of Rectangle
                handle_location_x = field_dimensions.X - handle_width / 2;
                handle_location_y = field_dimensions.Y - handle_height / 2;
                graphics.DrawRectangle(pen, handle_location_x, handle_location_y, handle_width, handle_height);
                graphics.FillRectangle(solidBrush, handle_location_x, handle_location_y, handle_width, handle_height);

                // Top Right Corner of Rectangle
                handle_location_x = field_dimensions.X + field_dimensions.Width - handle_width / 2;
                handle_location_y = field_dimensions.Y - handle_height / 2;
                graphics.DrawRectangle(pen, handle_location_x, handle_location_y, handle_width, handle_height);
                graphics.FillRectangle(solidBrush, handle_location_x, handle_location_y, handle_width, handle_height);

                // Bottom Left Corner of Rectangle
                handle_location_x = field_dimensions.X - handle_width / 2;
                handle_location_y = field_dimensions.Y + field_dimensions.Height - handle_height / 2;
                graphics.DrawRectangle(pen, handle_location_x, handle_location_y, handle_width, handle_height);
                graphics.FillRectangle(solidBrush, handle_location_x, handle_location_y, handle_width, handle_height);

                // Bottom right corner of Rectangle
                handle_location_x = field_dimensions.X + field_dimensions.Width - handle_width / 2;
                handle_location_y = field_dimensions.Y + field_dimensions.Height - handle_height / 2;
                graphics.DrawRectangle(pen, handle_location_x, handle_location_y, handle_width, handle_height);
                graphics.FillRectangle(solidBrush, handle_location_x, handle_location_y, handle_width, handle_height);

                // Left center of rectangle
                handle_location_x = field_dimensions.X - handle_width / 2;
                handle_location_y = field_dimensions.Y + field_dimensions.Height / 2 - handle_height / 2;
                graphics.DrawRectangle(pen, handle_location_x, handle_location_y, handle_width, handle_height);
                graphics.FillRectangle(solidBrush, handle_location_x, handle_location_y, handle_width, handle_height);

                // Top center of rectangle
                handle_location_x = field_dimensions.X + field_dimensions.Width / 2 - handle_width / 2;
                handle_location_y = field_dimensions.Y - handle_height / 2;
                graphics.DrawRectangle(pen, handle_location_x, handle_location_y, handle_width, handle_height);
                graphics.FillRectangle(solidBrush, handle_location_x, handle_location_y, handle_width, handle_height);

                // Right center of rectangle
                handle_location_x = field_dimensions.X + field_dimensions.Width - handle_width / 2;
                handle_location_y = field_dimensions.Y + field_dimensions.Height / 2 - handle_height / 2;
                graphics.DrawRectangle(pen, handle_location_x, handle_location_y, handle_width, handle_height);
                graphics.FillRectangle(solidBrush, handle_location_x, handle_location_y, handle_width, handle_height);

                // Bottom center of rectangle
                handle_location_x = field_dimensions.X + field_dimensions.Width / 2 - handle_width / 2;
                handle_location_y = field_dimensions.Y + field_dimensions.Height - handle_height / 2;
                graphics.DrawRectangle(pen, handle_location_x, handle_location_y, handle_width, handle_height);
                graphics.FillRectangle(solidBrush, handle_location_x, handle_location_y, handle_width, handle_height);
            }
        }
    }

    /// <summary>
    /// Returns the data zones whose ZonePageNumber matches; a null field list yields an empty list.
    /// </summary>
    private List<KfiFieldConfiguration> GetFieldsFromPage(int page_number)
    {
        if (_kfi.Fields != null)
        {
            return _kfi.Fields.Where(f => (f.ZonePageNumber == page_number)).ToList();
        }

        return new List<KfiFieldConfiguration>();
    }

    /// <summary>
    /// Returns the groups whose GroupZonePageNumber matches; a null group list yields an empty
    /// list.
    /// </summary>
    private List<KfiOmrGroupConfiguration> GetGroupsFromPage(int page_number)
    {
        if (_kfi.OmrGroups != null)
        {
            return _kfi.OmrGroups.Where(g => (g.GroupZonePageNumber == page_number)).ToList();
        }

        return new List<KfiOmrGroupConfiguration>();
    }

    /// <summary>
    /// Returns the page's own omit zone list, so changes to it change _kfi. A page number beyond
    /// the list yields a new empty list that is not stored.
    /// </summary>
    private List<OmitZoneConfiguration> GetOmitZonesFromPage(int page_number)
    {
        if (_kfi.TemplatePages.Count >= page_number && _kfi.TemplatePages[page_number - 1] != null)
        {
            return _kfi.TemplatePages[page_number - 1].OmitZones;
        }

        return new List<OmitZoneConfiguration>();
    }

    /// <summary>
    /// As with omit zones, returns either the page's live registration point list or a detached
    /// empty one.
    /// </summary>
    private List<KfiPointConfiguration> GetRegoPointsFromPage(int page_number)
    {
        if (_kfi.TemplatePages.Count >= page_number && _kfi.TemplatePages[page_number - 1] != null)
        {
            return _kfi.TemplatePages[page_number - 1].RegistrationPoints;
        }

        return new List<KfiPointConfiguration>();
    }

    // Checks current field mode (Data/Group) and calls the appropriate test
    private void TestZones()
    {
        // Omit mode has no test, so in that mode only the mode switches and cursor changes happen.
        UseWaitCursor = true;
        ChangeMode(ToolMode_Enum.Test_Mode);

        switch (_currentTemplateMode)
        {
            case TemplateMode_Enum.Data_Mode:
                TestDataZones();
                break;
            case TemplateMode_Enum.Group_Mode:
                TestGroupZones();
                break;
            case TemplateMode_Enum.Rego_Mode:
                TestRegoPoints();
                break;
        }

        ChangeMode(ToolMode_Enum.Select_Mode); // reset the take back to a select mode
        UseWaitCursor = false;
    }

    /// <summary>
    /// Tests registration points on the current page or on all pages, as chosen in a three-button
    /// dialog. For each page it navigates through ChangePages and builds one row per point with the
    /// page, the 1-based point number, the search target and the result. Points with defined edges
    /// are run through the rego point editor in pass-through mode. Afterwards it returns to the
    /// original page and shows the rows in Results_Form. Controls are restored after success,
    /// cancel or a logged exception.
    /// </summary>
    private void TestRegoPoints()
    {
        try
        {
            // Disable controls to prevent other interactions while testing
            Test_ToolStripButton.Enabled = false;
            Close_Button.Enabled = false;

            // Set the label colour while testing
            Testing_Label.ForeColor = REGO_COLOUR;
            Testing_Label.Visible = true;

            var number_of_pages = Main_ImageXView.Image.PageCount;
            var originalPage = _pageNumber;

            // Ask the user if they want to test the results on just one page or every page in the image
            var test = true;

            // Set up the default behaviour of the Test
            var first_page = 0;
            var last_page = 0;
            var rego_point_test_count = 0;

            var what_results_to_test = CustomMessageBox_Dialog.ShowBasic(_appContext, this, "Test Registration Points On Which Pages?", "C&urrent", "&All Pages", "&Cancel", CustomMessageBox_Dialog.CustomMessageBoxIcons.Question, 2, string.Empty, _logger);

            // Button 0 means the current page, 1 all pages, and anything else cancels. last_page
            // holds the page before the first one to test, because the loop increments it before
            // use: Current on page 4 sets 3 so page 4 is tested, and All sets 0 so testing starts
            // at page 1. A non-zero first_page marks a single-page run.
            switch (what_results_to_test)
            {
                case 0:
                    // Current page only
                    first_page = originalPage;
                    last_page = originalPage - 1;
                    break;
                case 1:
                    // All pages
                    first_page = 0;
                    last_page = 0;
                    break;
                default:
                    test = false;
                    break;
            }

            if (test)
            {
                Cursor = Cursors.WaitCursor;
                var noOfTestPoints = GetRegoPointCount(last_page);
                _logger.LogInformation($"Number of Rego Points to test = {noOfTestPoints}");

                var header_data = new[] { "Page #", "Point #", "Looking For", "Recognition Result" };
                var page_results = new List<string[]> { header_data };

                // Primary testing loop - goes via the selection made above, or does all pages if first page = 0
                while (true)
                {
                    last_page++;
                    Testing_Label.Text = $"Testing page {last_page} of {number_of_pages}";
                    PageNumber_TextBox.Text = last_page.ToString();
                    // Setting the text box and then calling ChangePages moves the viewer and zone
                    // overlay to the page under test, and can prompt about unsaved template image
                    // edits.
                    ChangePages();

                    // need to get the actual values we're looking for
                    var index_page = last_page - 1;
                    var c_page = _kfi.TemplatePages[index_page];

                    // Inner loop - test each zone
                    for (var index_rego = 0; index_rego < c_page.RegistrationPoints.Count; index_rego++)
                    {
                        var rego_zone = c_page.RegistrationPoints[index_rego];
                        var result = new List<string>
                        {
                            last_page.ToString(), $"{index_rego + 1}"
                        };

                        // Only Ocr and Barcode add a search-target column, with the literal
                        // "<%SE%>" when the search text is empty; other types, Shape included, add
                        // nothing here.
                        switch (rego_zone.RecognitionType)
                        {
                            case RecognitionTypes.Ocr:
                                if (string.IsNullOrEmpty(rego_zone.SearchText))
                                {
                                    result.Add("<%SE%>");
                                }
                                else
                                {
                                    result.Add(rego_zone.SearchText);
                                }

                                break;
                            case RecognitionTypes.Barcode:
                                if (string.IsNullOrEmpty(rego_zone.SearchText))
                                {
                                    result.Add("<%SE%>");
                                }
                                else
                                {
                                    result.Add($"Barcode Value = {rego_zone.SearchText}");
                                }

                                break;
                        }

                        // Points whose edges sum to zero are reported as not found without opening
                        // the editor.
                        var isValidZoneSize = IsValidRegoZone(last_page, index_rego);

                        // Test image section if there is an image
                        if (isValidZoneSize)
                        {
                            using (KfiRegoPoint_Form frm = new KfiRegoPoint_Form(_appContext, _eventNotifier, _logger))
                            {
                                var newRegoPoint = rego_zone.DeepClone();
                                // The editor reports its confidence through rego_point_test_count
                                // by ref; this one variable is declared outside both loops, so it
                                // carries across points and pages.
                                if (frm.ShowRegoPointEditor(
                                        owner: this,
                                        page_number: last_page,
                                        document_configuration: _kfi,
                                        template_page_configuration: c_page,
                                        rego_point_configuration: newRegoPoint,
                                        zone_index: index_rego,
                                        itemProgressFactory: _itemProgressFactory,
                                        placeholder_replacer: _placeholderReplacer,
                                        currentDebugPath: _debugImageFilePath,
                                        pass_through_endorsement_mode: true,
                                        maximum_confidence_level: ref rego_point_test_count) == DialogResult.OK)
                                {
                                    // Update the actual rego point config from the test, so subsequent interations of
                                    // TestRegoPoints have an updated config 
                                    c_page.RegistrationPoints[index_rego] = newRegoPoint;
                                    rego_zone = newRegoPoint;
                                }
                            }

                            // A Shape point passes when that confidence reaches its
                            // MinimumShapeConfidence; for example 85 against a minimum of 80
                            // passes.
                            if (rego_zone.RecognitionType == RecognitionTypes.Shape)
                            {
                                if (rego_point_test_count >= rego_zone.MinimumShapeConfidence)
                                {
                                    result.Add("Shape Found");
                                }
                                else
                                {
                                    result.Add("<%SE%>Shape Not Found");
                                }
                            }

                            result.Add($"Rego point {index_rego + 1} confidence level is: {rego_point_test_count}%");
                        }
                        else
                        {
                            result.Add($"<%RE%>Rego point {index_rego + 1} Not Found");
                        }

                        page_results.Add(result.ToArray());
                    }

                    // A page without points still gets a row, and an empty row then ends each
                    // page's block.
                    if (c_page.RegistrationPoints.Any() == false)
                    {
                        page_results.Add(new[] { last_page.ToString(), "No Rego Points Defined" });
                    }

                    page_results.Add(new[] { string.Empty });

                    // In a Current run last_page equals originalPage after the first pass, so this
                    // continue is not taken and the next check breaks. An All run breaks after the
                    // viewer image's last page.
                    if (last_page < originalPage && first_page != 0)
                    {
                        continue;
                    }

                    if (last_page >= number_of_pages || first_page != 0)
                    {
                        break;
                    }
                }

                // Going back through ChangePages restores the original page before the results
                // dialog opens.
                PageNumber_TextBox.Text = originalPage.ToString();
                ChangePages();

                using (var r = new Results_Form(_appContext, Results_Form.ResultsFormMode_Enum.RegistrationPoints_Mode, page_results, _logger))
                {
                    r.ShowResultsDialog(this);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        // Re-enabled controls, after both success and a logged exception
        Test_ToolStripButton.Enabled = true;
        Close_Button.Enabled = true;

        // Removed "Testing" text from Testing Label
        Testing_Label.Text = string.Empty;
        Testing_Label.Visible = false;

        Cursor = Cursors.Default;
    }

    // Returns false if no rego point exists or rego point has no dimension values in the current .kfi configuration.
    private bool IsValidRegoZone(int page_number, int rego_zone_index)
    {
        // page_number is 1-based, so one is subtracted to index TemplatePages.
        var page_index = page_number - 1;
        var point_configuration = _kfi.TemplatePages[page_index].RegistrationPoints[rego_zone_index];

        return (point_configuration.Left + point_configuration.Right + point_configuration.Top +
                point_configuration.Bottom) > 0;
    }
}
