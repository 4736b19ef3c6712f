/*
 * Abstract base for server authentication; XmlInclude lets XmlSerializer handle the three listed
 * subclasses through this base type.
 */
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Integrations.PriraTor
{
    [XmlInclude(typeof(NoPriraTorServerAuthentication))]
    [XmlInclude(typeof(OAuthPriraTorServerAuthentication))]
    [XmlInclude(typeof(ApiKeyPriraTorServerAuthentication))]
    public abstract class PriraTorServerAuthentication
    {
    }
}
