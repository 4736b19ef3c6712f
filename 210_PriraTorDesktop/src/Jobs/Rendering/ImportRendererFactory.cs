/*
 * Assembles ImportRenderer instances from a job's input render profiles, giving each handler the
 * first profile of its matching RenderType. The full build registers the image handler first, then
 * the license-dependent zip handler, then the PDF, SVG and office/CAD document handlers. After
 * those come an email handler, an optional command-line pattern handler and a fallback for
 * unsupported files. The image and PDF handlers share one PageRenderCounter. The type lists handed
 * to the zip and email handlers are computed from the handlers built before them, so the order of
 * these steps decides which types those handlers accept.
 */
using PriraTor.Configuration.Models;
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.ImportRendering;
using PriraTor.Core.Documents.ImportRendering.Handlers;
using PriraTor.Drawing;
using PriraTor.Core.Pdf;
using PriraTor.Desktop.Jobs.Rendering.Images;
using PriraTor.Images.Drarivan;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.Rendering
{
    internal static class ImportRendererFactory
	{
		/// <summary>
		/// The renderer for a scan held in memory as TIFF: only the image handler, with the job's
		/// image render profile and save options.
		/// </summary>
		public static ImportRenderer CreateForMemoryStreamTif(JobConfiguration job, ApplicationLicense license, ILogger logger)
		{
			// Save settings are fixed to TIFF here. FirstOrDefault yields null when the job has no
			// profile of that type, and that null is passed on unchanged.
			var save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(job, ImageXFormat.Tiff);
			var image_options = ImportRenderOptionsFactory.ImageImportRenderOptionsFromRenderProfile(
				job.InputRenderProfiles.FirstOrDefault(rp => rp.RenderType == RenderTypes.ImportImageToImage), save_options);

			var renderer = new ImportRenderer(logger);
			// A counter of its own is created because this renderer registers only the image
			// handler.
			renderer.RegisterHandler(new ImageImportRenderHandler(image_options, new PageRenderCounter(), logger));
			return renderer;
		}

		public static ImportRenderer Create(JobConfiguration job, ApplicationLicense license, ILogger logger)
		{
			var save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(job, ImageXFormat.Tiff);
			var image_options = ImportRenderOptionsFactory.ImageImportRenderOptionsFromRenderProfile(
				job.InputRenderProfiles.FirstOrDefault(rp => rp.RenderType == RenderTypes.ImportImageToImage), save_options);
			var pdf_options = ImportRenderOptionsFactory.PdfImportRenderOptionsFromRenderProfile(
				job.InputRenderProfiles.FirstOrDefault(rp => rp.RenderType == RenderTypes.ImportPdfToPdf), save_options);
			// The image and PDF handlers receive this same counter instance; the SVG, office, CAD
			// and zip handlers get none.
			var counter = new PageRenderCounter();

			var file_handlers = new List<IImportRenderHandler>
			{
				new ImageImportRenderHandler(image_options, counter, logger),
			};

			var document_handlers = new List<IImportRenderHandler>
			{
				new PdfImportRenderHandler(pdf_options, counter, logger),
				new SvgImportRenderHandler(new SvgImportRenderOptions { Resolution = new Dpi(200) }, logger),
			};

			var renderer = new ImportRenderer(logger);
			file_handlers.ForEach(ih => renderer.RegisterHandler(ih));
			// This list is built from the image handler alone, before any document handler is
			// registered. Each type gets a leading "*", so ".tif" would become "*.tif".
			var supported_file_types = file_handlers.SelectMany(ih => ih.SupportedFileTypes).Select(@extension => $"*{@extension}").ToArray();

			if (license.LicensedForOfficeCapture)
			{
				// The office and CAD handlers, and the zip handler, exist only when the license
				// allows office capture.
				var cad_options = ImportRenderOptionsFactory.CadImportRenderOptionsFromRenderProfile(
					job.InputRenderProfiles.FirstOrDefault(rp => rp.RenderType == RenderTypes.ImportToOtherFormat));
				var word_options = ImportRenderOptionsFactory.OfficeImportRenderOptionsFromRenderProfile(
					job.InputRenderProfiles.FirstOrDefault(rp => rp.RenderType == RenderTypes.ImportWordToPdf));
				var excel_options = ImportRenderOptionsFactory.OfficeImportRenderOptionsFromRenderProfile(
					job.InputRenderProfiles.FirstOrDefault(rp => rp.RenderType == RenderTypes.ImportExcelToPdf));
				var powerpoint_options = ImportRenderOptionsFactory.OfficeImportRenderOptionsFromRenderProfile(
					job.InputRenderProfiles.FirstOrDefault(rp => rp.RenderType == RenderTypes.ImportPowerPointToPdf));

				var office_handlers = new List<IImportRenderHandler>
				{
					new WordImportRenderHandler(word_options, logger),
					new ExcelImportRenderHandler(excel_options, logger),
					new PowerPointImportRenderHandler(powerpoint_options, logger),
					new CadImportRenderHandler(cad_options, logger)
				};

				document_handlers.AddRange(office_handlers);

				// This is computed after the office handlers are appended, so the zip handler's
				// document types include the Word, Excel, PowerPoint and CAD types along with PDF
				// and SVG.
				var supported_document_types = document_handlers.SelectMany(dh => dh.SupportedFileTypes).Select(@extension => $"*{@extension}").ToArray();
				renderer.RegisterHandler(
					new ZipImportRenderHandler(
						ImportRenderOptionsFactory.ZipImportRenderOptionsFromRenderProfile(
							(job.InputRenderProfiles.FirstOrDefault(rp => rp.RenderType == RenderTypes.ImportZip)),
							supported_file_types, supported_document_types),
						logger));
			}
			// Document handlers are registered after the image handler and the zip handler.
			// Without an office license, this list holds only the PDF and SVG handlers.
			document_handlers.ForEach(dh => renderer.RegisterHandler(dh));

			if (license.LicensedForEmailCapture)
			{
				// Proxy types join the types of every document handler in the list, which depend
				// on the office license, with the email handler's own types.
				var supported_proxy_types = document_handlers
					.SelectMany(dh => dh.SupportedFileTypes)
					.Concat(EmailImportRenderHandler.SupportedFileTypes)
					.Select(@extension => $"*{@extension}").ToArray();
				renderer.RegisterHandler(
					new EmailImportRenderHandler(
						ImportRenderOptionsFactory.EmailImportRenderOptionsFromRenderProfile(
							job.InputRenderProfiles.FirstOrDefault(rp => rp.RenderType == RenderTypes.ImportEmail),
							supported_file_types, supported_proxy_types, logger),
						logger));
			}

			var command_line_options = job.InputRenderProfiles.FirstOrDefault(rp => rp.RenderType == RenderTypes.ImportCommandLine);
			// The null-conditional skips registration both when no command-line profile exists and
			// when its filter is blank. A filter such as "*.abc;*.xyz" registers the handler for
			// two patterns.
			if (!string.IsNullOrWhiteSpace(command_line_options?.FileNameFilter))
				renderer.RegisterPatternMatchingHandler(
					new CommandLineImportRenderHandler(ImportRenderOptionsFactory.CommandLineImportRenderOptionsFromRenderProfile(command_line_options), logger),
					command_line_options.FileNameFilter.Split(';'));

			var fallback_existing_extension = ImportRenderOptionsFactory.ExtensionFromFileType(job.TreatUnsupportedFilesAs);
			// A null extension from ExtensionFromFileType means no fallback handler is registered.
			if (fallback_existing_extension != null)
				renderer.RegisterFallbackExistingHandler(fallback_existing_extension);

			return renderer;
		}
	}
}
