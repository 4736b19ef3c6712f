/*
 * Routes the zone-definition dialog's toolbar, menu, mouse, keyboard and annotation events into
 * mode changes and zone operations defined elsewhere in the class. A set of shared fields ties the
 * handlers together: _currentToolMode, _currentTemplateMode, _reorderZones, _rubberBandActive,
 * _multiSelecting, _justReordered and _showingModalForm. Mouse down starts a rubber band, mouse
 * move stretches it, and mouse up then selects zones, hands the band to the current tool, or adds
 * a zone. Most handlers finish with UpdateControls so the toolbar reflects the new state. The file
 * also builds the test-result lines for one field, checks minimum zone size, and closes images
 * before releasing the viewing controls.
 */
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Data;
using PriraTor.Core.Imaging;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Core.Recognition.Discovery;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Discovery.UI;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Models;
using PriraTor.Placeholders;
using FluentResults;
using Microsoft.Extensions.Logging;
using MediatR;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;

// ReSharper disable once CheckNamespace
namespace PriraTor.Desktop.Dialogs
{
    internal // ReSharper disable InconsistentNaming
        partial class DefineZones_Form : FenveTia, IMoveZones // ReSharper restore InconsistentNaming
    {
        #region Form Lifecycle Events

        #region Tool Bar Button Events

        /// <summary>
        /// The Add button goes through ChangeToAddMode, while every other tool button here calls
        /// ChangeMode with an explicit ToolMode_Enum value.
        /// </summary>
        private void Add_ToolStripButton_Click(object sender, EventArgs e)
        {
            ChangeToAddMode();
        }

        /// <summary>
        /// The tool mode is set first. Only in Group mode is the group focus then adjusted, and
        /// here it is called with no argument, whereas the reorder path passes true.
        /// </summary>
        private void Select_ToolStripButton_Click(object sender, EventArgs e)
        {
            ChangeMode(ToolMode_Enum.Select_Mode);

            if (_currentTemplateMode == TemplateMode_Enum.Group_Mode)
            {
                AdjustGroupFocus();
            }
        }

        /// <summary>
        /// Ruler mode only switches the tool here. The measuring itself happens in the mouse
        /// handlers, which show the rubber band's width and height while dragging.
        /// </summary>
        private void Ruler_ToolStripButton_Click(object sender, EventArgs e)
        {
            ChangeMode(ToolMode_Enum.Ruler_Mode);
        }

        /// <summary>
        /// Acts on every selected zone at once and leaves the tool mode unchanged. The Delete key
        /// in the image view calls the same method.
        /// </summary>
        private void Delete_ToolStripButton_Click(object sender, EventArgs e)
        {
            DeleteSelectedZones();
        }

        private void Trash_ToolStripButton_Click(object sender, EventArgs e)
        {
            // The mode is set before Trash runs, so _currentToolMode already reads Trash_Mode for
            // the whole of that call.
            ChangeMode(ToolMode_Enum.Trash_Mode);
            Trash();
        }

        private void Deskew_ToolStripButton_Click(object sender, EventArgs e)
        {
            // As with Trash, Deskew_Mode is recorded before DeskewImage runs, so the mode is
            // already current inside that call.
            ChangeMode(ToolMode_Enum.Deskew_Mode);
            DeskewImage();
        }

        private void ReOrder_ToolStripButton_Click(object sender, EventArgs e)
        {
            // Both counts start at zero and only the one matching the current template mode is
            // filled in. In any other template mode both stay zero and none of the branches below
            // run.
            var field_count = 0;
            var group_count = 0;

            // The mode is switched to Reorder before the zones are counted, so the warning
            // branches below must switch it back to Select.
            ChangeMode(ToolMode_Enum.Reorder_Mode);

            if (_currentTemplateMode == TemplateMode_Enum.Data_Mode)
            {
                // Only zones on the page shown in _pageNumber are counted. For example, three data
                // zones give 3, which passes the more-than-one test below.
                field_count = GetFieldsFromPage(_pageNumber).Count;
            }
            else if (_currentTemplateMode == TemplateMode_Enum.Group_Mode)
            {
                group_count = GetGroupsFromPage(_pageNumber).Count;
            }

            // Reordering needs at least two zones of the current kind on this page. With fewer,
            // the user is warned and the tool returns to Select mode.
            if ((_currentTemplateMode == TemplateMode_Enum.Data_Mode && field_count > 1) || (_currentTemplateMode == TemplateMode_Enum.Group_Mode && group_count > 1))
            {
                ChangeMode(ToolMode_Enum.Reorder_Mode);

                if (_currentTemplateMode == TemplateMode_Enum.Group_Mode)
                {
                    AdjustGroupFocus(true);
                }

                // While a reorder is under way, other handlers check _reorderZones: mouse up skips
                // zone creation, moves are undone, and resize handles are not drawn.
                ManuallyReOrderZones();
            }
            else if (_currentTemplateMode == TemplateMode_Enum.Data_Mode)
            {
                LoggingNotification.LogWarningAndShowUser("There are not enough data zones on this page to re-order.",
                                                          string.Empty);

                ChangeMode(ToolMode_Enum.Select_Mode);
            }
            else if (_currentTemplateMode == TemplateMode_Enum.Group_Mode)
            {
                LoggingNotification.LogWarningAndShowUser("There are not enough group zones on this page to re-order.",
                                                          string.Empty);

                ChangeMode(ToolMode_Enum.Select_Mode);
            }

            // Runs on every path, including both warnings, so the toolbar reflects whichever mode
            // ends up active.
            UpdateControls();
        }

