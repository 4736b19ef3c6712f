/*
 * Reads and writes the plugin's ECM settings as an XML document whose root element is
 * EcmSettingsFile. The document holds a version string, field properties, note templates and
 * search form profiles. Load deserializes a fresh instance and copies its values into this one, so
 * code that already holds this object sees the new settings. Save stamps the current plugin file
 * version and then serializes this instance.
 */
using PriraTor.Connectors.VelviNix.Ecm.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace PriraTor.Connectors.VelviNix.Ecm.Settings
{
    /// <summary>
    /// Class that holds a containing ECM settings of the current plugin version
    /// </summary>
    [Serializable, XmlRoot("EcmSettingsFile")]
    public class EcmSettings
    {
        #region This version

        public string PluginVersion { get; set; }
        public FieldProperties[] Fields { get; set; }
        public NoteTemplate[] NoteTemplates { get; set; }
        public List<SearchFormProfile> SearchFormProfiles { get; set; }
        /// <summary>
        /// Throws FileNotFoundException when the path does not exist. When the file has no profiles
        /// element, SearchFormProfiles becomes an empty list rather than null, while Fields and
        /// NoteTemplates can stay null.
        /// </summary>
        internal void Load(string file_path)
        {
            if (!File.Exists(file_path))
            {
                throw new FileNotFoundException("File path does not exist", file_path);
            }
            using (StreamReader reader = new StreamReader(file_path))
            {
                var serializer = new XmlSerializer(typeof(EcmSettings));
                var settings = (EcmSettings)serializer.Deserialize(reader);

                PluginVersion = settings.PluginVersion;
                Fields = settings.Fields;
                NoteTemplates = settings.NoteTemplates;
                SearchFormProfiles = new List<SearchFormProfile>(settings.SearchFormProfiles ?? new List<SearchFormProfile>());
            }
        }


        internal void Save(string file_path)
        {
            // Overwrites any loaded version, so the file records the plugin build that wrote it.
            PluginVersion = Utilities.GetPluginFileVersion();
            XmlWriterSettings writer_settings = new XmlWriterSettings()
            {
                CloseOutput = false,
                Encoding = Encoding.UTF8,
                Indent = false
            };
            using (StreamWriter file_writer = new StreamWriter(file_path))
            {
                using (XmlWriter writer = XmlWriter.Create(file_writer, writer_settings))
                {
                    var ns = new XmlSerializerNamespaces();
                    ns.Add("", "");
                    var serializer = new XmlSerializer(typeof(EcmSettings));
                    serializer.Serialize(file_writer, this, ns);
                }
            }
        }
        #endregion
    }
}
