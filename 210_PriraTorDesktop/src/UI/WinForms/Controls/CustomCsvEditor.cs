/*
 * Edits a delimited-text output definition made of four areas (header, data, line items, footer),
 * each an AreaSettings holding its text rows and a per-row count of included columns.
 * ApplyCsvSettings is the central refresh: it chooses which of the four grids draws each area,
 * computes each area's first row inside that grid, sizes and fills the grids, then labels rows and
 * lines up column widths. Data flows the other way through cell edits, menu commands and
 * placeholder insertion, which rewrite an area's Rows or Format and then call ApplyCsvSettings
 * again, so the settings text is what every rebuild starts from. Initialise must run before
 * Settings is assigned, and the _applyingSettings flag keeps a rebuild from re-entering itself or
 * saving its own cell changes back. A checkbox tree and an in-edit Insert dropdown, both rebuilt
 * from the selected KFI configuration, supply placeholder values for new columns and cells.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Placeholders;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Logging;
using PriraTor.Kfis.Output;
using PriraTor.LineItems.Placeholders;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using PriraTor.Primitives.Extensions;
using PriraTor.Primitives.Formatting;
using PriraTor.Windows.WinForms.Controls;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using EnumerableExtensions = PriraTor.Collections.Extensions.EnumerableExtensions;

namespace PriraTor.Desktop.UI.WinForms.Controls;

internal partial class CustomCsvEditor : UserControl
{
    #region Member variables

    /// <summary>
    /// Minimum pixel width for every generated column. ResetColumnWidths restores it before each
    /// width match, and StretchLastColumn raises it only on a grid's last column.
    /// </summary>
    private const Int32 MIN_COLUMN_WIDTH = 80;

    /// <summary>
    /// Per-area row limits, copied into AreaSettings.MaxRows by its constructor. When several areas
    /// share one grid, their limits are summed and passed on when that grid's height is sized.
    /// </summary>
    private const Int32 MAX_HEADER_ROWS = 3;

    private const Int32 MAX_DATA_ROWS = 5;

    private const Int32 MAX_LINEITEMS_ROWS = 2;

    private const Int32 MAX_FOOTER_ROWS = 2;

    /// <summary>
    /// Backing store for Settings. The getter creates it on demand, and Initialise or the setter
    /// replaces it. The Grid and FirstRowIndex of each area inside it are rewritten by
    /// ApplyCsvSettings, so they are only meaningful after a refresh.
    /// </summary>
    private CustomCsvSettings _settings;

    /// <summary>
    /// Re-entry guard for ApplyCsvSettings. CellEndEdit and ColumnDisplayIndexChanged also check
    /// it, so the EndEdit calls and column changes the rebuild itself makes are not saved back as
    /// user edits.
    /// </summary>
    private Boolean _applyingSettings;

    /// <summary>
    /// Set while AlignScrollPositions copies one offset to every grid, because each assignment can
    /// raise Scroll again and would otherwise recurse.
    /// </summary>
    private Boolean _aligningScrollPositions;

    /// <summary>
    /// Grid that menu and placeholder commands act on. It changes on Enter and when a context menu
    /// opens, and ApplyCsvSettings moves it to the primary area's grid when its own grid has been
    /// hidden.
    /// </summary>
    private DoubleBufferedDataGridView _currentGrid;

    /// <summary>
    /// Snapshot of the configuration object the placeholder tree was last built for. It is compared
    /// by reference together with _lastLineItemsItem to decide whether SetupPlaceholders must run
    /// again.
    /// </summary>
    private KfiConfiguration _lastKfi;

    /// <summary>
    /// Top-level tree nodes are created once, on the first SetupPlaceholders call, and reused. The
    /// optional ones are removed from and reinserted into the tree rather than recreated.
    /// </summary>
    private TreeNode _fieldsNode;

    private TreeNode _systemNode;

    private TreeNode _zoneImagesNode;

    private TreeNode _lineitemsNode;

    /// <summary>
    /// Line-items submenu of the in-edit Insert dropdown. Its Enabled state is set each time that
    /// dropdown opens, and it stays null when the selected line-items index is out of range.
    /// </summary>
    private ToolStripMenuItem _lineitemsPlaceholderMenu;

    private TreeNode _groupsNode;

    private TreeNode _groupHitsNode;

    private TreeNode _groupExpectedNode;

    #endregion

    /// <summary>
    /// Null until Initialise. ThrowIfNotInitialised uses that to refuse early Settings assignments,
    /// and SelectedKfi falls back to it when the settings carry no configuration.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    private AppContext _appContext;

    /// <summary>
    /// Also assigned only in Initialise. The warning and error paths in ApplyCsvSettings and the
    /// menu handlers call it without a null check.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    private ILogger _logger;

    /// <summary>
    /// Row-header width shared by all grids in use, so their first cells start at the same x
    /// position. The value -1 means unknown and forces ApplyRowHeaders to measure again;
    /// OnVisibleChanged resets it each time the control is shown.
    /// </summary>
    private Int32 _rowHeaderWidth = -1;

    /// <summary>
    /// Line-items field index that goes with _lastKfi in the snapshot. A change in either one makes
    /// ApplyCsvSettings rebuild the placeholders.
    /// </summary>
    private Int32 _lastLineItemsItem = -1;

    /// <summary>
    /// Fields of the selected configuration flagged IsGrid, kept in field order.
    /// Settings.LineItemsItem indexes into this list, and when it is empty, line-items output is
    /// switched off.
    /// </summary>
    private List<KfiFieldConfiguration> _lineItemsFields = new List<KfiFieldConfiguration>();

    private Boolean _readOnly;

    /// <summary>
    /// Set when the placeholder tree is deferred, either by Initialise's default path or while the
    /// control is hidden. OnVisibleChanged consumes it.
    /// </summary>
    private Boolean _placeholderUpdatePending;

    /// <summary>
    /// Checked leaf placeholders in the order they were checked, which is the order their values
    /// become new columns. Parent nodes have no Tag and are never added here.
    /// </summary>
    private readonly List<TreeNode> _selectedPlaceholders = new List<TreeNode>();

    /// <summary>
    /// Gives all four grids the same styling and makes the data grid current. No settings are
    /// applied until Initialise is called.
    /// </summary>
    public CustomCsvEditor()
    {
        InitializeComponent();
        _currentGrid = Data_DataGridView;
        ApplyInitialGridSettings(Header_DataGridView);
        ApplyInitialGridSettings(Data_DataGridView);
        ApplyInitialGridSettings(LineItems_DataGridView);
        ApplyInitialGridSettings(Footer_DataGridView);

        SelectGrid(Data_DataGridView);
    }

    /// <summary>
    /// Column headers hold generated column numbers and are drawn gray and centred. Row headers
    /// hold area labels such as "Data 1" and are right-aligned.
    /// </summary>
    private static void ApplyInitialGridSettings(DoubleBufferedDataGridView grid)
    {
        grid.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.Gray;
        grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        grid.RowHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        grid.DefaultCellStyle.Padding = new System.Windows.Forms.Padding(1);
    }

    /// <summary>
    /// Guards the Settings setter, whose refresh needs _appContext (through SelectedKfi) and
    /// _logger.
    /// </summary>
    private void ThrowIfNotInitialised()
    {
        if (_appContext is null)
            throw new InvalidOperationException("Custom Csv Editor needs Initialise() called before setting the csv format properties");
    }

    /// <summary>
    /// The getter never returns null, but it creates empty settings without refreshing the grids.
    /// The setter rebuilds the grids from the new value. When quoting and column mode are both on
    /// and any area has text, it then re-extracts every area's Format from the grid cells, which
    /// ExtractCellValues wraps in quotes.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    internal CustomCsvSettings Settings
    {
        get
        {
            if (_settings == null)
            {
                _settings = new CustomCsvSettings();
            }

            return _settings;
        }
        set
        {
            ThrowIfNotInitialised();

            _settings = value;
            ApplyCsvSettings();

            if (ShouldRefreshFormats())
            {
                SaveAllFormats();
            }
        }
    }

    /// <summary>
    /// Only an actual change reapplies the enabled and read-only states. Grid contents are not
    /// refreshed here.
    /// </summary>
    [DefaultValue(typeof(Boolean), "false")]
    public Boolean ReadOnly
    {
        get => _readOnly;
        set
        {
            if (_readOnly != value)
            {
                _readOnly = value;
                ApplyReadonlyState();
            }
        }
    }

    #region Apply Settings / UI Update

    /// <summary>
    /// Rebuilds the grids from _settings in a set order: placeholders, line-items checks, grid
    /// choice per area, first rows, visibility, sizing, cell values with IncludeColumns, then row
    /// headers and widths. Later steps read the Grid and FirstRowIndex set by earlier ones, so the
    /// order must be kept. Exceptions are logged rather than thrown.
    /// </summary>
    private void ApplyCsvSettings()
    {
        // A nested call returns at once, for example one raised by a handler firing during the
        // rebuild; the outer call completes the whole refresh.
        if (_applyingSettings)
            return;
        try
        {
            _applyingSettings = true;

            var kfi = SelectedKfi;

            // Placeholders depend on both the configuration and the selected line-items field.
            // They are rebuilt only when either differs from the snapshot that UpdateKfiDetails
            // last took.
            if (kfi != null
                && (!ReferenceEquals(_lastKfi, kfi) || _lastLineItemsItem != _settings.LineItemsItem))
            {
                SetupPlaceholders();
            }

            // Line-items output needs a valid index into _lineItemsFields. A negative index is
            // clamped to 0, and output is switched off instead of failing when the list is empty
            // or the index is past its end. For example, index 2 with two grid fields logs that
            // the KFI no longer contains 3rd items fields.
            if (_settings.LineItems.Enabled)
            {
                if (_settings.LineItemsItem < 0)
                {
                    _settings.LineItemsItem = 0;
                }

                if (_lineItemsFields.Count == 0)
                {
                    _logger.LogWarning($"Disabling line items output as the KFI '{kfi?.Name} no longer contains any line items fields");
                    _settings.LineItems.Enabled = false;
                }
                else if (_settings.LineItemsItem >= _lineItemsFields.Count)
                {
                    _logger.LogWarning($"Disabling line items output as the KFI '{kfi?.Name} no longer contains {(_settings.LineItemsItem + 1).WithOrdinalSuffix()} items fields");
                    _settings.LineItems.Enabled = false;
                }
            }

            // Every grid leaves EditOnEnter before EndEdit, so cells that become current while
            // rows and columns change do not start editing. The finally block puts EditOnEnter
            // back.
            Header_DataGridView.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            Data_DataGridView.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            LineItems_DataGridView.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            Footer_DataGridView.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;

            Header_DataGridView.EndEdit();
            Data_DataGridView.EndEdit();
            LineItems_DataGridView.EndEdit();
            Footer_DataGridView.EndEdit();

            // An empty delimiter cannot split rows into cells, so column mode is turned off and
            // its menu item is disabled.
            if (String.IsNullOrEmpty(_settings.ColumnDelimiter) && _settings.ShowColumns)
            {
                _logger.LogInformation("Column mode can not be used when using an empty delimiter");
                _settings.ShowColumns = false;
            }

            ShowColumns_MenuItem.Enabled = !String.IsNullOrEmpty(_settings.ColumnDelimiter);

            // Data always owns the data grid. Line items share it only when column mode is off or
            // they are linked, and data output is also on; otherwise they use their own grid. The
            // header follows the primary grid unless it is unlinked in column mode. The footer
            // follows the line-items grid when line items are on, and the primary grid otherwise.
            _settings.Data.Grid = Data_DataGridView;
            if (!_settings.ShowColumns || _settings.LineItems.ColumnsLinked)
            {
                if (_settings.Data.Enabled && _settings.LineItems.Enabled)
                    _settings.LineItems.Grid = Data_DataGridView;
                else
                    _settings.LineItems.Grid = LineItems_DataGridView;
            }
            else
            {
                _settings.LineItems.Grid = LineItems_DataGridView;
            }

            if (!_settings.ShowColumns || _settings.Header.ColumnsLinked)
                _settings.Header.Grid = _settings.PrimaryArea.Grid;
            else
                _settings.Header.Grid = Header_DataGridView;

            if (!_settings.ShowColumns || _settings.Footer.ColumnsLinked)
            {
                if (_settings.LineItems.Enabled)
                    _settings.Footer.Grid = _settings.LineItems.Grid;
                else
                    _settings.Footer.Grid = _settings.PrimaryArea.Grid;
            }
            else
                _settings.Footer.Grid = Footer_DataGridView;

            // These flags decide which grids are shown. A grid is shown only when it hosts its own
            // area. The data grid is shown whenever data is the primary area, even if data output
            // is off, and it is hidden when line items become primary.
            var header_visible = _settings.Header.Grid == Header_DataGridView;
            var data_visible = _settings.PrimaryArea.Area == CsvAreas.Data;
            var lineitems_visible = _settings.LineItems.Grid == LineItems_DataGridView && _settings.LineItems.Enabled;
            var footer_visible = _settings.Footer.Grid == Footer_DataGridView;

            // FirstRowIndex is an area's row offset inside its grid, and areas stacked in one grid
            // run header, data, line items, footer. Example: a two-row header and two data rows in
            // the data grid, with line items off, put data at grid rows 2 and 3 and the footer at
            // row 4.
            _settings.Header.FirstRowIndex = 0;
            _settings.LineItems.FirstRowIndex = 0;
            _settings.Data.FirstRowIndex = 0;
            _settings.Footer.FirstRowIndex = 0;

            if (!header_visible)
            {
                if (data_visible)
                    _settings.Data.FirstRowIndex = _settings.Header.Rows.Length;
                else
                    _settings.LineItems.FirstRowIndex = _settings.Header.Rows.Length;
            }

            // Enabled line items that have no grid of their own start right after the data rows in
            // the shared grid.
            if (_settings.LineItems.Enabled && !lineitems_visible)
                _settings.LineItems.FirstRowIndex = _settings.Data.FirstRowIndex + _settings.Data.Rows.Length;

            var header_data = _settings.Header.Grid == _settings.Data.Grid;
            var header_lineitems = _settings.Header.Grid == _settings.LineItems.Grid;
            var lineitems_data = _settings.LineItems.Grid == _settings.Data.Grid;
            var footer_data = _settings.Footer.Grid == _settings.Data.Grid;
            var footer_lineitems = _settings.Footer.Grid == _settings.LineItems.Grid;

            if (!footer_visible)
            {
                // this will correct the indexes if lineitems is displaying in the area above footer and data
                if (footer_lineitems)
                {
                    _settings.Footer.FirstRowIndex = _settings.LineItems.FirstRowIndex + _settings.LineItems.Rows.Length;
                }
                else
                {
                    // Otherwise the footer starts after the data rows, which covers a footer
                    // linked into a data grid that holds no line items.
                    _settings.Footer.FirstRowIndex = _settings.Data.FirstRowIndex + _settings.Data.Rows.Length;
                }
            }

            if (Header_DataGridView.Visible != header_visible)
            {
                Header_DataGridView.Visible = header_visible;
            }

            if (Data_DataGridView.Visible != data_visible)
            {
                Data_DataGridView.Visible = data_visible;
            }

            if (LineItems_DataGridView.Visible != lineitems_visible)
            {
                LineItems_DataGridView.Visible = lineitems_visible;
            }

            if (Footer_DataGridView.Visible != footer_visible)
            {
                Footer_DataGridView.Visible = footer_visible;
            }

            // Each area's rows become lists of cells, or one cell per row when column mode is off.
            // An area's widest row decides how many grid columns it needs.
            var header_columnlist = SplitFormat(_settings.Header.Rows);
            var data_columnlist = SplitFormat(_settings.Data.Rows);
            var lineitems_columnlist = SplitFormat(_settings.LineItems.Rows);
            var footer_columnlist = SplitFormat(_settings.Footer.Rows);

            var header_maxcolumns = header_columnlist.Max(row => row.Count);
            var data_maxcolumns = data_columnlist.Max(row => row.Count);
            var lineitems_maxcolumns = lineitems_columnlist.Max(row => row.Count);
            var footer_maxcolumns = footer_columnlist.Max(row => row.Count);

            // AutoSize Tables
            var available_height = ClientRectangle.Height -
                (CustomXml_TableLayoutPanel.GetRowHeights()[0]
                 + CustomXml_TableLayoutPanel.GetRowHeights()[1]
                 + CustomXml_TableLayoutPanel.GetRowHeights()[5]
                 + Placeholder_TreeView.MinimumSize.Height);

            // Height per row is the control's client height, minus three table row heights and the
            // tree's minimum height, divided by all area rows plus one spare row. The rows of a
            // hidden data area, or of disabled line items, are not counted. Integer division drops
            // the remainder: 310 pixels over 6 rows gives 51.
            var area_total_rows = _settings.Areas.Sum(a => a.Rows.Length) + 1; // extra row for cell heights

            if (!data_visible)
                area_total_rows -= data_columnlist.Count;
            else if (!_settings.LineItems.Enabled)
                area_total_rows -= lineitems_columnlist.Count;

            var row_height = available_height / area_total_rows;

            // Header size: size to actual number of rows
            if (header_visible)
            {
                var header_height = row_height * _settings.Header.Rows.Length;
                // The header grid gets exactly its own row count and the column count of its
                // widest row.
                MatchCellLayout(Header_DataGridView, header_maxcolumns, header_columnlist.Count);
                Header_DataGridView.AutoSizeDataGridViewHeight(MAX_HEADER_ROWS, header_height, true);
            }
            else
            {
                // A grid that is not shown is cut down to one row and one column rather than
                // emptied.
                MatchCellLayout(Header_DataGridView, 1, 1);
            }

            // Line Items / Data scrolling
            if (footer_lineitems)
                LineItems_DataGridView.ScrollBars = ScrollBars.Both;
            else
                LineItems_DataGridView.ScrollBars = ScrollBars.Vertical;

            // Only a grid that also hosts the footer gets a horizontal scrollbar. The other grids
            // scroll vertically and follow the shared offset through AlignScrollPositions.
            if (footer_data)
                Data_DataGridView.ScrollBars = ScrollBars.Both;
            else
                Data_DataGridView.ScrollBars = ScrollBars.Vertical;

            // Data size: size to at least 5 rows, but the maximum if columns are linked
            if (data_visible)
            {
                // Every area drawn in the data grid adds its rows, its height and its row limit.
                // The grid needs as many columns as the widest row of any of those areas.
                var linked_areas = _settings.Areas.Where(a => a.Grid == _settings.Data.Grid);
                var area_rows = linked_areas.Sum(a => a.Rows.Length);
                var area_height = row_height * area_rows;
                var data_max_rows = linked_areas.Sum(a => a.MaxRows);

                var column_headers = data_maxcolumns;
                if (header_data)
                    column_headers = Math.Max(header_maxcolumns, column_headers);
                if (lineitems_data)
                    column_headers = Math.Max(lineitems_maxcolumns, column_headers);
                if (footer_data)
                {
                    area_height += row_height; // A footer adds an extra row for it's margins
                    column_headers = Math.Max(footer_maxcolumns, column_headers);
                }

                MatchCellLayout(Data_DataGridView, column_headers, area_rows);
                Data_DataGridView.AutoSizeDataGridViewHeight(data_max_rows, area_height, true);
            }
            else
            {
                MatchCellLayout(Data_DataGridView, data_maxcolumns, data_columnlist.Count);
            }

            // Line Items size: size to at least 2 rows, but the maximum if columns are linked
            if (lineitems_visible)
            {
                // Sized the same way as the data grid, but over the areas sharing the line-items
                // grid. Data is never drawn here, since its Grid is always the data grid.
                var linked_areas = _settings.Areas.Where(a => a.Grid == _settings.LineItems.Grid);
                var area_rows = linked_areas.Sum(a => a.Rows.Length);
                var area_height = row_height * area_rows;
                var lineitems_max_rows = linked_areas.Sum(a => a.MaxRows);

                var column_headers = lineitems_maxcolumns;
                if (header_lineitems)
                    column_headers = Math.Max(header_maxcolumns, column_headers);
                if (footer_lineitems)
                {
                    area_height += row_height; // A footer adds an extra row for it's margins
                    column_headers = Math.Max(footer_maxcolumns, column_headers);
                }

                MatchCellLayout(LineItems_DataGridView, column_headers, area_rows);
                LineItems_DataGridView.AutoSizeDataGridViewHeight(lineitems_max_rows, area_height, true);
            }
            else
            {
                MatchCellLayout(LineItems_DataGridView, 1, 1);
            }

            // Footer size: size to actual number of rows
            if (footer_visible)
            {
                var footer_height = row_height * (_settings.Footer.Rows.Length + 1); // extra row for margins
                MatchCellLayout(Footer_DataGridView, footer_maxcolumns, footer_columnlist.Count);
                Footer_DataGridView.AutoSizeDataGridViewHeight(MAX_FOOTER_ROWS, footer_height, true);
            }
            else
            {
                MatchCellLayout(Footer_DataGridView, 1, 1);
            }

            // Cell values are written starting at each area's FirstRowIndex. IncludeColumns then
            // stores, per row, -1 when the row fills every grid column and its cell count
            // otherwise. Example: a 3-cell row in a 5-column grid stores 3, and columns 3 and 4
            // are shown gray and read-only.
            ApplyCellValues(_settings.Header.Grid, _settings.Header.Enabled, header_columnlist, _settings.Header.FirstRowIndex);
            _settings.Header.IncludeColumns = header_columnlist.Select(row => row.Count == _settings.Header.Grid.ColumnCount ? -1 : row.Count).ToList();

            ApplyCellValues(_settings.Data.Grid, _settings.Data.Enabled, data_columnlist, _settings.Data.FirstRowIndex);
            _settings.Data.IncludeColumns = data_columnlist.Select(row => row.Count == _settings.Data.Grid.ColumnCount ? -1 : row.Count).ToList();

            // Disabled line items are not written. Their grid may have been cut down to a single
            // cell that has no room for their rows.
            if (_settings.LineItems.Enabled)
            {
                ApplyCellValues(_settings.LineItems.Grid, _settings.LineItems.Enabled, lineitems_columnlist, _settings.LineItems.FirstRowIndex);
                _settings.LineItems.IncludeColumns = lineitems_columnlist.Select(row => row.Count == _settings.LineItems.Grid.ColumnCount ? -1 : row.Count).ToList();
            }

            ApplyCellValues(_settings.Footer.Grid, _settings.Footer.Enabled, footer_columnlist, _settings.Footer.FirstRowIndex);
            _settings.Footer.IncludeColumns = footer_columnlist.Select(row => row.Count == _settings.Footer.Grid.ColumnCount ? -1 : row.Count).ToList();

            // If the current grid was just hidden, commands fall back to the primary area's grid
            // so they never target an invisible grid.
            if ((ReferenceEquals(_currentGrid, Header_DataGridView) && !header_visible)
                || (ReferenceEquals(_currentGrid, Data_DataGridView) && !data_visible)
                || (ReferenceEquals(_currentGrid, LineItems_DataGridView) && !lineitems_visible)
                || (ReferenceEquals(_currentGrid, Footer_DataGridView) && !footer_visible)
                )
            {
                _currentGrid = _settings.PrimaryArea.Grid;
            }

            ApplyRowHeaders();
            MatchGridWidths();
        }
        catch (Exception ex)
        {
            if (!DesignMode)
                _logger.LogError("{ex}", ex);
        }
        finally
        {
            // Runs even after an error, so the grids return to EditOnEnter, only the current grid
            // keeps a selection, and the guard is cleared.
            Header_DataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
            Data_DataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
            LineItems_DataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
            Footer_DataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
            ClearOtherGridsSelections();
            _applyingSettings = false;
        }
    }

    /// <summary>
    /// Removes or appends columns and rows at the end until the grid has exactly the requested
    /// size, with at least one of each. New columns are titled with their 1-based number, cannot be
    /// sorted and start at MIN_COLUMN_WIDTH. Existing cells keep their values.
    /// </summary>
    private static void MatchCellLayout(DoubleBufferedDataGridView grid, Int32 columns, Int32 rows)
    {
        columns = Math.Max(1, columns);
        while (grid.Columns.Count > columns)
            grid.Columns.RemoveAt(grid.Columns.Count - 1);

        while (grid.Columns.Count < columns)
        {
            var header_text = (grid.Columns.Count + 1).ToString();
            var column_index = grid.Columns.Add(header_text, header_text);
            grid.Columns[column_index].SortMode = DataGridViewColumnSortMode.NotSortable;
            grid.Columns[column_index].MinimumWidth = MIN_COLUMN_WIDTH;
        }

        rows = Math.Max(1, rows);
        while (grid.Rows.Count > rows)
            grid.Rows.RemoveAt(grid.Rows.Count - 1);

        while (grid.Rows.Count < rows)
        {
            var row_header = grid.Rows.Count.ToString();
            grid.Rows.Add(new[] { row_header, row_header });
        }
    }

    /// <summary>
    /// Writes each area row into grid row row_offset plus its index, across every grid column.
    /// Columns past the row's own cell count get an empty value, gray background and read-only, and
    /// so does every cell of a disabled area. Example: an enabled 2-cell row in a 4-column grid
    /// leaves columns 2 and 3 gray and locked.
    /// </summary>
    private static void ApplyCellValues(DoubleBufferedDataGridView grid, Boolean enabled, List<List<String>> cell_values, Int32 row_offset = 0)
    {
        foreach (var row_index in Enumerable.Range(0, cell_values.Count))
        {
            var rows = cell_values[row_index];

            // Apply cell values
            foreach (var column_index in Enumerable.Range(0, grid.ColumnCount))
            {
                var cell = grid[column_index, row_index + row_offset];
                var cell_value = column_index < rows.Count ? rows[column_index] : String.Empty;

                ApplyCellValue(cell, cell_value);

                var back_color = enabled && column_index < rows.Count ? grid.DefaultCellStyle.BackColor : System.Drawing.Color.Gray;

                if (cell.Style.BackColor != back_color)
                {
                    cell.Style.BackColor = back_color;
                }

                // This condition holds exactly when the current ReadOnly differs from the wanted
                // value, so the property is only written on a change.
                if (cell.ReadOnly == (enabled && column_index < rows.Count))
                {
                    cell.ReadOnly = !enabled || column_index >= rows.Count;
                }
            }
        }
    }

    /// <summary>
    /// Labels each area's rows, for example "Data 1", "2", "3", and gives every area's grid one
    /// shared row-header width. The width is measured again when it is unknown or when any area's
    /// first label changed. In that case it becomes the largest RowHeadersWidth among the areas'
    /// grids after auto-sizing.
    /// </summary>
    private void ApplyRowHeaders()
    {
        var resized = _rowHeaderWidth < 0;
        Boolean size_changed;

        ApplyHeaderValues(_settings.Header, "Header", resized, out size_changed);
        resized |= size_changed;

        ApplyHeaderValues(_settings.Data, "Data", resized, out size_changed);
        resized |= size_changed;

        if (_settings.LineItems.Enabled)
        {
            ApplyHeaderValues(_settings.LineItems, "Line Items", resized, out size_changed);
            resized |= size_changed;
        }

        ApplyHeaderValues(_settings.Footer, "Footer", resized, out size_changed);
        resized |= size_changed;

        if (resized)
        {
            // Autosize all
            Data_DataGridView.AutoResizeRowHeadersWidth(0, DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders);
            // Taking the maximum over all areas' grids means the grid with the longest label sets
            // the width for all of them.
            _rowHeaderWidth = _settings.Areas.Max(a => a.Grid.RowHeadersWidth);
        }

        // Apply Grids in use
        foreach (var grid in _settings.Areas.Select(a => a.Grid))
        {
            if (grid.RowHeadersWidth != _rowHeaderWidth)
            {
                grid.RowHeadersWidth = _rowHeaderWidth;
            }
        }
    }

    /// <summary>
    /// Returns whether the text changed. ApplyHeaderValues uses this for the first label to decide
    /// whether to measure header widths again.
    /// </summary>
    private static Boolean ApplyCellValue(DataGridViewRowHeaderCell cell, String value)
    {
        var cell_value = cell.Value.ToNonNullString();

        if (cell_value != value)
        {
            cell.Value = value;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Compares the current value's text form with the new text and assigns only when they differ.
    /// </summary>
    private static void ApplyCellValue(DataGridViewCell cell, String value)
    {
        var cell_value = cell.Value.ToNonNullString();

        if (cell_value != value)
        {
            cell.Value = value;
        }
    }

    /// <summary>
    /// The area's first row gets its name, with " 1" appended when the area has several rows, and
    /// later rows get their 1-based position. Example: a three-row header starting at grid row 0
    /// shows "Header 1", "2", "3". The grid is auto-sized to its first header when asked to, or
    /// when that first label changed.
    /// </summary>
    private static void ApplyHeaderValues(AreaSettings area, String name, Boolean auto_resize, out Boolean size_changed)
    {
        var area_rows = area.Rows.Length;
        var first_row_index = area.FirstRowIndex;

        if (area_rows > 1)
        {
            name += " 1";
        }

        size_changed = ApplyCellValue(area.Grid.Rows[first_row_index].HeaderCell, name);

        for (int i = first_row_index + 1; i < first_row_index + area_rows; i++)
        {
            ApplyCellValue(area.Grid.Rows[i].HeaderCell, (i - first_row_index + 1).ToString());
        }

        if (auto_resize || size_changed)
            area.Grid.AutoResizeRowHeadersWidth(0, DataGridViewRowHeadersWidthSizeMode.AutoSizeToFirstHeader);
    }

    /// <summary>
    /// Lines the four grids up horizontally in steps. It resets the columns, gives every grid the
    /// data grid's width, and auto-sizes columns to their content. It then pads each grid's last
    /// column so all total column widths equal the widest. Example: totals 300, 420, 80 and 250
    /// widen the last columns by 120, 0, 340 and 170.
    /// </summary>
    private void MatchGridWidths()
    {
        // reset the widths
        ResetColumnWidths(Header_DataGridView);
        ResetColumnWidths(Data_DataGridView);
        ResetColumnWidths(LineItems_DataGridView);
        ResetColumnWidths(Footer_DataGridView);

        // Match widths:  Grid Widths first to limit the time to resize (resize only some, rather than each one)
        if (Header_DataGridView.Width != Data_DataGridView.Width)
            Header_DataGridView.Width = Data_DataGridView.Width;
        if (LineItems_DataGridView.Width != Data_DataGridView.Width)
            LineItems_DataGridView.Width = Data_DataGridView.Width;
        if (Footer_DataGridView.Width != Data_DataGridView.Width)
            Footer_DataGridView.Width = Data_DataGridView.Width;

        Header_DataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        Data_DataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        LineItems_DataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        Footer_DataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);

        var header_width = GridTotalColumnWidth(Header_DataGridView);
        var data_width = GridTotalColumnWidth(Data_DataGridView);
        var lineitems_width = GridTotalColumnWidth(LineItems_DataGridView);
        var footer_width = GridTotalColumnWidth(Footer_DataGridView);

        var grid_width = Math.Max(header_width, Math.Max(data_width, Math.Max(lineitems_width, footer_width)));

        StretchLastColumn(Header_DataGridView, grid_width - header_width);
        StretchLastColumn(Data_DataGridView, grid_width - data_width);
        StretchLastColumn(LineItems_DataGridView, grid_width - lineitems_width);
        StretchLastColumn(Footer_DataGridView, grid_width - footer_width);
    }

    /// <summary>
    /// Raising MinimumWidth by the shortfall makes the grid's total reach the common width, and
    /// Fill mode lets that column take any extra space left in the grid. A negative shortfall is
    /// treated as zero.
    /// </summary>
    private static void StretchLastColumn(DoubleBufferedDataGridView grid, Int32 padding)
    {
        if (grid.ColumnCount > 0)
        {
            var last_column = grid.Columns[grid.ColumnCount - 1];
            last_column.MinimumWidth = last_column.Width + Math.Max(0, padding);
            last_column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }
    }

    /// <summary>
    /// Undoes the previous StretchLastColumn so auto-sizing starts again from content. Columns of a
    /// hidden grid are set straight to the minimum width.
    /// </summary>
    private static void ResetColumnWidths(DoubleBufferedDataGridView grid)
    {
        foreach (var column in Enumerable.Range(0, grid.ColumnCount).Select(i => grid.Columns[i]))
        {
            if (column.MinimumWidth != MIN_COLUMN_WIDTH)
                column.MinimumWidth = MIN_COLUMN_WIDTH;
            if (column.AutoSizeMode != DataGridViewAutoSizeColumnMode.NotSet)
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            if (!grid.Visible)
                column.Width = column.MinimumWidth;
        }
    }

    #endregion

    #region Initialise / Setup Placeholders

    /// <summary>
    /// Must be called before Settings is assigned; the context and the logger are required. The
    /// given settings are adopted, or a new empty set is used. By default the configuration is only
    /// snapshotted and the tree is deferred until the control is shown; otherwise the tree is built
    /// now. The grids are refreshed either way, and the method always returns true.
    /// </summary>
    internal Boolean Initialise(AppContext app_context, ILogger logger, Boolean skip_placeholder_setup = true, CustomCsvSettings settings = null)
    {
        _appContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        if (settings == null)
            settings = new CustomCsvSettings();

        _settings = settings;

        if (skip_placeholder_setup)
        {
            UpdateKfiDetails();
            _placeholderUpdatePending = true;
        }
        else
            SetupPlaceholders();

        ApplyCsvSettings();

        return true;
    }

    /// <summary>
    /// The configuration carried by the settings is used first, and otherwise the application's
    /// current one from SettingsUtil.
    /// </summary>
    private KfiConfiguration SelectedKfi => _settings?.Kfi ?? SettingsUtil.CurrentKfi(_appContext);

    /// <summary>
    /// Records the snapshot that ApplyCsvSettings compares against, and rebuilds the list of grid
    /// fields that LineItemsItem indexes into.
    /// </summary>
    private void UpdateKfiDetails()
    {
        _lastKfi = SelectedKfi;
        _lastLineItemsItem = _settings?.LineItemsItem ?? -1;
        _lineItemsFields = _lastKfi.Fields.Cast<KfiFieldConfiguration>().Where(f => f.IsGrid).ToList();
    }

    #endregion

    private void EndCurrentEditing()
    {
        EndGridEditing(_currentGrid);
    }

    /// <summary>
    /// Commits any open cell edit. Edit mode stays on keystroke or F2 until the next
    /// ApplyCsvSettings restores EditOnEnter.
    /// </summary>
    private void EndGridEditing(DoubleBufferedDataGridView grid)
    {
        grid.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
        grid.EndEdit();
    }

    #region Convert Placeholders

    /// <summary>
    /// Converts short placeholders to their long form using the selected configuration. The result
    /// feeds the tree and menu Tags and the header row generated from the configuration.
    /// </summary>
    private String ConvertPlaceholdersToLongFormat(String value)
    {
        return PlaceholderConverterFactory.CreateLongFormatConverter(SelectedKfi, _logger).Convert(value);
    }

    /// <summary>
    /// Null when no cell is current, or when the current row lies in no area, because
    /// AreaFromGridRow uses FirstOrDefault.
    /// </summary>
    private AreaSettings CurrentRowArea
    {
        get
        {
            if (_currentGrid.CurrentCell == null)
                return null;

            return _settings.AreaFromGridRow(_currentGrid, _currentGrid.CurrentCell.RowIndex);
        }
    }

    /// <summary>
    /// Example: grid row 5 in an area that starts at grid row 3 is area row 2.
    /// </summary>
    private Int32 GridRowToAreaRow(Int32 row_index, AreaSettings area)
    {
        return row_index - area.FirstRowIndex;
    }

    /// <summary>
    /// Rows outside the area, whether negative or past its last row, are dropped, so a selection
    /// spanning several areas can be passed to each area in turn.
    /// </summary>
    private List<Int32> GridRowsToAreaRows(IEnumerable<Int32> rows, AreaSettings area)
    {
        var area_row_count = area.Rows.Length;
        return rows.Select(row => GridRowToAreaRow(row, area)).Where(ar => ar > -1 && ar < area_row_count).ToList();
    }

    #endregion

    #region Grid Context Menu

    // when a grid context menu is opened, select that grid
    // since different grids get different context menu items depending on what's being clicked (row/column/cell)
    private void CsvGrid_ContextMenuStrip_Opening(object sender, CancelEventArgs e)
    {
        // Makes the grid that owns the menu current, then shapes the menu by what was
        // right-clicked. A row header shows row commands, a column header shows column commands in
        // column mode only, and a cell shows include or exclude. The menu is cancelled for the
        // top-left header, for a column header outside column mode, and for anything but a row
        // header in read-only mode.
        if (sender is ContextMenuStrip menu && menu.SourceControl is DoubleBufferedDataGridView grid)
        {
            if (!ReferenceEquals(_currentGrid, grid))
            {
                _currentGrid = grid;
                _currentGrid.Focus();
            }

            var mouse = grid.PointToClient(Cursor.Position);
            var hit_test = grid.HitTest(mouse.X, mouse.Y);

            // Shift alone or Control alone counts as extending the selection; holding both
            // together does not.
            var ctrl_key_down = ModifierKeys == Keys.Shift || ModifierKeys == Keys.Control;

            var hit_row = hit_test.Type == DataGridViewHitTestType.RowHeader;
            var hit_column = hit_test.Type == DataGridViewHitTestType.ColumnHeader;
            var hit_cell = hit_test.Type == DataGridViewHitTestType.Cell;

            // Any open edit is committed before the selection is changed underneath it.
            grid.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            grid.EndEdit();

            // unless the user is adding to the selection with ctrl, select the source
            if (hit_cell)
            {
                if (!ReferenceEquals(_currentGrid.CurrentCell, _currentGrid[hit_test.ColumnIndex, hit_test.RowIndex]))
                {
                    _currentGrid.CurrentCell = _currentGrid[hit_test.ColumnIndex, hit_test.RowIndex];
                    _currentGrid.CurrentCell.Selected = true;
                }

                // A right-click on a cell leaves only that cell selected, even when a modifier key
                // is held.
                if (_currentGrid.SelectedCells.Count > 1)
                {
                    _currentGrid.ClearSelection();
                    _currentGrid.CurrentCell.Selected = true;
                }
            }

            if (!ReferenceEquals(_currentGrid, menu.SourceControl))
            {
                grid.Focus();
            }

            if (hit_test.Type == DataGridViewHitTestType.TopLeftHeader || (hit_column && !_settings.ShowColumns) || (_readOnly && hit_row == false))
            {
                e.Cancel = true;
                return;
            }

            AddColumn_MenuItem.Visible = hit_column && _settings.ShowColumns && !_readOnly;
            InsertColumn_MenuItem.Visible = hit_column && _settings.ShowColumns && !_readOnly;
            MergeColumns_MenuItem.Visible = hit_column && _settings.ShowColumns && !_readOnly;
            MergeColumns_MenuItem.Enabled = false; // only enabled when more than 1 column in selection
            DeleteColumn_MenuItem.Visible = hit_column && _settings.ShowColumns && !_readOnly;
            CopyRow_MenuItem.Visible = hit_row;
            PasteRow_MenuItem.Visible = hit_row && !_readOnly;
            Row_MenuSeparator.Visible = hit_row && !_readOnly;
            AddRow_MenuItem.Visible = hit_row && !_readOnly;
            InsertRow_MenuItem.Visible = hit_row && !_readOnly;
            DeleteRow_MenuItem.Visible = hit_row && !_readOnly;
            ClearRow_MenuItem.Visible = hit_row && !_readOnly;
            IncludeExcludeRemainingCells_MenuItem.Visible = hit_cell && _settings.ShowColumns && !_readOnly;

            // On a row header, the clicked row joins or replaces the selection, then every row
            // with any selected cell is fully selected. The labels follow the number of rows, and
            // copy and paste are enabled only for exactly one row.
            if (hit_row)
            {
                // select row
                if (!grid.Rows[hit_test.RowIndex].Selected)
                {
                    if (!ctrl_key_down)
                        grid.ClearSelection();
                    grid.Rows[hit_test.RowIndex].Selected = true;
                }

                var rows_to_clear = _currentGrid.SelectedCells.Cast<DataGridViewCell>().Select(cell => cell.RowIndex).Distinct().ToList();

                // select rows
                foreach (var row in rows_to_clear.Where(row => !grid.Rows[row].Selected))
                {
                    grid.Rows[row].Selected = true; // for any rows that don't have all cells selected
                }

                // change clear row wording to when more than 1 row is selected
                if (rows_to_clear.Count > 1)
                {
                    ClearRow_MenuItem.Text = "Clear Rows";
                    DeleteRow_MenuItem.Text = "Delete Rows";
                }
                else
                {
                    ClearRow_MenuItem.Text = "Clear Row";
                    DeleteRow_MenuItem.Text = "Delete Row";
                }

                CopyRow_MenuItem.Enabled = hit_row && rows_to_clear.Count == 1;
                PasteRow_MenuItem.Enabled = hit_row && rows_to_clear.Count == 1;
            }
            else if (_settings.ShowColumns)
            {
                if (hit_column)
                {
                    // find selected columns
                    var columns = _currentGrid.SelectedCells.Cast<DataGridViewCell>().Select(c => c.ColumnIndex).Distinct().ToList();

                    if (!columns.Contains(hit_test.ColumnIndex))
                    {
                        // select the column that was clicked if it wasn't in the selection
                        columns = new[] { hit_test.ColumnIndex }.ToList();
                        _currentGrid.ClearSelection(); // if it wasn't selected, no point keeping any others
                    }

                    // Merging needs at least two columns in the selection.
                    MergeColumns_MenuItem.Enabled = columns.Count > 1;

                    // Every cell of each chosen column is selected, so the column commands can
                    // read their columns back from SelectedCells.
                    foreach (var row in _currentGrid.Rows.Cast<DataGridViewRow>())
                    {
                        columns.Where(c => !row.Cells[c].Selected).ToList().ForEach(u => row.Cells[u].Selected = true);
                    }

                    if (columns.Count > 1)
                    {
                        DeleteColumn_MenuItem.Text = "Delete Columns";
                    }
                    else
                    {
                        DeleteColumn_MenuItem.Text = "Delete Column";
                    }
                }
                else if (hit_cell && _currentGrid.CurrentCell.ColumnIndex > 0)
                {
                    // The row has a filter, and the clicked column is at or past its cut, so the
                    // command offers to include cells up to here; otherwise it offers to exclude
                    // the cells after the click. Example: IncludeColumns 3 and a click on column 4
                    // give "Include Cells to Here". Column 0 is never offered.
                    var cell = _currentGrid.CurrentCell;
                    var area = _settings.AreaFromGridRow(_currentGrid, cell.RowIndex);
                    var area_row = GridRowToAreaRow(cell.RowIndex, area);
                    var has_filter = area.IncludeColumns[area_row] >= 0 && !(cell.ColumnIndex < area.IncludeColumns[area_row]);

                    IncludeExcludeRemainingCells_MenuItem.Enabled = true;

                    if (has_filter)
                    {
                        IncludeExcludeRemainingCells_MenuItem.Text = "Include Cells to Here";
                    }
                    else
                    {
                        IncludeExcludeRemainingCells_MenuItem.Text = "Exclude Remaining Cells";
                    }
                }
                else
                {
                    IncludeExcludeRemainingCells_MenuItem.Enabled = false;
                }
            }
        }
    }

    #endregion

    #region Output Settings Menu Items

    /// <summary>
    /// Toggling an area's output can move areas between grids, so the open edit is committed before
    /// the rebuild.
    /// </summary>
    private void FlipAreaEnabled(AreaSettings area)
    {
        try
        {
            EndCurrentEditing();

            area.Enabled = !area.Enabled;

            ApplyCsvSettings();
        }
        catch (Exception e)
        {
            _logger.LogError("{ex}", e);
        }
    }

    private void OutputHeader_MenuItem_Click(object sender, EventArgs e)
    {
        FlipAreaEnabled(_settings.Header);
    }

    private void OutputData_MenuItem_Click(object sender, EventArgs e)
    {
        FlipAreaEnabled(_settings.Data);
    }

    /// <summary>
    /// This menu item has its own submenu, and clicking such an item does not close the Format
    /// dropdown, so it is hidden here.
    /// </summary>
    private void OutputLineItems_MenuItem_Click(object sender, EventArgs e)
    {
        FlipAreaEnabled(_settings.LineItems);
        Format_ToolStripDropDownButton.HideDropDown();
    }

    private void OutputFooter_MenuItem_Click(object sender, EventArgs e)
    {
        FlipAreaEnabled(_settings.Footer);
    }

    #endregion

    #region Extract Formats (when grids are edited, and on save)

    /// <summary>
    /// Saves the edited area back to its text. The event is ignored during ApplyCsvSettings, whose
    /// own EndEdit calls raise it.
    /// </summary>
    private void Any_DataGridView_CellEndEdit(Object sender, DataGridViewCellEventArgs e)
    {
        if (_applyingSettings)
            return;

        if (!(sender is DoubleBufferedDataGridView grid))
            return;

        // The area is looked up from the edited row, because one grid can hold several areas.
        var area = _settings.AreaFromGridRow(grid, e.RowIndex);

        SaveFormatFromGrid(grid, area);
    }

    /// <summary>
    /// Only a real text change is stored. It restarts MatchWidths_Timer, so a run of edits leads to
    /// a single width match after the last one.
    /// </summary>
    private void SaveFormatFromGrid(DoubleBufferedDataGridView grid, AreaSettings area)
    {
        var format = ExtractCellValues(grid, area);

        if (area.Format != format)
        {
            area.Format = format;
            MatchWidths_Timer.Stop();
            MatchWidths_Timer.Start();
        }
    }

    /// <summary>
    /// Regenerates every area's text from its grid, including areas not in use. It depends on the
    /// Grid, FirstRowIndex and IncludeColumns set by the ApplyCsvSettings that precedes it.
    /// </summary>
    private void SaveAllFormats()
    {
        foreach (var area in _settings.Areas)
        {
            area.Format = ExtractCellValues(area.Grid, area);
        }
    }

    /// <summary>
    /// Regenerating only changes the text when extraction adds quotes, which needs quoting and
    /// column mode together, and some area has text.
    /// </summary>
    private Boolean ShouldRefreshFormats()
    {
        if (_settings.QuoteAllCells && _settings.ShowColumns)
        {
            return _settings.Areas.Any(a => !String.IsNullOrEmpty(a.Format));
        }

        else
            return false;
    }

    /// <summary>
    /// The inverse of ApplyCellValues. It produces one line per IncludeColumns entry from grid row
    /// FirstRowIndex plus that index, taking that many leading cells or every grid column for -1.
    /// Cells are wrapped by SurroundWithQuotes when quoting and column mode are on, joined by the
    /// delimiter, and the lines are joined with the platform newline.
    /// </summary>
    private String ExtractCellValues(DoubleBufferedDataGridView grid, AreaSettings area)
    {
        var include_columns = area.IncludeColumns;
        var first_row_index = area.FirstRowIndex;
        var row_count = area.IncludeColumns.Count;
        var formatted_rows = new List<String>(row_count);

        foreach (var row_index in Enumerable.Range(0, row_count))
        {
            var row = grid.Rows[row_index + first_row_index];
            var include_columns_count = include_columns[row_index];
            if (include_columns_count < 0)
                include_columns_count = grid.ColumnCount;

            var value_list = Enumerable.Range(0, include_columns_count).Select(i => row.Cells[i].Value.ToNonNullString());

            if (_settings.QuoteAllCells && _settings.ShowColumns)
                value_list = EnumerableExtensions.SurroundWithQuotes(value_list.ToList(), "\"");

            formatted_rows.Add(String.Join(_settings.ColumnDelimiter, value_list.ToArray()));
        }

        return String.Join(System.Environment.NewLine, formatted_rows.ToArray());
    }

    #endregion

    #region Clear / Generate tables

    /// <summary>
    /// Clears the definition and rebuilds so the grids show the empty areas.
    /// </summary>
    private void ClearAll_MenuItem_Click(object sender, EventArgs e)
    {
        ClearAll();
        ApplyCsvSettings();
    }

    /// <summary>
    /// Empties every area's text and sets the layout flags: column mode on, header linked, footer
    /// unlinked, line items off. The delimiter, quoting and the Enabled flags of header, data and
    /// footer are kept.
    /// </summary>
    private void ClearAll()
    {
        _settings.Areas.ForEach(a => { a.Format = String.Empty; });
        _settings.ShowColumns = true;
        _settings.Header.ColumnsLinked = true;
        _settings.LineItems.Enabled = false;
        _settings.Footer.ColumnsLinked = false;
    }

    /// <summary>
    /// Builds a starting definition from the selected configuration. The data row comes from
    /// DefaultCsvFormat. The header is the same row with placeholders converted to long form and
    /// their brackets removed. The footer is a set text containing a count placeholder.
    /// </summary>
    private void ImportKfi_MenuItem_Click(object sender, EventArgs e)
    {
        ClearAll();

        var data = DefaultCsvFormat.DataFormatForKfi(SelectedKfi);

        // Apply delimiters to non-default settings
        if (Settings.ColumnDelimiter != "," || !Settings.QuoteAllCells)
        {
            // The default row uses commas, so it is re-split on "," and rejoined with the
            // configured delimiter whenever the delimiter or quoting differs from that.
            data = String.Join(Settings.ColumnDelimiter, data.SplitExtended(",", !Settings.QuoteAllCells, -1, StringComparison.CurrentCulture, '"'));
        }

        var header = ConvertPlaceholdersToLongFormat(data);
        // The first pattern turns <<(name)>> into name, and the second then turns any remaining
        // <<name>> into name. The order matters: run the other way round, <<(Amount)>> would
        // become (Amount) rather than Amount.
        header = Regex.Replace(header, "<<\\(([^>]+)\\)>>", "$1");
        header = Regex.Replace(header, "<<([^>]+)>>", "$1");
        _settings.Header.Format = header;
        _settings.Data.Format = data;
        _settings.Footer.Format = "Total Records = <<COUNT>>";
        ApplyCsvSettings();
    }

    /// <summary>
    /// Reads the chosen file with the system default encoding, drops blank and whitespace-only
    /// lines, and hands the rest to SetAll.
    /// </summary>
    private void ImportCsv_MenuItem_Click(Object sender, EventArgs e)
    {
        using (OpenFileDialog fileDialog = new OpenFileDialog())
        {
            fileDialog.Title = "Browse for Sample CSV File";
            fileDialog.Filter = @"CSV files (*.csv; *.txt; *.dat)|*.csv;*.txt;*.dat|All files (*.*)|*.*";
            fileDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            fileDialog.RestoreDirectory = false;

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                var all_lines = File.ReadAllLines(fileDialog.FileName, System.Text.Encoding.Default).Where(line => !String.IsNullOrWhiteSpace(line)).ToList();
                SetAll(all_lines);
            }
        }
    }

    /// <summary>
    /// The first line becomes the header and the last the footer. Each is taken only if its area is
    /// enabled and enough lines remain to leave one for an enabled primary area. The remaining
    /// lines become the primary rows, and the list passed in is consumed. Example, all enabled: 5
    /// lines give header 1, data 2 to 4, footer 5, while 2 lines give header 1, data 2 and no
    /// footer.
    /// </summary>
    private void SetAll(List<String> lines)
    {
        if (_settings.Header.Enabled && lines.Count > (_settings.PrimaryArea.Enabled ? 1 : 0))
        {
            _settings.Header.Rows = new[] { lines[0] };
            lines.RemoveAt(0);
        }

        if (_settings.Footer.Enabled && lines.Count > (_settings.PrimaryArea.Enabled ? 1 : 0))
        {
            _settings.Footer.Rows = new[] { lines.Last() };
            lines.RemoveAt(lines.Count - 1);
        }

        if (_settings.PrimaryArea.Enabled && lines.Count > 0)
        {
            _settings.PrimaryArea.Rows = lines.ToArray();
        }

        ApplyCsvSettings();
    }

    #endregion

    #region Column Settings

    /// <summary>
    /// Only horizontal scrolling is shared between grids; each grid keeps its own vertical
    /// position.
    /// </summary>
    private void Any_DataGridView_Scroll(Object sender, ScrollEventArgs e)
    {
        if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
        {
            if (sender is DoubleBufferedDataGridView grid)
            {
                AlignScrollPositions(grid.HorizontalScrollingOffset);
            }
        }
    }

    /// <summary>
    /// Every grid, including the one that scrolled, is given the same offset, so their columns stay
    /// aligned.
    /// </summary>
    private void AlignScrollPositions(Int32 horizontal_offset)
    {
        if (_aligningScrollPositions)
            return;

        _aligningScrollPositions = true;
        Header_DataGridView.HorizontalScrollingOffset = horizontal_offset;
        Data_DataGridView.HorizontalScrollingOffset = horizontal_offset;
        LineItems_DataGridView.HorizontalScrollingOffset = horizontal_offset;
        Footer_DataGridView.HorizontalScrollingOffset = horizontal_offset;
        _aligningScrollPositions = false;
    }

    /// <summary>
    /// In column mode each row is split on the delimiter, with QuoteAllCells passed to
    /// SplitExtended and '"' as the quote character; otherwise each row stays one cell. The editing
    /// commands split with false instead, so they work on the raw cell text.
    /// </summary>
    private List<List<String>> SplitFormat(String[] rows)
    {
        if (_settings.ShowColumns)
        {
            return rows.Select(row => row.SplitExtended(_settings.ColumnDelimiter, _settings.QuoteAllCells, -1, StringComparison.CurrentCultureIgnoreCase, '"').ToList()).ToList();
        }
        else
        {
            return rows.Select(row => new List<String> { row }).ToList();
        }
    }

    /// <summary>
    /// Each layout toggle commits the open edit first, because the rebuild can move the area to
    /// another grid.
    /// </summary>
    private void AlignHeaderColumns_MenuItem_Click(Object sender, EventArgs e)
    {
        EndCurrentEditing();
        _settings.Header.ColumnsLinked = !_settings.Header.ColumnsLinked;
        ApplyCsvSettings();
    }

    private void AlignLineItemsColumns_MenuItem_Click(Object sender, EventArgs e)
    {
        EndCurrentEditing();
        _settings.LineItems.ColumnsLinked = !_settings.LineItems.ColumnsLinked;
        ApplyCsvSettings();
    }

    private void AlignFooterColumns_MenuItem_Click(Object sender, EventArgs e)
    {
        EndCurrentEditing();
        _settings.Footer.ColumnsLinked = !_settings.Footer.ColumnsLinked;
        ApplyCsvSettings();
    }

    /// <summary>
    /// With column mode off each row shows as one cell, and turning it back on splits the rows
    /// again. ApplyCsvSettings switches it off again when the delimiter is empty.
    /// </summary>
    private void ShowColumns_MenuItem_Click(Object sender, EventArgs e)
    {
        EndCurrentEditing();
        _settings.ShowColumns = !_settings.ShowColumns;
        ApplyCsvSettings();
    }

    #endregion Column Settings

    #region Grid Manipulation

    private void Csv_DataGridView_Enter(Object sender, EventArgs e)
    {
        if (!(sender is DoubleBufferedDataGridView grid))
            return;

        SelectGrid(grid);
    }

    /// <summary>
    /// Keeps a selection in only one grid, so commands based on SelectedCells act on a single grid.
    /// </summary>
    private void SelectGrid(DoubleBufferedDataGridView grid)
    {
        _currentGrid = grid;
        ClearOtherGridsSelections();
    }

    private void ClearOtherGridsSelections()
    {
        if (!ReferenceEquals(_currentGrid, Header_DataGridView))
            Header_DataGridView.ClearSelection();

        if (!ReferenceEquals(_currentGrid, Data_DataGridView))
            Data_DataGridView.ClearSelection();

        if (!ReferenceEquals(_currentGrid, LineItems_DataGridView))
            LineItems_DataGridView.ClearSelection();

        if (!ReferenceEquals(_currentGrid, Footer_DataGridView))
            Footer_DataGridView.ClearSelection();
    }

    /// <summary>
    /// Text for a new empty cell: an empty quoted pair when QuoteAllCells is on and nothing
    /// otherwise, so new cells match the quoting of existing ones.
    /// </summary>
    private String EmptyColumnValue()
    {
        if (!_settings.QuoteAllCells)
            return String.Empty;

        return "\"\"";
    }

    private IEnumerable<String> EmptyColumnValues(Int32 count = 1)
    {
        return Enumerable.Repeat(EmptyColumnValue(), count);
    }

    private void AddColumn_MenuItem_Click(object sender, EventArgs e)
    {
        AddColumnsToGrid(_currentGrid, EmptyColumnValues().ToList());
    }

    /// <summary>
    /// Adds columns to the areas drawn in the grid, appending when insert_at is -1 and inserting at
    /// that column otherwise. In column mode on the primary grid, only the primary area and linked
    /// areas take part. When row values are supplied and those areas hold only empty cells, the
    /// values are appended and column 0 is removed, so they replace the single empty starting
    /// column.
    /// </summary>
    private void AddColumnsToGrid(DoubleBufferedDataGridView grid, List<String> default_values, Int32 insert_at = -1, List<String>[] row_values = null)
    {
        EndGridEditing(grid);
        var previous_offset = grid.HorizontalScrollingOffset;
        var empty_column_value = EmptyColumnValue();
        var areas = _settings.AreasFromGridRows(grid);

        if (_settings.ShowColumns && ReferenceEquals(grid, _settings.PrimaryArea.Grid))
            areas = areas.Where(a => a.Area == _settings.PrimaryArea.Area || a.ColumnsLinked).ToList();

        var insert_single_row = row_values != null
            && areas.All(a => a.Rows.All(r => String.IsNullOrEmpty(r) || r == empty_column_value));

        if (insert_single_row && insert_at != -1)
            insert_at = -1;

        foreach (var area in areas)
        {
            AddColumnsToFormat(area, insert_at, default_values, row_values, area.FirstRowIndex);
        }

        if (insert_single_row)
            RemoveColumnsFromGrid(grid, new[] { 0 }.ToList());
        else
        {
            ApplyCsvSettings();
            // After an insert the previous scroll position is kept; after an append the grid
            // scrolls by its total column width so the new columns come into view.
            var new_offset = insert_at != -1 ? previous_offset : GridTotalColumnWidth(grid);
            grid.HorizontalScrollingOffset = new_offset;
        }
    }

    /// <summary>
    /// Only rows whose columns reach the insert point change: unfiltered rows, or rows whose cut
    /// lies after insert_at. An empty row first takes the first default value. The row's supplied
    /// values (indexed by grid row through value_offset) or the defaults are then appended after a
    /// delimiter or inserted at insert_at. Example: with "," and no quoting, row "a" and default ""
    /// becomes "a,", and an empty row becomes ",".
    /// </summary>
    private void AddColumnsToFormat(AreaSettings area, Int32 insert_at, List<String> default_values, List<String>[] row_values, Int32 value_offset = 0)
    {
        var rows = area.Rows;
        foreach (var index in Enumerable.Range(0, area.IncludeColumns.Count).Where(i => area.IncludeColumns[i] < 0 || insert_at > -1 && insert_at < area.IncludeColumns[i]))
        {
            // set a default value if the row is empty
            if (String.IsNullOrEmpty(rows[index]))
            {
                rows[index] = default_values.FirstOrDefault() ?? String.Empty;
            }

            // if values were supplied for this row, either append them to the end, or insert them at the specified location
            if (row_values != null && row_values[index + value_offset] != null)
            {
                if (insert_at < 0)
                {
                    rows[index] = rows[index] + _settings.ColumnDelimiter + String.Join(_settings.ColumnDelimiter, row_values[index + value_offset]);
                }
                else
                {
                    var row_value_list = rows[index].SplitExtended(_settings.ColumnDelimiter, false, -1, StringComparison.CurrentCultureIgnoreCase, '"').ToList();
                    row_value_list.InsertRange(insert_at, row_values[index + value_offset]);
                    rows[index] = String.Join(_settings.ColumnDelimiter, row_value_list);
                }
            }
            else if (insert_at < 0)
            {
                rows[index] = rows[index] + _settings.ColumnDelimiter + String.Join(_settings.ColumnDelimiter, default_values);
            }
            else
            {
                var row_value_list = rows[index].SplitExtended(_settings.ColumnDelimiter, false, -1, StringComparison.CurrentCultureIgnoreCase, '"').ToList();
                row_value_list.InsertRange(insert_at, default_values);
                rows[index] = String.Join(_settings.ColumnDelimiter, row_value_list);
            }
        }

        // The rows array is changed in place and then reassigned. IncludeColumns is not adjusted
        // here; the next ApplyCsvSettings recomputes it.
        area.Rows = rows;
    }

    /// <summary>
    /// Deletes the columns of the selected cells, or the last column when nothing is selected.
    /// Nothing happens on a grid without columns.
    /// </summary>
    private void DeleteColumn_MenuItem_Click(object sender, EventArgs e)
    {
        EndCurrentEditing();
        if (_currentGrid.ColumnCount == 0)
            return;
        var columns_to_remove = _currentGrid.SelectedCells.Cast<DataGridViewCell>().Select(cell => cell.ColumnIndex).Distinct().ToList();
        if (columns_to_remove.Count == 0 && _currentGrid.ColumnCount > 0)
            columns_to_remove.Add(_currentGrid.ColumnCount - 1);

        RemoveColumnsFromGrid(_currentGrid, columns_to_remove);
    }

    /// <summary>
    /// Removal applies to every area drawn in the grid, without the link filter that
    /// AddColumnsToGrid applies.
    /// </summary>
    private void RemoveColumnsFromGrid(DoubleBufferedDataGridView grid, List<Int32> columns_to_remove)
    {
        var areas = _settings.AreasFromGridRows(grid);

        foreach (var area in areas)
        {
            RemoveColumnsFromFormat(area, columns_to_remove);
        }

        ApplyCsvSettings();
    }

    /// <summary>
    /// Columns are removed from the highest index down, so earlier removals do not shift later
    /// ones, and the caller's list is sorted in place. Each removed column inside a row's included
    /// range lowers that row's filter by one. Example: filter 3 on "a,b,c,d" with column 1 removed
    /// gives "a,c,d" and filter 2.
    /// </summary>
    private void RemoveColumnsFromFormat(AreaSettings area, List<Int32> columns_to_remove)
    {
        var rows = area.Rows;

        columns_to_remove.Sort();
        columns_to_remove.Reverse();

        foreach (var row_index in Enumerable.Range(0, area.IncludeColumns.Count))
        {
            var cells = rows[row_index].SplitExtended(_settings.ColumnDelimiter, false, -1, StringComparison.CurrentCultureIgnoreCase, '"').ToList();
            foreach (var column in columns_to_remove)
            {
                if (column < cells.Count)
                {
                    cells.RemoveAt(column);
                    if (column < area.IncludeColumns[row_index])
                        area.IncludeColumns[row_index]--;
                }
            }

            rows[row_index] = String.Join(_settings.ColumnDelimiter, cells);
        }

        area.Rows = rows;
    }

    /// <summary>
    /// Inserts before the column of the first selected cell. With no selection, FirstOrDefault
    /// gives column 0.
    /// </summary>
    private void InsertColumn_MenuItem_Click(Object sender, EventArgs e)
    {
        var insert_at = _currentGrid.SelectedCells.Cast<DataGridViewCell>().Select(cell => cell.ColumnIndex).FirstOrDefault();
        AddColumnsToGrid(_currentGrid, EmptyColumnValues().ToList(), insert_at);
    }

    private void InsertRow_MenuItem_Click(object sender, EventArgs e)
    {
        InsertRowIntoGrid(false);
    }

    /// <summary>
    /// Adds one empty row to the area of the first selected row, at the end of the area when
    /// appending and before that row otherwise. With no selection the grid row defaults to 0.
    /// </summary>
    private void InsertRowIntoGrid(Boolean appending)
    {
        EndCurrentEditing();
        var insert_at_row = _currentGrid.SelectedCells.Cast<DataGridViewCell>().Select(cell => cell.RowIndex).FirstOrDefault();
        var area = _settings.AreaFromGridRow(_currentGrid, insert_at_row);

        var area_rows = area.Rows;
        Int32 insert_at;
        if (appending)
            insert_at = area_rows.Length;
        else
            insert_at = GridRowToAreaRow(insert_at_row, area);

        area_rows = InsertRowsIntoFormat(area_rows, insert_at, _currentGrid.ColumnCount, area.IncludeColumns);
        area.Rows = area_rows;
        ApplyCsvSettings();
    }

    /// <summary>
    /// The new line gets as many empty cells as the row at the insert position includes. It gets
    /// max_columns instead when inserting at the top or when that row is unfiltered; past the end,
    /// the last row's count is used. The same count goes into include_columns so it stays parallel
    /// to the lines. Example: inserting at 1, where row 1 includes 3 cells, with "," and no
    /// quoting, gives ",,".
    /// </summary>
    private String[] InsertRowsIntoFormat(String[] format_lines, Int32 insert_at, Int32 max_columns, List<Int32> include_columns, Int32 count = 1)
    {
        var include_columns_count = insert_at == 0 || include_columns[Math.Min(include_columns.Count - 1, insert_at)] < 0
            ? max_columns
            : include_columns[Math.Min(include_columns.Count - 1, insert_at)];
        if (include_columns_count < 0)
            include_columns_count = max_columns;

        var empty_column_value = _settings.QuoteAllCells ? "\"\"" : String.Empty;
        var line = String.Join(_settings.ColumnDelimiter, Enumerable.Repeat(empty_column_value, include_columns_count).ToList());

        var lines = format_lines.ToList();

        lines.InsertRange(insert_at, Enumerable.Repeat(line, count));
        include_columns.InsertRange(insert_at, Enumerable.Repeat(include_columns_count, count));
        return lines.ToArray();
    }

    private void AddRow_MenuItem_Click(Object sender, EventArgs e)
    {
        InsertRowIntoGrid(true);
    }

    /// <summary>
    /// Removes the selected rows from each area they fall in. With no selection it removes the
    /// grid's last row, but only when the grid has more than one; otherwise every area is rewritten
    /// unchanged.
    /// </summary>
    private void DeleteRow_MenuItem_Click(Object sender, EventArgs e)
    {
        EndCurrentEditing();
        var rows_to_remove = _currentGrid.SelectedCells.Cast<DataGridViewCell>().Select(cell => cell.RowIndex).Distinct().ToList();
        if (rows_to_remove.Count == 0 && _currentGrid.RowCount > 1)
            rows_to_remove.Add(_currentGrid.RowCount - 1);

        var areas = _settings.AreasFromGridRows(_currentGrid, rows_to_remove);
        areas.Reverse();

        foreach (var area in areas)
        {
            var format = RemoveRowsFromFormat(area.Rows, GridRowsToAreaRows(rows_to_remove, area));
            area.Rows = format;
        }

        ApplyCsvSettings();
    }

    /// <summary>
    /// Removes lines from the highest index down, and an area emptied this way keeps one empty line
    /// so it always has a row.
    /// </summary>
    private String[] RemoveRowsFromFormat(String[] format, List<Int32> rows_to_remove)
    {
        var lines = format.ToList();
        var sorted = rows_to_remove.ToList();
        sorted.Sort();
        sorted.Reverse();
        foreach (var row in sorted)
        {
            lines.RemoveAt(row);
        }

        if (lines.Count == 0)
            lines.Add(String.Empty);

        return lines.ToArray();
    }

    /// <summary>
    /// Clears instead of deleting: each selected row keeps its place and becomes empty cells up to
    /// its include count, or a single empty string outside column mode.
    /// </summary>
    private void ClearRow_MenuItem_Click(Object sender, EventArgs e)
    {
        EndCurrentEditing();
        var rows_to_clear = _currentGrid.SelectedCells.Cast<DataGridViewCell>().Select(cell => cell.RowIndex).Distinct().ToList();

        if (rows_to_clear.Count == 0)
            return;

        var areas = _settings.AreasFromGridRows(_currentGrid, rows_to_clear);

        foreach (var area in areas)
        {
            ClearRowsInFormat(area, rows_to_clear, _currentGrid.ColumnCount);
        }

        ApplyCsvSettings();
    }

    /// <summary>
    /// Example: an unfiltered row in a 3-column grid, with quoting and ",", becomes "","","".
    /// </summary>
    private void ClearRowsInFormat(AreaSettings area, List<Int32> rows_to_clear, Int32 max_columns)
    {
        var format = area.Rows;
        var relative_rows = GridRowsToAreaRows(rows_to_clear, area);
        var empty_column_value = _settings.QuoteAllCells ? "\"\"" : String.Empty;

        foreach (var row_index in relative_rows)
        {
            if (_settings.ShowColumns)
            {
                var include_column_count = area.IncludeColumns[row_index] < 0 ? max_columns : area.IncludeColumns[row_index];
                format[row_index] = String.Join(_settings.ColumnDelimiter, Enumerable.Repeat(empty_column_value, include_column_count));
            }
            else
            {
                format[row_index] = String.Empty;
            }
        }

        area.Rows = format;
    }

    #region Reordering Columns

    private void Csv_DataGridView_ColumnDisplayIndexChanged(Object sender, DataGridViewColumnEventArgs e)
    {
        if (_applyingSettings)
            return;
        // column indexes are changed whilst redrawing, so want to perform the change after the grid.
        if (!(sender is DoubleBufferedDataGridView grid))
            return;
        // The drag is turned into a text change and then reverted on the grid. The values move in
        // the area text, the column's DisplayIndex is put back to its Index, and the rebuild shows
        // the moved values.
        SynchronizationContext.Current.Post(o =>
        {
            if (e.Column.DisplayIndex != e.Column.Index)
            {
                MoveGridColumn(grid, e.Column.Index, e.Column.DisplayIndex);
                e.Column.DisplayIndex = e.Column.Index; // reset so the user can continue to sort in it's new position

                ApplyCsvSettings();
            }
        }, null);
    }

    private void MoveGridColumn(DoubleBufferedDataGridView grid, Int32 source_column, Int32 target_column)
    {
        // possibly perform moves on multiple if columns are linked
        var areas = _settings.AreasFromGridRows(grid);

        foreach (var area in areas)
        {
            _settings.MoveColumnInFormat(area, source_column, target_column);
        }
    }

    #endregion

    /// <summary>
    /// Column 0 cannot be a cut point, so a row always keeps its first cell. The filter changes
    /// first, then the row text is cut or padded to match, then the grids are rebuilt.
    /// </summary>
    private void IncludeExcludeRemainingCells_MenuItem_Click(object sender, EventArgs e)
    {
        if (_currentGrid.CurrentCell == null || _currentGrid.CurrentCell.RowIndex < 0 || _currentGrid.CurrentCell.ColumnIndex < 1)
            return;

        EndCurrentEditing();

        var column = _currentGrid.CurrentCell.ColumnIndex;
        var grid_row = _currentGrid.CurrentCell.RowIndex;
        var area = _settings.AreaFromGridRow(_currentGrid, grid_row);
        var row = GridRowToAreaRow(grid_row, area);

        SetIncludeExcludeColumns(area, column, row, _currentGrid.ColumnCount);
        ApplyIncludeColumnsToFormat(area, _currentGrid.ColumnCount);
        ApplyCsvSettings();
    }

    /// <summary>
    /// Toggles a row's cut. If the row is unfiltered or the click is left of the cut, the cut moves
    /// to the clicked column, excluding it and everything after. Otherwise cells up to and
    /// including the click are included, and the filter is removed when that reaches the last
    /// column. Example with 5 columns: -1 then click 2 gives 2, click 3 then gives 4, click 4 then
    /// gives -1.
    /// </summary>
    private void SetIncludeExcludeColumns(AreaSettings area, Int32 column, Int32 row, Int32 max_columns)
    {
        if (area.IncludeColumns[row] < 0 || column < area.IncludeColumns[row])
        {
            area.IncludeColumns[row] = column;
        }
        else if (column + 1 < max_columns)
        {
            area.IncludeColumns[row] = column + 1;
        }
        else
        {
            area.IncludeColumns[row] = -1;
        }
    }

    /// <summary>
    /// Makes each row's cell count equal its filter. Longer rows are cut, which drops the excluded
    /// text; shorter rows are padded with empty cells; unfiltered rows go to max_columns. Example:
    /// filter 2 on "a,b,c" gives "a,b".
    /// </summary>
    private void ApplyIncludeColumnsToFormat(AreaSettings area, Int32 max_columns)
    {
        var rows = area.Rows.Select(row => row.SplitExtended(_settings.ColumnDelimiter, false, -1, StringComparison.CurrentCultureIgnoreCase, '"').ToList()).ToList();
        var def_empty_value = _settings.QuoteAllCells ? "\"\"" : String.Empty;

        foreach (var row in Enumerable.Range(0, area.IncludeColumns.Count))
        {
            var length = area.IncludeColumns[row] < 0 ? max_columns : area.IncludeColumns[row];
            if (rows[row].Count > length)
            {
                rows[row] = rows[row].Take(length).ToList();
            }
            else if (rows[row].Count < length)
            {
                rows[row].AddRange(Enumerable.Repeat(def_empty_value, length - rows[row].Count));
            }
        }

        area.Rows = rows.Select(row_values => String.Join(_settings.ColumnDelimiter, row_values)).ToArray();
    }

    #endregion Grid Manipulation

    #region Placeholders

    /// <summary>
    /// Rebuilds both placeholder views from the selected configuration: the checkbox tree under the
    /// grids and the Insert dropdown shown while editing. Top-level nodes are reused and only their
    /// children are cleared and refilled. Line-items columns, zone images and groups are removed
    /// from the tree when empty and reinserted at set positions when needed.
    /// </summary>
    private void SetupPlaceholders()
    {
        _placeholderUpdatePending = false;
        UpdateKfiDetails();
        InsertColumn_SplitButton.DropDownItems.Clear();
        _lineitemsPlaceholderMenu = null;
        var reexpand_fields = false;

        if (_fieldsNode == null)
        {
            _fieldsNode = Placeholder_TreeView.Nodes.Add("Fields");
            _lineitemsNode = Placeholder_TreeView.Nodes.Add("Line Items Output Columns");
            _zoneImagesNode = Placeholder_TreeView.Nodes.Add("Zone Image Paths");
            _systemNode = Placeholder_TreeView.Nodes.Add("System");

            _groupsNode = Placeholder_TreeView.Nodes.Add("Groups");
            _groupHitsNode = Placeholder_TreeView.Nodes.Add("Groups (Hits Combined)");
            _groupExpectedNode = Placeholder_TreeView.Nodes.Add("Groups (Hits Combined Expected Value)");
            Placeholder_TreeView.ExpandAll();
        }
        else
            reexpand_fields = _fieldsNode.Nodes.Count == 0;

        _fieldsNode.Nodes.Clear();
        _lineitemsNode.Nodes.Clear();
        _zoneImagesNode.Nodes.Clear();
        _systemNode.Nodes.Clear();
        _groupsNode.Nodes.Clear();
        _groupHitsNode.Nodes.Clear();
        _groupExpectedNode.Nodes.Clear();

        var menu = new ToolStripMenuItem("Fields");

        var kfi = SelectedKfi;

        // Field placeholders number fields by their zero-based Index plus one.
        foreach (var page in kfi.Fields)
        {
            // treeview
            AddPlaceholderMenuItem(page.Name ?? String.Empty, $"<<F{page.Index + 1}>>", _fieldsNode, menu);
        }

        InsertColumn_SplitButton.DropDownItems.Add(menu);

        if (reexpand_fields)
            _fieldsNode.Expand();

        // Offset after the fields node at which optional nodes are reinserted. It is raised when
        // the line-items node is inserted, so zone images land after it.
        var lineitems_treeview_index = 1;

        // Line-items placeholders come from the first output document of the selected grid field.
        // Each carries the 1-based column position and the column name.
        if (_settings.LineItemsItem > -1 && _settings.LineItemsItem < _lineItemsFields.Count)
        {
            menu = new ToolStripMenuItem("Line Items Output Columns");

            if (!Placeholder_TreeView.Nodes.Contains(_lineitemsNode))
            {
                // Insert after the fields node
                Placeholder_TreeView.Nodes.Insert(Placeholder_TreeView.Nodes.IndexOf(_fieldsNode) + lineitems_treeview_index, _lineitemsNode);
                _lineitemsNode.Expand();
                lineitems_treeview_index++;
            }

            // Line items fields
            if (_lineItemsFields[_settings.LineItemsItem].GridOutputDocuments.Count > 0)
            {
                var output_document = _lineItemsFields[_settings.LineItemsItem].GridOutputDocuments[0];
                for (var i = 0; i < output_document.Columns.Count; i++)
                {
                    var name = output_document.Columns[i].Name ?? String.Empty;

                    AddPlaceholderMenuItem(name, $"<<GO{i + 1}:{name}>>", _lineitemsNode, menu);
                }
            }

            InsertColumn_SplitButton.DropDownItems.Add(menu);
            _lineitemsPlaceholderMenu = menu;
        }
        else if (Placeholder_TreeView.Nodes.Contains(_lineitemsNode))
        {
            Placeholder_TreeView.Nodes.Remove(_lineitemsNode);
        }

        var zoneimage = kfi.Fields.Where(f => f.UseZoneAsImage);

        if (zoneimage.Any())
        {
            menu = new ToolStripMenuItem("Zone Image Paths");

            if (!Placeholder_TreeView.Nodes.Contains(_zoneImagesNode))
            {
                // Insert after the fields (and line items) nodes
                Placeholder_TreeView.Nodes.Insert(Placeholder_TreeView.Nodes.IndexOf(_fieldsNode) + lineitems_treeview_index, _zoneImagesNode);
                _zoneImagesNode.Expand();
            }

            // one image for each field part of the zone image field set
            foreach (var field in zoneimage)
            {
                AddPlaceholderMenuItem(field.Name ?? String.Empty, $"<<Z{field.Index + 1}>>", _zoneImagesNode, menu);
            }

            InsertColumn_SplitButton.DropDownItems.Add(menu);
        }
        else if (Placeholder_TreeView.Nodes.Contains(_zoneImagesNode))
        {
            Placeholder_TreeView.Nodes.Remove(_zoneImagesNode);
        }

        menu = new ToolStripMenuItem("System");

        foreach (var placeholder in PlaceholderDefinitions.System.Items)
        {
            AddPlaceholderMenuItem(placeholder.Description, placeholder.Text, _systemNode, menu);
        }

        InsertColumn_SplitButton.DropDownItems.Add(menu);

        var groups = kfi.OmrGroups;

        if (groups.Any())
        {
            menu = new ToolStripMenuItem("Groups");

            if (!Placeholder_TreeView.Nodes.Contains(_groupsNode))
            {
                // The three group nodes are inserted at the same position in reverse, so they end
                // up after System in the order Groups, Hits Combined, Expected Value.
                var position = Placeholder_TreeView.Nodes.IndexOf(_systemNode) + 1;
                Placeholder_TreeView.Nodes.Insert(position, _groupExpectedNode);
                Placeholder_TreeView.Nodes.Insert(position, _groupHitsNode);
                Placeholder_TreeView.Nodes.Insert(position, _groupsNode);

                _groupExpectedNode.Expand();
                _groupHitsNode.Expand();
                _groupsNode.Expand();
            }

            // Each group gets three placeholders with the same 1-based number, one under each
            // group node, all named with GroupNameOrDefault.
            for (int i = 0; i < groups.Count; i++)
            {
                AddPlaceholderMenuItem(kfi.GroupNameOrDefault(i), $"<<G{i + 1}>>", _groupsNode, menu);
            }

            InsertColumn_SplitButton.DropDownItems.Add(menu);

            menu = new ToolStripMenuItem("Groups (Hits Combined)");

            for (int i = 0; i < groups.Count; i++)
            {
                AddPlaceholderMenuItem(kfi.GroupNameOrDefault(i), $"<<H{i + 1}>>", _groupHitsNode, menu);
            }

            InsertColumn_SplitButton.DropDownItems.Add(menu);

            menu = new ToolStripMenuItem("Groups (Hits Combined Expected Value)");

            for (int i = 0; i < groups.Count; i++)
            {
                AddPlaceholderMenuItem(kfi.GroupNameOrDefault(i), $"<<V{i + 1}>>", _groupExpectedNode, menu);
            }

            InsertColumn_SplitButton.DropDownItems.Add(menu);
        }
        else
        {
            if (Placeholder_TreeView.Nodes.Contains(_groupsNode))
            {
                Placeholder_TreeView.Nodes.Remove(_groupsNode);
                Placeholder_TreeView.Nodes.Remove(_groupHitsNode);
                Placeholder_TreeView.Nodes.Remove(_groupExpectedNode);
            }
        }
    }

    /// <summary>
    /// The same long-form placeholder goes into a tree node's Tag and a menu item's Tag, so both
    /// insertion paths read their value from Tag. Either parent may be null to skip that view.
    /// </summary>
    private void AddPlaceholderMenuItem(String name, String short_placeholder, TreeNode parent_node, ToolStripMenuItem parent_menu)
    {
        var long_placeholder = ConvertPlaceholdersToLongFormat(short_placeholder);

        if (parent_node != null)
        {
            var field_node = parent_node.Nodes.Add(name);
            field_node.Tag = long_placeholder;
        }

        if (parent_menu != null)
        {
            var field_menu = new ToolStripMenuItem(name, null, InsertCellPlaceholder_MenuItem_Click);
            field_menu.Tag = long_placeholder;

            parent_menu.DropDownItems.Add(field_menu);
        }
    }

    private void InsertCellPlaceholder_MenuItem_Click(Object sender, EventArgs e)
    {
        var insert = sender as ToolStripMenuItem;

        // Inserts only into an alravia editor, at its caret. The menu is only shown while
        // editing.
        if (insert is not null
            && insert.Tag != null
            && _currentGrid.IsCurrentCellInEditMode
            && _currentGrid.EditingControl is TextBox editing_box)
        {
            // The text goes into the live editing TextBox, so it reaches the area text through the
            // normal CellEndEdit path when editing ends.
            editing_box.InsertText(insert.Tag.ToNonNullString());
        }
    }

    #endregion

    #region Column Insert Popdown

    // Placeholder treeview (used for inserting columns)
    private void Placeholder_TreeView_AfterCheck(object sender, TreeViewEventArgs e)
    {
        // Only tagged leaf nodes are tracked. Checking a parent cascades to its children, and each
        // child's own AfterCheck then adds or removes it, so ticking a section selects all of its
        // placeholders in tree order.
        if (e.Node?.Tag != null)
        {
            if (e.Node.Checked)
                _selectedPlaceholders.Add(e.Node);
            else
                _selectedPlaceholders.Remove(e.Node);
            UpdateColumnButtonNames();
        }

        foreach (TreeNode sub_node in e.Node.Nodes)
        {
            if (sub_node.Checked != e.Node.Checked)
            {
                sub_node.Checked = e.Node.Checked;
            }
        }
    }

    /// <summary>
    /// The buttons switch to plural once more than one placeholder is checked. Both change
    /// together, so checking one button's text is enough.
    /// </summary>
    private void UpdateColumnButtonNames()
    {
        String add_name;
        String insert_name;
        if (_selectedPlaceholders.Count > 1)
        {
            add_name = "Add Columns";
            insert_name = "Insert Columns";
        }
        else
        {
            add_name = "Add Column";
            insert_name = "Insert Column";
        }

        if (AddColumn_DropDownButton.Text != add_name)
        {
            AddColumn_DropDownButton.Text = add_name;
            InsertColumns_DropDownButton.Text = insert_name;
        }
    }

    /// <summary>
    /// Right-clicking on a node's label toggles its checkbox.
    /// </summary>
    private void Placeholder_TreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
    {
        if (e.Button == MouseButtons.Right)
        {
            if (e.Node?.Bounds.Contains(e.Location) == true)
                e.Node.Checked = !e.Node.Checked;
        }
    }

    /// <summary>
    /// Double-clicking inserts every checked placeholder together with the clicked one, then moves
    /// to the row's last included cell.
    /// </summary>
    private void Placeholder_TreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
    {
        // if double clicked on a node without field set, check it on, insert it, and clear the checkbox
        if (e.Node != null && !e.Node.Checked)
        {
            e.Node.Checked = true;
        }

        InsertSelectedPlaceholderColumns();
        SelectLastUsedCellInRow();
    }

    /// <summary>
    /// Moves to the last included cell of the current row: a filter n above 0 gives column n-1, and
    /// -1 gives the last grid column. Errors, such as no current cell, are logged and ignored.
    /// </summary>
    private void SelectLastUsedCellInRow()
    {
        try
        {
            var column_index = _currentGrid.CurrentCell.ColumnIndex;
            var grid_row = _currentGrid.CurrentCell.RowIndex;
            var area = _settings.AreaFromGridRow(_currentGrid, grid_row);
            var row = GridRowToAreaRow(grid_row, area);
            if (area.IncludeColumns[row] > 0)
                column_index = area.IncludeColumns[row] - 1;
            else if (area.IncludeColumns[row] != 0)
                column_index = _currentGrid.ColumnCount - 1;
            _currentGrid.CurrentCell = _currentGrid[column_index, grid_row];
        }
        catch (Exception e)
        {
            _logger.LogError("{ex}", e);
        }
    }

    /// <summary>
    /// With nothing selected, one empty column is added at insert_at and the checks are cleared.
    /// Otherwise the checked placeholders' Tags, quoted when QuoteAllCells is on, become new
    /// columns on the current grid row. Afterwards the tree checks and the selection list are
    /// cleared.
    /// </summary>
    private void InsertSelectedPlaceholderColumns(Int32 insert_at = -1)
    {
        var checked_nodes = Placeholder_TreeView.CheckedNodes();

        if (!_selectedPlaceholders.Any())
        {
            AddColumnsToGrid(_currentGrid, EmptyColumnValues().ToList(), insert_at);
            checked_nodes.ForEach(n => n.Checked = false);
            return;
        }

        var columns = _selectedPlaceholders.Select(n => n.Tag.ToNonNullString()).ToList();

        if (_settings.QuoteAllCells)
        {
            columns = EnumerableExtensions.SurroundWithQuotes(columns, "\"").ToList();
        }

        // Indexed by grid row. Only rows given values here receive them, and every other row gets
        // the empty defaults.
        var row_values = new List<String>[_currentGrid.RowCount];
        var current_area = CurrentRowArea;
        if (current_area.Area == CsvAreas.Header && !_settings.Header.Enabled && _currentGrid != Header_DataGridView)
        {
            // Was going to insert a header, but isn't selected for output, and the output will match nicely
            // Insert value into first row of the PrimaryArea
            current_area = _settings.PrimaryArea;
            _currentGrid.CurrentCell = _currentGrid[_currentGrid.CurrentCell.ColumnIndex, current_area.FirstRowIndex];
        }

        // Line-items column placeholders are refused outside the line-items area. The user is
        // warned and nothing is inserted, and the checks are left in place.
        if (current_area.Area != CsvAreas.LineItems)
        {
            if (_lineitemsNode?.Nodes.Cast<TreeNode>().Any(node => node.Checked) == true)
            {
                LoggingNotification.LogWarningAndShowUser("Line Items output columns can only be inserted in the Line Items area.", ApplicationInstance.ApplicationInfo.ApplicationName);
                return;
            }
        }

        if (current_area.Area == _settings.PrimaryArea.Area)
        {
            if (_settings.Header.Grid == _settings.PrimaryArea.Grid)
            {
                // if the current row contains columns, and we're not inserting before the cursor,
                // check the column filter
                // insert the same columns as the values, but with extra info removed 
                if (_settings.Header.IncludeColumns[0] == -1 || insert_at > -1 && insert_at < _settings.Header.IncludeColumns[0])
                {
                    // Exactly one of the three alternatives matches each placeholder, so "$1$2$3"
                    // yields its name. The alternatives are the text inside <<(...)>>, the part
                    // after the colon in a <<G...:...>> form, and the whole inner text of <<...>>.
                    // Example: <<(Amount)>> becomes Amount.
                    var extract_placeholder_name_regex = new Regex("<<\\(([^>]+)\\)>>|<<G[^:]+:([^>]+)>>|<<([^>]+)>>");
                    row_values[0] = columns.Select(value => extract_placeholder_name_regex.Replace(value, "$1$2$3")).ToList();
                }
            }
        }

        // Assigned after the header names, so when the cursor is on grid row 0 of the shared grid,
        // the placeholders themselves replace their names.
        row_values[_currentGrid.CurrentCell.RowIndex] = columns;

        AddColumnsToGrid(_currentGrid, EmptyColumnValues(columns.Count).ToList(), insert_at, row_values);
        checked_nodes.ForEach(n => n.Checked = false);
        _selectedPlaceholders.Clear();
        UpdateColumnButtonNames();
    }

    // check for when user manually rejects editing
    private void EditModeCheck_Timer_Tick(object sender, EventArgs e)
    {
        // Polls at the timer's default interval. Once the current grid leaves edit mode, the
        // Insert dropdown is hidden and polling stops.
        if (!_currentGrid.IsCurrentCellInEditMode)
        {
            InsertColumn_SplitButton.Visible = false;
            EditModeCheck_Timer.Enabled = false;
        }
    }

    /// <summary>
    /// Starting an edit in any grid shows the Insert dropdown and starts polling, but only when the
    /// dropdown was hidden, so polling starts once per edit session.
    /// </summary>
    private void Any_DataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
    {
        if (!InsertColumn_SplitButton.Visible)
        {
            InsertColumn_SplitButton.Visible = true;
            EditModeCheck_Timer.Enabled = true;
        }
    }

    /// <summary>
    /// Syncs the Format menu with the settings each time it opens. This covers the area checkmarks,
    /// the line-items submenu (one item per grid field, reusing existing items and disposing
    /// surplus ones after unhooking them), the column-mode check, and the wording and availability
    /// of the align items.
    /// </summary>
    private void Format_ToolStripDropDownButton_DropDownOpening(Object sender, EventArgs e)
    {
        OutputHeader_MenuItem.Checked = _settings.Header.Enabled;
        OutputData_MenuItem.Checked = _settings.Data.Enabled;
        OutputLineItems_MenuItem.Checked = _settings.LineItems.Enabled;
        OutputLineItems_MenuItem.Visible = _lineItemsFields.Count > 0;
        OutputFooter_MenuItem.Checked = _settings.Footer.Enabled;

        while (OutputLineItems_MenuItem.DropDownItems.Count > _lineItemsFields.Count)
        {
            // remove any extra items when reducing the number of line items fields
            var item = OutputLineItems_MenuItem.DropDownItems[OutputLineItems_MenuItem.DropDownItems.Count - 1];
            item.Click -= LineItemsItem_MenuItem_Click;
            OutputLineItems_MenuItem.DropDownItems.Remove(item);
            item.Dispose();
        }

        for (var i = 0; i < _lineItemsFields.Count; i++)
        {
            var name = _lineItemsFields[i].Name ?? String.Empty;

            if (i >= OutputLineItems_MenuItem.DropDownItems.Count)
            {
                // creating a new item
                var menu = new ToolStripMenuItem(name);
                menu.Click += LineItemsItem_MenuItem_Click;
                OutputLineItems_MenuItem.DropDownItems.Add(menu);
            }
            else
            {
                OutputLineItems_MenuItem.DropDownItems[i].Text = name;
            }

            ((ToolStripMenuItem)OutputLineItems_MenuItem.DropDownItems[i]).Checked = i == _settings.LineItemsItem;
        }

        ShowColumns_MenuItem.Checked = _settings.ShowColumns;
        // The header aligns with line items when they are the primary area and with data
        // otherwise, matching PrimaryArea.
        AlignHeaderColumns_MenuItem.Text = "Align Header Columns with " + (_settings.LineItems.Enabled && !_settings.Data.Enabled ? "LineItems" : "Data");
        AlignHeaderColumns_MenuItem.Checked = _settings.Header.ColumnsLinked;
        AlignHeaderColumns_MenuItem.Enabled = _settings.ShowColumns;
        AlignLineItemsColumns_MenuItem.Visible = _settings.LineItems.Enabled && _settings.Data.Enabled && _lineItemsFields.Count > 0;
        AlignLineItemsColumns_MenuItem.Checked = _settings.LineItems.ColumnsLinked;
        AlignLineItemsColumns_MenuItem.Enabled = _settings.ShowColumns;
        // The footer follows line items when they are enabled and not linked into the data grid.
        AlignFooterColumns_MenuItem.Text = "Align Footer Columns with " + (_settings.LineItems.Enabled && !_settings.LineItems.ColumnsLinked ? "LineItems" : "Data");
        AlignFooterColumns_MenuItem.Checked = _settings.Footer.ColumnsLinked;
        AlignFooterColumns_MenuItem.Enabled = _settings.ShowColumns;
    }

    /// <summary>
    /// Picking another grid field first converts the line-items placeholders to short names using
    /// the old field, then back to long names using the new one. The placeholders are then rebuilt.
    /// Line-items output is enabled even when the same field is picked again.
    /// </summary>
    private void LineItemsItem_MenuItem_Click(Object sender, EventArgs e)
    {
        if (sender is ToolStripMenuItem menu)
        {
            EndCurrentEditing();
            var index = OutputLineItems_MenuItem.DropDownItems.IndexOf(menu);
            if (index > -1 && _settings.LineItemsItem != index)
            {
                if (_settings.LineItemsItem > -1 && _settings.LineItemsItem < _lineItemsFields.Count)
                {
                    _settings.LineItems.Format = new PlaceholderConverter(_logger).RegisterConverter(
                        (n, u) => LineItemsPlaceholderNames.GetShortName(n, u, _lineItemsFields[_settings.LineItemsItem], 0, 0)
                    ).Convert(_settings.LineItems.Format);
                }

                _settings.LineItemsItem = index;
                _settings.LineItems.Format = new PlaceholderConverter(_logger).RegisterConverter(
                    (n, u) => LineItemsPlaceholderNames.GetLongName(n, u, _lineItemsFields[_settings.LineItemsItem], 0, 0)
                ).Convert(_settings.LineItems.Format);
                SetupPlaceholders();
            }
            _settings.LineItems.Enabled = true;
            ApplyCsvSettings();
        }
    }

    private void CopyHeader_MenuItem_Click(Object sender, EventArgs e)
    {
        CopyToClipboard(_settings.Header.Format);
    }

    private static void CopyToClipboard(String text)
    {
        Clipboard.SetText(text, TextDataFormat.UnicodeText);
    }

    private void PasteHeader_MenuItem_Click(Object sender, EventArgs e)
    {
        if (Clipboard.ContainsText(TextDataFormat.UnicodeText))
        {
            // The clipboard text replaces the whole area, and the Format setter splits it into
            // rows.
            _settings.Header.Format = Clipboard.GetText();
            ApplyCsvSettings();
        }
    }

    private void MergeColumns_MenuItem_Click(object sender, EventArgs e)
    {
        MergeColumns(_currentGrid);
    }

    /// <summary>
    /// Joins the selected columns into the target (the current cell's column, or else the first
    /// selected) by concatenating their cells left to right without a delimiter, then removes the
    /// others. Example: row "a,b,c" merging columns 0 and 1 gives "ab,c". Merging is refused when
    /// any row of an area in this grid is cut at or before the target.
    /// </summary>
    private void MergeColumns(DoubleBufferedDataGridView grid)
    {
        var areas = _settings.AreasFromGridRows(grid);

        EndGridEditing(grid);
        var selected_columns = _currentGrid.SelectedCells.Cast<DataGridViewCell>().Select(cell => cell.ColumnIndex).Distinct().ToList();
        var target_column = selected_columns.FirstOrDefault();

        if (_currentGrid.CurrentCell != null && _currentGrid.CurrentCell.ColumnIndex > -1)
        {
            target_column = _currentGrid.CurrentCell.ColumnIndex;
            if (!selected_columns.Contains(target_column))
                selected_columns.Add(target_column);
        }

        if (selected_columns.Count < 2)
            return; // Nothing to merge

        // Verify that columns can be merged
        foreach (var filter_area in areas)
        {
            // A filter at or below the target means that row already excludes the target column.
            if (filter_area.IncludeColumns.Any(c => c > -1 && c <= target_column))
            {
                LoggingNotification.LogWarningAndShowUser($"Can't merge to column {target_column + 1} as it contains cells excluded from the output", ApplicationInstance.ApplicationInfo.ApplicationInstanceName + " - Column Merge Failed");
                return;
            }
        }

        selected_columns.Sort();

        var columns_to_remove = selected_columns.Where(c => c != target_column).ToList();

        foreach (var area in areas)
        {
            var format = area.Rows;
            var include_columns = area.IncludeColumns;

            for (var r = 0; r < format.Length; r++)
            {
                var cells = format[r].SplitExtended(_settings.ColumnDelimiter, _settings.QuoteAllCells, -1, StringComparison.CurrentCultureIgnoreCase, '"').ToList();

                // Only selected columns that exist in this row take part, and they are taken in
                // ascending column order.
                cells[target_column] = String.Join(String.Empty, Enumerable.Range(0, cells.Count).Intersect(selected_columns).Select(c => cells[c]));
                cells = Enumerable.Range(0, cells.Count).Except(columns_to_remove).Select(c => cells[c]).ToList();

                if (_settings.QuoteAllCells)
                {
                    cells = EnumerableExtensions.SurroundWithQuotes(cells, "\"").ToList();
                }

                // Filtered rows get their count set to the merged length, while unfiltered rows
                // stay at -1.
                if (include_columns[r] > -1)
                {
                    include_columns[r] = cells.Count;
                }

                format[r] = String.Join(_settings.ColumnDelimiter, cells);
            }

            area.Rows = format;
        }

        ApplyCsvSettings();
    }

    /// <summary>
    /// Copies the stored text of the current area row, as kept in the settings, not the grid cells.
    /// </summary>
    private void CopyRow_MenuItem_Click(Object sender, EventArgs e)
    {
        var area = CurrentRowArea;
        var area_row = GridRowToAreaRow(_currentGrid.CurrentCell.RowIndex, area);
        CopyToClipboard(area.Rows[area_row]);
    }

    /// <summary>
    /// Overwrites the current area row with the clipboard text and rebuilds.
    /// </summary>
    private void PasteRow_MenuItem_Click(Object sender, EventArgs e)
    {
        if (!Clipboard.ContainsText(TextDataFormat.UnicodeText))
            return;

        var area = CurrentRowArea;
        var area_row = GridRowToAreaRow(_currentGrid.CurrentCell.RowIndex, area);
        var rows = area.Rows;
        rows[area_row] = Clipboard.GetText(TextDataFormat.UnicodeText);
        area.Rows = rows;
        ApplyCsvSettings();
    }

    private void CopyData_MenuItem_Click(object sender, EventArgs e)
    {
        CopyToClipboard(_settings.Data.Format);
    }

    private void CopyFooter_MenuItem_Click(Object sender, EventArgs e)
    {
        CopyToClipboard(_settings.Footer.Format);
    }

    private void PasteData_MenuItem_Click(Object sender, EventArgs e)
    {
        if (Clipboard.ContainsText(TextDataFormat.UnicodeText))
        {
            _settings.Data.Format = Clipboard.GetText();
            ApplyCsvSettings();
        }
    }

    private void PasteFooter_MenuItem_Click(Object sender, EventArgs e)
    {
        if (Clipboard.ContainsText(TextDataFormat.UnicodeText))
        {
            _settings.Footer.Format = Clipboard.GetText();
            ApplyCsvSettings();
        }
    }

    /// <summary>
    /// Copies the rows of enabled areas in Areas order (header, data, line items, footer). Nothing
    /// is copied when no area is enabled.
    /// </summary>
    private void CopyAll_MenuItem_Click(Object sender, EventArgs e)
    {
        var output = _settings.Areas.Where(a => a.Enabled).SelectMany(a => a.Rows);
        if (output.Any())
            CopyToClipboard(String.Join(System.Environment.NewLine, output));
    }

    /// <summary>
    /// Splits the clipboard text into lines and distributes them with SetAll, as a file import
    /// does.
    /// </summary>
    private void PasteAll_MenuItem_Click(Object sender, EventArgs e)
    {
        if (Clipboard.ContainsText(TextDataFormat.UnicodeText))
        {
            SetAll(Clipboard.GetText(TextDataFormat.UnicodeText).SplitLines().ToList());
            ApplyCsvSettings();
        }
    }

    /// <summary>
    /// Each time the control is shown, deferred placeholder work runs, the shared row-header width
    /// is marked unknown, and the grids are rebuilt, since ApplyCsvSettings sizes rows from the
    /// control's current height.
    /// </summary>
    protected override void OnVisibleChanged(EventArgs e)
    {
        if (Visible == true)
        {
            if (_placeholderUpdatePending)
                SetupPlaceholders();

            _rowHeaderWidth = -1; // mimic resetting grid RowHeadersWidth = -1, so it's re-detected
            ApplyCsvSettings();
        }

        base.OnVisibleChanged(e);
    }

    private void AddColumn_DropDownButton_Click(Object sender, EventArgs e)
    {
        InsertSelectedPlaceholderColumns();
        SelectLastUsedCellInRow();
    }

    /// <summary>
    /// Rebuilds the placeholders now when visible, or flags them for OnVisibleChanged otherwise.
    /// The grids are refreshed either way.
    /// </summary>
    public void UpdateKfiPlaceholders()
    {
        if (Visible == true)
            SetupPlaceholders();
        else
        {
            _placeholderUpdatePending = true;
        }

        ApplyCsvSettings();
    }

    /// <summary>
    /// Inserts at the current cell's column, or appends when there is no current cell.
    /// </summary>
    private void InsertColumns_DropDownButton_Click(object sender, EventArgs e)
    {
        Int32 column_index = -1;

        if (_currentGrid is not null
            && _currentGrid.CurrentCell is not null)
        {
            column_index = _currentGrid.CurrentCell.ColumnIndex;
        }

        InsertSelectedPlaceholderColumns(column_index);
    }

    #endregion

    /// <summary>
    /// Disables every editing entry point and makes the grids read-only. The context menu is
    /// restricted separately in its Opening handler.
    /// </summary>
    private void ApplyReadonlyState()
    {
        Csv_ToolStrip.Enabled = !_readOnly;
        AddColumn_DropDownButton.Enabled = !_readOnly;
        InsertColumns_DropDownButton.Enabled = !_readOnly;
        Placeholder_TreeView.Enabled = !_readOnly;
        Header_DataGridView.ReadOnly = _readOnly;
        Data_DataGridView.ReadOnly = _readOnly;
        LineItems_DataGridView.ReadOnly = _readOnly;
        Footer_DataGridView.ReadOnly = _readOnly;
    }

    /// <summary>
    /// The line-items submenu is enabled only when the current cell is in the line-items area, the
    /// same rule InsertSelectedPlaceholderColumns enforces.
    /// </summary>
    private void InsertColumn_SplitButton_DropDownOpening(object sender, EventArgs e)
    {
        if (_lineitemsPlaceholderMenu != null)
        {
            _lineitemsPlaceholderMenu.Enabled = _settings.AreaFromGridRow(_currentGrid, _currentGrid.CurrentCell.RowIndex).Area == CsvAreas.LineItems;
        }
    }

    /// <summary>
    /// Stopped on its first tick, so each restart from SaveFormatFromGrid leads to a single width
    /// match.
    /// </summary>
    private void MatchWidths_Timer_Tick(object sender, EventArgs e)
    {
        MatchWidths_Timer.Stop();
        MatchGridWidthsAfterCellEdit();
    }

    /// <summary>
    /// Matches widths again after an edit while keeping the view steady, by shifting the data
    /// grid's scroll offset by the change in its total column width. Example: offset 100 with the
    /// width going from 500 to 560 gives offset 160, and a shrink below zero clamps to 0. Drawing
    /// is suspended throughout, and errors are ignored.
    /// </summary>
    private void MatchGridWidthsAfterCellEdit()
    {
        try
        {
            this.SuspendDrawing();
            var previous_offset = Data_DataGridView.HorizontalScrollingOffset;

            var old_width = GridTotalColumnWidth(Data_DataGridView);

            MatchGridWidths();

            var new_width = GridTotalColumnWidth(Data_DataGridView);

            var new_offset = Math.Max(0, previous_offset + (new_width - old_width));

            Data_DataGridView.HorizontalScrollingOffset = new_offset;
        }
        catch
        { }
        finally
        {
            this.ResumeDrawing();
        }
    }

    /// <summary>
    /// Sum of the column widths, not the control's width. It is used to compare content widths
    /// across grids and as a scroll target.
    /// </summary>
    private static Int32 GridTotalColumnWidth(System.Windows.Forms.DataGridView grid)
    {
        return Enumerable.Range(0, grid.ColumnCount).Sum(i => grid.Columns[i].Width);
    }

    /// <summary>
    /// The output definition: four fixed areas listed in Areas in the order header, data, line
    /// items, footer, plus the delimiter, quoting, column mode and the selected line-items field
    /// index (-1 for none). ApplyCsvSettings, CopyAll and AreaFromGridRow depend on that order.
    /// </summary>
    internal class CustomCsvSettings
    {
        public Int32 LineItemsItem { get; set; } = -1;

        public AreaSettings Header { get; } = new AreaSettings(CsvAreas.Header);

        public AreaSettings Data { get; } = new AreaSettings(CsvAreas.Data);

        public AreaSettings LineItems { get; } = new AreaSettings(CsvAreas.LineItems);

        public AreaSettings Footer { get; } = new AreaSettings(CsvAreas.Footer);

        public List<AreaSettings> Areas { get; } = new List<AreaSettings>();

        public String ColumnDelimiter { get; set; } = ",";

        public Boolean QuoteAllCells { get; set; } = true;

        public Boolean ShowColumns { get; set; } = true;

        public CustomCsvSettings()
        {
            Areas.Add(Header);
            Areas.Add(Data);
            Areas.Add(LineItems);
            Areas.Add(Footer);
        }

        public KfiConfiguration Kfi { get; set; }

        /// <summary>
        /// Line items become primary only when they are enabled and data is not; otherwise data is
        /// primary, even when disabled.
        /// </summary>
        public AreaSettings PrimaryArea
        {
            get
            {
                if (LineItems.Enabled && !Data.Enabled)
                    return LineItems;

                return Data;
            }
        }

        /// <summary>
        /// Returns the first area drawn in the grid whose row span holds the row, or null when no
        /// area does.
        /// </summary>
        public AreaSettings AreaFromGridRow(DoubleBufferedDataGridView grid, Int32 row_index)
        {
            return Areas.FirstOrDefault(a => ReferenceEquals(a.Grid, grid) && row_index >= a.FirstRowIndex && row_index < a.FirstRowIndex + a.Rows.Length);
        }

        /// <summary>
        /// With row indexes given, returns the distinct areas those rows fall in. With a null or
        /// empty list, returns every area drawn in the grid.
        /// </summary>
        public List<AreaSettings> AreasFromGridRows(DoubleBufferedDataGridView grid, List<Int32> row_indexes = null)
        {
            if (row_indexes?.Count > 0)
            {
                return row_indexes.Select(row_index => AreaFromGridRow(grid, row_index)).Distinct().ToList();
            }

            return Areas.Where(area => ReferenceEquals(area.Grid, grid)).ToList();
        }

        /// <summary>
        /// Moves one value within each affected row. It is taken out at the source, or an empty
        /// cell is used when the source lies past the row's cut; the row is padded with empty cells
        /// up to the target, and the value is inserted there. Rows cut before both positions are
        /// skipped. Example: "a,b,c" with source 0 and target 2 gives "b,c,a".
        /// </summary>
        public void MoveColumnInFormat(AreaSettings area, Int32 source_column, Int32 target_column)
        {
            var empty_column_value = QuoteAllCells ? "\"\"" : String.Empty;

            foreach (var row_index in Enumerable.Range(0, area.IncludeColumns.Count))
            {
                if (area.IncludeColumns[row_index] < 0 || source_column < area.IncludeColumns[row_index] || target_column < area.IncludeColumns[row_index])
                {
                    var cells = area.Rows[row_index].SplitExtended(ColumnDelimiter, false, -1, StringComparison.CurrentCultureIgnoreCase, '"').ToList();
                    String moved_value;

                    if (area.IncludeColumns[row_index] < 0 || source_column < area.IncludeColumns[row_index])
                    {
                        moved_value = cells[source_column];
                        cells.RemoveAt(source_column);
                    }
                    else
                    {
                        moved_value = empty_column_value;
                    }

                    while (cells.Count < target_column)
                    {
                        cells.Add(empty_column_value);
                    }

                    if (area.IncludeColumns[row_index] >= 0 || target_column >= area.IncludeColumns[row_index])
                    {
                        area.IncludeColumns[row_index] = target_column + 1;
                    }

                    cells.Insert(target_column, moved_value);
                    area.Rows[row_index] = String.Join(ColumnDelimiter, cells);
                }
            }
        }
    }

    /// <summary>
    /// One area of the output. Rows holds one string per output line. After ApplyCsvSettings,
    /// IncludeColumns runs parallel to Rows with -1 for a full row or else the number of leading
    /// cells kept. Grid and FirstRowIndex say where the rows are drawn and are reassigned on every
    /// refresh.
    /// </summary>
    internal class AreaSettings
    {
        public String[] Rows { get; set; } = new[] { String.Empty };

        public List<Int32> IncludeColumns { get; set; } = new List<Int32>();

        public AreaSettings(CsvAreas area)
        {
            Area = area;

            switch (Area)
            {
                case CsvAreas.Header:
                    MaxRows = MAX_HEADER_ROWS;
                    break;
                case CsvAreas.Data:
                    MaxRows = MAX_DATA_ROWS;
                    break;
                case CsvAreas.LineItems:
                    MaxRows = MAX_LINEITEMS_ROWS;
                    break;
                case CsvAreas.Footer:
                    MaxRows = MAX_FOOTER_ROWS;
                    break;
            }
        }

        public CsvAreas Area { get; private set; }

        public Boolean Enabled { get; set; }

        public DoubleBufferedDataGridView Grid { get; set; }

        public Int32 FirstRowIndex { get; set; }

        public Int32 MaxRows { get; private set; }

        /// <summary>
        /// Rows joined with the platform newline; assigning text splits it back into Rows with
        /// SplitLines.
        /// </summary>
        public String Format
        {
            get => String.Join(System.Environment.NewLine, Rows);
            set => Rows = value.SplitLines();
        }

        /// <summary>
        /// For the header and footer, this shares a grid with the primary or line-items area in
        /// column mode; for line items, it shares the data grid.
        /// </summary>
        public Boolean ColumnsLinked { get; set; }
    }
}
