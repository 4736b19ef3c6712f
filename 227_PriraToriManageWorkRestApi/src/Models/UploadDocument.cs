using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models;

/// <summary>
/// Base body for a document upload, also extended by SupervisedImport.
/// </summary>
public class UploadDocument
{
    /// <summary>
    /// Document profile attribute values. See the <c>doc_profile</c> schema in http://developer.imanage.com/references/schemas.htm for required properties.
    /// </summary>
    [JsonProperty("doc_profile", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public DocumentProfile? DocumentProfile;

    /// <summary>
    /// When checked, the endpoint will fail only if the user enters invalid profile attribute values. Blank values for required or disabled fields will not be reported as errors. Default is false.
    /// </summary>
    [JsonProperty("warnings_for_required_and_disabled_fields", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool WarningsForRequiredAndDisabledFields { get; set; }

    /// <summary>
    /// List of groups to include in a document's security policy. (You can use group_trustees ₂₂ or user_trustees ₂₂ but not both.)
    /// </summary>
    [JsonProperty("group_trustees", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public IList<SecurityTrustee>? GroupTrustees { get; set; }

    /// <summary>
    /// List of users to include in a folder's security policy. (You can use group_trustees ₂₂ or user_trustees ₂₂ but not both.)
    /// </summary>
    [JsonProperty("user_trustees", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public IList<SecurityTrustee>? UserTrustees { get; set; }
}
