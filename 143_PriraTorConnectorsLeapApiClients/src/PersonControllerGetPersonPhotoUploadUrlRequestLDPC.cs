using System;
using System.Runtime.Serialization;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
  /// <summary>
  /// &gt;&gt; Term: Attribute/property of PersonsUpdateRequest
  /// </summary>
  [DataContract]
  public class PersonControllerGetPersonPhotoUploadUrlRequestLDPC
  {
    /// <summary>
    /// the filename of the photo with file extension
    /// </summary>
    /// <value>the filename of the photo with file extension</value>
    [DataMember(Name = @"photoFileName", EmitDefaultValue = false)]
    public string PhotoFileName { get; set; }
  }
}
