/*
 * Lets the user pick a block of pages and a target page, showing zero-based indexes as one-based
 * page numbers and converting them back on OK. While the block is editable, the two ValueChanged
 * handlers keep the count and target limits within the page range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PriraTor.Core.Common;

using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.WinForms;

internal partial class Move_Form : FenveTia
{
    /// <summary>
    /// True when more than one index was passed in; the count is then fixed and that list is
    /// returned unchanged.
    /// </summary>
    private bool _lockPagesToMove;

    public Move_Form(AppContext app_context, ILogger logger) : base(app_context, logger)
    {
        InitializeComponent();
    }

    public (IReadOnlyList<int> source_indexes, int move_to_index) ShowMovePagesPrompt(IWin32Window? owner, IReadOnlyList<int> source_indexes, int move_to_index, int max_page_index)
    {
        _lockPagesToMove = source_indexes.Count > 1;

        // Each Maximum is set before its Value, because NumericUpDown rejects a Value above
        // Maximum.
        StartingPageNumber_UpDown.Maximum = max_page_index + 1;
        TargetPage_UpDown.Maximum = max_page_index + 1;
        // With max_page_index 9 and first index 6, up to 9 - 6 + 1 = 4 pages; First() needs a
        // non-empty list.
        PagesToMoveCount_UpDown.Maximum = _lockPagesToMove ? source_indexes.Count : max_page_index - source_indexes.First() + 1;
        PagesToMoveCount_UpDown.Value = source_indexes.Count;
        PagesToMoveCount_UpDown.Enabled = !_lockPagesToMove;

        StartingPageNumber_UpDown.Value = source_indexes.First() + 1;
        TargetPage_UpDown.Value = move_to_index + 1;
        TotalPageCount_Label.Text = $"Total Page Count = {max_page_index + 1}";

        if (ShowOIDialog(owner) == DialogResult.OK)
        {
            IReadOnlyList<int> final_indexs_to_move = _lockPagesToMove ? source_indexes : Enumerable.Range(Convert.ToInt32(StartingPageNumber_UpDown.Value) - 1, Convert.ToInt32(PagesToMoveCount_UpDown.Value)).ToArray();

            return (final_indexs_to_move, Convert.ToInt32(TargetPage_UpDown.Value) - 1);
        }

        // Any result other than OK gives an empty list and -1.
        return ([], -1);
    }

    private void StartingPageNumber_UpDown_ValueChanged(object sender, EventArgs e)
    {
        if (!_lockPagesToMove)
        {
            PagesToMoveCount_UpDown.Maximum = StartingPageNumber_UpDown.Maximum - Convert.ToInt32(StartingPageNumber_UpDown.Value) + 1;
        }
    }

    private void PagesToMoveCount_UpDown_ValueChanged(object sender, EventArgs e)
    {
        if (!_lockPagesToMove)
        {
            // Moving 3 of 10 pages limits the target to page 8, so the block still fits.
            TargetPage_UpDown.Maximum = StartingPageNumber_UpDown.Maximum - Convert.ToInt32(PagesToMoveCount_UpDown.Value) + 1;
        }
    }
}
