/*
 * Deletes, renumbers, moves and duplicates the zones of the template being edited, keeping the
 * configuration in _kfi and the annotation elements drawn on CurrentLayer in step. A zone is
 * identified by a key made of one type letter and a 1-based number, and code here turns the number
 * into a 0-based index into the list for that type, so "Z3" refers to _kfi.Fields[2]. A single
 * deletion removes its one drawn element and renumbers the later keys, while page-wide deletions
 * rebuild the drawing through InitialiseZones and RedrawZones. Moves write each element's new
 * rectangle back to the entry its key names. Duplication picks default pages, lets the user adjust
 * them in a dialog, then BulkCopyZones copies groups before fields so fields listed by a copied
 * group are not copied again.
 */
using System.Diagnostics.CodeAnalysis;
using Drarivan.ImagXpressSdk;
using Drarivan.ImagXpressSdk.Enumerations;
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Services;
using PriraTor.Desktop.Kfis.Extensions;
using PriraTor.Desktop.Kfis.Services;
using PriraTor.Desktop.Kfis.UI.WinForms.Extensions;
using PriraTor.Desktop.Kfis.UI.WinForms.Interfaces;
using PriraTor.Desktop.Kfis.UI.WinForms.Models;
using PriraTor.Desktop.Kfis.UI.WinForms.Services.Commands;
using PriraTor.Desktop.Kfis.UI.WinForms.UserControls;
using PriraTor.Desktop.Kfis.UI.WinForms.Utils.Annotations;
using PriraTor.Desktop.Kfis.UI.WinForms.Utils.Editor;
using PriraTor.Desktop.Kfis.Utils.Storage;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms.Extensions;
using PriraTor.Kfis.Models;
using Microsoft.Extensions.Logging;
using HatchStyle = Drarivan.NotateXpressSdk.HatchStyle;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using RectangleTool = Drarivan.NotateXpressSdk.RectangleTool;
using System.Runtime.CompilerServices;
using PriraTor.Desktop.Kfis.UI.WinForms.UserControls.DataFields;
using PriraTor.Desktop.Kfis.UI.WinForms.UserControls.OmrGroups;
using PriraTor.Drawing;
using PriraTor.Kfis.Utils;
using PriraTor.Primitives.Annotations;
using PriraTor.Primitives.Drawing;
using PriraTor.Primitives.Mathematics;
using PriraTor.Settings;
using PriraTor.UI.Wpf.Behaviours.PlaceholderTextBox;
using FluentResults;
using PriraTor.Desktop.UI.WinForms;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
  internal partial class DefineZones_Form : FenveTia, IMoveZones
  {
    #region Define Zones functions

    /// <summary>
    /// Deletes the zone behind one drawn element, choosing the list from the key's type and the
    /// index from its number, e.g. "G2" gives OmrGroups[1]. zone_removed is judged by comparing
    /// list counts afterwards rather than assumed, and zones_deleted counts every item removed so
    /// the redraw step can tell a lone deletion from one that also removed member fields.
    /// </summary>
    private void DeleteKFIZone(RectangleTool element, bool force_delete_fields)
    {
      var previous_count = 0;
      var zone_removed = false;
      var zones_deleted = 0;
      string zone_key = element?.UserString;

      // Anything other than a keyed element in a KFI_Type configuration returns here, before the
      // wait cursor is set, so nothing needs resetting.
      if (element == null || _configurationType != TemplateConfigurationTypes.KFI_Type || string.IsNullOrEmpty(zone_key))
      {
        return;
      }

      // The wait cursor is set on both the image view and the form, and both are reset together at
      // the end of the method.
      Main_ImageXView.Cursor = Cursors.WaitCursor;
      Main_ImageXView.UseWaitCursor = true;
      Cursor = Cursors.WaitCursor;
      UseWaitCursor = true;

      switch (ZoneKeyToZoneType(zone_key))
      {
        case ZoneType.Data_Zone:
          previous_count = _kfi.Fields.Count;
          // "Z5" becomes field index 4; the count check below shows whether the field actually
          // went.
          KfiEditorUtil.DeleteFieldWithPrompting(_kfi, int.Parse(zone_key.Replace("Z", string.Empty)) - 1, force_delete_fields, force_delete_fields, _logger);
          zone_removed = _kfi.Fields.Count < previous_count;
          zones_deleted++;
          break;
        case ZoneType.Group_Zone:
          previous_count = _kfi.OmrGroups.Count;
          int group_number = int.Parse(zone_key.Replace("G", string.Empty)) - 1;
          var group = _kfi.OmrGroups[group_number];
          // A null Members list counts as empty, so no question is asked and the result is taken
          // as No.
          var ask_about_omr_fields = group.Members?.Any() ?? false;
          // The question pluralises by member count: one member reads "field", three read
          // "fields". Cancel leaves the group and its fields untouched.
          var delete_results = ask_about_omr_fields ? MessageBox.Show($"Would you like to delete the {group.Members.Count} referenced OMR field{(group.Members.Count > 1 ? "s" : string.Empty)} as well?", string.Empty, MessageBoxButtons.YesNoCancel) : DialogResult.No;
          if (delete_results != DialogResult.Cancel)
          {
            if (delete_results == DialogResult.Yes)
            {
              // delete the fields from the end so indexes don't change
              List<int> member_field_indexes = group.Members.Select(member => member - 1).OrderByDescending(member_index => member_index).ToList();
              if (member_field_indexes.Any())
              {
                // Members hold 1-based field numbers, so {2, 5} becomes indexes 4 then 1; deleting
                // the higher index first keeps index 1 pointing at the same field.
                foreach (var member_index in member_field_indexes)
                {
                  _kfi.DeleteField(member_index, _logger);
                  zones_deleted++;
                }
              }
            }

            // The group is looked up again by reference instead of reusing group_number, and is
            // deleted only if it is still in the list.
            int which_group_index = _kfi.OmrGroups.FindIndex(og => og == group);
            if (which_group_index > -1)
            {
              _kfi.DeleteGroup(which_group_index, _logger);
            }

            // Counted whenever the user did not cancel, so a group deleted with two member fields
            // gives zones_deleted = 3.
            zones_deleted++;
          }

          // After Cancel the count is unchanged, zone_removed stays false and nothing is redrawn.
          zone_removed = _kfi.OmrGroups.Count < previous_count;
          break;
        case ZoneType.Omit_Zone:
          // Omit zones and rego points are kept per template page; _pageNumber is 1-based, so page
          // 1 uses TemplatePages[0].
          KfiTemplatePageConfiguration template_page_omit_zones = _kfi.TemplatePages[_pageNumber - 1];
          previous_count = template_page_omit_zones.OmitZones.Count;
          int which_omit_zone = int.Parse(zone_key.Replace("O", string.Empty)) - 1;
          template_page_omit_zones.OmitZones.RemoveAt(which_omit_zone);
          zone_removed = template_page_omit_zones.OmitZones.Count < previous_count;
          zones_deleted++;
          break;
        case ZoneType.Rego_Point:
          KfiTemplatePageConfiguration template_page_regos = _kfi.TemplatePages[_pageNumber - 1];
          previous_count = template_page_regos.RegistrationPoints.Count;
          int which_rego = int.Parse(zone_key.Replace("R", string.Empty)) - 1;
          template_page_regos.RegistrationPoints.RemoveAt(which_rego);
          zone_removed = template_page_regos.RegistrationPoints.Count < previous_count;
          zones_deleted++;
          break;
      }

      // A lone deletion removes just its drawn element and renumbers the later keys. When member
      // fields also went, other field numbers have shifted, so every zone is redrawn.
      if (zone_removed)
      {
        Zone_Label.Text = string.Empty;
        if (zones_deleted == 1)
        {
          RemoveDrawnZone(zone_key);
        }
        else
        {
          RedrawZones(_currentTemplateMode, true);
        }
      }
      Main_ImageXView.Cursor = Cursors.Default;
      Main_ImageXView.UseWaitCursor = false;
      Cursor = Cursors.Default;
      UseWaitCursor = false;
    }

    /// <summary>
    /// Removes annotation from currently drawn zones and renumbers the remaining zones of the same type.
    /// Helper function to DeleteKFIZone
    /// </summary>
    private void RemoveDrawnZone(string zone_key)
    {
      try
      {
        UpdateControls();

        // The scan runs from the end so RemoveAt cannot skip an element, and it stops at the first
        // element carrying the key.
        for (int element_index = CurrentLayer.Elements.Count - 1; element_index >= 0; element_index--)
        {
          if (CurrentLayer.Elements[element_index].UserString == zone_key)
          {
            CurrentLayer.Elements.RemoveAt(element_index);

            // "O3" splits into "O" and 3. Keys above 3 of that type then drop by one, so "O4"
            // becomes "O3" and keys keep matching the list indexes after RemoveAt.
            string zone_key_type = zone_key.Substring(0, 1);
            int zone_key_number = int.Parse(zone_key.Substring(1));
            OffsetExistingZones(zone_key_type, zone_key_number, -1);
            return;
          }
        }
      }
      catch (Exception ex)
      {
        // A failed parse or any other exception is logged, and the finally block still refreshes
        // the controls.
        _logger.LogError("{ex}", ex);
      }
      finally
      {
        UpdateControls();
      }
    }

    /// <summary>
    /// Adds offset_amount to the number of every drawn key of one type whose number is strictly
    /// greater than offset_starts_at_number. For example, type "Z", start 2 and amount -1 turn Z3
    /// into Z2 and Z4 into Z3, and leave Z1 and Z2 as they are.
    /// </summary>
    private void OffsetExistingZones(string type_letter, int offset_starts_at_number, int offset_amount)
    {
      var existing_zones = from
        RectangleTool element in CurrentLayer.Elements
        where  element?.UserString.StartsWith(type_letter) ?? false
        select element;

      foreach (var old_zone in existing_zones)
      {
        // The number is everything after the first character, so keys with multi-digit numbers
        // such as "Z12" parse as 12.
        var old_zone_number = int.Parse(old_zone.UserString.Substring(1));
        if (old_zone_number> offset_starts_at_number)
        {
          old_zone.UserString = $"{type_letter}{old_zone_number + offset_amount}";
        }
      }
    }

    /// <summary>
    /// Clears the current page of the zone type the current template mode shows, after a yes/no
    /// question; All_Mode clears data, group, omit and rego zones, in that order.
    /// </summary>
    private void Trash()
    {
      UpdateControls();

      switch (_currentTemplateMode)
      {
        case TemplateMode_Enum.Data_Mode:
          if (MessageBox.Show("Do you want to delete all of the fields from this page?", "Delete all fields?", MessageBoxButtons.YesNo) == DialogResult.Yes)
          {
            DeleteCurrentPageDataZones();
          }
          break;
        case TemplateMode_Enum.Group_Mode:
          if (MessageBox.Show("Do you want to delete all of the groups from this page?", "Delete all fields?", MessageBoxButtons.YesNo) == DialogResult.Yes)
          {
            DeleteCurrentPageGroupZones();
          }
          break;
        case TemplateMode_Enum.Omit_Mode:
          if (MessageBox.Show("Do you want to delete all of the omit zones from this page?", "Delete all zones?", MessageBoxButtons.YesNo) == DialogResult.Yes)
          {
            DeleteCurrentPageOmitZones();
          }
          break;
        case TemplateMode_Enum.Rego_Mode:
          if (MessageBox.Show("Do you want to delete all of the rego points from this page?", "Delete all points?", MessageBoxButtons.YesNo) == DialogResult.Yes)
          {
            DeleteCurrentPageRegoPoints();
          }
          break;
        case TemplateMode_Enum.All_Mode:
          if (MessageBox.Show("Do you want to delete all of the data, group, omit and rego point zones from this page?", "Delete all zones?", MessageBoxButtons.YesNo) == DialogResult.Yes)
          {
            DeleteCurrentPageDataZones();
            // In All_Mode the group step asks nothing about member fields, because it only asks in
            // Group_Mode; the data fields on this page have already been deleted by the line
            // above.
            DeleteCurrentPageGroupZones();
            DeleteCurrentPageOmitZones();
            DeleteCurrentPageRegoPoints();
            // Set after the per-type steps, so it replaces each of their "Finished" messages.
            Dimensions_Label.Text = @"Finished deleting zones";
          }
          break;
      }

      UpdateControls();
    }

    private void DeleteCurrentPageRegoPoints()
    {
      // _pageNumber is 1-based; the list on that page is replaced with a new empty one, and
      // InitialiseZones rebuilds the drawn zones from the configuration.
      int page_index = _pageNumber - 1;
      Cursor = Cursors.WaitCursor;
      _logger.LogInformation("Deleting Current Page Registration Points");
      _kfi.TemplatePages[page_index].RegistrationPoints = new List<KfiPointConfiguration>();
      Dimensions_Label.Text = @"Finished deleting rego points";
      InitialiseZones();
      Cursor = Cursors.Default;
    }

    private void DeleteCurrentPageOmitZones()
    {
      // Same pattern as the rego points: the page's omit list is replaced with an empty one, and
      // the zones are rebuilt.
      int page_index = _pageNumber - 1;
      Cursor = Cursors.WaitCursor;
      _logger.LogInformation("Deleting Current Page Omit Zones");
      _kfi.TemplatePages[page_index].OmitZones = new List<OmitZoneConfiguration>();
      Dimensions_Label.Text = @"Finished deleting omit zones";
      InitialiseZones();
      Cursor = Cursors.Default;
    }

    private void DeleteCurrentPageDataZones()
    {
      Cursor = Cursors.WaitCursor;
      _logger.LogInformation("Deleting Current Page Data Zones");
      // delete from the back first, so kfi fields indices match the drawn zone indices
      for (int drawn_zone_index = _kfi.Fields.Count - 1; drawn_zone_index >= 0; drawn_zone_index--)
      {
        // Only fields whose ZonePageNumber equals the 1-based current page go. With such fields at
        // indexes 1 and 3, index 3 is deleted first, so index 1 still names the same field.
        if (_kfi.Fields[drawn_zone_index].ZonePageNumber == _pageNumber)
        {
          Dimensions_Label.Text = $"Deleting data zone #{drawn_zone_index + 1}";
          // Both flags are passed as true here, the same values DeleteKFIZone passes when its
          // force flag is set.
          KfiEditorUtil.DeleteFieldWithPrompting(_kfi, drawn_zone_index, true, true, _logger);
        }
      }
      Dimensions_Label.Text = @"Finished deleting data zones";
      InitialiseZones();
      Cursor = Cursors.Default;
    }

    /// <summary>
    /// Deletes every group on the current page and, if the user agrees, the fields they list.
    /// Cancel skips all deletion, but the label, InitialiseZones and the redraw below still run.
    /// </summary>
    private void DeleteCurrentPageGroupZones()
    {
      Cursor = Cursors.WaitCursor;
      _logger.LogInformation("Deleting Current Page Group Zones");
      // only ask to delete referenced fields in group mode
      var delete_results = DialogResult.No;
      if (_currentTemplateMode == TemplateMode_Enum.Group_Mode)
      {
        delete_results = MessageBox.Show("Would you like to delete all referenced OMR fields as well?", string.Empty, MessageBoxButtons.YesNoCancel);
      }
      if (delete_results != DialogResult.Cancel)
      {
        List<int> member_field_indexes = new List<int>();
        // delete from the back first, so kfi groups indices match the drawn zone indices
        for (int drawn_zone_index = _kfi.OmrGroups.Count - 1; drawn_zone_index >= 0; drawn_zone_index--)
        {
          KfiOmrGroupConfiguration group = _kfi.OmrGroups[drawn_zone_index];
          if (group.GroupZonePageNumber == _pageNumber)
          {
            Dimensions_Label.Text = $"Deleting group zone #{drawn_zone_index + 1}";
            if (delete_results == DialogResult.Yes)
            {
              // Member numbers are 1-based and are gathered as 0-based field indexes from every
              // group being deleted; the fields themselves are deleted only after all the groups
              // are gone.
              member_field_indexes.AddRange(group.Members.Select(member_number => member_number - 1));
            }

            _kfi.DeleteGroup(drawn_zone_index, _logger);
          }
        }

        if (member_field_indexes.Any())
        {
          // Distinct stops a field listed by two groups from being deleted twice, which would
          // remove some other field. Descending order keeps the remaining indexes valid: {4, 1, 4}
          // becomes {4, 1}.
          member_field_indexes = member_field_indexes.Distinct().OrderByDescending(index => index).ToList();
          foreach (var member_field_index in member_field_indexes)
          {
            _kfi.DeleteField(member_field_index, _logger);
          }
        }
      }

      Dimensions_Label.Text = @"Finished deleting group zones";
      InitialiseZones();
      RedrawZones(_currentTemplateMode, true);
      Cursor = Cursors.Default;
    }

    /// <summary>
    /// Works as a toggle on _reorderZones. The first call turns reorder picking on; a later call
    /// finishes it. With two or more picks the user is asked: Yes applies the new order and returns
    /// at once, Cancel returns with picking still on, and No unselects the picks and leaves reorder
    /// mode.
    /// </summary>
    private void ManuallyReOrderZones()
    {
      if (_reorderZones)
      {
        if (_reorderArray.Any())
        {
          if (_reorderArray.Count > 1)
          {
            // The question reads, for example, "Reorder the 3 selected zones?"; in Group_Mode the
            // group mode name is lower-cased in its place.
            var type_name = _currentTemplateMode == TemplateMode_Enum.Group_Mode ? TEMPLATE_MODE_GROUP : "Zone";
            var question_result = MessageBox.Show($"Reorder the {_reorderArray.Count} selected {type_name.ToLower()}s?", $"Reorder {type_name}", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            switch (question_result)
            {
              case DialogResult.No:
                break;
              case DialogResult.Yes:
                ApplyItemReorder();
                return;
              default:
                return;
            }
          }

          // Reached after No, or with a single pick, which has nothing to reorder.
          UnselectReorderedZones();
        }

        ChangeMode(ToolMode_Enum.Select_Mode);
        UpdateControls();

        _reorderZones = false;
        return;
      }

      _reorderZones = true;
      UpdateControls();
      ReOrder_ToolStripButton.Enabled = true;

      if (_currentTemplateMode == TemplateMode_Enum.Data_Mode)
      {
        // Only in data mode, and only when the page has fields, are the earlier picks cleared
        // before new ones are collected.
        _dataFieldsOnPage = GetFieldsFromPage(_pageNumber).Count;
        if (_dataFieldsOnPage > 0)
        {
          LoggingNotification.LogInformationAndShowUser("Please click on all fields in the order you want them to be re-numbered", "Click to Re-order");
          _reorderArray.Clear();
        }
      }
      else
      {
        _groupsOnPage = GetGroupsFromPage(_pageNumber).Count;
        if (_groupsOnPage > 0)
        {
          LoggingNotification.LogInformationAndShowUser("Please click on all groups in the order you want them to be re-numbered", "Click to Re-order");
        }
      }
    }

    private void DeleteCurrentPage()
    {
      // A single-page image is never deleted from.
      if (Main_ImageXView.Image.PageCount > 1)
      {
        if (MessageBox.Show("You have asked to delete this template page.\n" + "This should only be done if the page is an attachment page after the end of template pages,\n" + "as it will remove any data, group, omit and rego from the page.\n" + "\nDo you still want to delete the page from the template?", "Delete page?", MessageBoxButtons.YesNo) == DialogResult.Yes)
        {
          Cursor = Cursors.WaitCursor;

          _logger.LogInformation($"Deleting page {_pageNumber} from template image");
          UpdateControls();
          // Every zone type on the page is cleared before the page itself goes, so no
          // configuration entry still refers to it.
          DeleteCurrentPageDataZones();
          DeleteCurrentPageGroupZones();
          DeleteCurrentPageOmitZones();
          DeleteCurrentPageRegoPoints();
          RedrawZones(TemplateMode_Enum.All_Mode, true);

          // page_index holds the 1-based page number: it is passed to ImageX.DeletePage as it is,
          // and minus 1 to remove the template page.
          int page_index = _pageNumber;
          ImageX.DeletePage(ImagXpress_Control, CurrentImagePath,
              page_index);
          _kfi.TemplatePages.RemoveAt(page_index - 1);
          Delete_ToolStripButton.Enabled = false;
          Dimensions_Label.Text = string.Empty;
          UpdateControls();
          ShiftAllElementsToPage(_pageNumber + 1, _pageNumber, true);
          // Math.Min keeps the target within the image's page count; for example, with 2 pages
          // left and _pageNumber 3 it jumps to page 2.
          JumpToPage(Math.Min(Main_ImageXView.Image.PageCount, _pageNumber));

          Cursor = Cursors.Default;
        }
      }
    }

    private void ShowMoveZonesForm()
    {
      // Move mode stays on while the modal dialog is open. The dialog receives this form, which
      // implements IMoveZones, and the mode returns to Select once the dialog closes.
      ChangeMode(ToolMode_Enum.Move_Mode);

      using (var move_zones_form = new MoveZones_Form(_appContext, this, _logger))
      {
        _logger.LogInformation("Opening Move Zones Form");
        move_zones_form.ShowMoveZonesDialog(this);
        ChangeMode(ToolMode_Enum.Select_Mode);
        _logger.LogInformation("Closed Move Zones Form");
      }
    }

    /// <summary>
    /// Shifts the selected elements, or every element when none is selected, by the given pixels;
    /// positive values move down and right. A rectangle at (100, 50, 40, 20) moved down 10 and
    /// right -5 becomes (95, 60, 40, 20). Elements with an empty bounding rectangle are left alone,
    /// and each moved element is written back through ProcessAnnotationMove.
    /// </summary>
    [SuppressMessage("ReSharper", "StringLiteralTypo")]
    public void MoveZones(int down_value, int right_value)
    {
      int selected_elements = SelectedElementCount;

      // Move all elements
      for (int element_index = 0; element_index < CurrentLayer.Elements.Count; element_index++)
      {
        Element element = CurrentLayer.Elements[element_index];
        if (element.Selected || selected_elements == 0)
        {
          if (!element.BoundingRectangle.IsEmpty)
          {
            Rectangle bounding_rectangle = element.BoundingRectangle;
            Rectangle new_rect = new Rectangle(bounding_rectangle.Left
                                               + right_value,
                                               bounding_rectangle.Top
                                               + down_value, bounding_rectangle.Width, bounding_rectangle.Height);

            element.BoundingRectangle = new_rect;

            ProcessAnnotationMove(element);
          }
        }
      }
    }

    /// <summary>
    /// Copies an element's bounding rectangle into the configuration entry its key names, writing
    /// only when it differs. Unkeyed elements are ignored. Omit zones and rego points are looked up
    /// on the current page, and groups go through SaveGroupMembers instead of a direct assignment.
    /// </summary>
    private void ProcessAnnotationMove(Element element)
    {
      string key = element.UserString;

      if (string.IsNullOrEmpty(key))
      {
        return;
      }

      Rectangle element_bounding_rectangle = element.BoundingRectangle;
      // The id is used directly as an index into the list for the key's type.
      int id = GetZoneIDFromZoneText(element.UserString);
      ZoneType zone_type = ZoneKeyToZoneType(key);
      var zone_type_page_index = _pageNumber - 1;

      switch (zone_type)
      {
        case ZoneType.Data_Zone:
          if (!_kfi.Fields[id].Rectangle.Equals(element_bounding_rectangle))
          {
            _kfi.Fields[id].Rectangle = element_bounding_rectangle;
          }

          break;
        case ZoneType.Group_Zone:
          if (!_kfi.OmrGroups[id].Rectangle.Equals(element_bounding_rectangle))
          {
            SaveGroupMembers(_pageNumber, id, element_bounding_rectangle);
          }

          break;
        case ZoneType.Omit_Zone:
          if (!_kfi.TemplatePages[zone_type_page_index].OmitZones[id].Rectangle.Equals(element_bounding_rectangle))
          {
            _kfi.TemplatePages[zone_type_page_index].OmitZones[id].Rectangle = element_bounding_rectangle;
          }

          break;
        case ZoneType.Rego_Point:
          if (!_kfi.TemplatePages[zone_type_page_index].RegistrationPoints[id].Rectangle.Equals(element_bounding_rectangle))
          {
            _kfi.TemplatePages[zone_type_page_index].RegistrationPoints[id].Rectangle = element_bounding_rectangle;
          }

          break;
      }
    }

    /// <summary>
    /// Sends one zone key to the copy method for its type, from the source page to the target page
    /// of source_kfi. An empty key only warns the user, and an unknown type does nothing.
    /// </summary>
    private void DuplicateZone(string zone_key, int source_page_number, int target_page_number, KfiConfiguration source_kfi)
    {
      if (!string.IsNullOrEmpty(zone_key))
      {
        int zone_id = GetZoneIDFromZoneText(zone_key);
        switch (ZoneKeyToZoneType(zone_key))
        {
          case ZoneType.Data_Zone:
            CreateDuplicateDataZone(zone_id, true, 0, 0, source_page_number,
                target_page_number, source_kfi);
            break;
          case ZoneType.Group_Zone:
            CreateDuplicateGroupZone(zone_id, source_page_number, target_page_number,
                true, source_kfi);
            break;
          case ZoneType.Omit_Zone:
            CreateDuplicateOmitZone(zone_id, source_page_number, target_page_number,
                source_kfi);
            break;
          case ZoneType.Rego_Point:
            CreateDuplicateRegoPoint(zone_id, source_page_number, target_page_number,
                source_kfi);
            break;
          default:
            break;
        }
      }
      else
      {
        LoggingNotification.LogWarningAndShowUser("No zones selected for duplication.", "No zones selected");
      }
    }

    private void DuplicateZones()
    {
      KfiDuplicateZones_Form duplicate_form;

      // Defaults for the dialog: copy_from stays 1 if no page with zones is found below.
      int copy_from = 1;
      int copy_to = 2;
      try
      {
        Cursor = Cursors.WaitCursor;
        UseWaitCursor = true;

        ChangeMode(ToolMode_Enum.Duplicate_Mode);
        SelectedZonesForDuplication zones_for_duplication = SelectedZonesForDuplication.AllZones;
        DuplicationZoneTypes duplication_zone_type = DuplicationZoneTypes.None;
        // When the current page is empty it becomes the target, and the source is the last
        // copy-from page or else the first page that has zones. Otherwise the current page is the
        // source, selected zones are offered if any element is selected, and the target is the
        // last copy-to page or else this page.
        if (!PageHasZones(_pageNumber))
        {
          copy_to = _pageNumber;
          _logger.LogDebug($"Last 'Copy From' page: {_lastCopyFromPage}");
          if (_lastCopyFromPage > -1)
          {
            copy_from = _lastCopyFromPage;
          }
          else
          {
            // Pages are checked from 1 upward, and the search stops at the first page with zones.
            for (int count = 1; count <= Main_ImageXView.Image.PageCount; count++)
            {
              _logger.LogInformation($"Checking for annotations on page: {count}");
              if (PageHasZones(count))
              {
                _logger.LogInformation($"Annotations found on page: {count}");
                copy_from = count;
                break;
              }
            }
          }
        }
        else
        {
          copy_from = _pageNumber;

          if (CurrentLayer.Elements.FirstSelected() != null)
          {
            zones_for_duplication = SelectedZonesForDuplication.SelectedZones;
          }
          else
          {
            zones_for_duplication = SelectedZonesForDuplication.AllZones;
          }

          if (_lastCopyToPage > -1)
          {
            copy_to = _lastCopyToPage;
          }
          else
          {
            copy_to = _pageNumber;
          }
        }
        UseWaitCursor = false;
        Cursor = Cursors.Default;
        bool include_unfixed_zones = false;
        string selected_kfi_name = string.Empty;
        DialogResult results;
        using (duplicate_form = new KfiDuplicateZones_Form(_appContext, _logger))
        {
          // The dialog may change every ref value and names the source template through
          // selected_kfi_name; it is disposed before any copying starts.
          results = duplicate_form.ShowKFIDuplicateZonesForm(
              this, _kfi, Main_ImageXView.Image.PageCount,
              ref copy_from, ref copy_to,
              ref zones_for_duplication,
              ref duplication_zone_type,
              ref include_unfixed_zones, out selected_kfi_name);
        }

        if (results == DialogResult.OK)
        {
          Cursor = Cursors.WaitCursor;
          UseWaitCursor = true;

          KfiConfiguration source_kfi;

          // An empty name or this template's own name means copying within the template being
          // edited.
          if (string.IsNullOrEmpty(selected_kfi_name) || selected_kfi_name == _kfi.Name)
          {
            source_kfi = _kfi;
          }
          else
          {
            // Another template is looked up by name in the app configuration, and its page counts
            // are checked before copying.
            source_kfi = _appContext.AppConfig.Kfis[selected_kfi_name];
            if (source_kfi.TemplatePages.Count > 0)
            {
              // This needs at least as many source pages as the 1-based copy_from, e.g. copying
              // page 2 requires at least two source pages.
              if (source_kfi.TemplatePages.Count >= copy_from)
              {
                // The target page must exist in the template being edited; this check is made only
                // when copying from another template.
                if (copy_to > _kfi.TemplatePages.Count)
                {
                  LoggingNotification.LogWarningAndShowUser("The page number specified does not exist in the target template", string.Empty);
                  return;
                }
              }
              else
              {
                LoggingNotification.LogWarningAndShowUser("The page number specified does not exist in the source template", string.Empty);
                return;
              }
            }
            else
            {
              LoggingNotification.LogWarningAndShowUser("No template found in source KFI", string.Empty);
              return;
            }
          }

          BulkCopyZones(copy_from, copy_to,
              zones_for_duplication,
              duplication_zone_type,
              include_unfixed_zones,
              source_kfi);
        }
      }
      catch (Exception ex)
      {
        // Exceptions are logged rather than rethrown; the finally block restores Select mode and
        // the cursor on every exit, including the early returns above.
        _logger.LogError("{ex}", ex);
      }
      finally
      {
        ChangeMode(ToolMode_Enum.Select_Mode);
        UseWaitCursor = false;
        Cursor = Cursors.Default;
      }
    }

    private void BulkCopyZones(int copy_from, int copy_to,
        SelectedZonesForDuplication selected_only,
        DuplicationZoneTypes duplicate_types,
        bool include_unfixed_zones, KfiConfiguration source_kfi)
    {
      try
      {
        // The counts are taken before copying, so the loops only visit entries that existed at the
        // start and copy_from keeps its meaning even when source_kfi is _kfi.
        int source_fields_count = source_kfi.Fields.Count;
        int source_group_count = source_kfi.OmrGroups.Count;
        // These values are remembered so the next DuplicateZones call can offer the same pages.
        _lastCopyFromPage = copy_from;
        _lastCopyToPage = copy_to;
        // Selected-zones mode copies each selected drawn element from the current page, ignoring
        // copy_from.
        if (selected_only == SelectedZonesForDuplication.SelectedZones)
        {
          for (int i = 0; i < CurrentLayer.Elements.Count; i++)
          {
            if (CurrentLayer.Elements[i].Selected)
            {
              DuplicateZone(CurrentLayer.Elements[i].UserString, _pageNumber, copy_to, source_kfi);
            }
          }
        }
        else
        {
          // Each flag is true for AllZones, or for SelectedTypes with its bit set; for example,
          // DataFields | OmitZones copies only fields and omit zones.
          bool do_group_members = (selected_only == SelectedZonesForDuplication.AllZones || (selected_only == SelectedZonesForDuplication.SelectedTypes && (duplicate_types & DuplicationZoneTypes.OMRGroups) == DuplicationZoneTypes.OMRGroups));
          bool do_field_members = (selected_only == SelectedZonesForDuplication.AllZones || (selected_only == SelectedZonesForDuplication.SelectedTypes && (duplicate_types & DuplicationZoneTypes.DataFields) == DuplicationZoneTypes.DataFields));
          bool do_regos = (selected_only == SelectedZonesForDuplication.AllZones || (selected_only == SelectedZonesForDuplication.SelectedTypes && (duplicate_types & DuplicationZoneTypes.RegoPoints) == DuplicationZoneTypes.RegoPoints));
          bool do_omits = (selected_only == SelectedZonesForDuplication.AllZones || (selected_only == SelectedZonesForDuplication.SelectedTypes && (duplicate_types & DuplicationZoneTypes.OmitZones) == DuplicationZoneTypes.OmitZones));
          List<int> do_not_duplicate = new List<int>();
          if (do_group_members)
          {
            for (int i = 0; i < source_group_count; i++)
            {
              if (source_kfi.OmrGroups[i].GroupZonePageNumber == copy_from)
              {
                // The 1-based field numbers listed by each copied group are collected, with a null
                // Members list treated as empty, so the field loop can skip them.
                do_not_duplicate.AddRange(source_kfi.OmrGroups[i].Members ?? new List<int>());
                CreateDuplicateGroupZone(i, copy_from, copy_to, true, source_kfi);
              }
            }
          }

          if (do_field_members)
          {
            for (int i = 0; i < source_fields_count; i++)
            {
              if (source_kfi.Fields[i].ZonePageNumber == copy_from)
              {
                // Unfixed fields, whose four coordinates are all zero, are copied only when
                // include_unfixed_zones is set, and the copy is then moved in the field list.
                if (include_unfixed_zones && !FieldZoneCoordinatesAreDefined(source_kfi.Fields[i]))
                {
                  KfiFieldConfiguration new_field = CreateDuplicateDataZone(i, true, 0, 0, copy_from, copy_to, source_kfi);
                  // The new copy is moved in the template being edited: to its source index
                  // shifted by the fields added so far, kept within the list.
                  int destination_position = Math.Min(Math.Max(i + _kfi.Fields.Count - source_fields_count, 0),
                      _kfi.Fields.Count - 1);
                  // Example with source_kfi as _kfi holding 10 fields, 2 already copied: copying i
                  // = 5 gives 13 fields, so the position is Math.Min(Math.Max(5 + 13 - 10, 0), 12)
                  // = 8.
                  _kfi.MoveField(new_field.Index, destination_position,
                      _logger);
                }
                else
                {
                  // Fields with coordinates are copied unless a copied group lists them; Members
                  // hold 1-based numbers, hence i + 1. Unfixed fields reach this branch only when
                  // include_unfixed_zones is false, and they are skipped.
                  if (FieldZoneCoordinatesAreDefined(source_kfi.Fields[i]))
                  {
                    // don't do duplicate where it's in a group
                    if (!do_group_members
                        || (do_group_members && !do_not_duplicate.Contains(i + 1)))
                    {
                      CreateDuplicateDataZone(i, true, 0, 0, copy_from, copy_to, source_kfi);
                    }
                  }
                }
              }
            }
          }

          // copy_from is 1-based; every rego point and omit zone on that source page is copied
          // when its flag is set.
          int template_page_index = copy_from - 1;
          KfiTemplatePageConfiguration template_page_source_kfi = source_kfi.TemplatePages[template_page_index];
          if (template_page_source_kfi != null)
          {
            if (do_regos)
            {
              int source_template_rego_points_count = template_page_source_kfi.RegistrationPoints.Count;
              for (int i = 0; i < source_template_rego_points_count; i++)
              {
                CreateDuplicateRegoPoint(i, copy_from, copy_to, source_kfi);
              }
            }

            if (do_omits)
            {
              int source_template_omit_zones_count = template_page_source_kfi.OmitZones.Count;
              for (int i = 0; i < source_template_omit_zones_count; i++)
              {
                CreateDuplicateOmitZone(i, copy_from, copy_to, source_kfi);
              }
            }
          }
        }
        // A different target page is shown with JumpToPage; when the target is this page it is
        // redrawn in place.
        if (copy_to != _pageNumber)
        {
          JumpToPage(copy_to);
        }
        else
        {
          RedrawZones(_currentTemplateMode, true);
        }
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
      }
    }

    private bool FieldZoneCoordinatesAreDefined(KfiFieldConfiguration current_field)
    {
      // A field counts as fixed if any edge is non-zero; all four at zero marks it as unfixed.
      return (current_field.ZoneLeft != 0
              || current_field.ZoneTop != 0
              || current_field.ZoneRight != 0
              || current_field.ZoneBottom != 0
      );
    }

    /// <summary>
    /// Does a page have clickable zones from an annotations perspective (not templatepages, omits, regos)?
    /// </summary>
    /// <param name="page_number">1-based page number</param>
    private bool PageHasZones(int page_number)
    {
      try
      {
        _logger.LogInformation($"Searching page {page_number} for annotations");
        // The checks stop at the first non-empty list; on any exception the page is reported as
        // having no zones.
        return GetFieldsFromPage(page_number).Count > 0 || GetGroupsFromPage(page_number).Count > 0 || GetOmitZonesFromPage(page_number).Count > 0 || GetRegoPointsFromPage(page_number).Count > 0;
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
        return false;
      }
    }

    /// <summary>
    /// Shifts copied zones somewhere other than straight directly on top of the original
    /// </summary>
    private Rectangle FindBestDuplicatePosition(Rectangle source_position, int shift_pixels)
    {
      Rectangle dest_rectangle = source_position;
      // All four edges at zero mark an unset position, which is returned unshifted.
      if (source_position.Left == 0 && source_position.Top == 0
                                    && source_position.Right == 0 && source_position.Bottom == 0)
      {
        // source position is not properly set, so don't bother shifting
        return source_position;
      }

      // Shifts right if the moved rectangle still ends inside the image width, otherwise left if
      // the left edge stays above zero, otherwise not at all; the vertical test works the same
      // way. With a shift of 20 on a 1000 x 800 image, edges 970 to 990 move left to 950, and
      // edges 100 to 150 move down to 120.
      if (source_position.Right + shift_pixels < Main_ImageXView.Image.ImageXData.Width)
      {
        _logger.LogDebug("Shifting Duplicate Right");
        dest_rectangle = new Rectangle(dest_rectangle.Left + shift_pixels, dest_rectangle.Top, dest_rectangle.Width, dest_rectangle.Height);
      }
      else if (source_position.Left - shift_pixels > 0)
      {
        _logger.LogDebug("Shifting Duplicate Left");
        dest_rectangle = new Rectangle(dest_rectangle.Left - shift_pixels, dest_rectangle.Top, dest_rectangle.Width, dest_rectangle.Height);
      }

      if (source_position.Bottom + shift_pixels < Main_ImageXView.Image.ImageXData.Height)
      {
        _logger.LogDebug("Shifting Duplicate Down");
        dest_rectangle = new Rectangle(dest_rectangle.Left, dest_rectangle.Top + shift_pixels, dest_rectangle.Width, dest_rectangle.Height);
      }
      else if (source_position.Top - shift_pixels > 0)
      {
        _logger.LogDebug("Shifting Duplicate Up");
        dest_rectangle = new Rectangle(dest_rectangle.Left, dest_rectangle.Top - shift_pixels, dest_rectangle.Width, dest_rectangle.Height);
      }

      return dest_rectangle;
    }

    #endregion Define Zones functions
  }
}
