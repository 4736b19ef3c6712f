/*
 * Redirects ExtGState resource entries to a graphics state object already met elsewhere in the
 * document that IsLogicalMatch accepts. Each AllocatePath overload passes page Resources to
 * MergeGraphicsStates, which also descends into form XObject resources using the same table.
 */
using System.IO.Compression;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NETStandard
{
	internal class XmlFileConverter
	{

		internal XmlFileConverter()
		{

		}

		internal static void AllocatePath(PageContext document)
		{
			// Shared across pages and nested forms for this call; lookups compare values, and keys
			// only keep entries apart.
			Dictionary<string, PdfCosObject> graphicsStates = new Dictionary<string, PdfCosObject>();
			PdfCosDictionary pagesRoot = document.EditXmlFile[PdfNames.Pages] as PdfCosDictionary;
			document.DisableDeployment.Clear();
			document.BuildStream(pagesRoot);
			for (int pageIndex = 0; pageIndex < document.DisableDeployment.Count; pageIndex++)
			{
				PdfCosDictionary resources = (document.DisableDeployment[pageIndex] as PdfCosDictionary)[PdfNames.Resources] as PdfCosDictionary;
				if (resources != null)
				{
					MergeGraphicsStates(resources, graphicsStates);
				}
			}
		}

		internal static void AllocatePath(PdfFixedDocument document)
		{
			Dictionary<string, PdfCosObject> graphicsStates = new Dictionary<string, PdfCosObject>();
			for (int pageIndex = 0; pageIndex < document.Pages.Count; pageIndex++)
			{
				PdfCosDictionary resources = document.Pages[pageIndex].CosDictionary[PdfNames.Resources] as PdfCosDictionary;
				if (resources != null)
				{
					MergeGraphicsStates(resources, graphicsStates);
				}
			}
		}

		static void MergeGraphicsStates(PdfCosDictionary resources, Dictionary<string, PdfCosObject> graphicsStates)
		{
			PdfCosDictionary graphicsStateResources = resources[PdfNames.ExtGState] as PdfCosDictionary;
			if (graphicsStateResources != null)
			{
				foreach (string key in graphicsStateResources.Keys)
				{
					PdfCosObject graphicsState = graphicsStateResources[key];
					bool found = false;
					// Scans every stored graphics state and takes the first one that
					// IsLogicalMatch accepts.
					foreach (KeyValuePair<string, PdfCosObject> entry in graphicsStates)
					{
						if (AreObjectsEquivalent(entry.Value, graphicsState))
						{
							// Keeps the resource name; e.g. /GS2 on page 2 comes to refer to the
							// object stored from page 1.
							graphicsStateResources[key] = entry.Value;
							found = true;
							break;
						}
					}
					if (!found)
					{
						// The new entry is named Gs followed by the current count, e.g. Gs0, Gs1;
						// entries are never removed, so names don't collide.
						graphicsStates["Gs" + graphicsStates.Count.ToString()] = graphicsState;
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
						// Only form XObjects are descended into, and they use the same table.
						if (xObject.GetKeyValueAsString(PdfNames.Subtype, "") == "/Form")
						{
							PdfCosDictionary formResources = xObject[PdfNames.Resources] as PdfCosDictionary;
							if (formResources != null)
							{
								MergeGraphicsStates(formResources, graphicsStates);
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
