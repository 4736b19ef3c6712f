/*
 * A COS stream whose data comes from a caller-supplied Stream and is written by the windowCache
 * callback. Its Length entry is a number wrapped in an AspectDesigner, and WriteNoCheck sets it
 * from the byte count only after the data is written. When SaveSolution is true, the source stream
 * is disposed at the end of the write.
 */
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Xml.XPath;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.NETStandard
{
	internal class MemoryQueue : PdfCosStream
	{
		protected Stream sourceStream;

		private bool disposeStream;

		internal IconEventArgs windowCache;

		internal bool SaveSolution
		{
			get
			{
				return this.disposeStream;
			}
			set
			{
				this.disposeStream = value;
			}
		}

		/// <summary>
		/// The Length number starts empty and gets its value only in WriteNoCheck.
		/// </summary>
		internal MemoryQueue(Stream stream, bool disposeStream)
		{
			this.sourceStream = stream;
			this.disposeStream = disposeStream;
			AspectDesigner aspectDesigner = new AspectDesigner(new PdfCosNumber());
			this[PdfNames.Length] = aspectDesigner;
		}

		public override string ToString()
		{
			// Stands in "..." for the stream data rather than reading the source.
			return string.Format(CultureInfo.InvariantCulture, "{0} {1} obj\r\n{2}\r\nstream\r\n...\r\nendstream\r\nendobj", this.HidePackage, this.SequenceNumber, base.ToString());
		}

		/// <summary>
		/// Writes only when EditXmlFile is set or NavigateWindow is off, and at most once per
		/// context id.
		/// </summary>
		internal override void Write(PdfWriteContext context, long objectNumber)
		{
			if (this.EditXmlFile || !context.NavigateWindow)
			{
				if (context.EnableBookmark != this.saveContextID)
				{
					this.WriteNoCheck(context, objectNumber);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void WriteNoCheck(object saveContextObj, long objectNumber)
		{
			ConditionInvoker context = saveContextObj as ConditionInvoker;
			this.saveContextID = context.EnableBookmark;
			context.RemovePlugin[this.HidePackage] = context.DisconnectDomain.Position;
			BookmarkHelper.WriteIntegers(context.DisconnectDomain, new long[] { this.HidePackage });
			context.DisconnectDomain.Write(PdfCosObject.childName, 0, PdfCosObject.messageAvailable);
			base.EditActivator(context, this.HidePackage);
			context.DisconnectDomain.Write(PdfCosObject.managerID, 0, PdfCosObject.sessionPosition);
			long start = context.DisconnectDomain.Position;
			if (this.windowCache != null)
			{
				this.windowCache(this.sourceStream, context, this.HidePackage);
			}
			long end = context.DisconnectDomain.Position;
			context.DisconnectDomain.Write(PdfCosObject.categoryToken, 0, PdfCosObject.lockSet);
			context.DisconnectDomain.Write(PdfCosObject.activeOptions, 0, PdfCosObject.childOutput);
			((this[PdfNames.Length] as AspectDesigner).ContainedObject as PdfCosNumber).Value = end - start;
			// Disposing last means the same source cannot feed a second write.
			if (this.disposeStream)
			{
				this.sourceStream.Dispose();
			}
		}
	}
}
