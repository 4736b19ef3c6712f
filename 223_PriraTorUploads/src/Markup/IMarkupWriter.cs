/*
 * Writes markup to a document path, filling in values through a placeholder replacer and returning
 * a bool.
 */
using PriraTor.Placeholders;

namespace PriraTor.Uploads.Markup
{
    public interface IMarkupWriter
    {
        bool Write(string document_path, PlaceholderReplacer placeholder_replacer);
    }
}
