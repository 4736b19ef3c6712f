/*
 * Two enums for image output: multi or single page, and which copy of the imported document, if
 * any, is output.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.OutputImageOptionsEditor
{
    internal enum PageOptions
    {
        Multi,

        Single        
    }

    internal enum OutputTypeOptions
    {
        None,

        OutputACopyOfTheDocumentTo,

        OutputACopyOfTheOriginalImportedDocument,

        OutputTheOriginalImportedDocumentOnly
    }
}
