/*
 * Displays, selects and removes the zones drawn on the current page of the zone-definition form,
 * keeping the rectangles on the current annotation layer in step with the template's fields,
 * groups, omit zones and registration points. Each drawn rectangle stores a key in UserString: a
 * type letter followed by a 1-based number. Several methods parse that key back into a list index,
 * so deleting a zone renumbers the remaining keys to keep them matching list positions. A click
 * goes through GetElementProperties, which picks the innermost selected zone under the cursor and
 * passes it to HandleZoneSelection, where reorder, align, clone or resize work is applied
 * according to the active mode. One zone is deleted through DeleteKFIZone, and a whole category on
 * the page through Trash.
 */
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.Kfis.UI;
using PriraTor.Desktop.Logging;
using Microsoft.Extensions.Logging;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Desktop.UI.Behaviors;
using Drarivan.SmartZoneSdk;



namespace PriraTor.Desktop.Dialogs
{
	/// <summary>
	/// Provides a main window from which all atsd shape, object and zone drawing is initiated.
	/// </summary>
    internal partial class DefineZones_Form : FenveTia, IMoveZones
    {
        /// <summary>
        /// Checks the page's registration points against the loaded image, offers to delete any
        /// invalid ones, and then draws the remaining valid points. A point the user chooses to
        /// keep stays in the configuration but is not drawn.
        /// </summary>
        private void DisplayExistingRegoZones()
        {
            // _pageNumber is 1-based, so page 1 reads TemplatePages[0].
            var page_to_display = _kfi.TemplatePages[_pageNumber - 1];
            var offending_zones = new List<KfiPointConfiguration>();
            // The image bounds start at (0,0), so a point counts as inside only if its whole
            // rectangle fits within the image's pixel width and height.
            var image_rectangle = new Rectangle(0, 0, Main_ImageXView.Image.ImageXData.Width, Main_ImageXView.Image.ImageXData.Height);

            for (var rego_point_index = 0; rego_point_index < page_to_display.RegistrationPoints.Count; rego_point_index++)
            {
                var rego_point = page_to_display.RegistrationPoints[rego_point_index];

                // A zero width or height is reported first. Such a point never reaches the bounds
                // check, so each point produces at most one prompt.
                if ((rego_point.Rectangle.Height == 0) || (rego_point.Rectangle.Width == 0))
                {
                    var offer_to_delete_zone = MessageBox.Show(string.Format("Registration point {0} width or height is invalid:\n\n\tWidth: {1}\n\tHeight: {2}\n\nDo you want to keep it?",
                                                                             rego_point_index + 1, rego_point.Rectangle.Width, rego_point.Rectangle.Height),
                                                               "Invalid Zone Location", MessageBoxButtons.YesNo);

                    // The question asks whether to keep the point, so answering No marks it for
                    // removal.
                    if (offer_to_delete_zone == DialogResult.No)
                    {
                        // Removals are collected and applied after the loop, because removing
                        // items during the loop would shift the indices the loop and the prompt
                        // numbers depend on.
                        offending_zones.Add(rego_point);
                    }
                }
                else if (!image_rectangle.Contains(rego_point.Rectangle))
                {
                    var offer_to_delete_zone = MessageBox.Show(string.Format("Registration point {0} is outside the image boundaries:\n\n\tLeft: {1}\n\tTop: {2}\n\tRight: {3}\n\tBottom: {4}\n\nDo you want to keep it?",
                                                                             rego_point_index + 1, rego_point.Rectangle.Left, rego_point.Rectangle.Top, rego_point.Rectangle.Right, rego_point.Rectangle.Bottom),
                                                               "Invalid Zone Location", MessageBoxButtons.YesNo);

                    if (offer_to_delete_zone == DialogResult.No)
                    {
                        offending_zones.Add(rego_point);
                    }
                }
            }

            if (offending_zones.Any())
            {
                // The index of each offending point is taken before any removal happens, so the
                // logged numbers match the numbers shown in the prompts. For example, if points 2
                // and 4 are rejected, the log reads 2 and 4 and not 2 and 3.
                var offending_list = offending_zones
                                     .Select(zone => (zone, zone_index: page_to_display.RegistrationPoints.IndexOf(zone)))
                                     .ToList();

                foreach (var offending_point in offending_list)
                {
                    _logger.LogInformation($"Deleting registration point {offending_point.zone_index + 1}");
                    page_to_display.RegistrationPoints.Remove(offending_point.zone);
                }
            }

            // This second pass runs on the list after removals, so each label R1, R2 and so on
            // equals the point's current position plus one. DeleteKFIZone relies on that when it
            // turns "R3" back into index 2.
            for (var rego_point_index = 0; rego_point_index < page_to_display.RegistrationPoints.Count; rego_point_index++)
            {
                var current_rego_point = page_to_display.RegistrationPoints[rego_point_index];

                // Points the user chose to keep despite a zero or negative size, or despite lying
                // outside the image, are skipped here and not drawn.
                if (current_rego_point.Rectangle.Height <= 0)
                {
                    continue;
                }

                if ((current_rego_point.Rectangle.Width > 0) && image_rectangle.Contains(current_rego_point.Rectangle))
                {
                    DrawZone(current_rego_point.Rectangle, string.Format("R{0}", rego_point_index + 1), REGO_COLOUR);
                }
            }
        }

        
        /// <summary>
        /// Adds one rectangle annotation to the current layer. zone_key becomes the element's
        /// UserString, which every later selection, deletion and renumbering step reads to find the
        /// matching configuration entry.
        /// </summary>
        private void DrawZone(Rectangle zone_area, string zone_key, Color zone_border_colour)
        {
            var new_zone = new RectangleTool
            {
                BoundingRectangle = zone_area,
                BackStyle = Drarivan.NotateXpressSdk.BackStyle.Scaling_and_FixedInterior,
                PenColor = zone_border_colour,
                UserString = zone_key
            };
            
            this.CurrentLayer.Elements.Add(new_zone);
            // Once at least one zone is on the layer, the reorder button becomes available.
            ReOrder_ToolStripButton.Enabled = true;
        }