        private void ModifyPages_ToolStripButton_Click(object sender, EventArgs e)
        {
            // The mode is recorded before AddRemovePages runs, matching the order used by Trash
            // and Deskew.
            ChangeMode(ToolMode_Enum.ModifyPages_Mode);
            AddRemovePages();
        }

        /// <summary>
        /// The three rotate menu items only record a rotation mode. The image turns later, when the
        /// main part of the Rotate button is clicked and repeats the recorded mode.
        /// </summary>
        private void Rotate90_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangeMode(ToolMode_Enum.Rotate90_Mode);
        }

        private void Rotate180_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangeMode(ToolMode_Enum.Rotate180_Mode);
        }

        private void Rotate270_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangeMode(ToolMode_Enum.Rotate270_Mode);
        }

        private void ZoomIn_ToolStripButton_Click(object sender, EventArgs e)
        {
            // The toolbar and menu zoom commands pass the same factors, 1.25 for in and 0.75 for
            // out.
            ZoomIn(1.25);
        }

        private void ZoomOut_ToolStripButton_Click(object sender, EventArgs e)
        {
            ZoomOut(0.75);
        }

        private void Move_ToolStripButton_Click(object sender, EventArgs e)
        {
            // Opens the move-zones form. The context menu and this button share the method, so
            // both act on the same selection.
            ShowMoveZonesForm();
        }

        private void AdjustOMRZones_ToolStripButton_Click(object sender, EventArgs e)
        {
            // Runs the OMR zone adjustment directly, with no change of tool mode.
            AdjustOMRZones();
        }

        private void AdjustGroupZones_ToolStripButton_Click(object sender, EventArgs e)
        {
            // Runs the group zone adjustment directly. Like the OMR adjustment, it leaves the
            // current tool mode as it is.
            AdjustGroupZones();
        }

        private void Modify_ToolStripButton_Click(object sender, EventArgs e)
        {
            // F4 in the image view calls the same ModifyZone method.
            ModifyZone();
        }

        private void Test_ToolStripButton_Click(object sender, EventArgs e)
        {
            // Runs TestZones on the current template, with no change of tool mode.
            TestZones();
        }

        #endregion

        #region Primary Mouse Events

        private void Main_ImageXView_MouseDown(object sender, MouseEventArgs e)
        {
            // With a zone selected and no reorder in progress, a left click opens that zone's
            // properties and never starts a rubber band.
            if (FirstSelectedElementIndex > -1 && !_reorderZones && e.Button == MouseButtons.Left)
            {
                GetElementProperties();
            }
            else
            {
                // Any leftover band from an earlier drag is cleared before this press is handled,
                // so an old rectangle never carries over into the new drag.
                Main_ImageXView.Rubberband.Clear();

                switch (e.Button)
                {
                    case MouseButtons.Left:

                        // Holding Shift switches to multi-select, which stays on until a valid
                        // rubber band completes on mouse up.
                        if (ModifierKeys == Keys.Shift)
                        {
                            _multiSelecting = true;
                        }

                        // In multi-select a band starts whatever the tool mode is. Otherwise only
                        // Add and Ruler modes start one, and a left press in any other mode does
                        // nothing here.
                        if (_multiSelecting)
                        {
                            _rubberBandActive = true;
                            Main_ImageXView.Rubberband.Enabled = true;
                            // The band is anchored at the press point in view coordinates.
                            // _rubberBandActive tells mouse move and mouse up that there is a band
                            // to track and finish.
                            Main_ImageXView.Rubberband.Start(new Point(e.X, e.Y), false);
                        }
                        else
                        {
                            switch (_currentToolMode)
                            {
                                case ToolMode_Enum.Add_Mode:
                                case ToolMode_Enum.Ruler_Mode:
                                    // The first click after a reorder is consumed without starting
                                    // a rubber band, so finishing a reorder does not also create a
                                    // zone.
                                    if (_justReordered)
                                    {
                                        _justReordered = false;
                                        break;
                                    }

                                    _rubberBandActive = true;
                                    Main_ImageXView.Rubberband.Enabled = true;
                                    Main_ImageXView.Rubberband.Start(new Point(e.X, e.Y), false);
                                    break;
                            }
                        }

                        break;

                    case MouseButtons.Right:

                        // A right click clears the view's own menu items and shows the form's
                        // context strip. The click point is converted to screen coordinates so the
                        // strip opens under the cursor.
                        Main_ImageXView.ContextMenu.MenuItems.Clear();
                        Main_ContextMenuStrip.Show(Main_ImageXView.PointToScreen(new Point(e.Location.X, e.Location.Y)));

                        break;
                }
            }
        }

        private void Main_ImageXView_MouseMove(object sender, MouseEventArgs e)
        {
            // Only left-button drags with an active band are tracked. Moves with no button held,
            // or with the right button, change nothing.
            if (e.Button == MouseButtons.Left)
            {
                if (_rubberBandActive)
                {
                    // The same one-shot flag is cleared here if the mouse moves before the click
                    // handler has consumed it.
                    if (_justReordered)
                    {
                        _justReordered = false;
                        return;
                    }

                    // Stretches the band from its start point to the current pointer position.
                    Main_ImageXView.Rubberband.Update(new Point(e.X, e.Y));

                    // In Ruler mode the live size is shown, for example "W=120px, H=45px" in dark
                    // orange, updating on every move.
                    if (_currentToolMode == ToolMode_Enum.Ruler_Mode)
                    {
                        Dimensions_Label.ForeColor = Color.DarkOrange;
                        Dimensions_Label.Text = $@"W={Main_ImageXView.Rubberband.Dimensions.Width}px, H={Main_ImageXView.Rubberband.Dimensions.Height}px";
                    }
                }
            }
        }

        private void Main_ImageXView_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                // While a modal form is showing, the release does nothing apart from the
                // UpdateControls call in finally.
                if (!_showingModalForm)
                {
                    Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(_logger, $@"Reordering Zones = {_reorderZones}");

                    if (!_reorderZones)
                    {
                        if (_rubberBandActive)
                        {
                            // The flag is cleared before the size checks, so even a zero-size band
                            // ends the drag.
                            _rubberBandActive = false;

                            // A rubber band with zero width or height, such as a plain click, is
                            // cleared without creating or selecting anything.
                            if (Main_ImageXView.Rubberband.Dimensions.Height > 0)
                            {
                                if (Main_ImageXView.Rubberband.Dimensions.Width > 0)
                                {
                                    // Multi-select ends only after a band with area. After a plain
                                    // Shift-click, _multiSelecting stays set and the next press
                                    // starts another band.
                                    if (_multiSelecting)
                                    {
                                        SelectRubberbandedZones();
                                        _multiSelecting = false;
                                    }
                                    else
                                    {
                                        // The finished band goes to ApplyRubberbandAction together
                                        // with the current tool mode, which decides what Add or
                                        // Ruler mode does with the rectangle.
                                        ApplyRubberbandAction(_currentToolMode);
                                    }
                                }
                            }

                            // The band is cleared on every path through this block, whether or not
                            // it was used.
                            Main_ImageXView.Rubberband.Clear();
                        }
                        else
                        {
                            // With no annotation layer there is nothing to add a zone to, so the
                            // click is ignored.
                            if (NotateXpress_Control.Layers.Count > 0)
                            {
                                // When no band was active, a left release in Add mode creates a
                                // zone through AddZone.
                                if (_currentToolMode == ToolMode_Enum.Add_Mode)
                                {
                                    if (e.Button == MouseButtons.Left)
                                    {
                                        AddZone();
                                        // Calling ChangeMode again after adding re-applies the
                                        // current tool, so Add mode stays active for the next
                                        // zone.
                                        ChangeMode(_currentToolMode);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure resets the rubber band state and the cursor, so the next mouse press
                // starts fresh. UpdateControls still runs in the finally block.
                _rubberBandActive = false;
                Cursor = Cursors.Default;

                Microsoft.Extensions.Logging.LoggerExtensions.LogError(_logger, ex, ex.ToString());
            }
            finally
            {
                UpdateControls();
            }
        }

        #endregion

        #region Toolbar Drop Down Button Events

        /// <summary>
        /// Clicking the main part of the button repeats the last rotation mode, and any other mode
        /// rotates by 90 degrees.
        /// </summary>
        private void Rotate_ToolStripButton_ButtonClick(object sender, EventArgs e)
        {
            switch (_currentToolMode)
            {
                case ToolMode_Enum.Rotate90_Mode:

                    RotateImage(Rotations.Rotate_90);

                    break;

                case ToolMode_Enum.Rotate180_Mode:

                    RotateImage(Rotations.Rotate_180);

                    break;

                case ToolMode_Enum.Rotate270_Mode:

                    RotateImage(Rotations.Rotate_270);

                    break;

                default:

                    RotateImage(Rotations.Rotate_90);

                    break;
            }
        }

        private void ObjectType_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changes made while the form is being set up are ignored, so filling the combo box
            // does not switch the template mode.
            if (!_settingUpForm)
            {
                // The combo box text is converted to a template mode, and the toolbar highlight
                // goes back to Select.
                ChangeTemplateMode(TemplateModeFromString(ObjectType_ComboBox.Text));
                SetSelectedToolbarButton(ToolMode_Enum.Select_Mode);
                // A text that converts to TemplateMode_Enum.None leaves the Add button disabled.
                Add_ToolStripButton.Enabled = _currentTemplateMode != TemplateMode_Enum.None;

                UpdateControls();
            }
        }

        #endregion

        #region Zone Events

        private void Main_ImageXView_DoubleClick(object sender, EventArgs e)
        {
            // A double click opens the properties of the current selection, the same call a left
            // press makes when a zone is already selected.
            GetElementProperties();
        }

        private void NotateXpress_Control_AnnotationSelected(object sender, AnnotationSelectedEventArgs e)
        {
            // The element is cast with as, so any annotation that is not a RectangleTool reaches
            // HandleZoneSelection as null.
            HandleZoneSelection(e.Element as RectangleTool);
        }

        private void NotateXpress_Control_AnnotationMoved(object sender, AnnotationMovedEventArgs e)
        {
            if (!_reorderZones)
            {
                // Every selected element in the current layer is processed, not just the one
                // dragged, so moving a multi-selection handles all of its zones. This only happens
                // for the KFI configuration type.
                for (var e_index = 0; e_index < CurrentLayer.Elements.Count; e_index++)
                {
                    var current_element = CurrentLayer.Elements[e_index];

                    // ReSharper disable once MergeSequentialChecks
                    if (current_element.Selected && _configurationType == TemplateConfigurationTypes.KFI_Type)
                    {
                        ProcessAnnotationMove(current_element);
                    }
                }
            }
            else
            {
                // While zones are being reordered, any drag is undone by restoring the rectangle
                // captured beforehand, so the layout cannot shift during the reorder.
                if (!_currentElementRectangle.Equals(e.Element.BoundingRectangle))
                {
                    // This relies on _currentElementRectangle holding the element's rectangle from
                    // before the drag. The event's element is put back to that rectangle.
                    e.Element.BoundingRectangle = _currentElementRectangle;
                }
            }
        }

        #endregion

        #region Form Control Events

        private void Close_Button_Click(object sender, EventArgs e)
        {
            if (_reorderZones)
            {
                // Closing during a reorder asks for confirmation first, and any answer other than
                // Yes keeps the dialog open.
                if (MessageBox.Show(@"Do you want to cancel the re-order?", @"Cancel?", MessageBoxButtons.YesNo) !=
                    DialogResult.Yes)
                {
                    return;
                }
            }

            // Close ends with OK and Finish with Yes, so the caller can tell the two exits apart.
            DialogResult = DialogResult.OK;
            CloseForm();
        }

        private void Finish_Button_Click(object sender, EventArgs e)
        {
            // Finish asks nothing, even during a reorder, unlike Close.
            DialogResult = DialogResult.Yes;
            CloseForm();
        }

        private void NotateXpress_Control_AnnotationEndSelected(object sender, EventArgs e)
        {
            // Refreshes the toolbar once a selection gesture ends, so buttons that depend on the
            // selection are enabled or disabled to match.
            UpdateControls();
        }

        #endregion

        #region Menu Item Events

        private void Duplicate_ToolStripButton_Click(object sender, EventArgs e)
        {
            // The toolbar button and the context menu entry both duplicate through the same
            // DuplicateZones call.
            DuplicateZones();
        }

        private void NextPage_Button_Click(object sender, EventArgs e)
        {
            // true moves forward one page and false, in the Previous handler, moves back.
            MoveToNextPage(true);
        }

        private void PreviousPage_Button_Click(object sender, EventArgs e)
        {
            MoveToNextPage(false);
        }

        private void PageNumber_TextBox_Leave(object sender, EventArgs e)
        {
            // A box holding only spaces counts as empty and is set to "1" before parsing.
            if (string.IsNullOrEmpty(PageNumber_TextBox.Text.Trim()))
            {
                PageNumber_TextBox.Text = @"1";
            }

            // Text that is not a number resets the box to the current page. An empty box has
            // already been set to 1 above.
            if (!int.TryParse(PageNumber_TextBox.Text, out int requested_page))
            {
                // int.TryParse accepts surrounding spaces, so " 3 " parses as 3. A value such as
                // "3a" fails and is replaced with the current page.
                PageNumber_TextBox.Text = _pageNumber.ToString();
            }
            else if (requested_page != _pageNumber)
            {
                // requested_page is only compared here and is not passed on, so ChangePages works
                // from the page it reads itself.
                ChangePages();
            }
        }

        private void PageNumber_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                // On Enter, text that is not a number or a page that cannot be jumped to puts the
                // current page number back in the box.
                if (!int.TryParse(PageNumber_TextBox.Text, out var page_number) || !JumpToPage(page_number))
                {
                    // Also restores the box when JumpToPage returns false, so a rejected page
                    // number never stays on screen.
                    PageNumber_TextBox.Text = _pageNumber.ToString();
                }
            }
            else
            {
                // Every key other than Enter is passed to FormUtil.AllowDigitsOnly along with the
                // sender and event.
                FormUtil.AllowDigitsOnly(sender, e, true);
            }
        }

        private void ZoomIn_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ZoomIn(1.25);
        }

        private void ZoomOut_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ZoomOut(0.75);
        }

        private void Ruler_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangeMode(ToolMode_Enum.Ruler_Mode);
        }

        private void NotateXpress_Control_MenuSelect(object sender, MenuEventArgs e)
        {
            // These IDs must match the IDs used when the NotateXpress context menu items are
            // created.
            switch (e.TopMenuId)
            {
                case 20000:
                    // The panel is given the first selected element's UserString, or null when
                    // nothing is selected.
                    DisplayPropertiesPanel(FirstSelectedElement?.UserString);
                    break;

                case 20001:
                    // The menu deletes only the first selected zone, through DeleteKFIZone. The
                    // Delete key and toolbar button act on all selected zones through
                    // DeleteSelectedZones.
                    DeleteKFIZone(FirstSelectedElement as RectangleTool);
                    break;

                case 20002:
                    DuplicateZones();
                    break;

                case 20003:
                    ShowMoveZonesForm();
                    break;

                case 20004:
                    DuplicateZoneMultipleTimes();
                    break;

                case 20005:
                    SetAlignMode();
                    break;

                case 20006:
                    SetCloningMode(FirstSelectedElement as RectangleTool);
                    break;

                case 20007:
                    ResizeFields();
                    break;
            }
        }

        private void Main_ContextMenuStrip_MouseEnter(object sender, EventArgs e)
        {
            // While the pointer is over the strip it shows the default arrow, whatever the tool
            // cursor is.
            Main_ContextMenuStrip.Cursor = Cursors.Default;
        }

        private void Main_ContextMenuStrip_MouseLeave(object sender, EventArgs e)
        {
            // Leaving the strip re-applies the current tool mode, so the view returns to that
            // tool's settings.
            ChangeMode(_currentToolMode);
        }

        private void Main_ImageXView_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Delete and F4 act on the selection, matching the Delete and Modify toolbar
                // buttons.
                case Keys.Delete:

                    DeleteSelectedZones();

                    break;

                case Keys.F4:

                    ModifyZone();

                    break;

                case Keys.Right:

                    // Ctrl with an arrow key nudges the selected zones by 25. The two arguments
                    // are (vertical, horizontal), as Up gives (-25, 0).
                    if (e.Modifiers == Keys.Control)
                    {
                        MoveZones(0, 25);
                    }
                    else
                    {
                        // A plain Right or Left arrow switches the view between expand-to-image
                        // with vertical scrolling and fit-to-window.
                        if (Main_ImageXView.Visible)
                        {
                            Main_ImageXView.AutoResize = AutoResizeType.CropExpandToImage;
                            Main_ImageXView.ScrollBars = ScrollBars.Vertical;
                        }
                    }

                    break;

                case Keys.Left:

                    if (e.Modifiers == Keys.Control)
                    {
                        // Ctrl+Left gives (0, -25), moving the selected zones 25 to the left.
                        MoveZones(0, -25);
                    }
                    else
                    {
                        if (Main_ImageXView.Visible)
                        {
                            // Switching back does not reset ScrollBars, which the Right arrow set
                            // to vertical.
                            Main_ImageXView.AutoResize = AutoResizeType.CropExpandToViewingWindow;
                        }
                    }

                    break;

                case Keys.Up:

                    if (e.Modifiers == Keys.Control)
                    {
                        MoveZones(-25, 0);
                    }

                    break;

                case Keys.Down:

                    if (e.Modifiers == Keys.Control)
                    {
                        MoveZones(25, 0);
                    }

                    break;

                case Keys.A:

                    // As with the arrows, only Ctrl alone matches, so Ctrl+Shift+A selects
                    // nothing.
                    if (e.Modifiers == Keys.Control)
                    {
                        // Ctrl+A selects every zone by using an area the size of the whole image.
                        SelectZonesInArea(new Rectangle(0, 0,
                                                        Main_ImageXView.Image.ImageXData.Width,
                                                        Main_ImageXView.Image.ImageXData.Height));
                    }

                    break;
            }

        }

        private void Defaults_Button_Click(object sender, EventArgs e)
        {
            switch (_currentTemplateMode)
            {
                case TemplateMode_Enum.Data_Mode:
                    // In Data mode the KFI field form is shown first, and the creation-method
                    // question follows in a separate dialog.
                    ShowKFIFieldForm();

                    int result;

                    using (var msgbxDialog = new CustomMessageBox_Dialog(_appContext, _logger))
                    {
                        var ezBinaryButtons = new List<CustomMessageBox_Dialog.CustomMessageBoxButton<int>>();
                        // Each button carries its result value: Advanced 0, Basic 1, Silent 2 and
                        // Cancel 3. The range check below depends on these numbers.
                        ezBinaryButtons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("Advanced", 0, "", enabled:true));
                        ezBinaryButtons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("Basic", 1, "", enabled: true));
                        ezBinaryButtons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("Silent", 2, "", enabled: true));
                        ezBinaryButtons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("Cancel", 3, "", enabled: true));

                        result = msgbxDialog.ShowCustomMessageBoxDialog(this, "Please select field creation method.", ezBinaryButtons, CustomMessageBox_Dialog.CustomMessageBoxIcons.Question, 0, 3);
                    }

                    _logger.LogInformation(string.Format("Method Selected: {0}", result));

                    // Only Advanced (0), Basic (1) or Silent (2) are stored. Cancel (3), or any
                    // result outside that range, leaves the creation mode unchanged.
                    if (result > -1 && result < 3)
                    {
                        // For example, choosing Basic returns 1, which is stored as the KFI's
                        // ZoneCreationMode.
                        _kfi.ZoneCreationMode = result;
                    }

                    break;

                case TemplateMode_Enum.Group_Mode:
                    // Group mode hands _kfi to the group defaults dialog, which does its editing
                    // there. Any other template mode does nothing.
                    using (var f = new KFI_GroupDefaults_Form(_appContext, _logger))
                    {
                        f.ShowGroupDefaultsDialog(_kfi, this);
                    }

                    break;
            }
        }

        private void Rotate_ToolStripButton_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Items are matched by their display text, so these strings must equal the drop-down
            // item captions exactly or the click is ignored.
            switch (e.ClickedItem.ToString())
            {
                case "Rotate 90 Degrees":
                    // Each item records its mode and rotates at once, so a later click on the main
                    // part of the button repeats the same rotation.
                    ChangeMode(ToolMode_Enum.Rotate90_Mode);
                    RotateImage(Rotations.Rotate_90);
                    break;

                case "Rotate 180 Degrees":
                    ChangeMode(ToolMode_Enum.Rotate180_Mode);
                    RotateImage(Rotations.Rotate_180);
                    break;

                case "Rotate 270 Degrees":
                    ChangeMode(ToolMode_Enum.Rotate270_Mode);
                    RotateImage(Rotations.Rotate_270);
                    break;
            }
        }

        private void Align_ToolStripButton_Click(object sender, EventArgs e)
        {
            SetAlignMode();
        }

        /// <summary>
        /// Cloning starts from the first selected zone. If that element is not a RectangleTool, or
        /// nothing is selected, null is passed.
        /// </summary>
        private void Clone_ToolStripButton_Click(object sender, EventArgs e)
        {
            SetCloningMode(FirstSelectedElement as RectangleTool);
        }

        #endregion

        private void NotateXpress_Control_UserDraw(object sender, UserDrawEventArgs e)
        {
            try
            {
                _logger.LogInformation("Getting Current Element");
                // Only rectangle elements get custom drawing. Any other element goes straight to
                // the finally block.
                if (e.Element is RectangleTool current_element)
                {

                    _logger.LogInformation($@"Current Element = '{current_element.UserString}'");
                    var selected = e.Element.Selected;

                    _logger.LogInformation($@"Current Element Selected = '{selected}'");
                    if (selected)
                    {
                        // The zone type comes from the key held in the element's UserString.
                        var zt = ZoneKeyToZoneType(current_element.UserString);
                        _logger.LogInformation($@"Current Zone Type = '{zt}'");

                        Color c;

                        // Group, Omit and Rego zones each have their own colour. Every other type,
                        // including data zones, uses DATA_COLOUR.
                        switch (zt)
                        {
                            case ZoneType.Group_Zone:
                                c = GROUP_COLOUR;
                                break;

                            case ZoneType.Omit_Zone:
                                c = OMIT_COLOUR;
                                break;

                            case ZoneType.Rego_Point:
                                c = REGO_COLOUR;
                                break;

                            default:
                                c = DATA_COLOUR;
                                break;
                        }

                        _logger.LogDebug("Fetching Graphics");

                        // The Graphics object wraps the device context handle from the event and
                        // is disposed when the using block ends.
                        using (var graph = Graphics.FromHdc((IntPtr)e.HandleDeviceContext))
                        {
                            _logger.LogDebug("Drawing Element");
                            using (var the_pen = new Pen(c))
                            {
                                // The outline uses the position and size given in the event
                                // arguments, not the element's BoundingRectangle.
                                graph.DrawRectangle(the_pen, e.X, e.Y, e.Width, e.Height);
                            }

                            _logger.LogDebug("Setting Element Colour");

                            // A solid background is filled at full opacity, and any other fill
                            // style is drawn at alpha 128, which is half transparent.
                            if (current_element.BackStyle != RectangleBackStyleConstants.rectNoFillBackground)
                            {
                                Color fill_colour;

                                if (current_element.BackStyle == RectangleBackStyleConstants.rectFillSolid)
                                {
                                    fill_colour = current_element.FillColor;
                                }
                                else
                                {
                                    fill_colour = Color.FromArgb(128, current_element.FillColor);
                                }

                                using (var f_brush = new SolidBrush(fill_colour))
                                {
                                    graph.FillRectangle(f_brush, e.X, e.Y, e.Width, e.Height);
                                }
                            }

                            // Resize handles are hidden during a reorder, since zones cannot be
                            // moved then.
                            if (!_reorderZones)
                            {
                                _logger.LogDebug("Drawing Handles");
                                // The handles are drawn around the same rectangle as the outline.
                                DrawHandles(new Rectangle(e.X, e.Y, e.Width, e.Height), graph);
                            }
                        }
                    }
                    else
                    {
                        _logger.LogInformation("Item Not Selected");
                        // When a zone is deselected it goes back to default drawing, so this
                        // custom outline appears only on selected zones.
                        current_element.UserDraw = false;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            finally
            {
                // UpdateControls runs after every custom draw, including when drawing fails.
                UpdateControls();
            }
        }

        private void Resize_ToolStripButton_Click(object sender, EventArgs e)
        {
            // Calls the same ResizeFields method as the context menu's resize entry.
            ResizeFields();
        }

        /// <summary>
        /// Marking the arrow keys as input keys stops focus navigation from taking them, so KeyDown
        /// receives them for nudging and scrolling.
        /// </summary>
        private void Main_ImageXView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:

                case Keys.Down:
                    {
                        e.IsInputKey = true;
                        break;
                    }
                case Keys.Left:

                case Keys.Right:
                    {
                        e.IsInputKey = true;
                        break;
                    }
            }
        }

        private void Main_ImageXView_MouseWheel(object sender, MouseEventArgs e)
        {
            // The wheel delta goes to ScrollZoom unchanged. It is positive when the wheel turns
            // away from the user, usually 120 per notch.
            ScrollZoom(e.Delta);
        }

        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            // Images are closed before their views are disposed, and the viewers are disposed
            // before the ImagXpress control they depend on.
            if (disposing && (components != null))
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(_logger, "Disposing Drarivan Controls and Images");

                // Images are closed before the views are disposed, in the order temporary view,
                // then main view.
                CloseViewedImage(Temp_ImageXView);
                CloseViewedImage(Main_ImageXView);

                Temp_ImageXView.Dispose();
                Main_ImageXView.Dispose();
                NotateXpress_Control.Dispose();
                ImagXpress_Control.Dispose();

                // The designer's components container is disposed last, after the controls above.
                components.Dispose();
            }

            // The base class is disposed on every path, including when disposing is false or there
            // are no components.
            base.Dispose(disposing);
        }

        #endregion

        // ReSharper restore InconsistentNaming

        #region RC Specific Methods

        private (string[] results, int hitCount) GetFieldRecognitionResults(KfiFieldConfiguration current_field)
        {
            // Builds the display lines for one field tested against the current image, plus a hit
            // count. Only OMR can raise the count, and only to 1. The first line is always the
            // recognition type label.
            var results = new List<string>();
            var hit = 0;

            // The image processor stays open for recognition and validation and is disposed only
            // once every line has been built.
            using (var img_processor = new ImageProcessor_Class(ImagXpress_Control, _logger))
            {
                // The current image's page count is used to build the basic document information
                // that recognition needs.
                var page_count = ImageX.NumPages(ImagXpress_Control, CurrentImagePath);

                var doc_summary = KfiManager.CreateBasicDocumentInfo(CurrentImagePath, page_count);

                var kfi_context = BasicKfiContext.FromKfi(_kfi);
                // Fields is indexed by the field's own Index, so that value must match the field's
                // position in the context built from _kfi.
                var field_context = kfi_context.Fields[current_field.Index];

                // Profile and data-source lookup factories are created with this form as the UI
                // context, so any prompts they raise belong to this dialog.
                var profileRepositoryFactory = DiscoveryUIServices.Instance.CreateProfileRepositoryFactoryForUI(_appContext, _logger);
                var connectorUIContext = WinFormsConnectorUIContextFactory.Create(this, _logger);

                var lookupHandlerFactory = _appContext.ConnectorServices
                    .CreateDataSourceLookupHandlerFactory(_placeholderReplacer, connectorUIContext);

                FieldRecognitionResult recog_result = FieldRecognition.PerformRecognitionOnFieldForTesting(
                    img_processor, kfi_context, field_context, doc_summary, _appContext, profileRepositoryFactory,
                    _placeholderReplacer, consolidate_strings: true, lookupHandlerFactory, _eventNotifier,
                    _memoryServices, _logger, 0, false, false);

                // A null errors argument is passed, so only the cleansed text is used here and any
                // validation errors are not collected.
                var validated_result = FieldValidation.ValidateRecognitionValue(kfi_context, field_context, _placeholderReplacer, recog_result.Text, errors: null, _logger);
                // Lines that include validation show the raw recognised text first and the
                // cleansed text after it.
                var validated_text = validated_result.CleansedText;

                // For example, a threshold of 80 with a confidence of 75 gives "Conf Req = 80%"
                // and "<%RE%>Conf Found = 75%", while 80 or more gives an unmarked line.
                if (current_field.RecognitionType == RecognitionTypes.OCR)
                {
                    results.Add("OCR");

                    var conf_req = $@"Conf Req = {current_field.OcrConfidenceThreshold}%";
                    string conf_found;

                    conf_found = "Conf Found = n/a";

                    if (recog_result.Confidence < current_field.OcrConfidenceThreshold)
                    {
                        // The "<%RE%>" prefix marks a line whose found value is below the
                        // threshold, so the result viewer can tell it apart from a passing line.
                        // Keep the marker intact when changing the text.
                        conf_found = $@"<%RE%>Conf Found = {recog_result.Confidence}%";
                    }
                    else
                    {
                        conf_found = $@"Conf Found = {recog_result.Confidence}%";
                    }

                    results.Add(recog_result.Text);
                    results.Add(validated_text);
                    results.Add(conf_req);
                    results.Add(conf_found);
                }
                else if (current_field.RecognitionType == RecognitionTypes.Discovery)
                {
                    results.Add("Discovery");

                    // Discovery is judged against the OCR confidence threshold, not a threshold of
                    // its own.
                    var conf_req = $@"Conf Req = {current_field.OcrConfidenceThreshold}%";
                    string conf_found;

                    // Discovery reports "n/a" when no text came back, so an empty result is never
                    // judged against the threshold. OCR, ICR and MICR have no such guard.
                    conf_found = "Conf Found = n/a";

                    if (!String.IsNullOrEmpty(recog_result.Text))
                    {
                        if (recog_result.Confidence < current_field.OcrConfidenceThreshold)
                        {
                            conf_found = $@"<%RE%>Conf Found = {recog_result.Confidence}%";
                        }
                        else
                        {
                            conf_found = $@"Conf Found = {recog_result.Confidence}%";
                        }
                    }

                    results.Add(recog_result.Text);
                    results.Add(validated_text);
                    results.Add(conf_req);
                    results.Add(conf_found);
                }
                else if (current_field.RecognitionType == RecognitionTypes.ICR)
                {
                    // ICR is judged against IcrConfidenceThreshold. An empty result is still
                    // compared, so a low confidence is marked even when no text came back.
                    results.Add("ICR");

                    var conf_req = $@"Conf Req = {current_field.IcrConfidenceThreshold}%";
                    string conf_found;

                    if (recog_result.Confidence < current_field.IcrConfidenceThreshold)
                    {
                        conf_found = $@"<%RE%>Conf Found = {recog_result.Confidence}%";
                    }
                    else
                    {
                        conf_found = $@"Conf Found = {recog_result.Confidence}%";
                    }

                    results.Add(recog_result.Text);
                    results.Add(validated_text);
                    results.Add(conf_req);
                    results.Add(conf_found);
                }
                else if (current_field.RecognitionType == RecognitionTypes.MICR)
                {
                    // MICR follows the same pattern as ICR, but uses MicrConfidenceThreshold.
                    results.Add("MICR");

                    var conf_req = $@"Conf Req = {current_field.MicrConfidenceThreshold}%";
                    string conf_found;

                    if (recog_result.Confidence < current_field.MicrConfidenceThreshold)
                    {
                        conf_found = $@"<%RE%>Conf Found = {recog_result.Confidence}%";
                    }
                    else
                    {
                        conf_found = $@"Conf Found = {recog_result.Confidence}%";
                    }

                    results.Add(recog_result.Text);
                    results.Add(validated_text);
                    results.Add(conf_req);
                    results.Add(conf_found);
                }
                else if (current_field.RecognitionType == RecognitionTypes.OMR)
                {
                    // OMR lines are: the label, the raw text, the required fill, the found fill
                    // and a verdict. There is no cleansed text line.
                    results.Add("OMR");
                    results.Add(recog_result.Text);

                    // Work out the OMR results - hits and misses
                    results.Add($"Fill Req = {current_field.HitFillMinimumPercentage:00.00}%");

                    // The lower bound is the minimum fill less the questionable band, for example
                    // 50 - 10 = 40. A fill below 40 is a Miss, 50 or above is a Hit, and from 40 up
                    // to 50 falls through to Questionable, which still counts as a hit.
                    if ((decimal)recog_result.FillPercentage < (current_field.HitFillMinimumPercentage - current_field.HitFillQuestionablePercentage))
                    {
                        results.Add($"Fill Found = {recog_result.FillPercentage:00.00}%");
                        results.Add("Miss");
                    }
                    else if ((decimal)recog_result.FillPercentage >= current_field.HitFillMinimumPercentage)
                    {
                        results.Add($"Fill Found = {recog_result.FillPercentage:00.00}%");
                        results.Add("Hit");
                        hit++;
                    }
                    else
                    {
                        // A questionable fill is marked with the same "<%RE%>" prefix as a low
                        // confidence, although it still counts as a hit.
                        results.Add($"<%RE%>Fill Found = {recog_result.FillPercentage:00.00}%");
                        results.Add("Questionable");
                        hit++;
                    }
                }
                else if (current_field.RecognitionType == RecognitionTypes.Barcode)
                {
                    results.Add("BCR");
                    results.Add(recog_result.Text);
                    // The required list comes from the current job's batch header barcode types,
                    // not from settings on the field itself.
                    results.Add($@"BCR Req = {string.Join(", ", BarcodeRecognition.BarcodeNamesFromTypes(SettingsUtil.CurrentJob(_appContext).BatchHeaderBarcodeTypes, _logger))}");
                    // The barcode found is shown without any marker, even when it is not in the
                    // required list.
                    results.Add($@"BCR Found = {recog_result.BarcodeName}");
                }
                else if (current_field.RecognitionType == RecognitionTypes.LMR)
                {
                    // LMR shows only the label, the raw text and the cleansed text, with no
                    // confidence or requirement lines.
                    results.Add("LMR");
                    results.Add(recog_result.Text);
                    results.Add(validated_text);
                }
                else
                {
                    // Any other recognition type yields the single line "NONE", and the hit count
                    // stays 0.
                    results.Add("NONE");
                }
            }

            // The hit count is 1 only for an OMR Hit or Questionable result, and 0 for every other
            // case.
            return (results.ToArray(),hit);
        }

        /// <summary>
        /// A zone counts as valid only when both its width and height reach the minimum, which is
        /// 10 by default, so a 9x200 rectangle is rejected.
        /// </summary>
        private bool IsValidZoneSize(Rectangle zone_area, int minimum_zone_width = 10, int minimum_zone_height = 10)
        {
            // Both limits are inclusive, so a 10x10 rectangle passes and a 10x9 one fails.
            return zone_area.Width >= minimum_zone_width && zone_area.Height >= minimum_zone_height;
        }

        #endregion
    }
}
