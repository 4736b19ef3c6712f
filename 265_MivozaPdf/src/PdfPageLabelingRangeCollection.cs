using System;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Represents a collection of the PDF page labeling ranges.
	/// </summary>
	public class PdfPageLabelingRangeCollection : Collection<PdfPageLabelingRange>
	{
		private PdfCosDictionary _catalog;

		internal PdfPageLabelingRangeCollection(PdfCosDictionary catalog)
		{
			_catalog = catalog;

			PdfCosDictionary pageLabelsDictionary = _catalog[PdfNames.PageLabels] as PdfCosDictionary;

			if (pageLabelsDictionary != null)
			{
				// Ranges are read depth-first, kids before the node's own /Nums, and appended in
				// that order.
				sortPageLabelNumberTree(pageLabelsDictionary);
			}
		}

		private void sortPageLabelNumberTree(PdfCosDictionary pageLabelNumberTree)
		{
			PdfCosArray kids = pageLabelNumberTree[PdfNames.Kids] as PdfCosArray;

			if (kids != null)
			{
				for (int i = 0; i < kids.Length; ++i)
				{
					PdfCosDictionary kid = kids[i] as PdfCosDictionary;

					if (kid != null)
					{
						sortPageLabelNumberTree(kid);
					}
				}
			}

			PdfCosArray numbers = pageLabelNumberTree[PdfNames.Nums] as PdfCosArray;

			if (numbers != null)
			{
				// /Nums holds pairs of key and dictionary, so i steps by 2; a trailing unpaired
				// key is ignored.
				for (int i = 0; i < numbers.Length - 1; i += 2)
				{
					int documentPageIndex = numbers.GetValue(i);

					PdfPageLabelingRange labelingRange = new PdfPageLabelingRange(numbers[i + 1] as PdfCosDictionary);

					labelingRange.DocumentPageNumber = documentPageIndex;

					base.InsertItem(Count, labelingRange);
				}
			}
		}

		/// <summary>
		/// Returns the catalog's /PageLabels /Nums array, creating either level only when create is
		/// true; otherwise it may return null.
		/// </summary>
		private PdfCosArray getNumbers(bool create)
		{
			PdfCosArray numbers = null;

			PdfCosDictionary pageLabelsDictionary = _catalog[PdfNames.PageLabels] as PdfCosDictionary;

			if (pageLabelsDictionary == null && create == true)
			{
				pageLabelsDictionary = new PdfCosDictionaryContainer();
				_catalog[PdfNames.PageLabels] = pageLabelsDictionary;
			}

			if (pageLabelsDictionary != null && pageLabelsDictionary[PdfNames.Kids] is PdfCosArray)
			{
				// A tree with /Kids is flattened into a single root /Nums, in the same order the
				// collection was loaded, so collection indices match array positions.
				PdfCosArray flattened = new PdfCosArray();
				collectNumbers(pageLabelsDictionary, flattened);
				pageLabelsDictionary = new PdfCosDictionaryContainer();
				pageLabelsDictionary[PdfNames.Nums] = flattened;
				_catalog[PdfNames.PageLabels] = pageLabelsDictionary;
			}

			if (pageLabelsDictionary != null)
			{
				numbers = pageLabelsDictionary[PdfNames.Nums] as PdfCosArray;

				if (numbers == null && create == true)
				{
					numbers = new PdfCosArray();
					pageLabelsDictionary[PdfNames.Nums] = numbers;
				}
			}

			return numbers;
		}

		private static void collectNumbers(PdfCosDictionary node, PdfCosArray target)
		{
			PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;

			if (kids != null)
			{
				for (int i = 0; i < kids.Length; ++i)
				{
					PdfCosDictionary kid = kids[i] as PdfCosDictionary;

					if (kid != null)
					{
						collectNumbers(kid, target);
					}
				}
			}

			PdfCosArray numbers = node[PdfNames.Nums] as PdfCosArray;

			if (numbers != null)
			{
				for (int i = 0; i < numbers.Length - 1; i += 2)
				{
					target.Add(numbers[i]);
					target.Add(numbers[i + 1]);
				}
			}
		}

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		/// <param name="index">The Zero-based index at which item should be inserted.</param>
		/// <param name="newItem">The object to insert.</param>
		protected override void InsertItem(int index, PdfPageLabelingRange newItem)
		{
			if (newItem == null)
			{
				throw new ArgumentNullException("PageLabelingRange");
			}

			base.InsertItem(index, newItem);

			PdfCosArray numbers = getNumbers(true);

			// Item k maps to positions 2k (page number) and 2k+1 (dictionary). For example, index
			// 1 goes to positions 2 and 3.
			numbers.Insert(2 * index, new PdfCosNumber(newItem.DocumentPageNumber));
			numbers.Insert(2 * index + 1, newItem.CosDictionary);
		}

		/// <summary>
		/// Sets the element at the specified index.
		/// </summary>
		/// <param name="index">The Zero-based index of the item to set.</param>
		/// <param name="newItem">The object to set.</param>
		protected override void SetItem(int index, PdfPageLabelingRange newItem)
		{
			if (newItem == null)
			{
				throw new ArgumentNullException("PageLabelingRange");
			}

			base.SetItem(index, newItem);

			PdfCosArray numbers = getNumbers(true);

			numbers[2 * index] = new PdfCosNumber(newItem.DocumentPageNumber);
			numbers[2 * index + 1] = newItem.CosDictionary;
		}

		/// <summary>
		/// Removes the element at the specified index.
		/// </summary>
		/// <param name="index">The Zero-based index of the element to remove.</param>
		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);

			PdfCosArray numbers = getNumbers(false);

			if (numbers != null)
			{
				// Removing at 2*index twice takes out the pair, since the dictionary shifts down
				// into that slot.
				numbers.RemoveAt(2 * index);
				numbers.RemoveAt(2 * index);
			}
		}

		/// <summary>
		/// Removes all elements from the collection.
		/// </summary>
		protected override void ClearItems()
		{
			base.ClearItems();

			PdfCosArray numbers = getNumbers(false);

			if (numbers != null)
			{
				numbers.Clear();
			}
		}
	}
}
