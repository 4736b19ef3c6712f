using System;
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Kfis.Models;

namespace PriraTor.Desktop.Jobs.Output
{
	/// <summary>
	/// Parameters for rendering a document
	/// </summary>
	internal class RenderDocumentOptions
	{
		/// <summary>
		/// A job configuration object that will be embedded in the rendered document.
		/// </summary>
		public required JobConfiguration JobConfiguration { get; init; }

		/// <summary>
		/// The type of profile that created this document; this is embedded in the rendered document.
		/// </summary>
		public required string ProfileType { get; init; }

		/// <summary>
		/// If true, the first argument of <see cref="OutputFiles"/> will be passed to PdfGeneratorSDK to render a multi-page PDF file.
		/// </summary>
		public bool MultiPage { get; init; }

		/// <summary>
		/// If <see cref="MultiPage"/> is <c>true</c>, this describes the output files used by PdfGeneratorSDK; otherwise it describes the source files.
		/// </summary>
		public required string[] OutputFiles { get; init; }

		/// <summary>
		/// A list of pages in the same order as <see cref="OutputFiles"/>.
		/// </summary>
		public required IReadOnlyList<IFilePageReference> OutputPages { get; init; }

		/// <summary>
		/// Source PDF metadata values.
		/// </summary>
		public FilePageReferenceDictionary<PdfRenderSourceDetails>? PdfRenderSourceDetailsMap { get; init; }

        /// <summary>
        /// The page rotations.
        /// </summary>
        public IList<int>? PdfPageRotations { get; init; }

		/// <summary>
		/// Respond to requests to replace placeholders.
		/// </summary>
		public required Func<string, string> ReplacePlaceholders { get; init; }

		/// <summary>
		/// The source type of the batch of the document being rendered
		/// </summary>
		public PriraTor.Documents.BatchSources BatchSource { get; set; }

		/// <summary>
		/// PDF metadata that can be lazy-loaded.
		/// </summary>
		public required Func<PdfMetadata> PdfMetadata { get; init; }

		/// <summary>
		/// Scan settings that can be lazy-loaded.
		/// </summary>
		public required Func<string> ScanSettingsText { get; init; }


		/// <summary>
		/// Enhance settings that can be lazy-loaded.
		/// </summary>
		public required Func<string> EnhanceSettingsText { get; init; }
	}
}
