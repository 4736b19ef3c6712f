// Written for the build: reads and writes a bundle's info as a "File" element with one child element per
// value (056's metadata outputs find it as NORVETRA-Document/File). Callers: ArchiveInfo (082), XmlBundleMetadataStrategy (051, 056), which add a "Name" element
// to the written root themselves when the input has no name of its own.
using System.IO;
using System.Xml.Linq;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Serialization.Readers;
using NodaTime;
using NodaTime.Text;

namespace PriraTor.WebApps.FileManagement.Bundle
{
    public class XmlBundleInfoReader : ITypeReader<IBundleInfo>
    {
        public IBundleInfo Read(Stream stream)
        {
            var root = XElement.Load(stream);
            return new XmlBundleInfo
            {
                Id = root.Element("Id")?.Value,
                Name = root.Element("Name")?.Value,
                Created = ReadInstant(root, "Created"),
                LastWrite = ReadInstant(root, "LastWrite"),
                CreatedBy = root.Element("CreatedBy")?.Value,
                CreatedByUser = root.Element("CreatedByUser")?.Value,
                BundleVersion = root.Element("BundleVersion")?.Value
            };
        }

        public void Write(IBundleInfo input, Stream stream)
        {
            var root = new XElement("File");
            Add(root, "Id", input.Id);
            if (input is XmlBundleInfo { Name: not null } info)
                Add(root, "Name", info.Name);
            Add(root, "Created", InstantPattern.ExtendedIso.Format(input.Created));
            Add(root, "LastWrite", InstantPattern.ExtendedIso.Format(input.LastWrite));
            Add(root, "CreatedBy", input.CreatedBy);
            Add(root, "CreatedByUser", input.CreatedByUser);
            Add(root, "BundleVersion", input.BundleVersion);
            root.Save(stream);
        }

        private static void Add(XElement root, string name, string value)
        {
            if (value != null) root.Add(new XElement(name, value));
        }

        private static Instant ReadInstant(XElement root, string name)
        {
            var value = root.Element(name)?.Value;
            return value is null ? default : InstantPattern.ExtendedIso.Parse(value).GetValueOrThrow();
        }
    }
}
