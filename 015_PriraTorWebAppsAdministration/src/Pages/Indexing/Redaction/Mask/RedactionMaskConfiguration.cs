// Written for the build (not shipped): how a redaction stage masks an area, with the members that
// the redaction stage (056 RedactionProcessorStageV2Executor) reads. Colours are HTML colours
// (#RRGGBB or names); Comment is a placeholder text written on the mask.
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Redaction.Mask
{
    // The settings are stored as XML (017 SettingsManager), which writes a subclass only when it is listed.
    [XmlInclude(typeof(RedactionMaskConfigurationBlackBox))]
    [XmlInclude(typeof(RedactionMaskConfigurationEntirePage))]
    public abstract class RedactionMaskConfiguration
    {
        /// <summary>When set, the redaction is applied to the page content, not only marked.</summary>
        public bool StampRedaction { get; set; }
        public string Comment { get; set; }
        public string BackgroundColour { get; set; }
        public string BorderColour { get; set; }
        public string TextColour { get; set; }
    }

    /// <summary>A box over the source's area.</summary>
    public class RedactionMaskConfigurationBlackBox : RedactionMaskConfiguration
    {
    }

    /// <summary>The whole page that holds the source's area.</summary>
    public class RedactionMaskConfigurationEntirePage : RedactionMaskConfiguration
    {
    }
}
