/*
 * Abstract, memberless base for cleanup settings; XmlInclude registers its three subtypes so
 * XmlSerializer can handle them through ImportConfiguration.Cleanup.
 */
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports.Cleanups
{
    [XmlInclude(typeof(DeleteCleanupConfiguration))]
    [XmlInclude(typeof(MoveCleanupConfiguration))]
    [XmlInclude(typeof(MoveEmailCleanupConfiguration))]
    public abstract class CleanupConfiguration
    {
    }
}
