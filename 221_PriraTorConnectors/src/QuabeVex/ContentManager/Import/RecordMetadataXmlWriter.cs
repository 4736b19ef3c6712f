/*
 * Serialises a record's metadata as an indented UTF-8 XML document: a Record root with identity,
 * revision, title, size, state and extension elements, an optional Container element and a Fields
 * list. The first overload takes every value from the record. The second takes the revision
 * number, size and extension from the given revision and adds a RevisionUri, keeping the record's
 * other values. Both overloads build the whole document in memory through SimpleXmlDocument and
 * write to the stream only at the end.
 */
using System.Text;
using Microsoft.Extensions.Logging;
using HP.HPTRIM.ServiceModel;
using PriraTor.Connectors.Shared.Core.Xml;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Import;

internal sealed class RecordMetadataXmlWriter
{
	private readonly ILogger _logger;

	public RecordMetadataXmlWriter(ILogger logger)
	{
		_logger = logger;
	}

	/// <summary>
	/// Number is dereferenced without a null check, so the record must carry one; the optional
	/// properties instead pass null to AppendChildNodeWithText when absent.
	/// </summary>
	public void WriteToStream(Record record, Stream stream, bool leave_open)
	{
		var document = new SimpleXmlDocument(_logger);
		var record_node = document.CreateDefaultDocumentNode("Record");

		record_node.AppendChildNodeWithText("Uri", record.Uri.ToString());
		record_node.AppendChildNodeWithText("Number", record.Number.Value);
		record_node.AppendChildNodeWithText("LongNumber", record.LongNumber?.Value);
		record_node.AppendChildNodeWithText("RevisionNumber", record.RevisionNumber?.Value.ToString());
		record_node.AppendChildNodeWithText("RevisionCount", record.RevisionCount?.Value.ToString());
		record_node.AppendChildNodeWithText("Title", record.Title?.Value);
		record_node.AppendChildNodeWithText("DocumentSize", record.DocumentSize?.Value.ToString());
		record_node.AppendChildNodeWithText("EditState", record.EditState?.Value.ToString());
		record_node.AppendChildNodeWithText("Extension", record.Extension?.Value);

		if (record.Container != null)
		{
			var container_node = record_node.AppendChildNode("Container");

			container_node.AppendChildNodeWithText("Uri", record.Container.Uri.ToString());
			container_node.AppendChildNodeWithText("Number", record.Container.Number.Value);
			container_node.AppendChildNodeWithText("LongNumber", record.Container.LongNumber?.Value);
			container_node.AppendChildNodeWithText("Title", record.Container.Title?.Value);
		}

		// Fields is appended even when record.Fields is null, so the element is always present,
		// possibly empty.
		var fields_node = record_node.AppendChildNode("Fields");

		if (record.Fields != null)
		{
			foreach (var field in record.Fields)
			{
				var field_node = fields_node.AppendChildNode("Field");

				field_node.AppendChildNodeWithText("Name", field.Key);
				// Each entry yields one Field element, with the entry's Key as Name and its
				// value's StringValue as Value.
				field_node.AppendChildNodeWithText("Value", field.Value.StringValue);
			}
		}

		// Disposing the writer at the end of the method flushes the XML, and leave_open decides
		// whether that also closes the caller's stream.
		using var streamWriter = new StreamWriter(stream, Encoding.UTF8, leaveOpen: leave_open);

		document.Save(streamWriter, indent: true);
	}

	public void WriteToStream(Record record, Revision revision, Stream stream, bool leave_open)
	{
		var document = new SimpleXmlDocument(_logger);
		var record_node = document.CreateDefaultDocumentNode("Record");

		record_node.AppendChildNodeWithText("Uri", record.Uri.ToString());
		record_node.AppendChildNodeWithText("Number", record.Number.Value);
		record_node.AppendChildNodeWithText("LongNumber", record.LongNumber?.Value);
		// RevisionNumber, DocumentSize and Extension describe the given revision, while
		// RevisionCount still comes from the record.
		record_node.AppendChildNodeWithText("RevisionNumber", revision.RevisionNumber?.Value.ToString());
		record_node.AppendChildNodeWithText("RevisionCount", record.RevisionCount?.Value.ToString());
		// RevisionUri appears only in this overload's output.
		record_node.AppendChildNodeWithText("RevisionUri", revision.Uri.ToString());
		record_node.AppendChildNodeWithText("Title", record.Title?.Value);
		record_node.AppendChildNodeWithText("DocumentSize", revision.Bytes?.Value.ToString());
		record_node.AppendChildNodeWithText("EditState", record.EditState?.Value.ToString());
		record_node.AppendChildNodeWithText("Extension", revision.Extension?.Value);

		if (record.Container != null)
		{
			var container_node = record_node.AppendChildNode("Container");

			container_node.AppendChildNodeWithText("Uri", record.Container.Uri.ToString());
			container_node.AppendChildNodeWithText("Number", record.Container.Number.Value);
			container_node.AppendChildNodeWithText("LongNumber", record.Container.LongNumber?.Value);
			container_node.AppendChildNodeWithText("Title", record.Container.Title?.Value);
		}

		var fields_node = record_node.AppendChildNode("Fields");

		if (record.Fields != null)
		{
			foreach (var field in record.Fields)
			{
				var field_node = fields_node.AppendChildNode("Field");

				field_node.AppendChildNodeWithText("Name", field.Key);
				field_node.AppendChildNodeWithText("Value", field.Value.StringValue);
			}
		}

		using var streamWriter = new StreamWriter(stream, Encoding.UTF8, leaveOpen: leave_open);

		document.Save(streamWriter, indent: true);
	}
}
