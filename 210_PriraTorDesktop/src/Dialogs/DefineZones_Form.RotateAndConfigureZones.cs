using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Imaging;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Recognition;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Images.Enhancements;
using PriraTor.Kfis.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class DefineZones_Form : FenveTia, IMoveZones
    {
        #region Private Methods

        // shifts a list of template page fields for page - from_page to to_page.
        private void ShiftFieldsToPage(int from_page, int to_page, bool knock_on)
        {
            //get a list of indexes of fields that are members of a group on the selected page
            IEnumerable<int> member_indexes = GetGroupMemberIndexes();
            if (knock_on)
            {
                if (from_page < to_page)
                {
                    //if we have a knock on effect, move fields on pages from end to start page
                    for (int p = Main_ImageXView.Image.PageCount - 1; p >= to_page; p--)
                    {
                        for (int i = 0; i < _kfi.Fields.Count; i++)
                        {
                            if (!member_indexes.Contains(i))
                            {
                                if (_kfi.Fields[i].ZonePageNumber == p)
                                    //Move field to next page
                                    _kfi.Fields[i].ZonePageNumber = p + 1;
                            }
                        }
                    }
                    // from_page is below to_page and so is untouched by the loop above. Its fields
                    // can now move into to_page, which the loop has just emptied of its own
                    // fields.
                    ShiftFieldsToPage(from_page, to_page, false);
                }
                else if (from_page > to_page)
                {
                    //We are in a knock-on situation, so move fields from the target page first
                    ShiftFieldsToPage(from_page, to_page, false);
                    //if we are moving up a page(s)                 
                    if (Main_ImageXView.Image.PageCount > from_page)
                    {
                        // Ascending order matters here: a field moved from page p down to p - 1 is
                        // never met again, because the loop has already passed p - 1.
                        for (int p = from_page + 1; p <= Main_ImageXView.Image.PageCount; p++)
                        {
                            for (int i = 0; i < _kfi.Fields.Count; i++)
                            {
                                if (!member_indexes.Contains(i))
                                {
                                    if (_kfi.Fields[i].ZonePageNumber == p)
                                        //Move field to previous page
                                        _kfi.Fields[i].ZonePageNumber = p - 1;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < _kfi.Fields.Count; i++)
                {
                    if (!member_indexes.Contains(i))
                    {
                        if (_kfi.Fields[i].ZonePageNumber == from_page)
                            _kfi.Fields[i].ZonePageNumber = to_page;
                    }
                }
            }
        }

        /// <summary>
        /// Members are stored 1-based, so 1 is subtracted to get indexes into _kfi.Fields. Group
        /// members are skipped by the field shift because ShiftGroupsToPage moves them with their
        /// group. A null Members list counts as empty.
        /// </summary>
        private IEnumerable<int> GetGroupMemberIndexes()
        {
            //We'll need to apply the tweaks to the group zone page number as well, if the fields belong to a group.
            IEnumerable<int> member_indexes = from grp in _kfi.OmrGroups
                                              from member in (grp.Members ?? new List<int>())
                                              select member - 1;
            // The query is deferred, so each Contains call enumerates every group's members again
            // and sees the membership at the time of that call.
            return member_indexes;
        }

        // shifts a list of template page groups for page - from_page to to_page   
        private void ShiftGroupsToPage(int from_page, int to_page, bool knock_on)
        {
            int field_index;
            if (knock_on)
            {
                if (from_page < to_page)
                {
                    //If we have a knock on effect, move groups on pages from end to start page
                    for (int p = Main_ImageXView.Image.PageCount - 1; p >= to_page; p--)
                    {
                        for (int g = 0; g < _kfi.OmrGroups.Count; g++)
                        {
                            if (_kfi.OmrGroups[g].GroupZonePageNumber == p)
                            {
                                //Move group to next page
                                _kfi.OmrGroups[g].GroupZonePageNumber = p + 1;

                                //And Update member fields
                                List<int> members = _kfi.OmrGroups[g].Members;
                                // Member fields follow the group's page so that a group and its
                                // members never end up on different pages.
                                for (int m = 0; m < members.Count; m++)
                                {
                                    field_index = members[m] - 1;
                                    _kfi.Fields[field_index].ZonePageNumber = p + 1;
                                }
                            }
                        }
                    }
                    ShiftGroupsToPage(from_page, to_page, false);
                }
                //We are in a knock-on situation, so move fields from the target page first
                else if (from_page > to_page)
                {
                    // As with fields, the direct move runs first so that groups pulled down from
                    // from_page + 1 are not carried on to to_page.
                    ShiftGroupsToPage(from_page, to_page, false);
                    //if we are moving up a page(s)                 
                    if (Main_ImageXView.Image.PageCount > from_page)
                    {
                        for (int p = from_page + 1; p <= Main_ImageXView.Image.PageCount; p++)
                        {
                            for (int g = 0; g < _kfi.OmrGroups.Count; g++)
                            {
                                if (_kfi.OmrGroups[g].GroupZonePageNumber == p)
                                {
                                    //Move group to previous page
                                    _kfi.OmrGroups[g].GroupZonePageNumber = p - 1;

                                    //And Update member fields
                                    List<int> members = _kfi.OmrGroups[g].Members;
                                    for (int m = 0; m < members.Count; m++)
                                    {
                                        field_index = members[m] - 1;
                                        _kfi.Fields[field_index].ZonePageNumber = p - 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                for (int g = 0; g < _kfi.OmrGroups.Count; g++)
                {
                    if (_kfi.OmrGroups[g].GroupZonePageNumber == from_page)
                    {
                        _kfi.OmrGroups[g].GroupZonePageNumber = to_page;

                        //Update member fields
                        List<int> members = _kfi.OmrGroups[g].Members;
                        for (int m = 0; m < members.Count; m++)
                        {
                            field_index = members[m] - 1;
                            _kfi.Fields[field_index].ZonePageNumber = to_page;
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Rotate the current image
        ///     Gets the rotation setting from the UI and rotates the Image accordingly
        ///     Then alters the position of zones
        ///     Disables the other registration points.
        /// </summary>
        private void RotateImage(Rotations rotation)
        {
            Processor proc = null;
            try
            {
                Cursor = Cursors.WaitCursor;
                UpdateControls();
                // The warning is shown only once. After the user has agreed, later rotations in
                // this form go ahead without asking.
                if (_haveWarnedAboutRotating ||
                    MessageBox.Show("You have asked to rotate this template page." +
                                    "\nIf you proceed, you will have to retest any existing registration points," +
                                    "\n and realign any existing data zones and group zones.  " +
                                    "\n\nDo you still want to rotate the template page?",
                                    "Rotation",
                                    MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    _haveWarnedAboutRotating = true;
                    try
                    {
                        proc = new Processor(ImagXpress_Control, Main_ImageXView.Image);
                        // Zones are rotated before the image so that RotateRectangleAroundPage
                        // reads the page size before rotation. Once the image is rotated, width
                        // and height would be swapped and every zone would land in the wrong
                        // place.
                        RotateDataZones(rotation);
                        RotateGroupZones(rotation);
                        RotateOmitZones(rotation);
                        RotateRegoZones(rotation);
                        switch (rotation)
                        {
                            case Rotations.Rotate_90:
                                proc.Rotate(270); //We had to flip to make NotateXpress rotate the other way.
                                break;
                            case Rotations.Rotate_180:
                                proc.Rotate(180);
                                break;
                            case Rotations.Rotate_270:
                                proc.Rotate(90); //We had to flip to make NotateXpress rotate the other way.
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // When the processor fails, the image is reloaded rotated instead. The
                        // zones have already been rotated by this point, so they are not rotated
                        // again.
                        _logger.LogInformation("Simple Rotation failed, trying Advanced rotation.");
                        _logger.LogDebug("Rotation Error: " + ex.Message + ".");

                        //We have this fallback to handle .png images.
                        LoadImageToViewer(rotation);
                    }
                    UpdateDocumentRotation(rotation);
                    RedrawZones(_currentTemplateMode, true);
                    _templateImageModified = true;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed. The finally block still restores the controls
                // and the cursor.
                _logger.LogError(ex, ex.ToString());
            }
            finally
            {
                // proc is still null when the user declines or the constructor throws, so the null
                // check is needed.
                proc?.Dispose();
                UpdateControls();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Maps a rectangle on a page of the given size before rotation onto the rotated page.
        /// Example with a 1000 wide by 2000 tall page and the rectangle (100, 200, 300 x 50), so
        /// right 400 and bottom 250. Rotate_90 gives (1750, 100, 50 x 300), Rotate_180 gives (600,
        /// 1750, 300 x 50) and Rotate_270 gives (200, 600, 50 x 300).
        /// </summary>
        private Rectangle RotateRectangleAroundPage(Size page_size, Rectangle rectangle, Rotations rotation)
        {
            Rectangle result;
            switch (rotation)
            {
                case Rotations.Rotate_90:
                    //x becomes page_height - rect_bottom, y becomes rect_left, width becomes rect_height, and height becomes rect_width
                    result = new Rectangle(page_size.Height - rectangle.Bottom, rectangle.Left,
                                           rectangle.Bottom - rectangle.Top, rectangle.Right - rectangle.Left);
                    break;
                case Rotations.Rotate_180:
                    //x becomes page_width - rect_right, y becomes page_height - rect_bottom, and width/height remain the same
                    result = new Rectangle(page_size.Width - rectangle.Right, page_size.Height - rectangle.Bottom,
                                           rectangle.Right - rectangle.Left, rectangle.Bottom - rectangle.Top);
                    break;
                case Rotations.Rotate_270:
                    //x becomes rect_top, y becomes page_width - rect_right, width becomes rect_height, and height becomes rect_width
                    result = new Rectangle(rectangle.Top, page_size.Width - rectangle.Right,
                                           rectangle.Bottom - rectangle.Top, rectangle.Right - rectangle.Left);
                    break;
                // Rotate_None and any other value leave the rectangle unchanged.
                default:
                    result = rectangle;
                    break;
            }
            return result;
        }

        private void RotateDataZones(Rotations rotation)
        {
            // Only zones on the current page are rotated, since only this page's image turns.
            foreach (KfiFieldConfiguration field in GetFieldsFromPage(_pageNumber))
                field.Rectangle = RotateRectangleAroundPage(new Size(Main_ImageXView.Image.ImageXData.Width,
                                                                     Main_ImageXView.Image.ImageXData.Height),
                                                            field.Rectangle, rotation);
        }

        private void RotateGroupZones(Rotations rotation)
        {
            foreach (KfiOmrGroupConfiguration group in GetGroupsFromPage(_pageNumber))
                group.Rectangle = RotateRectangleAroundPage(new Size(Main_ImageXView.Image.ImageXData.Width,
                                                                     Main_ImageXView.Image.ImageXData.Height),
                                                            group.Rectangle, rotation);
        }

        private void RotateOmitZones(Rotations rotation)
        {
            foreach (OmitZoneConfiguration omit in GetOmitZonesFromPage(_pageNumber))
                omit.Rectangle = RotateRectangleAroundPage(new Size(Main_ImageXView.Image.ImageXData.Width,
                                                                     Main_ImageXView.Image.ImageXData.Height),
                                                            omit.Rectangle, rotation);
        }

        private void RotateRegoZones(Rotations rotation)
        {
            foreach (KfiPointConfiguration rego in GetRegoPointsFromPage(_pageNumber))
                rego.Rectangle = RotateRectangleAroundPage(new Size(Main_ImageXView.Image.ImageXData.Width,
                                                                     Main_ImageXView.Image.ImageXData.Height),
                                                            rego.Rectangle, rotation);
        }

        /// <summary>
        /// Adjust the OMR zones properties
        /// </summary>
        private void AdjustOMRZones()
        {
            var zonesToAdjust = new List<int>();
            try
            {
                Cursor = Cursors.WaitCursor;
                ChangeMode(ToolMode_Enum.AdjustOMR_Mode); //AdjustOMR mode may not be needed.(What if you want to change properties of a RectangleZone?)

                var currKtaFields = new List<int>();
                bool current_page_only = true;
                // The page prompt appears only when nothing is selected and there are several
                // pages. With a selection, or on a single page, current_page_only stays true.
                if (SelectedElementCount == 0)
                {
                    //prompt user to select current page or all pages when no zones are selected
                    if (Main_ImageXView.Image.PageCount > 1)
                    {
                        switch (CustomMessageBox_Dialog.ShowBasic(_appContext, this, "Adjust OMR zones on which pages?", "C&urrent", "&All Pages", "&Cancel",
                                                                  CustomMessageBox_Dialog.CustomMessageBoxIcons.Question, 2, String.Empty, _logger)
                        )
                        {
                            case 0:
                                current_page_only = true;
                                break;
                            case 1:
                                current_page_only = false;
                                break;
                            default:
                                _logger.LogInformation("Adjust OMR Zones cancelled by user");
                                // Returning here still runs the finally block, so the tool mode
                                // goes back to Select_Mode.
                                return;
                        }
                    }
                }

                //Deal with unselected zones first
                currKtaFields = (_kfi.Fields.Where(f => f.RecognitionType == RecognitionTypes.Circle_OMR)
                           .Where(f => (!current_page_only) || (current_page_only && f.ZonePageNumber == _pageNumber))
                           .Select(i => i.Index)).ToList();

                // current_page_only is always true in this branch, so currKtaFields holds only
                // this page's Circle_OMR fields.
                if (SelectedElementCount > 0)
                {
                    if (_currentTemplateMode == TemplateMode_Enum.Data_Mode)
                    {
                        for (int elementIndex = 0; elementIndex < CurrentLayer.Elements.Count; elementIndex++)
                        {
                            Element element = CurrentLayer.Elements[elementIndex];
                            string zoneText = element.UserString;
                            int zoneId = GetZoneIDFromZoneText(zoneText);

                            if (element.Selected && currKtaFields.Contains(zoneId))
                            {
                                zonesToAdjust.Add(zoneId);
                            }
                        }
                    }
                    else
                    {
                        //The New mode involving selected elements, Group aware.
                        for (int elementIndex = 0; elementIndex < CurrentLayer.Elements.Count; elementIndex++)
                        {
                            Element element = CurrentLayer.Elements[elementIndex];
                            string zoneText = element.UserString;
                            int zoneId = GetZoneIDFromZoneText(zoneText);

                            if (element.Selected)
                            {
                                // Selecting a group zone adds all of its members, converted from
                                // 1-based to 0-based. These members are not filtered by
                                // recognition type or page, and a member that is also selected on
                                // its own may be added twice.
                                if (zoneText.StartsWith("G"))
                                {
                                    int groupNum;
                                    if (int.TryParse(zoneText.Substring(1, zoneText.Length - 1), out groupNum) && groupNum > 0)
                                    {
                                        // Group labels are 1-based ("G1" is OmrGroups[0]). A
                                        // number of zero or one that does not parse is ignored.
                                        groupNum--; // to match _Mode structure
                                        zonesToAdjust.AddRange(_kfi.OmrGroups[groupNum].Members.Select(member => member - 1));
                                    }
                                }
                                else if (element.Selected && currKtaFields.Contains(zoneId))
                                {
                                    zonesToAdjust.Add(zoneId);
                                }
                            }
                        }
                    }
                }
                else
                {
                    //Adjust All zones
                    zonesToAdjust = currKtaFields;
                }

                // zonesToAdjust is passed by ref to the settings dialog, so the check covers both
                // the empty and the null case.
                if (zonesToAdjust != null && zonesToAdjust.Any())
                {
                    using (var adjustOMR = new OMRSettings_Form(_appContext, _eventNotifier, _memoryServices, _logger))
                    {
                        if (adjustOMR.ShowOmrSettingsDialog(_placeholderReplacer, this, _kfi, ref zonesToAdjust,
                                                            _imageFilePath) == DialogResult.OK)
                        {
                            //We have OK, redraw some bits on the zone
                            RedrawZones(_currentTemplateMode, true);
                        }
                    }
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser("There are no OMR zones selected to adjust.", "No OMR Zones");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            finally
            {
                ChangeMode(ToolMode_Enum.Select_Mode);
                Cursor = Cursors.Default;
            }
        }

        private void AdjustGroupZones()
        {
            Cursor = Cursors.WaitCursor;
            ChangeMode(ToolMode_Enum.AdjustGroup_Mode);
            try
            {
                int groupCount = _kfi.OmrGroups.Count;
                // The count covers the groups on every page, not only the current one.
                if (groupCount > 0)
                {
                    using (var group_settings = new GroupSettings_Form(_appContext, _logger))
                    {
                        group_settings.ShowGroupSettingsDialog(this, _kfi, groupCount);
                    }
                }
                else
                    LoggingNotification.LogWarningAndShowUser("There are no Group zones for this page", "No Groups Found");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }

            // There is no finally block. The mode and cursor are still restored because every
            // exception is caught above.
            ChangeMode(ToolMode_Enum.Select_Mode);
            Cursor = Cursors.Default;
        }

        private void ModifyZone()
        {
            ChangeMode(ToolMode_Enum.Modify_Mode);
            // With no selection, null is passed to the properties panel. The mode is Modify_Mode
            // only while the panel call runs.
            DisplayPropertiesPanel(FirstSelectedElement?.UserString);
            ChangeMode(ToolMode_Enum.Select_Mode);
        }

        private int GetRegoPointCount(int page_number)
        {
            int rego_count;
            // Page numbers are 1-based. Page 0 means the total across all template pages.
            if (page_number == 0)
                rego_count = _kfi.TemplatePages.Sum(page => page.RegistrationPoints.Count);
            else
                rego_count = _kfi.TemplatePages[page_number - 1].RegistrationPoints.Count;
            return rego_count;
        }

        private int GetGroupZonesCount(int page_number)
        {
            //This is the sequential OMR Group number for a new group zone, which is used as the KFI index reference.
            //It refers to the total number of groups not the group number within a page - shows a developer caveat!
            //There is an assumption built in that the list of groups is in sequence by page which is not enforced.

            return page_number == 0 ? _kfi.OmrGroups.Count : _kfi.OmrGroups.Count(group => group.GroupZonePageNumber == page_number);
        }

        /// <summary>
        ///     Takes an element at the given index and recognises it as a zone to be moved/resized.
        /// </summary>
        /// <param name="element"></param>
        private void MoveOrResizeZone(Element element)
        {
            // Zones map back to configuration only for KFI templates. Other configuration types
            // ignore moves and resizes.
            if (_configurationType != TemplateConfigurationTypes.KFI_Type)
                return;

            Rectangle zone_rectangle = element.BoundingRectangle;
            string field_name = element.UserString;
            int index;
            int page_index;

            switch (ZoneKeyToZoneType(field_name))
            {
                case ZoneType.Data_Zone:
                {
                    // UserString is a type letter followed by a 1-based number, so "Z3" is
                    // _kfi.Fields[2]. Data zones are numbered across the whole template. Text that
                    // does not parse makes Int32.Parse throw.
                    index = Int32.Parse(field_name.Replace("Z", String.Empty)) - 1;
                    KfiFieldConfiguration field = _kfi.Fields[index];
                    field.Rectangle = zone_rectangle;

                    Zone_Label.ForeColor = DATA_COLOUR;
                    Zone_Label.Text = $"{(index + 1)}. {field.Name}";
                    break;
                }

                case ZoneType.Group_Zone:
                {
                    index = Int32.Parse(field_name.Replace("G", String.Empty)) - 1;

                    // A group whose new area holds no fields is deleted rather than kept empty.
                    if (SaveGroupMembers(_pageNumber, index, zone_rectangle) == true)
                    {
                        using (var group_form = new KFI_OMRGroup_Form(_appContext, _logger))
                        {
                            group_form.ShowOmrGroupDialog(this, _kfi, index);
                        }

                        Zone_Label.ForeColor = Color.Black;
                        Zone_Label.Text = $"{(index + 1)}. {_kfi.GroupNameOrDefault(index)}";
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser("No fields were found in this group area. Removing group.", "Removing group");
                        DeleteKFIZone(element as RectangleTool, false);
                        Zone_Label.Text = String.Empty;
                    }
                    break;
                }

                case ZoneType.Omit_Zone:
                {
                    index = Int32.Parse(field_name.Replace("O", String.Empty)) - 1;
                    // Omit and rego numbers restart on each page, so they index into the current
                    // page's lists.
                    page_index = _pageNumber - 1;
                    _kfi.TemplatePages[page_index].OmitZones[index].Rectangle = zone_rectangle;

                    Zone_Label.ForeColor = OMIT_COLOUR;
                    Zone_Label.Text = $"{(index + 1)}. Omit Region";
                    break;
                }

                case ZoneType.Rego_Point:
                {
                    index = Int32.Parse(field_name.Replace("R", String.Empty)) - 1;
                    page_index = _pageNumber - 1;
                    _kfi.TemplatePages[page_index].RegistrationPoints[index].Rectangle = zone_rectangle;

                    Zone_Label.ForeColor = REGO_COLOUR;
                    Zone_Label.Text = $"{(index + 1)}. Rego Point";
                    break;
                }
            }
        }

        /// <summary>
        ///     Configures a newly drawn registration point with unique ID and default values, to store in the config file.
        /// </summary>
        /// <param name="element_index">The index into the CurrentLayer.Elements collection for the new Rego Point</param>
        private void ConfigureNewRegoPoint(int element_index)
        {
            var rect_tool = (RectangleTool)CurrentLayer.Elements[element_index];

            rect_tool.PenColor = REGO_COLOUR;
            rect_tool.BackStyle = BackStyle.Opaque;
            KfiTemplatePageConfiguration template_page = _kfi.TemplatePages[_pageNumber - 1];
            template_page.TemplateAlignmentType = TemplateAlignmentTypes.RegistrationPoints;

            using (var rego_point = new KFI_RegoPoint_Form(_appContext, _eventNotifier, _logger))
            {
                int selected_ftr_index = 0;
                //Added to Track Rego tests selected

                _logger.LogInformation("Showing KFI Rego Point Form");

                //Added to ensure the viewer is closed before opening rego point editor. Was causing scaling issues with Drarivan elsewhere.
                CloseViewedImage(Main_ImageXView);

                // The point is added to the page before the editor opens so that the editor
                // receives its index. It is removed again below if the editor is cancelled.
                KfiPointConfiguration rego = new KfiPointConfiguration();
                rego.Rectangle = rect_tool.BoundingRectangle;
                template_page.RegistrationPoints.Add(rego);
                int regoIndex = template_page.RegistrationPoints.Count - 1;

                if (rego_point.ShowRegoPointEditor(this, _pageNumber, _kfi, template_page,
                                                   rego, regoIndex,
                                                   _itemProgressFactory, _placeholderReplacer,
                                                   _debugImageFilePath, false, ref selected_ftr_index)
                    == DialogResult.OK)
                {
                    //Specify the rego point number for referencing when OK was selected.
                    int regoPointCount = template_page.RegistrationPoints.Count;
                    // The new point was appended, so the count is its 1-based number. This matches
                    // the "R" parsing in MoveOrResizeZone.
                    string regoPointNumberText = $"R{regoPointCount}";

                    rect_tool.UserString = regoPointNumberText;
                    Zone_Label.ForeColor = REGO_COLOUR;
                    Zone_Label.Text = $"{regoPointCount}. Rego Point";
                }
                else
                {
                    template_page.RegistrationPoints.Remove(rego);
                    _logger.LogWarning("Registration point creation has been cancelled");
                }

                //reset the viewer location (or close where it's opened, as code is split in two places!)
                Point current_scroll = Main_ImageXView.ScrollPosition;
                // The viewer was closed before the editor opened, so the image has to be reloaded
                // and the zones redrawn. The scroll position is put back after the reload.
                LoadImageToViewer(Rotations.Rotate_None);
                RedrawZones(_currentTemplateMode, true);

                //and reset the scroll position
                Main_ImageXView.ScrollPosition = current_scroll;
            }
        }

        /// <summary>
        ///     Configures a newly drawn omit zone with unique ID, to store in the config file.
        /// </summary>
        /// <param name="element_index">The index into the CurrentLayer.Elements collection for the new Omit Zone</param>
        private void ConfigureNewOmitZone(int element_index)
        {
            _logger.LogInformation("Adding Omit Zone");

            var rect_tool = (RectangleTool)CurrentLayer.Elements[element_index];

            rect_tool.PenColor = OMIT_COLOUR;
            rect_tool.BackStyle = BackStyle.Opaque;

            var omit = new OmitZoneConfiguration();
            omit.Rectangle = rect_tool.BoundingRectangle;

            KfiTemplatePageConfiguration template_page = _kfi.TemplatePages[_pageNumber - 1];
            template_page.OmitZones.Add(omit);

            // The omit zone was just appended, so the count is its 1-based number, and
            // MoveOrResizeZone subtracts 1 when parsing it.
            string omitIdText = $"O{template_page.OmitZones.Count}";

            rect_tool.UserString = omitIdText;
            Zone_Label.ForeColor = OMIT_COLOUR;
            Zone_Label.Text = $"{template_page.OmitZones.Count}. Omit Region";
        }

        private OmrBoxResult[] FindOmrBoxesInZone(int page_number, Rectangle zone_rectangle)
        {
            // Stays null, and is returned as null, when the page image fails to load or any step
            // throws.
            OmrBoxResult[] omrBoxes = null;
            ImageX icrImage = null;

            try
            {
                //We need to create a separate image processor object as we may be running this in another thread while other image manipulation
                //was going on in the main processor's thread.
                using (var image_proc = new ImageProcessor_Class(ImagXpress_Control, _logger))
                {
                    _logger.LogInformation("Loading image for OMR box detection");

                    if (image_proc.LoadImage(CurrentImagePath, _pageNumber))
                    {
                        // Only lines spanning at least 90% of the zone are removed, such as the
                        // zone's own border. For a 400 x 60 zone that gives a horizontal length of
                        // 360, a vertical length of 54 and a repair size of 360.
                        var removalOptions = new ImageLineRemovalOptions
                                             {
                                                 //Minimum zone aspect ratio = 10 - we don't expect OMR bubbles to be very square.
                                                 MinimumAspectRatio = 10,
                                                 //Maximum line thickness = 20.
                                                 MaximumThickness = 20,
                                                 //Max stroke gap to preserve = 1 pixel.
                                                 MaximumGap = 1,
                                                 //Minimum horizontal line length is 90% of the zone width
                                                 MinimumHorizontalLength = (int)(zone_rectangle.Width * 0.9),
                                                 //Minimum vertical line length is 90% of the zone height
                                                 MinimumVerticalLength = (int)(zone_rectangle.Height * 0.9),
                                                 //Minimum contiguous area to preserve is equal to the MinimumHorizontalLength
                                                 CharacterRepairSize = (int)(zone_rectangle.Width * 0.9)
                                             };

                        _logger.LogInformation("Enhancing image for detection");


                        // Omit zones are applied first, then the image is binarised, then lines
                        // are removed. Detection then runs on the result.
                        FieldImageUtil.ApplyTemplateOmitZones(image_proc, _kfi, page_number, zone_rectangle, new ZonalPageInfo(_logger), false, _logger);

                        //Enhance the image first prior to analysis
                        //No deskew, as the template has to match the completed forms as-scanned without deskewing too.
                        image_proc.BinariseImage(ImageProcessor_Class.CreateDefaultBinariseOptions());
                        image_proc.RemoveLinesFromImage(removalOptions);

                        image_proc.TransferTo(ref icrImage);

                        _logger.LogInformation("Starting FindOmrBoxesUsingIcr");
                        omrBoxes = OmrRecognition.FindOmrBoxes(icrImage.ToHdib(true), zone_rectangle, _logger);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            finally
            {
                // Disposed even when detection throws. icrImage is null if the transfer never
                // happened.
                icrImage?.Dispose();
            }
            return omrBoxes;
        }

        /// <summary>
        ///     Return all currently existing fields that fall within or overlap with the manually drawn/Left clicked location.
        /// </summary>
        /// <param name="location_dimensions">The dimensions of the group zone</param>
        /// <returns>An enumerable collection of field configurations that belong to the group zone</returns>
        private IEnumerable<KfiFieldConfiguration> GetFieldsAtLocation(Rectangle location_dimensions)
        {
            // The result is materialised so that callers can test it and enumerate it again
            // without repeating the page query.
            return GetFieldsFromPage(_pageNumber)
                .Where(f => FieldIsWithinGroupZoneArea(f, location_dimensions))
                .ToList();
        }

        /// <summary>
        ///     Creates a new simple rectangle zone group containing a consecutive index range of fields, on the specified page.
        /// </summary>
        /// <param name="group_dimensions">The size of the group zone in pts?</param>
        /// <param name="group_members">The fields to insert with the zone</param>
        private int CreateSimpleGroup(Rectangle group_dimensions, IEnumerable<KfiFieldConfiguration> group_members)
        {
            KfiOmrGroupConfiguration new_group = new KfiOmrGroupConfiguration();
            new_group.Rectangle = group_dimensions;
            new_group.GroupZonePageNumber = _pageNumber;
            // Members are stored as 1-based field numbers, which is the form every reader above
            // expects when it subtracts 1.
            new_group.Members = group_members.Select(field => field.Index + 1).ToList();
            return InsertGroupOnPage(new_group);
        }

        private int InsertFieldOnPage(KfiFieldConfiguration new_field)
        {
            // Keeps _kfi.Fields ordered by page. A new field goes after the last field on its own
            // page and before the first field on a later page. Example: for pages [1, 1, 2, 3], a
            // field for page 2 goes in at position 3. For pages [1, 3], a field for page 2 goes in
            // at position 1.
            int insert_position = _kfi.Fields.Count;
            for (int i = 0; i < _kfi.Fields.Count; i++)
            {
                var kta_field = _kfi.Fields[i];
                if (kta_field.ZonePageNumber > new_field.ZonePageNumber)
                {
                    // insert_position is either Count or one past an earlier field on the same
                    // page, so the minimum never places the field after a later page's field.
                    insert_position = Math.Min(insert_position, i);
                    _kfi.InsertField(new_field, insert_position, _logger);
                    return insert_position;
                }
                else if (kta_field.ZonePageNumber == new_field.ZonePageNumber)
                {
                    insert_position = i + 1;
                }
            }
            _kfi.InsertField(new_field, insert_position, _logger);
            return new_field.Index;
        }

        private int InsertGroupOnPage(KfiOmrGroupConfiguration new_group)
        {
            // Groups are kept ordered by page in the same way as fields. Inserting a group shifts
            // the positions of the groups after it, which is why callers redraw the zones
            // afterwards.
            int insert_position = _kfi.OmrGroups.Count;
            for (int i = 0; i < _kfi.OmrGroups.Count; i++)
            {
                KfiOmrGroupConfiguration group_at_i = _kfi.OmrGroups[i];
                if (group_at_i.GroupZonePageNumber > new_group.GroupZonePageNumber)
                {
                    insert_position = Math.Min(insert_position, i);
                    _kfi.InsertGroup(new_group, insert_position, _logger);
                    return insert_position;
                }
                else if (group_at_i.GroupZonePageNumber == new_group.GroupZonePageNumber)
                {
                    insert_position = i + 1;
                }
            }
            _kfi.InsertGroup(new_group, insert_position, _logger);
            return insert_position;
        }

        /// <summary>
        ///     Configures a newly drawn group zone in terms of OCR settings and index, to store in the config file.
        ///     Will work out whether to bring up the Form or create a group automatically.
        /// </summary>
        /// <param name="element_index">The index into the CurrentLayer.Elements collection for the new Group Zone</param>
        private void ConfigureNewGroupZone(int element_index)
        {
            //Get the dimensions of the new group zone, and get all fields at that location
            Rectangle new_group_bounds = CurrentLayer.Elements[element_index].BoundingRectangle;
            IEnumerable<KfiFieldConfiguration> fields_within_bounds = GetFieldsAtLocation(new_group_bounds);

            //Check if other groups overlap/cover the same area
            bool group_area_exists = _kfi.OmrGroups.Any(group => group.Rectangle.IntersectsWith(new_group_bounds));

            //Decide whether we work automatically or must the OMR Settings form is required
            if (fields_within_bounds.Any() && !group_area_exists)
            {
                // Fields under the area with no overlapping group are grouped directly, without
                // any dialog.
                CreateSimpleGroup(new_group_bounds, fields_within_bounds);
            }
            else //Work semi-automatically with OMR Settings
            {
                _logger.LogInformation("Showing Define OMR Group Zones form");

                //Start by assigning it as per FormShowed status
                DialogResult dlgResult = DialogResult.Cancel;

                //Add extra unpacking for new OMRGroup fields
                int omrNumberOfRows = 0;
                int omrFillDirection = 0;
                bool omrSizesAreLocked = false;

                using (var define_om_rgroup_zones = new DefineOMRGroupZones_Form(_appContext, _logger))
                {
                    dlgResult = define_om_rgroup_zones.ShowDefineOMRGroupZonesForm(_kfi,
                                                                                            this,
                                                                                            ref omrNumberOfRows,
                                                                                            ref omrFillDirection,
                                                                                            ref omrSizesAreLocked);

                }

                _logger.LogInformation("Closed Define OMR Group Zones form");

                // The label is set even if the dialog is cancelled. It is cleared after the redraw
                // at the end of this method.
                UpdateDimensionsLabel("Creating OMR Zones...", Color.Black, false);

                //Only if we press OK do we proceed to create the Group.
                if (dlgResult == DialogResult.OK)
                {
                    //Combined LS and OMR Group processes below:

                    if (omrSizesAreLocked)
                    {
                        AutoCreateOMRGroupsAtLocation(new_group_bounds, omrNumberOfRows, omrFillDirection);
                    }
                    else
                    {
                        ManualCreateOMRGroupsAtLocation(new_group_bounds, omrNumberOfRows, omrFillDirection);
                    }
                }
            }
            // The zones are redrawn on every path, so new groups and any shifted group numbers
            // show up.
            RedrawZones(_currentTemplateMode, true);
            UpdateDimensionsLabel(String.Empty, Color.Black, true);
        }
        #endregion
    }
}
