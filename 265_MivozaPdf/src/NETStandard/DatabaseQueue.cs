/*
 * Collapses graphics-state resources that compare as logically equal, so that pages and nested
 * form XObjects end up sharing one object per distinct state. Either entry point walks each page's
 * Resources dictionary and passes it to a recursive pass, together with one dictionary of
 * first-seen states shared by the whole run. That pass swaps each ExtGState entry for an earlier
 * equal object or records it as new, then descends into every form XObject's Resources.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NetStandard
{
	internal class DatabaseQueue
	{
		/// <summary>
		/// Identifies and merges duplicate graphics state (gs) resources.
		/// </summary>
		internal static void MergeDuplicateExtGStates(DomainFactory captionHandle)
		{	
			// Holds the first object seen for each distinct state; entries are only ever added, so
			// its count yields the unique keys Gs0, Gs1, Gs2 and so on.
			Dictionary<string, PdfCosObject> lastColor = new Dictionary<string, PdfCosObject>();	

			PdfCosDictionary pages = captionHandle.Catalog[PdfNames.Pages] as PdfCosDictionary;

			// Clearing Pages before OpenRegistry keeps pages from a previous run out of
			// this pass.
			captionHandle.Pages.Clear();
			captionHandle.OpenRegistry(pages);
	
			for (int i = 0; i < captionHandle.Pages.Count; i++)
			{
				PdfCosDictionary resources = (captionHandle.Pages[i] as PdfCosDictionary)[PdfNames.Resources] as PdfCosDictionary;
				if (resources != null)
					BuildDrive(resources, lastColor);
			}
		}

		/// <summary>
		/// Identifies and merges duplicate graphics state (gs) resources.
		/// </summary>
		internal static void MergeDuplicateExtGStates(PdfFixedDocument captionHandle)
		{
			Dictionary<string, PdfCosObject> lastColor = new Dictionary<string, PdfCosObject>();

			for (int i = 0; i < captionHandle.Pages.Count; i++)
			{
				// Pages come straight from the fixed document's page list here, so no page tree is
				// read first.
				PdfCosDictionary resources = captionHandle.Pages[i].CosDictionary[PdfNames.Resources] as PdfCosDictionary;
				if (resources != null)
					BuildDrive(resources, lastColor);
			}
		}

		private static void BuildDrive(PdfCosDictionary captionHandle, Dictionary<string, PdfCosObject> lastColor)
		{
			PdfCosDictionary extGStates = captionHandle[PdfNames.ExtGState] as PdfCosDictionary;
			if (extGStates != null)
			{
				foreach (string extGStateKey in extGStates.Keys)
				{
					PdfCosObject extGState = extGStates[extGStateKey];
					bool matched = false;
					// A linear search over every state kept so far: the first entry becomes Gs0, a
					// different second one becomes Gs1, and a third equal to the first is
					// rewritten to point at the Gs0 object.
					foreach (var colorSpaceReference in lastColor)
					{
						if (ListStore(colorSpaceReference.Value, extGState))
						{
							extGStates[extGStateKey] = colorSpaceReference.Value;
							matched = true;
							break;
						}
					}
					// Only unmatched entries are stored, so the set keeps one object per logically
					// distinct state.
					if (matched == false)
						lastColor["Gs" + lastColor.Count] = extGState;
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
						// Only forms carry their own Resources to visit; images, and entries
						// without a Subtype (read as ""), are skipped.
						if (formXObject.GetKeyValueAsString(PdfNames.Subtype, "") == "/Form")
						{
							PdfCosDictionary formResources = formXObject[PdfNames.Resources] as PdfCosDictionary;
							// Passing the same lastColor lets a state inside a form merge with one
							// from a page or another form.
							if (formResources != null)
								BuildDrive(formResources, lastColor);
						}
					}
				}
			}
		}

		private static bool ListStore(PdfCosObject captionHandle, PdfCosObject lastColor)
		{
			return captionHandle.IsLogicalMatch(lastColor);
		}
	}
}
