/*
 * Replaces the FILE placeholder, matched in any casing through the uppercase text, with the target
 * file path given at construction; every other placeholder yields null.
 */
using PriraTor.Placeholders;

namespace PriraTor.Uploads.Placeholders;

public class UploadOutputPlaceholderHandler : IPlaceholderHandler
{
    private readonly string _targetFilePath;

    public UploadOutputPlaceholderHandler(string target_file_path)
    {
        _targetFilePath = target_file_path;
    }

    public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        if (uppercase_placeholder_text == "FILE")
        {
            return new ReplaceResult() { Value = _targetFilePath };
        }

        return null;
    }
}
