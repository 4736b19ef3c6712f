/*
 * Implements the zone editor's operations for deleting the zones on a page or the whole page,
 * re-ordering zones by clicking them, moving zones by pixel offsets, duplicating zones within or
 * between templates, and stepping between pages. On-screen annotation elements in CurrentLayer
 * carry a zone key in UserString, which is turned into a zone type and an index into the _kfi
 * model: Fields and OmrGroups for the whole template, and OmitZones and RegistrationPoints per
 * template page. Page numbers are 1-based while the model lists are 0-based, and group Members
 * hold 1-based field numbers. Duplication runs from DuplicateZones through the options dialog into
 * BulkCopyZones, which calls the CreateDuplicate methods; each of these adds a deep clone to _kfi
 * and draws it only when the target page is the one on screen. _pageNumber, the viewer's page and
 * the copy pages that BulkCopyZones remembers for the next DuplicateZones call are shared by these
 * paths.
 */
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Kfis.UI;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Recognition;
using PriraTor.Settings;
using PriraTor.UI.Wpf.Annotations.Core;
using PriraTor.UI.Wpf.Annotations.Core.Adapters;
using PriraTor.UI.Wpf.Annotations.Core.Interfaces;
using PriraTor.UI.Wpf.Annotations.Core.Mediators;
using PriraTor.UI.Wpf.Annotations.Core.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class DefineZones_Form : FenveTia, IMoveZones
    {
        /////////////
        // METHODS //
        /////////////

        private void DeleteCurrentPageDataZones()
        {
            Cursor = Cursors.WaitCursor;
            _logger.LogInformation("Deleting Current Page Data Zones");

            // We delete in reverse so indexing stays correct during iteration
            for (var field_index = _kfi.Fields.Count - 1; field_index >= 0; field_index--)
            {
                // ZonePageNumber is 1-based like _pageNumber, so only fields on the page being
                // viewed match. With prompting and grid refresh turned on, the helper runs once
                // per matched field. Because the loop goes from the end, deleting index 5 and then
                // index 2 leaves the earlier position untouched by the first deletion.
                if (_kfi.Fields[field_index].ZonePageNumber == _pageNumber)
                {
                    // Display a message with the current data zone number
                    Dimensions_Label.Text = string.Format(@"Deleting data zone #{0}", field_index + 1);
                    // Delete the KFI Field at this index
                    KfiEditorUtil.DeleteFieldWithPrompting(_kfi, field_index, userPrompt: true, refreshFieldsGrid: true, _logger);
                }
            }

            // The loop gives no count of what was removed, so this text is set whether zero or
            // many fields were deleted.
            Dimensions_Label.Text = @"Finished deleting data zones";

            //Call initialise zones to refresh everything
            InitialiseZones();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Removes every OMR group whose zone sits on the current page and, if the user agrees in
        /// group mode, the fields those groups reference. Groups are deleted first and fields
        /// afterwards, so the member numbers read from the groups still refer to field positions
        /// from before any field was removed.
        /// </summary>
        private void DeleteCurrentPageGroupZones()
        {
            Cursor = Cursors.WaitCursor;
            _logger.LogInformation("Deleting Current Page Group Zones");

            // Initialise result as 'No' - to save having to check below
            var user_result = DialogResult.No;

            // If we're in group mode then prompt as to whether the user wants to delete referenced fields
            if (_currentTemplateMode == TemplateMode_Enum.Group_Mode)
            {
                // Outside group mode no question is asked and only the groups go. Choosing Cancel
                // skips every deletion, but the finishing label and the refresh below still run.
                user_result = MessageBox.Show(
                    @"Would you like to delete all referenced OMR fields as well?",
                    string.Empty, MessageBoxButtons.YesNoCancel);
            }

            // We are going to delete the referenced fields in reverse order so we need to collect all the indices for deletion
            // from all the groups first to prevent off by one errors.
            if (user_result != DialogResult.Cancel)
            {
                // Field indexes are gathered across all matching groups and deleted only once the
                // group loop is done, because removing a field while groups are still being read
                // would shift the positions their member numbers point to.
                System.Collections.Generic.List<int> field_deletions = [];

                // Iterate backwards so indexing stays correct during deletion
                for (var group_index = _kfi.OmrGroups.Count - 1; group_index >= 0; group_index--)
                {
                    var current_group = _kfi.OmrGroups[group_index];
                    // GroupZonePageNumber is compared with the 1-based page being viewed.
                    if (current_group.GroupZonePageNumber == _pageNumber)
                    {
                        // Display a message with the current group zone number
                        Dimensions_Label.Text = string.Format(@"Deleting group zone #{0}", group_index + 1);

                        // Collect the field indexes if required
                        if (user_result == DialogResult.Yes)
                        {
                            // Members hold 1-based field numbers, so members {3, 5} become field
                            // indexes {2, 4}.
                            field_deletions.AddRange(current_group.Members.Select(member_number => member_number - 1));
                        }

                        // Delete the KFI OMR Group at this index
                        _kfi.DeleteGroup(group_index, _logger);
                    }
                }

                if (field_deletions.Any())
                {
                    // Two groups can share a field, so duplicates are removed: members {3, 5} and
                    // {5, 7} give 2, 4, 4, 6, which becomes 6, 4, 2. Deleting the same index twice
                    // would remove a second, unrelated field, and the descending order keeps each
                    // lower index pointing at its field while the higher ones are removed.
                    field_deletions = [.. field_deletions.Distinct().OrderByDescending(index => index)];
                    foreach (var index in field_deletions)
                    {
                        // Unlike the data-zone path, these fields are removed through the model
                        // directly, with no per-field prompt.
                        _kfi.DeleteField(index, _logger);
                    }
                }
            }

            Dimensions_Label.Text = @"Finished deleting group zones";

            //Call initialise zones to refresh everything
            InitialiseZones();
            // InitialiseZones alone is not enough here; the redraw with the current template mode
            // repaints the group annotations that remain.
            RedrawZones(_currentTemplateMode, true);
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Works as a toggle. The first call enters re-order mode and tells the user to click zones
        /// in order. The next call ends the mode and decides, from the zones clicked in the
        /// meantime, whether the new order is applied or discarded.
        /// </summary>
        private void ManuallyReOrderZones()
        {
            // _reorderZones is the only thing that tells the first call from the second, so it
            // must be set before UpdateControls reads the form state.
            if (!_reorderZones)
            {
                _reorderZones = true;
                // Update controls
                UpdateControls();

                // The re-order button stays enabled so the user can press it again to finish the
                // sequence.
                ReOrder_ToolStripButton.Enabled = true;

                // Just in case the users clicks on a whole bunch of stuff before we've calculated the counts, calc now.
                if (_currentTemplateMode == TemplateMode_Enum.Data_Mode)
                {
                    // The counts are fetched for the current page at the start, so later clicks
                    // can be compared with how many items are on the page. With no fields or
                    // groups on the page, the mode is still entered but no instruction is shown.
                    _dataFieldsOnPage = GetFieldsFromPage(_pageNumber).Count;
                    if (_dataFieldsOnPage > 0)
                    {
                        LoggingNotification.LogInformationAndShowUser(@"Please click on all fields in the order you want them to be re-numbered", "Click to Re-order");
                        // In data mode the click list is emptied so the new sequence does not
                        // include clicks from an earlier re-order.
                        _reorderArray.Clear();
                    }
                }
                else
                {
                    _groupsOnPage = GetGroupsFromPage(_pageNumber).Count;
                    if (_groupsOnPage > 0)
                    {
                        LoggingNotification.LogInformationAndShowUser(@"Please click on all groups in the order you want them to be re-numbered", "Click to Re-order");
                    }
                }
                // Returning here means the first press only arms the mode; no re-order happens
                // until the button is pressed again.
                return;
            }

            // An empty list means nothing was clicked, so the code goes straight to leaving the
            // mode.
            if (_reorderArray.Any())
            {
                if (_reorderArray.Count > 1)
                {
                    // The same wording serves both modes: the group-mode constant or "Zone",
                    // lower-cased and pluralised in the question.
                    var annotation_description = _currentTemplateMode == TemplateMode_Enum.Group_Mode
                        ? TEMPLATE_MODE_GROUP
                        : "Zone";
                    var result = MessageBox.Show(
                        $@"Reorder the {_reorderArray.Count} selected {annotation_description.ToLower()}s?",
                        "Reorder " + annotation_description,
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    switch (result)
                    {
                        case DialogResult.Yes:
                            // ApplyItemReorder takes over on this path, and the method returns
                            // without changing the tool mode or the flag here.
                            ApplyItemReorder();
                            return;
                        case DialogResult.No:
                            // No discards the clicked order and falls through to leave re-order
                            // mode.
                            UnselectReorderedZones();
                            break;
                        default:
                            // Cancel or closing the box returns while still in re-order mode, so
                            // the user can keep clicking.
                            return;
                    }
                }
                else
                {
                    // A single clicked zone gives no order to apply, so it is unselected and the
                    // mode ends without asking.
                    UnselectReorderedZones();
                }
            }

            // Every path that ends the mode comes here, going back to select mode and clearing the
            // flag so the next press starts a new sequence.
            ChangeMode(ToolMode_Enum.Select_Mode);

            this.UpdateControls();

            _reorderZones = false;
        }

        /// <summary>
        /// Deletes the current page from the template image and from the model, after removing
        /// every data, group, omit and rego zone on that page. The zones go first, while
        /// _pageNumber still names the page they belong to, and only then is the page itself
        /// removed.
        /// </summary>
        private void DeleteCurrentPage()
        {
            // A single-page template is left alone, with no message, so the image always keeps at
            // least one page.
            if (Main_ImageXView.Image.PageCount > 1)
            {
                if (MessageBox.Show("You have asked to delete this template page.\n" +
                                    "This should only be done if the page is an attachment page after the end of template pages,\n" +
                                    "as it will remove any data, group, omit and rego from the page.\n" +
                                    "\nDo you still want to delete the page from the template?", "Delete page?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {

                    Cursor = Cursors.WaitCursor;
                    _logger.LogInformation("Deleting page {0} from template image", _pageNumber);

                    //disable all the zone controls while deletion in progress.
                    UpdateControls();

                    // remove all of the data zones on the current page from the form
                    DeleteCurrentPageDataZones();

                    // remove all of the group zones on the current page from the form
                    DeleteCurrentPageGroupZones();

                    // remove all of the omit zones on the current page from the form
                    DeleteCurrentPageOmitZones();

                    // remove all of the rego zones on the current page from the form
                    DeleteCurrentPageRegoPoints();

                    //Call initialise zones to refresh everything
                    RedrawZones(TemplateMode_Enum.All_Mode, true);

                    // The page number is captured before the image and the model change, and the
                    // same value drives both removals.
                    var current_page = _pageNumber;
                    ImageX.DeletePage(ImagXpress_Control, CurrentImagePath, current_page);
                    // TemplatePages is 0-based, so page 3 of the image is entry 2 of the list.
                    _kfi.TemplatePages.RemoveAt(current_page - 1);
                    Delete_ToolStripButton.Enabled = false;
                    Dimensions_Label.Text = string.Empty;

                    //enable all the zone controls once deletion is complete.
                    UpdateControls();
                    // Called with the page after the deleted one as the source and the deleted
                    // page number as the target, after the page entry has already left
                    // TemplatePages.
                    ShiftAllElementsToPage(_pageNumber + 1, _pageNumber, true);
                    // Math.Min keeps the jump within the image's page count: with three pages,
                    // deleting page 3 gives Min(2, 3) = 2, while deleting page 2 gives Min(2, 2) =
                    // 2, the same page number, so JumpToPage only resets the viewer page.
                    _ = JumpToPage(Math.Min(Main_ImageXView.Image.PageCount, _pageNumber));

                    Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Move mode is active only while the modal move dialog is open, and select mode is
        /// restored once it closes. The form passes itself both as the dialog owner and as the
        /// IMoveZones target whose MoveZones the dialog can call.
        /// </summary>
        private void ShowMoveZonesForm()
        {
            ChangeMode(ToolMode_Enum.Move_Mode);
            using var move_zones_form = new MoveZones_Form(_appContext, _logger);
            _logger.LogInformation("Opening Move Zones Form");
            move_zones_form.ShowMoveZonesDialog(this, this);
            ChangeMode(ToolMode_Enum.Select_Mode);
            _logger.LogInformation("Closed Move Zones Form");
        }

        /// <summary>
        /// Moves the selected zones (or all zones when none are selected) down and to the right by a number of pixels.  Numbers can be either positive or negative.
        /// </summary>
        /// <param name="down_value"></param>
        /// <param name="right_value"></param>
        public void MoveZones(int down_value, int right_value)
        {
            // The count is read once before the loop, so whether anything is selected is decided
            // once for the whole move.
            var selectedElements = SelectedElementCount;

            for (var i = 0; i < CurrentLayer.Elements.Count; i++)
            {
                var element = CurrentLayer.Elements[i];
                // With nothing selected, every element in the layer is moved.
                if (element.Selected || selectedElements == 0)
                {
                    // Elements with an empty bounding rectangle are skipped, so they neither move
                    // nor update the model.
                    if (!element.BoundingRectangle.IsEmpty)
                    {
                        var oldRect = element.BoundingRectangle;
                        // The size stays the same and only the corner moves: with down 10 and
                        // right -5, (100, 200, 50×20) becomes (95, 210, 50×20). Negative values
                        // move up or left.
                        var newRect = new Rectangle(oldRect.Left + right_value, oldRect.Top + down_value, oldRect.Width, oldRect.Height);

                        element.BoundingRectangle = newRect;

                        // Changing the annotation alone would leave the model at the old position;
                        // this writes the new rectangle back to the matching zone.
                        ProcessAnnotationMove(element);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the data, omit, group or rego zone to the specified position
        /// </summary>
        /// <param name="element"></param>
        private void ProcessAnnotationMove(Element element)
        {
            // Elements with no zone key are not tied to a model zone and are ignored.
            var zoneKey = element.UserString;
            if (!string.IsNullOrEmpty(zoneKey))
            {
                var rect = element.BoundingRectangle;
                // The zone text gives an index into the list that matches the zone type: the
                // template-wide Fields or OmrGroups, or the per-page omit and rego lists.
                var zoneID = GetZoneIDFromZoneText(element.UserString);
                var zoneType = ZoneKeyToZoneType(zoneKey);
                // Omit zones and rego points are stored per page, so the 1-based page number
                // becomes a 0-based TemplatePages index.
                var templatePageIndex = _pageNumber - 1;
                switch (zoneType)
                {
                    case ZoneType.Data_Zone:
                        // The model is written only when the rectangle really changed; a zone that
                        // did not move is left untouched.
                        if (_kfi.Fields[zoneID].Rectangle.Equals(rect) == false)
                        {
                            _kfi.Fields[zoneID].Rectangle = rect;
                        }
                        break;
                    case ZoneType.Group_Zone:
                        if (_kfi.OmrGroups[zoneID].Rectangle.Equals(rect) == false)
                        {
                            // Group moves go through SaveGroupMembers with the page, group index
                            // and new rectangle, rather than by setting the group's rectangle
                            // here.
                            SaveGroupMembers(_pageNumber, zoneID, rect);
                        }
                        break;
                    case ZoneType.Omit_Zone:
                        if (_kfi.TemplatePages[templatePageIndex].OmitZones[zoneID].Rectangle.Equals(rect) == false)
                        {
                            _kfi.TemplatePages[templatePageIndex].OmitZones[zoneID].Rectangle = rect;
                        }
                        break;
                    case ZoneType.Rego_Point:
                        if (_kfi.TemplatePages[templatePageIndex].RegistrationPoints[zoneID].Rectangle.Equals(rect) == false)
                        {
                            _kfi.TemplatePages[templatePageIndex].RegistrationPoints[zoneID].Rectangle = rect;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Copies one zone, named by its annotation key, from the source template to a page of the
        /// current template. Data zones are auto-positioned when the copy lands on the same page,
        /// and groups bring their member fields with them. An empty key shows a warning, and a zone
        /// type not listed in the switch does nothing.
        /// </summary>
        private void DuplicateZone(string zone_key, int source_page_number, int target_page_number, KfiConfiguration source_kfi)
        {
            if (!string.IsNullOrEmpty(zone_key))
            {
                var zoneID = GetZoneIDFromZoneText(zone_key);
                var zone_type = ZoneKeyToZoneType(zone_key);
                switch (zone_type)
                {
                    case ZoneType.Data_Zone:
                        // true with zero shifts lets the method pick the offset itself when source
                        // and target pages are the same.
                        CreateDuplicateDataZone(zoneID, true, 0, 0, source_page_number, target_page_number, source_kfi);
                        break;
                    case ZoneType.Group_Zone:
                        // true copies the group's member fields as well, shifted by the same
                        // amount as the group.
                        CreateDuplicateGroupZone(zoneID, source_page_number, target_page_number, true, source_kfi);
                        break;
                    case ZoneType.Omit_Zone:
                        CreateDuplicateOmitZone(zoneID, source_page_number, target_page_number, source_kfi);
                        break;
                    case ZoneType.Rego_Point:
                        CreateDuplicateRegoPoint(zoneID, source_page_number, target_page_number, source_kfi);
                        break;
                }
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser(@"No zones selected for duplication.", @"No zones selected");
            }
        }

        /// <summary>
        /// This function uses form KFI_DuplicateZonesForm to duplicate zones on a page
        /// </summary>
        private void DuplicateZones()
        {
            // Works out sensible default pages and scope, lets the user confirm or change them in
            // the duplication dialog, checks them against the chosen source template, and then
            // runs BulkCopyZones. The finally block restores select mode and the normal cursor on
            // every exit, including the early returns after a failed check.
            KFI_DuplicateZonesForm kfiDuplicateZonesForm = null;

            // The source page stays at 1 if the search below finds no page with zones.
            var copy_from_page = 1;
            var copy_to_page = 2;
            SelectedZonesForDuplication which_zones;
            DuplicationZoneTypes selected_zone_types;
            bool include_unfixed_zones;
            DialogResult result;
            string current_kfi_name;

            try
            {
                Cursor = Cursors.WaitCursor;
                UseWaitCursor = true;

                ChangeMode(ToolMode_Enum.Duplicate_Mode);

                // Set some defaults

                // If no zones exist on current page, copy zones to it from another page.
                if (!PageHasZones(_pageNumber))
                {
                    // An empty current page is treated as the target, so every zone is copied onto
                    // it from another page.
                    copy_to_page = _pageNumber;
                    which_zones = SelectedZonesForDuplication.AllZones;
                    selected_zone_types = DuplicationZoneTypes.None;

                    this._logger.LogDebug("Last 'Copy From' page: {lastCopyFromPage}", _lastCopyFromPage);
                    // If we've not got a copy from page already (perhaps the user is just copying zones from one page to another,
                    // then just loop through all pages until we find one that has zones on it and use that for the copy.
                    if (_lastCopyFromPage > -1)
                    {
                        // A source page remembered from an earlier BulkCopyZones call is reused,
                        // so repeated copies onto new pages keep the same source.
                        copy_from_page = _lastCopyFromPage;
                    }
                    else
                    {
                        // Pages are searched from page 1 upward, and the first page with any zone
                        // is used as the source.
                        for (var i = 1; i <= Main_ImageXView.Image.PageCount; i++)
                        {
                            _logger.LogInformation("Checking for annotations on page: {pageNumber}", i);
                            if (PageHasZones(i))
                            {
                                _logger.LogInformation("Annotations found on page: {pageNumber}", i);
                                copy_from_page = i;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A page that already has zones is the source, and the target defaults to the
                    // page last copied to, or else this same page, which gives offset copies.
                    copy_from_page = _pageNumber;
                    selected_zone_types = DuplicationZoneTypes.None;
                    // The scope depends on whether anything is selected: only selected zones if
                    // any are, otherwise every zone on the page.
                    if (CurrentLayer.Elements.FirstSelected() == null)
                    {
                        which_zones = SelectedZonesForDuplication.AllZones;
                    }
                    else
                    {
                        which_zones = SelectedZonesForDuplication.SelectedZones;
                    }
                    if (_lastCopyToPage > -1)
                    {
                        copy_to_page = _lastCopyToPage;
                    }
                    else
                    {
                        copy_to_page = _pageNumber;
                    }
                }

                // The wait cursor is cleared before the modal dialog so the user gets a normal
                // pointer while choosing options.
                UseWaitCursor = false;
                Cursor = Cursors.Default;

                include_unfixed_zones = false;
                current_kfi_name = string.Empty;

                // Bring up the DuplicateZones form to confirm the zone duplication parameters
                using (kfiDuplicateZonesForm = new KFI_DuplicateZonesForm(_appContext, _logger))
                {
                    // The dialog can change the pages, scope, zone types and unfixed-zone choice
                    // through the ref arguments, and returns the name of the template to copy
                    // from.
                    result = kfiDuplicateZonesForm.ShowKFIDuplicateZonesForm(this, _kfi, Main_ImageXView.Image.PageCount, ref copy_from_page, ref copy_to_page, ref which_zones, ref selected_zone_types, ref include_unfixed_zones, out current_kfi_name);
                }

                if (result == DialogResult.OK)
                {
                    Cursor = Cursors.WaitCursor;
                    UseWaitCursor = true;
                    KfiConfiguration source_kfi;
                    // An empty name or the current template's name means copying within _kfi, and
                    // none of the checks below are needed.
                    if (string.IsNullOrEmpty(current_kfi_name) || current_kfi_name == _kfi.Name)
                    {
                        source_kfi = _kfi;
                    }
                    else
                    {
                        // The other template is looked up by name in the loaded configuration.
                        source_kfi = _appContext.AppConfig.Kfis[current_kfi_name];
                        // For another template, it must have pages, the source page must be within
                        // its page count, and the target page must exist in this template. For
                        // example, copying from page 4 of a 3-page source stops with the
                        // source-page warning.
                        if (source_kfi.TemplatePages.Count > 0)
                        {
                            if (source_kfi.TemplatePages.Count >= copy_from_page)
                            {
                                if (copy_to_page > _kfi.TemplatePages.Count)
                                {
                                    LoggingNotification.LogWarningAndShowUser(@"The page number specified does not exist in the target template", string.Empty);
                                    // Returning here still runs the finally block, so the mode and
                                    // cursor are restored.
                                    return;
                                }
                            }
                            else
                            {
                                LoggingNotification.LogWarningAndShowUser(@"The page number specified does not exist in the source template", string.Empty);
                                return;
                            }
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser(@"No template found in source KFI", string.Empty);
                            return;
                        }
                    }
                    // Copying within the current template skips the checks, so its page numbers
                    // come straight from the dialog.
                    BulkCopyZones(copy_from_page, copy_to_page, which_zones, selected_zone_types, include_unfixed_zones, source_kfi);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, not rethrown, and the finally block still restores the
                // editor state.
                _logger.LogError(ex, "{exString}", ex.ToString());
            }
            finally
            {
                ChangeMode(ToolMode_Enum.Select_Mode);

                UseWaitCursor = false;
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Copies zones from one page of source_kfi onto a page of _kfi, either the zones selected
        /// on screen or whole categories chosen by the flags. Groups are copied before data fields
        /// so group members are not copied twice. Afterwards it either jumps to the target page or
        /// redraws the current one. Errors are logged and not rethrown.
        /// </summary>
        private void BulkCopyZones(int copy_from, int copy_to, SelectedZonesForDuplication selected_only, DuplicationZoneTypes duplicate_types, bool include_unfixed_zones, KfiConfiguration source_kfi)
        {
            try
            {
                int index;

                // The counts are taken before copying; when source_kfi is _kfi, each copy is added
                // to the same lists, and fixed counts stop the loops from copying their own new
                // copies.
                var number_of_fields = source_kfi.Fields.Count;

                var number_of_groups = source_kfi.OmrGroups.Count;

                // These are remembered for the next DuplicateZones call, which uses them as its
                // default pages.
                _lastCopyFromPage = copy_from;
                _lastCopyToPage = copy_to;

                // First we are going to copy only what is selected on the current page.
                if (selected_only == SelectedZonesForDuplication.SelectedZones)
                {
                    // Selected zones always come from the page on screen, whatever copy_from
                    // holds, and are copied one at a time through DuplicateZone.
                    for (var i = 0; i < CurrentLayer.Elements.Count; i++)
                    {
                        if (CurrentLayer.Elements[i].Selected)
                        {
                            DuplicateZone(CurrentLayer.Elements[i].UserString, _pageNumber, copy_to, source_kfi);
                        }
                    }
                }
                else
                {
                    bool copy_data, copy_group, copy_rego, copy_omit;

                    // AllZones turns every category on, and SelectedTypes turns on only the
                    // categories whose bit is set in duplicate_types. Any other value leaves all
                    // four off.
                    copy_data =
                        (selected_only == SelectedZonesForDuplication.AllZones) ||
                        ((selected_only == SelectedZonesForDuplication.SelectedTypes) && ((duplicate_types & DuplicationZoneTypes.Data) != 0));
                    copy_group =
                        (selected_only == SelectedZonesForDuplication.AllZones) ||
                        ((selected_only == SelectedZonesForDuplication.SelectedTypes) && ((duplicate_types & DuplicationZoneTypes.OmrGroup) != 0));
                    copy_rego =
                        (selected_only == SelectedZonesForDuplication.AllZones) ||
                        ((selected_only == SelectedZonesForDuplication.SelectedTypes) && ((duplicate_types & DuplicationZoneTypes.RegistrationPoint) != 0));
                    copy_omit =
                        (selected_only == SelectedZonesForDuplication.AllZones) ||
                        ((selected_only == SelectedZonesForDuplication.SelectedTypes) && ((duplicate_types & DuplicationZoneTypes.OmitZone) != 0));

                    var field_list = new System.Collections.Generic.List<int>();

                    // Groups go first so their member numbers are known before the data fields are
                    // copied.
                    if (copy_group)
                    {
                        for (index = 0; index < number_of_groups; index++)
                        {
                            if (source_kfi.OmrGroups[index].GroupZonePageNumber == copy_from)
                            {
                                // Members are 1-based field numbers, and a null list adds nothing.
                                field_list.AddRange(source_kfi.OmrGroups[index].Members ?? []);
                                CreateDuplicateGroupZone(index, copy_from, copy_to, true, source_kfi);
                            }
                        }
                    }
                    if (copy_data)
                    {
                        for (index = 0; index < number_of_fields; index++)
                        {
                            if (source_kfi.Fields[index].ZonePageNumber == copy_from)
                            {
                                // A field with all-zero coordinates counts as unfixed. It is
                                // copied only when include_unfixed_zones is set, and is then moved
                                // back near its original place in the field order.
                                if (include_unfixed_zones && !FieldZoneCoordinatesAreDefined(source_kfi.Fields[index]))
                                {
                                    var new_field = CreateDuplicateDataZone(index, true, 0, 0, copy_from, copy_to, source_kfi);

                                    // The offset Count - number_of_fields counts the fields added
                                    // so far when copying within _kfi. With 10 source fields and
                                    // 12 now in the list, field 3's copy goes to 3 + 12 - 10 = 5.
                                    // The result is clamped to a valid index, 0 to Count - 1.
                                    var field_position = Math.Min(Math.Max(index + _kfi.Fields.Count - number_of_fields, 0), _kfi.Fields.Count - 1);

                                    _kfi.MoveField(new_field.Index, field_position, this._logger);
                                }
                                else
                                {
                                    //Don't copy any Group members as this is done with the groups if required
                                    if (FieldZoneCoordinatesAreDefined(source_kfi.Fields[index]))
                                    {
                                        //ensure that all referenced group fields are copied if copying groups by default.
                                        if (!copy_group || !field_list.Contains(index + 1))
                                        {
                                            // When groups are being copied, fields that belong to
                                            // a copied group were already copied with it and are
                                            // skipped here; index + 1 matches the 1-based member
                                            // numbers. Unfixed fields never reach this point
                                            // without include_unfixed_zones.
                                            CreateDuplicateDataZone(index, true, 0, 0, copy_from, copy_to, source_kfi);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    //copy omit zones and rego points for current page
                    var page_index = copy_from - 1;
                    // TemplatePages is 0-based, so copy_from - 1 selects the source page.
                    var template_page = source_kfi.TemplatePages[page_index];
                    if (template_page != null)
                    {
                        if (copy_rego)
                        {
                            int number_of_rego_points = template_page.RegistrationPoints.Count;
                            for (var i = 0; i < number_of_rego_points; i++)
                            {
                                // Every rego point on the source page is copied; the on-screen
                                // selection plays no part in this path.
                                CreateDuplicateRegoPoint(i, copy_from, copy_to, source_kfi);
                            }
                        }
                        if (copy_omit)
                        {
                            var number_of_omit_zones = template_page.OmitZones.Count;
                            for (var i = 0; i < number_of_omit_zones; i++)
                            {
                                CreateDuplicateOmitZone(i, copy_from, copy_to, source_kfi);
                            }
                        }
                    }
                }
                //this will jump to the page where zones were copied TO if this isn't the current page
                //or it will redraw the zones on the current page if it is
                if (copy_to != _pageNumber)
                {
                    // Jumping to the target page redraws its zones, including the new copies;
                    // staying on the page only needs a redraw.
                    _ = JumpToPage(copy_to);
                }
                else
                {
                    RedrawZones(_currentTemplateMode, true);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{exString}", ex.ToString());
            }
        }

        private bool FieldZoneCoordinatesAreDefined(KfiFieldConfiguration current_field)
        {
            // A field counts as placed if any edge is non-zero; only a rectangle with all four
            // edges at zero is treated as unfixed.
            return (current_field.ZoneLeft != 0 ||
                    current_field.ZoneTop != 0 ||
                    current_field.ZoneRight != 0 ||
                    current_field.ZoneBottom != 0);
        }

        /// <summary>
        /// Checks if a page has zone annotations
        /// </summary>
        /// <param name="page_number"></param>
        /// <returns></returns>
        private bool PageHasZones(int page_number)
        {
            try
            {
                _logger.LogInformation("Searching page {pageNumber} for annotations", page_number);

                // The page has zones if any of the four kinds has at least one entry on it, and
                // the checks stop at the first that does.
                return GetFieldsFromPage(page_number).Count > 0 ||
                       GetGroupsFromPage(page_number).Count > 0 ||
                       GetOmitZonesFromPage(page_number).Count > 0 ||
                       GetRegoPointsFromPage(page_number).Count > 0;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                // Any error while looking is logged and reported as "no zones", which lets
                // DuplicateZones keep searching other pages.
                return false;
            }
        }

        /// <summary>
        /// Picks where a same-page copy should go so it does not sit exactly on top of its source.
        /// It shifts right by shift_pixels if the right edge stays inside the image width,
        /// otherwise left if the left edge stays above 0, otherwise leaves x alone. The same test
        /// is done down, then up, for y. The size never changes.
        /// </summary>
        private Rectangle FindBestDuplicatePosition(Rectangle source_position, int shift_pixels)
        {
            var dup_position = source_position;

            // Dodgy 0 value rectangle so return the same x/y co-ords
            if (source_position.Left == 0 && source_position.Top == 0 && source_position.Right == 0 && source_position.Bottom == 0)
            {
                // An all-zero rectangle is an unplaced zone, so it is returned as is instead of
                // being shifted.
                return dup_position;
            }

            //move it right if there is room on the right hand side of the page
            if (((source_position.Right + shift_pixels) < Main_ImageXView.Image.ImageXData.Width))
            {
                // Example: with an image 1000 wide and shift 50, a zone from 100 to 180 moves to
                // 150; one from 900 to 980 fails this test (1030) and moves left to start at 850.
                _logger.LogDebug("Shifting Duplicate Right");
                //move it right by default
                dup_position = new Rectangle(dup_position.Left + shift_pixels,
                                                    dup_position.Top,
                                                    dup_position.Width,
                                                    dup_position.Height);
            }
            else
            {
                //otherwise move it left if there is room on the left hand side of the page
                if ((source_position.Left - shift_pixels) > 0)
                {
                    // If neither direction fits, for example on a narrow image, x stays where it
                    // was.
                    _logger.LogDebug("Shifting Duplicate Left");
                    dup_position = new Rectangle(dup_position.Left - shift_pixels, dup_position.Top, dup_position.Width, dup_position.Height);
                }
            }

            //move it down if there is room at the bottom of the page
            if ((source_position.Bottom + shift_pixels) < Main_ImageXView.Image.ImageXData.Height)
            {
                // The vertical test uses the source rectangle, not the one already shifted right,
                // so the two axes are decided separately.
                _logger.LogDebug("Shifting Duplicate Down");
                //move it down by default
                dup_position = new Rectangle(dup_position.Left, dup_position.Top + shift_pixels, dup_position.Width, dup_position.Height);
            }
            else
            {
                //otherwise move it up if there is room at the top of the page
                if ((source_position.Top - shift_pixels) > 0)
                {
                    _logger.LogDebug("Shifting Duplicate Up");
                    dup_position = new Rectangle(dup_position.Left, dup_position.Top - shift_pixels, dup_position.Width, dup_position.Height);
                }
            }
            // The result can be shifted on one axis, both, or neither.
            return dup_position;
        }

        /// <summary>
        /// Shifts by exact amounts with no edge checks; group members use it so they move by the
        /// same offset as their group.
        /// </summary>
        private Rectangle MoveRectangle(Rectangle original_position, int shift_down, int shift_right)
        {
            return new Rectangle(original_position.Left + shift_right,
                                        original_position.Top + shift_down,
                                        original_position.Width,
                                        original_position.Height);
        }

        /// <summary>
        /// Clones one field from source_kfi into _kfi and returns the new field so callers can read
        /// its final Index. A copy on the same page is offset, either automatically or by the given
        /// shifts; a copy on another page keeps the same rectangle.
        /// </summary>
        private KfiFieldConfiguration CreateDuplicateDataZone(int source_field_index, bool auto_position, int shift_down, int shift_right, int source_page_number, int target_page_number, KfiConfiguration source_kfi)
        {

            var current_field = source_kfi.Fields[source_field_index];

            var old_zone_position = current_field.Rectangle;

            Rectangle new_zone_position;

            // Only a copy on the same page needs moving; on another page the same coordinates do
            // not overlap anything.
            if (target_page_number == source_page_number)
            {
                if (auto_position)
                {
                    new_zone_position = FindBestDuplicatePosition(old_zone_position, 50);
                }
                else
                {
                    new_zone_position = MoveRectangle(old_zone_position, shift_down, shift_right);
                }
            }
            else
            {
                // The shift arguments are ignored here, which matches group copies, where the
                // shift is zero when the page changes.
                new_zone_position = old_zone_position;
            }

            var new_field = current_field.DeepClone();
            // The new field starts with the next free index in the current template, which is the
            // end of its field list.
            new_field.Index = _kfi.Fields.Count;
            new_field.Name = CreateDuplicateName(current_field.Name, false, source_kfi);
            new_field.Rectangle = new_zone_position;
            new_field.ZonePageNumber = target_page_number;

            // InsertFieldOnPage adds the field to _kfi.
            this.InsertFieldOnPage(new_field);

            // A field is drawn only when its target page is on screen and it is a valid data zone;
            // otherwise it shows up the next time that page is drawn.
            if ((target_page_number == _pageNumber) && this.IsValidDataZone(new_field))
            {
                // The label uses the 1-based field number, so index 11 shows as Z12.
                this.DrawZone(new_zone_position, $"Z{new_field.Index + 1}", this.DATA_COLOUR);
            }

            return new_field;
        }

        /// <summary>
        /// Builds a name for a copy: " Copy" is added unless the name already contains it, then a
        /// clash with an existing group or field name in source_kfi is resolved with
        /// SuggestNewName. For example, "Surname" becomes "Surname Copy", and if that name exists,
        /// a suggested variant of it is used instead.
        /// </summary>
        private string CreateDuplicateName(string base_name, bool is_group, KfiConfiguration source_kfi)
        {
            var new_name = base_name;
            // Group names are collected by index through GroupNameOrDefault, while field names
            // come from the field list; only the matching kind is checked.
            var existing_names = is_group
                ? Enumerable.Range(0, source_kfi.OmrGroups.Count).Select(source_kfi.GroupNameOrDefault).ToArray()
                : source_kfi.Fields.Names().ToArray();

            // The test is on the text anywhere in the name, so a copy of "Surname Copy" keeps its
            // name and relies on the clash check below.
            if (!new_name.Contains(" Copy"))
            {
                new_name += " Copy";
            }

            if(existing_names.Contains(new_name)) {
                new_name = SettingsItemNameUtil.SuggestNewName(new_name, existing_names);
            }
            return new_name;
        }

        /// <summary>
        /// Clones one group into _kfi, positions it, renames it, and can also copy its member
        /// fields shifted by the same amount. The new member list then refers to the 1-based
        /// numbers of the copied fields rather than the originals.
        /// </summary>
        private void CreateDuplicateGroupZone(int source_group_index, int source_page_number, int target_page_number, bool include_field_members, KfiConfiguration source_kfi)
        {
            var source_group = source_kfi.OmrGroups[source_group_index];
            var old_group_position = source_group.Rectangle;
            var new_group = source_group.DeepClone();
            if (target_page_number == source_page_number)
            {
                // A same-page group copy moves by 100 pixels, more than the 50 used for single
                // zones.
                new_group.Rectangle = FindBestDuplicatePosition(old_group_position, 100);
            }
            else
            {
                new_group.Rectangle = old_group_position;
                // Only a copy to another page has its page number changed; a same-page copy keeps
                // the source page from the clone.
                new_group.GroupZonePageNumber = target_page_number;
            }

            // the source name is read before the insert, which can shift the source group's index
            var source_group_name = source_kfi.GroupNameOrDefault(source_group_index);
            // The group's name is then set through the index that InsertGroupOnPage returns for
            // the new group.
            var new_group_index = InsertGroupOnPage(new_group);

            // Suggest a new name without clashing with the base KFI
            _kfi.UpdateGroupName(new_group_index, CreateDuplicateName(source_group_name, true, source_kfi));

            // Work out the difference
            var shift_down = new_group.Rectangle.Top - old_group_position.Top;
            // The offset is whatever FindBestDuplicatePosition chose, or zero on another page: a
            // group moved from (200, 300) to (300, 400) gives 100 and 100, so a member at (220,
            // 320) lands at (320, 420).
            var shift_right = new_group.Rectangle.Left - old_group_position.Left;

            if (include_field_members == true)
            {
                // New member array
                System.Collections.Generic.List<int> member_array = [];

                // A null member list copies no fields and leaves an empty member list.
                foreach (int member_number in source_group.Members ?? [])
                {
                    // FALSE for Auto-Position - we already have the adjusted positions
                    KfiFieldConfiguration new_field = CreateDuplicateDataZone(member_number - 1, false, shift_down, shift_right, source_page_number, target_page_number, source_kfi);

                    // Members are 1-based, so a new field at index 14 is stored as member 15.
                    member_array.Add(new_field.Index + 1);
                }
                // Save the new member field indices
                new_group.Members = member_array;
            }
        }

        /// <summary>
        /// Clones one omit zone from a page of source_kfi and adds it to the end of the target
        /// page's omit list in _kfi. A same-page copy is shifted by 50 pixels; a copy to another
        /// page keeps its rectangle.
        /// </summary>
        private OmitZoneConfiguration CreateDuplicateOmitZone(int zone_index, int source_page_number, int target_page_number, KfiConfiguration source_kfi)
        {
            var source_zone = source_kfi.TemplatePages[source_page_number - 1].OmitZones[zone_index];
            var target_page = _kfi.TemplatePages[target_page_number - 1];
            var original_rect = source_zone.Rectangle;
            Rectangle new_rect;
            if (target_page_number == source_page_number)
            {
                new_rect = FindBestDuplicatePosition(original_rect, 50);
            }
            else
            {
                new_rect = original_rect;
            }

            var newOmitZone = source_zone.DeepClone();

            newOmitZone.Rectangle = new_rect;

            target_page.OmitZones.Add(newOmitZone);

            // The zone is drawn only when its page is on screen and the edge sum is positive, so
            // an all-zero zone is stored but not drawn.
            if ((target_page_number == _pageNumber) && (newOmitZone.Left + newOmitZone.Top + newOmitZone.Right + newOmitZone.Bottom) > 0)
            {
                // The label number is the list count after the add, which is the 1-based number of
                // the new zone.
                DrawZone(new_rect, $"O{target_page.OmitZones.Count}", OMIT_COLOUR);
            }

            return newOmitZone;
        }

        /// <summary>
        /// Clones one registration point in the same way as an omit zone: offset by 50 on the same
        /// page, unchanged on another page, added to the end of the target page's rego list in
        /// _kfi.
        /// </summary>
        private void CreateDuplicateRegoPoint(int point_index, int source_page_number, int target_page_number, KfiConfiguration source_kfi)
        {
            var source_point = source_kfi.TemplatePages[source_page_number - 1].RegistrationPoints[point_index];
            var original_rect = source_point.Rectangle;
            var target_page = _kfi.TemplatePages[target_page_number - 1];

            var newRegoPoint = source_point.DeepClone();
            if (target_page_number == source_page_number)
            {
                newRegoPoint.Rectangle = FindBestDuplicatePosition(original_rect, 50);
            }
            else
            {
                newRegoPoint.Rectangle = original_rect;
            }

            target_page.RegistrationPoints.Add(newRegoPoint);

            // Drawn only when the target page is on screen and the edges do not all sum to zero;
            // the label uses the new 1-based count.
            if (target_page_number == _pageNumber && (newRegoPoint.Left + newRegoPoint.Top + newRegoPoint.Right + newRegoPoint.Bottom) > 0)
            {
                DrawZone(newRegoPoint.Rectangle, $"R{target_page.RegistrationPoints.Count}", REGO_COLOUR);
            }
        }

        /// <summary>
        /// Moves one page forward or back after dealing with unsaved edits to the page image. The
        /// current number is read back from the page text box before stepping, and JumpToPage does
        /// nothing if the step goes past either end, for example back from page 1 to 0.
        /// </summary>
        private void MoveToNextPage(bool direction_forward)
        {
            try
            {
                if (_templateImageModified)
                {
                    // When _promptToSaveTemplate is false, changes are saved without asking; once
                    // saved, asking is turned back on for later edits.
                    if (!_promptToSaveTemplate ||
                        MessageBox.Show("Do you want to save the changes you've made to the current template page image?", "Save Changes?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        SaveTemplatePageImageChanges();
                        LoadImageToViewer(Rotations.Rotate_None);
                        _promptToSaveTemplate = true;
                    }
                    else
                    {
                        // Declined changes are thrown away: the viewer is hidden while the
                        // rotation is reset and, when a working copy exists, the original image is
                        // copied over it and reloaded.
                        Main_ImageXView.Visible = false;
                        if (string.IsNullOrEmpty(_tempImageFilePath))
                        {
                            ResetDocumentRotation(false);
                        }
                        else
                        {
                            ResetDocumentRotation(true);
                            CloseViewedImage(Main_ImageXView);
                            // The viewed image is closed first, so the working file is not open in
                            // the viewer while it is overwritten.
                            File.Copy(_imageFilePath, _tempImageFilePath, true);
                            LoadImageToViewer(Rotations.Rotate_None);
                        }

                        Main_ImageXView.Visible = true;
                    }
                }
                // The flag is cleared on every path, whether the changes were saved or thrown
                // away.
                _templateImageModified = false;

                var page_to_find = direction_forward ? 1 : -1;
                _processingPageMove = true;
                NextPage_Button.Enabled = false;
                PreviousPage_Button.Enabled = false;
                // int.Parse throws on text that is not a number, which lands in the catch block
                // and turns both buttons back on.
                _pageNumber = int.Parse(PageNumber_TextBox.Text);
                // The navigation buttons stay off during the jump; _processingPageMove is raised
                // only while JumpToPage runs.
                _ = JumpToPage(_pageNumber + page_to_find);
                _processingPageMove = false;
            }
            catch (Exception ex)
            {
                // Both buttons are turned back on here so an error does not leave the user unable
                // to change page.
                NextPage_Button.Enabled = true;
                PreviousPage_Button.Enabled = true;
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Sets the ImagXPress_Control to a given page number, clears any current zones and redraws any found zone tags for that page based on the current setting
        /// </summary>
        /// <param name="page_number"></param>
        /// <returns></returns>
        private bool JumpToPage(int page_number)
        {
            // Returns true only when it switched to a different page that is within range. A
            // request for the page already shown only re-checks the viewer's page and returns
            // false, even when a corrective jump is made through a recursive call.
            try
            {
                if (Main_ImageXView.Image.PageCount > 0)
                {
                    // Need to redraw zones for the current view if the page number is changing.
                    if (page_number != _pageNumber)
                    {
                        // A different but out-of-range page, such as 0 or one past the end, is
                        // refused without changing anything.
                        if (page_number > 0 && page_number <= Main_ImageXView.Image.PageCount)
                        {
                            _pageNumber = page_number;
                            Main_ImageXView.Image.Page = page_number;
                            PageNumber_TextBox.Text = page_number.ToString();

                            //enable the required controls
                            AddRemovePages_ToolStripButton.Enabled = true;

                            // Zones are redrawn only on a real page change, after _pageNumber is
                            // updated, so the zones drawn belong to the new page.
                            RedrawZones(_currentTemplateMode, true);

                            UpdatePageNavigation();
                            return true;
                        }
                        return false;
                    }
                    // This branch runs only when page_number equals _pageNumber, so it catches a
                    // current page that no longer exists, for example after pages were removed.
                    if (page_number > Main_ImageXView.Image.PageCount)
                    {
                        _logger.LogWarning("Specified page was higher than the document page count. Setting viewer to last page in document.");
                        // The recursive call asks for a different page from the current one, so it
                        // takes the full switching path above.
                        JumpToPage(Main_ImageXView.Image.PageCount);
                    }
                    else if (page_number < 1)
                    {
                        _logger.LogWarning("Specified page was invalid. Setting viewer to page 1.");
                        JumpToPage(1);
                    }
                    else
                    {
                        // The viewer is set back to the current page without redrawing its zones.
                        Main_ImageXView.Image.Page = page_number;
                    }
                }
                // Reached when the image has no pages or after the same-page handling; the caller
                // gets false either way.
                return false;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }
    }
}
