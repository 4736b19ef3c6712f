/*
 * Wraps a PDF stream as a form XObject that is drawn on through a PdfGraphics object. Two
 * constructors build a new stream with Type, Subtype, a BBox of 0,0,width,height, a Resources
 * dictionary holding a ProcSet array, and a new content buffer set up by SetYDownCoordinateSystem;
 * the third adopts an existing stream, keeps its content and wraps any Group entry. The graphics
 * object's SortGroup is this same stream, so whatever it draws lands in this form's content.
 * Measure, PointData, TransparencyGroup and Matrix write through to the stream dictionary, while
 * StructureElement lives only in its field.
 */
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.NETStandard;
using Mivoza.Pdf.Spatial;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents a PDF Form X-Object
	/// </summary>
	public class PdfFormXObject : PdfContentStreamContainer
	{
		#region Private Fields

		/// <summary>
		/// Drawing surface; every constructor sets its SortGroup to this form's own stream.
		/// </summary>
		private PdfGraphics graphics;
		/// <summary>
		/// These three hold the wrappers last assigned through their properties, whose setters also
		/// write the matching dictionary entry.
		/// </summary>
		private PdfMeasure measure;
		private PdfPointData pointData;
		/// <summary>
		/// Filled from an existing Group entry by the stream constructor, otherwise only through
		/// TransparencyGroup.
		/// </summary>
		private PdfGroupXObject transparencyGroup;
		/// <summary>
		/// Kept only in this field; nothing in this class writes it to the stream dictionary.
		/// </summary>
		private PdfStructureElement structureElement;

		#endregion

		/// <summary>
		/// Creates instance of PdfFormXObject
		/// </summary>
		public PdfFormXObject(double width, double height)
			: base(new PdfCosStream())
		{
			contentStreamContainer[PdfNames.Type] = PdfNames.XObject;
			contentStreamContainer[PdfNames.Subtype] = PdfNames.Form;
			// The box starts at the origin, so Width and Height read back exactly the given
			// values: width 200 and height 100 give [0 0 200 100].
			PdfCosArray bbox = new PdfCosArray(new double[] { 0, 0, width, height });
			contentStreamContainer[PdfNames.BBox] = bbox;
			PdfCosArray procSets = new PdfCosArray();
			procSets.Add(new PdfCosName("/PDF"));
			procSets.Add(new PdfCosName("/Text"));
			procSets.Add(new PdfCosName("/ImageB"));
			procSets.Add(new PdfCosName("/ImageC"));
			PdfCosDictionary procSet = new PdfCosDictionary();
			procSet[PdfNames.ProcSet] = procSets;
			contentStreamContainer[PdfNames.Resources] = procSet;
            graphics = new PdfGraphics(this);
            // SortGroup must be set first, because the following step reaches the stream through
            // it to attach the new content buffer.
            graphics.SortGroup = (contentStreamContainer as PdfCosStream);
            graphics.SortGroup.InternalStream = new PdfBlockStream();
            DialogStream.SetYDownCoordinateSystem(graphics.SortGroup.InternalStream, 0, 0, width, height, 0);
		}

		/// <summary>
		/// Creates instance of PdfFormXObject
		/// </summary>
		/// <param name="cosFormXObject">Cos stream object.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfFormXObject(PdfCosStream cosFormXObject)
			: base(cosFormXObject)
		{
			// Subtype is forced to Form; Type, BBox and the existing content are left as they are.
			contentStreamContainer[PdfNames.Subtype] = PdfNames.Form;
			graphics = new PdfGraphics(this);
			// No new content buffer is assigned here, so the adopted stream keeps its current
			// content.
			graphics.SortGroup = (contentStreamContainer as PdfCosStream);
			// A Group entry that is not a dictionary is ignored and TransparencyGroup stays null.
			PdfCosDictionary group = contentStreamContainer[PdfNames.Group] as PdfCosDictionary;
			if (group != null)
			{
				// BatchBuildIcon returns a PdfTransparencyGroup when the group's S entry is
				// /Transparency, otherwise a plain PdfGroupXObject.
				transparencyGroup = PdfGroupXObject.BatchBuildIcon(group);
			}
		}

		/// <summary>
		/// Creates instance of PdfFormXObject
		/// </summary>
		internal PdfFormXObject(PdfImage image)
			: base(new PdfCosStream())
		{
			contentStreamContainer[PdfNames.Type] = PdfNames.XObject;
			contentStreamContainer[PdfNames.Subtype] = PdfNames.Form;
			// The box is sized from LogicalWidth and LogicalHeight whatever the orientation, so
			// the rotated cases below draw into the same w by h box.
			var w = image.LogicalWidth;
			var h = image.LogicalHeight;
			PdfCosArray bbox = new PdfCosArray(new double[] { 0, 0, w, h });
			contentStreamContainer[PdfNames.BBox] = bbox;
			PdfCosArray procSets = new PdfCosArray();
			procSets.Add(new PdfCosName("/PDF"));
			procSets.Add(new PdfCosName("/Text"));
			procSets.Add(new PdfCosName("/ImageB"));
			procSets.Add(new PdfCosName("/ImageC"));
			PdfCosDictionary procSet = new PdfCosDictionary();
			procSet[PdfNames.ProcSet] = procSets;
			contentStreamContainer[PdfNames.Resources] = procSet;
			graphics = new PdfGraphics(this);
			graphics.SortGroup = (contentStreamContainer as PdfCosStream);
			graphics.SortGroup.InternalStream = new PdfBlockStream();
			DialogStream.SetYDownCoordinateSystem(graphics.SortGroup.InternalStream, 0, 0, w, h, 0);
			// The original orientation is saved and the image is drawn as TopLeft, so only the
			// arguments chosen by the switch turn or flip it; the saved value is put back
			// afterwards.
			var orientation = image.Orientation;
			image.Orientation = PdfImageOrientation.TopLeft;
			// Each case picks an anchor point, a drawn size, a rotation in degrees and an optional
			// horizontal flip; for RightTop with w 300 and h 200 the image is drawn at (300, 0),
			// sized 200 by 300, turned -90 degrees.
			switch (orientation)
			{
				case PdfImageOrientation.TopLeft:
					graphics.DrawImage(image, 0, 0, w, h);
					break;
				case PdfImageOrientation.TopRight:
					graphics.DrawImage(image, 0, 0, w, h, 0, PdfFlipDirection.HorizontalFlip);
					break;
				case PdfImageOrientation.BottomRight:
					graphics.DrawImage(image, w, h, w, h, 180);
					break;
				case PdfImageOrientation.BottomLeft:
					graphics.DrawImage(image, w, h, w, h, 180, PdfFlipDirection.HorizontalFlip);
					break;
				case PdfImageOrientation.LeftTop:
					graphics.DrawImage(image, w, 0, w, h, -90, PdfFlipDirection.HorizontalFlip);
					break;
				case PdfImageOrientation.RightTop:
					graphics.DrawImage(image, w, 0, h, w, -90);
					break;
				case PdfImageOrientation.RightBottom:
					graphics.DrawImage(image, 0, h, w, h, 90, PdfFlipDirection.HorizontalFlip);
					break;
				case PdfImageOrientation.LeftBottom:
					graphics.DrawImage(image, 0, h, h, w, 90);
					break;
				// Any other value is drawn without turning or flipping, the same as TopLeft.
				default:
					graphics.DrawImage(image, 0, 0, w, h);
					break;
			}
			image.Orientation = orientation;
		}

		/// <summary>
		/// Adds a translation by Height and then a y flip; together they map (x, y) to (x, Height −
		/// y), so with Height 100 a point at y 10 ends up at 90.
		/// </summary>
		internal override void PrepareContentStream()
		{
            DialogStream.ConcatMatrix(graphics.SortGroup.InternalStream, 1, 0, 0, 1, 0, Height);
            DialogStream.ConcatMatrix(graphics.SortGroup.InternalStream, 1, 0, 0, -1, 0, 0);
		}

		/// <summary>
		/// Rebuilds the y-down set-up from whatever BBox holds at this time, passing its four
		/// entries in their stored order; BBox must be present as an array.
		/// </summary>
		internal override void FinalizeContentStream()
		{
			PdfCosArray bbox = contentStreamContainer[PdfNames.BBox] as PdfCosArray;
			var w1 = bbox.GetElementAsNumber(0);
			var h1 = bbox.GetElementAsNumber(1);
			var w2 = bbox.GetElementAsNumber(2);
			var h2 = bbox.GetElementAsNumber(3);
            DialogStream.SetYDownCoordinateSystem(graphics.SortGroup.InternalStream, w1, h1, w2, h2,0);
		}

		/// <summary>
		/// Looks up the Resources Properties entry whose key equals name and wraps it only if it is
		/// a dictionary container with Type /OCG; missing Resources or Properties, no matching key,
		/// or another Type gives null. Each call builds a new PdfOptionalContentGroup with
		/// DefaultState set to On.
		/// </summary>
		internal override PdfOptionalContentGroup GetOptionalContentGroup(string name)
		{
			PdfOptionalContentGroup group = null;
			PdfCosDictionary resources = ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			if (resources != null)
			{
				PdfCosDictionary properties = resources[PdfNames.Properties] as PdfCosDictionary;
				if (properties != null)
				{
					foreach (var key in properties.Keys)
					{
						if (key == name)
						{
							PdfCosDictionaryContainer dictionary = properties[key] as PdfCosDictionaryContainer;
							if (dictionary != null)
							{
								if (dictionary.GetKeyValueAsString(PdfNames.Type, "") == "/OCG")
								{
									group = new PdfOptionalContentGroup(dictionary);
									group.DefaultState = PdfOptionalContentGroupDefaultState.On;
								}
							}
						}
					}
				}
			}
			return group;
		}

        /// <summary>
        /// Gets the Cos Dictionary for this PdfFormXObject.
        /// </summary>
        public PdfCosDictionary CosDictionary
        {
            // Returns the stream itself, so changes made through it alter this form directly.
            get{return contentStreamContainer;}
        }

		/// <summary>
		/// Gets the width of form object in points.
		/// </summary>
		public virtual double Width
		{
			get
			{
				// BBox must be present as an array; width is right minus left, so [10 20 110 220]
				// gives 100.
				PdfCosArray cosBBox = contentStreamContainer[PdfNames.BBox] as PdfCosArray;
				var left = cosBBox.GetElementAsNumber(0);
				return cosBBox.GetElementAsNumber(2) - left;
			}
		}

		/// <summary>
		/// Gets the height of form object in points.
		/// </summary>
		public virtual double Height
		{
			get
			{
				// Height is top minus bottom, so [10 20 110 220] gives 200.
				PdfCosArray cosBBox = contentStreamContainer[PdfNames.BBox] as PdfCosArray;
				var bottom = cosBBox.GetElementAsNumber(1);
				return cosBBox.GetElementAsNumber(3) - bottom;
			}
		}

		/// <summary>
		/// Gets object graphics.
		/// </summary>
		public PdfGraphics Graphics
		{
			get
			{
				return graphics;
			}
		}

		/// <summary>
		/// Gets or sets <see cref="Mivoza.Pdf.Spatial.PdfMeasure">PdfMeasure</see> of this PdfFormXObject.
		/// </summary>
		public PdfMeasure Measure
		{
			get
			{
				return measure;
			}
			set
			{
				measure = value;
				if (measure != null)
				{
					// The wrapper's EnableBookmark value is what is stored under Measure;
					// assigning null writes null to the key instead.
					contentStreamContainer[PdfNames.Measure] = measure.EnableBookmark;
				}
				else
				{
					contentStreamContainer[PdfNames.Measure] = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets <see cref="Mivoza.Pdf.Spatial.PdfPointData">PdfPointData</see> of this PdfFormXObject.
		/// </summary>
		public PdfPointData PointData
		{
			get
			{
				return pointData;
			}
			set
			{
				pointData = value;
				if (pointData != null)
				{
					// The wrapper's SortCommand value is what is stored under PtData.
					contentStreamContainer[PdfNames.PtData] = pointData.SortCommand;
				}
				else
				{
					contentStreamContainer[PdfNames.PtData] = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets <see cref="PdfGroupXObject">PdfGroupXObject</see> of this PdfFormXObject.
		/// </summary>
		public PdfGroupXObject TransparencyGroup
		{
			get
			{
				return transparencyGroup;
			}
			set
			{
				transparencyGroup = value;
				if (transparencyGroup != null)
				{
					// Stores the group's own dictionary, so later changes to that dictionary show
					// up in this form.
					contentStreamContainer[PdfNames.Group] = transparencyGroup.CosDictionary;
				}
				else
				{
					contentStreamContainer[PdfNames.Group] = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="PdfMatrix">PdfMatrix</see> for this PdfFormXObject.
		/// </summary>
		public PdfMatrix Matrix
		{
			get
			{
				// Gives null unless Matrix is an array of exactly six entries.
				PdfMatrix Matrix = null;
				PdfCosArray cosMatrix = contentStreamContainer[PdfNames.Matrix] as PdfCosArray;
				if (cosMatrix != null)
				{
					if (cosMatrix.Length == 6)
					{
						Matrix = new PdfMatrix(cosMatrix.UnregisterDirectory());
					}
				}
				return Matrix;
			}
			set
			{
				if (value != null)
				{
					// Entries are written as M11, M12, M21, M22, TX, TY, the a b c d e f layout of
					// a PDF matrix.
					contentStreamContainer[PdfNames.Matrix] = new PdfCosArray(new double[] { value.M11, value.M12, value.M21, value.M22, value.TX, value.TY });
				}
				else
				{
					contentStreamContainer[PdfNames.Matrix] = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets <see cref="Mivoza.Pdf.LogicalStructure.PdfStructureElement">PdfStructureElement</see> of this PdfFormXObject.
		/// </summary>
		public PdfStructureElement StructureElement
		{
			get
			{
				return structureElement;
			}
			set
			{
				structureElement = value;
			}
		}
	}
}
