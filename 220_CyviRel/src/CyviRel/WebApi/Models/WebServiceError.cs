using System.Runtime.Serialization;

namespace CyviRel.WebApi.Models;

/// <summary>
/// The error body the web service answers an unsuccessful request with (written for the build from
/// MfwsClient, which reads its Exception into an MfwsException).
/// </summary>
[DataContract()]
public class WebServiceError
{
    [DataMember()]
    public ExceptionInfo Exception { get; set; }
}
