// Written for the build (not shipped): where a redaction stage finds the areas to redact, with the
// members that the redaction stage (056 RedactionProcessorStageV2Executor) reads; the admin API's
// RedactionSource (016) names the same three kinds.
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Redaction.Source
{
    // The settings are stored as XML (017 SettingsManager), which writes a subclass only when it is listed.
    [XmlInclude(typeof(RedactionSourceConfigurationIdentifyGrid))]
    [XmlInclude(typeof(RedactionSourceConfigurationPage))]
    [XmlInclude(typeof(RedactionSourceConfigurationSingleField))]
    public abstract class RedactionSourceConfiguration
    {
    }

    /// <summary>The rows of a grid field: each selected row's value column gives an area or a page number.</summary>
    public class RedactionSourceConfigurationIdentifyGrid : RedactionSourceConfiguration
    {
        public string GridFieldId { get; set; }
        public string SelectionColumn { get; set; }
        public string ValueColumn { get; set; }
        public bool RemoveRowAfterRedaction { get; set; }
    }

    /// <summary>A whole page, its number given by a placeholder.</summary>
    public class RedactionSourceConfigurationPage : RedactionSourceConfiguration
    {
        public string PageNumberPlaceholder { get; set; }
    }

    /// <summary>The bounding regions of a single field's value.</summary>
    public class RedactionSourceConfigurationSingleField : RedactionSourceConfiguration
    {
        public string FieldId { get; set; }
    }
}
