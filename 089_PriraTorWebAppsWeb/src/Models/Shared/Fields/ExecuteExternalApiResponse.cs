/*
 * Holds the address suggestions for an external API field lookup, serialized through its data
 * contract as an "addresses" JSON array.
 */
namespace PriraTor.WebApps.Web.Models.Shared.Fields
{
  using System.Collections.Generic;
  using System.Runtime.Serialization;
  using PriraTor.WebApps.Web.Requests.Fields.Handlers;

  [DataContract]
  public class ExecuteExternalApiResponse
  {
    [DataMember(Name = "addresses")]
    public List<ExecuteExternalApiHandler.GeoscapeAddress> Addresses { get; set; }

    public ExecuteExternalApiResponse()
    {
      // Starts empty, so a failed lookup returns an empty list rather than null.
      Addresses = new List<ExecuteExternalApiHandler.GeoscapeAddress>();
    }
  }
}
