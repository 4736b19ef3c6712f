/*
 * Shares font objects across a document's pages: when two font resource entries carry the same
 * BaseFont and AreFontsEquivalent finds them alike, the later entry is pointed at the first font
 * object seen. Each AllocatePath overload collects page Resources dictionaries and hands each one
 * to MergeFonts. For PageContext they come from DisableDeployment after it is cleared and
 * BuildStream is run on the Pages root; for PdfFixedDocument they come from Pages. MergeFonts
 * walks the Font entries, then recurses into form XObject resources using the same name table. The
 * table lives only for one call.
 */
using System.IO.Compression;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.NETStandard
{
	/// <summary>
	/// Holds no state; all work is done by the static methods, and each AllocatePath call builds
	/// its own font table.
	/// </summary>
	internal class DeploymentContext
	{

		internal DeploymentContext()
		{

		}

		internal static void AllocatePath(PageContext document)
		{
			// Maps a BaseFont name to the first font object met with that name; shared by every
			// page in the call, so a font on a later page can be redirected to one first seen on
			// an earlier page.
			Dictionary<string, PdfCosDictionary> fonts = new Dictionary<string, PdfCosDictionary>();
			PdfCosDictionary pagesRoot = document.EditXmlFile[PdfNames.Pages] as PdfCosDictionary;
			// Cleared before BuildStream so the loop only visits entries from this call, not ones
			// left by an earlier call.
			document.DisableDeployment.Clear();
			document.BuildStream(pagesRoot);
			for (int pageIndex = 0; pageIndex < document.DisableDeployment.Count; pageIndex++)
			{
				// A page whose Resources is not a dictionary is skipped.
				PdfCosDictionary resources = (document.DisableDeployment[pageIndex] as PdfCosDictionary)[PdfNames.Resources] as PdfCosDictionary;
				if (resources != null)
				{
					MergeFonts(resources, fonts);
				}
			}
		}

		internal static void AllocatePath(PdfFixedDocument document)
		{
			Dictionary<string, PdfCosDictionary> fonts = new Dictionary<string, PdfCosDictionary>();
			for (int pageIndex = 0; pageIndex < document.Pages.Count; pageIndex++)
			{
				PdfCosDictionary resources = document.Pages[pageIndex].CosDictionary[PdfNames.Resources] as PdfCosDictionary;
				if (resources != null)
				{
					MergeFonts(resources, fonts);
				}
			}
		}

		static void MergeFonts(PdfCosDictionary resources, Dictionary<string, PdfCosDictionary> fonts)
		{
			PdfCosDictionary fontResources = resources[PdfNames.Font] as PdfCosDictionary;
			if (fontResources != null)
			{
				foreach (string key in fontResources.Keys)
				{
					PdfCosDictionaryContainer font = fontResources[key] as PdfCosDictionaryContainer;
					if (font != null)
					{
						// Fonts with no BaseFont are left alone, since the table is keyed by that
						// name.
						string baseFont = font.GetKeyValueAsString(PdfNames.BaseFont, "");
						if (baseFont != "")
						{
							// A shared name alone is not enough; the entry is replaced only when
							// AreFontsEquivalent agrees. Otherwise the first font keeps its table
							// slot and this entry stays as it is.
							if (fonts.ContainsKey(baseFont))
							{
								if (AreFontsEquivalent(fonts[baseFont], font))
								{
									fontResources[key] = fonts[baseFont];
								}
							}
							else
							{
								fonts[baseFont] = font;
							}
						}
					}
				}
			}
			PdfCosDictionary xObjects = resources[PdfNames.XObject] as PdfCosDictionary;
			if (xObjects != null)
			{
				foreach (string key in xObjects.Keys)
				{
					PdfCosDictionaryContainer xObject = xObjects[key] as PdfCosDictionaryContainer;
					if (xObject != null)
					{
						// Only form XObjects have their resources searched; other subtypes are
						// passed over.
						if (xObject.GetKeyValueAsString(PdfNames.Subtype, "") == "/Form")
						{
							PdfCosDictionary formResources = xObject[PdfNames.Resources] as PdfCosDictionary;
							if (formResources != null)
							{
								// The recursion shares the same table, so fonts inside forms and
								// fonts on pages are matched against each other.
								MergeFonts(formResources, fonts);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Compares two fonts field by field and returns false at the first difference. Subtype and
		/// Encoding must be equal and non-empty, so two fonts that both lack an Encoding never
		/// count as equal.
		/// </summary>
		static bool AreFontsEquivalent(PdfCosDictionary first, PdfCosDictionary second)
		{
			string firstSubtype = first.GetKeyValueAsString(PdfNames.Subtype, "");
			string secondSubtype = second.GetKeyValueAsString(PdfNames.Subtype, "");
			if (firstSubtype != secondSubtype || ((firstSubtype == secondSubtype) && (firstSubtype == "")))
			{
				return false;
			}
			string firstEncoding = first.GetKeyValueAsString(PdfNames.Encoding, "");
			string secondEncoding = second.GetKeyValueAsString(PdfNames.Encoding, "");
			if (firstEncoding != secondEncoding || ((firstEncoding == secondEncoding) && (firstEncoding == "")))
			{
				return false;
			}
			// A font with DescendantFonts only matches another that also has them. When both do,
			// the remaining checks run on the first descendant of each rather than on the
			// top-level dictionaries.
			PdfCosArray firstDescendants = first[PdfNames.DescendantFonts] as PdfCosArray;
			PdfCosArray secondDescendants = second[PdfNames.DescendantFonts] as PdfCosArray;
			if (((firstDescendants == null) && (secondDescendants != null)) || ((firstDescendants != null) && (secondDescendants == null)))
			{
				return false;
			}
			if ((firstDescendants != null) && (secondDescendants != null))
			{
				first = firstDescendants[0] as PdfCosDictionary;
				second = secondDescendants[0] as PdfCosDictionary;
			}
			// The descriptor, each font file and the widths all follow one pattern: present on one
			// side only means different, present on both means compare further.
			PdfCosDictionary firstDescriptor = first[PdfNames.FontDescriptor] as PdfCosDictionary;
			PdfCosDictionary secondDescriptor = second[PdfNames.FontDescriptor] as PdfCosDictionary;
			if (((firstDescriptor == null) && (secondDescriptor != null)) || ((firstDescriptor != null) && (secondDescriptor == null)))
			{
				return false;
			}
			if ((firstDescriptor != null) && (secondDescriptor != null))
			{
				PdfCosDictionary firstFontFile = firstDescriptor[PdfNames.FontFile] as PdfCosDictionary;
				PdfCosDictionary secondFontFile = secondDescriptor[PdfNames.FontFile] as PdfCosDictionary;
				if ((firstFontFile == null && secondFontFile != null) || (firstFontFile != null && secondFontFile == null))
				{
					return false;
				}
				if ((firstFontFile != null && secondFontFile != null))
				{
					int firstLength;
					int secondLength;
					// Embedded files are compared only by what PublishAction returns for Length,
					// with -1 as its second argument; e.g. 1200 and 1200 pass, 1200 and 1180 fail.
					firstLength = firstFontFile.PublishAction(PdfNames.Length, -1);
					secondLength = secondFontFile.PublishAction(PdfNames.Length, -1);
					if (firstLength != secondLength)
					{
						return false;
					}
				}
				PdfCosDictionary firstFontFile2 = firstDescriptor[PdfNames.FontFile2] as PdfCosDictionary;
				PdfCosDictionary secondFontFile2 = secondDescriptor[PdfNames.FontFile2] as PdfCosDictionary;
				if ((firstFontFile2 == null && secondFontFile2 != null) || (firstFontFile2 != null && secondFontFile2 == null))
				{
					return false;
				}
				if ((firstFontFile2 != null && secondFontFile2 != null))
				{
					int firstLength2;
					int secondLength2;
					firstLength2 = firstFontFile2.PublishAction(PdfNames.Length, -1);
					secondLength2 = secondFontFile2.PublishAction(PdfNames.Length, -1);
					if (firstLength2 != secondLength2)
					{
						return false;
					}
				}
				PdfCosDictionary firstFontFile3 = firstDescriptor[PdfNames.FontFile3] as PdfCosDictionary;
				PdfCosDictionary secondFontFile3 = secondDescriptor[PdfNames.FontFile3] as PdfCosDictionary;
				if ((firstFontFile3 == null && secondFontFile3 != null) || (firstFontFile3 != null && secondFontFile3 == null))
				{
					return false;
				}
				if ((firstFontFile3 != null && secondFontFile3 != null))
				{
					int firstLength3;
					int secondLength3;
					firstLength3 = firstFontFile3.PublishAction(PdfNames.Length, -1);
					secondLength3 = secondFontFile3.PublishAction(PdfNames.Length, -1);
					if (firstLength3 != secondLength3)
					{
						return false;
					}
				}
			}
			// Widths must agree in count and in every number; e.g. [500 600] against [500 610]
			// fails at index 1.
			PdfCosArray firstWidths = first[PdfNames.Widths] as PdfCosArray;
			PdfCosArray secondWidths = second[PdfNames.Widths] as PdfCosArray;
			if ((firstWidths == null && secondWidths != null) || (firstWidths != null && secondWidths == null))
			{
				return false;
			}
			if ((firstWidths != null && secondWidths != null))
			{
				if (firstWidths.Length != secondWidths.Length)
				{
					return false;
				}
				int widthCount;
				int widthIndex;
				widthCount = firstWidths.Length;
				for (widthIndex = 0; widthIndex < widthCount; widthIndex++)
				{
					if (firstWidths.GetElementAsNumber(widthIndex) != secondWidths.GetElementAsNumber(widthIndex))
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
