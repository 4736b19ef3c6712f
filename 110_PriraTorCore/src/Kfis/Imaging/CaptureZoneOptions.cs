/*
 * Options for capturing a zone: crop area, whether to use the whole page, and output type.
 */
using System.Drawing;
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Kfis.Imaging {
	public class CaptureZoneOptions {
		public Rectangle CropRectangle { get; set; }
		public bool ExpandToWholePage { get; set; }
		public PriraTorTargetFileTypes FileType { get; set; }
	}
}
