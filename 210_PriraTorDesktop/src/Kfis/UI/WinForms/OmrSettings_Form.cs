/*
 * Shows a grid in which the user edits OMR zone settings for a chosen set of fields of a
 * KfiConfiguration, either cell by cell or in bulk, and writes them back into that configuration
 * on OK. ResetZonesGrid builds twelve fixed columns and one row per zone index, then labels the
 * first column with group numbers. Cell edits pass through CellValidating, which leaves a success
 * flag and the failing cell in two shared fields; CellEndEdit reads them to reformat the value or
 * send the user back to that cell. Apply and OK both run ApplyCommonSettings, which pushes the
 * bulk inputs into the selected rows (or all rows when none is selected) and then clears those
 * inputs. OK then runs SaveSettings, which copies each row into the field at the same position in
 * the zone index array; until then the grid alone holds pending edits, apart from a border value
 * the fill measurement can write into a zone during Apply.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Imaging;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Discovery.UI;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System.ComponentModel;

using AppContext = PriraTor.Core.Common.AppContext;
using CoreKfi = PriraTor.Core.Kfis;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class OmrSettings_Form : FenveTia
{

    #region Private CONST

    /// <summary>
    /// Keywords typed into the hit, miss or N/A boxes, matched case-insensitively; hit and miss
    /// honour all three, N/A only ERASE.
    /// </summary>
    private const string ERASE_KEYWORD = "ERASE";
    private const string NUMBERS_KEYWORD = "NUMBERS";
    private const string ALPHABETS_KEYWORD = "ALPHABETS";

    #endregion

    #region Private readonly


    private readonly PlaceholderReplacer _placeholderReplacer;
    private readonly KfiConfiguration _kfi;
    /// <summary>
    /// Field indexes shown in the grid, in row order; SaveSettings and the fill measurement pair
    /// grid row i with entry i.
    /// </summary>
    private readonly int[] _zoneIndexes;
    /// <summary>
    /// Image the hit fill measurement reads its pages from.
    /// </summary>
    private readonly string _imagePath;
    private readonly IEventNotifier _eventNotifier;
    private readonly IMemoryServices _memoryServices;

    #endregion

    #region Private

    /// <summary>
    /// Written by CellValidating and read by CellEndEdit to choose between reformatting the cell
    /// and returning to the bad one.
    /// </summary>
    private bool _cellValidationSucceeded;
    /// <summary>
    /// Last failing cell, with X holding the row index and Y the column index, not screen
    /// coordinates.
    /// </summary>
    private Point _validatedCellLocation;

    #endregion

    #region Constructor

    /// <summary>
    /// Stores the dependencies and builds the controls; the grid stays empty until ResetZonesGrid
    /// runs.
    /// </summary>
    public OmrSettings_Form(
        AppContext app_context,
        KfiConfiguration kfi,
        int[] zone_ids,
        string image_file_path,
        IEventNotifier event_notifier,
        PlaceholderReplacer placeholder_replacer,
        IMemoryServices memory_services,
        ILogger logger)
        : base(app_context, logger)
    {
        _eventNotifier = event_notifier;
        _memoryServices = memory_services;
        _kfi = kfi;
        _zoneIndexes = zone_ids;
        _imagePath = image_file_path;
        _placeholderReplacer = placeholder_replacer;

        InitializeComponent();
    }

    #endregion

    #region Public methods

    public DialogResult ShowOmrSettingsDialog(IWin32Window owner) 
    {
        Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Adjust OMR Zone Settings";
        // ResetZonesGrid is handed to the base dialog helper as a callback that reports success as
        // a bool.
        return ShowOIDialog(owner, ResetZonesGrid, null);
    }

    /// <summary>
    /// Rebuilds the grid from scratch, so a second call drops unsaved cell edits. Column positions
    /// set here (0 group, 1 field number, 2 name, 3 hit, 4 miss, 5 N/A, 6 questionable, 7 border, 8
    /// width, 9 height, 10 min fill, 11 max fill) are the indexes every other method uses, so
    /// reordering them means changing all of them. Any exception is logged and reported as false.
    /// </summary>
    private bool ResetZonesGrid()
    {
        try
        {
            Zones_DataGridView.Rows.Clear();
            Zones_DataGridView.Columns.Clear();
            Zones_DataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;

            // The first two columns are read-only and grey, so the group and field number act as
            // fixed labels.
            var read_only = new DataGridViewCellStyle { ForeColor = Color.Gray };

            _ = Zones_DataGridView.Columns.Add("GroupNo_Column", "Group No");
            Zones_DataGridView.Columns["GroupNo_Column"].ReadOnly = true;
            Zones_DataGridView.Columns["GroupNo_Column"].DefaultCellStyle = read_only;
            _ = Zones_DataGridView.Columns.Add("FieldNo_Column", "Field No");
            Zones_DataGridView.Columns["FieldNo_Column"].ReadOnly = true;
            Zones_DataGridView.Columns["FieldNo_Column"].DefaultCellStyle = read_only;

            _ = Zones_DataGridView.Columns.Add("FieldName_Column", "Field Name");
            _ = Zones_DataGridView.Columns.Add("HitValue_Column", "Hit Value");
            _ = Zones_DataGridView.Columns.Add("MissValue_Column", "Miss Value");
            _ = Zones_DataGridView.Columns.Add("NAValue_Column", "NA Value");
            _ = Zones_DataGridView.Columns.Add("Questionable_Column", "Quest %");
            _ = Zones_DataGridView.Columns.Add("Border_Column", "Border %");
            _ = Zones_DataGridView.Columns.Add("BoxWidth_Column", "Box Width");
            _ = Zones_DataGridView.Columns.Add("BoxHeight_Column", "Box Height");
            _ = Zones_DataGridView.Columns.Add("MinFill_Column", "Min Fill %");
            _ = Zones_DataGridView.Columns.Add("MaxFill_Column", "Max Fill %");

            // add omr zones
            for (int c = 0; c < _zoneIndexes.Length; c++)
                AddRow(_zoneIndexes[c]);

            // Group labels are given by position: the r-th row gets the group of the r-th member
            // counted across OmrGroups in order, without checking which zone that row holds.
            // Example: groups of 2 and 3 members label rows 0 and 1 as group 1 and rows 2 to 4 as
            // group 2; rows past the total member count keep an empty cell.
            int r = 0;
            for (int g = 0; g < _kfi.OmrGroups.Count; g++)
            {                
                var members = _kfi.OmrMembersFor(g);

                if (members.Any())
                {
                    for (int m = 0; m < members.Count(); m++)
                    {
                        if (r < Zones_DataGridView.RowCount)
                        {
                            var cell = Zones_DataGridView.Rows[r].Cells[0];
                            // Cell 0 starts empty, so the result is a space followed by the group
                            // number, e.g. " 2"; ApplyCommonSettings compares this exact text when
                            // it restarts numbering per group.
                            cell.Value = $"{Zones_DataGridView.Rows[r].Cells[0].FormattedValue.ToString()?.Trim()} {g + 1}";
                            r++;
                        }
                    }

                }

            }

            // An empty grid is disabled so no cell can be edited.
            if (Zones_DataGridView.RowCount > 0)
            {
                Zones_DataGridView.Enabled = true;
                Zones_DataGridView.Rows[0].Cells[0].Selected = true;
            }
            else
                Zones_DataGridView.Enabled = false;

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Appends one row showing the field at zone_index; indexes outside Fields are skipped without
    /// a message, which leaves fewer rows than zone indexes. Width and height are shown as right
    /// minus left and bottom minus top, e.g. left 100 and right 130 give 30.
    /// </summary>
    private void AddRow(int zone_index)
    {
        try
        {
            if (zone_index >= 0 && zone_index < _kfi.Fields.Count)
            {
                // Turning AllowUserToAddRows on briefly creates the blank new-row line, so
                // Rows.Count - 1 is its index; Rows.Add inserts above it, so the added row takes
                // index row_n, and turning the option off again removes the blank line.
                Zones_DataGridView.AllowUserToAddRows = true;
                int row_n = Zones_DataGridView.Rows.Count - 1;
                _ = Zones_DataGridView.Rows.Add();
                Zones_DataGridView.AllowUserToAddRows = false;
                var zone = _kfi.Fields[zone_index];
                Zones_DataGridView.Rows[row_n].Cells[0].Value = string.Empty;
                Zones_DataGridView.Rows[row_n].Cells[1].Value = $"{zone_index + 1}";
                Zones_DataGridView.Rows[row_n].Cells[2].Value = zone.Name;
                Zones_DataGridView.Rows[row_n].Cells[3].Value = zone.HitValue;
                Zones_DataGridView.Rows[row_n].Cells[4].Value = zone.MissValue;
                Zones_DataGridView.Rows[row_n].Cells[5].Value = zone.NAValue;
                // Questionable is shown with two decimals, matching the format that cell
                // validation gives this column.
                Zones_DataGridView.Rows[row_n].Cells[6].Value = $"{zone.HitFillQuestionablePercentage:0.00}";
                Zones_DataGridView.Rows[row_n].Cells[7].Value = zone.ZoneOmrBorderPercentage.ToString();
                Zones_DataGridView.Rows[row_n].Cells[8].Value = $"{zone.ZoneRight - zone.ZoneLeft}";
                Zones_DataGridView.Rows[row_n].Cells[9].Value = $"{zone.ZoneBottom - zone.ZoneTop}";
                Zones_DataGridView.Rows[row_n].Cells[10].Value = zone.HitFillMinimumPercentage.ToString();
                Zones_DataGridView.Rows[row_n].Cells[11].Value = zone.HitFillMaximumPercentage.ToString();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Applies any bulk inputs still waiting in the top boxes before saving, so values typed but
    /// never applied still reach the zones. The four other-settings checkboxes are read inside
    /// SaveSettings and are cleared only after it. The form is disabled while this runs, and the
    /// dialog closes with OK even when saving logged an error.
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
    /// Keystroke filters for the bulk inputs go through FormUtil: width, height and border use the
    /// digit filter, while the percentage and adjustment boxes use the decimal filter, which also
    /// receives the box's current text.
    /// </summary>
    private void Width_TextBox_KeyPress(object sender, KeyPressEventArgs e) => FormUtil.AllowDigitsOnly(sender, e, true);
    private void Height_TextBox_KeyPress(object sender, KeyPressEventArgs e) => FormUtil.AllowDigitsOnly(sender, e, true);
    private void FillMin_TextBox_KeyPress(object sender, KeyPressEventArgs e) => FormUtil.AllowDecimalsOnly(sender, e, FillMin_TextBox.Text, true);
    private void FillMax_TextBox_KeyPress(object sender, KeyPressEventArgs e) => FormUtil.AllowDecimalsOnly(sender, e, FillMax_TextBox.Text, true);
    private void AdjustHitFillMin_TextBox_KeyPress(object sender, KeyPressEventArgs e) => FormUtil.AllowDecimalsOnly(sender, e, AdjustHitFillMin_TextBox.Text, false);

    /// <summary>
    /// Set and Unset auto-move are kept exclusive: checking one clears the other, and the cleared
    /// box's handler then does nothing because its box is unchecked, so the two handlers do not
    /// loop.
    /// </summary>
    private void SetAutoMove_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (SetAutoMove_CheckBox.Checked)
            UnsetAutoMove_CheckBox.Checked = false;
    }

    private void UnsetAutoMove_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (UnsetAutoMove_CheckBox.Checked)
            SetAutoMove_CheckBox.Checked = false;
    }

    private void Border_TextBox_KeyPress(object sender, KeyPressEventArgs e) => FormUtil.AllowDigitsOnly(sender, e, false);
    private void Questionable_TextBox_KeyPress(object sender, KeyPressEventArgs e) => FormUtil.AllowDecimalsOnly(sender, e, Questionable_TextBox.Text, true);
    
    #endregion

    #region Private methods

    /// <summary>
    /// Copies each grid row back into its field, pairing row i with _zoneIndexes[i]. Text cells
    /// always overwrite the zone, while numeric cells that fail to parse leave that setting
    /// unchanged. An exception is logged and ends the loop, so zones after the failing one keep
    /// their old values.
    /// </summary>
    private void SaveSettings()
    {
        try
        {
            for (int i = 0; i < _zoneIndexes.Length; i++)
            {
                var zone = _kfi.Fields[_zoneIndexes[i]];
                var row = Zones_DataGridView.Rows[i];
                zone.Name = row.Cells[2].FormattedValue?.ToString() ?? string.Empty;
                zone.HitValue = row.Cells[3].FormattedValue?.ToString() ?? string.Empty;
                zone.MissValue = row.Cells[4].FormattedValue?.ToString() ?? string.Empty;
                zone.NAValue = row.Cells[5].FormattedValue?.ToString() ?? string.Empty;
                // Percentages above 100 are stored as 100, e.g. 120 becomes 100.
                if (decimal.TryParse(row.Cells[6].FormattedValue?.ToString(), out var questionable_fill))
                    zone.HitFillQuestionablePercentage = Math.Min(100.0M, questionable_fill);
                if (int.TryParse(row.Cells[7].FormattedValue?.ToString(), out var border))
                    zone.ZoneOmrBorderPercentage = border;
                if (int.TryParse(row.Cells[8].FormattedValue?.ToString(), out int width))
                {
                    var rectangle = zone.Rectangle;
                    // Negative and unchanged widths leave the rectangle as it is.
                    if (width >= 0 && (rectangle.Width != width))
                    {
                        // The zone is resized around its current centre: with ZoneLeft 100 and
                        // width 20 the centre is 110, so a new width of 10 gives left 110 - 5 =
                        // 105.
                        var left = (int)(zone.ZoneLeft + rectangle.Width / 2f) - (width / 2);
                        // Odd widths are stored one pixel wider, e.g. 11 gives left 110 - 5 = 105
                        // and width 12.
                        if ((width % 2) == 0)
                            zone.Rectangle = new Rectangle(left, rectangle.Top, width, rectangle.Height);
                        else
                            zone.Rectangle = new Rectangle(left, rectangle.Top, width + 1, rectangle.Height);
                    }
                }
                if (int.TryParse(row.Cells[9].FormattedValue?.ToString(), out int height) && height >= 0)
                {
                    var rectangle = zone.Rectangle;
                    if (rectangle.Height != height)
                    {
                        // Height uses the same centring on the vertical axis: with ZoneTop 50 and
                        // height 10 the centre is 55, so a new height of 7 gives top 55 - 3 = 52
                        // and a stored height of 8.
                        var top = (int)(zone.ZoneTop + rectangle.Height / 2f) - (height / 2);
                        if ((height % 2) == 0)
                            zone.Rectangle = new Rectangle(rectangle.Left, top, rectangle.Width, height);
                        else
                            zone.Rectangle = new Rectangle(rectangle.Left, top, rectangle.Width, height + 1);
                    }
                }
                // The grid keeps min and max fill as typed; the cap of 100 is applied only here.
                if (decimal.TryParse(row.Cells[10].FormattedValue?.ToString(), out var fill_min))
                    zone.HitFillMinimumPercentage = Math.Min(100.0M, fill_min);
                if (decimal.TryParse(row.Cells[11].FormattedValue?.ToString(), out var fill_max))
                    zone.HitFillMaximumPercentage = Math.Min(100.0M, fill_max);
                // The four other-settings checkboxes are not shown in the grid and act on every
                // saved zone, not just selected rows.
                if (UnsetUseOMR_CheckBox.Checked)
                    zone.UseFormLevelOmrZoneDefaults = false;
                // MaxLength becomes the longer of the hit and miss texts plus 2, e.g. "YES" and
                // "NO" give 5.
                if (SetLength_CheckBox.Checked)
                    zone.MaxLength = Math.Max(row.Cells[3].FormattedValue.ToString().Length, row.Cells[4].FormattedValue.ToString().Length) + 2;
                if (SetAutoMove_CheckBox.Checked) 
                    zone.AutoMoveToNextField = true;
                if (UnsetAutoMove_CheckBox.Checked)
                    zone.AutoMoveToNextField = false;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Changes only the grid; zones are written on OK. Nothing happens when the grid is empty.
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
    /// Pushes the bulk inputs into the target rows in row order, then clears the inputs so a second
    /// Apply does not repeat them. Each row goes through the steps in a fixed order, and later
    /// steps read values that earlier ones wrote. An exception is logged and ends the pass, leaving
    /// later rows untouched and the inputs not cleared.
    /// </summary>
    private void ApplyCommonSettings()
    {
        int hit_value = 1;
        int miss_value = 1;
        int field_name = 1;
        string hit_value_group_key = string.Empty;
        string miss_value_group_key = string.Empty;

        try
        {
            // Counters are seeded before the loop because the group key starts as the empty
            // string: rows whose group cell is also empty never trigger the reset below and must
            // still start at 1 or 'a'.
            if (HitValue_TextBox.Text.Equals(ALPHABETS_KEYWORD, StringComparison.InvariantCultureIgnoreCase)) 
                hit_value = CharToASCII('a');
            else
                hit_value = 1;

            if (MissValue_TextBox.Text.Equals(ALPHABETS_KEYWORD, StringComparison.InvariantCultureIgnoreCase))
                miss_value = CharToASCII('a');
            else
                miss_value = 1;

            // Target rows are the fully selected rows, or every row when no row is selected;
            // selecting single cells still counts as no rows.
            bool apply_to_all = Zones_DataGridView.SelectedRows.Count == 0;

            for (int i = 0; i < Zones_DataGridView.RowCount; i++)
            {
                
                if (Zones_DataGridView.Rows[i].Selected || apply_to_all)
                {
                    var row = Zones_DataGridView.Rows[i];
                    if (ResetFieldNames_CheckBox.Checked)
                    {
                        // Field names become 1, 2, 3 and so on across the target rows only, stored
                        // as numbers rather than text.
                        row.Cells[2].Value = field_name;
                        field_name++;
                    }
                    if (!string.IsNullOrEmpty(HitValue_TextBox.Text))
                    {
                        if (HitValue_TextBox.Text.Equals(ERASE_KEYWORD, StringComparison.InvariantCultureIgnoreCase))
                            row.Cells[3].Value = string.Empty;
                        else if (HitValue_TextBox.Text.Equals(NUMBERS_KEYWORD, StringComparison.InvariantCultureIgnoreCase)) 
                        {
                            // NUMBERS restarts at 1 whenever the group cell differs from the
                            // previous target row's, e.g. groups " 1", " 1", " 2" get 1, 2, 1.
                            // Only the last key is kept, so a group that reappears after another
                            // starts again at 1.
                            if (row.Cells[0].FormattedValue?.ToString() != hit_value_group_key)
                            {
                                hit_value_group_key = row.Cells[0].FormattedValue?.ToString() ?? string.Empty;
                                hit_value = 1;
                            }
                            row.Cells[3].Value = hit_value.ToString();
                            hit_value++;
                        }
                        else if (HitValue_TextBox.Text.Equals(ALPHABETS_KEYWORD, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (row.Cells[0].FormattedValue?.ToString() != hit_value_group_key)
                            {
                                hit_value_group_key = row.Cells[0].FormattedValue?.ToString() ?? string.Empty;
                                hit_value = CharToASCII('a');
                            }
                            // ALPHABETS follows the same per-group rule with letters, e.g. groups
                            // " 1", " 1", " 2" get a, b, a.
                            row.Cells[3].Value = ASCIIToChar(hit_value).ToString();
                            hit_value++;
                            // After z the letter wraps back to a, so the 27th row of one group
                            // gets a.
                            if (hit_value > CharToASCII('a') + 25) 
                            {
                                hit_value = CharToASCII('a');
                            }
                        }
                        else
                            row.Cells[3].Value = HitValue_TextBox.Text;
                    }
                    // Miss values follow the same ERASE, NUMBERS, ALPHABETS or literal rules with
                    // their own counter and group key.
                    if (!string.IsNullOrEmpty(MissValue_TextBox.Text))
                    {
                        if (MissValue_TextBox.Text.Equals(ERASE_KEYWORD, StringComparison.InvariantCultureIgnoreCase))
                            row.Cells[4].Value = string.Empty;
                        else if (MissValue_TextBox.Text.Equals(NUMBERS_KEYWORD, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (row.Cells[0].FormattedValue?.ToString() != miss_value_group_key)
                            {
                                miss_value_group_key = row.Cells[0].FormattedValue?.ToString() ?? string.Empty;
                                miss_value = 1;
                            }
                            row.Cells[4].Value = miss_value.ToString();
                            miss_value++;
                        }
                        else if (MissValue_TextBox.Text.Equals(ALPHABETS_KEYWORD, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (row.Cells[0].FormattedValue?.ToString() != miss_value_group_key)
                            {
                                miss_value_group_key = row.Cells[0].FormattedValue?.ToString() ?? string.Empty;
                                miss_value = CharToASCII('a');
                            }
                            row.Cells[4].Value = ASCIIToChar(miss_value).ToString();
                            miss_value++;
                            if (miss_value > CharToASCII('a') + 25) 
                            {
                                miss_value = CharToASCII('a');
                            }
                        }
                        else
                            row.Cells[4].Value = MissValue_TextBox.Text;
                    }
                    // N/A values take only ERASE or literal text; NUMBERS and ALPHABETS are stored
                    // as typed.
                    if (!string.IsNullOrEmpty(NAValue_TextBox.Text))
                    {
                        if (NAValue_TextBox.Text.Equals(ERASE_KEYWORD, StringComparison.InvariantCultureIgnoreCase))
                            row.Cells[5].Value = string.Empty;
                        else
                            row.Cells[5].Value = NAValue_TextBox.Text;
                    }
                    // Questionable takes zero or more and is stored with two decimals, e.g. 7.5
                    // becomes 7.50; blank or invalid input leaves the cells alone.
                    if (isPositiveDecimal(Questionable_TextBox.Text)) 
                        row.Cells[6].Value = string.IsNullOrEmpty(Questionable_TextBox.Text) ? string.Empty : $"{decimal.Parse(Questionable_TextBox.Text):0.00}";
                    // Border uses int parsing, which accepts a negative value, while width and
                    // height use uint parsing, which does not; each stores the typed text
                    // unchanged.
                    if (int.TryParse(Border_TextBox.Text, out int border))
                        row.Cells[7].Value = Border_TextBox.Text;
                    if (uint.TryParse(Width_TextBox.Text, out uint width))
                        row.Cells[8].Value = Width_TextBox.Text;
                    if (uint.TryParse(Height_TextBox.Text, out uint height))
                        row.Cells[9].Value = Height_TextBox.Text;
                    // Fill limits are stored as typed, so values over 100 stay in the grid until
                    // SaveSettings caps them.
                    if (isPositiveDecimal(FillMin_TextBox.Text))
                        row.Cells[10].Value = FillMin_TextBox.Text;
                    if (isPositiveDecimal(FillMax_TextBox.Text))
                        row.Cells[11].Value = FillMax_TextBox.Text;
                    // Runs after the hit value step, so the name takes the newly applied hit
                    // value; with both copy boxes checked, the hit value is then copied back from
                    // that same name and ends unchanged.
                    if (SetFieldName_CheckBox.Checked)
                        row.Cells[2].Value = row.Cells[3].FormattedValue?.ToString() ?? string.Empty;
                    if (SetHitValue_CheckBox.Checked)
                        row.Cells[3].Value = row.Cells[2].FormattedValue?.ToString() ?? string.Empty;
                    // Measures the zone's current fill on the image and writes it into the Min
                    // Fill cell, once for each target row; zones that are not OMR zones are
                    // skipped.
                    if (SetHitFillMin_CheckBox.Checked)
                    {
                        var zone = _kfi.Fields[_zoneIndexes[i]];
                        if (zone != null)
                        {
                            if (zone.RecognitionType == RecognitionTypes.OMRZone)
                            {
                                // For zones that do not use form-level defaults, the grid's border
                                // value is written into the zone itself before the recognition
                                // context is built from _kfi, so this change is made at Apply time
                                // rather than on OK.
                                if (!zone.UseFormLevelOmrZoneDefaults) 
                                    zone.ZoneOmrBorderPercentage = int.Parse(row.Cells[7].FormattedValue?.ToString() ?? string.Empty);

                                using (var imagXpress = new global::PriraTor.Images.Drarivan.ImagXpressFactory(ExternalLicensingProxy.Instance).Create())
                                {
                                    // The page count read from the image file feeds the document
                                    // info passed to recognition.
                                    int number_of_pages = Drarivan.ImagXpressSdk.ImageX.NumPages(imagXpress, _imagePath);
                                    var doc_info = CoreKfi.Managers.KfiManager.CreateBasicDocumentInfo(_imagePath, number_of_pages);

                                    var kfi_context = Core.Kfis.Contexts.BasicKfiContext.FromKfi(_kfi);
                                    var zon_context = kfi_context.Fields[zone.Index];

                                    var profile_repository_factory = DiscoveryUIServices.Instance.CreateProfileRepositoryFactoryForUI(_appContext, _logger);
                                    var connector_ui_context = WinFormsConnectorUIContextFactory.Create(this, _logger);
                                    var data_source_lookup_handler_factory = _appContext.ConnectorServices.CreateDataSourceLookupHandlerFactory(_placeholderReplacer, connector_ui_context);

                                    using (var image_processor = new ImageProcessor_Class(_logger))
                                    {
                                        var result = CoreKfi.FieldRecognition.PerformRecognitionOnFieldForTesting(
                                            image_processor,
                                            kfi_context,
                                            zon_context,
                                            doc_info,
                                            _appContext,
                                            profile_repository_factory,
                                            _placeholderReplacer,
                                            false,
                                            data_source_lookup_handler_factory,
                                            _eventNotifier, _memoryServices, _logger, 0, false, false);
                                        // Rounded to two places, e.g. 42.567 becomes 42.57.
                                        row.Cells[10].Value = Math.Round(result.FillPercentage, 2).ToString();
                                    }
                                }
                            }
                        }
                    }
                    // The delta is added after any measurement, so it shifts the freshly measured
                    // value, e.g. 42.57 with a delta of -5 gives 37.57. The sum is not capped
                    // here.
                    if (decimal.TryParse(AdjustHitFillMin_TextBox.Text, out var fill_min_delta))
                    {
                        if (decimal.TryParse(row.Cells[10].FormattedValue?.ToString(), out var fill_min))
                            row.Cells[10].Value = $"{fill_min + fill_min_delta}";
                    }
                }
            }
            // Reached only after every target row succeeds.
            ClearCommonSettings();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Accepts zero and above; null, empty and non-numeric text give false.
    /// </summary>
    private static bool isPositiveDecimal(string value) => decimal.TryParse(value, out decimal v) ? (v >= 0.0m) : false;

    /// <summary>
    /// Resets only the inputs ApplyCommonSettings reads; the four other-settings checkboxes stay
    /// set until OK clears them.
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
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Checks a committed cell by column and rejects bad input by cancelling the event, which keeps
    /// the user in the cell. Columns 0 to 5 pass without checks, and blank is an error in every
    /// checked column. The outcome goes to _cellValidationSucceeded and the failing cell to
    /// _validatedCellLocation for CellEndEdit. An exception is logged and leaves the flag at its
    /// previous value.
    /// </summary>
    private void Zones_DataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
    {
        bool contains_error = false;

        try
        {
            switch (e.ColumnIndex)
            {
                case 6: // 6 is the Questionable column
                case 10: // 10 is the Fill Min column
                case 11: // 11 is the Fill Max column
                    // Must be a decimal of zero or more; a valid entry is rewritten with two
                    // decimals, e.g. 5 becomes 5.00.
                    if (!isPositiveDecimal(e.FormattedValue?.ToString()))
                    {
                        if (!string.IsNullOrEmpty(e.FormattedValue?.ToString()))
                        {
                            LoggingNotification.LogWarningAndShowUser($"Text at row {e.RowIndex + 1} of the '{Zones_DataGridView.Columns[e.ColumnIndex].HeaderText}' column must be a positive decimal value.", "Invalid Entry");
                            Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected = true;
                            _validatedCellLocation = new Point(e.RowIndex, e.ColumnIndex);
                            contains_error = true;
                            // This break leaves the whole switch, skipping the formatting below.
                            break;
                        }
                    }
                    if (!string.IsNullOrEmpty(e.FormattedValue?.ToString()))
                    {
                        _logger.LogInformation($"Formating value at row {e.RowIndex}, column {e.ColumnIndex}");
                        Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = $"{decimal.Parse(e.FormattedValue.ToString()):0.00}";
                    }
                    else
                    {
                        DisplayBlankCellValueWarning(e.RowIndex, e.ColumnIndex);
                        contains_error = true;
                    }
                    break;
                // Border accepts any decimal, negatives included, and is given two decimals here;
                // CellEndEdit later turns it into a whole number.
                case 7: // 7 is the border column
                    if (!decimal.TryParse(e.FormattedValue?.ToString(), out var value))
                    {
                        if (!string.IsNullOrEmpty(e.FormattedValue?.ToString()))
                        {
                            LoggingNotification.LogWarningAndShowUser($"Text at row {e.RowIndex + 1} of the '{Zones_DataGridView.Columns[e.ColumnIndex].HeaderText}' column must be a decimal value.", "Invalid Entry");
                            Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected = true;
                            _validatedCellLocation = new Point(e.RowIndex, e.ColumnIndex);
                            contains_error = true;
                            break;
                        }
                    }
                    if (!string.IsNullOrEmpty(e.FormattedValue?.ToString()))
                    {
                        _logger.LogInformation($"Formating value at row {e.RowIndex}, column {e.ColumnIndex}");
                        Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = $"{decimal.Parse(e.FormattedValue.ToString()):0.00}";
                    }
                    else
                    {
                        DisplayBlankCellValueWarning(e.RowIndex, e.ColumnIndex);
                        contains_error = true;
                    }
                    break;
                // Only columns 8 and 9 reach the check below, since 6, 7, 10 and 11 have their own
                // cases and lower columns fail the test; they must be whole numbers of zero or
                // more.
                default: // default gets all columns greater than 7
                    if (e.ColumnIndex > 6)
                    {
                        if (!uint.TryParse(e.FormattedValue?.ToString(), out var _))
                        {
                            if (!string.IsNullOrEmpty(e.FormattedValue?.ToString()))
                            {
                                LoggingNotification.LogWarningAndShowUser($"Text at row {e.RowIndex + 1} of the '{Zones_DataGridView.Columns[e.ColumnIndex].HeaderText}' column must be a positive integer value.", "Invalid Entry");
                                Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected = true;
                                _validatedCellLocation = new Point(e.RowIndex, e.ColumnIndex);
                                contains_error = true;
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(e.FormattedValue?.ToString()))
                        {
                            _logger.LogInformation($"Formating value at row {e.RowIndex}, column {e.ColumnIndex}");
                            // The two-decimal form is short-lived: CellEndEdit reformats these
                            // columns as whole numbers, e.g. 30 becomes 30.00 and then 30.
                            Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = $"{decimal.Parse(e.FormattedValue.ToString()):0.00}";
                        }
                        else
                        {
                            DisplayBlankCellValueWarning(e.RowIndex, e.ColumnIndex);
                            contains_error = true;
                        }
                    }
                    break;
            }
            // Cancelling keeps the edit open on the bad cell.
            if (contains_error)
                e.Cancel = true;
            _cellValidationSucceeded = !contains_error;
        }
        catch (Exception ex)
        {

            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Shows the blank-cell message with row and column counted from 1 and remembers the cell,
    /// counted from 0, for CellEndEdit.
    /// </summary>
    private void DisplayBlankCellValueWarning(int row_index, int column_index)
    {
        try
        {
            LoggingNotification.LogInformationAndShowUser($"Invalid value at row {row_index + 1}, column {column_index + 1}. Cell cannot be blank.", "Invalid entry");
            _validatedCellLocation = new Point(row_index, column_index);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Uses the flag set by CellValidating: after success the value is reformatted for its column,
    /// otherwise the current cell moves back to the remembered failing cell and editing restarts
    /// there.
    /// </summary>
    private void Zones_DataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
        Zones_DataGridView.Rows[e.RowIndex].ErrorText = string.Empty;
        if (_cellValidationSucceeded)
        {
            switch (e.ColumnIndex)
            {
                case 6: // 6 is the Questionable column                    
                case 10: // 10 is the Min Fill Min column
                case 11: // 11 is the Fill Max column
                    // Null values are left as they are; others get two decimals.
                    if (Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null)
                        Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = $"{decimal.Parse(Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString()):0.00}";
                    break;
                // Columns 7 to 9 are stored as whole numbers, e.g. border 12.00 becomes 12, which
                // SaveSettings needs because it reads them with int parsing.
                default: // default gets all columns greater than 6
                    if (e.ColumnIndex > 6)
                        Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = $"{decimal.Parse(Zones_DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString()):0}";
                    break;
            }
        }
        else
        {
            Zones_DataGridView.CurrentCell = Zones_DataGridView.Rows[_validatedCellLocation.X].Cells[_validatedCellLocation.Y];
            Zones_DataGridView.BeginEdit(true);
        }
    }

    /// <summary>
    /// Keeps the group title in step with ApplyCommonSettings, where an empty row selection means
    /// every row.
    /// </summary>
    private void Zones_DataGridView_SelectionChanged(object sender, EventArgs e)
    {
        if (Zones_DataGridView.SelectedRows.Count == 0)
            SettingsInGrid_GroupBox.Text = "Adjust All Zones In The Grid Using Options Below";
        else
            SettingsInGrid_GroupBox.Text = "Adjust All Zones In The Selected Rows Using Options Below";
    }

    /// <summary>
    /// Letters are handled as UTF-16 code values, so 'a' is 97 and 'a' + 25 is 122, the code of
    /// 'z'.
    /// </summary>
    private static int CharToASCII(char char_to_convert) => Convert.ToInt32(char_to_convert);
    private static char ASCIIToChar(int int_to_convert) => Convert.ToChar(int_to_convert);


    #endregion    
}
