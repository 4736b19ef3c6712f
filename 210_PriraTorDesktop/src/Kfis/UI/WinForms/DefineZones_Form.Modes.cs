/*
 * Drives the zone-definition form's editing modes on an image viewer that carries an annotation
 * layer. It sets the tool mode (cursor, annotation tool, toolbar check marks) and the template
 * mode (enabled buttons, label colour, combo text, redraw). It opens the property dialog that fits
 * a zone, builds the annotation context menu, and toggles the clone and align context modes. Zone
 * keys are strings whose first letter gives the zone type (Z, G, O, R) and whose remainder is a
 * one-based number; ZoneKeyToZoneType and GetZoneIDFromZoneText decode them for the dialog, menu
 * and clone code. The methods share the fields _currentToolMode, _currentTemplateMode and
 * _contextMode. ApplyPreviousUserSettings restores a saved zoom and scroll position.
 */
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.AuthorityServer.Core;
using PriraTor.AuthorityServer.Core.Messages;
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Data.Windows;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Kfis;
using PriraTor.Desktop.Kfis.UI.WinForms;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Documents;
using PriraTor.Drawing.Geometry;
using PriraTor.Environment;
using PriraTor.IO;
using PriraTor.Images;
using PriraTor.Integrations.Operations;
using PriraTor.Ocr;
using PriraTor.Primitives.Imaging.Geometry;
using PriraTor.Placeholders;
using PriraTor.Prevalidate;
using PriraTor.Primitives.Geometry;
using PriraTor.Scanning;
using PriraTor.UI.Wpf;
using PriraTor.Windows.Native;
using PriraTor.Xml;
using PriraTor.Xml.Kfi;
using FluentResults;
using Microsoft.Extensions.Logging;
using NodaTime.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CustomMessageBox_Dialog = PriraTor.Desktop.UI.WinForms.CustomMessageBox_Dialog;
using KfiField_Form = PriraTor.Desktop.Kfis.UI.WinForms.KfiField_Form;
using Size = System.Drawing.Size;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class DefineZones_Form : IMoveZones
{
	/// <summary>
	/// Sets the viewer cursor and annotation toolbar for the requested tool mode, then leaves
	/// button state and the stored mode to SetSelectedToolbarButton. An exception is logged and not
	/// rethrown, so a failure part way through leaves the mode partly applied.
	/// </summary>
	private void ChangeMode(ToolMode_Enum new_mode)
	{
		try
		{
			// The selected layer's toolbar is fetched on every call. Resetting it to the frame
			// tool first means that modes which pick no tool (Ruler, Rotate and the default case)
			// end up on the frame tool.
			_annotationsToolbar = NotateXpress_Control.Layers.Selected().Toolbar;
			_annotationsToolbar.Selected = AnnotationTool.atFrameTool;
			Dimensions_Label.Text = string.Empty;

			switch (new_mode)
			{
				case ToolMode_Enum.Select_Mode:
				case ToolMode_Enum.Reorder_Mode:
					Main_ImageXView.Cursor = Cursors.Default;
					_annotationsToolbar.Selected = AnnotationTool.atFrameTool;
					break;
				// Add mode draws new zones with the rectangle tool. The rectangle defaults are set
				// before the tool is selected, so new rectangles get a transparent back style and
				// a yellow fill colour.
				case ToolMode_Enum.Add_Mode:
					Main_ImageXView.Cursor = Cursors.Cross;
					_annotationsToolbar.RectangleToolbarDefaults.BackStyle =
						BackStyle.bskTransparent;
					_annotationsToolbar.RectangleToolbarDefaults.FillColor = Color.Yellow;

					_annotationsToolbar.Selected = AnnotationTool.atRectangleTool;
					break;
				case ToolMode_Enum.Ruler_Mode:
					Main_ImageXView.Cursor = Cursors.Cross;
					break;
				// The rotate modes only swap the rotate button's image to show the chosen angle
				// and leave the cursor as it was. SetSelectedToolbarButton then stores them as
				// Select_Mode.
				case ToolMode_Enum.Rotate90_Mode:
					Rotate_ToolStripButton.Image = Properties.Resources.Rotate90;
					break;
				case ToolMode_Enum.Rotate180_Mode:
					Rotate_ToolStripButton.Image = Properties.Resources.Rotate180;
					break;
				case ToolMode_Enum.Rotate270_Mode:
					Rotate_ToolStripButton.Image = Properties.Resources.Rotate270;
					break;
				default:
					Main_ImageXView.Cursor = Cursors.Default;
					break;
			}

			SetSelectedToolbarButton(new_mode);

			Main_ImageXView.Focus();
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}
	}

	/// <summary>
	/// Stores the tool mode and sets every toolbar button's Checked state from it, then refreshes
	/// the controls.
	/// </summary>
	private void SetSelectedToolbarButton(ToolMode_Enum tool_mode)
	{
		_currentToolMode = tool_mode;

		Select_ToolStripButton.Checked = false;
		// This relies on enum order: any value from Rotate90_Mode to Rotate270_Mode counts as a
		// rotate mode. For example, Rotate180_Mode checks Select, stores Select_Mode, and still
		// checks the Rotate180 menu item below, because those lines compare against tool_mode and
		// not the stored mode.
		if (tool_mode is ToolMode_Enum.Select_Mode or >= ToolMode_Enum.Rotate90_Mode and <= ToolMode_Enum.Rotate270_Mode)
		{
			Select_ToolStripButton.Checked = true;
			_currentToolMode = ToolMode_Enum.Select_Mode;
		}

		Add_ToolStripButton.Checked = tool_mode == ToolMode_Enum.Add_Mode;
		Ruler_ToolStripButton.Checked = tool_mode == ToolMode_Enum.Ruler_Mode;
		Delete_ToolStripButton.Checked = tool_mode == ToolMode_Enum.Delete_Mode;
		AddRemovePages_ToolStripButton.Checked = tool_mode == ToolMode_Enum.ModifyPages_Mode;
		Rotate90_ToolStripMenuItem.Checked = tool_mode == ToolMode_Enum.Rotate90_Mode;
		Rotate180_ToolStripMenuItem.Checked = tool_mode == ToolMode_Enum.Rotate180_Mode;
		Rotate270_ToolStripMenuItem.Checked = tool_mode == ToolMode_Enum.Rotate270_Mode;
		Move_ToolStripButton.Checked = tool_mode == ToolMode_Enum.Move_Mode;
		AdjustOMRZones_ToolStripButton.Checked = tool_mode == ToolMode_Enum.AdjustOMR_Mode;
		AdjustGroupZones_ToolStripButton.Checked = tool_mode == ToolMode_Enum.AdjustGroup_Mode;
		Properties_ToolStripButton.Checked = tool_mode == ToolMode_Enum.Modify_Mode;
		Test_ToolStripButton.Checked = tool_mode == ToolMode_Enum.Test_Mode;
		ReOrder_ToolStripButton.Checked = tool_mode == ToolMode_Enum.Reorder_Mode;

		// UpdateControls is called last, once _currentToolMode holds its final value.
		UpdateControls();
	}


	/// <summary>
	/// Opens the field settings dialog for a zero-based field index and returns its result. While
	/// _showingModalForm is set, no second dialog opens and Retry is returned.
	/// </summary>
	private DialogResult ShowKFIFieldForm(int current_field)
	{
		var result = DialogResult.Retry;
		if (!_showingModalForm)
		{
			_logger.LogInformation("Showing KFI Field Form");
			_showingModalForm = true;
			using (new TransparentWindowEffect(Handle))
			{
				using (var field = new KfiField_Form(_appContext, _eventNotifier, _memoryServices, _logger))
				{
					var regoDefined = false;
					// The flag tells the dialog whether the form edits a whole template (KFI_Type)
					// rather than a single field. _debugImageFilePath is passed by ref, so the
					// dialog can replace the path this form keeps. The returned regoDefined value
					// is not used.
					bool isEZFieldServerKfis = _configurationType == TemplateConfigurationTypes.KFI_Type;
					result = field.ShowKfiFieldSettings(this, isEZFieldServerKfis, _kfi, current_field,
						ref _debugImageFilePath, ref regoDefined, _placeholderReplacer,
						_itemProgressFactory,
						_activeViewerDocument);
				}
			}

			_showingModalForm = false;
		}

		_logger.LogInformation($"KFI Field Result: {result}");
		return result;
	}

	/// <summary>
	/// Maps the object-type combo text to a template mode. Any text that matches none of the listed
	/// constants falls back to All_Mode.
	/// </summary>
	private TemplateMode_Enum TemplateModeFromString(string template_mode_name)
	{
		switch (template_mode_name)
		{
			case TEMPLATE_MODE_DATA: return TemplateMode_Enum.Data_Mode;
			case TEMPLATE_MODE_GROUP: return TemplateMode_Enum.Group_Mode;
			case TEMPLATE_MODE_OMIT: return TemplateMode_Enum.Omit_Mode;
			case TEMPLATE_MODE_REGO: return TemplateMode_Enum.Rego_Mode;
			case TEMPLATE_MODE_GRID: return TemplateMode_Enum.Grid_Mode;
			default: return TemplateMode_Enum.All_Mode;
		}
	}

	/// <summary>
	/// _changingTemplateMode makes any nested call return at once while a switch is in progress,
	/// for example one raised by the ObjectType_ComboBox.Text assignments below.
	/// </summary>
	private void ChangeTemplateMode(TemplateMode_Enum template_mode)
	{
		if (_changingTemplateMode) return;

		_changingTemplateMode = true;

		Zone_Label.Text = string.Empty;
		Dimensions_Label.BackColor = Color.Transparent;
		Dimensions_Label.Text = string.Empty;

		// Mode-specific buttons are disabled first and each case enables only what it needs.
		// Properties is enabled unless the mode is Omit or the form edits a single field.
		Move_ToolStripButton.Enabled = false;
		AdjustOMRZones_ToolStripButton.Enabled = false;
		AdjustGroupZones_ToolStripButton.Enabled = false;
		Test_ToolStripButton.Enabled = false;
		Properties_ToolStripButton.Enabled =
			(template_mode != TemplateMode_Enum.Omit_Mode &&
			 _configurationType != TemplateConfigurationTypes.KFI_Field_Type);

		switch (template_mode)
		{
			case TemplateMode_Enum.Data_Mode:
				Test_ToolStripButton.Enabled = true;
				Test_ToolStripButton.ToolTipText = "Test all data zones";
				ReOrder_ToolStripButton.Enabled = true;
				Zone_Label.ForeColor = DATA_COLOUR;
				// In Data mode, Move is offered only when a whole template is being edited.
				Move_ToolStripButton.Enabled = _configurationType == TemplateConfigurationTypes.KFI_Type;
				AdjustOMRZones_ToolStripButton.Enabled = true;
				Add_ToolStripButton.Enabled = true;
				Defaults_Button.Enabled = ObjectType_ComboBox.Enabled;
				ObjectType_ComboBox.Text = TEMPLATE_MODE_DATA;
				break;

			case TemplateMode_Enum.Group_Mode:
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

			case TemplateMode_Enum.Omit_Mode:
				ReOrder_ToolStripButton.Enabled = false;
				Zone_Label.ForeColor = OMIT_COLOUR;
				Add_ToolStripButton.Enabled = true;
				Defaults_Button.Enabled = false;
				ObjectType_ComboBox.Text = TEMPLATE_MODE_OMIT;
				break;

			case TemplateMode_Enum.Rego_Mode:
				Test_ToolStripButton.Enabled = true;
				Test_ToolStripButton.ToolTipText = "Test all registration points";
				ReOrder_ToolStripButton.Enabled = false;
				Zone_Label.ForeColor = REGO_COLOUR;
				Move_ToolStripButton.Enabled = true;
				Add_ToolStripButton.Enabled = true;
				Defaults_Button.Enabled = false;
				ObjectType_ComboBox.Text = TEMPLATE_MODE_REGO;
				break;

			// Grid mode never sets Add or ReOrder, so those two buttons keep the state left by the
			// previous template mode.
			case TemplateMode_Enum.Grid_Mode:
				Zone_Label.ForeColor = Color.DarkOrange;
				Defaults_Button.Enabled = false;
				ObjectType_ComboBox.Text = TEMPLATE_MODE_GRID;
				break;

			case TemplateMode_Enum.All_Mode:
				Zone_Label.ForeColor = DATA_COLOUR;
				Add_ToolStripButton.Enabled = false;
				Defaults_Button.Enabled = false;
				Move_ToolStripButton.Enabled = true;
				ObjectType_ComboBox.Text = TEMPLATE_MODE_ALL;
				break;
		}

		// The new mode is recorded only after RedrawZones returns, and the re-entry flag is
		// cleared last.
		RedrawZones(template_mode);
		_currentTemplateMode = template_mode;
		_changingTemplateMode = false;
	}

	/// <summary>
	/// Opens the editor that matches a zone key, then selects that zone's annotation again. Nothing
	/// happens for an empty key or while zones are being reordered. For example, "Z3" gives id 2
	/// and opens the field form for field 2. Omit keys open no dialog but still reach the selection
	/// step.
	/// </summary>
	private void DisplayPropertiesPanel(string zone_key)
	{
		if (string.IsNullOrEmpty(zone_key) || _reorderZones)
			return;

		var zone_id = GetZoneIDFromZoneText(zone_key);
		var mode_type = ZoneKeyToZoneType(zone_key);

		switch (mode_type)
		{
			case ZoneType.Data_Zone:
				ShowKFIFieldForm(zone_id);
				break;
			case ZoneType.Group_Zone:
				using (var form = new KfiOmrGroup_Form(_appContext, _logger))
				{
					form.ShowOmrGroupDialog(this, _kfi, zone_id);
				}

				break;
			// The registration point is edited on a deep clone, so cancelling leaves the page
			// untouched; only OK writes the clone back. _pageNumber is one-based, so page 1 is
			// TemplatePages[0]. The page_number value returned by ref is not used.
			case ZoneType.Rego_Point:
				using (var form = new KfiRegoPoint_Form(_appContext, _eventNotifier, _logger))
				{
					var page = _kfi.TemplatePages[_pageNumber - 1];
					var rego_point = page.RegistrationPoints[zone_id].DeepClone();
					var page_number = 0;

					if (form.ShowRegoPointEditor(
							this,
							_pageNumber,
							_kfi,
							page,
							rego_point,
							zone_id,
							_itemProgressFactory,
							_placeholderReplacer,
							_debugImageFilePath,
							false,
							ref page_number) == DialogResult.OK)
					{
						page.RegistrationPoints[zone_id] = rego_point;
					}
				}

				break;
		}

		// A CurrentLayerIndex of -1 means there is no layer to search. Otherwise the annotation
		// whose UserString equals the key is selected if it exists and is not already selected.
		if (CurrentLayerIndex != -1)
		{
			var element = CurrentLayer.Elements.Cast<Element>()
				.FirstOrDefault(el => el.UserString == zone_key);

			if (element?.Selected == false)
			{
				element.Selected = true;
			}
		}
	}

	/// <summary>
	/// Switches the control to imNone and then back to imSelect, so it ends in select mode with its
	/// interaction state reset.
	/// </summary>
	private void ReleasePendingMouseEvents()
	{
		NotateXpress_Control.InteractMode = AnnotationMode.imNone;
		NotateXpress_Control.InteractMode = AnnotationMode.imSelect;
	}

	/// <summary>
	/// Gives the key prefix for a template mode, the reverse of ZoneKeyToZoneType. Grid, All and
	/// any other mode log a warning and return an empty string.
	/// </summary>
	private string ZoneTypeToString(TemplateMode_Enum mode_type)
	{
		switch (mode_type)
		{
			case TemplateMode_Enum.Data_Mode: return "Z";
			case TemplateMode_Enum.Group_Mode: return "G";
			case TemplateMode_Enum.Omit_Mode: return "O";
			case TemplateMode_Enum.Rego_Mode: return "R";
		}

		_logger.LogWarning("ZoneTypeToString - Invalid zone type: " + Enum.GetName(typeof(TemplateMode_Enum), mode_type));
		return string.Empty;
	}

	/// <summary>
	/// Rebuilds the custom context-menu items (ids 20000–20007) for the first selected annotation.
	/// With no selection or an empty key the menu is left unchanged. An unknown zone type removes
	/// only Duplicate (20002) and Move Group (20003).
	/// </summary>
	private void UpdateContextMenu()
	{
		var selected_element = FirstSelectedElement;
		var element_key = selected_element?.UserString;
		if (string.IsNullOrEmpty(element_key))
			return;

		var zone_type = ZoneKeyToZoneType(element_key);
		if (zone_type is ZoneType.Unknown)
		{
			NotateXpress_Control.MenuDeleteItem(MenuType.mtContext, AnnotationTool.atNoTool, 20002);
			NotateXpress_Control.MenuDeleteItem(MenuType.mtContext, AnnotationTool.atNoTool, 20003);
			return;
		}

		// In default mode the common items are added and the type-specific ones removed. Then Data
		// zones get Align and Clone, and Group zones get Move Group, so the previous selection's
		// extras do not carry over.
		if (_contextMode == ContextMode_Enum.Default_Mode)
		{
			NotateXpress_Control.MenuAddItem(MenuType.mtContext, AnnotationTool.atNoTool, 20000, 0, "Properties", 0, 0);
			NotateXpress_Control.MenuAddItem(MenuType.mtContext, AnnotationTool.atNoTool, 20001, 0, "Delete", 0, 0);
			NotateXpress_Control.MenuAddItem(MenuType.mtContext, AnnotationTool.atNoTool, 20002, 0, "Duplicate", 0, 0);
			NotateXpress_Control.MenuAddItem(MenuType.mtContext, AnnotationTool.atNoTool, 20004, 0, "Duplicate n Times", 0, 0);
			NotateXpress_Control.MenuDeleteItem(MenuType.mtContext, AnnotationTool.atNoTool, 20005);
			NotateXpress_Control.MenuDeleteItem(MenuType.mtContext, AnnotationTool.atNoTool, 20006);
			NotateXpress_Control.MenuDeleteItem(MenuType.mtContext, AnnotationTool.atNoTool, 20003);
			NotateXpress_Control.MenuDeleteItem(MenuType.mtContext, AnnotationTool.atNoTool, 20007);

			switch (zone_type)
			{
				case ZoneType.Data_Zone:
					NotateXpress_Control.MenuAddItem(MenuType.mtContext, AnnotationTool.atNoTool, 20005, 0, "Align To This Field", 0, 0);
					NotateXpress_Control.MenuAddItem(MenuType.mtContext, AnnotationTool.atNoTool, 20006, 0, "Clone Field Settings", 0, 0);
					break;
				case ZoneType.Group_Zone:
					NotateXpress_Control.MenuAddItem(MenuType.mtContext, AnnotationTool.atNoTool, 20003, 0, "Move Group", 0, 0);
					break;
			}

			NotateXpress_Control.MenuAddItem(MenuType.mtContext, AnnotationTool.atNoTool, 20007, 0, "Resize", 0, 0);
		}
		else
		{
			NotateXpress_Control.MenuDeleteItem(MenuType.mtContext, AnnotationTool.atNoTool, 20000);
			NotateXpress_Control.MenuDeleteItem(MenuType.mtContext, AnnotationTool.atNoTool, 20001);
			NotateXpress_Control.MenuDeleteItem(MenuType.mtContext, AnnotationTool.atNoTool, 20002);
			NotateXpress_Control.MenuDeleteItem(MenuType.mtContext, AnnotationTool.atNoTool, 20003);
			NotateXpress_Control.MenuDeleteItem(MenuType.mtContext, AnnotationTool.atNoTool, 20004);
			NotateXpress_Control.MenuDeleteItem(MenuType.mtContext, AnnotationTool.atNoTool, 20005);
			NotateXpress_Control.MenuDeleteItem(MenuType.mtContext, AnnotationTool.atNoTool, 20006);
			NotateXpress_Control.MenuDeleteItem(MenuType.mtContext, AnnotationTool.atNoTool, 20007);

			switch (_contextMode)
			{
				case ContextMode_Enum.Align_Mode:
					NotateXpress_Control.MenuAddItem(MenuType.mtContext, AnnotationTool.atNoTool, 20005,
						0, "Stop Aligning", 0, 0);
					break;
				case ContextMode_Enum.Clone_Mode:
					NotateXpress_Control.MenuAddItem(MenuType.mtContext, AnnotationTool.atNoTool, 20006,
						0, "Stop Cloning", 0, 0);
					break;
				case ContextMode_Enum.Resize_Mode:
					NotateXpress_Control.MenuAddItem(MenuType.mtContext, AnnotationTool.atNoTool, 20007,
						0, "Stop Resizing", 0, 0);
					break;
				default:
					throw new InvalidOperationException($"A context mode of '{_contextMode}' has no handler");
			}
		}
	}

	/// <summary>
	/// Reads the zone type from the key's first letter, ignoring case, so "g12" gives Group_Zone.
	/// Keys of one character or fewer, such as "Z", return Unknown.
	/// </summary>
	private ZoneType ZoneKeyToZoneType(string zone_key)
	{
		if (string.IsNullOrEmpty(zone_key) || zone_key.Length <= 1)
		{
			return ZoneType.Unknown;
		}

		return (zone_key.Substring(0, 1).ToUpper()) switch
		{
			"Z" => ZoneType.Data_Zone,
			"G" => ZoneType.Group_Zone,
			"O" => ZoneType.Omit_Zone,
			"R" => ZoneType.Rego_Point,
			_ => ZoneType.Unknown
		};
	}

	/// <summary>
	/// Parses everything after the first character and subtracts one to make the id zero-based:
	/// "R1" gives 0 and "Z10" gives 9. A null key, an empty key or a non-numeric suffix such as
	/// "Zx" throws inside the try, is logged, and returns -1.
	/// </summary>
	private int GetZoneIDFromZoneText(string zone_text)
	{
		try
		{
			return int.Parse(zone_text.Substring(1)) - 1;
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
			return -1;
		}
	}

	/// <summary>
	/// Reorder mode disables every page-navigation control. Otherwise the text box holds a
	/// one-based page number, so on page 3 of 5 both buttons are enabled, and on page 5 only
	/// Previous is.
	/// </summary>
	private void UpdatePageNavigation()
	{
		NextPage_Button.Enabled = (_currentToolMode != ToolMode_Enum.Reorder_Mode &&
								   int.Parse(PageNumber_TextBox.Text) < Main_ImageXView.Image.PageCount);
		PreviousPage_Button.Enabled = (_currentToolMode != ToolMode_Enum.Reorder_Mode &&
									   int.Parse(PageNumber_TextBox.Text) > 1);
		PageNumber_TextBox.Enabled = (_currentToolMode != ToolMode_Enum.Reorder_Mode);
	}

	/// <summary>
	/// Toggles clone mode, starting from a data zone only; a null element or any other zone type
	/// changes nothing. On entry the source is filled with CLONE_COLOUR and added to _cloneZones.
	/// On exit every collected rectangle gets a transparent fill and the DATA_COLOUR pen, and the
	/// list is cleared.
	/// </summary>
	private void SetCloningMode(RectangleTool selected_element)
	{
		var selected_key = selected_element?.UserString;
		if (string.IsNullOrEmpty(selected_key))
		{
			return;
		}

		var zone_type = ZoneKeyToZoneType(selected_key);
		if (zone_type != ZoneType.Data_Zone)
		{
			// Can only clone data zones.
			return;
		}

		// Initialize clone settings.
		Main_ToolTip.Hide(this);
		_contextMode = _contextMode == ContextMode_Enum.Clone_Mode ? ContextMode_Enum.Default_Mode : ContextMode_Enum.Clone_Mode;

		if (_contextMode == ContextMode_Enum.Clone_Mode)
		{
			UpdateControls();
			Clone_ToolStripButton.ToolTipText = "Stop Cloning";
			_cloneSourceElement = selected_element;
			selected_element.BackStyle = BackStyle.bskSemiTransparent;
			selected_element.FillColor = CLONE_COLOUR;
			_cloneZones.Add(selected_element);
		}
		else
		{
			UpdateControls();
			Clone_ToolStripButton.ToolTipText = "Clone Field Settings";
			foreach (var rect in _cloneZones.Cast<RectangleTool>())
			{
				rect.BackStyle = BackStyle.bskTransparent;
				rect.FillColor = Color.Transparent;
				rect.PenColor = DATA_COLOUR;
			}

			_cloneZones.Clear();
		}
	}

	/// <summary>
	/// Toggles align mode. Entering needs a selected rectangle, but leaving does not, because it
	/// restores _alignSourceElement, the element stored on entry, rather than the current
	/// selection.
	/// </summary>
	private void SetAlignMode()
	{
		var selected_element = FirstSelectedElement as RectangleTool;
		if (selected_element == null && _contextMode != ContextMode_Enum.Align_Mode)
		{
			return;
		}

		_contextMode = _contextMode == ContextMode_Enum.Align_Mode ? ContextMode_Enum.Default_Mode : ContextMode_Enum.Align_Mode;

		if (_contextMode == ContextMode_Enum.Align_Mode)
		{
			UpdateControls();
			_alignSourceElement = selected_element;
			Align_ToolStripButton.ToolTipText = "Stop Aligning";
			selected_element.BackStyle = BackStyle.bskSemiTransparent;
			selected_element.FillColor = ALIGN_COLOUR;
			using (var msgbox = new CustomMessageBox_Dialog(_appContext, _logger))
			{
				var buttons = new List<CustomMessageBox_Dialog.CustomMessageBoxButton<int>>();
				buttons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&Left", 0));
				buttons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&Top", 1));
				buttons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&Right", 2));
				buttons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&Bottom", 3));
				var user_selection = msgbox.ShowCustomMessageBoxDialog(this,
					"Please select which side to align elements to.", buttons,
					CustomMessageBox_Dialog.CustomMessageBoxIcons.Question, 0, -1);
				// The buttons map 0 to Left, 1 to Top, 2 to Right and 3 to Bottom. -1 is the
				// cancel value passed to the dialog; on cancel the recursive call sees Align_Mode,
				// switches back to Default_Mode and un-highlights the source.
				switch (user_selection)
				{
					case -1:
						SetAlignMode(); // Cancelled, so align mode is turned off again
						return;
					case 0:
						_alignmentType = AlignmentType_Enum.Left_Alignment;
						break;
					case 1:
						_alignmentType = AlignmentType_Enum.Top_Alignment;
						break;
					case 2:
						_alignmentType = AlignmentType_Enum.Right_Alignment;
						break;
					case 3:
						_alignmentType = AlignmentType_Enum.Bottom_Alignment;
						break;
				}
			}
		}
		else
		{
			UpdateControls();
			Align_ToolStripButton.ToolTipText = "Align to Field";
			_alignSourceElement.BackStyle = BackStyle.bskTransparent;
			_alignSourceElement.FillColor = Color.Transparent;
			_alignSourceElement = null;
		}
	}

	/// <summary>
	/// Restores the viewer position from earlier use; any exception is logged. For a whole template
	/// this happens only when its name equals the stored previous name, and the saved zone type is
	/// also reselected in the combo.
	/// </summary>
	private void ApplyPreviousUserSettings()
	{
		try
		{
			switch (_configurationType)
			{
				case TemplateConfigurationTypes.KFI_Type:
					if (_kfi.Name == _appContext.AppConfig.TemplatePreviousName)
					{
						// Try and set the users zoom location. If the template has changed then no zoom location will be stored.
						_logger.LogInformation("Applying Current User Settings");
						// Set the previous zone mode used by the user.
						ObjectType_ComboBox.SafeComboBoxTextSelect(_appContext.AppConfig.TemplatePreviousZoneType);
						Main_ImageXView.AutoResize = AutoResizeType.None;
						Main_ImageXView.ScrollBars = ScrollBars.Both;
						Main_ImageXView.ZoomFactor = _appContext.AppConfig.TemplatePreviousZoom;
						Main_ImageXView.ScrollPosition = new Point(_appContext.AppConfig.TemplatePreviousLocationX,
							_appContext.AppConfig.TemplatePreviousLocationY);
					}

					break;
				case TemplateConfigurationTypes.KFI_Field_Type:
					_logger.LogInformation("Setting Up Field Viewer");
					// For a single field, a saved viewer position is used only when both
					// coordinates are above -1. Failing that, the view scrolls to the zone's
					// top-left corner at zoom 1, but only if both of those coordinates are
					// positive. Otherwise the viewer keeps its own sizing.
					if (_kfiField.ViewerPositionX > -1 && _kfiField.ViewerPositionY > -1)
					{
						// Settings already exist for this field so apply them.
						Main_ImageXView.AutoResize = AutoResizeType.None;
						Main_ImageXView.ScrollBars = ScrollBars.Both;
						Main_ImageXView.ZoomFactor = _kfiField.ViewerPreviousZoom;
						Main_ImageXView.ScrollPosition = new Point(_kfiField.ViewerPositionX, _kfiField.ViewerPositionY);
					}
					else if (_kfiField.ZoneLeft > 0 && _kfiField.ZoneTop > 0)
					{
						// Set the location to the top left of the zone.
						Main_ImageXView.AutoResize = AutoResizeType.None;
						Main_ImageXView.ScrollBars = ScrollBars.Both;
						Main_ImageXView.ZoomFactor = 1d;
						Main_ImageXView.ScrollPosition = new Point(_kfiField.ZoneLeft, _kfiField.ZoneTop);
					}

					break;
			}
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}
	}
}
