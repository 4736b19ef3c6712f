/*
 * Models a PDF dictionary as a map from PdfCosName keys to COS values, with typed readers that
 * fall back to defaults, a change flag for saving, and serialization. String keys are resolved to
 * names through PdfNames.GetMatchingName and must start with '/'. Each mutation sets
 * _addRevisionChanged; Modified also looks into nested plain dictionaries and arrays, and
 * SetHasChangesRecursive walks the same tree for one batch number. ConvertToCosPage and
 * ConvertToCosStream build derived objects over the same map.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Core.Cos
{
	public partial class PdfCosDictionary : PdfCosObject
	{
		private int _addRevision;
		private bool _addRevisionChanged;
		/// <summary>
		/// Entry order follows Dictionary enumeration, and the key list, the text form and the
		/// written output all use that order.
		/// </summary>
		protected Dictionary<PdfCosName, PdfCosObject> items;

		public PdfCosDictionary()
		{
			items = new Dictionary<PdfCosName, PdfCosObject>();
			_addRevisionChanged = true;
			type = PdfCosObjectType.Dictionary;
		}

		/// <summary>
		/// Reads alternating key/value pairs; a trailing odd element is ignored, e.g. five items
		/// give two pairs.
		/// </summary>
		internal PdfCosDictionary(params PdfCosObject[] list)
			: this()
		{
			for (int i = 0; i < list.Length / 2; ++i)
				items[list[2 * i] as PdfCosName] = list[2 * i + 1];
		}

		/// <summary>
		/// Uses the given map itself, not a copy, and starts unmodified, unlike the parameterless
		/// constructor; null gives an empty map.
		/// </summary>
		internal PdfCosDictionary(Dictionary<PdfCosName, PdfCosObject> items)
		{
			this.items = items ?? new Dictionary<PdfCosName, PdfCosObject>();
			_addRevisionChanged = false;
			type = PdfCosObjectType.Dictionary;
		}
		internal bool Modified
		{
			get
			{
                if (_addRevisionChanged)
                    return _addRevisionChanged;
				foreach (var p in items)
				{
					var dictionary = p.Value as PdfCosDictionary; // do not count CosStream that is derived from CosDict.
					if (dictionary != null)
					{
						// This Type check also leaves out PdfCosDictionaryContainer, whose Type is
						// Cos.
						if (dictionary.Type == PdfCosObjectType.Dictionary)
						{
							if (dictionary.Modified)
								return dictionary.Modified;
						}
					}
					else
					{
						var array = p.Value as PdfCosArray;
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

		internal Dictionary<PdfCosName, PdfCosObject> Items
		{
			get
			{
				return items;
			}
		}

		public int Count
		{
			get
			{
				return items.Count;
			}
		}

		/// <summary>
		/// Returns each key's name text in the map's enumeration order.
		/// </summary>
		public string[] Keys
		{
			get
			{
				var keys = new string[Count];
				int index = 0;

				foreach (var item in items)
				{
					keys[index] = item.Key.Value;
					index++;
				}

				return keys;
			}
		}

		/// <summary>
		/// Reading a missing key gives null rather than throwing. Assigning null removes the key
		/// and sets the flag only if the key was present; any non-null assignment sets the flag,
		/// even when the same value was already stored.
		/// </summary>
		public PdfCosObject this[PdfCosName key]
		{
			get
			{
				return items.ContainsKey(key) ? items[key] : null;
			}
			set
			{
				if (value != null)
				{
					items[key] = value;
                    _addRevisionChanged = true;
				}
				else
				{
					if (items.ContainsKey(key))
					{
						items.Remove(key);
						_addRevisionChanged = true;
					}
				}
			}
		}

		/// <summary>
		/// One 'key value' line per entry between '&lt;&lt;' and '&gt;&gt;'; containers are shown
		/// as references using Number, or LoadedNumber when Number is 0.
		/// </summary>
		public override string ToString()
		{
			var sb = new StringBuilder();

			sb.Append("<<\n");

			foreach (var item in items)
			{
				var dictionaryObject = item.Value as PdfCosDictionaryContainer;
				if (dictionaryObject != null)
				{
					sb.AppendFormat(CultureInfo.InvariantCulture, "{0} {1} 0 R\n", (object)item.Key, (object)(dictionaryObject.Number == 0L ? dictionaryObject.LoadedNumber : dictionaryObject.Number));
				}
				else
				{
					sb.AppendFormat(CultureInfo.InvariantCulture, "{0} {1}\n", (object)item.Key, (object)item.Value.ToString());
				}
			}

			sb.Append(">>");

			return sb.ToString();
		}

		/// <summary>
		/// Unlike Modified, this recurses into every PdfCosDictionary, containers and streams
		/// included, because no Type check is made; the batch number stops repeat visits as in
		/// PdfCosArray.
		/// </summary>
		internal void SetHasChangesRecursive(bool hasChanges, int changesBatchNumber)
		{
			if (_addRevision == changesBatchNumber)
				return;

            _addRevisionChanged = hasChanges;
			_addRevision = changesBatchNumber;

			foreach (var item in items)
			{
				var dictionaryObject = item.Value as PdfCosDictionary;
				if (dictionaryObject != null)
					dictionaryObject.SetHasChangesRecursive(hasChanges, changesBatchNumber);
				else
				{
					var arrayObject = item.Value as PdfCosArray;
					if (arrayObject != null)
						arrayObject.SetHasChangesRecursive(hasChanges, changesBatchNumber);
				}
			}
		}

		internal override void Write(PdfWriteContext context, long objectNumber)
		{
			WriteDictionary(context, objectNumber);
		}

		internal void WriteDictionary(PdfWriteContext context, long objectNumber)
		{
			PdfWriteHelper.WriteAToken(context.Stream, "<<"); // writing dictionary start marker
			WriteDictionaryContext(context, objectNumber);
			PdfWriteHelper.WriteAToken(context.Stream, ">>"); // writing dictionary end marker
		}

		/// <summary>
		/// Writes entries without the enclosing markers: each encoded name, a space, then an 'N 0
		/// R' reference for any IPdfIndirectObject or the value written inline with objectNumber.
		/// </summary>
		internal void WriteDictionaryContext(PdfWriteContext context, long objectNumber)
		{
			foreach (var item in items)
			{
				PdfCosName name = item.Key;
				// Library bookkeeping entries (font resources, envelope marks) stay in memory only.
				if (name.Value.StartsWith("/MIVOZA.Pdf:", System.StringComparison.Ordinal))
					continue;
				PdfWriteHelper.WriteAToken(context.Stream, PdfNameHelper.EncodeName(name.Value, true));
				context.Stream.WriteByte((byte)' ');
				var indirectObject = item.Value as IPdfIndirectObject;
				if (indirectObject != null)
				{
					PdfWriteHelper.WriteUInt(context.Stream, indirectObject.Number);
					PdfWriteHelper.WriteAToken(context.Stream, "0 R");
				}
				else
					item.Value.Write(context, objectNumber);
			}
		}

		/// <summary>
		/// The setter validates the key only when it is not yet present, then stores through the
		/// name indexer, so null again removes the entry.
		/// </summary>
		public PdfCosObject this[string key]
		{
			get
			{
				var name = PdfNames.GetMatchingName(key);
				return this[name];
			}

			set
			{
				if (this[key] == null)
					ToEnsure(key);
				var name = PdfNames.GetMatchingName(key);
				this[name] = value;
			}
		}

		/// <summary>
		/// Throws when the key is null or empty, or does not start with '/'.
		/// </summary>
		private void ToEnsure(string keyString)
		{
			if (keyString == null || keyString.Length == 0)
				throw new ArgumentNullException("Dictionary key cannot be null or empty.");

			if (!keyString.StartsWith("/"))
				throw new ArgumentException("Dictionary key must start with /.");
		}

		/// <summary>
		/// This and the readers below return defaultValue when the key is missing or holds another
		/// COS type; a type mismatch never throws.
		/// </summary>
		internal byte[] GetValAsBinaryStrOrDefault(string keyString, byte[] defaultValue)
		{
			var name = this[keyString] as PdfCosString;
			return (name == null) ? defaultValue : name.BinaryValue;
		}

		internal PdfCosArray GetArrayValOrDefault(string keyString, PdfCosArray defaultValue)
		{
			var array = this[keyString] as PdfCosArray;
			return (array == null) ? defaultValue : array;
		}

		internal PdfCosDictionaryContainer GetDictValOrDefault(string keyString, PdfCosDictionaryContainer defaultValue)
		{
			var dictionary = this[keyString] as PdfCosDictionaryContainer;
			return (dictionary == null) ? defaultValue : dictionary;
		}

		internal double GetOptDoubleOrDefault(string keyString, double defaultValue)
		{
			var number = this[keyString] as PdfCosNumber;
			return (number == null) ? defaultValue : number.Value;
		}

		public double GetKeyValueAsNumber(PdfCosName key, double defaultValue)
		{
			var number = this[key] as PdfCosNumber;

			if (number == null)
				return defaultValue;

			return number.Value;
		}

		/// <summary>
		/// Number values are truncated toward zero by the int cast.
		/// </summary>
		internal int GetIntValOrDefault(string keyString, int defaultValue)
		{
			var number = this[keyString] as PdfCosNumber;
			return (number == null) ? defaultValue : (int)number.Value;
		}

		internal int GetIntValOrDefault(PdfCosName keyName, int defaultValue)
		{
			var number = this[keyName] as PdfCosNumber;
			return number == null ? defaultValue : (int)number.Value;
		}

		/// <summary>
		/// Any stored value is turned into text by ToString, so a number or name is returned as
		/// text rather than defaultValue.
		/// </summary>
		internal string GetStrValOrDefault(string keyString, string defaultValue)
		{
			var value = this[keyString];
			return (value == null) ? defaultValue : value.ToString();
		}

		public string GetKeyValueAsString(PdfCosName key, string defaultValue)
		{
			var value = this[key];

			if (value == null)
				return defaultValue;

			return value.ToString();
		}

		internal bool GetOptBoolOrDefault(string keyString, bool defaultValue)
		{
			var boolean = this[keyString] as PdfCosBoolean;
			return (boolean == null) ? defaultValue : boolean.Value;
		}

		public bool GetKeyValueAsBool(PdfCosName key, bool defaultValue)
		{
			var boolean = this[key] as PdfCosBoolean;

			if (boolean == null)
				return defaultValue;

			return boolean.Value;
		}

		/// <summary>
		/// Validates the key first, so a malformed key throws even if nothing would be removed; the
		/// flag is set whether or not the key existed.
		/// </summary>
		internal void RemoveKeyDef(string keyString)
		{
			ToEnsure(keyString);
			PdfCosName name = PdfNames.GetMatchingName(keyString);
			this[name] = null;
            _addRevisionChanged = true;
		}

		/// <summary>
		/// The container and this dictionary share one items map, so later edits through either are
		/// seen in both; the container starts unmodified.
		/// </summary>
		internal PdfCosDictionaryContainer ConvertToCosPage()
		{
			return new PdfCosDictionaryContainer(items);
		}

		/// <summary>
		/// Hands the same map to a new PdfCosStream.
		/// </summary>
		internal PdfCosStream ConvertToCosStream()
		{
			return new PdfCosStream(items);
		}

		/// <summary>
		/// Order-independent: the counts must match, and every key of the other dictionary must
		/// exist here with a logically matching value.
		/// </summary>
		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			var pdfCosDictionary = objectToMatch as PdfCosDictionary;

			if (pdfCosDictionary == null)
				return false;

			if (pdfCosDictionary.Items.Count != items.Count)
				return false;

			foreach (var p in pdfCosDictionary.items)
			{
				var value = this[p.Key];
				if (value == null)
					return false;

				if (!p.Value.IsLogicalMatch(value))
					return false;
			}

			return true;
		}
	}
}
