/*
 * Draws, clears and edits the rectangle annotations that mark zones on the current annotation
 * layer of the template image. RedrawZones compares the requested mode with _currentTemplateMode
 * and either removes some zone types or rebuilds the layer and draws data, group, omit and
 * registration zones. Labelled zones carry a one-letter type prefix plus a one-based number in
 * UserString, which the clearing, summary and reorder code parse back. Selecting a zone picks the
 * innermost selected rectangle under the cursor and selects it alone. Depending on the reorder
 * flag or _contextMode, it then toggles reorder membership or applies align, clone or resize
 * settings from a stored source element.
 */
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using FluentResults;
using Microsoft.Extensions.Logging;
using RectangleTool = Drarivan.NotateXpressSdk.RectangleTool;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class DefineZones_Form : FenveTia, IMoveZones
{
    #region Utility Methods
    /// <summary>
    /// Drawing is suspended and the layer hidden while zones change; the finally block restores
    /// drawing, visibility and cursor even when an exception was logged. Without force_redraw, some
    /// mode changes only add or remove the differing zone types instead of rebuilding.
    /// </summary>
    private void RedrawZones(TemplateMode_Enum template_mode, bool force_redraw)
    {
      try
      {
        Cursor = Cursors.WaitCursor;
        _logger.LogInformation("Redrawing Zones");

        SuspendDrawing();
        CurrentLayer.Visible = false;

        // if configuration is template
        if (_configurationType == TemplateConfigurationTypes.KFI_Type)
        {
          switch (template_mode)
          {
            case TemplateMode_Enum.Data_Mode:
              // Group to Data without force removes only the group ("G") annotations, leaving the
              // data and omit zones already on the layer.
              if (!force_redraw && _currentTemplateMode == TemplateMode_Enum.Group_Mode)
              {
                ClearZoneAnnotations(false, true, false, false);
                break;
              }

              // From None without force, group and rego annotations are removed and nothing new is
              // drawn.
              if (!force_redraw && _currentTemplateMode == TemplateMode_Enum.None)
              {
                ClearZoneAnnotations(false, true, true, false);
                break;
              }

              // Any other earlier mode, or a forced redraw, rebuilds the layer and draws data then
              // omit zones.
              InitialiseZones();

              DisplayExistingDataZones();
              DisplayExistingOmitZones();
              break;

            case TemplateMode_Enum.Group_Mode:
              // Data to Group without force only adds group zones on top of the data and omit
              // zones already shown.
              if (!force_redraw && _currentTemplateMode == TemplateMode_Enum.Data_Mode)
              {
                DisplayExistingGroupZones();
                break;
              }

              // From None without force, only rego annotations are removed.
              if (!force_redraw && _currentTemplateMode == TemplateMode_Enum.None)
              {
                ClearZoneAnnotations(false, false, true, false);
                break;
              }

              InitialiseZones();

              DisplayExistingGroupZones();
              DisplayExistingDataZones();
              DisplayExistingOmitZones();
              break;

            // Omit and Rego modes rebuild every time, whatever force_redraw says.
            case TemplateMode_Enum.Omit_Mode:
              InitialiseZones();

              DisplayExistingOmitZones();
              break;

            case TemplateMode_Enum.Rego_Mode:
              InitialiseZones();
              DisplayExistingRegoZones();
              break;

            case TemplateMode_Enum.All_Mode:
              // Data to All adds the missing group and rego zones; Group to All needs only rego
              // zones, because Group mode already shows groups, data and omit zones.
              if (!force_redraw && _currentTemplateMode == TemplateMode_Enum.Data_Mode)
              {
                DisplayExistingGroupZones();
                DisplayExistingRegoZones();
                break;
              }

              if (!force_redraw && _currentTemplateMode == TemplateMode_Enum.Group_Mode)
              {
                DisplayExistingRegoZones();
                break;
              }

              InitialiseZones();

              DisplayExistingGroupZones();
              DisplayExistingDataZones();
              DisplayExistingOmitZones();
              DisplayExistingRegoZones();
              break;
          }
        }
        else
        {
          // _zoneLocations is a colon-separated list of "left,top,right,bottom" entries, each
          // turned into an unlabelled transparent rectangle. For example "10,20,110,70:" splits
          // into "10,20,110,70" and an empty entry that is skipped, giving a 100x50 rectangle at
          // (10,20).
          InitialiseZones();

          // Display Rego Zone Positions
          if (!string.IsNullOrEmpty(_zoneLocations) && _zoneLocations != "0,0,0,0:")
          {
            var zoneLocations = _zoneLocations.Split(':');
            for (var index = 0; index < zoneLocations.Length; index++)
            {
              if (string.IsNullOrEmpty(zoneLocations[index]) || zoneLocations[index] == "0,0,0,0:")
              {
                continue;
              }

              // A non-numeric value makes int.Parse throw and fewer than four values make the
              // indexing throw; either lands in the catch below, keeping the rectangles already
              // added.
              var zoneArray = zoneLocations[index].Split(',').Select(v => int.Parse(v)).ToArray();
              var zone = new RectangleTool
              {
                BoundingRectangle = new Rectangle(zoneArray[0], zoneArray[1], zoneArray[2] - zoneArray[0],
                  zoneArray[3] - zoneArray[1]), BackStyle = BackStyle.Transparent
              };
              CurrentLayer.Elements.Add(zone);
            }
          }
        }
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
      }
      finally
      {
        ResumeDrawing();
        CurrentLayer.Visible = true;
        Cursor = Cursors.Default;
      }
    }

    /// <summary>
    /// Walks backwards so that removing an element does not shift the indexes still to be visited.
    /// Prefixes are Z data, G group, R rego and O omit, and each element is removed at most once
    /// because every removal is followed by continue.
    /// </summary>
    private void ClearZoneAnnotations(bool clear_data_zones, bool clear_group_zones, bool clear_rego_zones,
        bool clear_omit_zones)
    {
      for (var index = CurrentLayer.Elements.Count - 1; index >= 0; index--)
      {
        var element = CurrentLayer.Elements[index];

        if (clear_data_zones && element.UserString.StartsWith("Z"))
        {
          CurrentLayer.Elements.Remove(element);
          continue;
        }

        if (clear_group_zones && element.UserString.StartsWith("G"))
        {
          CurrentLayer.Elements.Remove(element);
          continue;
        }

        if (clear_rego_zones && element.UserString.StartsWith("R"))
        {
          CurrentLayer.Elements.Remove(element);
          continue;
        }

        // Inverted test: the element is kept unless omit clearing is on and its key starts with
        // "O".
        if (!clear_omit_zones || !element.UserString.StartsWith("O"))
        {
          continue;
        }

        CurrentLayer.Elements.Remove(element);
      }
    }

    private void DisplayExistingDataZones()
    {
      // Labels use the field's own Index plus one, not its position in this filtered list, so a
      // field with Index 4 is always "Z5" even when earlier fields are on other pages.
      var validFields = GetFieldsFromPage(_pageNumber).Where(f => IsValidDataZone(f)).ToList();

      _logger.LogInformation($"Valid Fields: {validFields.Count}");

      foreach (var field in validFields)
      {
        var zoneText = $"Z{field.Index + 1}";

        DrawZone(field.Rectangle, zoneText, DATA_COLOUR);
      }
    }

    private void DisplayExistingGroupZones()
    {
      // With no groups, nothing is drawn.
      if (_kfi.OmrGroups is null || !_kfi.OmrGroups.Any())
      {
        return;
      }

      // The counter advances for every group, including those on other pages, so the label is the
      // position in the whole OmrGroups list. For example, the third group is "G3" even when the
      // first two are elsewhere.
      var index = -1;

      foreach (var group in _kfi.OmrGroups)
      {
        index++;

        if (group.GroupZonePageNumber != _pageNumber)
        {
          continue;
        }

        if (!IsValidZoneSize(group.Rectangle, 10, 10))
        {
          continue;
        }

        var zoneText = $"G{index + 1}";
        DrawZone(group.Rectangle, zoneText, GROUP_COLOUR);
      }
    }

    private void DisplayExistingOmitZones()
    {
      // Unlike data and group zones, omit labels number by position in this page's list only.
      var omitZones = GetOmitZonesFromPage(_pageNumber);

      for (var index = 0; index < omitZones.Count; index++)
      {
        var omitZone = omitZones[index];

        if (!IsValidZoneSize(omitZone.Rectangle, 0, 0))
        {
          continue;
        }

        var zoneText = $"O{index + 1}";

        DrawZone(omitZone.Rectangle, zoneText, OMIT_COLOUR);
      }
    }

    /// <summary>
    /// Works in two passes: the first checks each point and asks the user whether to keep invalid
    /// ones, and the second draws what remains. Deletions are collected and applied between the
    /// passes so the indexed loop never sees the list change. _pageNumber is one-based here.
    /// </summary>
    private void DisplayExistingRegoZones()
    {
      // Get Page
      var template_page = _kfi.TemplatePages[_pageNumber - 1];

      var imageSize = new Rectangle(0, 0, Main_ImageXView.Image.ImageXData.Width, Main_ImageXView.Image.ImageXData.Height);

      // Create deleted list so we can remove point after we have looped through all points
      var deletedPointList = new List<KfiPointConfiguration>();

      // Loop through point and check they are valid
      for (var index = 0; index < template_page.RegistrationPoints.Count; index++)
      {
        var reg_point = template_page.RegistrationPoints[index];

        // Check there is a valid width and a valid height
        if (reg_point.Rectangle.Height == 0 || reg_point.Rectangle.Width == 0)
        {
          var res = System.Windows.Forms.MessageBox.Show($"Registration point {index + 1} width or height is invalid:\n\n" +
                             $"\tWidth: {reg_point.Rectangle.Width}\n" +
                             $"\tHeight: {reg_point.Rectangle.Height}\n\n" +
                             $"Do you want to keep it?", "Invalid Zone Location",
            System.Windows.Forms.MessageBoxButtons.YesNo);

          if (res == System.Windows.Forms.DialogResult.No)
          {
            deletedPointList.Add(reg_point);
          }

          // Skips the bounds check so a point never raises two prompts.
          continue;
        }

        // Check is inside image bounds
        if (!imageSize.Contains(reg_point.Rectangle))
        {
          var res = System.Windows.Forms.MessageBox.Show($"Registration point {index + 1} is outside the image boundaries:\n\n" +
                             $"\tLeft: {reg_point.Rectangle.Left}\n" +
                             $"\tTop: {reg_point.Rectangle.Top}\n" +
                             $"\tRight: {reg_point.Rectangle.Right}\n" +
                             $"\tBottom: {reg_point.Rectangle.Bottom}\n\n" +
                             $"Do you want to keep it?", "Invalid Zone Location",
            System.Windows.Forms.MessageBoxButtons.YesNo);

          if (res == System.Windows.Forms.DialogResult.No)
          {
            deletedPointList.Add(reg_point);
          }
        }
      }

      // Remove points from template
      if (deletedPointList.Any())
      {
        // The logged number is the position in the deletion list, not the original point number:
        // deleting points 2 and 5 logs 1 and 2.
        foreach (var (regoPoint, index) in deletedPointList.Select((item, index) => (item, index)).ToList())
        {
          _logger.LogInformation($"Deleting registration point {index + 1}");

          template_page.RegistrationPoints.Remove(regoPoint);
        }
      }

      // Loop through valid points and draw
      for (var index = 0; index < template_page.RegistrationPoints.Count; index++)
      {
        var reg_point = template_page.RegistrationPoints[index];

        // Check there is a valid width or height
        if (reg_point.Rectangle.Height <= 0 || reg_point.Rectangle.Width <= 0)
        {
          continue;
        }

        // Check is inside image bounds
        if (!imageSize.Contains(reg_point.Rectangle))
        {
          continue;
        }

        DrawZone(reg_point.Rectangle, $"R{index + 1}", REGO_COLOUR);
      }
    }

    #endregion

    #region Action Methods

    /// <summary>
    /// The UserString key is what ClearZoneAnnotations, RefreshZoneSummary and the reorder logic
    /// parse later. Drawing any zone also enables the reorder button.
    /// </summary>
    private void DrawZone(Rectangle zone_area, string zone_key, Color zone_border_colour)
    {
      var rectangleTool = new RectangleTool
      {
        BoundingRectangle = zone_area,
        BackStyle = BackStyle.Transparent,
        PenColor = zone_border_colour,
        UserString = zone_key
      };

      CurrentLayer.Elements.Add(rectangleTool);

      ReOrder_ToolStripButton.Enabled = true;
    }

    /// <summary>
    /// Method to get an element's properties and to load the element information into the properties form.
    /// </summary>
    private void GetElementProperties()
    {
      // Nothing to inspect when no layer is active or it holds no elements.
      if (CurrentLayerIndex == -1 || CurrentLayer.Elements.Count == 0)
      {
        return;
      }

      // If the first selected element is not a RectangleTool, the cast yields null and
      // SelectSingleElement below returns false, ending the method.
      var closestElement = FindClosestElementToCursor(FirstSelectedElement as RectangleTool);

      if (!SelectSingleElement(closestElement))
      {
        return;
      }

      Dimensions_Label.BackColor = SystemColors.ButtonFace;
      Dimensions_Label.Text =
        $"W = {closestElement.BoundingRectangle.Width}px H = {closestElement.BoundingRectangle.Height}px";

      var zoneKey = closestElement.UserString;

      RefreshZoneSummary(zoneKey);

      HandleZoneSelection(closestElement);
      ReleasePendingMouseEvents();

      // The properties panel opens only outside align, clone and resize modes, where a click
      // applies an action instead.
      if (_contextMode == ContextMode_Enum.None)
      {
        DisplayPropertiesPanel(closestElement.UserString);
      }
    }

    /// <summary>
    /// Makes the element movable and sizable with user drawing. The reorder and context actions
    /// below run only while the left button is down, read from the static MouseButtons state at
    /// call time.
    /// </summary>
    private void HandleZoneSelection(RectangleTool element)
    {
      if (_configurationType == TemplateConfigurationTypes.KFI_Type)
      {
        UpdateControls();
      }

      UpdateContextMenu();
      Dimensions_Label.Text =
        $"W = {element.BoundingRectangle.Width}px, H = {element.BoundingRectangle.Height}px";
      element.ShowHandles = false;
      element.Sizeable = true;
      element.Moveable = true;
      element.UserDraw = true;

      //if Left Mouse Button is Pressed 
      if (MouseButtons == MouseButtons.Left)
      {
        if (_reorderZones)
        {
          _currentElementRectangle = element.BoundingRectangle;

          // Only zones whose prefix matches the current mode take part in reordering.
          if (element.UserString.StartsWith(ZoneTypeToString(_currentTemplateMode)))
          {
            // A red fill marks a zone already picked for reordering; clicking it again unmarks it
            // and removes its value from the list. The value is the number after the prefix minus
            // one, so "Z7" gives 6.
            if (element.FillColor == Color.Red)
            {
              if (!_reorderingFields)
              {
                element.BackStyle = BackStyle.Transparent;
                element.FillColor = Color.Transparent;

                var zonePosition = int.Parse(element.UserString.Substring(1)) - 1;

                _logger.LogInformation($"Removing zone {zonePosition} from reorder array (Length:{_reorderArray.Count})");

                _ = _reorderArray.Remove(zonePosition);
              }
            }
            else
            {
              _reorderingFields = true;
              element.BackStyle = BackStyle.Stipple;
              element.FillColor = Color.Red;

              var zonePosition = int.Parse(element.UserString.Substring(1)) - 1;

              // Contains keeps each zone in the list once, so the click order becomes the new
              // order.
              if (!_reorderArray.Contains(zonePosition))
              {
                _reorderArray.Add(zonePosition);
              }

              _reorderingFields = false;
            }

            // Once every data field or group on the page has been clicked, the reorder is applied
            // without any further action.
            if ((_currentTemplateMode == TemplateMode_Enum.Data_Mode && _reorderArray.Count == _dataFieldsOnPage)
              || (_currentTemplateMode == TemplateMode_Enum.Group_Mode && _reorderArray.Count == _groupsOnPage))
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

        // Property editing is disabled for omit zones.
        var zoneKey = element?.UserString ?? string.Empty;

        RefreshZoneSummary(zoneKey);

        Properties_ToolStripButton.Enabled = ZoneKeyToZoneType(zoneKey) != ZoneType.Omit_Zone;
      }
    }

    private void ApplyResizeSettings(RectangleTool element)
    {
      // Clicking the resize source itself does nothing.
      if (_resizeSourceElement.UserString == element.UserString)
      {
        return;
      }

      // New size is the current size times the stored percentage value; with a stored 1.5, a width
      // of 200 becomes 300. ResizeFieldFromCenter applies it.
      var newWidth = Convert.ToDecimal(element.BoundingRectangle.Width * _widthResizePercentage);
      var newHeight = Convert.ToDecimal(element.BoundingRectangle.Height * _heightResizePercentage);

      ResizeFieldFromCenter(element, newWidth, newHeight);
    }

    /// <summary>
    /// Moves the element so one edge matches the source element; its size never changes. For Right
    /// alignment, a source at X 100 with width 200 ends at 300, so an element of width 50 moves to
    /// X 250. Bottom works the same way vertically.
    /// </summary>
    private void ApplyAlignmentSettings(RectangleTool current_element)
    {
      switch (_alignmentType)
      {
        case AlignmentType_Enum.Left_Alignment:
          current_element.BoundingRectangle = new Rectangle(
            _alignSourceElement.BoundingRectangle.Location.X, current_element.BoundingRectangle.Location.Y,
            current_element.BoundingRectangle.Width, current_element.BoundingRectangle.Height);
          break;

        case AlignmentType_Enum.Top_Alignment:
          current_element.BoundingRectangle = new Rectangle(current_element.BoundingRectangle.Location.X,
            _alignSourceElement.BoundingRectangle.Location.Y, current_element.BoundingRectangle.Width,
            current_element.BoundingRectangle.Height);
          break;

        case AlignmentType_Enum.Right_Alignment:
          current_element.BoundingRectangle = new Rectangle(
            _alignSourceElement.BoundingRectangle.Location.X + _alignSourceElement.BoundingRectangle.Width -
            current_element.BoundingRectangle.Width, current_element.BoundingRectangle.Location.Y,
            current_element.BoundingRectangle.Width, current_element.BoundingRectangle.Height);
          break;

        case AlignmentType_Enum.Bottom_Alignment:
          current_element.BoundingRectangle = new Rectangle(current_element.BoundingRectangle.Location.X,
            _alignSourceElement.BoundingRectangle.Location.Y + _alignSourceElement.BoundingRectangle.Height -
            current_element.BoundingRectangle.Height, current_element.BoundingRectangle.Width,
            current_element.BoundingRectangle.Height);
          break;
      }

      MoveOrResizeZone(current_element);
    }

    private void ApplyClonedSettings(RectangleTool target_element)
    {
      // Cloning onto the source itself is ignored.
      if (_cloneSourceElement.UserString == target_element.UserString)
      {
        return;
      }

      // Get Source Field
      KfiFieldConfiguration sourceField = null;
      // Both source and target must be data zones, resolved to their fields through the zone key;
      // anything else logs a warning and stops.
      var zondeKey = _cloneSourceElement.UserString;

      if (ZoneKeyToZoneType(zondeKey) == ZoneType.Data_Zone)
      {
        sourceField = _kfi.Fields[GetZoneIDFromZoneText(zondeKey)];
      }
      else
      {
        _logger.LogWarning($"Source element {zondeKey} is not a data zone");
        return;
      }

      // Get Target Field
      KfiFieldConfiguration targetField = null;
      zondeKey = target_element.UserString;
      
      if (ZoneKeyToZoneType(zondeKey) == ZoneType.Data_Zone)
      { 
        targetField = _kfi.Fields[GetZoneIDFromZoneText(zondeKey)];
      }
      else
      {
        _logger.LogWarning($"Source element {zondeKey} is not a data zone");
        return;
      }

      // Create new Field
      var newField = sourceField.DeepClone();
      newField.Index = targetField.Index;
      newField.Name = targetField.Name;
      newField.Rectangle = targetField.Rectangle;

      _kfi.Fields[targetField.Index] = newField;
      target_element.BackStyle = BackStyle.Transparent;
      target_element.FillColor = Color.Transparent;
      target_element.PenColor = CLONE_COLOUR;
      _cloneZones.Add(target_element);

      Main_ToolTip.Show("Field Cloned", this, PointToClient(MousePosition));
    }

    /// <summary>
    /// Applies the new order, returns to select mode and clears the reorder flag before telling the
    /// user, so later clicks select normally.
    /// </summary>
    private void ApplyItemReorder()
    {
      ReorderZones();
      ChangeMode(ToolMode_Enum.Select_Mode);
      _reorderZones = false;
      LoggingNotification.LogInformationAndShowUser("Re-order is complete.", string.Empty);
      UpdateControls();
    }

    /// <summary>
    /// Reorder the zones/config collections from the array list.
    /// </summary>
    private void ReorderZones()
    {
      CurrentLayer.Visible = false;

      UpdateControls();

      switch (_currentTemplateMode)
      {
        // Fields
        case TemplateMode_Enum.Data_Mode:
          // Indexes not clicked keep their relative order, and the clicked ones are inserted as a
          // block, in click order, at the smallest clicked index. With five fields and clicks on 3
          // then 1, the rest are [0,2,4], and inserting [3,1] at index 1 gives [0,3,1,2,4].
          var indexableArray = Enumerable.Range(0, _kfi.Fields.Count).Except(_reorderArray).ToList();
          var firstIndex = _reorderArray.Min();
          indexableArray.InsertRange(firstIndex, _reorderArray);

          var result1 = _kfi.UpdateFieldOrder(indexableArray, _logger);

          // A failed result only warns the user; the zones are still redrawn by force from the
          // updated configuration.
          if (result1.IsFailed)
          {
            LoggingNotification.LogWarningAndShowUser("Re-ordering the fields has broken a zone relationship\n\n" +
              result1.Errors.FirstOrDefault()?.Message, string.Empty);
          }

          RedrawZones(_currentTemplateMode, true);
          break;
        // Groups
        case TemplateMode_Enum.Group_Mode:
          var indexableGroupArray = Enumerable.Range(0, _kfi.OmrGroups.Count).Except(_reorderArray).ToList();
          var firstGroupIndex = _reorderArray.Min();
          indexableGroupArray.InsertRange(firstGroupIndex, _reorderArray);

          var result2 = _kfi.UpdateGroupsOrder(indexableGroupArray, _logger);

          if (result2.IsFailed)
          {
            LoggingNotification.LogWarningAndShowUser("Re-ordering the groups has broken a zone relationship\n\n" +
              result2.Errors.FirstOrDefault()?.Message, string.Empty);
          }

          RedrawZones(_currentTemplateMode, true);
          break;
      }

      UpdateControls();

      CurrentLayer.Visible = true;
    }

    /// <summary>
    /// Clears the fill of every element on the layer, not only the reordered ones, and empties the
    /// reorder list even when no layer is active.
    /// </summary>
    private void UnselectReorderedZones()
    {
      if (CurrentLayerIndex > -1)
      {
        foreach (var tool in CurrentLayer.Elements.Cast<RectangleTool>())
        {
          tool.BackStyle = BackStyle.Transparent;
          tool.FillColor = Color.Transparent;
        }
      }

      _reorderArray.Clear();
    }

    /// <summary>
    /// Updates the zone label only for KFI templates. The number shown is the array id plus one,
    /// and the colour matches the zone type.
    /// </summary>
    private void RefreshZoneSummary(string zone_key)
    {
      if ((_configurationType != TemplateConfigurationTypes.KFI_Type) || string.IsNullOrEmpty(zone_key))
      {
        return;
      }

      var zoneArrayId = GetZoneIDFromZoneText(zone_key);

      switch (ZoneKeyToZoneType(zone_key))
      {
        case ZoneType.Data_Zone:
          Zone_Label.ForeColor = DATA_COLOUR;
          Zone_Label.Text = $"{zoneArrayId + 1}. {_kfi.Fields[zoneArrayId].Name}";

          _logger.LogInformation("Field Name: " + _kfi.Fields[zoneArrayId].Name);
          break;

        case ZoneType.Group_Zone:

          Zone_Label.ForeColor = Color.Black;
          // Group names come through GroupNameOrDefault rather than direct indexing as data fields
          // do.
          Zone_Label.Text = $"{zoneArrayId + 1}. {_kfi.GroupNameOrDefault(zoneArrayId)}";

          _logger.LogInformation("Group Name: " + _kfi.GroupNameOrDefault(zoneArrayId));
          break;

        case ZoneType.Omit_Zone:

          Zone_Label.ForeColor = OMIT_COLOUR;
          Zone_Label.Text = $"{zoneArrayId + 1}. Omit Region";
          break;

        case ZoneType.Rego_Point:

          Zone_Label.ForeColor = REGO_COLOUR;
          Zone_Label.Text = $"{zoneArrayId + 1}. Rego Point";
          break;
      }
    }

    /// <summary>
    /// An element that is already first selected returns true with the other selections left
    /// unchanged. Otherwise all others are deselected before the target is selected, and the result
    /// confirms the target became the first selected element.
    /// </summary>
    private bool SelectSingleElement(RectangleTool target_element)
    {
      if (target_element is null)
      {
        return false;
      }

      if (ReferenceEquals(target_element, FirstSelectedElement))
      {
        return true;
      }

      CurrentLayer.Elements.SelectAll(false);
      CurrentLayer.Elements.BringToFront();
      target_element.Selected = true;

      return ReferenceEquals(target_element, FirstSelectedElement);
    }

    /// <summary>
    /// Starts from the given element and scans all selected elements. A null input returns null,
    /// and any exception is logged and also returns null, which makes the caller's selection fail.
    /// For example, with an outer zone at (0,0) sized 100x100 and an inner zone at (10,10) sized
    /// 20x20 both selected, a cursor at (15,15) yields the inner zone.
    /// </summary>
    private RectangleTool FindClosestElementToCursor(RectangleTool selected_element)
    {
      try
      {
        _logger.LogInformation("Finding Closest Element");

        var localElement = selected_element;

        if (selected_element is not null)
        {
          var localBoundingRectangle = selected_element.BoundingRectangle;
          var cursorPosition = Main_ImageXView.CursorPosition;

          for (var index = FirstSelectedElementIndex; index != -1; index = NextSelectedElementIndex)
          {
            var candidate = CurrentLayer.Elements[index].BoundingRectangle;

            // The search only narrows when the cursor lies inside the candidate and the candidate
            // is fully inside the current best rectangle. So of overlapping selected zones, the
            // innermost nested one wins.
            if (!candidate.Contains(cursorPosition) ||
              !localBoundingRectangle.Contains(candidate))
            {
              continue;
            }

            localElement = CurrentLayer.Elements[index] as RectangleTool;
            localBoundingRectangle = candidate;
          }
        }

        return localElement;
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
        return null;
      }
    }

    #endregion
  }
