/*
 * Signature result, which can hold both a stored path and a data URL.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    public sealed class SignatureFieldResult : BaseFieldResult<SignatureField>
    {
        public SignatureFieldResult(SignatureField field)
            : base(field)
        { }

        public string Path { get; internal set; }

        public string DataUrl { get; internal set; }
    }
}
