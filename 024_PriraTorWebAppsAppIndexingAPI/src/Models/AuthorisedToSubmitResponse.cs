/*
 * Response model whose first three optional members are data contract members; Message and Error
 * carry no DataMember, so serializers that honour the data contract leave them out.
 */
using System.Runtime.Serialization;

namespace PriraTor.WebApps.App.Indexing.API.Models;

[DataContract]
public class AuthorisedToSubmitResponse
{
    [DataMember(IsRequired = false)]
    public string? SubmitType { get; set; }

    [DataMember(IsRequired = false)]
    public Guid? UploadIntegrationId { get; set; }

    [DataMember(IsRequired = false)]
    public string? UploadIntegrationName { get; set; }

    public string? Message { get; set; }
    public bool Error { get; set; }

}
