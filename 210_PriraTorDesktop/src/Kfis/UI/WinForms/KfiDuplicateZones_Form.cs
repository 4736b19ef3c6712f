/*
 * Collects the settings for copying zones between pages, optionally taking them from another KFI
 * template. ShowKFIDuplicateZonesForm loads the caller's ref values into fields, fills the
 * template list and hands SetupForm to the base class's ShowOIDialog. While the dialog is open,
 * the radio button and check box handlers keep _selectedZonesToDuplicate and _duplicateZoneTypes
 * in step with the controls. Only an OK result writes the control values and fields back to the
 * caller.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class KfiDuplicateZones_Form : FenveTia
{
  private KfiConfiguration _currentKfi;
  private int _copyFromPage = 0;
  private int _copyToPage = 0;
  private SelectedZonesForDuplication _selectedZonesToDuplicate;
  private DuplicationZoneTypes _duplicateZoneTypes;
  private bool _includeUnfixedZones;
  private int _pageFromMax = 0;
  private int _pageToMax = 0;
  /// <summary>
  /// First entry of the template list, standing for the KFI being edited; on OK it is turned back
  /// into _currentKfi.Name.
  /// </summary>
  private readonly string DEFAULT_TEMPLATE_NAME = "<Current Template>";

  public KfiDuplicateZones_Form(PriraTor.Core.Common.AppContext app_context, ILogger logger) : base(app_context, logger)
  {
    InitializeComponent();
  }

  /// <summary>
  /// The ref parameters change only when the result is OK; otherwise source_kfi_name stays empty
  /// and the rest keep the values the caller passed in.
  /// </summary>
  public DialogResult ShowKFIDuplicateZonesForm(
    IWin32Window owner,
    KfiConfiguration current_kfi,
    int last_page,
    ref int copy_from_page, 
    ref int copy_to_page, 
    ref SelectedZonesForDuplication selected_zones_to_duplicate, 
    ref DuplicationZoneTypes duplicate_zone_types,
    ref bool include_unfixed_zones,
    out string source_kfi_name)
  {
    _currentKfi = current_kfi;
    _copyFromPage = copy_from_page;
    _copyToPage = copy_to_page;
    _selectedZonesToDuplicate = selected_zones_to_duplicate;
    _duplicateZoneTypes = duplicate_zone_types;
    _includeUnfixedZones = include_unfixed_zones;
    source_kfi_name = string.Empty;
    _pageFromMax = last_page;
    _pageToMax = last_page;

    // Must run after _currentKfi is set, because the loader leaves the current KFI's name out of
    // the list.
    LoadTemplateNamesCombobox(_appContext.AppConfig);

    _logger.LogInformation("Showing KFI Duplicate Zones Form");

    var copy_response = ShowOIDialog(owner, SetupForm);

    _logger.LogInformation("Closing KFI Duplicate Zones Form");

    if (copy_response == DialogResult.OK)
    {
      copy_from_page = (int)CopyZonesFromPage_NumericUpDown.Value;
      copy_to_page = (int)CopyZonesToPage_NumericUpDown.Value;
      selected_zones_to_duplicate = _selectedZonesToDuplicate;
      duplicate_zone_types = _duplicateZoneTypes;
      include_unfixed_zones = IncludeHiddenZones_CheckBox.Checked;
      source_kfi_name = CopyFromTemplate_ComboBox.Text == DEFAULT_TEMPLATE_NAME
        ? _currentKfi.Name
        : CopyFromTemplate_ComboBox.Text;
    }

    return copy_response;
  }

  private bool SetupForm()
  {
    try
    {
      // Maximum is set before Value because NumericUpDown rejects a Value outside
      // Minimum..Maximum. If a page of 0 is passed in, it falls below Minimum 1, throws, and ends
      // in the catch, which returns false.
      CopyZonesFromPage_NumericUpDown.Maximum = _pageFromMax;
      CopyZonesToPage_NumericUpDown.Maximum = _pageToMax;
      CopyZonesFromPage_NumericUpDown.Value = _copyFromPage;
      CopyZonesToPage_NumericUpDown.Value = _copyToPage;
      IncludeHiddenZones_CheckBox.Checked = _includeUnfixedZones;

      SelectDefaultZonesForDuplication();

      return true;
    }
    catch (Exception ex)
    {
      _logger.LogError("{ex}", ex);
      return false;
    }
  }

  /// <summary>
  /// With no matching case, the radio buttons are left as they are. Choosing AllZones disables the
  /// Selected Zones Only button.
  /// </summary>
  private void SelectDefaultZonesForDuplication()
  {
    switch (_selectedZonesToDuplicate)
    {
      case SelectedZonesForDuplication.SelectedZones:
        SelectedZones_RadioButton.Checked = true;
        SelectedZones_RadioButton.Enabled = true;
        break;
      case SelectedZonesForDuplication.AllZones:
        AllZones_RadioButton.Checked = true;
        SelectedZones_RadioButton.Enabled = false;
        break;
      case SelectedZonesForDuplication.SelectedTypes:
        SelectedTypes_RadioButton.Checked = true;

        // Setting a check box raises its CheckedChanged handler, which rebuilds
        // _duplicateZoneTypes from the boxes. The flags are copied first so the later tests read
        // the stored value. For example, Fields|OmitZones would otherwise become just Fields after
        // the first box is checked.
        var stored_zone_types = _duplicateZoneTypes;
        Fields_CheckBox.Checked = (stored_zone_types & DuplicationZoneTypes.Fields) == DuplicationZoneTypes.Fields;
        OMRGroups_CheckBox.Checked = (stored_zone_types & DuplicationZoneTypes.OMRGroups) == DuplicationZoneTypes.OMRGroups;
        RegistrationPoints_CheckBox.Checked = (stored_zone_types & DuplicationZoneTypes.RegistrationPoints) == DuplicationZoneTypes.RegistrationPoints;
        OmitZones_CheckBox.Checked = (stored_zone_types & DuplicationZoneTypes.OmitZones) == DuplicationZoneTypes.OmitZones;
        break;
    }
  }

  private void LoadTemplateNamesCombobox(
    ApplicationConfiguration app_config)
  {
    CopyFromTemplate_ComboBox.Items.Clear();
    CopyFromTemplate_ComboBox.Items.Add(DEFAULT_TEMPLATE_NAME);

    // Sort the KFI Templates alphabetically
    var kfi_templates_sorted = app_config.Kfis.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase);

    foreach (var template_name in kfi_templates_sorted)
    {
      // The current KFI is matched without regard to case, so it appears only as the default
      // entry.
      if (!string.Equals(template_name, _currentKfi.Name, StringComparison.CurrentCultureIgnoreCase))
      {
        CopyFromTemplate_ComboBox.Items.Add(template_name);
      }
    }

    CopyFromTemplate_ComboBox.Text = DEFAULT_TEMPLATE_NAME;
  }

  private void SelectedTypes_RadioButton_CheckedChanged(object sender, EventArgs e)
  {
    // The four type check boxes can be used only while this button is checked.
    ZoneTypes_FlowLayoutPanel.Enabled = SelectedTypes_RadioButton.Checked;
    _selectedZonesToDuplicate = SelectedZonesForDuplication.SelectedTypes;
  }

  private void SelectedZones_RadioButton_CheckedChanged(object sender, EventArgs e)
  {
    _selectedZonesToDuplicate = SelectedZonesForDuplication.SelectedZones;
    // The hidden-fields option is turned off and cleared while Selected Zones Only is chosen.
    // Choosing another mode enables it again, but it stays unchecked.
    IncludeHiddenZones_CheckBox.Enabled = !SelectedZones_RadioButton.Checked;

    if (SelectedZones_RadioButton.Checked)
    {
      IncludeHiddenZones_CheckBox.Checked = false;
    }
  }

  private void AllZones_RadioButton_CheckedChanged(object sender, EventArgs e)
  {
    _selectedZonesToDuplicate = SelectedZonesForDuplication.AllZones;
  }

  private void Fields_CheckBox_CheckedChanged(object sender, EventArgs e)
  {
    UpdateSelectedTypes();
  }

  private void OMRGroups_CheckBox_CheckedChanged(object sender, EventArgs e)
  {
    UpdateSelectedTypes();
  }

  private void RegistrationPoints_CheckBox_CheckedChanged(object sender, EventArgs e)
  {
    UpdateSelectedTypes();
  }

  private void OmitZones_CheckBox_CheckedChanged(object sender, EventArgs e)
  {
    UpdateSelectedTypes();
  }

  private void UpdateSelectedTypes()
  {
    // Starts from None and ORs in a flag for each ticked box, so the order of clicks does not
    // matter. For example, ticking OMR Groups and Registration Points gives
    // OMRGroups|RegistrationPoints, and clearing every box gives None.
    _duplicateZoneTypes = DuplicationZoneTypes.None;

    if (Fields_CheckBox.Checked)
    {
      _duplicateZoneTypes |= DuplicationZoneTypes.Fields;
    }

    if (OMRGroups_CheckBox.Checked)
    {
      _duplicateZoneTypes |= DuplicationZoneTypes.OMRGroups;
    }

    if (RegistrationPoints_CheckBox.Checked)
    {
      _duplicateZoneTypes |= DuplicationZoneTypes.RegistrationPoints;
    }

    if (OmitZones_CheckBox.Checked)
    {
      _duplicateZoneTypes |= DuplicationZoneTypes.OmitZones;
    }
  }

  private void CopyFromTemplate_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
  {
    // Returning to the current template restores the caller's page limits and values, and
    // reapplies the stored zone choice through SetupForm.
    if (CopyFromTemplate_ComboBox.Text == DEFAULT_TEMPLATE_NAME)
    {
      SelectedZones_RadioButton.Enabled = true;
      SetupForm();
    }
    else
    {
      // If copying from another template, give the pages the maximum default value
      // as we don't really know how many pages are in the source KFI
      CopyZonesFromPage_NumericUpDown.Maximum = 99;
      CopyZonesToPage_NumericUpDown.Maximum = 99;
      // Selected Zones Only is disabled here, so All Zones is forced on to leave a usable choice.
      SelectedZones_RadioButton.Enabled = false;
      AllZones_RadioButton.Checked = true;
    }
  }
}
