/*
 * Prepares an upload for the REST API. GetUploadFile wraps the incoming stream together with its
 * name, extension, length and MIME type. SetUploadSettingsProfileFile then copies a default name,
 * the extension and the size from that file onto the document profile. IsInheritMetadataSet
 * reports whether any inherit flag is on.
 */
using System.IO;
using System.Linq;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.WebApps.Connectors.Common;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;

namespace PriraTor.Connectors.iManageWork.Library
{
    internal static class UploadDocumentManager
    {
        public static RestFile GetUploadFile(IContext context, UploadFileInfo file_info)
        {
            string extension = Path.GetExtension(file_info.Name);

            return new RestFile
            {
                Path = file_info.Name,
                Stream = file_info.Stream,
                Extension = extension,
                Length = (int)file_info.Stream.Length,
                MimeType = MimeTypeMapper.Instance.QueryMimeType(extension),
            };
        }

        public static void SetUploadSettingsProfileFile(
            this UploadDocument upload_document,
            RestFile file,
            bool is_new_document = false)
        {
            // Only a new document with no name takes the file name, so "Brief.DOCX" becomes
            // "Brief" and an existing name is kept.
            if (is_new_document && string.IsNullOrEmpty(upload_document.DocumentProfile.Name))
            {
                upload_document.DocumentProfile.Name = Path.GetFileNameWithoutExtension(file.Path);
            }

            // For example, "Brief.DOCX" yields "docx", and a name without an extension yields an
            // empty string.
            upload_document.DocumentProfile.Extension = Path.GetExtension(file.Path).ToLower().Replace(".", "");
            upload_document.DocumentProfile.Size = file.Length;
        }

        public static bool IsInheritMetadataSet(DocumentProfileInheritFlags inherit_metadata)
        {
            var result = false;
            // A null set of flags means nothing is inherited.
            if (inherit_metadata != null)
            {
                result = inherit_metadata.Author || inherit_metadata.Class || inherit_metadata.Operator ||
                         inherit_metadata.SubClass;

                // Custom flags count as well, so any true entry makes the result true.
                result = result || inherit_metadata.Customs._values.Any(x => x);
            }

            return result;
        }
    }
}
