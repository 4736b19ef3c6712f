/*
 * Upload settings for an instance and action. DataContractSerializer serializes only members
 * marked DataMember, and all four here are marked.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.Facade;
using System.Runtime.Serialization;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

[DataContract]
public class UploadSettingsModel
{
    [DataMember]
    public string InstanceId { get; set; }

    [DataMember]
    public string ActionId { get; set; }

    [DataMember]
    public UploadMetadataConfigurationModel[] Fields { get; set; }

    [DataMember]
    public IntegrationSettingModel[] Upload { get; set; }
}
