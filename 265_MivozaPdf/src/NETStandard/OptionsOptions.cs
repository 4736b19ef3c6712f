/*
 * Redirects image XObjects that AreImagesEquivalent finds alike to the first such image stream
 * seen anywhere in the document. Each AllocatePath overload passes page Resources to MergeImages.
 * MergeImages checks XObject streams with Subtype /Image against a table shared for the whole
 * call, and it recurses into the resources of /Form streams.
 */
using System.IO.Compression;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.NETStandard
{
	internal class OptionsOptions
	{

		internal OptionsOptions()
		{

		}

		internal static void AllocatePath(PageContext document)
		{
			Dictionary<string, PdfCosStream> images = new Dictionary<string, PdfCosStream>();
			PdfCosDictionary pagesRoot = document.EditXmlFile[PdfNames.Pages] as PdfCosDictionary;
			document.DisableDeployment.Clear();
			document.BuildStream(pagesRoot);
			for (int pageIndex = 0; pageIndex < document.DisableDeployment.Count; pageIndex++)
			{
				PdfCosDictionary resources = (document.DisableDeployment[pageIndex] as PdfCosDictionary)[PdfNames.Resources] as PdfCosDictionary;
				if (resources != null)
				{
					MergeImages(resources, images);
				}
			}
		}

		internal static void AllocatePath(PdfFixedDocument document)
		{
			Dictionary<string, PdfCosStream> images = new Dictionary<string, PdfCosStream>();

			for (int pageIndex = 0; pageIndex < document.Pages.Count; pageIndex++)
			{
				PdfCosDictionary resources = document.Pages[pageIndex].CosDictionary[PdfNames.Resources] as PdfCosDictionary;
				if (resources != null)
				{
					MergeImages(resources, images);
				}
			}
		}

		static void MergeImages(PdfCosDictionary resources, Dictionary<string, PdfCosStream> images)
		{
			PdfCosDictionary xObjects = resources[PdfNames.XObject] as PdfCosDictionary;
			if (xObjects != null)
			{
				foreach (string key in xObjects.Keys)
				{
					// Cast to PdfCosStream, so XObjects that aren't streams are ignored, forms
					// included.
					PdfCosStream xObject = xObjects[key] as PdfCosStream;
					if (xObject != null)
					{
						string subtype = xObject.GetKeyValueAsString(PdfNames.Subtype, "");
						if (subtype == "/Image")
						{
							bool found = false;
							foreach (KeyValuePair<string, PdfCosStream> entry in images)
							{
								if (AreImagesEquivalent(entry.Value, xObject))
								{
									// The resource name is kept; it now refers to the stored image
									// stream.
									xObjects[key] = entry.Value;
									found = true;
									break;
								}
							}
							if (!found)
							{
								// Names Im0, Im1 and so on follow the count and only keep entries
								// apart; lookup scans the values.
								images["Im" + images.Count.ToString()] = xObject;
							}
						}
						if (subtype == "/Form")
						{
							PdfCosDictionary formResources = xObject[PdfNames.Resources] as PdfCosDictionary;
							if (formResources != null)
							{
								MergeImages(formResources, images);
							}
						}

					}
				}
			}
		}

		/// <summary>
		/// Compares dictionary values only and returns false at the first mismatch. Width, Height,
		/// BitsPerComponent and Length must be equal and non-zero, so an image missing any of them
		/// never matches.
		/// </summary>
		static bool AreImagesEquivalent(PdfCosStream first, PdfCosStream second)
		{
			int firstWidth;
			int secondWidth;

			firstWidth = first.PublishAction(PdfNames.Width, 0);
			secondWidth = second.PublishAction(PdfNames.Width, 0);

			if (firstWidth != secondWidth || ((firstWidth == secondWidth) && (firstWidth == 0)))
			{
				return false;
			}

			int firstHeight;
			int secondHeight;

			firstHeight = first.PublishAction(PdfNames.Height, 0);
			secondHeight = second.PublishAction(PdfNames.Height, 0);

			if (firstHeight != secondHeight || ((firstHeight == secondHeight) && (firstHeight == 0)))
			{
				return false;
			}


			int firstBits;
			int secondBits;

			firstBits = first.PublishAction(PdfNames.BitsPerComponent, 0);
			secondBits = second.PublishAction(PdfNames.BitsPerComponent, 0);

			if (firstBits != secondBits || ((firstBits == secondBits) && (firstBits == 0)))
			{
				return false;
			}


			string firstColorSpace;
			string secondColorSpace;

			firstColorSpace = first.GetKeyValueAsString(PdfNames.ColorSpace, "");
			secondColorSpace = second.GetKeyValueAsString(PdfNames.ColorSpace, "");

			// When the color spaces differ, or both are empty, the images can still match if both
			// have the same ImageMask value other than "false"; e.g. two images with ImageMask
			// true and no ColorSpace pass this step.
			if (firstColorSpace != secondColorSpace || ((firstColorSpace == secondColorSpace) && (firstColorSpace == "")))
			{
				string firstMask;
				string secondMask;

				firstMask = first.GetKeyValueAsString(PdfNames.ImageMask, "false");
				secondMask = second.GetKeyValueAsString(PdfNames.ImageMask, "false");
				if (firstMask != secondMask || ((firstMask == secondMask) && (firstMask == "false")))
				{
					return false;
				}
			}

			int firstLength;
			int secondLength;

			// E.g. two 100x50, 8-bit DeviceRGB images match only if their Length values are also
			// equal and non-zero.
			firstLength = first.PublishAction(PdfNames.Length, 0);
			secondLength = second.PublishAction(PdfNames.Length, 0);

			if (firstLength != secondLength || ((firstLength == secondLength) && (firstLength == 0)))
			{
				return false;
			}

			return true;
		}
	}
}
