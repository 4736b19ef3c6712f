/*
 * Creates placeholder handlers for a document's target path and target root folder.
 */
using PriraTor.Placeholders;

namespace PriraTor.Kfis.Output
{
    public interface IOutputDocumentPlaceholderHandlerFactory
    {
        IPlaceholderHandler Create(string document_target_path, string target_root_folder);
    }
}
