/*
 * Ways documents are detected within a batch; SeparatorPages is the default value zero.
 */
using PriraTor.Configuration.Models.JobEditor;
using System.Runtime.CompilerServices;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels
{
    internal enum BatchDocumentDetectionMethods
    {
        SeparatorPages,
        FixedPageCount,
        Barcode,
        FormsRecognition,
    }
}
