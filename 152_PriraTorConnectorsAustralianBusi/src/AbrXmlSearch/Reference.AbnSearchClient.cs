// The parts of the ABR XML search SOAP proxy that the connector calls and that the shipped generated files
// (Reference.cs, Reference.NameSearchMessages.cs, Requests.cs, ...) do not hold: the client and its contract for
// SearchByABNv201408, the response payload types the actions read, and the name-search request types the
// shipped request classes name. Written from the callers; XML names follow the members' names.
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

namespace PriraTor.Connectors.AustralianBusinessRegister.AbrXmlSearch
{
    /// <summary>
    /// Declares the WCF contract and client for the ABN search, and the XmlSerializer types its
    /// reply maps onto. A caller builds ABRXMLSearchSoapClient from a binding and an endpoint, then
    /// calls SearchByABNv201408Async with three strings; the client packs them into a wrapped
    /// request message and sends it on its channel. The reply carries a payload whose Response.Item
    /// is a business entity of either shape or the service's exception, chosen by element name, so
    /// callers test Item's runtime type. An entity's names arrive as a mixed object array, again
    /// told apart by type. Every type uses the service namespace, which must match the service's
    /// XML for elements to bind.
    /// </summary>
    [ServiceContract(Namespace = "http://abr.business.gov.au/ABRXMLSearch/", ConfigurationName = "AbrXmlSearch.ABRXMLSearchSoap")]
    internal interface ABRXMLSearchSoap
    {
        /// <summary>
        /// ReplyAction "*" accepts a reply with any action. SupportFaults makes the XmlSerializer
        /// read SOAP faults too, and these surface as exceptions from the awaited task.
        /// </summary>
        [OperationContract(Action = "http://abr.business.gov.au/ABRXMLSearch/SearchByABNv201408", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<SearchByABNv201408Response> SearchByABNv201408Async(SearchByABNv201408Request request);
    }

    /// <summary>
    /// IsWrapped puts the three body parts inside one SearchByABNv201408 element in the service
    /// namespace; the wrapper name has to match the operation's element.
    /// </summary>
    [MessageContract(WrapperName = "SearchByABNv201408", WrapperNamespace = "http://abr.business.gov.au/ABRXMLSearch/", IsWrapped = true)]
    internal class SearchByABNv201408Request
    {
        /// <summary>
        /// Order fixes the element sequence as searchString, includeHistoricalDetails,
        /// authenticationGuid. All three go as text, so the caller picks the literal form of the
        /// history flag.
        /// </summary>
        [MessageBodyMember(Namespace = "http://abr.business.gov.au/ABRXMLSearch/", Order = 0)]
        public string searchString;

        [MessageBodyMember(Namespace = "http://abr.business.gov.au/ABRXMLSearch/", Order = 1)]
        public string includeHistoricalDetails;

        [MessageBodyMember(Namespace = "http://abr.business.gov.au/ABRXMLSearch/", Order = 2)]
        public string authenticationGuid;

        public SearchByABNv201408Request()
        {
        }

        public SearchByABNv201408Request(string searchString, string includeHistoricalDetails, string authenticationGuid)
        {
            this.searchString = searchString;
            this.includeHistoricalDetails = includeHistoricalDetails;
            this.authenticationGuid = authenticationGuid;
        }
    }

    [MessageContract(WrapperName = "SearchByABNv201408Response", WrapperNamespace = "http://abr.business.gov.au/ABRXMLSearch/", IsWrapped = true)]
    internal class SearchByABNv201408Response
    {
        /// <summary>
        /// IsNullable lets a nil payload element deserialize as null, so ABRPayloadSearchResults
        /// can be null even on a reply without a fault.
        /// </summary>
        [MessageBodyMember(Namespace = "http://abr.business.gov.au/ABRXMLSearch/", Order = 0)]
        [XmlElement(IsNullable = true)]
        public Payload ABRPayloadSearchResults;

        public SearchByABNv201408Response()
        {
        }

        public SearchByABNv201408Response(Payload ABRPayloadSearchResults)
        {
            this.ABRPayloadSearchResults = ABRPayloadSearchResults;
        }
    }

    internal class ABRXMLSearchSoapClient : ClientBase<ABRXMLSearchSoap>
    {
        public ABRXMLSearchSoapClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        /// <summary>
        /// Builds the request message from the three strings and sends it on the channel; the task
        /// ends when the reply has been deserialized or the call fails.
        /// </summary>
        public Task<SearchByABNv201408Response> SearchByABNv201408Async(string searchString, string includeHistoricalDetails, string authenticationGuid)
            => Channel.SearchByABNv201408Async(new SearchByABNv201408Request(searchString, includeHistoricalDetails, authenticationGuid));
    }

    /// <summary>The answer in the payload: a business entity, or the service's exception.</summary>
    [XmlType(Namespace = "http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class Response
    {
        /// <summary>
        /// Three XmlElement attributes on one object member form a choice, where the element name
        /// picks the runtime type. For example, an "exception" element becomes a ResponseException
        /// and a "businessEntity201408" element becomes a ResponseBusinessEntity201408.
        /// </summary>
        [XmlElement("businessEntity", typeof(ResponseBusinessEntity), Order = 0)]
        [XmlElement("businessEntity201408", typeof(ResponseBusinessEntity201408), Order = 0)]
        [XmlElement("exception", typeof(ResponseException), Order = 0)]
        public object Item { get; set; }
    }

    [XmlType(Namespace = "http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class ResponseException
    {
        [XmlElement(Order = 0)]
        public string exceptionDescription { get; set; }

        /// <summary>
        /// The code stays as text; nothing here parses it.
        /// </summary>
        [XmlElement(Order = 1)]
        public string exceptionCode { get; set; }
    }

    [XmlType(Namespace = "http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class IdentifierType
    {
        [XmlElement(Order = 0)]
        public string identifierValue { get; set; }

        /// <summary>
        /// The indicator is kept as the service's text rather than a bool, so callers compare
        /// strings.
        /// </summary>
        [XmlElement(Order = 1)]
        public string isCurrentIndicator { get; set; }
    }

    [XmlType(Namespace = "http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class EntityType
    {
        [XmlElement(Order = 0)]
        public string entityTypeCode { get; set; }

        [XmlElement(Order = 1)]
        public string entityDescription { get; set; }
    }

    [XmlType(Namespace = "http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class OrganisationName
    {
        [XmlElement(Order = 0)]
        public string organisationName { get; set; }
    }

    [XmlType(Namespace = "http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class Individual
    {
        [XmlElement(Order = 0)]
        public string givenName { get; set; }

        [XmlElement(Order = 1)]
        public string otherGivenName { get; set; }

        [XmlElement(Order = 2)]
        public string familyName { get; set; }
    }

    /// <summary>A business entity as the older searches return it (the names offered for display formats).</summary>
    [XmlType(Namespace = "http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class ResponseBusinessEntity
    {
        /// <summary>
        /// Each ABN element adds one IdentifierType, so an entity can list several ABNs, each with
        /// its own current indicator.
        /// </summary>
        [XmlElement("ABN", Order = 0)]
        public IdentifierType[] ABN { get; set; }

        [XmlElement(Order = 1)]
        public EntityType entityType { get; set; }

        [XmlElement(Order = 2)]
        public string ASICNumber { get; set; }

        /// <summary>
        /// legalName maps to Individual, while mainName and mainTradingName both map to
        /// OrganisationName, so an item's type alone cannot tell a main name from a main trading
        /// name.
        /// </summary>
        [XmlElement("legalName", typeof(Individual), Order = 3)]
        [XmlElement("mainName", typeof(OrganisationName), Order = 3)]
        [XmlElement("mainTradingName", typeof(OrganisationName), Order = 3)]
        public object[] Items { get; set; }
    }

    /// <summary>A business entity as SearchByABNv201408 returns it.</summary>
    [XmlType(Namespace = "http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class ResponseBusinessEntity201408
    {
        /// <summary>
        /// The first four members match ResponseBusinessEntity; this shape adds businessName after
        /// the name items.
        /// </summary>
        [XmlElement("ABN", Order = 0)]
        public IdentifierType[] ABN { get; set; }

        [XmlElement(Order = 1)]
        public EntityType entityType { get; set; }

        [XmlElement(Order = 2)]
        public string ASICNumber { get; set; }

        [XmlElement("legalName", typeof(Individual), Order = 3)]
        [XmlElement("mainName", typeof(OrganisationName), Order = 3)]
        [XmlElement("mainTradingName", typeof(OrganisationName), Order = 3)]
        public object[] Items { get; set; }

        /// <summary>
        /// Business names follow the name items, and each one becomes an OrganisationName.
        /// </summary>
        [XmlElement("businessName", Order = 4)]
        public OrganisationName[] businessName { get; set; }
    }

    [XmlType(Namespace = "http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class ExternalRequestNameSearch : ExternalRequest
    {
    }

    [XmlType(Namespace = "http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class ExternalRequestNameSearchAdvanced : ExternalRequest
    {
    }

    [XmlType(Namespace = "http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class ExternalRequestNameSearchAdvanced2006 : ExternalRequest
    {
    }

    [XmlType(Namespace = "http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class ExternalRequestNameSearchAdvanced2012 : ExternalRequest
    {
    }

    [XmlType(Namespace = "http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class ExternalRequestNameSearchAdvanced2017 : ExternalRequest
    {
    }

    [XmlType(Namespace = "http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class ExternalRequestNameSearchAdvanced2023 : ExternalRequest
    {
    }
}
