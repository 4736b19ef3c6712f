/*
 * Carries the choices for creating a document: its name and volume, renaming, a template with
 * field values, tags, links, electronic-file import and page OCR settings.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.Laserfiche.Library
{
	internal class CreateDocumentOptions
	{
		public string DocumentName { get; set; }

		public string VolumeName { get; set; }

		public bool AutoRename { get; set; }

		public string TemplateName { get; set; }

		public IEnumerable<FieldValue> FieldValues { get; set; }

		public IEnumerable<string> TagNames { get; set; }

		public IEnumerable<LinkValue> Links { get; set; }

		public bool ImportAsElectronicFile { get; set; }

		public bool OcrPages { get; set; }

		public OcrOptions OcrOptions { get; set; }
	}
}
