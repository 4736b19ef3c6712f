using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Spatial
{
	/// <summary>
	/// Represents collection of PdfViewport .
	/// </summary>
	public partial class PdfViewportCollection : Collection<PdfViewport>
	{
		/// <summary>
		/// This array backs the list and is changed together with it by the overrides below.
		/// </summary>
		private PdfCosArray m_cosArray;

		#region "constructors"

		/// <summary>
		/// Initializes new instance of PdfViewportCollection.
		/// </summary>
		public PdfViewportCollection() : base()
		{
			m_cosArray = new PdfCosArray();
		}

		/// <summary>
		/// Initializes new instance of PdfViewportCollection from details.
		/// </summary>
		/// <param name="cosArray"></param>
		internal PdfViewportCollection(PdfCosArray cosArray) : base()
		{
			m_cosArray = cosArray;
			for (int i = 0; i < cosArray.Length; i++)
			{
				PdfCosDictionary cosDictionary = cosArray[i] as PdfCosDictionary;
				if (cosDictionary != null)
				{
					PdfViewport viewport = new PdfViewport(cosDictionary);
					// The base method is called directly, so the array that is already populated
					// is not written again; skipping non-dictionaries means list indexes can
					// differ from array indexes.
					base.InsertItem(Count, viewport);
				}			
			}
		}

		#endregion

		#region "methods"

		internal PdfCosArray CosArray
		{
			get
			{
				return m_cosArray;
			}
		}

		/// <summary>
		/// Inserts the item at specified index.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="newViewport"></param>
		protected override void InsertItem(int index, PdfViewport newViewport)
		{
			base.InsertItem(index, newViewport);
			// This check stops a viewport whose dictionary is already in the array from being
			// added to it a second time.
			if (m_cosArray.IndexOf(newViewport.CosDictionary) == -1)
			{
				m_cosArray.Insert(index, newViewport.CosDictionary);
			}
		}

		/// <summary>
		/// Replaces the item at specified index.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="viewport"></param>
		protected override void SetItem(int index, PdfViewport viewport)
		{
			// The old dictionary is located in the backing array by reference, because the two
			// indexes can differ, and is replaced there as well.
			PdfViewport oldViewport = this[index];
			base.SetItem(index, viewport);
			int cosIndex = m_cosArray.IndexOf(oldViewport.CosDictionary);
			if (cosIndex == -1)
			{
				m_cosArray.Add(viewport.CosDictionary);
			}
			else
			{
				m_cosArray[cosIndex] = viewport.CosDictionary;
			}
		}

		/// <summary>
		/// Removes item at the specified index.
		/// </summary>
		/// <param name="index"></param>
		protected override void RemoveItem(int index)
		{
			PdfViewport viewport = this[index];
			base.RemoveItem(index);
			// The removal is matched by dictionary rather than by index, because the two indexes
			// can differ.
			m_cosArray.Remove(viewport.CosDictionary);
		}

		/// <summary>
		/// Removes all items.
		/// </summary>
		protected override void ClearItems()
		{
			base.ClearItems();
			m_cosArray.Clear();
		}

		#endregion
	}
}
