/*
 * Builds and maintains a PDF Redact annotation whose properties read and write entries of the
 * annotation dictionary: C for border color, IC for interior color, BS for border width and RO for
 * the overlay form. Most setters then call UpdateAppearance. UpdateAppearance rebuilds the whole
 * AP dictionary. Its normal stream optionally applies opacity and strokes a border rectangle. Its
 * second stream, from ChangeStub, is shared by the rollover and down entries and either draws the
 * RO overlay scaled to the box or fills the box with the interior color. Both streams size their
 * BBox from DisableComponent and swap width and height at quarter-turn rotations.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Annotations {

	///<summary>
	///Represents Redaction annotation. This type of annotation is supported in PDF 1.7 specification only.
	///IMPORTANT: This type of annotation is not applicable in PdfSaveOptions.SaveAs mode.
	///</summary>
	public class PdfRedactionAnnotation : PdfMarkupAnnotation {
		/// <summary>
		/// Form wrapped around the RO stream; when it is not null, ChangeStub draws it instead of
		/// the interior-color fill.
		/// </summary>
		private PdfFormXObject overlayAppearance;

		///<summary>
		/// Constructs an instance of Redact annotation.
		/// Minimum required annotation properties should be set before the annotation can be written.
		///</summary>
		public PdfRedactionAnnotation() {
			// A Rect of 0 0 1 1 and black C and IC give UpdateAppearance a box and colors to draw
			// before real values are set; with no BS, the border is stroked at width 1.
			AnnotationDictionary[PdfNames.Subtype] = PdfNames.Redact;
			AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0.0, 0.0, 1.0, 1.0 });
			AnnotationDictionary[PdfNames.C] = new PdfCosArray(new double[] { 0.0, 0.0, 0.0 });
			AnnotationDictionary[PdfNames.IC] = new PdfCosArray(new double[] { 0.0, 0.0, 0.0 });
			annotationType = PdfAnnotationType.Redaction;
			UpdateAppearance();
		}

		/// <summary>
		/// Wraps a dictionary read from an existing document; it writes no defaults and does not
		/// itself call UpdateAppearance.
		/// </summary>
		internal PdfRedactionAnnotation(PdfCosDictionary addressPosition)
			: base(addressPosition) {
			annotationType = PdfAnnotationType.Redaction;

			// read out RO from annotation dictionary
			PdfCosStream nextElement = addressPosition[PdfNames.RO] as PdfCosStream;
			// A missing or non-stream RO leaves overlayAppearance null, so ChangeStub falls back
			// to the interior-color fill.
			if (nextElement != null) {
				overlayAppearance = new PdfFormXObject(nextElement);
			}
		}

		///<summary>
		///Gets or sets annotation overlay interior color.
		///IMPORTANT: This property is not applicable in PdfSaveOptions.SaveAs mode.
		///</summary>
		public PdfRgbColor OverlayInteriorColor {
			get {
				PdfRgbColor interiorColor = null;
				PdfCosArray interiorColorArray = AnnotationDictionary[PdfNames.IC] as PdfCosArray;
				if (interiorColorArray != null) {
					double[] interiorColors = interiorColorArray.UnregisterDirectory();
					int length = interiorColors.Length;
					// A single value is treated as gray and repeated into all three channels; each
					// component is scaled from 0..1 to 0..255 and rounded by adding 0.5 before the
					// byte cast, e.g. 0.5 gives 127.5 + 0.5 = 128.
					if (length == 1) {
						interiorColor = new PdfRgbColor((byte)((255 * interiorColors[0]) + 0.5), (byte)((255 * interiorColors[0]) + 0.5), (byte)((255 * interiorColors[0]) + 0.5));
					}
					else if ((length == 3) || (length == 4)) {
						interiorColor = new PdfRgbColor((byte)((255 * interiorColors[0]) + 0.5), (byte)((255 * interiorColors[1]) + 0.5), (byte)((255 * interiorColors[2]) + 0.5));
					}
				}
				return interiorColor;
			}
			set {
				// Only when the value differs from what the getter reports are IC rewritten and
				// UpdateAppearance called, so the R and D fill follows the new color.
				if (OverlayInteriorColor != value) {
					if (value != null) {
						double[] interiorColors = value.ComponentValues;
						AnnotationDictionary[PdfNames.IC] = new PdfCosArray(interiorColors);
					}
					else {
						AnnotationDictionary[PdfNames.IC] = null;
					}
					UpdateAppearance();
				}
			}
		}

		///<summary>
		///Gets or sets annotation border color.
		///</summary>
		public PdfColor BorderColor {
			get {
				PdfColor borderColor = null;
				PdfCosArray color = AnnotationDictionary[PdfNames.C] as PdfCosArray;
				if (color != null) {
					double[] borderColors = color.UnregisterDirectory();
					// Array length selects the color type: 1 gray, 3 RGB rounded as in
					// OverlayInteriorColor, 4 CMYK; other lengths return null.
					switch (borderColors.Length) {
						case 1:
							borderColor = new PdfGrayColor(borderColors[0]);
							break;
						case 3:
							borderColor = new PdfRgbColor((byte)((255 * borderColors[0]) + 0.5), (byte)((255 * borderColors[1]) + 0.5), (byte)((255 * borderColors[2]) + 0.5));
							break;
						case 4:
							borderColor = new PdfCmykColor(borderColors[0], borderColors[1], borderColors[2], borderColors[3]);
							break;
					}
				}
				return borderColor;
			}
			set {
				if (value != null) {
					// Other color spaces throw before C is touched, so a failed set keeps the old
					// color and appearance.
					if ((value.ColorSpace.Type != PdfColorSpaceType.Gray) && (value.ColorSpace.Type != PdfColorSpaceType.Rgb) && (value.ColorSpace.Type != PdfColorSpaceType.Cmyk)) {
						throw new ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
					}
					double[] color = value.ComponentValues;
					AnnotationDictionary[PdfNames.C] = new PdfCosArray(color);
				}
				else {
					AnnotationDictionary[PdfNames.C] = null;
				}
				// Runs on every set, even when the color is unchanged.
				UpdateAppearance();
			}
		}

		///<summary>
		///Gets or sets annotation border width.
		///IMPORTANT: This property is not applicable in PdfSaveOptions.SaveAs mode.
		///</summary>
		public double BorderWidth {
			get {
				// Without a BS dictionary the width is 1.0.
				double borderWidth = 1.0;
				PdfCosDictionary borderStyle = AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;
				if (borderStyle != null) {
					borderWidth = borderStyle.ToggleOptions("/W", 1.0);
				}
				return borderWidth;
			}
			set {
				// Zero is accepted and makes UpdateAppearance skip both the w operator and the
				// stroke color.
				if (value < 0) {
					throw new ArgumentOutOfRangeException("BorderWidth");
				}
				if (value != BorderWidth) {
					PdfCosDictionary borderStyle = AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;
					// BS is created on the first set and kept afterwards; later sets change only
					// its W entry.
					if (borderStyle == null) {
						borderStyle = new PdfCosDictionary();
						AnnotationDictionary[PdfNames.BS] = borderStyle;
						borderStyle[PdfNames.S] = PdfNames.S;
					}
					borderStyle[PdfNames.W] = new PdfCosNumber(value);
					UpdateAppearance();
				}
			}
		}

		///<summary>
		///Gets or sets the form XObject used for applying repeated overlay on redacted page.
		///IMPORTANT: This property is not applicable in PdfSaveOptions.SaveAs mode.
		///</summary>
		public PdfFormXObject OverlayAppearance {
			get { return overlayAppearance; }
			set {
				overlayAppearance = value;
				// RO holds the form's ContentStreamContainer, so the field and the dictionary
				// refer to the same form stream; this setter does not call UpdateAppearance.
				if (overlayAppearance != null) {
					AnnotationDictionary[PdfNames.RO] = overlayAppearance.ContentStreamContainer;
				}
				else {
					AnnotationDictionary[PdfNames.RO] = null;
				}
			}
		}

		internal override PdfStandardRectangle DisableComponent {
			get {
				return base.DisableComponent;
			}
			// Changing the box rebuilds both appearances, since their BBox and rectangle come from
			// DisableComponent.
			set {
				base.DisableComponent = value;
				UpdateAppearance();
			}
		}

		/// <summary>
		/// Replaces the entire AP dictionary with newly built streams each time it runs, and sets
		/// the appearance field to the normal one.
		/// </summary>
		internal override void UpdateAppearance() {
			PdfCosStream normalAppearanceStream = new PdfCosStream();
			normalAppearanceStream[PdfNames.Type] = PdfNames.XObject;
			normalAppearanceStream[PdfNames.Subtype] = PdfNames.Form;
			normalAppearanceStream[PdfNames.FormType] = new PdfCosNumber(1.0);

			// procset is used for "OldAcrobat" compatibility
			PdfCosArray processorSet = new PdfCosArray();
			processorSet.Add(PdfNames.PDF);
			PdfCosDictionary resources = new PdfCosDictionary();
			resources[PdfNames.ProcSet] = processorSet;

			string extGSDictionaryOperator = "";
			// Opacity in [0, 1) adds an ExtGState named /Opacity setting stroking (CA) and
			// non-stroking (ca) alpha, and the stream starts with "/Opacity gs"; at 1 or outside
			// that range nothing is written.
			if ((Opacity < 1) && (Opacity >= 0)) {
				PdfCosDictionaryContainer extGSDictionary = new PdfCosDictionaryContainer();
				extGSDictionary[PdfNames.Type] = PdfNames.ExtGState;
				extGSDictionary[PdfNames.CA] = new PdfCosNumber(Opacity);
				extGSDictionary[PdfNames.ca] = new PdfCosNumber(Opacity);
				PdfCosDictionary extGStateDictionary = new PdfCosDictionary();
				extGStateDictionary["/Opacity"] = extGSDictionary;
				resources[PdfNames.ExtGState] = extGStateDictionary;
				extGSDictionaryOperator = "/Opacity gs\r\n";
			}

			normalAppearanceStream[PdfNames.Resources] = resources;
			PdfStandardRectangle rectangle = DisableComponent;
			double branchWidth = rectangle.Width;
			double branchHeight = rectangle.Height;
			int angle = Rotation;
			// At quarter turns the box is transposed: a 100 by 50 rectangle at 90 degrees gives
			// BBox 0 0 50 100, and GetPageRotationMatrix receives this transposed box with the
			// angle.
			if ((angle == 90) || (angle == -90) || (angle == 270) || (angle == -270)) {
				branchWidth = rectangle.Height;
				branchHeight = rectangle.Width;
			}
			double[] bbox = new double[] { 0, 0, branchWidth, branchHeight };
			normalAppearanceStream[PdfNames.BBox] = new PdfCosArray(bbox);

			// build transformation matrix from the rotation angle
			double[] matrix = DialogStream.GetPageRotationMatrix(bbox, angle);
			normalAppearanceStream[PdfNames.Matrix] = new PdfCosArray(matrix);
			normalAppearanceStream.InternalStream = new PdfBlockStream();
			BookmarkHelper.WriteText(normalAppearanceStream.InternalStream, extGSDictionaryOperator);

			double borderWidth = BorderWidth;

			// make border drawing command set border color: stroke, nonstroke or both
			string[] renderingTags = new string[] { "", "f", "S", "B" };
			int renderingTagIndex = 0;
			// The stroke color is written only when there is a color and a positive width, and
			// index 2 then ends the path with S; otherwise the index stays 0 and the path gets the
			// empty tag.
			if ((BorderColor != null) && (borderWidth > 0)) {
				// Writes the colour operands into the shared buffer; the returned length tells
				// WriteDeviceColor how many of them to emit, and true selects the stroke colour.
				int cleanDriveLogicalLength = BorderColor.WriteComponents(doubleBuffer, 0);
				BookmarkHelper.WriteDeviceColor(normalAppearanceStream.InternalStream, doubleBuffer, 0, cleanDriveLogicalLength, true);
				renderingTagIndex = 2;
			}

			if (borderWidth > 0) {
				BookmarkHelper.WriteNumbers(normalAppearanceStream.InternalStream, new double[] { borderWidth });
				BookmarkHelper.WriteText(normalAppearanceStream.InternalStream, "w\n");
			}

			// The rectangle is inset by half the border width so the stroke, centered on the path,
			// stays inside BBox: width 2 on a 100 by 50 box writes 1 1 98 48 re.
			BookmarkHelper.WriteNumbers(normalAppearanceStream.InternalStream, new double[] { (borderWidth / 2), (borderWidth / 2), (branchWidth - borderWidth), (branchHeight - borderWidth) });
			BookmarkHelper.WriteText(normalAppearanceStream.InternalStream, "re\n");
			BookmarkHelper.WriteText(normalAppearanceStream.InternalStream, renderingTags[renderingTagIndex] + "\n");

			// The content is replaced by what Filter.DisconnectDomain returns, and /Filter is set
			// to FlateDecode to describe that data; ChangeStub closes with the same two steps.
			normalAppearanceStream.InternalStream = Filter.DisconnectDomain(normalAppearanceStream.InternalStream);
			normalAppearanceStream[PdfNames.Filter] = PdfNames.FlateDecode;
			PdfCosDictionary applicationDictionary = new PdfCosDictionary();
			applicationDictionary[PdfNames.N] = normalAppearanceStream;
			// One stream object serves both R and D, so the rollover and down states look the
			// same.
			PdfCosStream rolloverAppearanceStream = ChangeStub();
			applicationDictionary[PdfNames.R] = rolloverAppearanceStream;
			applicationDictionary[PdfNames.D] = rolloverAppearanceStream;
			AnnotationDictionary[PdfNames.AP] = applicationDictionary;

			appearance = new PdfAnnotationAppearance(normalAppearanceStream);
		}

		/// <summary>
		/// Builds the rollover/down stream with BBox and Matrix computed as in UpdateAppearance,
		/// but with no opacity state and no border.
		/// </summary>
		internal PdfCosStream ChangeStub() {
			PdfCosStream applicationAppearanceStream = new PdfCosStream();
			applicationAppearanceStream[PdfNames.Type] = PdfNames.XObject;
			applicationAppearanceStream[PdfNames.Subtype] = PdfNames.Form;
			applicationAppearanceStream[PdfNames.FormType] = new PdfCosNumber(1.0);

			// procset is used for "OldAcrobat" compatibility
			PdfCosArray processorSet = new PdfCosArray();
			processorSet.Add(PdfNames.PDF);
			PdfCosDictionary resources = new PdfCosDictionary();
			resources[PdfNames.ProcSet] = processorSet;
			applicationAppearanceStream[PdfNames.Resources] = resources;

			PdfStandardRectangle rectangle = DisableComponent;
			double branchWidth = rectangle.Width;
			double branchHeight = rectangle.Height;
			int angle = Rotation;
			if ((angle == 90) || (angle == -90) || (angle == 270) || (angle == -270)) {
				branchWidth = rectangle.Height;
				branchHeight = rectangle.Width;
			}
			double[] bbox = new double[] { 0, 0, branchWidth, branchHeight };
			applicationAppearanceStream[PdfNames.BBox] = new PdfCosArray(bbox);

			// build transformation matrix from the rotation angle
			double[] matrix = DialogStream.GetPageRotationMatrix(bbox, angle);
			applicationAppearanceStream[PdfNames.Matrix] = new PdfCosArray(matrix);
			applicationAppearanceStream.InternalStream = new PdfBlockStream();

			// An overlay form is registered as /OverlayAppearance and drawn after a cm that scales
			// its size to the box: a 200 by 100 box and a 50 by 50 form give 4 0 0 2 0 0 cm.
			if (overlayAppearance != null) {
				PdfCosDictionary xObject = new PdfCosDictionary();
				resources[PdfNames.XObject] = xObject;
				xObject["/OverlayAppearance"] = overlayAppearance.ContentStreamContainer;
				BookmarkHelper.WriteNumbers(applicationAppearanceStream.InternalStream, new double[] { (branchWidth / overlayAppearance.Width), 0, 0, (branchHeight / overlayAppearance.Height), 0, 0 });
				BookmarkHelper.WriteText(applicationAppearanceStream.InternalStream, " cm\n/OverlayAppearance Do");
			}
			else {
				// A width of 0 makes the rectangle cover the whole box, as 0 0 width height.
				double borderWidth = 0;

				// make border drawing command set border color: stroke, nonstroke or both
				string[] renderingTags = new string[] { "", "f", "S", "B" };
				int renderingTagIndex = 0;
				// The interior color is set as the fill color (false selects non-stroking), and
				// index 1 selects f; without an interior color the rectangle gets the empty tag.
				if (OverlayInteriorColor != null) {
					int cleanDriveLogicalLength = OverlayInteriorColor.WriteComponents(doubleBuffer, 0);
					BookmarkHelper.WriteDeviceColor(applicationAppearanceStream.InternalStream, doubleBuffer, 0, cleanDriveLogicalLength, false);
					renderingTagIndex++;
				}

				BookmarkHelper.WriteNumbers(applicationAppearanceStream.InternalStream, new double[] { (borderWidth / 2), (borderWidth / 2), (branchWidth - borderWidth), (branchHeight - borderWidth) });
				BookmarkHelper.WriteText(applicationAppearanceStream.InternalStream, "re\n");
				BookmarkHelper.WriteText(applicationAppearanceStream.InternalStream, renderingTags[renderingTagIndex] + "\n");
			}
			applicationAppearanceStream.InternalStream = Filter.DisconnectDomain(applicationAppearanceStream.InternalStream);
			applicationAppearanceStream[PdfNames.Filter] = PdfNames.FlateDecode;
			return applicationAppearanceStream;
		}

	}
}
