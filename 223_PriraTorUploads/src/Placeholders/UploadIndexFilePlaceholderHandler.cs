/*
 * Replaces the UPLOADINDEXFILE placeholder, in any casing since the uppercase text is compared,
 * with the index file path as given. The UPLOADINDEXFILE( form passes the path, the original text
 * and the opening and closing delimiters to PlaceholderFormatter. Other placeholders yield null.
 */
using PriraTor.Placeholders;

namespace PriraTor.Uploads.Placeholders;

public class UploadIndexFilePlaceholderHandler : IPlaceholderHandler
{
    private readonly string _indexFilePath;

    public UploadIndexFilePlaceholderHandler(string index_file_path)
    {
        _indexFilePath = index_file_path;
    }

    public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        if (uppercase_placeholder_text.Equals("UPLOADINDEXFILE"))
        {
            return new ReplaceResult() { Value = _indexFilePath };
        }
        else if (uppercase_placeholder_text.StartsWith("UPLOADINDEXFILE("))
        {
            return PlaceholderFormatter.ReplaceFormattedFilePathPlaceholder(
                _indexFilePath,
                placeholder_text,
                "UPLOADINDEXFILE(",
                ")");
        }

        return null;
    }
}
