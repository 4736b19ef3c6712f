using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System.Collections.Generic;

namespace Mivoza.Pdf.NETStandard
{
	/// <summary>
	/// Helper class for internal clonning.
	/// </summary>
	internal partial class QueueService
	{
		public QueueService()
		{

		}

		/// <summary>
		/// Performs deep clone of dictionary with Annots array processing.
		/// </summary>
		/// <param name="cosDictionary"></param>
		/// <returns></returns>
		internal static PdfCosDictionary ClonePage(PdfCosDictionary cosDictionary)
		{
			// The copy is shallow, so nested objects stay shared until the Annots and Contents
			// steps below give the page its own arrays.
			cosDictionary = CloneDictionary(cosDictionary);
			CloneAnnotations(cosDictionary);
			CloneContents(cosDictionary);
			return cosDictionary;
		}

		/// <summary>
		/// Performs shallow clone of dictionary.
		/// </summary>
		/// <param name="cosDictionary"></param>
		/// <returns></returns>
		internal static PdfCosDictionary CloneDictionary(PdfCosDictionary cosDictionary)
		{			
			PdfCosDictionary clonedDictionary;
			// The copy keeps the container or plain type of the source dictionary.
			if (cosDictionary is PdfCosDictionaryContainer)
			{
				clonedDictionary = new PdfCosDictionaryContainer();
			}
			else
			{
				clonedDictionary = new PdfCosDictionary();
			}
			foreach (KeyValuePair<PdfCosName, PdfCosObject> member in cosDictionary.Entries)
			{
				// Values are copied by reference, so only the top-level entries belong to the new
				// dictionary.
				clonedDictionary[member.Key] = member.Value;
			}

			return clonedDictionary;
		}

		/// <summary>
		/// Processes Annots array of clonned dictionary.
		/// </summary>
		/// <param name="cosDictionary"></param>
		internal static void CloneAnnotations(PdfCosDictionary cosDictionary)
		{
			PdfCosArray cosAnnots = cosDictionary[PdfNames.Annots] as PdfCosArray;
			if (cosAnnots != null)
			{
				// Direct annotation dictionaries get shallow copies, while indirect references are
				// kept as they are.
				PdfCosArray queue = new PdfCosArray();
				for (int i = 0; i < cosAnnots.Length; i++)
				{
					PdfCosDictionary cosDict = cosAnnots[i] as PdfCosDictionary;
					if (cosDict != null)
					{
						cosDict = CloneDictionary(cosDict);
						queue.Add(cosDict);
					}
					else
					{
						// Entries that are neither dictionaries nor references are dropped, so the
						// new array can be shorter than the old one.
						PdfCosIndirectReference cosRef = cosAnnots[i] as PdfCosIndirectReference;
						if (cosRef != null)
						{
							queue.Add(cosRef);
						}
					}
				}

				cosDictionary[PdfNames.Annots] = queue;
			}
		}
		/// <summary>
		/// Replaces Contents array of clonned dictionary with a copy.
		/// </summary>
		/// <param name="cosDictionary"></param>
		internal static void CloneContents(PdfCosDictionary cosDictionary)
		{
			PdfCosArray cosContents = cosDictionary[PdfNames.Contents] as PdfCosArray;
			if (cosContents != null)
			{
				PdfCosArray queue = new PdfCosArray();
				for (int i = 0; i < cosContents.Length; i++)
				{
					// The elements themselves are shared; only the array is new, so adding or
					// removing items in it leaves the source page unchanged.
					queue.Add(cosContents[i]);
				}
				cosDictionary[PdfNames.Contents] = queue;
			}
		}
	}
}
