/*
 * Builds one XML document for a bundle. Each section is serialized into its own memory stream,
 * parsed back, and its root is appended under a new NORVETRA-Document element. That element is
 * then written through an indented XmlWriter over the target stream.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Bundle;
using PriraTor.WebApps.Metadata.Serialization.Xml;
using PriraTor.WebApps.Serialization.Readers;

namespace PriraTor.WebApps.Indexing.Processing.Processing
{
  using Metadata = PriraTor.WebApps.Metadata;

  /// <summary>
  /// Combines the bundle's info, metadata and history into one XML document with an NORVETRA-Document
  /// root, in that order.
  /// </summary>
  public class XmlBundleMetadataStrategy : IBundleMetadataStrategy
  {
    private readonly XmlBundleInfoReader _infoReader = new XmlBundleInfoReader();
    private readonly ITypeReader<Metadata.IMetadataCollection> _metadataReader = new XmlMetadataReader();
    private readonly XmlHistoryReader _historyReader = new XmlHistoryReader(null);

    public void Write(IBundle file, Stream fs, string filenameOverride = null)
    {
      var settings = new XmlWriterSettings { Indent = true };
        
      using (var xw = XmlWriter.Create(new StreamWriter(fs), settings))
      {
        var document = new XElement("NORVETRA-Document");
        //Create info node
        using (MemoryStream msInfo = new MemoryStream())
        {
          _infoReader.Write(file.Info, msInfo);
          // Writing leaves the stream at its end, so it must be rewound or XDocument.Load reads
          // nothing and fails. The two blocks below need the same rewind.
          msInfo.Position = 0;
          var info = XDocument.Load(msInfo).Root;
          // The override wins over the file's own name, so "report.xml" gives
          // <Name>report.xml</Name>. When the subject has no file, no Name is added, even if an
          // override is given.
          if (file.Subject.File != null) info.Add(new XElement("Name", filenameOverride ?? file.Subject.File.Info.Name));
          document.Add(info);
        }
        //Create metadata node
        using (MemoryStream ms = new MemoryStream())
        {
          _metadataReader.Write(file.Metadata, ms);
          ms.Position = 0;
          document.Add(XDocument.Load(ms).Root);
        }
        //Add history
        using (MemoryStream ms = new MemoryStream())
        {
            _historyReader.Write(file.History, ms);
            ms.Position = 0;
            document.Add(XDocument.Load(ms).Root);
        }
        document.WriteTo(xw);

      }
    }
  }
}
