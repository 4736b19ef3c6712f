/*
 * Outcome of one grid extraction: area, confidence, validity and error state, exceptions redirect
 * flag, and resulting grid document.
 */
using System.Drawing;

namespace PriraTor.LineItems
{
    public interface IGridResult
    {
        Rectangle Area { get; }
        int Confidence { get; }
        string ErrorMessage { get; }
        bool IsEmpty { get; }
        bool IsValid { get; }
        bool ManualRedirectToExceptions { get; }
        IGridDocument GridTables { get; }
    }
}
