namespace Ixlevan.AuthorityAltitude.WebApi;

/// <summary>
/// A file sent in a multipart request (written for the build: the connector (202) makes it with the stream, its name and
/// its content type; AccountsPayableOcrClient.AttachmentUploadAsync sends it).
/// </summary>
public class FileParameter
{
    public FileParameter(Stream data, string? file_name = null, string? content_type = null)
    {
        Data = data;
        FileName = file_name;
        ContentType = content_type;
    }

    public Stream Data { get; }

    public string? FileName { get; }

    public string? ContentType { get; }
}
