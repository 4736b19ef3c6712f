/*
 * Lets a user review and bulk-edit the OMR settings of chosen fields in a form configuration, then
 * write them back into that configuration. ShowOmrSettingsDialog stores the configuration, field
 * indexes and image path, and ResetZonesGrid fills one grid row per field, with grid row i read
 * and saved as field _zoneIndexes[i]. Users either edit cells directly, which CellValidating
 * checks and CellEndEdit reformats, or fill text boxes and checkboxes that ApplyCommonSettings
 * copies into the selected rows, or into all rows when none are selected. On OK, pending common
 * settings are applied first, and SaveSettings then copies the grid rows into the field
 * configurations.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Data;
using PriraTor.Core.Imaging;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Core.Recognition.Discovery;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Discovery.UI;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Images.Drarivan;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.Dialogs
{
   internal class OMRSettings_Form : FenveTia
   {      
      #region "Constants"

      /// <summary>
      /// Keywords typed into the hit, miss or N/A text boxes are compared case-insensitively with
      /// the invariant culture. A match triggers special handling instead of copying the text
      /// literally.
      /// </summary>
      private const string ERASE_KEYWORD = "ERASE";
      private const string NUMBERS_KEYWORD = "NUMBERS";
      private const string ALPHABETS_KEYWORD = "ALPHABETS";

      #endregion

      #region "Event Handlers"

      /// <summary>
      /// Disposing the designer container also releases the tool tip created with it, before the
      /// base form cleans up.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #endregion

      #region "Form Components"

      private PriraTor.Placeholders.PlaceholderReplacer _placeholderReplacer;
      /// <summary>
      /// Configuration edited in place. SaveSettings writes grid values into its fields, and Apply
      /// with the fill-min option writes a border percentage into it directly.
      /// </summary>
      private KfiConfiguration _kfi;
      /// <summary>
      /// Indexes into _kfi.Fields. Grid row i is read and saved as field _zoneIndexes[i].
      /// </summary>
      private List<int> _zoneIndexes;
      /// <summary>
      /// Result of the last CellValidating call. CellEndEdit reads it to choose between
      /// reformatting the value and returning to the bad cell.
      /// </summary>
      private bool _cellValidationSucceeded;
      /// <summary>
      /// Image file that the fill-min option runs test recognition against.
      /// </summary>
      private string _imagePath;
      /// <summary>
      /// Cell that last failed validation, stored with X as the row index and Y as the column
      /// index.
      /// </summary>
      private Point _validatedCellLocation;
      /// <summary>
      /// Event notifier and memory services are only passed through to the test recognition in
      /// ApplyCommonSettings.
      /// </summary>
      private readonly IEventNotifier _eventNotifier;
      private readonly IMemoryServices _memoryServices;
      private System.ComponentModel.IContainer components;
      private GroupBox Grid_GroupBox;
      private DataGridView Zones_DataGridView;
      private GroupBox SettingsInGrid_GroupBox;
      private GroupBox OtherSettings_GroupBox;
      private TableLayoutPanel AdjustOtherZoneSettings_TableLayoutPanel;
      private FlowLayoutPanel Buttons_FlowLayoutPanel;
      private Button Cancel_Button;
      private Button OK_Button;
      private FlowLayoutPanel Settings4_FlowLayoutPanel;
      private FlowLayoutPanel Settings3_FlowLayoutPanel;
      private FlowLayoutPanel Settings2_FlowLayoutPanel;
      private FlowLayoutPanel Settings1_FlowLayoutPanel;
      private Label Questionable_Label;
      private TextBox Questionable_TextBox;
      private Label Border_Label;
      private TextBox Border_TextBox;
      private Label Width_Label;
      private TextBox Width_TextBox;
      private Label Height_Label;
      private TextBox Height_TextBox;
      private Label FillMin_Label;
      private TextBox FillMin_TextBox;
      private Label FillMax_Label;
      private TextBox FillMax_TextBox;
      private Button Apply_Button;
      private CheckBox SetHitFillMin_CheckBox;
      private Label AdjustHitFillMin_Label;
      private TextBox AdjustHitFillMin_TextBox;
      private CheckBox ResetFieldNames_CheckBox;
      private CheckBox SetFieldName_CheckBox;
      private CheckBox SetHitValue_CheckBox;
      private Label HitValue_Label;
      private TextBox HitValue_TextBox;
      private Label MissValue_Label;
      private TextBox MissValue_TextBox;
      private Label NAValue_Label;
      private TextBox NAValue_TextBox;
      private CheckBox UnsetUseOMR_CheckBox;
      private CheckBox SetAutoMove_CheckBox;
      private CheckBox SetLength_CheckBox;
      private CheckBox UnsetAutoMove_CheckBox;
      private ToolTip Main_ToolTip;
      private TableLayoutPanel Main_TableLayoutPanel;
      private TableLayoutPanel AdjustZones_TableLayoutPanel;
      private FlowLayoutPanel Apply_FlowLayoutPanel;
      private FlowLayoutPanel Settings5_FlowLayoutPanel;

      #endregion

      #region "Constructors"

      /// <summary>
      /// Services are stored before InitializeComponent builds the controls, and none of them is
      /// used until the dialog is shown.
      /// </summary>
      public OMRSettings_Form(PriraTor.Core.Common.AppContext app_context, IEventNotifier event_notifier, IMemoryServices memory_services, Microsoft.Extensions.Logging.ILogger logger)
         : base(app_context, logger)
      {         
         _eventNotifier = event_notifier;
         _memoryServices = memory_services; 
         InitializeComponent();
      }

      #endregion

      #region "Public Methods"

      /// <summary>
      /// Stores the inputs the grid methods rely on, turning a null zone list into an empty one. It
      /// then shows the dialog through ShowOIDialog with ResetZonesGrid passed as the callback that
      /// fills the grid. OK_Button_Click sets the OK result after saving.
      /// </summary>
      public DialogResult ShowOmrSettingsDialog(PriraTor.Placeholders.PlaceholderReplacer placeholder_replacer, IWin32Window owner, KfiConfiguration kfi, ref List<int> zone_ids, string image_file_path)
      {
         _kfi = kfi;
         _zoneIndexes = zone_ids ?? new List<int>();
         _imagePath = image_file_path;
         _placeholderReplacer = placeholder_replacer;

         Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Adjust OMR Zone Settings";

         return ShowOIDialog(owner, ResetZonesGrid, null);
      }

      #endregion

      #region "Control Events"

      /// <summary>
      /// Rebuilds the grid from scratch and returns false, after logging, if anything throws.
      /// Twelve columns are created in a fixed order, and every other method addresses them by
      /// index: 0 group, 1 field number, 2 name, 3 hit, 4 miss, 5 N/A, 6 questionable %, 7 border
      /// %, 8 width, 9 height, 10 min fill %, 11 max fill %.
      /// </summary>
      private bool ResetZonesGrid()
      {
         int row;
         IReadOnlyList<int> omr_members;

         try
         {
            Zones_DataGridView.Rows.Clear();
            Zones_DataGridView.Columns.Clear();
            Zones_DataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;

            // The two identifying columns are read-only and shown grey, so only columns 2 to 11
            // take edits.
            DataGridViewCellStyle not_edit_cs = new DataGridViewCellStyle();
            not_edit_cs.ForeColor = Color.Gray;

            Zones_DataGridView.Columns.Add("GroupNo_Column", "Group No");
            Zones_DataGridView.Columns["GroupNo_Column"].ReadOnly = true;
            Zones_DataGridView.Columns["GroupNo_Column"].DefaultCellStyle = not_edit_cs;

            Zones_DataGridView.Columns.Add("FieldNo_Column", "Field No");
            Zones_DataGridView.Columns["FieldNo_Column"].ReadOnly = true;
            Zones_DataGridView.Columns["FieldNo_Column"].DefaultCellStyle = not_edit_cs;

            Zones_DataGridView.Columns.Add("FieldName_Column", "Field Name");
            Zones_DataGridView.Columns.Add("HitValue_Column", "Hit Value");
            Zones_DataGridView.Columns.Add("MissValue_Column", "Miss Value");
            Zones_DataGridView.Columns.Add("NAValue_Column", "NA Value");
            Zones_DataGridView.Columns.Add("Questionable_Column", "Quest %");

            Zones_DataGridView.Columns.Add("Border_Column", "Border %");

            Zones_DataGridView.Columns.Add("BoxWidth_Column", "Box Width");
            Zones_DataGridView.Columns.Add("BoxHeight_Column", "Box Height");
            Zones_DataGridView.Columns.Add("MinFill_Column", "Min Fill %");
            Zones_DataGridView.Columns.Add("MaxFill_Column", "Max Fill %");

            // Rows are added in the order of _zoneIndexes. AddRow skips indexes outside
            // _kfi.Fields.
            for (int i = 0; i < _zoneIndexes.Count; i++)
               AddRow(_zoneIndexes[i]);

            // Labels column 0 with 1-based OMR group numbers by position: each member of each
            // group in turn goes to the next row, not to the row whose field is that member. For
            // example, groups of three and two members label rows 0 to 2 with " 1" and rows 3 and
            // 4 with " 2", the leading space coming from the empty starting value. Rows past the
            // last member keep an empty label.
            row = 0;
            for (int g = 0; g < _kfi.OmrGroups.Count; ++g)
            {
               omr_members = _kfi.OmrMembersFor(g);
               if (omr_members.Any())
               {
                  for (int f = 0; f < omr_members.Count(); ++f)
                  {
                     // The bound check stops labelling once group members outnumber the rows.
                     if (row < Zones_DataGridView.RowCount)
                     {
                        Zones_DataGridView.Rows[row].Cells[0].Value = string.Format("{0} {1}", Zones_DataGridView.Rows[row].Cells[0].FormattedValue.ToString().Trim(), g + 1);
                        row++;
                     }
                  }
               }
            }

            // An empty grid is disabled. Otherwise the first cell is selected.
            if (Zones_DataGridView.RowCount > 0)
            {
               Zones_DataGridView.Enabled = true;
               Zones_DataGridView.Rows[0].Cells[0].Selected = true;
            }
            else
            {
               Zones_DataGridView.Enabled = false;
            }

            return true;
         }
         catch (Exception exc)
         {
            _logger.LogError(exc, exc.ToString());
            return false;
         }
      }

      /// <summary>
      /// Appends one row for a field and silently ignores indexes outside _kfi.Fields. Errors are
      /// logged, not rethrown.
      /// </summary>
      private void AddRow(int zone_index)
      {
         try
         {
            if ((zone_index >= 0) && (zone_index < _kfi.Fields.Count))
            {
               // Allowing user rows for a moment creates the blank new-row at the end, so
               // Rows.Count - 1 is its index. Rows.Add inserts the real row at that index, and
               // turning the option off removes the blank row, leaving row_index pointing at the
               // row just added.
               Zones_DataGridView.AllowUserToAddRows = true;
               KfiFieldConfiguration ff;
               int row_index = Zones_DataGridView.Rows.Count - 1;
               Zones_DataGridView.Rows.Add();
               Zones_DataGridView.AllowUserToAddRows = false;

               ff = _kfi.Fields[zone_index];

               Zones_DataGridView.Rows[row_index].Cells[0].Value = string.Empty;
               // The field number is shown 1-based, so index 0 shows "1".
               Zones_DataGridView.Rows[row_index].Cells[1].Value = string.Format("{0}", zone_index + 1);
               Zones_DataGridView.Rows[row_index].Cells[2].Value = ff.Name;
               Zones_DataGridView.Rows[row_index].Cells[3].Value = ff.HitValue;
               Zones_DataGridView.Rows[row_index].Cells[4].Value = ff.MissValue;
               Zones_DataGridView.Rows[row_index].Cells[5].Value = ff.NAValue;
               Zones_DataGridView.Rows[row_index].Cells[6].Value = string.Format("{0:0.00}", ff.HitFillQuestionablePercentage);

               Zones_DataGridView.Rows[row_index].Cells[7].Value = ff.ZoneOmrBorderPercentage.ToString();

               // Width and height are derived from the zone edges. For example, left 100 and right
               // 140 give a width of 40.
               Zones_DataGridView.Rows[row_index].Cells[8].Value = string.Format("{0}", ff.ZoneRight - ff.ZoneLeft);
               Zones_DataGridView.Rows[row_index].Cells[9].Value = string.Format("{0}", ff.ZoneBottom - ff.ZoneTop);
               Zones_DataGridView.Rows[row_index].Cells[10].Value = ff.HitFillMinimumPercentage.ToString();
               Zones_DataGridView.Rows[row_index].Cells[11].Value = ff.HitFillMaximumPercentage.ToString();
            }
         }
         catch (Exception exc)
         {
            _logger.LogError(exc, exc.ToString());
         }
      }

      /// <summary>
      /// Pending text-box settings are applied to the grid before SaveSettings copies the grid into
      /// the configuration, so values typed but not yet applied are still saved. The four
      /// other-settings checkboxes are read by SaveSettings and only cleared afterwards. The form
      /// is disabled under a wait cursor meanwhile, since the fill-min option can run recognition.
      /// </summary>
      private void OK_Button_Click(object sender, EventArgs e)
      {
         if (Zones_DataGridView.RowCount >= 0)
         {
            Cursor = Cursors.WaitCursor;
            Enabled = false;
            ApplyCommonSettings();
            SaveSettings();
            UnsetUseOMR_CheckBox.Checked = false;
            UnsetAutoMove_CheckBox.Checked = false;
            SetAutoMove_CheckBox.Checked = false;
            SetLength_CheckBox.Checked = false;
            
            Enabled = true;
            Cursor = Cursors.Default;
         }

         DialogResult = DialogResult.OK;
         Close();
      }

      /// <summary>
      /// Key filters for the setting text boxes are delegated to FormUtil. Width, height and border
      /// take digits, while the percentage and adjustment boxes take decimals.
      /// </summary>
      private void Width_TextBox_KeyPress(object sender, KeyPressEventArgs e)
      {
         FormUtil.AllowDigitsOnly(sender, e, true);
      }

      private void Height_TextBox_KeyPress(object sender, KeyPressEventArgs e)
      {
         FormUtil.AllowDigitsOnly(sender, e, true);
      }

      private void FillMin_TextBox_KeyPress(object sender, KeyPressEventArgs e)
      {
         FormUtil.AllowDecimalsOnly(sender, e, FillMin_TextBox.Text, true);
      }

      private void FillMax_TextBox_KeyPress(object sender, KeyPressEventArgs e)
      {
         FormUtil.AllowDecimalsOnly(sender, e, FillMax_TextBox.Text, true);
      }

      private void AdjustHitFillMin_TextBox_KeyPress(object sender, KeyPressEventArgs e)
      {
         FormUtil.AllowDecimalsOnly(sender, e, AdjustHitFillMin_TextBox.Text, false);
      }

      /// <summary>
      /// Set and unset auto-move are kept mutually exclusive: checking one unchecks the other, and
      /// unchecking leaves the other alone.
      /// </summary>
      private void SetAutoMove_CheckBox_CheckedChanged(object sender, EventArgs e)
      {
         if (SetAutoMove_CheckBox.Checked)
         {
            UnsetAutoMove_CheckBox.Checked = false;
         }
      }

      private void UnsetAutoMove_CheckBox_CheckedChanged(object sender, EventArgs e)
      {
         if (UnsetAutoMove_CheckBox.Checked)
         {
            SetAutoMove_CheckBox.Checked = false;
         }
      }

      private void Border_TextBox_KeyPress(object sender, KeyPressEventArgs e)
      {
         FormUtil.AllowDigitsOnly(sender, e, false);
      }

      private void Questionable_TextBox_KeyPress(object sender, KeyPressEventArgs e)
      {
         FormUtil.AllowDecimalsOnly(sender, e, Questionable_TextBox.Text, true);
      }

      /// <summary>
      /// Copies grid row i into field _kfi.Fields[_zoneIndexes[i]]. Text columns are copied as
      /// shown, and a numeric cell that fails to parse leaves the field's current value.
      /// Percentages are capped at 100 but not raised from below. Any exception is logged and stops
      /// the remaining rows.
      /// </summary>
      private void SaveSettings()
      {
         try
         {
            for (int i = 0; i < _zoneIndexes.Count; ++i)
            {
               var ff = _kfi.Fields[_zoneIndexes[i]];
               var dgr = Zones_DataGridView.Rows[i];

               ff.Name = dgr.Cells[2].FormattedValue.ToString();
               ff.HitValue = dgr.Cells[3].FormattedValue.ToString();
               ff.MissValue = dgr.Cells[4].FormattedValue.ToString();
               ff.NAValue = dgr.Cells[5].FormattedValue.ToString();

               if (decimal.TryParse(dgr.Cells[6].FormattedValue.ToString(), out var temp_decimal))
               {
                  ff.HitFillQuestionablePercentage = Math.Min(100, temp_decimal);
               }

               // The border cell is read as an int. CellEndEdit rounds it to a whole number, so an
               // entry such as 12.4 arrives as "12".
               if (int.TryParse(dgr.Cells[7].FormattedValue.ToString(), out var temp_null_int))
               {
                  ff.ZoneOmrBorderPercentage = temp_null_int;
               }
               // A new width keeps the zone's horizontal centre. Left 100 with width 40 gives
               // centre 120, so a width of 30 gives left 120 - 15 = 105. Odd widths are stored one
               // larger: width 31 gives left 105 and width 32.
               if (int.TryParse(dgr.Cells[8].FormattedValue.ToString(), out var temp_width))
               {
                  var r = ff.Rectangle;

                  if (temp_width >= 0 && r.Width != temp_width)
                  {
                     var new_left = (int)(ff.ZoneLeft + (r.Width / 2f)) - (temp_width / 2);
                     if (temp_width % 2 == 0)
                     {
                        ff.Rectangle = new Rectangle(new_left, r.Top, temp_width, r.Height);
                     }
                     else
                     {
                        ff.Rectangle = new Rectangle(new_left, r.Top, temp_width + 1, r.Height);
                     }
                  }
               }

               // Height follows the same centre-keeping rule vertically, starting from the
               // rectangle already changed by the width step, so both edits combine. For example,
               // top 50 and height 20 give centre 60, so a height of 10 gives top 55.
               if (int.TryParse(dgr.Cells[9].FormattedValue.ToString(), out var temp_height))
               {
                  if (temp_height >= 0)
                  {
                     var r = ff.Rectangle;

                     if (r.Height != temp_height)
                     {
                        var new_top = (int)(ff.ZoneTop + (r.Height / 2f)) - (temp_height / 2);

                        if (temp_height % 2 == 0)
                        {
                           ff.Rectangle = new Rectangle(r.Left, new_top, r.Width, temp_height);
                        }
                        else
                        {
                           ff.Rectangle = new Rectangle(r.Left, new_top, r.Width, temp_height + 1);
                        }
                     }
                  }
               }

               if (decimal.TryParse(dgr.Cells[10].FormattedValue.ToString(), out var temp_min_fill))
               {
                  ff.HitFillMinimumPercentage = Math.Min(100, temp_min_fill);
               }
               if (decimal.TryParse(dgr.Cells[11].FormattedValue.ToString(), out var temp_max_fill))
               {
                  ff.HitFillMaximumPercentage = Math.Min(100, temp_max_fill);
               }
               // The four other-settings checkboxes only act when checked. An unchecked box leaves
               // the field's setting untouched.
               if (UnsetUseOMR_CheckBox.Checked)
               {
                  ff.UseFormLevelOmrZoneDefaults = false;
               }
               if (SetLength_CheckBox.Checked)
               {
                  // Max length becomes the longer of the hit and miss texts plus 2. For example,
                  // hit "YES" and an empty miss give 5.
                  ff.MaxLength = Math.Max(dgr.Cells[3].FormattedValue.ToString().Length, dgr.Cells[4].FormattedValue.ToString().Length) + 2;
               }
               if (SetAutoMove_CheckBox.Checked)
               {
                  ff.AutoMoveToNextField = true;
               }
               if (UnsetAutoMove_CheckBox.Checked)
               {
                  ff.AutoMoveToNextField = false;
               }
            }
         }
         catch (Exception exc)
         {
            _logger.LogError(exc, exc.ToString());
         }
      }

      /// <summary>
      /// Applies the text-box settings to the grid only. Nothing reaches the configuration until
      /// OK, except the border written by the fill-min option.
      /// </summary>
      private void Apply_Button_Click(object sender, EventArgs e)
      {
         if (Zones_DataGridView.RowCount > 0)
         {
            Cursor = Cursors.WaitCursor;
            ApplyCommonSettings();
            Cursor = Cursors.Default;
         }
      }

      /// <summary>
      /// Writes the text-box and checkbox settings into the grid cells of the selected rows, or of
      /// every row when none is selected. It then clears the inputs, so pressing Apply or OK again
      /// does not repeat them. An exception is logged and ends the pass, leaving later rows
      /// unprocessed and the inputs uncleared.
      /// </summary>
      private void ApplyCommonSettings()
      {
         DataGridViewRow dgr;
         int number_HitValueBegin = 1;
         int number_MissValueBegin = 1;
         int number_a = 1;
         string prev_HitValue_group = string.Empty;
         string prev_MissValue_group = string.Empty;

         try
         {
            // The starting counters match the keyword. Rows with an empty group label never differ
            // from the empty previous-group string, so they still start at 1 or at 'a'.
            if (HitValue_TextBox.Text.Equals(ALPHABETS_KEYWORD, StringComparison.InvariantCultureIgnoreCase))
            {
               number_HitValueBegin = CharToASCII('a');
            }
            else
            {
               number_HitValueBegin = 1;
            }

            if (MissValue_TextBox.Text.Equals(ALPHABETS_KEYWORD, StringComparison.InvariantCultureIgnoreCase))
            {
               number_MissValueBegin = CharToASCII('a');
            }
            else
            {
               number_MissValueBegin = 1;
            }

            // With no rows selected the whole grid is the target, matching the caption set in
            // Zones_DataGridView_SelectionChanged.
            bool all_members_selected = (Zones_DataGridView.SelectedRows.Count == 0);

            for (int i = 0; i < Zones_DataGridView.RowCount; i++)
            {
               if (Zones_DataGridView.Rows[i].Selected | all_members_selected)
               {
                  dgr = Zones_DataGridView.Rows[i];

                  // Names are numbered 1, 2, 3 across processed rows only. With rows 2 and 5
                  // selected they become 1 and 2, not their field numbers.
                  if (ResetFieldNames_CheckBox.Checked)
                  {
                     dgr.Cells[2].Value = number_a;
                     number_a++;
                  }
                  if (!string.IsNullOrEmpty(HitValue_TextBox.Text))
                  {
                     if (HitValue_TextBox.Text.Equals(ERASE_KEYWORD, StringComparison.InvariantCultureIgnoreCase))
                     {
                        dgr.Cells[3].Value = string.Empty;
                     }
                     else if (HitValue_TextBox.Text.Equals(NUMBERS_KEYWORD, StringComparison.InvariantCultureIgnoreCase))
                     {
                        // NUMBERS restarts at 1 whenever the group label in column 0 differs from
                        // that of the previous processed row. For example, labels 1,1,1,2,2 give
                        // 1,2,3,1,2.
                        if (dgr.Cells[0].FormattedValue.ToString() != prev_HitValue_group)
                        {
                           prev_HitValue_group = dgr.Cells[0].FormattedValue.ToString();
                           number_HitValueBegin = 1;
                        }

                        dgr.Cells[3].Value = number_HitValueBegin.ToString();
                        number_HitValueBegin++;
                     }
                     else if (HitValue_TextBox.Text.Equals(ALPHABETS_KEYWORD, StringComparison.InvariantCultureIgnoreCase))
                     {
                        // ALPHABETS works the same way with letters and wraps after 'z' (code of
                        // 'a' plus 25) back to 'a'. The 27th member of one group therefore gets
                        // 'a' again.
                        if (dgr.Cells[0].FormattedValue.ToString() != prev_HitValue_group)
                        {
                           prev_HitValue_group = dgr.Cells[0].FormattedValue.ToString();
                           number_HitValueBegin = CharToASCII('a');
                        }

                        dgr.Cells[3].Value = ASCIIToChar(number_HitValueBegin).ToString();
                        number_HitValueBegin++;

                        if (number_HitValueBegin > CharToASCII('a') + 25)
                        {
                           number_HitValueBegin = CharToASCII('a');
                        }
                     }
                     else
                     {
                        dgr.Cells[3].Value = HitValue_TextBox.Text;
                     }
                  }

                  // Miss values follow the same keyword rules, with their own counter and their
                  // own previous-group tracking.
                  if (!string.IsNullOrEmpty(MissValue_TextBox.Text))
                  {
                     if (MissValue_TextBox.Text.Equals(ERASE_KEYWORD, StringComparison.InvariantCultureIgnoreCase))
                     {
                        dgr.Cells[4].Value = string.Empty;
                     }
                     else if (MissValue_TextBox.Text.Equals(NUMBERS_KEYWORD, StringComparison.InvariantCultureIgnoreCase))
                     {
                        if (dgr.Cells[0].FormattedValue.ToString() != prev_MissValue_group)
                        {
                           prev_MissValue_group = dgr.Cells[0].FormattedValue.ToString();
                           number_MissValueBegin = 1;
                        }

                        dgr.Cells[4].Value = number_MissValueBegin.ToString();
                        number_MissValueBegin++;
                     }
                     else if (MissValue_TextBox.Text.Equals(ALPHABETS_KEYWORD, StringComparison.InvariantCultureIgnoreCase))
                     {
                        if (dgr.Cells[0].FormattedValue.ToString() != prev_MissValue_group)
                        {
                           prev_MissValue_group = dgr.Cells[0].FormattedValue.ToString();
                           number_MissValueBegin = CharToASCII('a');
                        }

                        dgr.Cells[4].Value = ASCIIToChar(number_MissValueBegin).ToString();
                        number_MissValueBegin++;

                        if (number_MissValueBegin > CharToASCII('a') + 25)
                        {
                           number_MissValueBegin = CharToASCII('a');
                        }
                     }
                     else
                     {
                        dgr.Cells[4].Value = MissValue_TextBox.Text;
                     }
                  }

                  // For N/A only ERASE is recognised. Any other text, including the other
                  // keywords, is copied literally.
                  if (!string.IsNullOrEmpty(NAValue_TextBox.Text))
                  {
                     if (NAValue_TextBox.Text.Equals(ERASE_KEYWORD, StringComparison.InvariantCultureIgnoreCase))
                     {
                        dgr.Cells[5].Value = string.Empty;
                     }
                     else
                     {
                        dgr.Cells[5].Value = NAValue_TextBox.Text;
                     }
                  }

                  // Numeric inputs are applied only when they parse, so blank boxes are skipped.
                  // Width and height use uint, so negative text is skipped.
                  if (isPositiveDecimal(Questionable_TextBox.Text))
                  {
                     dgr.Cells[6].Value = string.IsNullOrEmpty(Questionable_TextBox.Text) ? string.Empty : string.Format("{0:0.00}", decimal.Parse(Questionable_TextBox.Text));
                  }
                  if (int.TryParse(Border_TextBox.Text, out var int_to_convert))
                  {
                     dgr.Cells[7].Value = Border_TextBox.Text;
                  }
                  if (uint.TryParse(Width_TextBox.Text, out var _))
                  {
                     dgr.Cells[8].Value = Width_TextBox.Text;
                  }
                  if (uint.TryParse(Height_TextBox.Text, out var _))
                  {
                     dgr.Cells[9].Value = Height_TextBox.Text;
                  }
                  if (isPositiveDecimal(FillMin_TextBox.Text))
                  {
                     dgr.Cells[10].Value = FillMin_TextBox.Text;
                  }
                  if (isPositiveDecimal(FillMax_TextBox.Text))
                  {
                     dgr.Cells[11].Value = FillMax_TextBox.Text;
                  }
                  // These copies run after the hit value has been set above, so Set Field Name
                  // uses the new hit value. With both boxes checked, the name first takes the hit
                  // value and the hit value then copies it back unchanged.
                  if (SetFieldName_CheckBox.Checked)
                  {
                     dgr.Cells[2].Value = dgr.Cells[3].FormattedValue.ToString();
                  }
                  if (SetHitValue_CheckBox.Checked)
                  {
                     dgr.Cells[3].Value = dgr.Cells[2].FormattedValue.ToString();
                  }
                  // Measures the current fill of each OMR field and writes it, rounded to two
                  // places, into the min fill cell; fields of other recognition types are skipped.
                  // For a field not using form-level defaults, the grid's border is first written
                  // straight into the configuration. The recognition run builds its context from
                  // _kfi, so it uses that border.
                  if (SetHitFillMin_CheckBox.Checked)
                  {
                     var kf = _kfi.Fields[_zoneIndexes[i]];
                     if (kf != null &&
                        kf.RecognitionType == RecognitionTypes.OpticalMarkRecognition)
                     {
                        if (!kf.UseFormLevelOmrZoneDefaults)
                        {
                           kf.ZoneOmrBorderPercentage = int.Parse(dgr.Cells[7].FormattedValue.ToString());
                        }
                        // The image's page count from ImageX.NumPages is passed to
                        // CreateBasicDocumentInfo, and a fresh context is built from the whole
                        // configuration for each processed row.
                        using (ImagXpress imagXpress = new ImagXpressFactory(ExternalLicensingProxy.Instance).Create())
                        {
                           int zone_page = ImageX.NumPages(imagXpress, _imagePath);
                           DocumentSummary document_summary = KfiManager.CreateBasicDocumentInfo(_imagePath, zone_page);

                           var basic_kfi_context = BasicKfiContext.FromKfi(_kfi);
                           var field_context = basic_kfi_context.Fields[kf.Index];
                           DiscoveryProfileRepositoryFactory discovery_profile_repository_factory = DiscoveryUIServices.Instance.CreateProfileRepositoryFactoryForUI(_appContext, _logger);
                           ConnectorUIContext connector_ui_context = WinFormsConnectorUIContextFactory.Create(this, _logger);
                           var data_source_lookup_handler_factory = _appContext.ConnectorServices.CreateDataSourceLookupHandlerFactory(_placeholderReplacer, connector_ui_context);
                           using (var image_processor = new Core.Imaging.ImageProcessor_Class(_logger))
                           {
                              // The test recognition runs on the field's context, found by
                              // kf.Index. Its FillPercentage is what goes into column 10.
                              var zone_recog_result = Core.Kfis.FieldRecognition.PerformRecognitionOnFieldForTesting(image_processor,
                                 basic_kfi_context,
                                 field_context,
                                 document_summary,
                                 _appContext,
                                 discovery_profile_repository_factory,
                                 _placeholderReplacer, 
                                 false,
                                 data_source_lookup_handler_factory,
                                 _eventNotifier,
                                 _memoryServices,
                                 _logger);

                              dgr.Cells[10].Value = Math.Round(zone_recog_result.FillPercentage, 2).ToString();
                           }
                        }
                     }
                  }
                  // The adjustment is added to whatever column 10 holds at this point, including a
                  // fill just measured above. For example, 42.5 with an adjustment of 5 gives
                  // 47.5. The sum is not capped here, but SaveSettings caps it at 100.
                  if (decimal.TryParse(AdjustHitFillMin_TextBox.Text, out var hit_fill_min_adjust_value) &&
                     decimal.TryParse(dgr.Cells[10].FormattedValue.ToString(), out var cell_fill_value))
                  {
                     dgr.Cells[10].Value = string.Format("{0}", cell_fill_value + hit_fill_min_adjust_value);
                  }
               }
            }

            ClearCommonSettings();
         }
         catch (Exception exc)
         {
            _logger.LogError(exc, exc.ToString());
         }
      }

      /// <summary>
      /// True for zero and any positive number. Blank or unparsable text gives false.
      /// </summary>
      private static bool isPositiveDecimal(string value)
      {
         return decimal.TryParse(value, out var decimal_to_convert) && decimal_to_convert >= 0;
      }

      /// <summary>
      /// Resets every per-apply input. The other-settings checkboxes are left for OK_Button_Click
      /// to clear after saving.
      /// </summary>
      private void ClearCommonSettings()
      {
         try
         {
            Questionable_TextBox.Text = string.Empty;
            Border_TextBox.Text = string.Empty;
            Width_TextBox.Text = string.Empty;
            Height_TextBox.Text = string.Empty;
            FillMin_TextBox.Text = string.Empty;
            FillMax_TextBox.Text = string.Empty;
            HitValue_TextBox.Text = string.Empty;
            MissValue_TextBox.Text = string.Empty;
            NAValue_TextBox.Text = string.Empty;
            ResetFieldNames_CheckBox.Checked = false;
            SetFieldName_CheckBox.Checked = false;
            SetHitValue_CheckBox.Checked = false;
            SetHitFillMin_CheckBox.Checked = false;
            AdjustHitFillMin_TextBox.Text = string.Empty;
         }
         catch (Exception exc)
         {
            _logger.LogError(exc, exc.ToString());
         }
      }

      /// <summary>
      /// Checks an edited cell before it is committed. Columns 6, 10 and 11 need a non-negative
      /// decimal, column 7 any decimal, and columns 8 and 9 a non-negative integer; columns 0 to 5
      /// are not checked. Blank is rejected in every checked column. A failure cancels the edit,
      /// which keeps the editor in the cell, and records the cell for CellEndEdit.
      /// </summary>
      private void Zones_DataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
      {
         bool invalid_cell_entry = false;
         try
         {
            switch (e.ColumnIndex)
            {
               case 6:
               case 10:
               case 11:
                  if (!isPositiveDecimal(e.FormattedValue.ToString()) && !string.IsNullOrEmpty(e.FormattedValue.ToString()))
                  {
                     LoggingNotification.LogWarningAndShowUser(string.Format("Text at row {0} of the '{1}' column must be a positive decimal value.", e.RowIndex + 1, Zones_DataGridView.Columns[e.ColumnIndex].HeaderText), "Invalid Entry");
                     Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected = true;
                     _validatedCellLocation = new Point(e.RowIndex, e.ColumnIndex);
                     invalid_cell_entry = true;
                  }
                  else if (!string.IsNullOrEmpty(e.FormattedValue.ToString()))
                  {
                     _logger.LogInformation(string.Format("Formating value at row {0}, column {1}", e.RowIndex, e.ColumnIndex));
                     // Valid entries are rewritten with two decimals, so "5" becomes "5.00".
                     // CellEndEdit later rounds columns 7 to 9 to whole numbers.
                     Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = string.Format("{0:0.00}", decimal.Parse(e.FormattedValue.ToString()));
                  }
                  else
                  {
                     DisplayBlankCellValueWarning(e.RowIndex, e.ColumnIndex);
                     invalid_cell_entry = true;
                  }
                  break;
               case 7:
                  decimal dd;
                  if (!decimal.TryParse(e.FormattedValue.ToString(), out dd) && !string.IsNullOrEmpty(e.FormattedValue.ToString()))
                  {
                     LoggingNotification.LogWarningAndShowUser(string.Format("Text at row {0} of the '{1}' column must be a decimal value.", e.RowIndex + 1, Zones_DataGridView.Columns[e.ColumnIndex].HeaderText), "Invalid Entry");
                     Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected = true;
                     _validatedCellLocation = new Point(e.RowIndex, e.ColumnIndex);
                     invalid_cell_entry = true;
                  }
                  else if (!string.IsNullOrEmpty(e.FormattedValue.ToString()))
                  {
                     _logger.LogInformation(string.Format("Formating value at row {0}, column {1}", e.RowIndex, e.ColumnIndex));
                     Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = string.Format("{0:0.00}", decimal.Parse(e.FormattedValue.ToString()));
                  }
                  else
                  {
                     DisplayBlankCellValueWarning(e.RowIndex, e.ColumnIndex);
                     invalid_cell_entry = true;
                  }
                  break;

               default:
                  // Only columns 8 and 9 reach this branch, since 6, 7, 10 and 11 have their own
                  // cases.
                  if (e.ColumnIndex > 6)
                  {
                     uint ui;
                     if (!uint.TryParse(e.FormattedValue.ToString(), out ui) && !string.IsNullOrEmpty(e.FormattedValue.ToString()))
                     {
                        LoggingNotification.LogWarningAndShowUser(string.Format("Text at row {0} of the '{1}' column must be a positive integer value.", e.RowIndex + 1, Zones_DataGridView.Columns[e.ColumnIndex].HeaderText), "Invalid Entry");
                        Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected = true;
                        _validatedCellLocation = new Point(e.RowIndex, e.ColumnIndex);
                        invalid_cell_entry = true;

                     }
                     else if (!string.IsNullOrEmpty(e.FormattedValue.ToString()))
                     {
                        _logger.LogInformation(string.Format("Formating value at row {0}, column {1}", e.RowIndex, e.ColumnIndex));
                        Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = string.Format("{0:0.00}", decimal.Parse(e.FormattedValue.ToString()));
                     }
                     else
                     {
                        DisplayBlankCellValueWarning(e.RowIndex, e.ColumnIndex);
                        invalid_cell_entry = true;
                     }
                  }
                  break;
            }

            if (invalid_cell_entry)
            {
               e.Cancel = true;
            }

            // Stored for CellEndEdit. If an exception is logged above, the previous result stays.
            _cellValidationSucceeded = !invalid_cell_entry;
         }
         catch (Exception exc)
         {
            _logger.LogError(exc, exc.ToString());
         }
      }

      /// <summary>
      /// Shows the blank-cell message with 1-based row and column numbers and records the cell. For
      /// example, row index 0 and column index 10 read "row 1, column 11".
      /// </summary>
      private void DisplayBlankCellValueWarning(int row_index, int column_index)
      {
         try
         {
            LoggingNotification.LogInformationAndShowUser(string.Format("Invalid value at row {0}, column {1}. Cell cannot be blank.", row_index + 1, column_index + 1), "Invalid entry");
            _validatedCellLocation = new Point(row_index, column_index);
         }
         catch (Exception exc)
         {
            _logger.LogError(exc, exc.ToString());
         }
      }

      /// <summary>
      /// Finishes an edit using the flag set by CellValidating. On success, columns 6, 10 and 11
      /// show two decimals and columns 7 to 9 are rounded to whole numbers, so "12.40" becomes
      /// "12". On failure the recorded cell becomes current again and editing restarts with its
      /// text selected.
      /// </summary>
      private void Zones_DataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
      {
         Zones_DataGridView.Rows[e.RowIndex].ErrorText = string.Empty;

         if (_cellValidationSucceeded)
         {
            if (e.ColumnIndex == 6 || (e.ColumnIndex >= 10 && e.ColumnIndex <= 11))
            {
               if (Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null)
               {
                  Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = string.Format("{0:0.00}", decimal.Parse(Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString()));
               }
            }
            else if (e.ColumnIndex > 6)
            {
               Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = string.Format("{0:0}", decimal.Parse(Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString()));
            }
         }
         else
         {
            Zones_DataGridView.CurrentCell = Zones_DataGridView.Rows[_validatedCellLocation.X].Cells[_validatedCellLocation.Y];
            Zones_DataGridView.BeginEdit(true);
         }
      }

      private void Zones_DataGridView_SelectionChanged(object sender, EventArgs e)
      {
         // The caption tells the user which rows Apply will change, using the same no-selection
         // rule as ApplyCommonSettings.
         if (Zones_DataGridView.SelectedRows.Count == 0)
         {
            SettingsInGrid_GroupBox.Text = "Adjust All Zones In The Grid Using Options Below";
         }
         else
         {
            SettingsInGrid_GroupBox.Text = "Adjust All Zones In The Selected Rows Using Options Below";
         }
      }

      /// <summary>
      /// Converts between a character and its UTF-16 code, so 'a' is 97 and 'a' plus 25 is 122,
      /// which is 'z'.
      /// </summary>
      private static int CharToASCII(char char_to_convert)
      {
         return Convert.ToInt32(char_to_convert);
      }

      private static char ASCIIToChar(int int_to_convert)
      {
         return Convert.ToChar(int_to_convert);
      }

      #endregion

      #region Windows Form Designer generated code
      /// <summary>
      /// Builds the layout: the grid on top, then the common-setting inputs with Apply, then the
      /// other-settings checkboxes, then OK and Cancel. It wires the grid's validating, end-edit
      /// and selection handlers, the key filters and the auto-move handlers. Cancel only carries
      /// DialogResult.Cancel, so it closes without SaveSettings. The grid starts with
      /// AllowUserToAddRows off, which AddRow depends on, and with EditOnEnter, so entering a cell
      /// starts an edit.
      /// </summary>
      private void InitializeComponent()
      {
         components = new System.ComponentModel.Container();
         Grid_GroupBox = new System.Windows.Forms.GroupBox();
         Zones_DataGridView = new System.Windows.Forms.DataGridView();
         SettingsInGrid_GroupBox = new System.Windows.Forms.GroupBox();
         AdjustZones_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
         Settings1_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
         Questionable_Label = new System.Windows.Forms.Label();
         Questionable_TextBox = new System.Windows.Forms.TextBox();
         Border_Label = new System.Windows.Forms.Label();
         Border_TextBox = new System.Windows.Forms.TextBox();
         Width_Label = new System.Windows.Forms.Label();
         Width_TextBox = new System.Windows.Forms.TextBox();
         Apply_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
         Apply_Button = new System.Windows.Forms.Button();
         Settings2_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
         HitValue_Label = new System.Windows.Forms.Label();
         HitValue_TextBox = new System.Windows.Forms.TextBox();
         MissValue_Label = new System.Windows.Forms.Label();
         MissValue_TextBox = new System.Windows.Forms.TextBox();
         NAValue_Label = new System.Windows.Forms.Label();
         NAValue_TextBox = new System.Windows.Forms.TextBox();
         Settings4_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
         SetHitFillMin_CheckBox = new System.Windows.Forms.CheckBox();
         AdjustHitFillMin_Label = new System.Windows.Forms.Label();
         AdjustHitFillMin_TextBox = new System.Windows.Forms.TextBox();
         Settings3_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
         ResetFieldNames_CheckBox = new System.Windows.Forms.CheckBox();
         SetFieldName_CheckBox = new System.Windows.Forms.CheckBox();
         SetHitValue_CheckBox = new System.Windows.Forms.CheckBox();
         Settings5_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
         Height_Label = new System.Windows.Forms.Label();
         Height_TextBox = new System.Windows.Forms.TextBox();
         FillMin_Label = new System.Windows.Forms.Label();
         FillMin_TextBox = new System.Windows.Forms.TextBox();
         FillMax_Label = new System.Windows.Forms.Label();
         FillMax_TextBox = new System.Windows.Forms.TextBox();
         OtherSettings_GroupBox = new System.Windows.Forms.GroupBox();
         AdjustOtherZoneSettings_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
         UnsetUseOMR_CheckBox = new System.Windows.Forms.CheckBox();
         SetAutoMove_CheckBox = new System.Windows.Forms.CheckBox();
         SetLength_CheckBox = new System.Windows.Forms.CheckBox();
         UnsetAutoMove_CheckBox = new System.Windows.Forms.CheckBox();
         Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
         Cancel_Button = new System.Windows.Forms.Button();
         OK_Button = new System.Windows.Forms.Button();
         Main_ToolTip = new System.Windows.Forms.ToolTip(components);
         Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
         Grid_GroupBox.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)Zones_DataGridView).BeginInit();
         SettingsInGrid_GroupBox.SuspendLayout();
         AdjustZones_TableLayoutPanel.SuspendLayout();
         Settings1_FlowLayoutPanel.SuspendLayout();
         Apply_FlowLayoutPanel.SuspendLayout();
         Settings2_FlowLayoutPanel.SuspendLayout();
         Settings4_FlowLayoutPanel.SuspendLayout();
         Settings3_FlowLayoutPanel.SuspendLayout();
         Settings5_FlowLayoutPanel.SuspendLayout();
         OtherSettings_GroupBox.SuspendLayout();
         AdjustOtherZoneSettings_TableLayoutPanel.SuspendLayout();
         Buttons_FlowLayoutPanel.SuspendLayout();
         Main_TableLayoutPanel.SuspendLayout();
         SuspendLayout();
         // 
         // Grid_GroupBox
         // 
         Grid_GroupBox.AutoSize = true;
         Grid_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         Grid_GroupBox.Controls.Add(Zones_DataGridView);
         Grid_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
         Grid_GroupBox.Location = new System.Drawing.Point(3, 3);
         Grid_GroupBox.Name = "Grid_GroupBox";
         Grid_GroupBox.Size = new System.Drawing.Size(755, 256);
         Grid_GroupBox.TabIndex = 1;
         Grid_GroupBox.TabStop = false;
         Grid_GroupBox.Text = "Adjust Individual Zones In The Grid By Editing Individual Cells";
         // 
         // Zones_DataGridView
         // 
         Zones_DataGridView.AllowUserToAddRows = false;
         Zones_DataGridView.AllowUserToDeleteRows = false;
         Zones_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
         Zones_DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
         Zones_DataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
         Zones_DataGridView.Location = new System.Drawing.Point(3, 17);
         Zones_DataGridView.Name = "Zones_DataGridView";
         Zones_DataGridView.RowTemplate.Height = 24;
         Zones_DataGridView.Size = new System.Drawing.Size(749, 236);
         Zones_DataGridView.TabIndex = 0;
         Zones_DataGridView.CellEndEdit += Zones_DataGridView_CellEndEdit;
         Zones_DataGridView.CellValidating += Zones_DataGridView_CellValidating;
         Zones_DataGridView.SelectionChanged += Zones_DataGridView_SelectionChanged;
         // 
         // SettingsInGrid_GroupBox
         // 
         SettingsInGrid_GroupBox.AutoSize = true;
         SettingsInGrid_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         SettingsInGrid_GroupBox.Controls.Add(AdjustZones_TableLayoutPanel);
         SettingsInGrid_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
         SettingsInGrid_GroupBox.Location = new System.Drawing.Point(3, 265);
         SettingsInGrid_GroupBox.Name = "SettingsInGrid_GroupBox";
         SettingsInGrid_GroupBox.Size = new System.Drawing.Size(755, 192);
         SettingsInGrid_GroupBox.TabIndex = 2;
         SettingsInGrid_GroupBox.TabStop = false;
         SettingsInGrid_GroupBox.Text = "Adjust All Zones In The Grid Using Options Below";
         // 
         // AdjustZones_TableLayoutPanel
         // 
         AdjustZones_TableLayoutPanel.AutoSize = true;
         AdjustZones_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         AdjustZones_TableLayoutPanel.ColumnCount = 2;
         AdjustZones_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
         AdjustZones_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
         AdjustZones_TableLayoutPanel.Controls.Add(Settings1_FlowLayoutPanel, 0, 0);
         AdjustZones_TableLayoutPanel.Controls.Add(Apply_FlowLayoutPanel, 1, 3);
         AdjustZones_TableLayoutPanel.Controls.Add(Settings2_FlowLayoutPanel, 0, 1);
         AdjustZones_TableLayoutPanel.Controls.Add(Settings4_FlowLayoutPanel, 0, 3);
         AdjustZones_TableLayoutPanel.Controls.Add(Settings3_FlowLayoutPanel, 0, 2);
         AdjustZones_TableLayoutPanel.Controls.Add(Settings5_FlowLayoutPanel, 0, 1);
         AdjustZones_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
         AdjustZones_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
         AdjustZones_TableLayoutPanel.Name = "AdjustZones_TableLayoutPanel";
         AdjustZones_TableLayoutPanel.RowCount = 5;
         AdjustZones_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
         AdjustZones_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
         AdjustZones_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
         AdjustZones_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
         AdjustZones_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
         AdjustZones_TableLayoutPanel.Size = new System.Drawing.Size(749, 172);
         AdjustZones_TableLayoutPanel.TabIndex = 0;
         // 
         // Settings1_FlowLayoutPanel
         // 
         Settings1_FlowLayoutPanel.AutoSize = true;
         Settings1_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         AdjustZones_TableLayoutPanel.SetColumnSpan(Settings1_FlowLayoutPanel, 2);
         Settings1_FlowLayoutPanel.Controls.Add(Questionable_Label);
         Settings1_FlowLayoutPanel.Controls.Add(Questionable_TextBox);
         Settings1_FlowLayoutPanel.Controls.Add(Border_Label);
         Settings1_FlowLayoutPanel.Controls.Add(Border_TextBox);
         Settings1_FlowLayoutPanel.Controls.Add(Width_Label);
         Settings1_FlowLayoutPanel.Controls.Add(Width_TextBox);
         Settings1_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
         Settings1_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
         Settings1_FlowLayoutPanel.Name = "Settings1_FlowLayoutPanel";
         Settings1_FlowLayoutPanel.Size = new System.Drawing.Size(743, 27);
         Settings1_FlowLayoutPanel.TabIndex = 0;
         Settings1_FlowLayoutPanel.WrapContents = false;
         // 
         // Questionable_Label
         // 
         Questionable_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
         Questionable_Label.AutoSize = true;
         Questionable_Label.Location = new System.Drawing.Point(3, 6);
         Questionable_Label.Name = "Questionable_Label";
         Questionable_Label.Size = new System.Drawing.Size(97, 15);
         Questionable_Label.TabIndex = 0;
         Questionable_Label.Text = "Questionable %:";
         // 
         // Questionable_TextBox
         // 
         Questionable_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
         Questionable_TextBox.Location = new System.Drawing.Point(106, 3);
         Questionable_TextBox.Name = "Questionable_TextBox";
         Questionable_TextBox.Size = new System.Drawing.Size(38, 21);
         Questionable_TextBox.TabIndex = 1;
         Main_ToolTip.SetToolTip(Questionable_TextBox, "Enter the questionable % in pixels, or leave blank to skip this setting");
         Questionable_TextBox.KeyPress += Questionable_TextBox_KeyPress;
         // 
         // Border_Label
         // 
         Border_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
         Border_Label.AutoSize = true;
         Border_Label.Location = new System.Drawing.Point(150, 6);
         Border_Label.Name = "Border_Label";
         Border_Label.Size = new System.Drawing.Size(61, 15);
         Border_Label.TabIndex = 2;
         Border_Label.Text = "Border %:";
         // 
         // Border_TextBox
         // 
         Border_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
         Border_TextBox.Location = new System.Drawing.Point(217, 3);
         Border_TextBox.Name = "Border_TextBox";
         Border_TextBox.Size = new System.Drawing.Size(38, 21);
         Border_TextBox.TabIndex = 3;
         Main_ToolTip.SetToolTip(Border_TextBox, "Enter the border %, or leave blank to skip this setting");
         Border_TextBox.KeyPress += Border_TextBox_KeyPress;
         // 
         // Width_Label
         // 
         Width_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
         Width_Label.AutoSize = true;
         Width_Label.Location = new System.Drawing.Point(261, 6);
         Width_Label.Name = "Width_Label";
         Width_Label.Size = new System.Drawing.Size(41, 15);
         Width_Label.TabIndex = 4;
         Width_Label.Text = "Width:";
         // 
         // Width_TextBox
         // 
         Width_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
         Width_TextBox.Location = new System.Drawing.Point(308, 3);
         Width_TextBox.Name = "Width_TextBox";
         Width_TextBox.Size = new System.Drawing.Size(38, 21);
         Width_TextBox.TabIndex = 5;
         Main_ToolTip.SetToolTip(Width_TextBox, "Enter the new zone width in pixels, or leave blank to skip this setting");
         Width_TextBox.KeyPress += Width_TextBox_KeyPress;
         // 
         // Apply_FlowLayoutPanel
         // 
         Apply_FlowLayoutPanel.AutoSize = true;
         Apply_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         Apply_FlowLayoutPanel.Controls.Add(Apply_Button);
         Apply_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
         Apply_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
         Apply_FlowLayoutPanel.Location = new System.Drawing.Point(411, 133);
         Apply_FlowLayoutPanel.Name = "Apply_FlowLayoutPanel";
         Apply_FlowLayoutPanel.Size = new System.Drawing.Size(335, 36);
         Apply_FlowLayoutPanel.TabIndex = 5;
         Apply_FlowLayoutPanel.WrapContents = false;
         // 
         // Apply_Button
         // 
         Apply_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
         Apply_Button.AutoSize = true;
         Apply_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         Apply_Button.Location = new System.Drawing.Point(237, 3);
         Apply_Button.MinimumSize = new System.Drawing.Size(95, 30);
         Apply_Button.Name = "Apply_Button";
         Apply_Button.Size = new System.Drawing.Size(95, 30);
         Apply_Button.TabIndex = 0;
         Apply_Button.Text = "&Apply";
         Main_ToolTip.SetToolTip(Apply_Button, "Apply seetings to all grid members");
         Apply_Button.UseVisualStyleBackColor = true;
         Apply_Button.Click += Apply_Button_Click;
         // 
         // Settings2_FlowLayoutPanel
         // 
         Settings2_FlowLayoutPanel.AutoSize = true;
         Settings2_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         AdjustZones_TableLayoutPanel.SetColumnSpan(Settings2_FlowLayoutPanel, 2);
         Settings2_FlowLayoutPanel.Controls.Add(HitValue_Label);
         Settings2_FlowLayoutPanel.Controls.Add(HitValue_TextBox);
         Settings2_FlowLayoutPanel.Controls.Add(MissValue_Label);
         Settings2_FlowLayoutPanel.Controls.Add(MissValue_TextBox);
         Settings2_FlowLayoutPanel.Controls.Add(NAValue_Label);
         Settings2_FlowLayoutPanel.Controls.Add(NAValue_TextBox);
         Settings2_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
         Settings2_FlowLayoutPanel.Location = new System.Drawing.Point(3, 69);
         Settings2_FlowLayoutPanel.Name = "Settings2_FlowLayoutPanel";
         Settings2_FlowLayoutPanel.Size = new System.Drawing.Size(743, 27);
         Settings2_FlowLayoutPanel.TabIndex = 2;
         Settings2_FlowLayoutPanel.WrapContents = false;
         // 
         // HitValue_Label
         // 
         HitValue_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
         HitValue_Label.AutoSize = true;
         HitValue_Label.Location = new System.Drawing.Point(3, 6);
         HitValue_Label.Name = "HitValue_Label";
         HitValue_Label.Size = new System.Drawing.Size(59, 15);
         HitValue_Label.TabIndex = 0;
         HitValue_Label.Text = "Hit Value:";
         // 
         // HitValue_TextBox
         // 
         HitValue_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
         HitValue_TextBox.Location = new System.Drawing.Point(68, 3);
         HitValue_TextBox.Name = "HitValue_TextBox";
         HitValue_TextBox.Size = new System.Drawing.Size(105, 21);
         HitValue_TextBox.TabIndex = 1;
         Main_ToolTip.SetToolTip(HitValue_TextBox, "Enter the new zone hit values, or use ALPHABETS (starts group values at a), or NUMBERS (starts group values at 1), or use ERASE to clear the fields, or leave blank to skip this setting");
         // 
         // MissValue_Label
         // 
         MissValue_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
         MissValue_Label.AutoSize = true;
         MissValue_Label.Location = new System.Drawing.Point(179, 6);
         MissValue_Label.Name = "MissValue_Label";
         MissValue_Label.Size = new System.Drawing.Size(70, 15);
         MissValue_Label.TabIndex = 2;
         MissValue_Label.Text = "Miss Value:";
         // 
         // MissValue_TextBox
         // 
         MissValue_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
         MissValue_TextBox.Location = new System.Drawing.Point(255, 3);
         MissValue_TextBox.Name = "MissValue_TextBox";
         MissValue_TextBox.Size = new System.Drawing.Size(105, 21);
         MissValue_TextBox.TabIndex = 3;
         Main_ToolTip.SetToolTip(MissValue_TextBox, "Enter the new zone miss values, or use ALPHABETS (starts group values at a), or NUMBERS (starts group values at 1), or use ERASE to clear the fields, or leave blank to skip this setting");
         // 
         // NAValue_Label
         // 
         NAValue_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
         NAValue_Label.AutoSize = true;
         NAValue_Label.Location = new System.Drawing.Point(366, 6);
         NAValue_Label.Name = "NAValue_Label";
         NAValue_Label.Size = new System.Drawing.Size(63, 15);
         NAValue_Label.TabIndex = 4;
         NAValue_Label.Text = "N/A Value:";
         // 
         // NAValue_TextBox
         // 
         NAValue_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
         NAValue_TextBox.Location = new System.Drawing.Point(435, 3);
         NAValue_TextBox.Name = "NAValue_TextBox";
         NAValue_TextBox.Size = new System.Drawing.Size(105, 21);
         NAValue_TextBox.TabIndex = 5;
         Main_ToolTip.SetToolTip(NAValue_TextBox, "Enter the new zone N/A values, or use ALPHABETS (starts group values at a), or NUMBERS (starts group values at 1), or use ERASE to clear the fields, or leave blank to skip this setting");
         // 
         // Settings4_FlowLayoutPanel
         // 
         Settings4_FlowLayoutPanel.AutoSize = true;
         Settings4_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         Settings4_FlowLayoutPanel.Controls.Add(SetHitFillMin_CheckBox);
         Settings4_FlowLayoutPanel.Controls.Add(AdjustHitFillMin_Label);
         Settings4_FlowLayoutPanel.Controls.Add(AdjustHitFillMin_TextBox);
         Settings4_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
         Settings4_FlowLayoutPanel.Location = new System.Drawing.Point(3, 133);
         Settings4_FlowLayoutPanel.Name = "Settings4_FlowLayoutPanel";
         Settings4_FlowLayoutPanel.Size = new System.Drawing.Size(402, 36);
         Settings4_FlowLayoutPanel.TabIndex = 4;
         Settings4_FlowLayoutPanel.WrapContents = false;
         // 
         // SetHitFillMin_CheckBox
         // 
         SetHitFillMin_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
         SetHitFillMin_CheckBox.AutoSize = true;
         SetHitFillMin_CheckBox.Location = new System.Drawing.Point(3, 4);
         SetHitFillMin_CheckBox.Name = "SetHitFillMin_CheckBox";
         SetHitFillMin_CheckBox.Size = new System.Drawing.Size(212, 19);
         SetHitFillMin_CheckBox.TabIndex = 1;
         SetHitFillMin_CheckBox.Text = "Set Hit Fill Min % To Current Fill %";
         Main_ToolTip.SetToolTip(SetHitFillMin_CheckBox, "Set Hit Fill Min % To Current Fill %");
         SetHitFillMin_CheckBox.UseVisualStyleBackColor = true;
         // 
         // AdjustHitFillMin_Label
         // 
         AdjustHitFillMin_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
         AdjustHitFillMin_Label.AutoSize = true;
         AdjustHitFillMin_Label.Location = new System.Drawing.Point(221, 6);
         AdjustHitFillMin_Label.Name = "AdjustHitFillMin_Label";
         AdjustHitFillMin_Label.Size = new System.Drawing.Size(134, 15);
         AdjustHitFillMin_Label.TabIndex = 0;
         AdjustHitFillMin_Label.Text = "Adjust Hit Fill Min % By:";
         // 
         // AdjustHitFillMin_TextBox
         // 
         AdjustHitFillMin_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
         AdjustHitFillMin_TextBox.Location = new System.Drawing.Point(361, 3);
         AdjustHitFillMin_TextBox.Name = "AdjustHitFillMin_TextBox";
         AdjustHitFillMin_TextBox.Size = new System.Drawing.Size(38, 21);
         AdjustHitFillMin_TextBox.TabIndex = 1;
         Main_ToolTip.SetToolTip(AdjustHitFillMin_TextBox, "Increase/decrease the hit fill min % by this amount");
         AdjustHitFillMin_TextBox.KeyPress += AdjustHitFillMin_TextBox_KeyPress;
         // 
         // Settings3_FlowLayoutPanel
         // 
         Settings3_FlowLayoutPanel.AutoSize = true;
         Settings3_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         AdjustZones_TableLayoutPanel.SetColumnSpan(Settings3_FlowLayoutPanel, 2);
         Settings3_FlowLayoutPanel.Controls.Add(ResetFieldNames_CheckBox);
         Settings3_FlowLayoutPanel.Controls.Add(SetFieldName_CheckBox);
         Settings3_FlowLayoutPanel.Controls.Add(SetHitValue_CheckBox);
         Settings3_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
         Settings3_FlowLayoutPanel.Location = new System.Drawing.Point(3, 102);
         Settings3_FlowLayoutPanel.Name = "Settings3_FlowLayoutPanel";
         Settings3_FlowLayoutPanel.Size = new System.Drawing.Size(743, 25);
         Settings3_FlowLayoutPanel.TabIndex = 3;
         Settings3_FlowLayoutPanel.WrapContents = false;
         // 
         // ResetFieldNames_CheckBox
         // 
         ResetFieldNames_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
         ResetFieldNames_CheckBox.AutoSize = true;
         ResetFieldNames_CheckBox.Location = new System.Drawing.Point(3, 3);
         ResetFieldNames_CheckBox.Name = "ResetFieldNames_CheckBox";
         ResetFieldNames_CheckBox.Size = new System.Drawing.Size(232, 19);
         ResetFieldNames_CheckBox.TabIndex = 0;
         ResetFieldNames_CheckBox.Text = "Reset Field Names To Field Numbers";
         Main_ToolTip.SetToolTip(ResetFieldNames_CheckBox, "Reset Field Names to Field Numbers");
         ResetFieldNames_CheckBox.UseVisualStyleBackColor = true;
         // 
         // SetFieldName_CheckBox
         // 
         SetFieldName_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
         SetFieldName_CheckBox.AutoSize = true;
         SetFieldName_CheckBox.Location = new System.Drawing.Point(241, 3);
         SetFieldName_CheckBox.Name = "SetFieldName_CheckBox";
         SetFieldName_CheckBox.Size = new System.Drawing.Size(180, 19);
         SetFieldName_CheckBox.TabIndex = 1;
         SetFieldName_CheckBox.Text = "Set Field Name To Hit Value";
         Main_ToolTip.SetToolTip(SetFieldName_CheckBox, "Set Field Name to Hit Value");
         SetFieldName_CheckBox.UseVisualStyleBackColor = true;
         // 
         // SetHitValue_CheckBox
         // 
         SetHitValue_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
         SetHitValue_CheckBox.AutoSize = true;
         SetHitValue_CheckBox.Location = new System.Drawing.Point(427, 3);
         SetHitValue_CheckBox.Name = "SetHitValue_CheckBox";
         SetHitValue_CheckBox.Size = new System.Drawing.Size(180, 19);
         SetHitValue_CheckBox.TabIndex = 2;
         SetHitValue_CheckBox.Text = "Set Hit Value To Field Name";
         Main_ToolTip.SetToolTip(SetHitValue_CheckBox, "Set Hit Value To Field Name");
         SetHitValue_CheckBox.UseVisualStyleBackColor = true;
         // 
         // Settings5_FlowLayoutPanel
         // 
         Settings5_FlowLayoutPanel.AutoSize = true;
         Settings5_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         AdjustZones_TableLayoutPanel.SetColumnSpan(Settings5_FlowLayoutPanel, 2);
         Settings5_FlowLayoutPanel.Controls.Add(Height_Label);
         Settings5_FlowLayoutPanel.Controls.Add(Height_TextBox);
         Settings5_FlowLayoutPanel.Controls.Add(FillMin_Label);
         Settings5_FlowLayoutPanel.Controls.Add(FillMin_TextBox);
         Settings5_FlowLayoutPanel.Controls.Add(FillMax_Label);
         Settings5_FlowLayoutPanel.Controls.Add(FillMax_TextBox);
         Settings5_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
         Settings5_FlowLayoutPanel.Location = new System.Drawing.Point(3, 36);
         Settings5_FlowLayoutPanel.Name = "Settings5_FlowLayoutPanel";
         Settings5_FlowLayoutPanel.Size = new System.Drawing.Size(743, 27);
         Settings5_FlowLayoutPanel.TabIndex = 1;
         // 
         // Height_Label
         // 
         Height_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
         Height_Label.AutoSize = true;
         Height_Label.Location = new System.Drawing.Point(3, 6);
         Height_Label.Name = "Height_Label";
         Height_Label.Size = new System.Drawing.Size(46, 15);
         Height_Label.TabIndex = 0;
         Height_Label.Text = "Height:";
         // 
         // Height_TextBox
         // 
         Height_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
         Height_TextBox.Location = new System.Drawing.Point(55, 3);
         Height_TextBox.Name = "Height_TextBox";
         Height_TextBox.Size = new System.Drawing.Size(38, 21);
         Height_TextBox.TabIndex = 1;
         Main_ToolTip.SetToolTip(Height_TextBox, "Enter the new zone height in pixels, or leave blank to skip this setting");
         Height_TextBox.KeyPress += Height_TextBox_KeyPress;
         // 
         // FillMin_Label
         // 
         FillMin_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
         FillMin_Label.AutoSize = true;
         FillMin_Label.Location = new System.Drawing.Point(99, 6);
         FillMin_Label.Name = "FillMin_Label";
         FillMin_Label.Size = new System.Drawing.Size(82, 15);
         FillMin_Label.TabIndex = 2;
         FillMin_Label.Text = "Hit Fill Min %:";
         // 
         // FillMin_TextBox
         // 
         FillMin_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
         FillMin_TextBox.Location = new System.Drawing.Point(187, 3);
         FillMin_TextBox.Name = "FillMin_TextBox";
         FillMin_TextBox.Size = new System.Drawing.Size(38, 21);
         FillMin_TextBox.TabIndex = 3;
         Main_ToolTip.SetToolTip(FillMin_TextBox, "Enter the minimum fill % in pixels, or leave blank to skip this setting");
         FillMin_TextBox.KeyPress += FillMin_TextBox_KeyPress;
         // 
         // FillMax_Label
         // 
         FillMax_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
         FillMax_Label.AutoSize = true;
         FillMax_Label.Location = new System.Drawing.Point(231, 6);
         FillMax_Label.Name = "FillMax_Label";
         FillMax_Label.Size = new System.Drawing.Size(85, 15);
         FillMax_Label.TabIndex = 4;
         FillMax_Label.Text = "Hit Fill Max %:";
         // 
         // FillMax_TextBox
         // 
         FillMax_TextBox.Location = new System.Drawing.Point(322, 3);
         FillMax_TextBox.Name = "FillMax_TextBox";
         FillMax_TextBox.Size = new System.Drawing.Size(38, 21);
         FillMax_TextBox.TabIndex = 5;
         Main_ToolTip.SetToolTip(FillMax_TextBox, "Enter the maximum fill % in pixels, or leave blank to skip this setting");
         FillMax_TextBox.KeyPress += FillMax_TextBox_KeyPress;
         // 
         // OtherSettings_GroupBox
         // 
         OtherSettings_GroupBox.AutoSize = true;
         OtherSettings_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         OtherSettings_GroupBox.Controls.Add(AdjustOtherZoneSettings_TableLayoutPanel);
         OtherSettings_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
         OtherSettings_GroupBox.Location = new System.Drawing.Point(3, 463);
         OtherSettings_GroupBox.Name = "OtherSettings_GroupBox";
         OtherSettings_GroupBox.Size = new System.Drawing.Size(755, 70);
         OtherSettings_GroupBox.TabIndex = 3;
         OtherSettings_GroupBox.TabStop = false;
         OtherSettings_GroupBox.Text = "Adjust Other Zone Settings Not Shown In The Grid";
         // 
         // AdjustOtherZoneSettings_TableLayoutPanel
         // 
         AdjustOtherZoneSettings_TableLayoutPanel.AutoSize = true;
         AdjustOtherZoneSettings_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         AdjustOtherZoneSettings_TableLayoutPanel.ColumnCount = 2;
         AdjustOtherZoneSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
         AdjustOtherZoneSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
         AdjustOtherZoneSettings_TableLayoutPanel.Controls.Add(UnsetUseOMR_CheckBox, 0, 0);
         AdjustOtherZoneSettings_TableLayoutPanel.Controls.Add(SetAutoMove_CheckBox, 1, 0);
         AdjustOtherZoneSettings_TableLayoutPanel.Controls.Add(SetLength_CheckBox, 0, 1);
         AdjustOtherZoneSettings_TableLayoutPanel.Controls.Add(UnsetAutoMove_CheckBox, 1, 1);
         AdjustOtherZoneSettings_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
         AdjustOtherZoneSettings_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
         AdjustOtherZoneSettings_TableLayoutPanel.Name = "AdjustOtherZoneSettings_TableLayoutPanel";
         AdjustOtherZoneSettings_TableLayoutPanel.RowCount = 2;
         AdjustOtherZoneSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
         AdjustOtherZoneSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
         AdjustOtherZoneSettings_TableLayoutPanel.Size = new System.Drawing.Size(749, 50);
         AdjustOtherZoneSettings_TableLayoutPanel.TabIndex = 0;
         // 
         // UnsetUseOMR_CheckBox
         // 
         UnsetUseOMR_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
         UnsetUseOMR_CheckBox.AutoSize = true;
         UnsetUseOMR_CheckBox.Location = new System.Drawing.Point(3, 3);
         UnsetUseOMR_CheckBox.Name = "UnsetUseOMR_CheckBox";
         UnsetUseOMR_CheckBox.Size = new System.Drawing.Size(209, 19);
         UnsetUseOMR_CheckBox.TabIndex = 0;
         UnsetUseOMR_CheckBox.Text = "Unset Use OMR Template Option";
         Main_ToolTip.SetToolTip(UnsetUseOMR_CheckBox, "Unset Use OMR Template Option");
         UnsetUseOMR_CheckBox.UseVisualStyleBackColor = true;
         // 
         // SetAutoMove_CheckBox
         // 
         SetAutoMove_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
         SetAutoMove_CheckBox.AutoSize = true;
         SetAutoMove_CheckBox.Location = new System.Drawing.Point(229, 3);
         SetAutoMove_CheckBox.Name = "SetAutoMove_CheckBox";
         SetAutoMove_CheckBox.Size = new System.Drawing.Size(180, 19);
         SetAutoMove_CheckBox.TabIndex = 1;
         SetAutoMove_CheckBox.Text = "Set Auto Move To Next Zone";
         Main_ToolTip.SetToolTip(SetAutoMove_CheckBox, "Set Auto Move To Next Zone");
         SetAutoMove_CheckBox.UseVisualStyleBackColor = true;
         SetAutoMove_CheckBox.CheckedChanged += SetAutoMove_CheckBox_CheckedChanged;
         // 
         // SetLength_CheckBox
         // 
         SetLength_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
         SetLength_CheckBox.AutoSize = true;
         SetLength_CheckBox.Location = new System.Drawing.Point(3, 28);
         SetLength_CheckBox.Name = "SetLength_CheckBox";
         SetLength_CheckBox.Size = new System.Drawing.Size(220, 19);
         SetLength_CheckBox.TabIndex = 2;
         SetLength_CheckBox.Text = "Set Length to Hit/Miss Value Length";
         Main_ToolTip.SetToolTip(SetLength_CheckBox, "Set Length to Hit/Miss Value Length");
         SetLength_CheckBox.UseVisualStyleBackColor = true;
         // 
         // UnsetAutoMove_CheckBox
         // 
         UnsetAutoMove_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
         UnsetAutoMove_CheckBox.AutoSize = true;
         UnsetAutoMove_CheckBox.Location = new System.Drawing.Point(229, 28);
         UnsetAutoMove_CheckBox.Name = "UnsetAutoMove_CheckBox";
         UnsetAutoMove_CheckBox.Size = new System.Drawing.Size(190, 19);
         UnsetAutoMove_CheckBox.TabIndex = 3;
         UnsetAutoMove_CheckBox.Text = "Unset Auto Move to Next Zone";
         Main_ToolTip.SetToolTip(UnsetAutoMove_CheckBox, "Unset Use OMR Template Option");
         UnsetAutoMove_CheckBox.UseVisualStyleBackColor = true;
         UnsetAutoMove_CheckBox.CheckedChanged += UnsetAutoMove_CheckBox_CheckedChanged;
         // 
         // Buttons_FlowLayoutPanel
         // 
         Buttons_FlowLayoutPanel.AutoSize = true;
         Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
         Buttons_FlowLayoutPanel.Controls.Add(OK_Button);
         Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
         Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
         Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 539);
         Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
         Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(755, 36);
         Buttons_FlowLayoutPanel.TabIndex = 0;
         Buttons_FlowLayoutPanel.WrapContents = false;
         // 
         // Cancel_Button
         // 
         Cancel_Button.AutoSize = true;
         Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         Cancel_Button.Location = new System.Drawing.Point(657, 3);
         Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
         Cancel_Button.Name = "Cancel_Button";
         Cancel_Button.Size = new System.Drawing.Size(95, 30);
         Cancel_Button.TabIndex = 1;
         Cancel_Button.Text = "&Cancel";
         Main_ToolTip.SetToolTip(Cancel_Button, "Ignore changes, close this screen");
         Cancel_Button.UseVisualStyleBackColor = true;
         // 
         // OK_Button
         // 
         OK_Button.AutoSize = true;
         OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         OK_Button.Location = new System.Drawing.Point(556, 3);
         OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
         OK_Button.Name = "OK_Button";
         OK_Button.Size = new System.Drawing.Size(95, 30);
         OK_Button.TabIndex = 0;
         OK_Button.Text = "&OK";
         Main_ToolTip.SetToolTip(OK_Button, "Accept the changes, close this screen");
         OK_Button.UseVisualStyleBackColor = true;
         OK_Button.Click += OK_Button_Click;
         // 
         // Main_TableLayoutPanel
         // 
         Main_TableLayoutPanel.AutoSize = true;
         Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         Main_TableLayoutPanel.ColumnCount = 1;
         Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
         Main_TableLayoutPanel.Controls.Add(Grid_GroupBox, 0, 0);
         Main_TableLayoutPanel.Controls.Add(SettingsInGrid_GroupBox, 0, 1);
         Main_TableLayoutPanel.Controls.Add(OtherSettings_GroupBox, 0, 2);
         Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 3);
         Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
         Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
         Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
         Main_TableLayoutPanel.RowCount = 4;
         Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
         Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
         Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
         Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
         Main_TableLayoutPanel.Size = new System.Drawing.Size(761, 578);
         Main_TableLayoutPanel.TabIndex = 0;
         // 
         // OMRSettings_Form
         // 
         AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
         AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
         ClientSize = new System.Drawing.Size(761, 578);
         Controls.Add(Main_TableLayoutPanel);
         Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
         MinimumSize = new System.Drawing.Size(748, 441);
         Name = "OMRSettings_Form";
         Text = "Adjust OMR Zone Settings";
         Grid_GroupBox.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)Zones_DataGridView).EndInit();
         SettingsInGrid_GroupBox.ResumeLayout(false);
         SettingsInGrid_GroupBox.PerformLayout();
         AdjustZones_TableLayoutPanel.ResumeLayout(false);
         AdjustZones_TableLayoutPanel.PerformLayout();
         Settings1_FlowLayoutPanel.ResumeLayout(false);
         Settings1_FlowLayoutPanel.PerformLayout();
         Apply_FlowLayoutPanel.ResumeLayout(false);
         Apply_FlowLayoutPanel.PerformLayout();
         Settings2_FlowLayoutPanel.ResumeLayout(false);
         Settings2_FlowLayoutPanel.PerformLayout();
         Settings4_FlowLayoutPanel.ResumeLayout(false);
         Settings4_FlowLayoutPanel.PerformLayout();
         Settings3_FlowLayoutPanel.ResumeLayout(false);
         Settings3_FlowLayoutPanel.PerformLayout();
         Settings5_FlowLayoutPanel.ResumeLayout(false);
         Settings5_FlowLayoutPanel.PerformLayout();
         OtherSettings_GroupBox.ResumeLayout(false);
         OtherSettings_GroupBox.PerformLayout();
         AdjustOtherZoneSettings_TableLayoutPanel.ResumeLayout(false);
         AdjustOtherZoneSettings_TableLayoutPanel.PerformLayout();
         Buttons_FlowLayoutPanel.ResumeLayout(false);
         Buttons_FlowLayoutPanel.PerformLayout();
         Main_TableLayoutPanel.ResumeLayout(false);
         Main_TableLayoutPanel.PerformLayout();
         ResumeLayout(false);
         PerformLayout();
      }
      #endregion
   }
}
