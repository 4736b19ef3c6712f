/*
 * Adds indirect-object identity to a dictionary: the object number for the current save, the
 * number it was loaded with, and per-save context IDs. During a save the numbering step assigns
 * _number once per context, ProcessObject reports the first visit, and Write emits the numbered
 * object block at most once per context, recording its stream offset in context.Xrefs. Arrays and
 * dictionaries that hold a container write it as a reference to that number.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Core.Cos
{
	public partial class PdfCosDictionaryContainer : PdfCosDictionary, IPdfIndirectObject
	{
        private long _number;
        private long _sequenceNumber;
        private long _loadedNumber;
        private long _originalObjectNumber;

		/// <summary>
		/// Each holds the IdNumber of the last write context that processed, numbered or wrote this
		/// object; comparing it with context.IdNumber makes each step run once per save.
		/// </summary>
		protected int processContextID;
		protected int setObjectNumberContextID;
		protected int saveContextID;

		public PdfCosDictionaryContainer()
		{
            _loadedNumber = 0;
			type = PdfCosObjectType.Cos;
		}

		internal PdfCosDictionaryContainer(Dictionary<PdfCosName, PdfCosObject> items)
			: base(items)
		{
            _loadedNumber = 0;
			type = PdfCosObjectType.Cos;
		}

		internal PdfCosDictionaryContainer(params PdfCosObject[] list)
			: base(list)
		{
            _loadedNumber = 0;
			type = PdfCosObjectType.Cos;
		}

		/// <summary>
		/// Copies each entry through the string indexer, sharing the value objects, then clears the
		/// own flag that the copying set.
		/// </summary>
		public PdfCosDictionaryContainer(PdfCosDictionary dictionary)
		{
            _loadedNumber = 0;
			type = PdfCosObjectType.Cos;
			foreach (string k in dictionary.Keys)
			{
				this[k] = dictionary[k];
			}
			Modified = false;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public long Number
		{
			get
			{
				return _number;
			}
			set
			{
			}
		}

		/// <summary>
		/// Reads and writes the same field that Number returns.
		/// </summary>
		internal long Id
		{
			get
			{
				return _number;
			}
			set
			{
                _number = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public long SequenceNumber
		{
			get
			{
				return _sequenceNumber;
			}
			internal set
			{
                _sequenceNumber = value;
			}
		}

		internal long LoadedNumber
		{
			get
			{
				return _loadedNumber;
			}
			set
			{
                _loadedNumber = value;
			}
		}

		public long OriginalObjectNumber
		{
			get
			{
				return _originalObjectNumber;
			}
			internal set
			{
                _originalObjectNumber = value;
			}
		}

		internal override void ReleaseItems()
		{
			Items.Clear();
		}

		/// <summary>
		/// Runs once per context. When context.Xref is false, or the object has no loaded number,
		/// it takes objectNumber and returns the next one; otherwise it reuses LoadedNumber and
		/// returns objectNumber unchanged. Example: with objectNumber 7, a new object gets 7 and 8
		/// is returned, while one loaded as 3 with Xref set gets 3 and 7 is returned.
		/// </summary>
		internal virtual long AssignObjectNumberInternal(PdfWriteContext context, long objectNumber)
		{
			if (context.IdNumber != setObjectNumberContextID)
			{
				setObjectNumberContextID = context.IdNumber;
				if (!context.Xref)
				{
					_number = objectNumber;
					++objectNumber;
				}
				else if (_loadedNumber == 0)
				{
					_number = objectNumber;
					++objectNumber;
				}
				else
					_number = _loadedNumber;
			}
			return objectNumber;
		}

		/// <summary>
		/// True on the first call for a given context, false on later calls with the same context.
		/// </summary>
		public bool ProcessObject(object saveContext)
		{
			var ctx = saveContext as PdfWriteContext;
			var isFirstVisit = processContextID != ctx.IdNumber;
			processContextID = ctx.IdNumber;
			return isFirstVisit;
		}

		internal bool IsProcessed(int lastWriteCtxID)
		{
			return processContextID == lastWriteCtxID;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public long AssignObjectNumber(object saveContext, long objectNumber)
		{
			return AssignObjectNumberInternal(saveContext as PdfWriteContext, objectNumber);
		}

		/// <summary>
		/// Assigns objectNumber without the once-per-context check and marks this context as
		/// numbered.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public long AssignObjectNumberNoCheck(object saveContext, long objectNumber)
		{
			setObjectNumberContextID = (saveContext as PdfWriteContext).IdNumber;
			_number = objectNumber;
			return ++objectNumber;
		}

		/// <summary>
		/// With context.Xref set, an unmodified object whose number equals its loaded number is not
		/// written again; the saveContextID check stops a second write within one save.
		/// </summary>
		internal override void Write(PdfWriteContext context, long objectNumber)
		{
			if (Modified || !context.Xref || LoadedNumber != Id)
			{
				if (context.IdNumber != saveContextID)
					WriteNoCheck(context, objectNumber);
			}
		}

		/// <summary>
		/// The cast selects the internal overload above, so this runs that check rather than
		/// calling itself.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Write(object saveContext, long objectNumber)
		{
			((PdfCosObject)this).Write(saveContext as PdfWriteContext, objectNumber);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void WriteNoCheck(object saveContextObj, long objectNumber)
		{
			var context = saveContextObj as PdfWriteContext;
			saveContextID = context.IdNumber;

			// The offset is recorded before any bytes of the object are written, so it points at
			// the object number.
			context.Xrefs[_number] = context.Stream.Position;

			PdfWriteHelper.WriteUInt(context.Stream, _number);
			context.Stream.Write(PdfCosObject.ObjStartBytes, 0, PdfCosObject.ObjStartLength);

			// Passes _number so nested values, such as encrypted strings, use this object's
			// number.
			base.Write(context, _number);

			context.Stream.Write(PdfCosObject.EndObjBytes, 0, PdfCosObject.EndObjLength);
		}

		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			var pdfCosPage = objectToMatch as PdfCosDictionaryContainer;

			if (pdfCosPage == null)
				return false;

			return base.IsLogicalMatch(objectToMatch);
		}
	}
}
