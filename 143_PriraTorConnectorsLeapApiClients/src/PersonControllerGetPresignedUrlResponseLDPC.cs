using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
  /// <summary>
  /// &gt;&gt; Term: Returned response from GET /persons/photo/upload-url
  /// </summary>
  [DataContract]
  public class PersonControllerGetPresignedUrlResponseLDPC
  {
    /// <summary>
    /// Pre-signed URL to upload photo (PUT raw JPEG bytes)
    /// </summary>
    /// <value>Pre-signed URL to upload photo (PUT raw JPEG bytes)</value>
    [DataMember(Name = @"signedUrl", EmitDefaultValue = false)]
    public string SignedUrl { get; set; }
  }
}
