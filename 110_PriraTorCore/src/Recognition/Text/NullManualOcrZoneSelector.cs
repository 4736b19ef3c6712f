/*
 * A manual zone selector that selects nothing. It returns a new empty list for any image and page
 * and leaves the dialog result unchanged.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PriraTor.Core.Common;
using PriraTor.Ocr;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Recognition.Text;

[SuppressMessage("Style", "IDE0060:Remove unused parameter")]
public class NullManualOcrZoneSelector : IManualOcrZoneSelector
{
    public List<Rectangle> GetManualOcrZones(string image_path, int page_number, ref AdhocOcrTemplateDialogResult form_result)
    {
        return [];
    }
}
