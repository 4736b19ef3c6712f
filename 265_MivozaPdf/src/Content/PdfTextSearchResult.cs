using System;
using System.Linq;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents a text search result in a PDF content stream.
	/// </summary>
	public class PdfTextSearchResult
	{
		internal PdfTextSearchResult(string text)
		{
			this._text = text;
		}

		private string _text;

		/// <summary>
		/// Gets the text in search result.
		/// </summary>
		/// <value>Text.</value>
		public string Text
		{
			get
			{
				return this._text;
			}
		}


		private PdfTextFragmentCollection _textFragments;

		/// <summary>
		/// Gets the text fragments of search result.
		/// </summary>
		/// <value>Text fragments.</value>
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

		/// <summary>
		/// Gets the visual bounds of text search result.
		/// </summary>
		/// <value>The visual bounds.</value>
		public PdfVisualRectangle VisualBounds
		{
			get
			{
				// Needs at least one fragment. The box covers the first fragment's left corners
				// and the last fragment's right corners only, so middle fragments that stick out
				// above or below are not included.
				PdfPoint topLeft = this._textFragments[0].FragmentCorners[0];

				PdfPoint topRight = this._textFragments[this._textFragments.Count - 1].FragmentCorners[1];

				PdfPoint bottomRight = this._textFragments[this._textFragments.Count - 1].FragmentCorners[2];

				PdfPoint bottomLeft = this._textFragments[0].FragmentCorners[3];


				var boundLeft = Math.Min(Math.Min(topLeft.X, topRight.X), Math.Min(bottomRight.X, bottomLeft.X));

				var boundBottom = Math.Min(Math.Min(topLeft.Y, topRight.Y), Math.Min(bottomRight.Y, bottomLeft.Y));

				var boundRight = Math.Max(Math.Max(topLeft.X, topRight.X), Math.Max(bottomRight.X, bottomLeft.X));

				var boundTop = Math.Max(Math.Max(topLeft.Y, topRight.Y), Math.Max(bottomRight.Y, bottomLeft.Y));


				return new PdfVisualRectangle(boundLeft, boundBottom, boundRight - boundLeft, boundTop - boundBottom);
			}
		}

		/// <summary>
		/// Returns text in the search result
		/// </summary>
		/// <returns>Text in the search result</returns>
		public override string ToString()
		{
			return this._text;
		}
	}
}
