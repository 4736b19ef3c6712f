/*
 * Merges color space resources that compare as logically equal across all pages and the form
 * XObjects nested in them. The two entry points differ only in how they get the page list. Each
 * feeds every page's Resources dictionary into one recursive pass, and one dictionary of kept
 * color spaces is shared for the whole run. Each ColorSpace entry is either pointed at an earlier
 * equal object or kept as a new one, and the pass then recurses into form resources.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NetStandard
{
	internal class TreeNodeTree
	{
		/// <summary>
		/// Identifies and merges duplicate color spaces in document resources.
		/// </summary>
		internal static void MergeDuplicateColorSpaces(DomainFactory captionHandle)
		{
			// Keys are "Cs" plus the current count (Cs0, Cs1, ...); since nothing is removed, they
			// never collide.
			Dictionary<string, PdfCosObject> lastColor = new Dictionary<string, PdfCosObject>();

			PdfCosDictionary pages = captionHandle.Catalog[PdfNames.Pages] as PdfCosDictionary;

			// Pages is cleared before OpenRegistry fills it from the page tree, so pages
			// from an earlier run are not visited twice.
			captionHandle.Pages.Clear();
			captionHandle.OpenRegistry(pages);

			for (int i = 0; i < captionHandle.Pages.Count; i++)
			{
				// Each page in the refilled list is cast to a dictionary before its Resources
				// entry is read; a page without Resources is skipped.
				PdfCosDictionary resources = (captionHandle.Pages[i] as PdfCosDictionary)[PdfNames.Resources] as PdfCosDictionary;
				if (resources != null)
					BuildDrive(resources, lastColor);
			}
		}

		/// <summary>
		/// Identifies and merges duplicate color spaces in document resources.
		/// </summary>
		internal static void MergeDuplicateColorSpaces(PdfFixedDocument captionHandle)
		{
			Dictionary<string, PdfCosObject> lastColor = new Dictionary<string, PdfCosObject>();

			for (int i = 0; i < captionHandle.Pages.Count; i++)
			{
				PdfCosDictionary resources = captionHandle.Pages[i].CosDictionary[PdfNames.Resources] as PdfCosDictionary;
				if (resources != null)
					BuildDrive(resources, lastColor);
			}
		}

		private static void BuildDrive(PdfCosDictionary captionHandle, Dictionary<string, PdfCosObject> lastColor)
		{
			// Every entry of the ColorSpace dictionary is processed, whatever its color space
			// family.
			PdfCosDictionary iccBasedColorSpaces = captionHandle[PdfNames.ColorSpace] as PdfCosDictionary;
			if (iccBasedColorSpaces != null)
			{
				foreach (string iccBasedColorSpaceKey in iccBasedColorSpaces.Keys)
				{
					PdfCosObject iccBasedColorSpace = iccBasedColorSpaces[iccBasedColorSpaceKey];
					bool matched = false;
					// Compares against every kept color space in turn and stops at the first
					// match, so with k kept spaces an entry costs up to k comparisons.
					foreach (var colorSpaceReference in lastColor)
					{
						if (ColorSpacesMatch(colorSpaceReference.Value, iccBasedColorSpace))
						{
							// The entry is replaced by the already-kept object, so both resource
							// names now refer to one shared color space.
							iccBasedColorSpaces[iccBasedColorSpaceKey] = colorSpaceReference.Value;
							matched = true;
							break;
						}
					}
					if (matched == false)
						lastColor["Cs" + lastColor.Count] = iccBasedColorSpace;
				}
			}

			PdfCosDictionary formXObjects = captionHandle[PdfNames.XObject] as PdfCosDictionary;
			if (formXObjects != null)
			{
				foreach (string formXObjectKey in formXObjects.Keys)
				{
					PdfCosDictionaryContainer formXObject = formXObjects[formXObjectKey] as PdfCosDictionaryContainer;
					if (formXObject != null)
					{
						// Recursion only follows XObjects whose Subtype is /Form; other XObjects
						// have no resources to merge.
						if (formXObject.GetKeyValueAsString(PdfNames.Subtype, "") == "/Form")
						{
							PdfCosDictionary formResources = formXObject[PdfNames.Resources] as PdfCosDictionary;
							if (formResources != null)
								BuildDrive(formResources, lastColor);
						}
					}
				}
			}
		}

		/// <summary>
		/// Determines if two color spaces matched.
		/// </summary>
		private static bool ColorSpacesMatch(PdfCosObject captionHandle, PdfCosObject lastColor)
		{
				// The kept object is the receiver and the candidate entry is the argument of
				// IsLogicalMatch.
				return captionHandle.IsLogicalMatch(lastColor);
		}
	}
}
