/*
 * Backs the zone-definition dialog's tool and template modes, zone property dialogs, right-click
 * menu, saved view state, group membership and page-image saving. Zone keys are a type letter
 * followed by a 1-based number: ZoneKeyToZoneType reads the letter, GetZoneIDFromZoneText turns
 * the number into a zero-based index, and ZoneTypeToString supplies the letter for a template
 * mode. The methods share the form's mode fields (_currentToolMode, _currentTemplateMode,
 * _contextMode) and the loaded template in _kfi. The flags _showingModalForm and
 * _changingTemplateMode make a nested call a no-op while the outer call is still running.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.ApplicationContext;
using PriraTor.Configuration.Models;
using PriraTor.Core;
using PriraTor.Core.Abstractions.Common;
using PriraTor.Core.Common;
using PriraTor.Core.Data.KeyedValue;
using PriraTor.Core.Data.Memory;
using PriraTor.Core.Extensions;
using PriraTor.Core.Images;
using PriraTor.Core.IO;
using PriraTor.Core.Primitives.Vector2;
using PriraTor.Core.Settings;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Images.Drarivan.Converters;
using PriraTor.Placeholders;
using PriraTor.Windows.Native;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Events;
using PriraTor.Dialogs;
using PriraTor.Images.Drarivan;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class DefineZones_Form : FenveTia, IMoveZones
    {
        #region Private Functions

        /// <summary>
        /// Records the chosen tool mode and syncs every toolbar button and rotate menu item to it,
        /// then lets UpdateControls refresh enablement from the new state.
        /// </summary>
        private void SetSelectedToolbarButton(ToolMode_Enum tool_mode)
        {
            _currentToolMode = tool_mode;
            // Cleared first so that only the switch below can check it; any mode outside the
            // select family leaves it unchecked.
            Select_ToolStripButton.Checked = false;

            // Those modes are also part of select mode
            switch (tool_mode)
            {
                // Select, Edit, Test and Modify all count as select mode, so _currentToolMode is
                // stored as Select_Mode for each of them. For Test_Mode this means the Select and
                // Test buttons are both checked while the field holds Select_Mode.
                case ToolMode_Enum.Select_Mode:
                case ToolMode_Enum.Edit_Mode:
                case ToolMode_Enum.Test_Mode:
                case ToolMode_Enum.Modify_Mode:
                {
                    Select_ToolStripButton.Checked = true;
                    _currentToolMode = ToolMode_Enum.Select_Mode;
                    break;
                }
            }

            // These checks compare against the tool_mode argument, not _currentToolMode, so the
            // Properties and Test buttons still show as checked even though the stored mode has
            // been collapsed to Select_Mode.
            Add_ToolStripButton.Checked = (tool_mode == ToolMode_Enum.Add_Mode);
            Ruler_ToolStripButton.Checked = (tool_mode == ToolMode_Enum.Ruler_Mode);
            Delete_ToolStripButton.Checked = (tool_mode == ToolMode_Enum.Delete_Mode);
            AddRemovePages_ToolStripButton.Checked = (tool_mode == ToolMode_Enum.ModifyPages_Mode);
            Rotate90_ToolStripMenuItem.Checked = (tool_mode == ToolMode_Enum.Rotate90_Mode);
            Rotate180_ToolStripMenuItem.Checked = (tool_mode == ToolMode_Enum.Rotate180_Mode);
            Rotate270_ToolStripMenuItem.Checked = (tool_mode == ToolMode_Enum.Rotate270_Mode);
            Move_ToolStripButton.Checked = (tool_mode == ToolMode_Enum.Move_Mode);
            AdjustOMRZones_ToolStripButton.Checked = (tool_mode == ToolMode_Enum.AdjustOMR_Mode);
            AdjustGroupZones_ToolStripButton.Checked = (tool_mode == ToolMode_Enum.AdjustGroup_Mode);
            Properties_ToolStripButton.Checked = (tool_mode == ToolMode_Enum.Modify_Mode);
            Test_ToolStripButton.Checked = (tool_mode == ToolMode_Enum.Test_Mode);
            ReOrder_ToolStripButton.Checked = (tool_mode == ToolMode_Enum.Reorder_Mode);

            // Runs last so UpdateControls sees the stored mode and the button checks already in
            // place.
            UpdateControls();
        }

        /// <summary>
        /// Opens the field settings dialog for the field at the zero-based index current_field and
        /// returns its result. It returns Cancel without showing anything when another modal form
        /// opened through this guard is still up.
        /// </summary>
        private DialogResult ShowKFIFieldForm(int current_field)
        {
            var result = DialogResult.Cancel;

            if (!_showingModalForm)
            {
                _logger.LogInformation("Showing KFI Field Form");

                // Set before the dialog opens so that a second request raised while it is open,
                // such as another double-click on a zone, falls through and returns Cancel.
                _showingModalForm = true;

                // The window effect is disposed after the field form, when both using blocks end,
                // so the effect covers the whole time the dialog is open.
                using (new TransparentWindowEffect(Handle))
                using (var kfi_field_form = new KFI_Field_Form(_appContext, _eventNotifier, _memoryServices, _logger))
                {
                    var create_data_count = false;
                    // The bitmap tab is offered only when editing a whole template, not a single
                    // field.
                    var showBmpTabPage = (_configurationType == TemplateConfigurationTypes.KFI_Type);

                    // _debugImageFilePath is passed by reference, so a path chosen inside the
                    // dialog is kept on this form for later dialogs, such as the registration
                    // point editor.
                    result = kfi_field_form.ShowKfiFieldSettings(this, showBmpTabPage, _kfi, 
                        current_field, ref _debugImageFilePath, ref create_data_count, 
                        _placeholderReplacer, _itemProgressFactory, _activeViewerDocument);

                }

                _showingModalForm = false;
            }

            _logger.LogInformation($"KFI Field Result: {result}");

            return result;
        }

        /// <summary>
        /// Maps the object-type combo text back to a template mode. Any text that matches none of
        /// the listed constants, including the "all" constant and an empty string, falls to
        /// All_Mode.
        /// </summary>
        private TemplateMode_Enum TemplateModeFromString(string template_mode_name)
        {
            switch (template_mode_name)
            {
                case TEMPLATE_MODE_DATA:
                    return TemplateMode_Enum.Data_Mode;
                case TEMPLATE_MODE_GROUP:
                    return TemplateMode_Enum.Group_Mode;
                case TEMPLATE_MODE_OMIT:
                    return TemplateMode_Enum.Omit_Mode;
                case TEMPLATE_MODE_REGO:
                    return TemplateMode_Enum.Rego_Mode;
                case TEMPLATE_MODE_GRID:
                    return TemplateMode_Enum.Grid_Mode;
                default:
                    return TemplateMode_Enum.All_Mode;
            }
        }

        /// <summary>
        /// Switches the zone type being edited: it clears the status labels, sets toolbar
        /// enablement and the label colour for the mode, writes the mode's name into the
        /// object-type combo, and redraws the zones for that mode.
        /// </summary>
        private void ChangeTemplateMode(TemplateMode_Enum template_mode)
        {
            // Guards against re-entry, so a call made while a switch is in progress, for example
            // from a handler fired by setting ObjectType_ComboBox.Text below, does nothing.
            if (_changingTemplateMode == false)
            {
                _changingTemplateMode = true;

                Zone_Label.Text = string.Empty;
                Dimensions_Label.BackColor = Color.Transparent;
                Dimensions_Label.Text = string.Empty;

                // Reset for all modes
                Move_ToolStripButton.Enabled = false;
                // These four buttons are disabled for every mode first, and each case below turns
                // back on only the ones it supports.
                AdjustOMRZones_ToolStripButton.Enabled = false;
                AdjustGroupZones_ToolStripButton.Enabled = false;
                Test_ToolStripButton.Enabled = false;
                // Properties is disabled for omit zones and whenever the dialog edits a single
                // field.
                Properties_ToolStripButton.Enabled = (template_mode != TemplateMode_Enum.Omit_Mode && _configurationType != TemplateConfigurationTypes.KFI_Field_Type);

                switch (template_mode)
                {
                    case TemplateMode_Enum.Data_Mode:
                    {
                        // Add_ToolStripButton and ReOrder_ToolStripButton are not part of the
                        // reset above; each case sets them itself.
                        Test_ToolStripButton.Enabled = true;
                        Test_ToolStripButton.ToolTipText = "Test all data zones";
                        ReOrder_ToolStripButton.Enabled = true;
                            
                        Zone_Label.ForeColor = DATA_COLOUR;

                        // In data mode, moving zones is only offered when the whole template is
                        // being edited.
                        Move_ToolStripButton.Enabled = (_configurationType == TemplateConfigurationTypes.KFI_Type);
                        AdjustOMRZones_ToolStripButton.Enabled = true;
                        Add_ToolStripButton.Enabled = true;
                        // Defaults follows the combo's enabled state in data and group modes and
                        // is off in every other mode.
                        Defaults_Button.Enabled = ObjectType_ComboBox.Enabled;
                        ObjectType_ComboBox.Text = TEMPLATE_MODE_DATA;
                        break;
                    }

                    case TemplateMode_Enum.Group_Mode:
                    {
                        Test_ToolStripButton.Enabled = true;
                        Test_ToolStripButton.ToolTipText = "Test all group zones";
                        ReOrder_ToolStripButton.Enabled = true;

                        Zone_Label.ForeColor = Color.Black;

                        AdjustOMRZones_ToolStripButton.Enabled = true;
                        AdjustGroupZones_ToolStripButton.Enabled = true;
                        Add_ToolStripButton.Enabled = true;
                        Defaults_Button.Enabled = ObjectType_ComboBox.Enabled;
                        ObjectType_ComboBox.Text = TEMPLATE_MODE_GROUP;
                        break;
                    }

                    case TemplateMode_Enum.Omit_Mode:
                    {
                        ReOrder_ToolStripButton.Enabled = false;
                        Zone_Label.ForeColor = OMIT_COLOUR;

                        Add_ToolStripButton.Enabled = true;
                        Defaults_Button.Enabled = false;
                        ObjectType_ComboBox.Text = TEMPLATE_MODE_OMIT;
                        break;
                    }

                    case TemplateMode_Enum.Rego_Mode:
                    {
                        Test_ToolStripButton.Enabled = true;
                        Test_ToolStripButton.ToolTipText = "Test all registration points";
                        ReOrder_ToolStripButton.Enabled = false;

                        Zone_Label.ForeColor = REGO_COLOUR;

                        Move_ToolStripButton.Enabled = true;
                        Add_ToolStripButton.Enabled = true;
                        Defaults_Button.Enabled = false;
                        ObjectType_ComboBox.Text = TEMPLATE_MODE_REGO;
                        break;
                    }

                    // Grid mode sets neither Add_ToolStripButton nor ReOrder_ToolStripButton, so
                    // both keep whatever state the previous mode left them in.
                    case TemplateMode_Enum.Grid_Mode:
                    {
                        Zone_Label.ForeColor = Color.DarkOrange;
                        Defaults_Button.Enabled = false;
                        ObjectType_ComboBox.Text = TEMPLATE_MODE_GRID;
                        break;
                    }

                    // All_Mode shows every zone type together, so adding is disabled because a new
                    // zone would have no single type. Move stays available.
                    case TemplateMode_Enum.All_Mode:
                    {
                        Zone_Label.ForeColor = DATA_COLOUR;
                        Add_ToolStripButton.Enabled = false;
                        Defaults_Button.Enabled = false;
                        Move_ToolStripButton.Enabled = true;
                        ObjectType_ComboBox.Text = TEMPLATE_MODE_ALL;
                        break;
                    }
                }

                // RedrawZones runs while _currentTemplateMode still holds the previous mode, and
                // the field is updated only after the redraw.
                RedrawZones(template_mode, false);

                _currentTemplateMode = template_mode;
                _changingTemplateMode = false;
            }
        }

        /// <summary>
        /// Opens the editor that matches a zone key's type letter, then reselects that zone on the
        /// current layer. It does nothing for an empty key or while zones are being reordered. Omit
        /// and unknown zones open no dialog but are still reselected.
        /// </summary>
        private void DisplayPropertiesPanel(string zone_key)
        {
            if (!String.IsNullOrEmpty(zone_key) && !_reorderZones)
            {
                // Zone keys are 1-based, so "R2" gives zone_id 1 here.
                var zone_id = GetZoneIDFromZoneText(zone_key);
                var zone_type = ZoneKeyToZoneType(zone_key);

                switch (zone_type)
                {
                    case ZoneType.Data_Zone:
                        ShowKFIFieldForm(zone_id);
                        break;

                    case ZoneType.Group_Zone:
                    {
                        using (var kfi_omr_group_form = new KFI_OMRGroup_Form(_appContext, _logger))
                        {
                            kfi_omr_group_form.ShowOmrGroupDialog(this, _kfi, zone_id);
                        }
                        break;
                    }

                    case ZoneType.Rego_Point:
                    {
                        using (var kfi_regopoint_form = new KFI_RegoPoint_Form(_appContext, _eventNotifier, _logger))
                        {
                            var page_number = _pageNumber;
                            // _pageNumber is 1-based and TemplatePages is zero-based; page 1 reads
                            // TemplatePages[0].
                            var query_config = _kfi.TemplatePages[page_number - 1];
                            // The editor works on a deep copy, so cancelling leaves the stored
                            // registration point untouched.
                            var zprefref = query_config.RegistrationPoints[zone_id].DeepClone();

                            int current_point = 0;
                            if (kfi_regopoint_form.ShowRegoPointEditor(
                                    this,
                                    page_number,
                                    _kfi,
                                    query_config,
                                    zprefref,
                                    zone_id,
                                    _itemProgressFactory,
                                    _placeholderReplacer,
                                    _debugImageFilePath,
                                    false,
                                    ref current_point) == DialogResult.OK)
                            {
                                // The copy replaces the original only when the editor returns OK.
                                query_config.RegistrationPoints[zone_id] = zprefref;
                            }
                        }
                        break;
                    }
                }

                // Reselect the edited region once its properties are closed
                if (CurrentLayerIndex != -1)
                {
                    // Looks up the element whose UserString equals the key, because a dialog may
                    // leave the original region deselected. Nothing is selected when no element
                    // matches or when there is no current layer.
                    var current_region = CurrentLayer.Elements.Cast<Element>().FirstOrDefault(el => el.UserString == zone_key);

                    if (current_region?.Selected == false)
                    {
                        current_region.Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Leaves the annotation control in Edit mode whatever mode it was in before, because the
        /// toggle always ends on Edit.
        /// </summary>
        private void ReleasePendingMouseEvents()
        {
            // Switch to interactive mode, then back again so any previously entered mouse events (e.g. click) stop hanging
            NotateXpress_Control.InteractMode = AnnotationMode.Interactive;
            NotateXpress_Control.InteractMode = AnnotationMode.Edit;
        }

        /// <summary>
        /// Gives the key prefix letter for a template mode, the reverse of ZoneKeyToZoneType. Grid
        /// and All modes have no letter, so they log a warning and return an empty string.
        /// </summary>
        private string ZoneTypeToString(TemplateMode_Enum mode_type)
        {
            switch (mode_type)
            {
                case TemplateMode_Enum.Data_Mode:
                    return "Z";
                case TemplateMode_Enum.Group_Mode:
                    return "G";
                case TemplateMode_Enum.Omit_Mode:
                    return "O";
                case TemplateMode_Enum.Rego_Mode:
                    return "R";
                default:
                    _logger.LogWarning("ZoneTypeToString - Invalid zone type: " + Enum.GetName(typeof(TemplateMode_Enum), mode_type));
                    return string.Empty;
            }
        }

        /// <summary>
        /// Rebuilds the annotation control's right-click menu for the first selected element and
        /// the current context mode. With no selection, or an element with an empty UserString, the
        /// menu is left exactly as it was.
        /// </summary>
        private void UpdateContextMenu()
        {
            var selected_element = FirstSelectedElement;
            var current_zone_type = selected_element?.UserString;

            if (!String.IsNullOrEmpty(current_zone_type))
            {
                var zone_type = ZoneKeyToZoneType(current_zone_type);

                if (zone_type != ZoneType.Unknown)
                {
                    switch (_contextMode)
                    {
                        case ContextMode_Enum.Normal_Mode:
                            // Normal mode adds the four items that every zone type offers.
                            NotateXpress_Control.MenuAddItem(MenuType.Context, AnnotationTool.NoTool, 20000, 0, "Properties", 0, 0);
                            NotateXpress_Control.MenuAddItem(MenuType.Context, AnnotationTool.NoTool, 20001, 0, "Delete", 0, 0);
                            NotateXpress_Control.MenuAddItem(MenuType.Context, AnnotationTool.NoTool, 20002, 0, "Duplicate", 0, 0);
                            NotateXpress_Control.MenuAddItem(MenuType.Context, AnnotationTool.NoTool, 20004, 0, "Duplicate n Times", 0, 0);
                        
                            // Removes the type-specific items and Resize, so the switch below can
                            // add back only those that suit the selected zone.
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20003, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20005, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20006, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20007, 0);

                            // Depending on the zone type - add more options to context menu
                            switch (zone_type)
                            {
                                case ZoneType.Data_Zone:
                                    NotateXpress_Control.MenuAddItem(MenuType.Context, AnnotationTool.NoTool, 20005, 0, "Align To This Field", 0, 0);
                                    NotateXpress_Control.MenuAddItem(MenuType.Context, AnnotationTool.NoTool, 20006, 0, "Clone Field Settings", 0, 0);
                                    break;

                                case ZoneType.Group_Zone:
                                    NotateXpress_Control.MenuAddItem(MenuType.Context, AnnotationTool.NoTool, 20003, 0, "Move Group", 0, 0);
                                    break;
                            }

                            // Added last so Resize comes after the type-specific items.
                            NotateXpress_Control.MenuAddItem(MenuType.Context, AnnotationTool.NoTool, 20007, 0, "Resize", 0, 0);

                            break;

                        // Align, clone and resize modes remove all eight items and leave a single
                        // stop item. Each stop item reuses the id of the item that started the
                        // mode: 20005 for aligning, 20006 for cloning and 20007 for resizing.
                        case ContextMode_Enum.Align_Mode:
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20000, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20001, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20002, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20003, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20004, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20005, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20006, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20007, 0);

                            NotateXpress_Control.MenuAddItem(MenuType.Context, AnnotationTool.NoTool, 20005, 0, "Stop Aligning", 0, 0);
                            break;
                        case ContextMode_Enum.Clone_Mode:
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20000, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20001, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20002, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20003, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20004, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20005, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20006, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20007, 0);

                            NotateXpress_Control.MenuAddItem(MenuType.Context, AnnotationTool.NoTool, 20006, 0, "Stop Cloning", 0, 0);
                            break;
                        case ContextMode_Enum.Resize_Mode:
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20000, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20001, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20002, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20003, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20004, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20005, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20006, 0);
                            NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20007, 0);

                            NotateXpress_Control.MenuAddItem(MenuType.Context, AnnotationTool.NoTool, 20007, 0, "Stop Resizing", 0, 0);
                            break;
                        
                        // Adding a new ContextMode_Enum value without a case here makes every
                        // right-click on a known zone throw.
                        default:
                            throw new InvalidOperationException($"A context mode of '{_contextMode}' has no handler");
                    }
                }
                else
                {
                    // For an element with an unrecognised key, only Duplicate and Move Group are
                    // removed; the other items stay as they were.
                    NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20002, 0);
                    NotateXpress_Control.MenuDeleteItem(MenuType.Context, AnnotationTool.NoTool, 20003, 0);
                }
            }
        }

        /// <summary>
        /// Reads the zone type from the key's first letter, in either case: "Z3" and "z3" both give
        /// Data_Zone, and "G12" gives Group_Zone.
        /// </summary>
        private ZoneType ZoneKeyToZoneType(string zone_key)
        {
            // The key needs a letter plus at least one more character, so a bare "Z" is Unknown.
            if (string.IsNullOrEmpty(zone_key) == false && zone_key.Length > 1)
            {
                switch (zone_key.Substring(0, 1).ToUpper())
                {
                    case "Z":
                        return ZoneType.Data_Zone;
                    case "G":
                        return ZoneType.Group_Zone;
                    case "O":
                        return ZoneType.Omit_Zone;
                    case "R":
                        return ZoneType.Rego_Point;
                    default:
                        return ZoneType.Unknown;
                }
            }

            return ZoneType.Unknown;
        }

        /// <summary>
        /// Turns a zone key into a zero-based index by parsing everything after the first character
        /// and subtracting one.
        /// </summary>
        private int GetZoneIDFromZoneText(string zone_text)
        {
            try
            {
                // "Z3" parses to 3 and returns 2. A key with no digits, such as "G" (empty
                // remainder) or "Zx", throws inside the try block.
                return Int32.Parse(zone_text.Substring(1)) - 1;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                // Parse failures, including a null key, are logged and reported as -1 instead of
                // being thrown.
                return -1;
            }
        }

        /// <summary>
        /// Enables page navigation from the page number box and the image's page count; reordering
        /// disables all of it.
        /// </summary>
        private void UpdatePageNavigation()
        {
            // The text box must hold an integer, because Int32.Parse throws otherwise. On page 3
            // of 3 Next is disabled and Previous enabled; on page 1 of 1 both are disabled.
            NextPage_Button.Enabled = (_currentToolMode != ToolMode_Enum.Reorder_Mode && Int32.Parse(PageNumber_TextBox.Text) < Main_ImageXView.Image.PageCount);
            PreviousPage_Button.Enabled = (_currentToolMode != ToolMode_Enum.Reorder_Mode && Int32.Parse(PageNumber_TextBox.Text) > 1);
            PageNumber_TextBox.Enabled = (_currentToolMode != ToolMode_Enum.Reorder_Mode);
        }

        /// <summary>
        /// Toggles clone mode for a data zone. Entering marks the zone as the clone source; leaving
        /// restores the look of every zone gathered for cloning and clears that list. A non-data or
        /// empty selection changes nothing.
        /// </summary>
        private void SetCloningMode(RectangleTool selected_element)
        {
            var zone_key = selected_element?.UserString;

            // Can only select data zones for cloning
            if (!String.IsNullOrEmpty(zone_key) && ZoneKeyToZoneType(zone_key) == ZoneType.Data_Zone)
            {
                Main_ToolTip.Hide(this);

                // The same call both enters and leaves clone mode, depending on the current
                // context mode.
                _contextMode = (_contextMode == ContextMode_Enum.Clone_Mode) ? ContextMode_Enum.Normal_Mode : ContextMode_Enum.Clone_Mode;

                if (_contextMode == ContextMode_Enum.Clone_Mode)
                {
                    // UpdateControls runs after _contextMode has changed, so the controls reflect
                    // the new mode.
                    UpdateControls();

                    Clone_ToolStripButton.ToolTipText = "Stop Cloning";

                    _cloneSourceElement = selected_element;
                    selected_element.BackStyle = BackStyle.Translucent;
                    selected_element.FillColor = CLONE_COLOUR;

                    // The source zone is the first entry in _cloneZones, so leaving clone mode
                    // also restores it.
                    _cloneZones.Add(selected_element);
                }
                else
                {
                    UpdateControls();

                    Clone_ToolStripButton.ToolTipText = "Clone Field Settings";

                    // Every gathered zone returns to a transparent data-zone outline. PenColor is
                    // set here as well as fill, unlike the entering branch, which changes only the
                    // fill.
                    foreach (RectangleTool cloned_zone in _cloneZones.Cast<RectangleTool>())
                    {
                        cloned_zone.BackStyle = BackStyle.Transparent;
                        cloned_zone.FillColor = Color.Transparent;
                        cloned_zone.PenColor = DATA_COLOUR;
                    }

                    _cloneZones.Clear();
                }
            }
        }

        /// <summary>
        /// Toggles align mode. Entering needs a selected rectangle, highlights it as the align
        /// source and asks which side to align to; leaving removes the source highlight.
        /// </summary>
        private void SetAlignMode()
        {
            var selected_tool = FirstSelectedElement as RectangleTool;

            // With nothing selected, the call can only leave align mode, so in any other mode it
            // returns unchanged. The entering branch below therefore always has a non-null
            // selected_tool.
            if (selected_tool == null && _contextMode != ContextMode_Enum.Align_Mode)
            {
                return;
            }

            _contextMode = _contextMode == ContextMode_Enum.Align_Mode ? ContextMode_Enum.Normal_Mode : ContextMode_Enum.Align_Mode;

            if (_contextMode == ContextMode_Enum.Align_Mode)
            {
                UpdateControls();

                _alignSourceElement = selected_tool;
                Align_ToolStripButton.ToolTipText = "Stop Aligning";
                selected_tool.BackStyle = BackStyle.Translucent;
                selected_tool.FillColor = ALIGN_COLOUR;

                using (var msg = new CustomMessageBox_Dialog(_appContext, _logger))
                {
                    var message_boxes = new List<CustomMessageBox_Dialog.CustomMessageBoxButton<int>>
                    {
                        new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&Left", (int)AlignmentType_Enum.Left_Alignment),
                        new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&Top", (int)AlignmentType_Enum.Top_Alignment),
                        new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&Right", (int)AlignmentType_Enum.Right_Alignment),
                        new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&Bottom", (int)AlignmentType_Enum.Bottom_Alignment),
                    };

                    // The dialog defaults to Left. A result that matches none of the four cases
                    // leaves _alignmentType as it was from the previous time.
                    var msg_result = msg.ShowCustomMessageBoxDialog(this, "Please select which side to align elements to.", message_boxes, CustomMessageBox_Dialog.CustomMessageBoxIcons.Question, (int)AlignmentType_Enum.Left_Alignment);

                    switch (msg_result)
                    {
                        case (int)AlignmentType_Enum.Left_Alignment:
                            _alignmentType = AlignmentType_Enum.Left_Alignment;
                            break;
                        case (int)AlignmentType_Enum.Top_Alignment:
                            _alignmentType = AlignmentType_Enum.Top_Alignment;
                            break;
                        case (int)AlignmentType_Enum.Right_Alignment:
                            _alignmentType = AlignmentType_Enum.Right_Alignment;
                            break;
                        case (int)AlignmentType_Enum.Bottom_Alignment:
                            _alignmentType = AlignmentType_Enum.Bottom_Alignment;
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                UpdateControls();

                Align_ToolStripButton.ToolTipText = "Align to Field";

                // Relies on _alignSourceElement having been set when align mode was entered.
                _alignSourceElement.BackStyle = BackStyle.Transparent;
                _alignSourceElement.FillColor = Color.Transparent;
                _alignSourceElement = null;
            }
        }

        /// <summary>
        /// Restores the viewer's zoom and scroll position from saved state. Errors are logged and
        /// the viewer keeps its current view.
        /// </summary>
        private void ApplyPreviousUserSettings()
        {
            try
            {
                switch (_configurationType)
                {
                    case TemplateConfigurationTypes.KFI_Type:
                    {
                        // Template settings are restored only when the saved name matches this
                        // template, so another template's zoom and position are never applied
                        // here.
                        if (_kfi.Name == _appContext.AppConfig.TemplatePreviousName)
                        {
                            _logger.LogInformation("Applying Current User Settings");

                            FormUtil.SafeComboBoxTextSelect(ObjectType_ComboBox, _appContext.AppConfig.TemplatePreviousZoneType);

                            // AutoResize and scroll bars are set before the zoom and scroll
                            // position, so the view uses these saved values.
                            Main_ImageXView.AutoResize = AutoResizeType.CropImage;
                            Main_ImageXView.ScrollBars = ScrollBars.Both;
                            Main_ImageXView.ZoomFactor = _appContext.AppConfig.TemplatePreviousZoom;
                            Main_ImageXView.ScrollPosition = new Point(_appContext.AppConfig.TemplatePreviousLocationX, _appContext.AppConfig.TemplatePreviousLocationY);
                        }

                        break;
                    }
                    case TemplateConfigurationTypes.KFI_Field_Type:
                    {
                        _logger.LogInformation("Setting Up Field Viewer");

                        // Prefers the field's own saved position; both coordinates must be 0 or
                        // more.
                        if (_kfiField.ViewerPositionX > -1 && _kfiField.ViewerPositionY > -1)
                        {
                            Main_ImageXView.AutoResize = AutoResizeType.CropImage;
                            Main_ImageXView.ScrollBars = ScrollBars.Both;
                            Main_ImageXView.ZoomFactor = _kfiField.ViewerPreviousZoom;
                            Main_ImageXView.ScrollPosition = new Point(_kfiField.ViewerPositionX, _kfiField.ViewerPositionY);
                        }
                        else if (_kfiField.ZoneLeft > 0 && _kfiField.ZoneTop > 0)
                        {
                            // Otherwise, when the zone has a positive left and top, scrolls to its
                            // top-left corner at 100% zoom. If neither test passes, the view is
                            // left as it is.
                            Main_ImageXView.AutoResize = AutoResizeType.CropImage;
                            Main_ImageXView.ScrollBars = ScrollBars.Both;
                            Main_ImageXView.ZoomFactor = 1.0;
                            Main_ImageXView.ScrollPosition = new Point(_kfiField.ZoneLeft, _kfiField.ZoneTop);
                        }

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Records the current zoom, scroll position and, for templates, the selected zone type, so
        /// that ApplyPreviousUserSettings can restore them. It only sets values on in-memory
        /// objects; errors are logged and ignored.
        /// </summary>
        private void SaveCurrentUserSettings()
        {
            try
            {
                switch (_configurationType)
                {
                    case TemplateConfigurationTypes.KFI_Type:
                    {
                        _logger.LogInformation("Saving Current User Settings");

                        //save settings
                        _appContext.AppConfig.TemplatePreviousName = _kfi.Name;
                        _appContext.AppConfig.TemplatePreviousZoneType = ObjectType_ComboBox.Text;
                        _appContext.AppConfig.TemplatePreviousZoom = Main_ImageXView.ZoomFactor;
                        _appContext.AppConfig.TemplatePreviousLocationX = Main_ImageXView.ScrollPosition.X;
                        _appContext.AppConfig.TemplatePreviousLocationY = Main_ImageXView.ScrollPosition.Y;

                        break;
                    }
                    case TemplateConfigurationTypes.KFI_Field_Type:
                    {
                        _logger.LogInformation("Saving Current User Settings");

                        //save settings
                        _kfiField.ViewerPreviousZoom = Main_ImageXView.ZoomFactor;
                        _kfiField.ViewerPositionX = Main_ImageXView.ScrollPosition.X;
                        _kfiField.ViewerPositionY = Main_ImageXView.ScrollPosition.Y;

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Finds the fields on the given page that lie inside the rectangle and, if any are found,
        /// stores them as the members of the OMR group at the zero-based current_group_index. It
        /// returns false and leaves the group untouched when no field qualifies.
        /// </summary>
        private bool SaveGroupMembers(int current_page_number, int current_group_index, Rectangle group_boundaries)
        {
            var group_members = new List<int>();

            // add any data/group items found within the group zone boundaries to the group
            for (var current_item_id = 0; current_item_id < _kfi.Fields.Count; current_item_id++)
            {
                var kfi_field = _kfi.Fields[current_item_id];

                if (kfi_field.ZonePageNumber == current_page_number && FieldIsWithinGroupZoneArea(kfi_field, group_boundaries))
                {
                    // Members are stored as 1-based field numbers: fields at indexes 0 and 2
                    // become [1, 3].
                    group_members.Add(current_item_id + 1);
                }
            }

            if (group_members.Any())
            {
                var omr_group = _kfi.OmrGroups[current_group_index];
                omr_group.Rectangle = group_boundaries;
                // The page number comes from _pageNumber, not from the current_page_number
                // argument used to filter the fields.
                omr_group.GroupZonePageNumber = _pageNumber;
                omr_group.Members = group_members;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes the edited page image back to the template image file, then reloads the viewer
        /// from that file. Errors are logged and ignored.
        /// </summary>
        private void SaveTemplatePageImageChanges()
        {
            // The temp path is generated before the try, even when no image path is set.
            var temp_image_file = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder(".tif", _logger);

            try
            {
                _logger.LogInformation("Saving Template Image changes");

                if (!String.IsNullOrEmpty(_imageFilePath))
                {
                    // A single-page image is saved directly over the file, and the app settings
                    // are saved afterwards.
                    if (Main_ImageXView.Image.PageCount == 1)
                    {
                        Main_ImageXView.Image.Save(_imageFilePath);

                        _logger.LogInformation("Saving Page Zones");
                        SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
                    }
                    else
                    {
                        // With no separate temp image, only the viewed page is written into the
                        // multi-page file.
                        if (string.IsNullOrEmpty(_tempImageFilePath))
                        {
                            // Clears any file already at the temp path before saving to it;
                            // File.Delete does not throw when the file is missing.
                            File.Delete(temp_image_file);
                            Main_ImageXView.Image.Save(temp_image_file);

                            // The viewer's image is closed before the file on disk is rewritten.
                            CloseViewedImage(Main_ImageXView);

                            // Inserts the edited page at _pageNumber and then deletes page
                            // _pageNumber + 1. This relies on the insert pushing the old page down
                            // by one: editing page 2 of 4 inserts a new page 2, moves the old one
                            // to 3, deletes 3 and leaves 4 pages.
                            ImageX.InsertPage(ImagXpress_Control, temp_image_file, _imageFilePath, _pageNumber);
                            ImageX.DeletePage(ImagXpress_Control, _imageFilePath, _pageNumber + 1);

                            File.Delete(temp_image_file);
                            // Compacts into the temp path and moves the result back over the
                            // original, replacing it.
                            ImageX.CompactFile(ImagXpress_Control, _imageFilePath, temp_image_file);
                            File.Move(temp_image_file, _imageFilePath, true);

                            _logger.LogInformation("Saving Page Zones");
                            SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
                        }
                        else
                        {
                            // When a whole temp image already exists, it replaces the image file
                            // as is, and no settings are saved in this branch.
                            CloseViewedImage(Main_ImageXView);

                            File.Move(_tempImageFilePath, _imageFilePath, true);
                        }
                    }

                    // Reloads from disk so the viewer shows what was saved, with resolution
                    // measured in inches.
                    Main_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, _imageFilePath);
                    Main_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;
                }
                else
                {
                    // With no image path, nothing is saved and the viewer is not reloaded.
                    _logger.LogWarning("No Image File Path Found");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Unlocks the ImagXpress control through the licensing proxy. A failure is only logged, so
        /// the form carries on.
        /// </summary>
        private void UnlockControls()
        {
            try
            {
                ((IImagXpressLicensing)ExternalLicensingProxy.Instance).Unlock(ImagXpress_Control);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Shows a message in the dimensions label in the given colour, bold by default. Errors are
        /// logged and ignored.
        /// </summary>
        private void UpdateDimensionsLabel(string label_text, Color label_colour, bool use_bold = true)
        {
            try
            {
                // Drawing is resumed first, because the label may have had its drawing suspended
                // elsewhere and would not show the new text otherwise.
                ResumeDrawing(Dimensions_Label);
                Dimensions_Label.Text = label_text;
                Dimensions_Label.ForeColor = label_colour;
                Dimensions_Label.Visible = true;

                if (use_bold)
                {
                    // Builds a new Font from the current one on each call, so only the style
                    // changes and the family and size stay the same.
                    Dimensions_Label.Font = new Font(Dimensions_Label.Font, FontStyle.Bold);
                }
                else
                {
                    Dimensions_Label.Font = new Font(Dimensions_Label.Font, FontStyle.Regular);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }
        #endregion
    }
}
