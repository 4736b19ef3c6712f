using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PriraTor.WebApps.Licensing
{
    /// <summary>
    /// A licence as read by LicenseReader from its XML. Signature is the Base64 signature over the
    /// licence written without it; Valid is set by the reader from the signature check and is not
    /// part of the XML.
    /// </summary>
    [XmlRoot("License")]
    public class License
    {
        public string Id { get; set; }

        public string Host { get; set; }

        public Type Type { get; set; }

        public DateTime Expiry { get; set; }

        [XmlArray("LicensedModules")]
        [XmlArrayItem("Module")]
        public List<Module> LicensedModules { get; set; } = new List<Module>();

        public string Signature { get; set; }

        [XmlIgnore]
        public bool Valid { get; set; }
    }

    /// <summary>
    /// A licensed module, matched by Name; its Options carry settings such as MaxPages,
    /// ConcurrentUsers and the quota options.
    /// </summary>
    public class Module
    {
        public string Name { get; set; }

        public bool Enabled { get; set; }

        [XmlArray("Options")]
        [XmlArrayItem("Option")]
        public List<Option> Options { get; set; } = new List<Option>();
    }

    public class Option
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }

    public enum Type
    {
        Full,
        Demonstration
    }
}
