/*
 * Writes a zone's image to a target file, and maps target file type names to enum values and to
 * extensions. CaptureZone either uses the source page as is or first crops it into a temporary
 * single-page TIFF. It then hands that page to the renderer and reports only the renderer's
 * success flag. Any exception is logged and yields false, and the temporary file is deleted in
 * every case.
 */
using System;
using System.Drawing;
using System.Linq;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Images;
using PriraTor.Core.IO;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.IO;
using PriraTor.Kfis.Models;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Kfis.Imaging {
	public static class ZoneImageOutput {


		public static bool CaptureZone( IFilePageReference source_page, CaptureZoneOptions options, string target_file_path, LazyDisposable<ImagXpress> lazy_imagxpress, IZoneImageRenderer image_renderer, AppContext app_context, ReplacePlaceholdersDelegate replace_placeholders, BatchSources batch_source, Func<PdfMetadata> pdf_metadata, Func<string> scan_settings_text, Func<string> enhance_settings_text,ILogger logger ) {

			var temp_image_path = default( string );

			try {

				if ( !options.ExpandToWholePage ) {

					temp_image_path = PathUtil.GenerateTempFilePath( ApplicationInstance.TempFolder, "tif" );

					var source_image_info = ImageInfoQuery.GetImageInfo( lazy_imagxpress.Value, source_page, logger );

					var source_image_rectangle = new Rectangle( 0, 0, source_image_info.ImageWidth, source_image_info.ImageHeight );

					// The crop is clipped to the image bounds before loading. For example, a crop
					// of (900,0,300,100) on a 1000-pixel-wide page becomes (900,0,100,100).
					var load_opts = new LoadOptions() {
						CropRectangle = Rectangle.Intersect( options.CropRectangle, source_image_rectangle )
					};

					logger.LogDebug( "Loading cropped image from file" );

					using ( var img = ImageX.FromFile( lazy_imagxpress.Value,source_page.Path,source_page.PageNumber, load_opts ) ) {

						var save_opts = new SaveOptions {
							Format = ImageXFormat.Tiff,
							Tiff = {MultiPage = false}
						};

						logger.LogDebug( "Saving cropped image to '" + temp_image_path +"'" );
						img.Save( temp_image_path, save_opts );
						
					}
					
					// From here the renderer works from the cropped temp file, not from the
					// original page.
					source_page = new FilePageReference(1,temp_image_path);
				}

				var result = image_renderer.Render( source_page, options.FileType, target_file_path, app_context, replace_placeholders,batch_source,pdf_metadata, scan_settings_text, enhance_settings_text);

				return result.Success;
			}
			catch ( Exception ex ) {
				logger.LogError("{ex}",ex);
			}
			finally {
				// temp_image_path stays null when the whole page is used, so nothing is deleted
				// then. Otherwise the temp file is removed even when cropping or rendering threw.
				if ( temp_image_path != null ) {
					FileDeleter.Instance.Delete( temp_image_path );
				}
			}

			return false;
		}


		/// <summary>
		/// Matching ignores case through ToUpper. Null, or any unlisted text such as "TIFF",
		/// returns the enum's default value. PDFTS needs the exact text "PDF (TS)" with its space.
		/// </summary>
		public static PriraTorTargetFileTypes ParseTargetFileType( string text_file_type ) {

			switch ( text_file_type?.ToUpper() ) {
				case "BMP":
					return PriraTorTargetFileTypes.BMP;

				case "GIF":
					return PriraTorTargetFileTypes.GIF;

				case "JPG":
					return PriraTorTargetFileTypes.JPG;

				case "JP2":
					return PriraTorTargetFileTypes.JP2;

				case "TIF":
					return PriraTorTargetFileTypes.TIF;

				case "PDF":
					return PriraTorTargetFileTypes.PDF;

				case "PDF (TS)":
					return PriraTorTargetFileTypes.PDFTS;

				case "PNG":
					return PriraTorTargetFileTypes.PNG;

			}

			return default( PriraTorTargetFileTypes );
		}


		/// <summary>
		/// PDF and PDFTS share the "pdf" extension. Extensions carry no leading dot, and an
		/// unlisted value gives an empty string.
		/// </summary>
		public static string TargetFileTypeToExtension( PriraTorTargetFileTypes target_file_type ) {

			switch ( target_file_type ) {
				case PriraTorTargetFileTypes.BMP:
					return "bmp";

				case PriraTorTargetFileTypes.GIF:
					return "gif";

				case PriraTorTargetFileTypes.JPG:
					return "jpg";

				case PriraTorTargetFileTypes.JP2:
					return "jp2";

				case PriraTorTargetFileTypes.TIF:
					return "tif";

				case PriraTorTargetFileTypes.PDF:
				case PriraTorTargetFileTypes.PDFTS:
					return "pdf";

				case PriraTorTargetFileTypes.PNG:
					return "png";
			}

			return string.Empty;
		}
	}
}
