using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Web.Models.Apps.Forms;

/// <summary>
/// One file attached to a form session.
/// </summary>
public class AttachmentModel
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Mime { get; set; }
}

/// <summary>
/// The files attached to a form session.
/// </summary>
public class GetAttachmentsResponse
{
    public List<AttachmentModel> Files { get; } = new();
}

/// <summary>
/// The file just uploaded to a form session.
/// </summary>
public class UploadFileResponse
{
    public string Id { get; set; }
    public string Name { get; set; }
}

/// <summary>
/// An attachment's name and the temporary file that holds its content (the caller opens it delete-on-close).
/// </summary>
public class GetAttachmentResponse
{
    public GetAttachmentResponse(string name, IFileInfo file)
    {
        Name = name;
        File = file;
    }

    public string Name { get; }
    public IFileInfo File { get; }
}

/// <summary>
/// A generated submission document as a stream, with the file name to download it under.
/// </summary>
public class DownloadFormResponse
{
    public Stream Data { get; set; }
    public string Filename { get; set; }
}
