/*
 * Names one member of a matter team: the team, the employee and the role, each read as text from
 * an element of the same name.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    public class MatterTeamMember
    {
        [System.Xml.Serialization.XmlElementAttribute("TeamName")]
        public string TeamName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("EmployeeName")]
        public string EmployeeName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Role")]
        public string Role { get; set; }
    }
}
