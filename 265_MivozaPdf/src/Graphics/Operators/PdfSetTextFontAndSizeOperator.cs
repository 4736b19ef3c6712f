/*
 * Represents the operator that selects a font resource by name together with a size. When a font
 * object has been assigned, Write also registers its font dictionary in the container's resources.
 * Write emits the name, the size and the operator. After that, it creates any missing Resources or
 * Font dictionary and stores the font under the same name. Registration depends on isDirty, which
 * only the Font setter changes.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetTextFontAndSizeOperator : PdfContentStreamOperator
	{
		public PdfSetTextFontAndSizeOperator()
			: base(PdfContentStreamOperatorType.SetTextFontAndSize)
		{

		}
		public PdfSetTextFontAndSizeOperator(PdfCosName fontID, Double fontSize)
			: base(PdfContentStreamOperatorType.SetTextFontAndSize)
		{
			this.font = fontID;
			this.fontSize = fontSize;
		}

		/// <summary>
		/// Sets the font object directly and leaves isDirty false. It is not registered by Write
		/// unless Font is later assigned a different instance.
		/// </summary>
		internal PdfSetTextFontAndSizeOperator(PdfCosName fontID, Double fontSize, PdfFont fontObject)
			: this(fontID, fontSize)
		{
			this.fo = fontObject;
		}
		public PdfCosName FontID
		{
			get
			{
				return font;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("FontID");
				}
				font = value;
			}
		}

		public Double FontSize
		{
			get
			{
				return fontSize;
			}
			set
			{
				fontSize = value;
			}
		}

		public PdfFont Font
		{
			get
			{
				return fo;
			}
			set
			{
				// Compares references. Assigning font A twice leaves isDirty false after the
				// second call, and assigning null over A sets it true but registers nothing.
				isDirty = !Object.ReferenceEquals(value, fo);
				fo = value;
			}
		}

		PdfCosName font;
		Double fontSize;
		PdfFont fo;
		bool isDirty;

		internal override void Write(Stream os)
		{
			// Without a font name, nothing is written, not even the size or the operator.
			if (font != null)
			{
				BookmarkHelper.WriteText(os, font.Value);
				os.WriteByte((byte)' ');
				// The size is written unvalidated after the name, so the order on output is name,
				// size, operator.
				BookmarkHelper.WriteNumbers(os, new Double[] { fontSize });
				base.Write(os);

				if (isDirty && fo != null)
				{

					if (Context != null)
					{
						PdfCosDictionary pageResources = null;
						pageResources = (Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary);

						// A missing Resources entry, or one that is not a dictionary, is replaced
						// by a new empty dictionary.
						if (pageResources == null)
						{
							pageResources = new PdfCosDictionary();
							Context.ContentStreamContainer[PdfNames.Resources] = pageResources;
						}

						PdfCosDictionary fontsDictionary = (pageResources[PdfNames.Font] as PdfCosDictionary);

						if (fontsDictionary == null)
						{
							fontsDictionary = new PdfCosDictionary();
							pageResources[PdfNames.Font] = fontsDictionary;
						}


						// isDirty is not cleared, so each Write of a dirty operator assigns this
						// entry again under the same name.
						fontsDictionary[font] = fo.FontDictionary;
					}
				}
			}
		}
	}
}
