using System.Collections.Generic;
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions
{
    /// <summary>
    /// Every stage subclass must be listed here, or serializing a custom action that contains it
    /// throws.
    /// </summary>
    [XmlInclude(typeof(PreProcessingActionStage))]
    [XmlInclude(typeof(IndexActionStage))]
    [XmlInclude(typeof(FieldOverrideActionStage))]
    [XmlInclude(typeof(BarcodeRecognizerActionStage))]
    [XmlInclude(typeof(SaveActionStage))]
    [XmlInclude(typeof(SendToPackageActionStage))]
    [XmlInclude(typeof(RerouteActionStage))]
    [XmlInclude(typeof(DeletePageActionStage))]
    public abstract class CustomActionStage
    {
        public List<string> AllowedBulkActions { get; set; }
        public bool RestrictBulkActions { get; set; }
    }
}
