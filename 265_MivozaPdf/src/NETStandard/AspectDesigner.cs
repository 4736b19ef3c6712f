/*
 * Wraps a COS object as an indirect object with an object number and generation. Numbering,
 * processing and writing each compare the context's EnableBookmark id with an id stored for that
 * step, so each step runs once per context. Writing records the object's stream offset in
 * RemovePlugin under its number, then emits the number, an opening marker, the contained object
 * and a closing marker.
 */
using System.ComponentModel;
using System.Xml.XPath;
using Mivoza.Pdf;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.NETStandard
{
	internal class AspectDesigner : PdfCosObject, GroupToken, Mivoza.Pdf.Core.IPdfIndirectObject
	{
		private PdfCosObject containedObject;

		private long objectNumber;

		private long generation;

		/// <summary>
		/// The three context ids start at 0, so a context whose EnableBookmark is 0 counts as
		/// already seen by numbering, writing and processing.
		/// </summary>
		private int numberingContextId;

		private int writeContextId;

		private int processContextId;

		internal PdfCosObject ContainedObject
		{
			get
			{
				return this.containedObject;
			}
		}

		/// <summary>
		/// The setter discards its value; numbers change only through the assignment methods or
		/// ObjectNumber.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public long Number
		{
			get
			{
				return this.ObjectNumber;
			}
			set
			{
			}
		}

		internal long ObjectNumber
		{
			get
			{
				return this.objectNumber;
			}
			set
			{
				this.objectNumber = value;
			}
		}

		internal long Generation
		{
			get
			{
				return this.generation;
			}
			set
			{
				this.generation = value;
			}
		}

		internal AspectDesigner(PdfCosObject containedObject)
		{
			this.urlMap = PdfCosObjectType.CosContainer;
			this.containedObject = containedObject;
		}

		/// <summary>
		/// Assigns a number only on the first call for a context. With nextObjectNumber 7 and a new
		/// context, objectNumber becomes 7 and 8 is returned; a repeat call in that context returns
		/// 7 unchanged.
		/// </summary>
		internal long FreeSolution(ConditionInvoker context, long nextObjectNumber)
		{
			if (context.EnableBookmark != this.numberingContextId)
			{
				this.numberingContextId = context.EnableBookmark;
				this.objectNumber = nextObjectNumber;
				nextObjectNumber = nextObjectNumber + 1;
			}
			return nextObjectNumber;
		}

		/// <summary>
		/// Returns true the first time a context id is seen and false on repeat calls with that id.
		/// saveContext must be a ConditionInvoker.
		/// </summary>
		public bool ProcessObject(object saveContext)
		{
			int enableBookmark = (saveContext as ConditionInvoker).EnableBookmark;
			bool flag = !(this.processContextId == enableBookmark);
			this.processContextId = enableBookmark;
			return flag;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public long AssignObjectNumber(object saveContext, long objectNumber)
		{
			return this.FreeSolution(saveContext as ConditionInvoker, objectNumber);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public long AssignObjectNumberNoCheck(object saveContext, long objectNumber)
		{
			this.numberingContextId = (saveContext as ConditionInvoker).EnableBookmark;
			this.objectNumber = objectNumber;
			return objectNumber = objectNumber + 1;
		}

		/// <summary>
		/// The objectNumber argument is not used; the offset and header use the stored number.
		/// </summary>
		internal override void Write(PdfWriteContext context, long objectNumber)
		{
			if (context.EnableBookmark != this.writeContextId)
			{
				this.writeContextId = context.EnableBookmark;
				context.RemovePlugin[this.objectNumber] = context.DisconnectDomain.Position;
				BookmarkHelper.WriteIntegers(context.DisconnectDomain, new long[] { this.objectNumber });
				context.DisconnectDomain.Write(PdfCosObject.childName, 0, PdfCosObject.messageAvailable);
				this.ContainedObject.DetachPlugin(context, this.objectNumber);
				context.DisconnectDomain.Write(PdfCosObject.activeOptions, 0, PdfCosObject.childOutput);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Write(object saveContext, long objectNumber)
		{
			this.DetachPlugin(saveContext as ConditionInvoker, objectNumber);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void WriteNoCheck(object saveContext, long objectNumber)
		{
			this.DetachPlugin(saveContext as ConditionInvoker, objectNumber);
		}
	}
}
