/*
 * Rebuilds a PDF page's text in reading order and records each fragment's character offset in the
 * result. Fragments are grouped into lines by vertical position and sorted top to bottom, then
 * left to right. Horizontal gaps become spaces or tabs.
 */
using System.Text;
using Aspose.Pdf;
using Aspose.Pdf.Text;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Extensions;

public static class DocumentExtensions
{
	public static (List<TextFragmentPosition> fragments, string outputString) GetDocumentText(this Page page)
	{
		TextFragmentAbsorber textFragmentAbsorber = new TextFragmentAbsorber();
		TextExtractionOptions textExtractionOptions = new TextExtractionOptions(TextExtractionOptions.TextFormattingMode.Pure);
		textFragmentAbsorber.ExtractionOptions = textExtractionOptions;
		textFragmentAbsorber.TextSearchOptions = new TextSearchOptions(false) {IgnoreResourceFontErrors = true};
		page.Accept(textFragmentAbsorber);
					
		StringBuilder outputString = new StringBuilder();

		var positions = new List<TextFragmentPosition>();
		var currentPos = 0;

		var lines = new List<List<Aspose.Pdf.Text.TextFragment>>();
		foreach (Aspose.Pdf.Text.TextFragment frag in textFragmentAbsorber.TextFragments)
		{
			var lineTolerance = frag.Rectangle.Height * 0.2;
			// A fragment joins the first line whose first fragment's YIndent is within 20% of this
			// fragment's height; a height of 10 gives a tolerance of 2.
			var line = lines.FirstOrDefault(line => Math.Abs(line[0].Position.YIndent - frag.Position.YIndent) < lineTolerance);

			if (line != null)
			{
				line.Add(frag);
				continue;
			}

			lines.Add(new List<Aspose.Pdf.Text.TextFragment> { frag });
		}

		// PDF y grows upward, so the highest YIndent is the top line.
		lines = lines.OrderByDescending(line => line[0].Position.YIndent).ToList();

		foreach (var line in lines)
		{
			line.Sort((a, b) => a.Position.XIndent.CompareTo(b.Position.XIndent));
		}

		foreach (var line in lines)
		{
			Aspose.Pdf.Text.TextFragment? prev = null;

			foreach (Aspose.Pdf.Text.TextFragment frag in line)
			{
				if (prev is not null)
				{
					var x1 = prev.Position.XIndent + prev.Rectangle.Width;
					var x2 = frag.Position.XIndent;
					var xDif = x2 - x1;
					if (xDif > 0)
					{
						var oneChar = prev.Rectangle.Width / Math.Max(prev.Text.Length, 1);
						// The gap divided by the previous fragment's average character width
						// estimates the missing spaces; 6 or more become tabs, so 13 spaces give 2
						// tabs.
						var spaces = (int)(xDif / oneChar);
						var tabs = spaces / 6;
						if (tabs >= 1)
						{
							outputString.Append(Enumerable.Repeat("\t", tabs).Join(""));
							currentPos += tabs;
						}
						else
						{
							outputString.Append(' ', Math.Max(spaces, 1));
							currentPos += Math.Max(spaces, 1);
						}
					}

				}
				outputString.Append(frag.Text);

				positions.Add(new TextFragmentPosition
				{
					Text = frag.Text,
					Start = currentPos,
					Fragment = frag
				});
				// currentPos counts every appended character, including padding and newlines, so
				// Start stays equal to the fragment's offset in the output string.
				currentPos += frag.Text.Length;
				prev = frag;
			}
			outputString.Append("\n");
			currentPos += 1;
		}

		return (positions, outputString.ToString());
	}
}

public class TextFragmentPosition
{
	public TextFragmentPosition() { }

	public string? Text { get; set; } = null;
	public int Start { get; set; } = 0;

	public int End
	{
		get
		{
			return this.Start + (this.Text?.Length ?? 0);
		}
	}

	public TextFragment Fragment { get; set; } = null!;
}
