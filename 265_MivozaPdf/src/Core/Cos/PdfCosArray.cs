/*
 * Holds an ordered list of COS objects that models a PDF array, with indexed access, typed
 * readers, serialization and a change flag for saving. Every mutation sets _addRevisionChanged,
 * and Modified also reports changes found in nested plain dictionaries and arrays.
 * SetHasChangesRecursive sets or resets that flag across the whole nested tree for one batch
 * number. Write emits PDF array syntax and turns container elements into indirect references,
 * while ToString builds similar text for display.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Core.Cos
{
	public partial class PdfCosArray : PdfCosObject
	{
		/// <summary>
		/// Batch number of the last SetHasChangesRecursive call that reached this array; a repeated
		/// call with the same number returns at once, so shared or cyclic sub-objects are not
		/// visited twice.
		/// </summary>
		private int _addRevision;
		/// <summary>
		/// Own change flag; it starts true from every constructor because they all chain to the
		/// List constructor, and each mutating member sets it.
		/// </summary>
		private bool _addRevisionChanged;
		/// <summary>
		/// The List constructor stores the caller's list itself, not a copy, so changes made
		/// through either reference are seen by both.
		/// </summary>
		private List<PdfCosObject> items;

		public PdfCosArray()
			: this(new List<PdfCosObject>())
		{
		}

		/// <summary>
		/// Wraps each double in a PdfCosNumber in order, e.g. (0, 0, 612, 792) gives four number
		/// elements.
		/// </summary>
		public PdfCosArray(params double[] items)
			: this()
		{
			if (items == null)
				throw new ArgumentNullException("Items cannot be null");

			for (int index = 0; index < items.Length; ++index)
				this.items.Add(new PdfCosNumber(items[index]));
		}

		internal PdfCosArray(params PdfCosObject[] items)
			: this()
		{
			if (items == null)
				throw new ArgumentNullException("Items cannot be null");

			this.items.AddRange(items);
		}

		internal PdfCosArray(List<PdfCosObject> items)
		{
			if (items == null)
				throw new ArgumentNullException("Items cannot be null");

			this.items = items;
			this._addRevisionChanged = true;
			type = PdfCosObjectType.Array;
		}

		/// <summary>
		/// Converts each int to double before wrapping, so the elements are the same number kind
		/// the double constructor makes.
		/// </summary>
		internal PdfCosArray(int[] items)
			: this()
		{
			if (items == null)
				throw new ArgumentNullException("Items cannot be null");

			for (int index = 0; index < items.Length; ++index)
				this.items.Add(new PdfCosNumber((double)items[index]));
		}

		/// <summary>
		/// True when this array's own flag is set or any nested element reports a change; the
		/// search is depth-first and stops at the first modified element.
		/// </summary>
		internal bool Modified
		{
			get
			{
                if (_addRevisionChanged)
                    return _addRevisionChanged;

				for (int i = 0; i < items.Count; ++i)
				{
					var dictionary = items[i] as PdfCosDictionary;
					if (dictionary != null)
					{
						// Only objects whose Type is still Dictionary are searched, so
						// PdfCosDictionaryContainer elements, whose Type is Cos, do not count
						// here.
						if (dictionary.Type == PdfCosObjectType.Dictionary)
						{
							if (dictionary.Modified)
								return dictionary.Modified;
						}
					}
					else
					{
						var array = items[i] as PdfCosArray;
						if (array != null)
						{
							if (array.Modified)
								return array.Modified;
						}
					}
				}

				return false;
			}
			set
			{
                _addRevisionChanged = value;
			}
		}

		/// <summary>
		/// Sets the own flag to hasChanges and repeats on every nested dictionary and array.
		/// Because _addRevision starts at 0, a first call with batch number 0 does nothing; a new
		/// number per batch, e.g. 5 then 6, makes the tree be visited again.
		/// </summary>
		internal void SetHasChangesRecursive(bool hasChanges, int changesBatchNumber)
		{
			if (_addRevision == changesBatchNumber)
				return;

            _addRevisionChanged = hasChanges;
			_addRevision = changesBatchNumber;

			for (int i = 0; i < items.Count; ++i)
			{
				var dictionaryObect = items[i] as PdfCosDictionary;
				if (dictionaryObect != null)
					dictionaryObect.SetHasChangesRecursive(hasChanges, changesBatchNumber);
				else
				{
					var arrayObject = items[i] as PdfCosArray;
					if (arrayObject != null)
						arrayObject.SetHasChangesRecursive(hasChanges, changesBatchNumber);
				}
			}
		}

		public int Length
		{
			get
			{
				return items.Count;
			}
		}

		public PdfCosObject this[int index]
		{
			get
			{
				if (index < 0 || index >= items.Count)
					throw new ArgumentOutOfRangeException("index");

				return items[index];
			}
			set
			{
				if (index < 0 || index >= items.Count)
					throw new ArgumentOutOfRangeException("index");

				// Storing the array inside itself is skipped without error, and the flag then
				// stays unchanged.
				if (this != value)
				{
					items[index] = value;
                    _addRevisionChanged = true;
				}
			}
		}

		public void Add(PdfCosObject item)
		{
			if (item == null)
				throw new ArgumentNullException("item", "item cannot be null.");

			// Same self-containment guard as the indexer; null is rejected here, unlike in the
			// list-taking constructors.
			if (this != item)
			{
				items.Add(item);
                _addRevisionChanged = true;
			}
		}

		public void AddRange(PdfCosArray array)
		{
			if (array == null)
				throw new ArgumentNullException("array", "array cannot be null.");

			// Goes through Add, so each element gets the null and self-reference checks; the flag
			// is set afterwards even when array is empty.
			for (int i = 0; i < array.Length; ++i)
			{
				Add(array[i]);
			}

            _addRevisionChanged = true;
		}

		/// <summary>
		/// The position is not range-checked here; List.Insert throws ArgumentOutOfRangeException
		/// for an index below 0 or above Length.
		/// </summary>
		public void Insert(int index, PdfCosObject item)
		{
			if (item == null)
				throw new ArgumentNullException("item", "item cannot be null.");

			if (this != item)
			{
				items.Insert(index, item);
                _addRevisionChanged = true;
			}
		}

		/// <summary>
		/// Sets the modified flag, so clearing alone is seen by an incremental save.
		/// </summary>
		public void Clear()
		{
			items.Clear();
            _addRevisionChanged = true;
		}

		public void RemoveAt(int index)
		{
			if (index < 0 || index >= items.Count)
				throw new ArgumentOutOfRangeException("index");

			items.RemoveAt(index);
            _addRevisionChanged = true;
		}

		/// <summary>
		/// Removes the first equal element per List.Remove and sets the flag whether or not
		/// anything was found.
		/// </summary>
		public void Remove(PdfCosObject obj)
		{
			var removed = items.Remove(obj);
            _addRevisionChanged = true;
		}

		/// <summary>
		/// Returns -1 when obj is not found, per List.IndexOf.
		/// </summary>
		public int IndexOf(PdfCosObject obj)
		{
			return items.IndexOf(obj);
		}

		internal PdfCosObject GetValueInternal(int index)
		{
			if (index < 0 || index >= items.Count)
				throw new ArgumentOutOfRangeException("index");

			return items[index];
		}

		/// <summary>
		/// An element that is not a PdfCosNumber reads as 0, so a stored 0 and a wrong type look
		/// alike; an index out of range still throws.
		/// </summary>
		public double GetElementAsNumber(int index)
		{
			var num = GetValueInternal(index) as PdfCosNumber;

			if (num == null)
				return 0;

			return num.Value;
		}

		/// <summary>
		/// The cast truncates toward zero, e.g. 2.7 gives 2 and -2.7 gives -2.
		/// </summary>
		internal int GetElementAsNumberInt(int index)
		{
			var num = GetValueInternal(index) as PdfCosNumber;

			if (num == null)
				return 0;

			return (int)num.Value;
		}

		/// <summary>
		/// Uses ToString of whatever is stored, so a number, name or nested array comes back in its
		/// text form.
		/// </summary>
		public string GetElementAsString(int index)
		{
			var str = GetValueInternal(index);
			if (str != null)
				return str.ToString();

			return null;
		}

		/// <summary>
		/// Elements that are not PdfCosBoolean read as false.
		/// </summary>
		public bool GetElementAsBool(int index)
		{
			var bo = GetValueInternal(index) as PdfCosBoolean;

			if (bo == null)
				return false;

			return bo.Value;
		}

		/// <summary>
		/// Replaces inside the current range, appends at Length, and beyond that pads with
		/// PdfCosNull.Value first. Example: with Length 2 and index 4 the loop adds nulls at 2, 3
		/// and 4, giving Length 5, then position 4 is overwritten with item.
		/// </summary>
		internal void SetElement(int index, PdfCosObject item, bool replace)
		{
			if (item == null)
				throw new ArgumentNullException("item", "item cannot be null.");

			if (index < items.Count)
			{
				this[index] = item;
				return;
			}

			if (index == items.Count)
			{
				Add(item);
				return;
			}

			for (int i = items.Count; i <= index; ++i)
				Add(PdfCosNull.Value);

			this[index] = item;
		}

		/// <summary>
		/// Non-number elements become 0 and numbers are truncated to int, so the result has one
		/// entry per element.
		/// </summary>
		internal int[] GetItemsAsInt()
		{
			var array = new int[items.Count];

			for (int i = 0; i < array.Length; ++i)
			{
				var number = items[i] as PdfCosNumber;

				if (number != null)
					array[i] = (int)number.Value;
				else
					array[i] = 0;
			}

			return array;
		}

		/// <summary>
		/// Same mapping as GetItemsAsInt but keeps the double values.
		/// </summary>
		internal double[] GetItemsAsDouble()
		{
			var array = new double[items.Count];

			for (int i = 0; i < array.Length; ++i)
			{
				var number = items[i] as PdfCosNumber;

				if (number != null)
					array[i] = number.Value;
				else
					array[i] = 0;
			}

			return array;
		}

		/// <summary>
		/// Container elements are written as an indirect reference from their Number plus the '0 R
		/// ' token; every other element is written inline with objectNumber passed on, so nested
		/// strings are encrypted with the owning object's number, and is followed by a space.
		/// </summary>
		internal override void Write(PdfWriteContext context, long objectNumber)
		{
			PdfWriteHelper.WriteAToken(context.Stream, "[");

			for (int i = 0; i < items.Count; ++i)
			{
				var dictionaryObect = items[i] as PdfCosDictionaryContainer;

				if (dictionaryObect != null)
				{
					PdfWriteHelper.WriteUInt(context.Stream, dictionaryObect.Number);
					PdfWriteHelper.WriteAToken(context.Stream, "0 R ");
				}
				else
				{
					items[i].Write(context, objectNumber);
					PdfWriteHelper.WriteAToken(context.Stream, " ");
				}
			}

			PdfWriteHelper.WriteAToken(context.Stream, "]");
		}

		/// <summary>
		/// Releases each element first, then empties the list; a container element only clears its
		/// own entries, per its override.
		/// </summary>
		internal override void ReleaseItems()
		{
			for (int i = 0; i < items.Count; ++i)
			{
				items[i].ReleaseItems();
			}
			items.Clear();
		}

		/// <summary>
		/// Fills a new array with the Clone result of each element; the copy starts modified
		/// because the parameterless constructor sets the flag.
		/// </summary>
		internal override PdfCosObject InsertCondition()
		{
			var cloneArray = new PdfCosArray();

			for (int i = 0; i < items.Count; ++i)
			{
				cloneArray.Add(items[i].Clone());
			}

			return cloneArray;
		}

		/// <summary>
		/// Order matters: element i is compared only with element i of the other array, and the
		/// lengths must be equal.
		/// </summary>
		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			var pdfCosArray = objectToMatch as PdfCosArray;

			if (pdfCosArray == null)
				return false;

			if (pdfCosArray.Length != Length)
				return false;

			for (int index = 0; index < Length; ++index)
			{
				var pdfCosObject = pdfCosArray.GetValueInternal(index);

				if (!GetValueInternal(index).IsLogicalMatch(pdfCosObject))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Containers appear as 'N 0 R' using Number, or LoadedNumber when Number is 0.
		/// </summary>
		public override string ToString()
		{
			var stringBuilder = new StringBuilder();

			stringBuilder.Append("[");

			for (int i = 0; i < items.Count; ++i)
			{
				var dictionaryObject = items[i] as PdfCosDictionaryContainer;

				if (dictionaryObject != null)
				{
					stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0} 0 R ", (object)(dictionaryObject.Number == 0L ? dictionaryObject.LoadedNumber : dictionaryObject.Number));

				}
				else
				{
					stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0} ", (object)items[i].ToString());
				}
			}

			stringBuilder.Append("]");

			return stringBuilder.ToString();
		}
	}
}
