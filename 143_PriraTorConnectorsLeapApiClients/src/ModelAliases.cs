using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    // Models that the shipped models name and that the API client holds under other names (written for the build:
    // each keeps the wire shape of the class it derives from).

    /// <summary>A phone number of a card or person (the shape of CardsReadPhoneNumber).</summary>
    [DataContract]
    public class PhoneNumberJson : CardsReadPhoneNumber
    {
    }

    /// <summary>A phone number of a person (the shape of CardsReadPhoneNumber).</summary>
    [DataContract]
    public class PersonsReadPhoneNumber : CardsReadPhoneNumber
    {
    }

    /// <summary>A web address of a person (the shape of CardsReadWebAddress).</summary>
    [DataContract]
    public class PersonsReadWebAddress : CardsReadWebAddress
    {
    }

    /// <summary>An attachment of a diary event (the shape of AttachmentJson).</summary>
    [DataContract]
    public class DiaryAttachment : AttachmentJson
    {
    }

    /// <summary>An attachment of a document (the shape of AttachmentJson).</summary>
    [DataContract]
    public class DocumentAttachment : AttachmentJson
    {
    }

    /// <summary>
    /// A field of a document record (written for the build: no shipped model holds it and nothing reads its members).
    /// </summary>
    [DataContract]
    public class DocumentFieldJson
    {
    }
}
