/*
 * Hosts a grid for editing a list of comparison conditions (left operand, comparison, right
 * operand, joined by And/Or) and converts rows to and from FieldProcessActionConfiguration
 * objects. SetRows rebuilds the combo-box lists through SetupColumns and then loads each
 * configuration into a row. GetRows reads the rows back, first filling any empty combo cells with
 * defaults. The grid's event handlers keep each row's cells consistent: a cell that does not apply
 * is disabled and painted as a flat filler. This happens for the first row's operator, a
 * static-value cell whose source is a field, and the right side of a unary comparison. _isLoading
 * is true only while SetRows runs, so value-change handling stays quiet during a bulk load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core.Logging;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using PriraTor.Kfis;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using LoggerFactory = PriraTor.Core.Logging.LoggerFactory;

namespace PriraTor.Desktop.UI.WinForms.Controls;

internal partial class ProcessActionsGridView : UserControl
{
    private List<OperatorItem> _operatorItems = new List<OperatorItem>();
    private List<ComparisonItem> _comparisonItems = new List<ComparisonItem>();
    private List<SourceItem> _sourceItems = new List<SourceItem>();
    /// <summary>
    /// Checked only by CellValueChanged. RowsAdded ignores it, which is why SetRows re-evaluates
    /// each row itself once the row's values are written.
    /// </summary>
    private bool _isLoading;
    private readonly Microsoft.Extensions.Logging.ILogger _logger;

    /// <summary>
    /// If the shared LoggerFactory throws, the control falls back to NullLogger, so building the
    /// control never fails on logging setup.
    /// </summary>
    public ProcessActionsGridView()
    {
        try
        {
            _logger = LoggerFactory.Instance.CreateLogger(nameof(ProcessActionsGridView));
        }
        catch
        {
        _logger = NullLogger.Instance;
        }
        InitializeComponent();
    }

    /// <summary>
    /// Rebuilds all combo data sources on every call, because the source list depends on the
    /// configuration and the field count passed in. Both source columns are bound to the same
    /// _sourceItems list.
    /// </summary>
    private void SetupColumns(KfiConfiguration kfi_settings, int fields_to_display)
    {
        _operatorItems = [
            new OperatorItem(ProcessActionLogicalOperators.And, "And"),
            new OperatorItem(ProcessActionLogicalOperators.Or, "Or")
        ];

        // These strings must match the Description and Value property names of the nested item
        // classes, because binding finds the members by name.
        LogicalOperator_Column.DisplayMember = "Description";
        LogicalOperator_Column.ValueMember = "Value";
        LogicalOperator_Column.DataSource = _operatorItems;
        LogicalOperator_Column.DisplayStyleForCurrentCellOnly = true;

        _comparisonItems =
        [
            new ComparisonItem(ProcessActionComparisons.IsBlank, "Is Blank"),
            new ComparisonItem(ProcessActionComparisons.IsNotBlank, "Is Not Blank"),
            new ComparisonItem(ProcessActionComparisons.Equals, "Equals"),
            new ComparisonItem(ProcessActionComparisons.NotEquals, "Not Equals"),
            new ComparisonItem(ProcessActionComparisons.StartsWith, "Starts With"),
            new ComparisonItem(ProcessActionComparisons.EndsWidth, "Ends With"),
            new ComparisonItem(ProcessActionComparisons.Contains, "Contains")
        ];

        ComparisonType_Column.DisplayMember = "Description";
        ComparisonType_Column.ValueMember = "Value";
        ComparisonType_Column.DataSource = _comparisonItems;
        ComparisonType_Column.DisplayStyleForCurrentCellOnly = true;

        // -1 always means "(static value)", and field entries follow from 0. For example,
        // fields_to_display = 3 gives values -1, 0, 1, 2. With 0 fields, only -1 is present.
        _sourceItems = [new SourceItem(-1, "(static value)"), ..Enumerable.Range(0, fields_to_display).Select(i => new SourceItem(i, FieldNameFormatter.GetNumberedFieldName(kfi_settings, i)))];

        LeftSourceIndex_Column.DisplayMember = "Description";
        LeftSourceIndex_Column.ValueMember = "Value";
        LeftSourceIndex_Column.DataSource = _sourceItems;
        LeftSourceIndex_Column.DisplayStyleForCurrentCellOnly = true;

        RightSourceIndex_Column.DisplayMember = "Description";
        RightSourceIndex_Column.ValueMember = "Value";
        RightSourceIndex_Column.DataSource = _sourceItems;
        RightSourceIndex_Column.DisplayStyleForCurrentCellOnly = true;
    }
    
    /// <summary>
    /// Rows are cleared before the data sources are replaced, so no existing row is left holding an
    /// index that the rebuilt source list may lack.
    /// </summary>
    internal void SetRows(KfiConfiguration kfi,
                          IEnumerable<FieldProcessActionConfiguration> process_actions,
                          int fields_to_display)
    {
        _isLoading = true;
        try
        {
            ProcessActions_DataGridView.Rows.Clear();
            SetupColumns(kfi, fields_to_display);

            const int STATIC = -1;
            // maxIndex is the highest field index, or -1 when there are no fields. Stored source
            // indexes are then limited to the range -1..maxIndex, so a configuration written for
            // more fields still loads against a shorter list.
            var maxIndex = _sourceItems.Max(i => i.Value);
        
            if (process_actions.Any())
            {
                // 1) First‐row logical operator should be "And"
                var first = process_actions.First();
                // This writes to the caller's object, not a copy. The first row's operator cell is
                // disabled and painted over, so it is forced to And here rather than left with a
                // value the user cannot see or change.
                first.LogicalOperator = ProcessActionLogicalOperators.And;

                // 2) Loop and clamp indexes
                foreach (var p in process_actions)
                {
                    // Rows.Add raises RowsAdded while the row is still empty. The enable-state
                    // call at the end of this loop is what applies the rules to the loaded values.
                    var rowIndex = ProcessActions_DataGridView.Rows.Add();
                    var row = ProcessActions_DataGridView.Rows[rowIndex];

                    // logical operator is never null
                    row.Cells[LogicalOperator_Column.Index].Value = p.LogicalOperator;

                    // clamp source indexes:
                    row.Cells[LeftSourceIndex_Column.Index]
                       .Value = p.LeftSourceIndex.Clamp(STATIC, maxIndex);
                    row.Cells[LeftStaticValue_Column.Index]
                       .Value = p.LeftStaticValue;

                    row.Cells[ComparisonType_Column.Index]
                       .Value = p.ComparisonType;

                    row.Cells[RightSourceIndex_Column.Index]
                       .Value = p.RightSourceIndex.Clamp(STATIC, maxIndex);
                    row.Cells[RightStaticValue_Column.Index]
                       .Value = p.RightStaticValue;

                    EnableDisableProcessActionGridCells(row);
                }
            }
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Skips the grid's new-row placeholder. Combo cells are defaulted before the casts, since
    /// unboxing a null cell to int or an enum would throw. Static value cells are read with "as
    /// string", so an empty cell stays null. Every returned item is stamped with the given
    /// action_type.
    /// </summary>
    internal IEnumerable<FieldProcessActionConfiguration> GetRows(FieldActionTypes action_type)
    {
        var rows = new List<FieldProcessActionConfiguration>();

        foreach(DataGridViewRow row in ProcessActions_DataGridView.Rows)
        {
            if (!row.IsNewRow)
            {
                ApplyComboBoxDefaults(row);

                FieldProcessActionConfiguration fpaci = new FieldProcessActionConfiguration();
                fpaci.ActionType = action_type;
                fpaci.LogicalOperator = (ProcessActionLogicalOperators)row.Cells[LogicalOperator_Column.Index].Value;
                fpaci.LeftSourceIndex = (int)row.Cells[LeftSourceIndex_Column.Index].Value;
                fpaci.LeftStaticValue = row.Cells[LeftStaticValue_Column.Index].Value as string;
                fpaci.ComparisonType = (ProcessActionComparisons)row.Cells[ComparisonType_Column.Index].Value;
                fpaci.RightSourceIndex = (int)row.Cells[RightSourceIndex_Column.Index].Value;
                fpaci.RightStaticValue = row.Cells[RightStaticValue_Column.Index].Value as string;

                rows.Add(fpaci);
            }
        }
        return rows;
    }

    /// <summary>
    /// Raised when the user starts a new row. Seeding the combos keeps the enable and paint rules
    /// working on real values from the start.
    /// </summary>
    private void ProcessActions_DataGridView_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
    {
        ApplyComboBoxDefaults(e.Row);
    }

    /// <summary>
    /// Fills only null cells: And, static source on both sides, and IsBlank. The two static text
    /// cells are left as they are.
    /// </summary>
    private void ApplyComboBoxDefaults(DataGridViewRow row)
    {
        if (row.Cells[LogicalOperator_Column.Index].Value == null)
        {
            row.Cells[LogicalOperator_Column.Index].Value = ProcessActionLogicalOperators.And;
        }

        if (row.Cells[LeftSourceIndex_Column.Index].Value == null)
        {
            row.Cells[LeftSourceIndex_Column.Index].Value = -1;
        }

        if (row.Cells[ComparisonType_Column.Index].Value == null)
        {
            row.Cells[ComparisonType_Column.Index].Value = ProcessActionComparisons.IsBlank;
        }

        if (row.Cells[RightSourceIndex_Column.Index].Value == null)
        {
            row.Cells[RightSourceIndex_Column.Index].Value = -1;
        }
    }

    /// <summary>
    /// Only the two source columns and the comparison column affect other cells' state, so only
    /// they trigger re-evaluation. RowIndex -1 is the header row. Nothing runs while loading or
    /// while the grid is disabled.
    /// </summary>
    private void ProcessActions_DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
        if(!_isLoading && ProcessActions_DataGridView.Enabled && e.RowIndex > -1)
        {
            if (e.ColumnIndex == LeftSourceIndex_Column.Index
                || e.ColumnIndex == ComparisonType_Column.Index
                || e.ColumnIndex == RightSourceIndex_Column.Index)
            {
                EnableDisableProcessActionGridCells(ProcessActions_DataGridView.Rows[e.RowIndex]);
            }
        }
    }

    /// <summary>
    /// Covers every row in the added range. For example, RowIndex 2 with RowCount 3 re-evaluates
    /// rows 2, 3 and 4.
    /// </summary>
    private void ProcessActions_DataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
    {
        for (int iRow = e.RowIndex; iRow < e.RowIndex + e.RowCount; iRow++)
        {
            EnableDisableProcessActionGridCells(ProcessActions_DataGridView.Rows[iRow]);
        }
    }

    /// <summary>
    /// Rules: the operator can be edited on every row except row 0. The left static value applies
    /// only when the left source is -1. The right source is off for a unary comparison. The right
    /// static value needs both a non-unary comparison and a right source of -1. A disabled grid
    /// disables all four cells.
    /// </summary>
    private void EnableDisableProcessActionGridCells(DataGridViewRow row)
    {
        row.Cells[LogicalOperator_Column.Index].SetEnabled(ProcessActions_DataGridView.Enabled && row.Index > 0);
        row.Cells[LeftStaticValue_Column.Index].SetEnabled(ProcessActions_DataGridView.Enabled && LeftSourceIsStaticValue(row));
        row.Cells[RightSourceIndex_Column.Index].SetEnabled(ProcessActions_DataGridView.Enabled && !HasUnaryCondition(row));
        row.Cells[RightStaticValue_Column.Index].SetEnabled(ProcessActions_DataGridView.Enabled && !HasUnaryCondition(row) && RightSourceIsStaticValue(row));
    }

    private bool LeftSourceIsStaticValue(DataGridViewRow row)
    {
        var value = row.Cells[LeftSourceIndex_Column.Index].Value;
        // A null value, as on a row not yet defaulted, counts as not static.
        return value != null && (int)value == -1;
    }

    private bool RightSourceIsStaticValue(DataGridViewRow row)
    {
        var value = row.Cells[RightSourceIndex_Column.Index].Value;
        return value != null && (int)value == -1;
    }

    private bool HasUnaryCondition(DataGridViewRow row)
    {
        var value = row.Cells[ComparisonType_Column.Index].Value;
        // Whether a comparison is unary is decided by ProcessActionEvaluator, so the grid follows
        // the same rule as evaluation.
        return value != null && ProcessActionEvaluator.IsUnaryCondition((ProcessActionComparisons)value);
    }

    /// <summary>
    /// Uses the same conditions as the enable rules, but does not depend on Enabled. It also blanks
    /// every data cell of the new-row placeholder; the ColumnIndex &gt; -1 test leaves that row's
    /// header drawn normally.
    /// </summary>
    private void ProcessActions_DataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
    {
        bool painted = false;
        if (e.RowIndex > -1)
        {
            var row = ProcessActions_DataGridView.Rows[e.RowIndex];

            if (row.IsNewRow)
            {
                if (e.ColumnIndex > -1)
                    painted = true;
            }
            else if (e.ColumnIndex == LogicalOperator_Column.Index)
            {
                if (e.RowIndex == 0)
                    painted = true;
            }
            else if (e.ColumnIndex == LeftStaticValue_Column.Index)
            {
                if (!LeftSourceIsStaticValue(row))
                    painted = true;
            }
            else if (e.ColumnIndex == RightSourceIndex_Column.Index)
            {
                if (HasUnaryCondition(row))
                    painted = true;
            }
            else if (e.ColumnIndex == RightStaticValue_Column.Index)
            {
                if (HasUnaryCondition(row) || !RightSourceIsStaticValue(row))
                    painted = true;
            }
        }

        if (painted)
        {
            e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Control, e.CellBounds);
            // Only the right and bottom edges are drawn, 1px in the grid colour, so the filler
            // lines up with neighbouring cells' grid lines without doubling them.
            ControlPaint.DrawBorder(e.Graphics, e.CellBounds, ProcessActions_DataGridView.GridColor, 0, ButtonBorderStyle.None, // left
                                                                    ProcessActions_DataGridView.GridColor, 0, ButtonBorderStyle.None, // top
                                                                    ProcessActions_DataGridView.GridColor, 1, ButtonBorderStyle.Solid, // right
                                                                    ProcessActions_DataGridView.GridColor, 1, ButtonBorderStyle.Solid); // bottom  
            // Marking the event handled stops the default painting, so the cell's value and
            // dropdown are not drawn over the filler.
            e.Handled = true;
        }
    }

    private void ProcessActions_DataGridView_KeyPress(object sender,KeyPressEventArgs e)
    {
        try
        {
            if (e.KeyChar == '.' && ProcessActions_DataGridView.SelectedRows.Count > 0)
            {
                foreach (DataGridViewRow row in ProcessActions_DataGridView.SelectedRows.Cast<DataGridViewRow>().ToList())
                {
                    ProcessActions_DataGridView.Rows.Remove(row);
                }
            
                e.Handled = true;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// A click on the row header (ColumnIndex -1) switches to programmatic editing and ends any
    /// edit, so the row can be selected without opening an editor. A later click on a cell restores
    /// EditOnEnter and opens the editor. BeginEdit(false) does not select the cell's existing text.
    /// </summary>
    private void ProcessActions_DataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
    {
        if (e.ColumnIndex < 0)
        {
            ProcessActions_DataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
            ProcessActions_DataGridView.EndEdit();
        }
        else if (ProcessActions_DataGridView.EditMode != DataGridViewEditMode.EditOnEnter)
        {
            ProcessActions_DataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
            ProcessActions_DataGridView.BeginEdit(false);
        }
    }

    /// <summary>
    /// Passes the control's Enabled state to the inner grid, which the enable rules read through
    /// ProcessActions_DataGridView.Enabled.
    /// </summary>
    protected override void OnEnabledChanged(EventArgs e)
    {
        base.OnEnabledChanged(e);

        ProcessActions_DataGridView.Enabled = this.Enabled;
        ProcessActions_DataGridView.ApplyEnabledStyle();
    }
    
    /// <summary>
    /// Binding item for the operator combo. Its properties must stay public and keep these names to
    /// match the DisplayMember and ValueMember strings.
    /// </summary>
    private class OperatorItem
    {
        public OperatorItem(ProcessActionLogicalOperators value, string description)
        {
            this.Description = description;
            this.Value = value;
        }

        public string Description { get; set; }
        public ProcessActionLogicalOperators Value { get; set; }
    }

    /// <summary>
    /// Binding item for the comparison combo, bound by the same property names.
    /// </summary>
    private class ComparisonItem
    {
        public ComparisonItem(ProcessActionComparisons value, string description)
        {
            this.Description = description;
            this.Value = value;
        }

        public string Description { get; set; }
        public ProcessActionComparisons Value { get; set; }
    }

    /// <summary>
    /// Binding item for both source combos. Value is the field index, or -1 for a static value.
    /// </summary>
    private class SourceItem
    {
        public SourceItem(int value, string description)
        {
            Value = value;
            this.Description = description;
        }

        public string Description { get; set; }
        public int Value { get; set; }
    }
}
