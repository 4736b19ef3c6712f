/*
 * Lays out formatted text as lines. FormattedLine holds an ordered PdfFormattedBlockCollection:
 * its Height and Ascent are the largest RemoveFunction and ClearQueue among its blocks, and its
 * Width is the sum of their ConnectGroup. GetHorizontalOffset places a line using its Paragraph,
 * its first-line flag and the available width, so Paragraph must be set before it is called.
 * MergeBlocks joins neighbouring blocks that CloneDevice accepts through QuoteOutline, and
 * TrimTrailingWhitespace drops blank text blocks at the end. FormattedLineCollection sums the
 * heights of stacked lines, while CompositeTextBlock treats several text blocks as one, joining
 * their text and summing their widths.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;

namespace Mivoza.Pdf.NetStandard
{
	internal class FormattedLine
	{
		private PdfFormattedBlockCollection blocks;
		internal FormattedLine()
		{
			this.blocks = new PdfFormattedBlockCollection();
		}

		internal PdfFormattedBlockCollection Blocks
		{
			get
			{
				return this.blocks;
			}
		}

		internal double Height
		{
			get
			{
				// Starting at 0 gives an empty line a height of 0 and keeps negative block values
				// from winning.
				double height = 0.0;

				for (int i = 0; i < this.blocks.Count; i++)
				{
					height = Math.Max(height, this.blocks[i].RemoveFunction);
				}

				return height;
			}
		}

		internal double Ascent
		{
			get
			{
				double ascent = 0.0;

				for (int i = 0; i < this.blocks.Count; i++)
				{
					ascent = Math.Max(ascent, this.blocks[i].ClearQueue);
				}

				return ascent;
			}
		}

		internal double Width
		{
			get
			{
				double width = 0.0;

				for (int i = 0; i < this.blocks.Count; i++)
				{
					width += this.blocks[i].ConnectGroup;
				}

				return width;
			}
		}

		private bool isLastLine;
		internal bool IsLastLine
		{
			get
			{
				return this.isLastLine;
			}
			set
			{
				this.isLastLine = value;
			}
		}

		private bool isFirstLine;
		internal bool IsFirstLine
		{
			get
			{
				return this.isFirstLine;
			}
			set
			{
				this.isFirstLine = value;
			}
		}

		private bool endsWithLineBreak;
		internal bool EndsWithLineBreak
		{
			get
			{
				return this.endsWithLineBreak;
			}
			set
			{
				this.endsWithLineBreak = value;
			}
		}

		private PdfFormattedParagraph paragraph;
		internal PdfFormattedParagraph Paragraph
		{
			get
			{
				return this.paragraph;
			}
			set
			{
				this.paragraph = value;
			}
		}

		private double x;
		internal double X
		{
			get
			{
				return this.x;
			}
			set
			{
				this.x = value;
			}
		}

		private double y;
		internal double Y
		{
			get
			{
				return this.y;
			}
			set
			{
				this.y = value;
			}
		}

		internal static double GetHorizontalOffset(FormattedLine line, double width)
		{
			// The bullet's width shifts every line except the first. Worked: LeftIndentation 10,
			// RightIndentation 5, bullet 8 and width 200 give a later line contentWidth 177 and
			// offset 18; the first line gets contentWidth 185 and offset 10.
			var bulletWidth = line.Paragraph.Bullet == null || line.IsFirstLine ? 0.0 : line.Paragraph.Bullet.ConnectGroup;
			double contentWidth = width - line.Paragraph.LeftIndentation - line.Paragraph.RightIndentation - bulletWidth;
			double offset = line.Paragraph.LeftIndentation + bulletWidth;
			// A positive FirstLineIndent moves only the first line right. A negative one is a
			// hanging indent, applied by moving every other line right by its size, so -12 adds 12
			// to the later lines.
			if (line.IsFirstLine && line.Paragraph.FirstLineIndent >= 0.0)
			{
				offset += line.Paragraph.FirstLineIndent;
			}

			if (!line.IsFirstLine && line.Paragraph.FirstLineIndent < 0.0)
			{
				offset -= line.Paragraph.FirstLineIndent;
			}

			if (line.Paragraph.HorizontalAlign == PdfStringHorizontalAlign.Center)
			{
				// Centering splits the spare room: with contentWidth 177 and line width 77, the
				// offset grows by 50.
				offset += ((contentWidth - line.Width) / 2.0);
			}
			else if (line.Paragraph.HorizontalAlign == PdfStringHorizontalAlign.Right)
			{
				// Right alignment ends the line at offset + contentWidth; a line wider than
				// contentWidth gets a smaller offset, possibly below the indentation.
				offset = offset + contentWidth - line.Width;
			}

			return offset;
		}

		internal void MergeBlocks()
		{
			int current = 0;
			// next moves only through removal: after a merge, the following block slides into
			// index next and is tested against the enlarged current block, so blocks A, B and C
			// that all merge collapse into one.
			for (int next = 1; next < this.blocks.Count;)
			{
				if (this.blocks[current].CloneDevice(this.blocks[next]))
				{
					this.blocks[current].QuoteOutline(this.blocks[next]);
					this.blocks.RemoveAt(next);
				}
				else
				{
					current++;
					next = current + 1;
				}
			}
		}

		internal void TrimTrailingWhitespace()
		{
			// Walks back from the end, removing text blocks that hold only blanks or line breaks,
			// until a block with visible text is trimmed and the loop stops.
			for (int i = this.blocks.Count - 1; i >= 0; i--)
			{
				// Non-text blocks are skipped without stopping the walk, so text blocks before
				// them can still be trimmed or removed.
				var textBlock = this.blocks[i] as PdfFormattedTextBlock;
				if (textBlock != null)
				{
					string trimmedText = textBlock.Text.TrimEnd(' ', '\r', '\n', '\t');
					if (trimmedText == "")
					{
						// Index 0 is never removed, even when blank, so the line keeps its first
						// block; that block's text is left untrimmed.
						if (i > 0)
						{
							this.blocks.RemoveAt(i);
						}
					}
					else
					{
						textBlock.Text = trimmedText;
						break;
					}
				}
			}
		}
	}

	internal class FormattedLineCollection : System.Collections.ObjectModel.Collection<FormattedLine>
	{
		internal FormattedLineCollection()
		{
		}

		internal double Height
		{
			get
			{
				double height = 0.0;

				for (int i = 0; i < this.Count; i++)
				{
					// Lines are stacked with no spacing between them, so the total is the plain
					// sum of each line's tallest block.
					height += this[i].Height;
				}

				return height;
			}
		}
	}

	internal class CompositeTextBlock : PdfFormattedBlock
	{
		private List<PdfFormattedTextBlock> textBlocks;

		internal CompositeTextBlock()
		{
			this.textBlocks = new List<PdfFormattedTextBlock>();
		}

		internal List<PdfFormattedTextBlock> TextBlocks
		{
			get
			{
				return this.textBlocks;
			}
		}

		internal string Text
		{
			get
			{
				// A single block's text is returned as is; with no blocks, the result is the empty
				// string.
				string text = "";

				if (this.textBlocks.Count == 1)
				{
					text = this.textBlocks[0].Text;
				}
				else
				{
					for (int i = 0; i < this.textBlocks.Count; i++)
					{
						text += this.textBlocks[i].Text;
					}
				}

				return text;
			}
		}

		internal override double Width
		{
			get
			{
				double width = 0.0;

				for (int i = 0; i < this.textBlocks.Count; i++)
				{
					// Sums the ConnectGroup of the member text blocks, the same quantity that
					// FormattedLine.Width adds for each block.
					width += this.textBlocks[i].ConnectGroup;
				}

				return width;
			}
		}

		public virtual string GetText()
		{
			return Text;
		}

	}
}
