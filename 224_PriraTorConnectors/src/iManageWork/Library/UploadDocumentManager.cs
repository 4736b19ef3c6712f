/*
 * Builds the file description for an upload and copies its name, extension and size onto a
 * document profile.
 */
using System;
using System.IO;
using System.Linq;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.Library;

internal static class UploadDocumentManager {

    public static RestFile GetUploadFile(PriraTor.Connectors.Sdk.Client.IContext context, string document_path) {
        var file = new RestFile {
            Path = document_path
        };

        // The stream opened here stays open inside the returned RestFile; other readers may share
        // the file but not write to it.
        file.Stream = new FileStream(file.Path, FileMode.Open, FileAccess.Read, FileShare.Read);
        file.Extension = Path.GetExtension(file.Path);
        file.Length = (int)file.Stream.Length;
        // The MIME type comes from the extension, so a file with no extension gets whatever the
        // mapper returns for an empty one.
        file.MimeType = MimeTypeMapper.Instance.QueryMimeType(file.Extension);
        return file;
    }

    public static RestFile GetUploadFile(PriraTor.Connectors.Sdk.Service.IContext context, string document_path) {
        var file = new RestFile {
            Path = document_path
        };

        file.Stream = new FileStream(file.Path, FileMode.Open, FileAccess.Read, FileShare.Read);
        file.Extension = Path.GetExtension(file.Path);
        file.Length = (int)file.Stream.Length;
        file.MimeType = MimeTypeMapper.Instance.QueryMimeType(file.Extension);
        return file;
    }

    public static void SetUploadSettingsProfileFile(this UploadDocument upload_document, RestFile file, bool is_new_document = false) {
        // Existing documents keep their name; a new one with no name gets the file name, so
        // "C:\\docs\\Report.docx" becomes "Report".
        if (is_new_document && string.IsNullOrEmpty(upload_document.DocumentProfile.Name)) {
            upload_document.DocumentProfile.Name = Path.GetFileNameWithoutExtension(file.Path);
        }

        // The extension is lowercased and loses its dot: ".PDF" becomes "pdf".
        upload_document.DocumentProfile.Extension = Path.GetExtension(file.Path).ToLower().Replace(".", "");

        upload_document.DocumentProfile.Size = file.Length;
    }

    /// <summary>
    /// Reports true when any inherit flag is set, author, class, operator, subclass or any custom
    /// one, and false when the flags are null.
    /// </summary>
    public static bool IsInheritMetadataSet(DocumentProfileInheritFlags inherit_metadata) {
        bool is_any_set = false;

        if (inherit_metadata != null) {
            is_any_set = inherit_metadata.Author || inherit_metadata.Class || inherit_metadata.Operator || inherit_metadata.SubClass;
            is_any_set = is_any_set || inherit_metadata.Customs._values.Any(x => x);
        }

        return is_any_set;
    }
}
