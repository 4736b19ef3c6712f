/*
 * Keeps three string dictionaries of plugin properties, split into ordinary, system and validation
 * entries. Their setters are private, so Clear empties these same three objects in place, and
 * DeepClone gives the copy its own Clone of each rather than the instances shared by
 * MemberwiseClone.
 */
using System.Xml.Serialization;
using PriraTor.Collections;

namespace PriraTor.Configuration.Models
{
    public class PluginSettings
    {      
        public PluginSettings DeepClone()
        {
            var clone = (PluginSettings)this.MemberwiseClone();

            clone.Properties = this.Properties.Clone();
            clone.SystemProperties = this.SystemProperties.Clone();
            clone.ValidationProperties = this.ValidationProperties.Clone();

            return clone;
        }

        public void Clear()
        {
            Properties.Clear();
            SystemProperties.Clear();
            ValidationProperties.Clear();
        }

        public InvariantCaseInsensitiveDictionary<string> Properties { get; private set; } = new InvariantCaseInsensitiveDictionary<string>();
        public InvariantCaseInsensitiveDictionary<string> SystemProperties { get; private set; } = new InvariantCaseInsensitiveDictionary<string>();

        public InvariantCaseInsensitiveDictionary<string> ValidationProperties { get; private set; } = new InvariantCaseInsensitiveDictionary<string>();
    }
}
