using System.Linq;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents word extracted from text. 
	/// </summary>
	public class PdfTextWord
	{
		/// <summary>
		/// The text is fixed at construction and is not rebuilt from TextFragments.
		/// </summary>
		internal PdfTextWord(string text)
		{
			this._text = text;
		}

		private string _text;

		/// <summary>
		/// Gets the text value.
		/// </summary>
		/// <value>Text value.</value>
		public string Text
		{
			get
			{
				return this._text;
			}
		}


		private PdfTextFragmentCollection _textFragments;

		/// <summary>
		/// Gets the text fragments in word.
		/// </summary>
		/// <value>Collection of text fragments.</value>
		public PdfTextFragmentCollection TextFragments
		{
			get
			{
				return this._textFragments;
			}

			internal set
			{
				this._textFragments = value;
			}
		}

		private PdfPoint[] _wordCorners;

		/// <summary>
		/// Gets the ordered corners of word.
		/// </summary>
		/// <value>Fragment corners.</value>
		public PdfPoint[] WordCorners
		{
			get
			{
				if (this._wordCorners == null)
				{
					// Cached on first access from the first and last fragments, and needs at least
					// one fragment; the corners are copies, so changing them does not affect the
					// fragments.
					this._wordCorners = new PdfPoint[4];

					this._wordCorners[0] = new PdfPoint(this._textFragments[0].FragmentCorners[0]);

					this._wordCorners[3] = new PdfPoint(this._textFragments[0].FragmentCorners[3]);

					this._wordCorners[1] = new PdfPoint(this._textFragments[this._textFragments.Count - 1].FragmentCorners[1]);

					this._wordCorners[2] = new PdfPoint(this._textFragments[this._textFragments.Count - 1].FragmentCorners[2]);
				}

				return this._wordCorners;
			}
		}

		private PdfPoint[] _typographicWordCorners;

		/// <summary>
		/// Gets the ordered typographic corners of word.
		/// </summary>
		/// <value>Fragment corners.</value>
		public PdfPoint[] TypographicWordCorners
		{
			get
			{
				if (this._typographicWordCorners == null)
				{
					this._typographicWordCorners = new PdfPoint[4];

					this._typographicWordCorners[0] = new PdfPoint(this._textFragments[0].TypographicFragmentCorners[0]);

					this._typographicWordCorners[3] = new PdfPoint(this._textFragments[0].TypographicFragmentCorners[3]);

					this._typographicWordCorners[1] = new PdfPoint(this._textFragments[this._textFragments.Count - 1].TypographicFragmentCorners[1]);

					this._typographicWordCorners[2] = new PdfPoint(this._textFragments[this._textFragments.Count - 1].TypographicFragmentCorners[2]);
				}

				return this._typographicWordCorners;
			}
		}

		/// <summary>
		/// Returns text in the word
		/// </summary>
		/// <returns>Text in the word</returns>
		public override string ToString()
		{
			return this._text;
		}
	}
}
