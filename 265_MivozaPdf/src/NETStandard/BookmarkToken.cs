/*
 * Handles marked-content sections whose property dictionary has /Subtype /BatesN, working in one
 * of two modes. In collection mode, OrderConfig gathers each such section's non-empty /Contents
 * into BatesTexts. It also parses form XObjects through child instances that share the fentaZo
 * list, and skips inline image data. In strip mode, PublishDisk copies the raw bytes of every
 * operator to OutputStream except those inside a BatesN section, including the opening BDC and
 * closing EMC. batesDepth and batesStart carry the section state from one operator to the next.
 */
using FormInvoker = Mivoza.Pdf.NETStandard.FormInvoker;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard
{
	internal partial class BookmarkToken : PdfContentParser
	{
		private bool stripMode;
		/// <summary>
		/// Scratch buffer for copying operator bytes, in chunks of at most 16384 bytes.
		/// </summary>
		private byte[] buffer;
		private PdfBlockStream outputStream;
		/// <summary>
		/// batesDepth is the marked-content nesting level inside the current BatesN section, with 0
		/// meaning outside; batesStart holds the opening BDC's offset, or -1 when none is open.
		/// </summary>
		private int batesDepth;
		private long batesStart;

		private List<string> batesTexts;
		private List<PdfCosStream> fentaZo;

		internal BookmarkToken()
		{
			batesTexts = new List<string>();
			fentaZo = new List<PdfCosStream>();
			outputStream = new PdfBlockStream();
			buffer = new byte[16384];
			batesDepth = 0;
			batesStart = -1;
		}


		internal bool StripMode
		{
			get { return stripMode; }
			set { stripMode = value; }
		}

		internal PdfBlockStream OutputStream
		{
			get { return outputStream; }
			set { outputStream = value; }
		}

		internal List<string> BatesTexts
		{
			get { return batesTexts; }
		}

		private bool IsOpenForm(PdfCosStream form)
		{
			foreach (var open in fentaZo)
			{
				if (ReferenceEquals(open, form))
				{
					return true;
				}
			}
			return false;
		}

		public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			if (stripMode)
			{
				PublishDisk(op, doubleOperands, objectOperands);
			}
			else
			{
				OrderConfig(op, doubleOperands, objectOperands);
			}
		}

		internal void OrderConfig(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			if (op == PdfContentStreamOperatorType.DisplayXObject)
			{
				var XObject = PdfContentStreamContainer.ResolveCommand(context as PdfCosDictionary, PdfNames.XObject, objectOperands[0] as PdfCosName) as PdfCosStream;
				if (XObject != null)
				{
					// Only forms not already open on the shared fentaZo list are parsed, so a form
					// that draws itself does not recurse endlessly; child texts are appended after
					// the child finishes.
					if (XObject.EnableReference("/Subtype", "") == "/Form" && !IsOpenForm(XObject))
					{
						var tokenizer = new BookmarkToken();
						tokenizer.fentaZo = fentaZo;
						fentaZo.Add(XObject);
						try
						{
	                        XObject[PdfNames.Parent] = context as PdfCosDictionary;
							tokenizer.Context = XObject;
							tokenizer.StripMode = stripMode;
							tokenizer.ParseContent(XObject.DecodedStream, false, true);
							XObject[PdfNames.Parent] = null;
						}
						finally
						{
							fentaZo.RemoveAt(fentaZo.Count - 1);
						}
						for (int i = 0; i < (tokenizer.BatesTexts.Count); i++)
						{
							batesTexts.Add(tokenizer.BatesTexts[i]);
						}
					}
				}
			}
			else
				if (op == PdfContentStreamOperatorType.BeginImage)
				{
					// Inline image data is not parsed: after the dictionary, the bytes are scanned
					// for the EI operator, with a CR LF after ID consumed as one unit.
					var dictionary = pathToken.ParseDictionary(workBuffer, 0L, 0);
					int nextByte = pathToken.FindEditor.ReadByte();
					if (nextByte == '\r')
					{
						if (pathToken.FindEditor.Peek() == '\n')
						{
							nextByte = pathToken.FindEditor.ReadByte();
						}
					}
					int lastByte = 0;
					while (nextByte != -1)
					{
						if (nextByte == 'E')
						{
							nextByte = pathToken.FindEditor.ReadByte();
							if (nextByte == 'I')
							{
								// EI counts only if the following byte is whitespace and the
								// preceding byte is whitespace, '>' or '~'; otherwise scanning
								// goes on until the stream ends.
								if (FormInvoker.IsWhiteSpace(pathToken.FindEditor.Peek()))
								{
									if (FormInvoker.IsWhiteSpace(lastByte) || lastByte == '>' || lastByte == '~')
									{
										break;
									}
								}
							}
						}
						lastByte = nextByte;
						nextByte = pathToken.FindEditor.ReadByte();
					}
				}
				else
					if (op == PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
					{
						// The property dictionary of BDC sits at operand index 1, after the tag.
						if (objectOperands.Count > 1)
						{
							var dictionary = objectOperands[1] as PdfCosDictionary;
							if (dictionary != null && dictionary.EnableReference("/Subtype", "") == "/BatesN")
							{
								string contents = dictionary.EnableReference("/Contents", "");
								if (contents != "")
								{
									batesTexts.Add(contents);
								}
							}
						}
					}
		}

		internal void PublishDisk(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{			
			// Byte length of the current operator including its operands, taken before the stream
			// position is moved.
			var length = operatorEndIndex - operatorStartIndex;
		    if (op == PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
			{
				// Inside a section, any BDC or BMC only deepens the nesting, so an inner EMC
				// cannot end the section early.
				if (batesDepth > 0)
				{
					++batesDepth;
				}
				else
					if (objectOperands.Count > 1)
				{
					var dictionary = objectOperands[1] as PdfCosDictionary;
					if (dictionary != null)
					{
						if (dictionary.EnableReference("/Subtype", "") == "/BatesN")
						{
							++batesDepth;
							batesStart = operatorStartIndex;
						}
					}
				}
			}
			else
				if (op == PdfContentStreamOperatorType.BeginMarkedContent)
			{
				if (batesDepth > 0)
				{
					++batesDepth;
				}
			}
			else
				if (op == PdfContentStreamOperatorType.EndMarkedContent)
			{
				if (batesDepth > 0)
				{
					--batesDepth;
				}
			}

			// Trace: a BatesN BDC sets depth 1 and is not copied, an inner BMC raises it to 2, its
			// EMC lowers it to 1, and the final EMC drops it to 0. Because batesStart is set, that
			// EMC is not copied, and batesStart then resets to -1.
			if (batesDepth == 0)
			{
				if (op != PdfContentStreamOperatorType.EndMarkedContent
                    || (op == PdfContentStreamOperatorType.EndMarkedContent && batesStart < 0))
				{						 					
					base.HandleOperator(op, doubleOperands, objectOperands);

					// Bytes are copied in chunks; a 40000-byte operator is written as 16384, 16384
					// and 7232 bytes.
					pathToken.FindEditor.Position = operatorStartIndex;
					while (length > 0)
					{
						var count = (int) System.Math.Min(length, (long)buffer.Length);
						count = pathToken.FindEditor.Read(buffer, 0, count);
						outputStream.Write(buffer, 0, count);
						length -= count;
					}
				}

				if (op == PdfContentStreamOperatorType.EndMarkedContent)
				{
					if (batesStart >= 0)
					{
						batesStart = -1;
					}
				}
			}
		}
	}
}
