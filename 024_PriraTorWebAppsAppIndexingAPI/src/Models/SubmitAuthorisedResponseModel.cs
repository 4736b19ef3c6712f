/*
 * Carries a submit type and an upload integration's id and name, each marked as a serialisable
 * data member.
 */
using System.Runtime.Serialization;

namespace PriraTor.WebApps.App.Indexing.API.Models {
    [DataContract] public class SubmitAuthorisedResponseModel {
        [DataMember] public string SubmitType { get; set; }
        [DataMember] public string UploadIntegrationId { get; set; }
        [DataMember] public string UploadIntegrationName { get; set; }
    }
}
