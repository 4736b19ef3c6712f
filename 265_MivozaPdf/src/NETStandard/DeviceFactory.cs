/*
 * Redirects ColorSpace resource entries to an equal color space object already met elsewhere in
 * the document, with IsLogicalMatch as the test. Each AllocatePath overload passes page Resources
 * to MergeColorSpaces, which also descends into form XObject resources using the same table.
 */
using System.IO.Compression;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NETStandard
{
	internal class DeviceFactory
	{

		internal DeviceFactory()
		{

		}

		internal static void AllocatePath(PageContext document)
		{
			// Lookups compare the stored values; a key only has to be unique.
			Dictionary<string, PdfCosObject> colorSpaces = new Dictionary<string, PdfCosObject>();
			PdfCosDictionary pagesRoot = document.EditXmlFile[PdfNames.Pages] as PdfCosDictionary;
			document.DisableDeployment.Clear();
			document.BuildStream(pagesRoot);
			for (int pageIndex = 0; pageIndex < document.DisableDeployment.Count; pageIndex++)
			{
				PdfCosDictionary resources = (document.DisableDeployment[pageIndex] as PdfCosDictionary)[PdfNames.Resources] as PdfCosDictionary;
				if (resources != null)
				{
					MergeColorSpaces(resources, colorSpaces);
				}
			}
		}

		internal static void AllocatePath(PdfFixedDocument document)
		{
			Dictionary<string, PdfCosObject> colorSpaces = new Dictionary<string, PdfCosObject>();
			for (int pageIndex = 0; pageIndex < document.Pages.Count; pageIndex++)
			{
				PdfCosDictionary resources = document.Pages[pageIndex].CosDictionary[PdfNames.Resources] as PdfCosDictionary;
				if (resources != null)
				{
					MergeColorSpaces(resources, colorSpaces);
				}
			}
		}

		static void MergeColorSpaces(PdfCosDictionary resources, Dictionary<string, PdfCosObject> colorSpaces)
		{
			PdfCosDictionary colorSpaceResources = resources[PdfNames.ColorSpace] as PdfCosDictionary;
			if (colorSpaceResources != null)
			{
				foreach (string key in colorSpaceResources.Keys)
				{
					PdfCosObject colorSpace = colorSpaceResources[key];
					bool found = false;
					// Linear scan over every stored color space, so the cost grows with the number
					// of distinct ones; the first match wins.
					foreach (KeyValuePair<string, PdfCosObject> entry in colorSpaces)
					{
						if (AreObjectsEquivalent(entry.Value, colorSpace))
						{
							// The resource name stays the same; e.g. /CS1 comes to point at the
							// object first stored under Cs0.
							colorSpaceResources[key] = entry.Value;
							found = true;
							break;
						}
					}
					if (!found)
					{
						// The key is built from the current count, and entries are never removed,
						// so it is always new; e.g. with two stored, this adds Cs2.
						colorSpaces["Cs" + colorSpaces.Count.ToString()] = colorSpace;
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
						if (xObject.GetKeyValueAsString(PdfNames.Subtype, "") == "/Form")
						{
							PdfCosDictionary formResources = xObject[PdfNames.Resources] as PdfCosDictionary;
							if (formResources != null)
							{
								MergeColorSpaces(formResources, colorSpaces);
							}
						}
					}
				}
			}

		}

		static bool AreObjectsEquivalent(PdfCosObject first, PdfCosObject second)
		{
			return first.IsLogicalMatch(second);
		}
	}
}
