/*
 * Keeps a page's annotation list and the page dictionary's Annots array in step, through the
 * collection's insert, replace, remove and clear hooks. The page dictionary is reached through
 * ContentStreamContainer. Each added annotation gets its Page set and its dictionary's P entry
 * pointed back at that page dictionary. MoveAnnotation reorders both lists directly.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System;

namespace Mivoza.Pdf.Annotations
{
	public class PdfAnnotationCollection : System.Collections.ObjectModel.Collection<PdfAnnotation>
	{		
		private PdfPage addressPosition;

		internal PdfAnnotationCollection(PdfPage addressPosition)
		{
			this.addressPosition = addressPosition;
		}

		protected override void InsertItem(int index, PdfAnnotation newItem)
		{
			// An annotation already in the collection is ignored without error, so it never
			// appears twice.
			if (IndexOf(newItem) == -1)
			{
				PdfCosArray annots;
				// The Annots array is created on first use, or when the existing entry is not an
				// array.
				if (this.addressPosition.ContentStreamContainer[PdfNames.Annots] as PdfCosArray == null)
				{
					annots = new PdfCosArray();
					this.addressPosition.ContentStreamContainer[PdfNames.Annots] = annots;
				}
				else
				{
					annots = (PdfCosArray)(this.addressPosition.ContentStreamContainer[PdfNames.Annots]);
				}
				base.InsertItem(index, newItem);
				newItem.Page = this.addressPosition;
				// A dictionary already listed in Annots keeps its place and its P entry is left
				// unchanged.
				if (annots.IndexOf(newItem.AnnotationDictionary) == -1)
				{
					annots.Insert(index, newItem.AnnotationDictionary);
					newItem.AnnotationDictionary[PdfNames.P] = this.addressPosition.ContentStreamContainer;
				}
			}
		}

		protected override void SetItem(int index, PdfAnnotation newItem)
		{
			// The displaced annotation is detached from the page before the slot is replaced.
			this.Items[index].Page = null;
			base.SetItem(index, newItem);
			newItem.Page = this.addressPosition;
			PdfCosArray annots;
			if (this.addressPosition.ContentStreamContainer[PdfNames.Annots] as PdfCosArray == null)
			{
				annots = new PdfCosArray();
				this.addressPosition.ContentStreamContainer[PdfNames.Annots] = annots;
			}
			else
			{
				annots = (PdfCosArray)(this.addressPosition.ContentStreamContainer[PdfNames.Annots]);
			}
			annots[index] = newItem.AnnotationDictionary;
			newItem.AnnotationDictionary[PdfNames.P] = this.addressPosition.ContentStreamContainer;
		}

		protected override void RemoveItem(int index)
		{
			this.Items[index].Page = null;
			base.RemoveItem(index);
			// Removes from the same index in Annots, so both lists must stay in the same order.
			PdfCosArray annots = (PdfCosArray)(this.addressPosition.ContentStreamContainer[PdfNames.Annots]);
			annots.RemoveAt(index);
		}

		protected override void ClearItems()
		{
			// Each annotation's P back-reference is cleared before the whole Annots entry is
			// dropped.
			for (int i = this.Count - 1; i >= 0; i--)
			{
				this[i].AnnotationDictionary[PdfNames.P] = null;
			}
			this.addressPosition.ContentStreamContainer[PdfNames.Annots] = null;
			base.ClearItems();
		}

		/// <summary>
		/// Move annotation in collection.
		/// </summary>
		/// <param name="annotation">Annotation to move.</param>
		/// <param name="step">movement step.</param>
		/// <returns>True if the annotation was moved.</returns>
		public bool MoveAnnotation(PdfAnnotation annotation, int step)
		{
			int oldPosition = this.IndexOf(annotation);
			if (oldPosition == -1) return false;
			if (step == 0) return false;
			// Rejects moves past either end, e.g. position 1 with step -3 gives -2 and returns
			// false.
			if (oldPosition + step < 0 && step < 0) return false;
			if (oldPosition + step >= this.Count && step > 0) return false;

			// Calling the base methods skips the overrides, so Page, P and Annots are not changed
			// here. Annots is then reordered by hand; position 1 with step 2 ends at index 3 in
			// both lists.
			base.RemoveItem(oldPosition);
			base.InsertItem(oldPosition + step, annotation);

			PdfCosArray annots = (PdfCosArray)(this.addressPosition.ContentStreamContainer[PdfNames.Annots]);
			var tempAnnot = annots[oldPosition];
			annots.RemoveAt(oldPosition);
			annots.Insert(oldPosition + step, tempAnnot);
			return true;
		}
	}
}
