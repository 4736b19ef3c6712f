using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Represents a collection of output intents.
	/// </summary>
	public partial class PdfOutputIntentCollection : Collection<PdfOutputIntent>
	{
		private PdfCosArray _outputIntentsArray;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfOutputIntentCollection"/> class.
		/// </summary>
		public PdfOutputIntentCollection()
		{
			_outputIntentsArray = new PdfCosArray();
		}

		internal PdfOutputIntentCollection(PdfCosArray outputIntentsArray)
		{
			// Entries in the array that are not dictionaries are skipped, so collection indexes
			// may not match array positions for such files.
			_outputIntentsArray = outputIntentsArray;

			for (int i = 0; i < outputIntentsArray.Length; ++i)
			{
				PdfCosDictionary dictionary = outputIntentsArray[i] as PdfCosDictionary;

				if (dictionary != null)
				{
					PdfOutputIntent outputIntent = new PdfOutputIntent(dictionary);

					// base.InsertItem is used so that loading does not insert the dictionaries
					// into the array a second time.
					base.InsertItem(Count, outputIntent);
				}
			}
		}

		internal PdfCosArray CosArray
		{
			get { return _outputIntentsArray; }
			set { _outputIntentsArray = value; }
		}

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		/// <param name="index">The Zero-based index at which item should be inserted.</param>
		/// <param name="newItem">The object to insert.</param>
		protected override void InsertItem(int index, PdfOutputIntent newItem)
		{
			// An intent that is already present is ignored silently, so each intent appears only
			// once in both the list and the array.
			if (IndexOf(newItem) == -1)
			{
				base.InsertItem(index, newItem);

				_outputIntentsArray.Insert(index, newItem.CosDictionary);
			}
		}

		/// <summary>
		/// Sets the element at the specified index.
		/// </summary>
		/// <param name="index">The Zero-based index of the item to set.</param>
		/// <param name="newItem">The object to set.</param>
		protected override void SetItem(int index, PdfOutputIntent newItem)
		{
			base.SetItem(index, newItem);

			_outputIntentsArray[index] = newItem.CosDictionary;
		}

		/// <summary>
		/// Removes the element at the specified index.
		/// </summary>
		/// <param name="index">The Zero-based index of the element to remove.</param>
		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);

			_outputIntentsArray.RemoveAt(index);
		}

		/// <summary>
		/// Removes all elements from the collection.
		/// </summary>
		protected override void ClearItems()
		{
			base.ClearItems();

			_outputIntentsArray.Clear();
		}
	}
}
