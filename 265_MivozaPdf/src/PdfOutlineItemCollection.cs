/*
 * Keeps a list of outline (bookmark) items in step with the PDF objects behind it. Each collection
 * belongs to a parent item or, when it has none, to the catalog's /Outlines dictionary. Every
 * insert, replace, remove or clear goes through the Collection<T> overrides. These rewrite the
 * items' /Prev and /Next sibling chain, the parent's /First and /Last, and its signed /Count.
 * sortRelatedCollection does the relinking after an item lands at an index, and the overrides run
 * it only after the base list has changed, so Count and Items already show the new layout.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Represents collection of outline items in document.
	/// </summary>
	public partial class PdfOutlineItemCollection : Collection<PdfOutlineItem>
	{
		/// <summary>
		/// Null marks a top-level collection; its parent dictionary is then the catalog's /Outlines
		/// entry.
		/// </summary>
		private PdfOutlineItem _parentOutline = null;
		/// <summary>
		/// Read only when there is no parent outline. A top-level collection needs it assigned
		/// before any insert, remove or clear, or reaching Root throws.
		/// </summary>
		private PdfFixedDocument _document;
		/// <summary>
		/// When true, InsertItem leaves the parent's /Count as it is.
		/// </summary>
		private bool _duplicateOutlines = false;

		internal PdfOutlineItemCollection(PdfOutlineItem parentOutline)
		{
			_parentOutline = parentOutline;
			_duplicateOutlines = false;
		}

		internal PdfOutlineItem ParentOutline
		{
			get { return _parentOutline; }
			set { _parentOutline = value; }
		}

		internal PdfFixedDocument Document
		{
			get { return _document; }
			set { _document = value; }
		}

		internal bool Duplicate
		{
			get { return _duplicateOutlines; }
			set { _duplicateOutlines = value; }
		}

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="newItem">The object to insert.</param>
		protected override void InsertItem(int index, PdfOutlineItem newItem)
		{
			if (newItem == null)
			{
				throw new ArgumentNullException("outline");
			}

			// The base insert runs first so that Count and Items already include the new item when
			// sibling links are rebuilt.
			base.InsertItem(index, newItem);

			newItem.Parent = _parentOutline;

			if (_parentOutline == null)
			{
				PdfCosDictionary d = _document.CosDocument.Root[PdfNames.Outlines] as PdfCosDictionary;

				if (d != null)
				{
					// Top-level items get their /Parent entry pointed straight at the /Outlines
					// dictionary; nested items get none here.
					newItem.CosOutline[PdfNames.Parent] = d;
				}
			}

			sortRelatedCollection(index, newItem);

			PdfCosDictionary parentCosOutline = null;

			if (_parentOutline != null)
			{
				parentCosOutline = _parentOutline.CosOutline;
			}

			else
			{
				parentCosOutline = _document.CosDocument.Root[PdfNames.Outlines] as PdfCosDictionary;
			}

			if (!_duplicateOutlines)
			{
				// The sign of /Count records whether the parent is open (positive) or closed
				// (negative), so the magnitude grows away from zero and the sign is kept. For
				// example, 3 becomes 4 and -3 becomes -4; 0 counts as closed and becomes -1,
				// except under the /Outlines root, whose count is never negative.
				int count = parentCosOutline.GetValueOrDefault("/Count", 0);

				if (count > 0 || _parentOutline == null)
				{
					count++;
				}

				else
				{
					count--;
				}

				parentCosOutline[PdfNames.Count] = new PdfCosNumber(count);
			}
		}

		/// <summary>
		/// Sets the element at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item to set.</param>
		/// <param name="newItem">The object to set.</param>
		protected override void SetItem(int index, PdfOutlineItem newItem)
		{
			if (newItem == null)
			{
				throw new ArgumentNullException("outline");
			}

			// The replaced item is cut out of the sibling chain and loses its parent before the
			// new one takes its slot.
			PdfOutlineItem outlineItem = Items[index];

			outlineItem.CosOutline[PdfNames.Prev] = null;
			outlineItem.CosOutline[PdfNames.Next] = null;

			outlineItem.Parent = null;

			// A replacement keeps the item count, so /Count is not changed here.
			base.SetItem(index, newItem);

			newItem.Parent = _parentOutline;

			sortRelatedCollection(index, newItem);
		}

		/// <summary>
		/// Removes the element at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		protected override void RemoveItem(int index)
		{
			PdfOutlineItem outlineItem = Items[index];

			// After this call Count is already one smaller, so below, index == Count means the
			// removed item was the last one.
			base.RemoveItem(index);

			PdfCosDictionary pdfCosOutlinePrev = outlineItem.CosOutline[PdfNames.Prev] as PdfCosDictionary;

			if (pdfCosOutlinePrev != null)
			{
				pdfCosOutlinePrev[PdfNames.Next] = null;
			}

			PdfCosDictionary pdfCosOutlineNext = outlineItem.CosOutline[PdfNames.Next] as PdfCosDictionary;

			if (pdfCosOutlineNext != null)
			{
				pdfCosOutlineNext[PdfNames.Prev] = null;
			}

			// Neighbours are joined only when the removed item had one on each side; removing B
			// from A, B, C sets A's /Next to C and C's /Prev to A.
			if (pdfCosOutlinePrev != null)
			{
				if (pdfCosOutlineNext != null)
				{
					pdfCosOutlinePrev[PdfNames.Next] = outlineItem.CosOutline[PdfNames.Next];
					pdfCosOutlineNext[PdfNames.Prev] = outlineItem.CosOutline[PdfNames.Prev];
				}
			}

			outlineItem.CosOutline[PdfNames.Prev] = null;
			outlineItem.CosOutline[PdfNames.Next] = null;

			PdfCosDictionary parentCosOutline = null;

			if (_parentOutline != null)
			{
				parentCosOutline = _parentOutline.CosOutline;
			}

			else
			{
				parentCosOutline = _document.CosDocument.Root[PdfNames.Outlines] as PdfCosDictionary;
			}

			if (index == 0)
			{
				parentCosOutline[PdfNames.First] = null;

				if (Count > 0)
				{
					parentCosOutline[PdfNames.First] = Items[0].CosOutline;
				}
			}

			// Example: with three items, removing index 2 leaves Count 2, so /Last becomes
			// Items[1]; removing the only item clears both /First and /Last.
			if (index == Count)
			{
				parentCosOutline[PdfNames.Last] = null;

				if (Count > 0)
				{
					parentCosOutline[PdfNames.Last] = Items[Count - 1].CosOutline;
				}
			}

			// The magnitude shrinks toward zero and keeps its sign: 4 becomes 3 and -4 becomes -3.
			int count = parentCosOutline.GetValueOrDefault("/Count", 0);

			if (count > 0)
			{
				count--;
			}

			else
			{
				count++;
			}

			parentCosOutline[PdfNames.Count] = new PdfCosNumber(count);

			outlineItem.Parent = null;
		}

		/// <summary>
		/// Removes all elements from the collection.
		/// </summary>
		protected override void ClearItems()
		{
			PdfCosDictionary parentCosOutline = null;

			if (_parentOutline != null)
			{
				parentCosOutline = _parentOutline.CosOutline;
			}

			else
			{
				parentCosOutline = _document.CosDocument.Root[PdfNames.Outlines] as PdfCosDictionary;
			}

			parentCosOutline[PdfNames.First] = null;
			parentCosOutline[PdfNames.Last] = null;
			parentCosOutline[PdfNames.Count] = new PdfCosNumber(0);

			// Each child's own collection is cleared first, running this method again one level
			// down, so nested /First, /Last and /Count are reset too.
			foreach (PdfOutlineItem item in Items)
			{
				item.Items.Clear();
			}

			base.ClearItems();
		}

		private void sortRelatedCollection(int index, PdfOutlineItem current)
		{
			// A single item at index 0 meets both this branch and the last-index branch, so it
			// ends with no /Prev or /Next and is both /First and /Last of the parent.
			if (index == 0)
			{
				current.CosOutline[PdfNames.Prev] = null;

				if (Count > 1)
				{
					current.CosOutline[PdfNames.Next] = Items[1].CosOutline;
					Items[1].CosOutline[PdfNames.Prev] = current.CosOutline;
					Items[1].CosOutline.IsLoading = false;
				}

				else
				{
					current.CosOutline[PdfNames.Next] = null;
				}

				PdfCosDictionary parentCosOutline = null;

				if (_parentOutline != null)
				{
					parentCosOutline = _parentOutline.CosOutline;
				}

				else
				{
					parentCosOutline = _document.CosDocument.Root[PdfNames.Outlines] as PdfCosDictionary;
				}

				parentCosOutline[PdfNames.First] = current.CosOutline;
			}

			if (index == Count - 1)
			{
				current.CosOutline[PdfNames.Next] = null;

				if (Count > 1)
				{
					current.CosOutline[PdfNames.Prev] = Items[index - 1].CosOutline;
					Items[index - 1].CosOutline[PdfNames.Next] = current.CosOutline;
					Items[index - 1].CosOutline.IsLoading = false;
				}

				else
				{
					current.CosOutline[PdfNames.Prev] = null;
				}

				PdfCosDictionary parentCosOutline = null;

				if (_parentOutline != null)
				{
					parentCosOutline = _parentOutline.CosOutline;
				}

				else
				{
					parentCosOutline = _document.CosDocument.Root[PdfNames.Outlines] as PdfCosDictionary;
				}

				parentCosOutline[PdfNames.Last] = current.CosOutline;
			}

			// An item inserted strictly between two others links to both. Example: inserting at 1
			// into A, B makes A, new, B, with A's /Next and B's /Prev pointing at it.
			if (index > 0)
			{
				if (index < Count - 1)
				{
					current.CosOutline[PdfNames.Prev] = Items[index - 1].CosOutline;
					Items[index - 1].CosOutline[PdfNames.Next] = current.CosOutline;
					Items[index - 1].CosOutline.IsLoading = false;

					current.CosOutline[PdfNames.Next] = Items[index + 1].CosOutline;
					Items[index + 1].CosOutline[PdfNames.Prev] = current.CosOutline;
					Items[index + 1].CosOutline.IsLoading = false;
				}
			}
		}
	}
}
