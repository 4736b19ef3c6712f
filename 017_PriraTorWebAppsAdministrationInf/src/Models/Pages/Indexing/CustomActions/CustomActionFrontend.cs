/*
 * Abstract base for the frontends of a custom action, holding the shared id, naming and heading
 * fields. The XmlInclude list names the four subtypes XmlSerializer may read or write through a
 * CustomActionFrontend reference. A new subtype must be added there, or serializing it through the
 * base throws InvalidOperationException.
 */
using System;
using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Frontends;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Frontends;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions
{
    [XmlInclude(typeof(ConfirmationFrontend))]
    [XmlInclude(typeof(CaptureFrontend))]
    [XmlInclude(typeof(QueueSelectionFrontend))]
    [XmlInclude(typeof(AttachmentSelectionFrontend))]
    public abstract class CustomActionFrontend
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Alias { get; set; }
        public string Description { get; set; }
        public string Heading { get; set; }
    }
}
