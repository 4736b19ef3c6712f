using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models { 
    /// <summary>
    /// Request body for the time and fee listing. DateRange is left out of the payload when null,
    /// so an empty request carries no filter at all.
    /// </summary>
    [DataContract]
    public class GetTimeAndFeeListingRequest {
        /// <summary>
        /// This is an example request body - it will return fee earners where the argument passed in has been defined, otherwise it&#39;ll return all fee earners in alphabetical order of UserName. In this case if the request body was empty it would return all fee earners.
        /// </summary>
        /// <value>This is an example request body - it will return fee earners where the argument passed in has been defined, otherwise it&#39;ll return all fee earners in alphabetical order of UserName. In this case if the request body was empty it would return all fee earners.</value>
        [DataMember(Name="DateRange", EmitDefaultValue=false)]
        public DateRange DateRange { get; set; }
    }
}
