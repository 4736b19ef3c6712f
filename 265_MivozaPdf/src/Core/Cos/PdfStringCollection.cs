/*
 * A string list kept in step with a PdfCosArray: each insert, set, remove and clear is repeated on
 * the array at the same index, and SortCommand hands out that array. A null string is stored as
 * PdfCosNull.
 */
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Core.Cos
{
	public class PdfStringCollection : Collection<string>
	{
		PdfCosArray cosArray;

		public PdfStringCollection()
		{
			this.cosArray = new PdfCosArray();
		}

		/// <summary>
		/// Wraps the given array in place; entries that are not PdfCosString appear as null.
		/// base.InsertItem is used so loading does not insert each value into the array a second
		/// time.
		/// </summary>
		internal PdfStringCollection(PdfCosArray cosArray)
		{
			this.cosArray = cosArray;
			for (int i = 0; i < cosArray.Length; i++)
			{
				PdfCosString pdfCosString = cosArray[i] as PdfCosString;
				if (pdfCosString != null)
				{
					base.InsertItem(i, pdfCosString.Value);
				}
				else
				{
					base.InsertItem(i, null);
				}
			}
		}

		internal PdfCosObject SortCommand
		{
			get { return this.cosArray; }
		}

		 protected override void InsertItem(int index, string newItem)
		{
			base.InsertItem(index, newItem);
			PdfCosObject val = (newItem == null)
				? PdfCosNull.Instance
				: new PdfCosString(newItem);
			this.cosArray.Insert(index, val);
		}

		 protected override void SetItem(int index, string newItem)
		{
			base.SetItem(index, newItem);
			PdfCosObject val = (newItem == null)
				? PdfCosNull.Instance
				: new PdfCosString(newItem);
			this.cosArray[index] = val;
		}

		 protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			this.cosArray.RemoveAt(index);
		}

		 protected override void ClearItems()
		{
			base.ClearItems();
			this.cosArray.Clear();
		}
	}
}
