using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Represents a PDF page labeling range.
	/// </summary>
	public class PdfPageLabelingRange
	{
		private PdfCosDictionary _pageLabelingDictionary;

		/// <summary>
		/// This value is held only in memory; the collection writes it as the key in /Nums.
		/// </summary>
		private int _documentPageNumber;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPageLabelingRange"/> class.
		/// </summary>
		public PdfPageLabelingRange()
		{
			// The defaults are an Arabic style, starting at 1, with no prefix, from page 0.
			_pageLabelingDictionary = new PdfCosDictionary();

			this.DocumentPageNumber = 0;
			this.LabelPageNumber = 1;
			this.Prefix = "";
			this.PageLabelNumberStyle = PdfPageLabelNumberStyle.Arabic;
		}

		internal PdfPageLabelingRange(PdfCosDictionary pageLabelingDictionary)
		{
			_pageLabelingDictionary = pageLabelingDictionary;
		}

		internal PdfCosDictionary CosDictionary
		{
			get { return _pageLabelingDictionary; }
			set { _pageLabelingDictionary = value; }
		}

		/// <summary>
		/// Gets or sets the document page number.
		/// </summary>
		public int DocumentPageNumber
		{
			get
			{
				return _documentPageNumber;
			}

			set
			{
				_documentPageNumber = value;
			}
		}

		/// <summary>
		/// Gets or sets the label page number.
		/// </summary>
		public int LabelPageNumber
		{
			get
			{
				// If /St is absent, the range reads as starting at 1.
				return _pageLabelingDictionary.GetValueOrDefault("/St", 1);
			}

			set
			{
				_pageLabelingDictionary[PdfNames.St] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets or sets the page labeling prefix.
		/// </summary>
		public string Prefix
		{
			get
			{
				return _pageLabelingDictionary.GetValueOrDefault("/P", "");
			}

			set
			{
				_pageLabelingDictionary[PdfNames.P] = new PdfCosString(value);
			}
		}

		/// <summary>
		/// Gets or sets the page label number style.
		/// </summary>
		public PdfPageLabelNumberStyle PageLabelNumberStyle
		{
			get
			{
				PdfPageLabelNumberStyle style = PdfPageLabelNumberStyle.None;

				// A missing or unrecognised /S reads as None.
				string s = _pageLabelingDictionary.GetValueOrDefault("/S", "");

				switch (s)
				{
					case "/D":
						style = PdfPageLabelNumberStyle.Arabic;
						break;

					case "/R":
						style = PdfPageLabelNumberStyle.UppercaseRoman;
						break;

					case "/r":
						style = PdfPageLabelNumberStyle.LowercaseRoman;
						break;

					case "/A":
						style = PdfPageLabelNumberStyle.UppercaseLetter;
						break;

					case "/a":
						style = PdfPageLabelNumberStyle.LowercaseLetter;
						break;
				}

				return style;
			}

			set
			{
				// A style with no mapping here, such as None, writes an empty name.
				string s = "";

				switch (value)
				{
					case PdfPageLabelNumberStyle.Arabic:
						s = "/D";
						break;

					case PdfPageLabelNumberStyle.UppercaseRoman:
						s = "/R";
						break;

					case PdfPageLabelNumberStyle.LowercaseRoman:
						s = "/r";
						break;

					case PdfPageLabelNumberStyle.UppercaseLetter:
						s = "/A";
						break;

					case PdfPageLabelNumberStyle.LowercaseLetter:
						s = "/a";
						break;
				}

				_pageLabelingDictionary[PdfNames.S] = new PdfCosName(s);
			}
		}
	}
}
