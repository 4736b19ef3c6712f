/*
 * Holds what is passed into an import form (job, page action, starting page, batch page count,
 * optional owner window) and what comes back: the ImportFromEdrms flag, page range options and
 * whether the user cancelled.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;
using PriraTor.Documents;
using System.Windows.Forms;

namespace PriraTor.Desktop.Jobs.UI.WinForms;

internal class ImportFormParams
{
    public required JobConfiguration JobConfiguration { get; init; }
    public required BatchPageActions ImportPageAction { get; init; }

    public required int StartingPageNumber { get; init; }
    public required int BatchPageCount { get; init; }

    public IWin32Window? Owner { get; init; }
}

internal class ImportFormResult
{
    public bool ImportFromEdrms { get; init; }
    public PageRangeActionOptions PageActionOptions { get; init; }
    public bool UserCancelled { get; init; }
}
