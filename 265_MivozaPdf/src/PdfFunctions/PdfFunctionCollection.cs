/*
 * Keeps a list of PdfFunction objects in step with the COS array they came from, so adding,
 * replacing, removing or clearing items also edits that array. The constructor builds items from
 * the array's entries without writing back to it.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.PdfFunctions
{
	public class PdfFunctionCollection : System.Collections.ObjectModel.Collection<PdfFunction>
	{
		#region members
		private PdfCosArray cosFunctionArray;
		#endregion members

		#region constructors
		internal PdfFunctionCollection(PdfCosArray cosFunctionArray)
		{
			this.cosFunctionArray = cosFunctionArray;

			int i = 0;
			while (i < cosFunctionArray.Length)
			{
				PdfCosDictionary cosFunction = cosFunctionArray[i] as PdfCosDictionaryContainer;

				// An entry that is not a dictionary container is resolved with ToggleFunction;
				// entries that resolve to no dictionary are skipped.
				if (cosFunction == null) // if indirect
				{
					PdfCosDictionary indirectCosFunction = cosFunctionArray.ToggleFunction(i) as PdfCosDictionary;

					if (indirectCosFunction != null)
					{
						cosFunction = indirectCosFunction.FormatWindow();
					}
				}
				
				if (cosFunction != null)
				{
					PdfFunction function = PdfFunction.CreateFromCosFunction(cosFunction);

					// base.InsertItem bypasses the override, so loading never inserts entries the
					// array already holds; an unsupported function type still adds a null item.
					base.InsertItem(this.Count, function);
				}

				i++;
			}
		}
		#endregion constructors

		#region overrides
		protected override void InsertItem(int index, PdfFunction newItem)
		{
			base.InsertItem(index, newItem);

			// Only dictionaries not already in the array are inserted, at the same index as in the
			// collection.
			if (this.cosFunctionArray.IndexOf(newItem.CosDictionary) == -1) // function was created inside collection
			{
				this.cosFunctionArray.Insert(index, newItem.CosDictionary);
			}
		}

		protected override void SetItem(int index, PdfFunction newItem)
		{
			base.SetItem(index, newItem);

			this.cosFunctionArray[index] = newItem.CosDictionary;
		}

		protected override void RemoveItem(int index)
		{
			PdfFunction removedItem = this[index];

			base.RemoveItem(index);

			this.cosFunctionArray.Remove(removedItem.CosDictionary);
		}

		protected override void ClearItems()
		{
			base.ClearItems();

			this.cosFunctionArray.Clear();
		}
		#endregion overrides
	}
}
