/*
 * Represents a line of extracted text assembled from its fragments. LineCorners and
 * TypographicLineCorners take the left edge from the first fragment and the right edge from the
 * last, building the four points once on first read and caching them. Text stays null until
 * CreateText joins the fragment texts, inserting spaces where fragments are far apart.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents line of a content text.
	/// </summary>
	public partial class PdfTextLine
	{
		internal PdfTextLine()
		{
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
		/// Gets the text fragments in line.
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

		private PdfPoint[] _lineCorners;

		/// <summary>
		/// Gets the ordered corners of line.
		/// </summary>
		/// <value>Fragment corners.</value>
		public PdfPoint[] LineCorners
		{
			get
			{
				// Built once, so later changes to TextFragments are not reflected, and the
				// collection must hold at least one fragment when this is first read.
				if (this._lineCorners == null)
				{
					this._lineCorners = new PdfPoint[4];

					this._lineCorners[0] = new PdfPoint(this._textFragments[0].FragmentCorners[0]);

					this._lineCorners[3] = new PdfPoint(this._textFragments[0].FragmentCorners[3]);

					this._lineCorners[1] = new PdfPoint(this._textFragments[this._textFragments.Count - 1].FragmentCorners[1]);

					this._lineCorners[2] = new PdfPoint(this._textFragments[this._textFragments.Count - 1].FragmentCorners[2]);
				}

				return this._lineCorners;
			}
		}

		private PdfPoint[] _typographicLineCorners;

		/// <summary>
		/// Gets the ordered typographic corners of line.
		/// </summary>
		/// <value>Fragment corners.</value>
		public PdfPoint[] TypographicLineCorners
		{
			get
			{
				// Same first/last construction as LineCorners, from the typographic fragment
				// corners.
				if (this._typographicLineCorners == null)
				{
					this._typographicLineCorners = new PdfPoint[4];

					this._typographicLineCorners[0] = new PdfPoint(this._textFragments[0].TypographicFragmentCorners[0]);

					this._typographicLineCorners[3] = new PdfPoint(this._textFragments[0].TypographicFragmentCorners[3]);

					this._typographicLineCorners[1] = new PdfPoint(this._textFragments[this._textFragments.Count - 1].TypographicFragmentCorners[1]);

					this._typographicLineCorners[2] = new PdfPoint(this._textFragments[this._textFragments.Count - 1].TypographicFragmentCorners[2]);
				}

				return this._typographicLineCorners;
			}
		}

		/// <summary>
		/// Returns text in the line
		/// </summary>
		/// <returns>Text in the line</returns>
		public override string ToString()
		{
			return this._text;
		}

		internal void CreateText(double threshold)
		{
			StringBuilder stringBuilder = new StringBuilder();

			if (this._textFragments.Count > 0)
			{
				stringBuilder.Append(this._textFragments[0].Text);
			}

			for (int textFragmentIndex = 1; textFragmentIndex < this._textFragments.Count; textFragmentIndex++)
			{
				// The gap is the absolute X distance from the previous fragment's corner 2 to this
				// fragment's corner 0, compared against threshold times this fragment's
				// transformed font size.
				double threshold1 = System.Math.Abs(this._textFragments[textFragmentIndex].FragmentCorners[0].X - this._textFragments[textFragmentIndex - 1].FragmentCorners[2].X);

				double threshold2 = this._textFragments[textFragmentIndex].TransformedFontSize * threshold;

				// Example: threshold 0.2 and size 10 give a limit of 2; a gap of 3 adds one space
				// unless this fragment's text already starts with one, and an empty text still
				// gets the space.
				if (threshold1 > threshold2)
				{
					if (this._textFragments[textFragmentIndex].Text.Length == 0 || (this._textFragments[textFragmentIndex].Text[0] != ' '))
					{
						stringBuilder.Append(" ");
					}
				}

				stringBuilder.Append(this._textFragments[textFragmentIndex].Text);
			}

			this._text = stringBuilder.ToString();
		}
	}
}
