/*
 * Four PDF modification kinds, numbered 0 to 3 in declaration order.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models.EditPdf;

public enum PdfModificationTypeModel
{
    Delete,Rotate,Move,Split
}
