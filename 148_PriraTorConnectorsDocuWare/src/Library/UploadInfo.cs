/*
 * Presents a local file to the DocuWare client's upload interface under a supplied name and
 * content type; RestClient builds one from the check-out's encoded file name and the document's
 * content type to check in a new version.
 */
using DocuWare.Services.Http.Client;
using System.IO;

namespace PriraTor.Connectors.DocuWare.Library;

/// <summary>
/// File upload details
/// </summary>
internal class UploadInfo : IFileUploadInfo
{
    private FileInfo _fileInfo;
    private string _contentType;
    private string _encodedName;

    string IFileUploadInfo.ContentType => _contentType;
    string IFileUploadInfo.Name => _encodedName;
    long IFileUploadInfo.Length => _fileInfo.Length;
    DateTime IFileUploadInfo.LastWriteTimeUtc => _fileInfo.LastWriteTimeUtc;

    /// <summary>
    /// Opens a new read stream on each call, and the caller owns and disposes it.
    /// </summary>
    Stream IFileUploadInfo.CreateStream()
    {
        return File.OpenRead(_fileInfo.FullName);
    }

    public UploadInfo(FileInfo file_info, string encoded_name, string content_type)
    {
        _contentType = content_type;
        _encodedName = encoded_name;
        _fileInfo = file_info;
    }
}
