/*
 * Holds the outcome of a grid search: area, confidence, validity, error text, an
 * exceptions-redirect flag and the grid document; it is empty when no document is set.
 */
using System.Drawing;
using PriraTor.LineItems;

namespace PriraTor.Core.LineItems
{
    public class GridResult : IGridResult
    {
        public Rectangle Area { get; set; }

        public int Confidence { get; set; }

        public bool IsEmpty => GridTables == null;

        public bool IsValid { get; set; }

        public string? ErrorMessage { get; set; }

        public bool ManualRedirectToExceptions { get; set; }

        public GridDocument? GridTables { get; set; }

        IGridDocument IGridResult.GridTables => GridTables;
    }
}