        /// <summary>
        /// Runs the selection path for a click: it chooses the innermost selected zone under the
        /// cursor, makes it the only selection, then refreshes the dimension and zone labels and
        /// applies the mode-specific action through HandleZoneSelection.
        /// </summary>
        private void GetElementProperties()
        {
            // Make sure that there's still at least one object on the current layer
            if ((CurrentLayerIndex != -1) && (CurrentLayer.Elements.Count > 0))
            {
                // When zones overlap, the innermost selected rectangle under the cursor wins over
                // the one reported as first selected.
                var closestElement = FindClosestElementToCursor(this.FirstSelectedElement as RectangleTool);

                // SelectSingleElement returns false for a null element, which includes the case
                // where FindClosestElementToCursor caught an exception. In that case the labels
                // stay unchanged.
                if (SelectSingleElement(closestElement))
                {
                    this.Dimensions_Label.BackColor = System.Drawing.SystemColors.ButtonFace;
                    this.Dimensions_Label.Text = $"W = {closestElement.BoundingRectangle.Width}px H = {closestElement.BoundingRectangle.Height}px";

                    var zoneKey = closestElement.UserString;
                    this.RefreshZoneSummary(zoneKey);
                    HandleZoneSelection(closestElement);
                    ReleasePendingMouseEvents();

                    if (_contextMode == ContextMode_Enum.Properties_Mode)
                    {
                        // The properties panel is refreshed only while the form is in properties
                        // mode. Otherwise selection only updates the labels.
                        this.DisplayPropertiesPanel(closestElement.UserString);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the selected element's edit flags and, on a left mouse click, either toggles the
        /// zone in or out of the reorder selection, or applies the pending align, clone or resize
        /// action using that zone as the target.
        /// </summary>
        private void HandleZoneSelection(RectangleTool element)
        {
            if (_configurationType == TemplateConfigurationTypes.KFI_Type)
            {
                UpdateControls();
            }

            UpdateContextMenu();

            Dimensions_Label.Text = $"W = {element.BoundingRectangle.Width}px, H = {element.BoundingRectangle.Height}px";

            element.ShowHandles = false;
            element.Sizeable = true;
            element.Moveable = true;
            element.UserDraw = true;

            
            // Control.MouseButtons reads the buttons held right now, so the mode actions below run
            // only while the left button is down.
            if (MouseButtons == MouseButtons.Left)
            {
                // Get Context Specific Zone State
                if (this._reorderZones)
                {
                    // Toggle the zone's selection for reordering if it belongs to the current template mode
                    _currentElementRectangle = element.BoundingRectangle;

                    // Only zones whose key starts with the current mode's type string can be
                    // picked for reordering. Zones of other types are ignored.
                    if (element.UserString.StartsWith(ZoneTypeToString(_currentTemplateMode)))
                    {
                        // A red fill marks a zone that is already chosen for reordering, so
                        // clicking it again removes it from the selection.
                        if (element.FillColor == System.Drawing.Color.Red)
                        {
                            if (!_reorderingFields)
                            {
                                element.BackStyle = Drarivan.NotateXpressSdk.BackStyle.Scaling_and_FixedInterior;
                                element.FillColor = Color.Transparent;
                                // The key's number is 1-based, so "Z3" gives list index 2. That
                                // index is what _reorderArray stores.
                                var selectedIndex = int.Parse(element.UserString.Substring(1)) - 1;
                                _logger.LogInformation($"Removing zone {selectedIndex} from reorder array (Length:{_reorderArray.Count})");
                                _ = this._reorderArray.Remove(selectedIndex);
                            }
                        }
                        else
                        {
                            // _reorderingFields stays true while the zone is being added, which
                            // blocks the removal branch above during that time.
                            _reorderingFields = true;
                            element.BackStyle = Drarivan.NotateXpressSdk.BackStyle.Scaling_and_Opaque;
                            element.FillColor = System.Drawing.Color.Red;
                            var selectedIndex = int.Parse(element.UserString.Substring(1)) - 1;
                            // The Contains check keeps each index in the array only once, so the
                            // count compared below means distinct zones.
                            if (!this._reorderArray.Contains(selectedIndex))
                            {
                                this._reorderArray.Add(selectedIndex);
                            }

                            _reorderingFields = false;
                        }

                        // The reorder is applied automatically once every data field or every
                        // group on the page has been picked. The click order then sets the new
                        // order.
                        if (((_currentTemplateMode == TemplateMode_Enum.Data_Mode) && (_reorderArray.Count == _dataFieldsOnPage)) || ((_currentTemplateMode == TemplateMode_Enum.Group_Mode) && (_reorderArray.Count == _groupsOnPage)))
                        {
                            ApplyItemReorder();
                        }
                    }
                }
                else
                {
                    switch (_contextMode)
                    {
                        case ContextMode_Enum.Align_Mode:
                            ApplyAlignmentSettings(element);
                            break;

                        case ContextMode_Enum.Clone_Mode:
                            ApplyClonedSettings(element);
                            break;

                        case ContextMode_Enum.Resize_Mode:
                            ApplyResizeSettings(element);
                            break;
                    }
                }

                var zoneKey = element?.UserString;
                this.RefreshZoneSummary(zoneKey);
                // The properties button is disabled only when an omit zone is selected.
                this.Properties_ToolStripButton.Enabled = ZoneKeyToZoneType(zoneKey) != ZoneType.Omit_Zone;
            }
        }

        /// <summary>
        /// Scales the clicked zone by the factors stored when resize mode started, and leaves the
        /// source zone itself untouched. For example, a width factor of 1.5 turns a 200px width
        /// into 300 before ResizeFieldFromCenter applies it.
        /// </summary>
        private void ApplyResizeSettings(RectangleTool element)
        {
            // Make sure we're not trying to resize the source element
            if (_resizeSourceElement.UserString != element.UserString)
            {
                var newWidth = Convert.ToDecimal(element.BoundingRectangle.Width * _widthResizePercentage);
                var newHeight = Convert.ToDecimal(element.BoundingRectangle.Height * _heightResizePercentage);

                this.ResizeFieldFromCenter(element, newWidth, newHeight);
            }
        }

        /// <summary>
        /// Moves the clicked zone so that one of its edges lines up with the same edge of the
        /// alignment source. The zone's size never changes.
        /// </summary>
        private void ApplyAlignmentSettings(RectangleTool current_element)
        {

            // Set the new position of the target element
            switch (_alignmentType)
            {
                case AlignmentType_Enum.Left_Alignment:
                    current_element.BoundingRectangle = new Rectangle(
                      new Point(_alignSourceElement.BoundingRectangle.Location.X, current_element.BoundingRectangle.Location.Y),
                      new Size(current_element.BoundingRectangle.Width, current_element.BoundingRectangle.Height));
                    break;

                case AlignmentType_Enum.Top_Alignment:
                    current_element.BoundingRectangle = new Rectangle(
                       new Point(current_element.BoundingRectangle.Location.X, _alignSourceElement.BoundingRectangle.Location.Y),
                       new Size(current_element.BoundingRectangle.Width, current_element.BoundingRectangle.Height));
                    break;

                // For right alignment, the source's right edge minus the target's width gives the
                // new X. For example, a source at X 100 with width 50 ends at 150, so a target of
                // width 30 moves to X 120.
                case AlignmentType_Enum.Right_Alignment:
                    current_element.BoundingRectangle = new Rectangle(
                       new Point((_alignSourceElement.BoundingRectangle.Location.X + _alignSourceElement.BoundingRectangle.Width) - current_element.BoundingRectangle.Width, current_element.BoundingRectangle.Location.Y),
                       new Size(current_element.BoundingRectangle.Width, current_element.BoundingRectangle.Height));
                    break;

                case AlignmentType_Enum.Bottom_Alignment:
                    current_element.BoundingRectangle = new Rectangle(
                       new Point(current_element.BoundingRectangle.Location.X, (_alignSourceElement.BoundingRectangle.Location.Y + _alignSourceElement.BoundingRectangle.Height) - current_element.BoundingRectangle.Height),
                       new Size(current_element.BoundingRectangle.Width, current_element.BoundingRectangle.Height));
                    break;
            }

            // MoveOrResizeZone runs for every alignment type, including one that matches no case,
            // in which case the rectangle is passed on unchanged.
            this.MoveOrResizeZone(current_element);
        }

        /// <summary>
        /// Copies the clone source field's settings onto the clicked data field while keeping the
        /// target's own index, name and rectangle. The change happens only when both zones are data
        /// zones and differ.
        /// </summary>
        private void ApplyClonedSettings(RectangleTool target_element)
        {
            // Clicking the source zone itself does nothing.
            if (_cloneSourceElement.UserString == target_element.UserString)
            {
                return;
            }

            KfiFieldConfiguration sourceField = null;
            var source_element_user_string = _cloneSourceElement.UserString;
            if (ZoneKeyToZoneType(source_element_user_string) == ZoneType.Data_Zone)
            {
                var source_element_field_index = GetZoneIDFromZoneText(source_element_user_string);
                sourceField = _kfi.Fields[source_element_field_index];
            }
            else
            {
                _logger.LogWarning("Source element " + source_element_user_string + " is not a data zone");
                return;
            }

            var target_user_string = target_element.UserString;
            KfiFieldConfiguration targetField = null;
            if (ZoneKeyToZoneType(target_user_string) == ZoneType.Data_Zone)
            {
                var target_element_field_index = GetZoneIDFromZoneText(target_user_string);
                targetField = _kfi.Fields[target_element_field_index];
            }
            else
            {
                _logger.LogWarning("Source element " + target_user_string + " is not a data zone");
                return;
            }

            // A deep clone is used so that the new target field and the source field do not share
            // nested settings objects.
            var newTargetField = sourceField.DeepClone();
            newTargetField.Index = targetField.Index;
            newTargetField.Name = targetField.Name;
            newTargetField.Rectangle = targetField.Rectangle;

            // The clone is written back at the position given by the target's Index, so that value
            // has to equal the field's position in _kfi.Fields.
            _kfi.Fields[targetField.Index] = newTargetField;

            target_element.BackStyle = Drarivan.NotateXpressSdk.BackStyle.Scaling_and_FixedInterior;
            target_element.FillColor = Color.Transparent;
            target_element.PenColor = CLONE_COLOUR;
            // Cloned targets are redrawn in CLONE_COLOUR with a transparent fill and recorded in
            // _cloneZones.
            this._cloneZones.Add(target_element);

            Main_ToolTip.Show("Field Cloned", this, this.PointToClient(Control.MousePosition));
        }

        /// <summary>
        /// Called from HandleZoneSelection once every zone of the current type has been picked. It
        /// applies the new order, returns to select mode and leaves reorder mode.
        /// </summary>
        private void ApplyItemReorder()
        {
            ReorderZones();
            ChangeMode(ToolMode_Enum.Select_Mode);
            this._reorderZones = false;

            LoggingNotification.LogInformationAndShowUser("Re-order is complete.", string.Empty);

            this.UpdateControls();
        }

        /// <summary>
        /// Builds a new order from the picked indices and applies it to the fields or groups. The
        /// layer is hidden until the zones have been redrawn.
        /// </summary>
        private void ReorderZones()
        {
            CurrentLayer.Visible = false;
            this.UpdateControls();

            switch (_currentTemplateMode)
            {
                case TemplateMode_Enum.Data_Mode:
                    // The unpicked indices keep their relative order, and the picked ones are
                    // inserted as a block, in click order, at the lowest picked index. For
                    // example, with 5 fields and picks [3,1], the remaining list is [0,2,4], the
                    // block goes in at position 1, and the result is [0,3,1,2,4].
                    var current_new_field_layout = Enumerable.Range(0, _kfi.Fields.Count).Except(_reorderArray).ToList();
                    // Min needs at least one picked index. Every index below the minimum remains
                    // in the list, so the insertion point never exceeds the list's length.
                    var new_field_insertion_point = _reorderArray.Min();

                    current_new_field_layout.InsertRange(new_field_insertion_point, _reorderArray);

                    var update_result = _kfi.UpdateFieldOrder(current_new_field_layout, _logger);
                    // A failed update is reported to the user, but the zones are still redrawn
                    // afterwards.
                    if (update_result.IsFailed)
                    {
                        LoggingNotification.LogWarningAndShowUser(
                            "Re-ordering the fields has broken a zone relationship\n\n" + update_result.Errors.FirstOrDefault()?.Message,
                            string.Empty);
                    }
                    
                    this.RedrawZones(_currentTemplateMode, true);
                    break;

                case TemplateMode_Enum.Group_Mode:
                    var current_new_groups_layout = Enumerable.Range(0, _kfi.OmrGroups.Count).Except(_reorderArray).ToList();
                    var new_groups_insertion_point = _reorderArray.Min();

                    current_new_groups_layout.InsertRange(new_groups_insertion_point, _reorderArray);

                    var update_groups_result = _kfi.UpdateGroupsOrder(current_new_groups_layout, _logger);
                    if (update_groups_result.IsFailed)
                    {
                        LoggingNotification.LogWarningAndShowUser(
                            "Re-ordering the groups has broken a zone relationship\n\n" + update_groups_result.Errors.FirstOrDefault()?.Message,
                            string.Empty);
                    }

                    this.RedrawZones(_currentTemplateMode, true);
                    break;
            }

            this.UpdateControls();
            CurrentLayer.Visible = true;
        }

        /// <summary>
        /// Clears the red reorder highlight from every element on the current layer and empties the
        /// reorder selection.
        /// </summary>
        private void UnselectReorderedZones()
        {
            // Unselect 
            if (this.CurrentLayerIndex > -1)
            {
                // The foreach casts every layer element to RectangleTool.
                foreach (RectangleTool element in this.CurrentLayer.Elements)
                {
                    element.BackStyle = Drarivan.NotateXpressSdk.BackStyle.Scaling_and_FixedInterior;
                    element.FillColor = Color.Transparent;
                }
            }

            _reorderArray.Clear();
        }
        
        #region Helper Methods


        /// <summary>
        /// Shows the selected zone's 1-based number and name in Zone_Label, coloured by zone type.
        /// It does nothing for non-KFI templates or an empty key.
        /// </summary>
        private void RefreshZoneSummary(string zone_key)
        {
            // Check we're working with KFI templates and that we have an element
            if ((this._configurationType == TemplateConfigurationTypes.KFI_Type) && !string.IsNullOrEmpty(zone_key))
            {
                // GetZoneIDFromZoneText gives the 0-based index used for the lookups below. One is
                // added back for display.
                var field_key = this.GetZoneIDFromZoneText(zone_key);


                switch (ZoneKeyToZoneType(zone_key))
                {
                    case ZoneType.Data_Zone:
                        this.Zone_Label.ForeColor = DATA_COLOUR;
                        this.Zone_Label.Text = $"{field_key + 1}. {_kfi.Fields[field_key].Name}";
                        this._logger.LogInformation("Field Name: " + _kfi.Fields[field_key].Name);
                        break;

                    case ZoneType.Group_Zone:
                        this.Zone_Label.ForeColor = Color.Black;
                        // Groups are named through GroupNameOrDefault rather than by indexing
                        // OmrGroups directly.
                        this.Zone_Label.Text = $"{field_key + 1}. {_kfi.GroupNameOrDefault(field_key)}";
                        this._logger.LogInformation("Group Name: " + _kfi.GroupNameOrDefault(field_key));
                        break;

                    case ZoneType.Omit_Zone:
                        this.Zone_Label.ForeColor = OMIT_COLOUR;
                        this.Zone_Label.Text = $"{field_key + 1}. Omit Region";
                        break;

                    case ZoneType.Rego_Point:
                        this.Zone_Label.ForeColor = REGO_COLOUR;
                        this.Zone_Label.Text = $"{field_key + 1}. Rego Point";
                        break;
                }
            }
        }

        /// <summary>
        /// Makes target_element the only selected element. It returns false when the element is
        /// null, or when it cannot be confirmed as the first selected element after selecting it.
        /// </summary>
        private bool SelectSingleElement(RectangleTool target_element)
        {
            if (target_element == null)
            {
                return false;
            }


            // Check if we're working with a new element
            if (target_element != this.FirstSelectedElement)
            {
                // Clearing every selection first ensures the target is the only selected element,
                // so FirstSelectedElement can confirm it.
                this.CurrentLayer.Elements.SelectAll(false);
                this.CurrentLayer.Elements.BringToFront();

                // Select the closest element to the user's cursor
                target_element.Selected = true;

                return (target_element == FirstSelectedElement); // Will return true if this new element was selected, false if there was an issue selecting the new element
            }
            else
            {
                return true;
            }
        }

        // Used for getting closest rectangles together-finds the smallest element a cursor position may be in.
        private RectangleTool FindClosestElementToCursor(RectangleTool selected_element)
        {
            // Returns the passed element when no smaller selected element contains the cursor,
            // null when none was passed, and null if an exception occurs.
            try
            {
                _logger.LogInformation("Finding Closest Element");
                var selected_tool = selected_element;

                if (selected_element != null)
                {
                    var bound = selected_element.BoundingRectangle;
                    var cursor_position = Main_ImageXView.CursorPosition;

                    var current_index = this.FirstSelectedElementIndex;
                    // FirstSelectedElementIndex and NextSelectedElementIndex walk through the
                    // selected elements until they return -1.
                    while (current_index != -1)
                    {
                        var element_bounds = this.CurrentLayer.Elements[current_index].BoundingRectangle;
                        // Each selected element under the cursor lying wholly inside the current
                        // best becomes the new best, so the result is the innermost one of a nested set.
                        if (element_bounds.Contains(cursor_position) && bound.Contains(element_bounds))
                        {
                            selected_tool = this.CurrentLayer.Elements[current_index] as RectangleTool;
                            bound = element_bounds;
                        }

                        current_index = this.NextSelectedElementIndex;
                    }
                }

                return selected_tool;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Deletes the clicked zone from the KFI configuration according to its key letter. It then
        /// either removes just that drawing and renumbers the rest, or redraws everything when more
        /// than one zone went. force_delete_fields is passed on as the prompt flags for task and
        /// group mappings.
        /// </summary>
        private void DeleteKFIZone(RectangleTool element, bool force_delete_fields)
        {
            int beforeSize = 0;
            bool deleted_ok = false;
            int zonesDeleted = 0;
            var zone_key = element?.UserString;


            if ((element != null) && (this._configurationType == TemplateConfigurationTypes.KFI_Type) && !string.IsNullOrEmpty(zone_key))
            {
                this.Main_ImageXView.Cursor = Cursors.WaitCursor;
                this.Main_ImageXView.UseWaitCursor = true;
                this.Cursor = Cursors.WaitCursor;
                this.UseWaitCursor = true;
                {
                    // Each case records the list size first, so deleted_ok means the list really
                    // shrank. A declined prompt or a cancelled dialog leaves nothing to redraw.
                    switch (ZoneKeyToZoneType(zone_key))
                    {
                        case ZoneType.Data_Zone:
                            beforeSize = _kfi.Fields.Count;

                            KfiEditorUtil.DeleteFieldWithPrompting(
                                _kfi,
                                fieldIndex: int.Parse(zone_key.Replace("Z", string.Empty)) - 1,
                                promptIfTaskMappingExists: force_delete_fields,
                                promptIfGroupMappingExists: force_delete_fields,
                                _logger);

                            deleted_ok = _kfi.Fields.Count < beforeSize;
                            // zonesDeleted is counted even when the field was kept, but deleted_ok
                            // still stops any redraw in that case.
                            zonesDeleted += 1;
                            break;

                        case ZoneType.Group_Zone:
                            beforeSize = _kfi.OmrGroups.Count;

                            var group_number = int.Parse(zone_key.Replace("G", string.Empty)) - 1;
                            var group = _kfi.OmrGroups[group_number];

                            // The user is asked only when the group has members. A group without
                            // members is treated as if the user answered No, so only the group
                            // itself is deleted.
                            var result = group.Members?.Any() == true ? (DialogResult)MessageBox.Show($"Would you like to delete the {group.Members.Count} referenced OMR field{(group.Members.Count > 1 ? "s" : string.Empty)} as well?", string.Empty, MessageBoxButtons.YesNoCancel) : DialogResult.No;

                            if (result != DialogResult.Cancel)
                            {
                                if (result == DialogResult.Yes)
                                {
                                    // Members [2,5] become indexes [4,1]. Deleting index 4 first
                                    // keeps index 1 pointing at the same field.
                                    var group_field_indexes = group.Members
                                        .Select(member => member - 1) // Group member references are 1-based
                                        .OrderByDescending(member_index => member_index) // Descending so that when we remove fields, it doesn't make indexes further along invalid
                                        .ToList();

                                    if (group_field_indexes.Any())
                                    {
                                        foreach (var group_field_index in group_field_indexes)
                                        {
                                            _kfi.DeleteField(group_field_index, _logger);
                                            zonesDeleted += 1;
                                        }
                                    }
                                }

                                // The group is found again by reference, so the position passed to
                                // DeleteGroup is its current place in OmrGroups rather than the
                                // number parsed from the key.
                                var group_index = _kfi.OmrGroups.FindIndex(og => ReferenceEquals(og, group));
                                if (group_index > -1)
                                {
                                    _kfi.DeleteGroup(group_index, _logger);
                                }

                                // One more is added for the group itself. Deleting any member
                                // fields pushes the total above one, which forces a full redraw.
                                zonesDeleted += 1;
                            }

                            deleted_ok = _kfi.OmrGroups.Count < beforeSize;
                            break;

                        case ZoneType.Omit_Zone:
                            // Omit zones and registration points belong to the page, so they are
                            // removed from the current page's lists by the 0-based index parsed
                            // from the key.
                            var omitPage = _kfi.TemplatePages[_pageNumber - 1];
                            beforeSize = omitPage.OmitZones.Count;
                            var omit_zone_index = int.Parse(zone_key.Replace("O", string.Empty)) - 1;

                            omitPage.OmitZones.RemoveAt(omit_zone_index);

                            deleted_ok = omitPage.OmitZones.Count < beforeSize;
                            zonesDeleted += 1;
                            break;

                        case ZoneType.Rego_Point:
                            var page = _kfi.TemplatePages[_pageNumber - 1];
                            beforeSize = page.RegistrationPoints.Count;
                            var rego_point_index = int.Parse(zone_key.Replace("R", string.Empty)) - 1;

                            page.RegistrationPoints.RemoveAt(rego_point_index);

                            deleted_ok = page.RegistrationPoints.Count < beforeSize;

                            zonesDeleted += 1;
                            break;
                    }
                }

                if (deleted_ok)
                {
                    Zone_Label.Text = string.Empty;
                    
                    // A single deletion only needs that one drawing removed and the later keys
                    // renumbered. Deleting member fields as well means renumbering is not enough,
                    // so every zone of the mode is redrawn.
                    if (zonesDeleted == 1)
                    {
                        RemoveDrawnZone(zone_key);
                    }
                    else
                    {
                        RedrawZones(_currentTemplateMode, true);
                    }
                }

                // The normal cursor is restored for the form and the image view once any deletion
                // path has run.
                this.Main_ImageXView.Cursor = Cursors.Default;
                this.Main_ImageXView.UseWaitCursor = false;
                this.Cursor = Cursors.Default;
                this.UseWaitCursor = false;
            }
        }

        /// <summary>
        /// Removes the drawn rectangle whose key equals zone_key, then shifts down the numbers of
        /// same-type keys after it. UpdateControls runs again in finally even if parsing fails.
        /// </summary>
        private void RemoveDrawnZone(string zone_key)
        {
            try
            {
                UpdateControls();
                
                // The search runs from the end, and it stops after the first match, so at most one
                // drawing is removed.
                for (var index = CurrentLayer.Elements.Count - 1; index >= 0; index--)
                {
                    if (CurrentLayer.Elements[index].UserString == zone_key)
                    {
                        CurrentLayer.Elements.RemoveAt(index);

                        var type_letter = zone_key.Substring(0,1);
                        var zone_number = int.Parse(zone_key.Substring(1));
                        // Deleting "Z3" from Z1 to Z5 turns Z4 into Z3 and Z5 into Z4, so the keys
                        // keep matching list positions after the removal.
                        OffsetExistingZones(type_letter,  zone_number, -1);

                        return;
                    }
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            finally
            {
                this.UpdateControls();
            }
        }

        /// <summary>
        /// Adds offset_amount to the number in every key that starts with type_letter and is
        /// greater than offset_starts_at_number. Keys at or below that number are left alone.
        /// </summary>
        private void OffsetExistingZones(string type_letter, int offset_starts_at_number, int offset_amount)
        {
            // Elements whose UserString does not start with the letter are skipped. The whole
            // substring after the first character must parse as an integer.
            var elements_to_offset = CurrentLayer.Elements.Cast<RectangleTool>().Where(element => element?.UserString.StartsWith(type_letter) ?? false);

            foreach (var element_to_offset in elements_to_offset)
            {
                var index_number = int.Parse(element_to_offset.UserString.Substring(1));
                if (index_number > offset_starts_at_number)
                {
                    element_to_offset.UserString = $"{type_letter}{(index_number + offset_amount)}";
                }
            }
        }
        #endregion

        #region Deletes and Trash



        /// <summary>
        /// Asks for confirmation and then clears every zone of the current mode on this page. In
        /// All mode it clears data, group, omit and rego zones in that order.
        /// </summary>
        private void Trash()
        {
            UpdateControls();

            switch (_currentTemplateMode)
            {
                case TemplateMode_Enum.Data_Mode:
                    if (MessageBox.Show("Do you want to delete all of the fields from this page?", "Delete all fields?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        this.DeleteCurrentPageDataZones();
                    }
                    break;

                case TemplateMode_Enum.Group_Mode:
                    if (MessageBox.Show("Do you want to delete all of the groups from this page?", "Delete all fields?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        this.DeleteCurrentPageGroupZones();
                    }
                    break;

                case TemplateMode_Enum.Omit_Mode:
                    if (MessageBox.Show("Do you want to delete all of the omit zones from this page?", "Delete all zones?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        this.DeleteCurrentPageOmitZones();
                    }
                    break;

                case TemplateMode_Enum.Rego_Mode:
                    if (MessageBox.Show("Do you want to delete all of the rego points from this page?", "Delete all points?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        this.DeleteCurrentPageRegoPoints();
                    }
                    break;

                case TemplateMode_Enum.All_Mode:
                    if (MessageBox.Show("Do you want to delete all of the data, group, omit and rego point zones from this page?", "Delete all zones?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        this.DeleteCurrentPageDataZones();
                        this.DeleteCurrentPageGroupZones();
                        this.DeleteCurrentPageOmitZones();
                        this.DeleteCurrentPageRegoPoints();
                        Dimensions_Label.Text = "Finished deleting zones";
                    }
                    break;
            }

            UpdateControls();
        }

        /// <summary>
        /// Replaces the current page's registration point list with a new empty list and then calls
        /// InitialiseZones. Any other reference to the old list still holds the old points.
        /// </summary>
        private void DeleteCurrentPageRegoPoints()
        {
            var pageNumber = _pageNumber - 1;


            Cursor = Cursors.WaitCursor;

            _logger.LogInformation("Deleting Current Page Registration Points");
            _kfi.TemplatePages[pageNumber].RegistrationPoints = new List<KfiPointConfiguration>();

            Dimensions_Label.Text = "Finished deleting rego points";
            this.InitialiseZones();

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Does the same for omit zones: the page's list is replaced with a new empty one, and
        /// InitialiseZones is called afterwards.
        /// </summary>
        private void DeleteCurrentPageOmitZones()
        {
            var pageNumber = _pageNumber - 1;


            Cursor = Cursors.WaitCursor;

            _logger.LogInformation("Deleting Current Page Omit Zones");
            _kfi.TemplatePages[pageNumber].OmitZones = new List<OmitZoneConfiguration>();

            Dimensions_Label.Text = "Finished deleting omit zones";
            InitialiseZones();

            Cursor = Cursors.Default;
        }

        #endregion Deletes and Trash
    }
}
