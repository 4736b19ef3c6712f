/*
 * Describes a scan viewer grid, its thumbnail size and a last-page hold delay; the parameterless
 * constructor needs an object initializer for the three required members.
 */
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Configuration.Models;

public sealed class ScanViewerLayout
{
    public ScanViewerLayout()
    {
    }

    /// <summary>
    /// With three ints, overload resolution picks this constructor over the four-parameter one, so
    /// new ScanViewerLayout(3, 4, 5) gives ColumnCount 3, RowCount 4, LastPageHoldDelay 5 and Size
    /// 0.
    /// </summary>
    [SetsRequiredMembers]
    public ScanViewerLayout(int column_count, int row_count, int last_page_hold_delay)
    {
        ColumnCount = column_count;
        RowCount = row_count;
        LastPageHoldDelay = last_page_hold_delay;
    }

    /// <summary>
    /// The layout the settings start with: rows by columns of thumbnails 'size' pixels wide.
    /// </summary>
    [SetsRequiredMembers]
    public ScanViewerLayout(int rows, int columns, int size, int last_page_hold_delay = 0)
    {
        RowCount = rows;
        ColumnCount = columns;
        Size = size;
        LastPageHoldDelay = last_page_hold_delay;
    }

    public int Size { get; init; }

    public required int ColumnCount { get; init; }
    public required int RowCount { get; init; }
    public required int LastPageHoldDelay { get; init; }
}
