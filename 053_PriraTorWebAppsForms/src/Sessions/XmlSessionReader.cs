/*
 * Converts SessionInfo to and from an XML document whose fixed root holds Info, Metadata and Files
 * children. Metadata goes through a shared XML metadata reader: the element is saved to or loaded
 * from a memory stream, and on write its root is renamed to Metadata. Info holds the id,
 * timestamps, user, form and page. Files lists each attachment's id as text, with a name and an
 * optional deleted marker.
 */
using System.IO;
using System.Xml.Linq;
using PriraTor.WebApps.Forms.Sessions.Serialization;
using PriraTor.WebApps.Util;
using Serilog;

namespace PriraTor.WebApps.Forms.Sessions;

public class XmlSessionReader : PriraTor.WebApps.Serialization.Readers.ITypeReader<SessionInfo>
{
	private readonly ILogger _logger = Log.ForContext<XmlSessionReader>();
	/// <summary>
	/// This reader is static and shared by all instances, and both Read and Write send metadata
	/// through it.
	/// </summary>
	private static readonly PriraTor.WebApps.Serialization.Readers.ITypeReader<Metadata.IMetadataCollection> _metadataReader = new Metadata.Serialization.Xml.XmlMetadataReader();

	/// <inheritdoc />
	public SessionInfo Read(Stream stream)
	{
		// A missing Metadata element yields an empty collection, but a missing Files or Info
		// element makes the read throw.
		var element = XDocument.Load(stream).Root!;

		var @return = new SessionInfo
		{
			Metadata = readMetadata(element.Element("Metadata")!), 
			Attachments = readFiles(element.Element("Files")!).ToList()
		};

		loadInfo(@return, element.Element("Info")!);

		return @return;
	}

	private IEnumerable<SessionFile> readFiles(XElement element)
	{
		// The File's text is its Guid. Any deleted attribute, whatever its value, marks the file
		// deleted, and the writer sets that attribute to a fixed word. The query is deferred until
		// Read calls ToList.
		return element.Elements("File").Select(f => new SessionFile
		{
			Id = new Guid(f.Value),
			Name = f.Attribute("name")?.Value,
			Deleted = f.Attribute("deleted") != null
		});
	}

	private Metadata.IMetadataCollection readMetadata(XElement? element)
	{
		if (element == null)
		{
			_logger.Warning("Session file contains no metadata");
			_logger.Debug("Returning empty metadata file");
			return new Metadata.Values.MetadataCollection(null);
		}

		//not a big hassle, we can aslo hand over a stream representing the ecisting element
		using var stream = new MemoryStream();
		{
			// The element is written out and rewound so that the metadata reader parses it as a
			// standalone document.
			element.Save(stream);
			stream.Position = 0;
			return _metadataReader.Read(stream);
		}
	}

	private void loadInfo(SessionInfo @return, XElement element)
	{
		@return.Id = new Guid(element.Element("Id")!.Value);
		// A missing or unparseable timestamp falls back to DateTime.MinValue, and parsing follows
		// the current culture.
		@return.Created = DateTime.TryParse(element.Element("Created")?.Value, out var created) ? created : DateTime.MinValue;
		@return.Modified = DateTime.TryParse(element.Element("Modified")?.Value, out var modified) ? modified: DateTime.MinValue;
		@return.Username = element.Element("User")?.Value;
		// A missing FormId element yields null. Otherwise the text goes to Guid.Parse unless
		// IsNullOrWhitespace reports true.
		@return.FormId = element.Element("FormId")?.Value.IsNullOrWhitespace()==false ? Guid.Parse(element.Element("FormId")!.Value) : null;
		@return.PageId = element.Element("PageId")?.Value;
	}

	/// <inheritdoc />
	public void Write(SessionInfo input, Stream stream)
	{
		// Builds the three children Read expects, in the order Info, Metadata, Files.
		var document = new XDocument(new XElement("NORVETRA-Form-Session"));
		document.Root!.Add(createInfoNode(input));
		document.Root.Add(createMetadataNode(input.Metadata));
		document.Root.Add(createFiles(input.Attachments));

		document.Save(stream);
	}

	private XElement createFiles(IEnumerable<SessionFile> inputFiles)
	{
		// A null attachment list still produces an empty Files element.
		return new XElement("Files",
			(inputFiles ?? []).Select(f =>
			{
				var element = new XElement("File",
					new XAttribute("name", f.Name!),
					new XText(f.Id.ToString()));

				if (f.Deleted)
					element.SetAttributeValue("deleted", "deleted");

				return element;
			}));
	}

	private XElement createMetadataNode(Metadata.IMetadataCollection inputMetadata)
	{
		//very very very hacky bits :p
		XElement element;
		using (var stream = new MemoryStream())
		{
			_metadataReader.Write(inputMetadata, stream);
			stream.Position = 0;
			element = XElement.Load(stream);
		}

		// The metadata reader's own root element is renamed so that Read finds it under Metadata.
		element.Name = "Metadata";

		return element;
	}

	private XElement createInfoNode(SessionInfo input)
	{
		// A null Username, FormId or PageId still writes an empty element. On reading, an empty
		// FormId turns back into null, while an empty User or PageId comes back as an empty
		// string.
		return new XElement("Info",
			new XElement("Id", input.Id),
			new XElement("Created", input.Created),
			new XElement("Modified", input.Modified),
			new XElement("User", input.Username),
			new XElement("FormId", input.FormId),
			new XElement("PageId", input.PageId));
	}
}
