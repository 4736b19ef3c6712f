/*
 * Describes one matter record for the XML serializer. Scalar values arrive as strings and stay
 * null when their element is absent, while repeated child elements fill arrays; nothing is parsed
 * here, so numbers and flags reach callers as raw text.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models;

public class Matter3
{
    [XmlElement("NClient")]
    public string? NClient { get; set; }

    [XmlElement("NMatter")]
    public string? NMatter { get; set; }

    [XmlElement("Client")]
    public string? Client { get; set; }

    [XmlElement("Instructed")]
    public string? Instructed { get; set; }

    [XmlElement("AlphaID")]
    public string? AlphaID { get; set; }

    [XmlElement("ShortDescription")]
    public string? ShortDescription { get; set; }

    [XmlElement("LongDescription")]
    public string? LongDescription { get; set; }

    [XmlElement("YourReference")]
    public string? YourReference { get; set; }

    [XmlElement("Partner")]
    public string? Partner { get; set; }

    [XmlElement("Controller")]
    public string? Controller { get; set; }

    [XmlElement("Author")]
    public string? Author { get; set; }

    [XmlElement("Type")]
    public string? Type { get; set; }

    [XmlElement("Matter")]
    public string? Matter { get; set; }

    /// <summary>
    /// With XmlElement on an array there is no wrapper: each MatterAnalysis element sits directly
    /// inside the matter and becomes one array entry, as with the other single arrays below.
    /// </summary>
    [XmlElement("MatterAnalysis")]
    public MatterAnalysis[]? Analysis { get; set; }

    [XmlElement("MatterFinancial")]
    public MatterFinancial[]? Financial { get; set; }

    /// <summary>
    /// With no attribute the serializer's default array mapping applies, so these values sit under
    /// a RatesList wrapper holding one nested list per inner array; Team is read the same way.
    /// </summary>
    public MatterRatesListRates[][]? RatesList { get; set; }

    [XmlElement("MatterContacts")]
    public MatterContacts[]? Contacts { get; set; }

    [XmlElement("MatterMiscellaneous")]
    public MatterMiscellaneous[]? Miscellaneous { get; set; }

    public MatterTeamMember[][]? Team { get; set; }

    [XmlElement("MatterBilling")]
    public MatterBilling[]? Billing { get; set; }

    [XmlElement("MatterCollection")]
    public MatterCollection[]? Collection { get; set; }
}
