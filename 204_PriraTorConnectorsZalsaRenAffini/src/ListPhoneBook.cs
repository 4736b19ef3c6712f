/*
 * Maps a ListPhoneBook XML root element onto a list of PhoneBook entries.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models;

[XmlRoot("ListPhoneBook")]
[XmlType("ListPhoneBook")]
public class ListPhoneBook : List<PhoneBook>
{
}
