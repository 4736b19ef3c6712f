/*
 * Collects the rows found for a grid header; the header's bounds and words are computed on each
 * read from the current rows.
 */
using System.Drawing;
using PriraTor.Recognition.Text;

namespace PriraTor.Core.LineItems;

// Supplementary data returned from GridHeader search process
internal class GridHeaderResult
{
    /// <summary>
    /// Gives the copy its own Rows list, but the row objects stay shared.
    /// </summary>
    public GridHeaderResult Clone()
    {
        GridHeaderResult copy = (GridHeaderResult)MemberwiseClone();
        copy.Rows = new List<GridRowResult>(Rows);
        return copy;
    }

    public Rectangle Bounds
    {
        get
        {
            // Union of all row rectangles; no rows gives Rectangle.Empty.
            return Rows.Count switch
            {
                0 => Rectangle.Empty,
                1 => Rows[0].Bounds,
                _ => Rows.Select(row => row.Bounds).Aggregate(Rectangle.Union)
            };
        }
    }

    public IEnumerable<RecognitionWord> Words => Rows.SelectMany(row => row.Words);

    public List<GridRowResult> Rows { get; set; } = new();
}
