/*
 * Upload field result listing the uploaded files as strings.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    public sealed class UploadFieldResult : BaseFieldResult<UploadField>
    {
        public UploadFieldResult(UploadField field)
            : base(field)
        { }

        public string[] Files { get; internal set; }
    }
}
