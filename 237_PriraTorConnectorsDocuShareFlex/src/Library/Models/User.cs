/*
 * Maps a User element from the service to a FoundObject subclass. It holds nested property groups
 * such as BaseProps and Owned, plain name, email and timezone fields, and a contacts list.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models;

[XmlRoot("User", Namespace = "")]
public class User : FoundObject {
    [XmlElement("AccessControlled")]
    public AccessControlled AccessControlled { get; set; }

    [XmlElement("BaseProps")]
    public BaseProps BaseProps { get; set; }

    [XmlElement("Principals")]
    public Principals Principals { get; set; }

    [XmlElement("Owned")]
    public Owned Owned { get; set; }

    [XmlElement("givenName")]
    public string GivenName { get; set; }

    [XmlElement("familyName")]
    public string FamilyName { get; set; }

    [XmlElement("username")]
    public string Username { get; set; }

    [XmlElement("emailAddress")]
    public string EmailAddress { get; set; }

    [XmlElement("timezone")]
    public string Timezone { get; set; }

    /// <summary>
    /// Each contact is read as a full User, so a contact can carry its own contacts list in turn.
    /// </summary>
    [XmlArray("contacts")]
    [XmlArrayItem("User")]
    public User[] Contacts { get; set; }
}
