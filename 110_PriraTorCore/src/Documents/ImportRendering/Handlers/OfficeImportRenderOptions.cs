/*
 * Holds the office rendering resolution and the flag for removing tracked changes.
 */
using PriraTor.Drawing;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public class OfficeImportRenderOptions
{
    public required Dpi Resolution
    {
        get;
        init;
    }

    public required bool RemoveDocumentTrackingChanges
    {
        get;
        init;
    }
}
