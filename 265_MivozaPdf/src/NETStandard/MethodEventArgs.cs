/*
 * Writes a signature dictionary as an indirect object and records where its /Contents value starts
 * and ends and where its /ByteRange value starts. When built from a signature, it first replaces
 * /Contents with hex of zero bytes, sized by ExtractProcess, and /ByteRange with a blank bracketed
 * placeholder, so both have a fixed width before signing. When built from a parsed dictionary, it
 * copies each entry through InsertCondition and re-encodes a /Contents string as hex.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.DigitalSignatures;
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace Mivoza.Pdf.NETStandard
{
    internal class MethodEventArgs : PdfCosDictionaryContainer
	{
		private PdfBaseDigitalSignature signature;

		private long contentsStart;
		private long contentsEnd;
		private long byteRangePosition;
		internal MethodEventArgs(PdfBaseDigitalSignature signature)
		{
			this.signature = signature;			
		}
		internal MethodEventArgs(PdfCosDictionary dictionary)
		{
			foreach (string key in dictionary.Keys)
			{
				// Strings are copied as their own objects here, while the base InsertCondition
				// shares the instance.
				this[key] = dictionary[key].InsertCondition();
			}

			PdfCosString contents = dictionary[PdfNames.Contents] as PdfCosString;

			if (contents != null)
			{
				string hex = BuilderAttribute.ToHexString(contents.BinaryValue);
				// StubQueue writes its text unchanged, so the hex form is emitted without further
				// escaping.
				this[PdfNames.Contents] = new StubQueue(hex);
			}			
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void WriteNoCheck(object saveContextObj, long objectNumber)
		{
			ConditionInvoker saveContext = saveContextObj as ConditionInvoker;
			
			if (this.signature != null)
			{
				int contentsLength = this.signature.ExtractProcess();
				// The length depends only on contentsLength, so the reserved space is known before
				// any signature bytes exist.
				string hex = BuilderAttribute.ToHexString(new byte[contentsLength]);
				this[PdfNames.Contents] = new StubQueue(hex);
				this[PdfNames.ByteRange] = new StubQueue("[                                ]");
			}

			// The offset of the object's start is stored in RemovePlugin under HidePackage before
			// the number itself is written.
			saveContext.RemovePlugin[HidePackage] = saveContext.DisconnectDomain.Position;
			saveContext.DisconnectDomain.WriteIntegers(HidePackage);
			saveContext.DisconnectDomain.WriteText("0 obj\n");
			
			saveContext.DisconnectDomain.WriteText("<<\n");
			foreach (KeyValuePair<PdfCosName,PdfCosObject> nameObjectPair in RemoveActivator)
			{
				// Values that are dictionary containers are written as "N 0 R" references using
				// their HidePackage, not inline.
				PdfCosDictionaryContainer container = nameObjectPair.Value as PdfCosDictionaryContainer;
				if(container != null)
				{
					saveContext.DisconnectDomain.WriteText(nameObjectPair.Key.Value + " ");
					saveContext.DisconnectDomain.WriteIntegers(container.HidePackage);				
					saveContext.DisconnectDomain.WriteText("0 R\n");		
				}			
				else
				{
					saveContext.DisconnectDomain.WriteText(nameObjectPair.Key.Value + " ");
					
					if(nameObjectPair.Key.Equals(PdfNames.ByteRange))
					{
						// This position lies after the key and its space, where the value begins.
						byteRangePosition = saveContext.DisconnectDomain.Position;
					}

					if(nameObjectPair.Key.Equals(PdfNames.Contents))
					{
						contentsStart = saveContext.DisconnectDomain.Position;
					}

					nameObjectPair.Value.DetachPlugin(saveContext, objectNumber);

					if(nameObjectPair.Key.Equals(PdfNames.Contents))
					{
						// Together with contentsStart, this brackets exactly the bytes that the
						// /Contents value occupies.
						contentsEnd = saveContext.DisconnectDomain.Position;
					}
				}
			}

			saveContext.DisconnectDomain.WriteText(">>");

			saveContext.DisconnectDomain.WriteText("\nendobj\r\n");			
		}

		internal long ContentsStart
		{
			get
			{
				return contentsStart;
			}
			set
			{
				contentsStart = value;
			}
		}

		internal long ContentsEnd
		{
			get
			{
				return contentsEnd;
			}
			set
			{
				contentsEnd = value;
			}
		}

		internal long ByteRangePosition
		{
			get
			{
				return byteRangePosition;
			}
			set
			{
				byteRangePosition = value;
			}
		}

		internal override void Write(PdfWriteContext saveContext, long objectNumber)
		{			
			WriteNoCheck(saveContext, objectNumber);
		}
	}
}
