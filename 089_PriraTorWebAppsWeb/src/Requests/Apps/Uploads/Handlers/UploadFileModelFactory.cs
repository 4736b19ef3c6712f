/*
 * Builds the UploadFile view models that the upload handlers return. Each model gets a MIME type
 * guessed from the file name by MimeKit, the file's Length as its size, and Download and Delete
 * action URLs on the Uploads controller keyed by page id, session id and file name. DeleteType is
 * always "DELETE". The thumbnail URL points either to the Thumbnail action, for small images, or
 * to a static file-type icon.
 */
using PriraTor.WebApps.App.Upload;
using Microsoft.AspNetCore.Mvc;
using MimeKit;
using System.IO.Abstractions;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Upload;

namespace PriraTor.WebApps.Web.Requests.Apps.Uploads.Handlers;

using MimeTypes = MimeKit.MimeTypes;
public class UploadFileModelFactory
{
    private readonly IUrlHelper _url;
    private readonly IFileSystem _filesystem;

    public UploadFileModelFactory(IUrlHelper url,IFileSystem filesystem)
    {
        _url = url;
        _filesystem = filesystem;
    }

    public UploadFile GetFileModel(IUploadFile file,IUploadPage page, string sessionId)
    {
        return new UploadFile
        {
            Type = MimeTypes.GetMimeType(file.Name),
            Name = file.Name,
            DeleteType = "DELETE",
            DeleteUrl = _url.Action("Delete", "Uploads", new { pageId = page.Id, sessionId, name = file.Name }),
            Size = file.Length,
            ThumbnailUrl = getThumbnailUrl(file, page, sessionId),
            Url = _url.Action("Download", "Uploads", new { pageId = page.Id, sessionId, name = file.Name })
        };

    }

    /// <summary>
    /// Small images get a live thumbnail link and every other file gets an icon chosen by
    /// extension. For example, "photo.JPG" with Length 1000000 passes the size limit and the image
    /// test, so it links to Thumbnail. The same file with Length 6000000 falls into the switch, and
    /// because .jpg has no case there it gets default.png.
    /// </summary>
    private string getThumbnailUrl(IUploadFile file, IUploadPage page, string sessionId)
    {
        var length = file.Length;
        var ext = _filesystem.Path.GetExtension(file.Name);
        if (length <= 5242880 && isImage(ext.ToLower()))
        {
            return _url.Action("Thumbnail", "Uploads", new { pageId= page.Id, sessionId, name = file.Name });
        }

        // Extensions are compared in lower case, so ".PDF" and ".pdf" both map to pdf.png, and a
        // name with no extension reaches the default icon.
        switch (ext.ToLowerInvariant())
        {
            case ".pdf":
                return _url.Content("~/Content/images/file-type/pdf.png");
            case ".doc":
            case ".docx":
                return _url.Content("~/Content/images/file-type/doc.png");
            case ".xls":
            case ".xlsx":
                return _url.Content("~/Content/images/file-type/xls.png");
            case ".ppt":
            case ".pptx":
                return _url.Content("~/Content/images/file-type/ppt.png");
            case ".eml":
                return _url.Content("~/Content/images/file-type/eml.png");
            default:
                return _url.Content("~/Content/images/file-type/default.png");
        }
    }
    
    /// <summary>
    /// Only .gif, .jpg, .png and .bmp count as images, and the comparison ignores case.
    /// </summary>
    private static bool isImage(string ext)
    {
        var type = ext.ToLowerInvariant();

        if (type == ".gif" || type == ".jpg" || type == ".png" || type == ".bmp")
            return true;

        return false;
    }
}
