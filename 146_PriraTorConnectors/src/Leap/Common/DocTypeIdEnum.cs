using System.Runtime.Serialization;

// The document types as the doc-type browse (client) and lookup (service) list them: they import them from this
// namespace, while the upload model's own copy is DocumentCreate.DocTypeIdEnum (143), which the uploads parse the
// chosen name into, so the two hold the same members. 143 can't hold this namespace beside its DocumentCreate type.
namespace PriraTor.Connectors.Leap.ApiClients.Models.DocumentCreate
{
    public enum DocTypeIdEnum
    {
        [EnumMember(Value = "1")]
        _1 = 1,

        [EnumMember(Value = "email")]
        Email = 2,
    }
}
