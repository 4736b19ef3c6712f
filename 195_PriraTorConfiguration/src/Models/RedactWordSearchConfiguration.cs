/*
 * Describes one redaction search: the text or regular expression to match, the colour, pages and
 * trigger, and the connector action to run. DeepClone copies the scalar fields memberwise, then
 * gives the clone the result of ConnectorSettings.Clone() instead of the shared instance.
 */
using PriraTor.Collections;

namespace PriraTor.Configuration.Models
{
    public sealed class RedactWordSearchConfiguration
    {
        public string Name { get; set; } = string.Empty;
        public bool IsRegex { get; set; } = false;
        public string SearchText { get; set; } = string.Empty;
        public RedactColour Colour { get; set; } = RedactColour.RedactRed;
        public RedactPages Pages { get; set; }
        public string ReasonCode { get; set; } = string.Empty;
        public RedactTriggers Trigger { get; set; }
        public string ConnectorId { get; set; } = string.Empty;
        public string ConnectorActionId { get; set; } = string.Empty;
        /// <summary>
        /// The private setter means only this class, as DeepClone does, can replace the settings
        /// object. Callers can change its contents but cannot swap it.
        /// </summary>
        public ConnectorSettings ConnectorSettings { get; private set; } = new ConnectorSettings();

        public RedactWordSearchConfiguration DeepClone()
        {
            var clone = (RedactWordSearchConfiguration)MemberwiseClone();
            clone.ConnectorSettings = this.ConnectorSettings.Clone();
            return clone;
        }
    }
}
