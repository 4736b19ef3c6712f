/*
 * Represents the operator that selects a stroke colour space by resource name. When a colour-space
 * object is assigned, Write also registers it in the content stream container's resources. Write
 * emits the name and then the operator. After that, it creates any missing Resources or ColorSpace
 * dictionary and stores the colour space under that name. Registration depends on isDirty, which
 * only the ColorSpace setter changes.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetStrokeColorSpaceOperator : PdfContentStreamOperator
	{
		public PdfSetStrokeColorSpaceOperator()
			: base(PdfContentStreamOperatorType.SetStrokeColorSpace)
		{

		}

		public PdfSetStrokeColorSpaceOperator(PdfCosName colorSpaceID)
			: base(PdfContentStreamOperatorType.SetStrokeColorSpace)
		{
			this.colorSpaceID = colorSpaceID;
		}

		/// <summary>
		/// Sets cs directly and leaves isDirty false. A colour space given here is not registered
		/// by Write unless ColorSpace is later assigned a different instance.
		/// </summary>
		internal PdfSetStrokeColorSpaceOperator(PdfCosName colorSpaceID, PdfColorSpace userSpace)
			: this(colorSpaceID)
		{
			this.cs = userSpace;
		}
		public PdfCosName ColorSpaceID
		{
			get
			{
				return colorSpaceID;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("ColorSpaceID");
				}

				colorSpaceID = value;
			}
		}

		public PdfColorSpace ColorSpace
		{
			get
			{
				return cs;
			}
			set
			{
				// Compares references. Setting A twice leaves isDirty false after the second call,
				// and setting null over A marks it dirty but nothing is registered.
				isDirty = !Object.ReferenceEquals(value, cs);
				cs = value;
			}
		}

		PdfCosName colorSpaceID;
		PdfColorSpace cs;
		bool isDirty;

		internal override void Write(Stream os)
		{
			// Without a name, Write emits nothing and registers no resource.
			if (colorSpaceID != null)
			{
				BookmarkHelper.WriteText(os, colorSpaceID.Value);
				os.WriteByte((byte)' ');
				base.Write(os);

				if (isDirty && cs != null)
				{
					if (Context != null)
					{
						PdfCosDictionary pageResources = null;
						pageResources = (Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary);

						// A missing Resources entry, or one that is not a dictionary, is replaced
						// with a new empty dictionary.
						if (pageResources == null)
						{
							pageResources = new PdfCosDictionary();
							Context.ContentStreamContainer[PdfNames.Resources] = pageResources;
						}

						PdfCosDictionary colorSpacesDictionary = (pageResources[PdfNames.ColorSpace] as PdfCosDictionary);

						if (colorSpacesDictionary == null)
						{
							colorSpacesDictionary = new PdfCosDictionary();
							pageResources[PdfNames.ColorSpace] = colorSpacesDictionary;
						}

						// isDirty stays set after this, so each later Write repeats the assignment
						// under the same name.
						colorSpacesDictionary[colorSpaceID] = cs.CosColorSpace;
					}
				}
			}
		}
	}
}
