/*
 * Reads a <ListPhoneBook> root into a list of PhoneBook items, and PhoneBook's own ReadXml parses
 * each one.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("ListPhoneBook")]
    [System.Xml.Serialization.XmlTypeAttribute("ListPhoneBook")]
    public class ListPhoneBooks : List<PhoneBook>
    {
    }

}
