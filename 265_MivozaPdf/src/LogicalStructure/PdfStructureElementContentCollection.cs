using Mivoza.Pdf.Core.Cos;
using System.Collections.ObjectModel;
using System;

namespace Mivoza.Pdf.LogicalStructure
{
	/// <summary>
	/// Container of structure element content items represented via IPdfStructureElementContent instances.
	/// </summary>
	public class PdfStructureElementContentCollection : Collection<IPdfStructureElementContent>, IPdfStructureElement, IPdfStructureElementContent
    {
		PdfCosArray m_array;
		PdfStructureElement m_parentElement;

		/// <summary>
		/// Initializes a new instance of the PdfStructureElementContentCollection class.
		/// </summary>
		public PdfStructureElementContentCollection()
		{
			m_array = new PdfCosArray();
		}

		internal PdfStructureElementContentCollection(PdfStructureElement structureElement, PdfCosArray array, PdfFixedDocument doc)
		{
			m_parentElement = structureElement;
			m_array = array;
			for(int i = 0; i < array.Length; i++)
			{
				// Each raw array entry is resolved against the parent element; entries that
				// resolve to null are skipped.
				var content = PdfStructureElement.ReadContent(structureElement, array[i], doc);
				if (content != null)
				{
					// This calls base.InsertItem rather than the override, so m_array is not
					// touched again and the loaded entries are not duplicated. Items are appended
					// at Count, so skipped entries leave no gaps in the managed list.
					base.InsertItem(Count, content);
				}
			}
		}

		internal PdfStructureElement ConnectProcess
		{
			get { return m_parentElement; }
			set { m_parentElement = value; }
		}

		/// <summary>
		/// Gets internal PDF object that backs current instance of PdfStructureElementContentCollection class.
		/// </summary>
		public PdfCosObject CosContent
		{
			get { return m_array; }
		}

		/// <summary>
		/// Inserts an element into collection with specific index.
		/// </summary>
		/// <param name="index">The zero-based index.</param>
		/// <param name="newItem">The element.</param>
		protected override void InsertItem(int index, IPdfStructureElementContent newItem)
        {
			// Nesting is rejected so that this wrapper's array never ends up inside another
			// content array.
			if (newItem is PdfStructureElementContentCollection)
			{
				throw new ArgumentOutOfRangeException("A collection cannot be child of another collection.");

			}

			// The managed list and m_array are changed at the same index, so both stay in step
			// item for item.
			base.InsertItem(index, newItem);
			m_array.Insert(index, newItem.CosContent);
            var newElement = newItem as PdfStructureElement;
            if (newElement != null)
            {
				// Children added here take the owning element as their Parent. For a collection
				// built with the public constructor that owner is null until ConnectProcess is
				// set.
				newElement.Parent = m_parentElement;
            }
		}

		/// <summary>
		/// Replaces an element item with the specified index.
		/// </summary>
		/// <param name="index">The zero-based index.</param>
		/// <param name="newItem">The element.</param>
		protected override void SetItem(int index, IPdfStructureElementContent newItem)
		{
			base.SetItem(index, newItem);
			// The old item keeps whatever Parent it had before; only the new item is re-parented.
			m_array[index] = newItem.CosContent;
            var newElement = newItem as PdfStructureElement;
            if (newElement != null)
            {
				newElement.Parent = m_parentElement;
            }
		}

		/// <summary>
		/// Removes item with the specified index.
		/// </summary>
		/// <param name="index">The zero-based index.</param>
		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			// Removal updates both lists at the same index. The removed element's Parent is left
			// as it was.
			m_array.RemoveAt(index);
		}

		/// <summary>
		/// Performs a clear item operation.
		/// </summary>
		protected override void ClearItems()
		{
			base.ClearItems();
			m_array.Clear();
		}
	}
}
