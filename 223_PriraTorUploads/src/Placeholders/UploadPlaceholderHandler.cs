/*
 * Replaces the UPLOAD placeholder, matched in any casing through the uppercase text, with the
 * configured upload's Name; any other placeholder yields null.
 */
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;

namespace PriraTor.Uploads.Placeholders;

public class UploadPlaceholderHandler : IPlaceholderHandler
{
    private readonly UploadConfiguration _upload;

    public UploadPlaceholderHandler(UploadConfiguration upload)
    {
        _upload = upload;
    }

    public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        if (uppercase_placeholder_text == "UPLOAD")
        {
            return new ReplaceResult() { Value = _upload.Name };
        }

        return null;
    }
}
