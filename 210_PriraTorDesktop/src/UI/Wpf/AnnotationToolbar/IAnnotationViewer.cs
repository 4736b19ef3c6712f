/*
 * Viewer contract for the annotation toolbar: the current tool, the layer manager, a WinForms
 * window handle, async branding, a redact-words dialog, and placeholder replacement in stamp text.
 */
using System.Windows.Forms;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.UI.Wpf.AnnotationTools;
using System.Threading.Tasks;

namespace PriraTor.Desktop.UI.Wpf.AnnotationToolbar
{
    internal interface IAnnotationViewer
    {
        IAnnotationTool CurrentTool { get; set; }

        ILayersCode LayerManager { get; }

        IWin32Window ViewWin32Window { get; }
        
        Task BrandAnnotations();
        void ShowRedactWordsDialog();

        string ReplaceTextPlaceholders(string stamp_text);
    }
}
