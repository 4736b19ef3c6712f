namespace Mivoza.Pdf.Core.Cos
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using Mivoza.Pdf.Core.Filters;
	using Mivoza.Pdf.NETStandard;
	using Core;

	/// <summary>
	/// Represents a Cos stream object.
	/// </summary>
	public partial class PdfCosStream : PdfCosDictionaryContainer
	{
		#region fields

		/// <summary>
		/// These four flags are read and written only through the internal properties below. Of
		/// them, only defer_stream_reopen changes behaviour in this file, inside DecodedStream.
		/// </summary>
		private bool is_package;
		private bool use_streaming_protocol;
		private bool defer_stream_reopen;
		private long lcid;

		/// <summary>
		/// Stream content.
		/// </summary>
		private PdfStream st;

		#endregion

		#region constructors

		/// <summary>
		/// Initializes new instance of <see cref ="PdfCosStream"/> class.
		/// </summary>
		public PdfCosStream()
		{
		}

		internal PdfCosStream(Dictionary<PdfCosName, PdfCosObject> items)
			: base(items)
		{
		}

		#endregion

		internal bool ListComponent
		{
			get
			{
				return this.is_package;
			}
			set
			{
				this.is_package = value;
			}
		}

		internal bool AddPlugin
		{
			get
			{
				return this.use_streaming_protocol;
			}
			set
			{
				this.use_streaming_protocol = value;
			}
		}

		internal bool ExtractQueue
		{
			get
			{
				return this.defer_stream_reopen;
			}
			set
			{
				this.defer_stream_reopen = value;
			}
		}

		internal long ViewOutline
		{
			get
			{
				return this.lcid;
			}
			set
			{
				this.lcid = value;
			}
		}

		/// <summary>
		/// Gets or sets raw content stream used by stream object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfStream InternalStream
		{
			get
			{
				return st;
			}

			set
			{
				st = value;
			}
		}

		/// <summary>
		/// Gets decoded stream.
		/// </summary>
		public PdfStream DecodedStream
		{
			get
			{
				if (st == null)
				{
					return null;
				}

				// Decoding works on a clone so that reading it does not move the position of st.
				// The deferred case copies the position back explicitly further down.
				PdfStream inputStream = st.Clone();
				// Without deferral, decoding always starts from the first byte of the raw content.
				if (!this.defer_stream_reopen)
				{
					inputStream.Position = 0;
				}

				PdfCosArray cosFilters = new PdfCosArray();
				PdfCosArray cosDecodeParms = new PdfCosArray();
				Filter.CollectFilters(this, cosFilters, cosDecodeParms);
				// With deferral, decoding continues from wherever st currently stands, so
				// successive reads pick up where the last one stopped.
				if (this.defer_stream_reopen)
				{
					inputStream.Position = st.Position;
				}

				PdfStream result = Filter.DecodeStream(inputStream, cosFilters, cosDecodeParms, this.defer_stream_reopen);
				// Writes the position the decoder reached back to st, so the next deferred read
				// resumes after the consumed bytes.
				if (defer_stream_reopen)
				{
					st.Position = inputStream.Position;
				}

				return result;
			}
		}

		/// <summary>
		/// Gets or sets raw stream content.
		/// </summary>
		public byte[] Stream
		{
			get
			{
				if (st == null)
				{
					return null;
				}

				return (st as PdfBlockStream).ToArray();
			}

			// A null value clears the content. Otherwise the bytes are copied into a fresh block
			// stream, so later edits to the caller's array do not reach this object.
			set
			{
				if (value != null)
				{
					this.st = new PdfBlockStream();
					this.st.Write(value, 0, value.Length);
				}
				else
				{
					this.st = null;
				}
			}
		}

		/// <summary>
		/// Sets stream raw content.
		/// </summary>
		/// <param name="sourceStream">Stream with source content.</param>
		/// <param name="pdfFilter"><see cref="PdfFilterType"/> object.</param>
		public void SetStreamContent(System.IO.Stream sourceStream, PdfFilterType pdfFilter)
		{
			if (sourceStream == null)
			{
				throw new ArgumentNullException("sourceStream");
			}

			// Any filter type other than these two falls through and leaves both the Filter entry
			// and the existing content untouched.
			switch (pdfFilter)
			{
				// The Filter entry is set together with the encoded content, so the dictionary
				// always names the encoding that was actually applied.
				case PdfFilterType.FlateDecode:
					this[PdfNames.Filter] = PdfNames.FlateDecode;
					st = Filter.DisconnectDomain(sourceStream);
					break;
				case PdfFilterType.LZWDecode:
					this[PdfNames.Filter] = PdfNames.LZWDecode;
					LzwFilter lzwFilter = new LzwFilter(new PdfCosDictionary());
					PdfBlockStream strm = new PdfBlockStream();
					lzwFilter.Encode(sourceStream, strm);
					st = strm;
					break;
			}
		}

		#region methods

		/// <summary>
		/// Returns string representation of stream object.
		/// </summary>
		/// <returns>String with PDF raw presentation.</returns>
		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} obj\r\n{2}\r\nstream\r\n...\r\nendstream\r\nendobj", HidePackage, SequenceNumber, base.ToString());
		}

		internal override void Write(PdfWriteContext saveContext, long objectNumber)
		{
			// Skips writing only when the object is unchanged, the save context allows skipping,
			// and the object keeps its number. In every other case it is written.
			if (EditXmlFile || !saveContext.NavigateWindow || RemoveTextFile != HidePackage)
			{
				// WriteNoCheck stores the context's EnableBookmark in saveContextID. A second call
				// within the same save pass is therefore skipped, and the object is written at
				// most once per pass.
				if (saveContext.EnableBookmark != saveContextID)
				{
					WriteNoCheck(saveContext, objectNumber);
				}
			}
		}

		/// <summary>
		/// Write cos object without checking if it has been written.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void WriteNoCheck(object saveContextObj, long objectNumber)
		{
			ConditionInvoker saveContext = saveContextObj as ConditionInvoker;
			this.saveContextID = saveContext.EnableBookmark;
			PdfStream stream = st;
			if (stream != null)
			{
				// Rewinds first so the whole content is passed through RebuildCondition, not just
				// the bytes after an earlier read.
				stream.Position = 0;
				stream = saveContext.OpenMemory.RebuildCondition(stream, (int)HidePackage, 0) as PdfStream;
				// Length is taken from the processed stream rather than the raw one, so it matches
				// the bytes actually written between stream and endstream.
				this["/Length"] = new PdfCosNumber(stream.Length);
			}

			// Records the output offset of this object before its header is written, keyed by the
			// object number, so the offset points at the start of the object.
			saveContext.RemovePlugin[HidePackage] = saveContext.DisconnectDomain.Position;
			BookmarkHelper.WriteIntegers(saveContext.DisconnectDomain, new long[] { HidePackage });
			saveContext.DisconnectDomain.Write(PdfCosObject.childName, 0, PdfCosObject.messageAvailable);
			EditActivator(saveContext, HidePackage);
			// Without content, only the dictionary and the closing bytes are written, and the
			// stream keywords are left out.
			if (stream != null)
			{
				saveContext.DisconnectDomain.Write(PdfCosObject.managerID, 0, PdfCosObject.sessionPosition);
				stream.WriteTo(saveContext.DisconnectDomain);
				saveContext.DisconnectDomain.Write(PdfCosObject.categoryToken, 0, PdfCosObject.lockSet);
			}

			saveContext.DisconnectDomain.Write(PdfCosObject.activeOptions, 0, PdfCosObject.childOutput);
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current <see cref="PdfCosStream"/>.
		/// </summary>
		/// <param name="objectToMatch">The object to compare with the current <see cref="PdfCosStream"/>.</param>
		/// <returns><b>true</b> if the specified object is equal to the current <see cref="PdfCosStream"/>; otherwise, <b>false</b>.</returns>
		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			PdfCosStream tmp = objectToMatch as PdfCosStream;
			if (tmp == null)
			{
				return false;
			}

			// A stream with no content never matches, not even another stream that also has no
			// content.
			if (tmp.InternalStream == null || this.InternalStream == null)
			{
				return false;
			}

			// The lengths and then the bytes of the contents are compared. After that the
			// dictionaries decide the result.
			if (tmp.InternalStream.Length != this.InternalStream.Length)
			{
				return false;
			}

			if (!tmp.InternalStream.ToArray().AsSpan().SequenceEqual(this.InternalStream.ToArray()))
			{
				return false;
			}

			return base.IsLogicalMatch(objectToMatch);
		}

		#endregion
	}
}
