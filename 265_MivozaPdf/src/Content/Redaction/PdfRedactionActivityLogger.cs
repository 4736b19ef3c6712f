#if !(WPF || (WINDOWS_UWP) || (WINDOWS_PHONE))
#if !(UNIVERSAL || IOS || ANDROID || MONODROID || XAMARIN || WPCL)
#endif
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.Operators;

namespace Mivoza.Pdf.Content.Redaction
{
    internal partial class PdfRedactionActivityLogger : PdfContentParser
    {
        private bool verbose;
        private byte[] buffer;
        private PdfBlockStream outputStream;
        private int markedContentDepth;
        private long batesContentStart;
        private List<string> removedContent;

        internal PdfRedactionActivityLogger(PdfContentStreamContainer container)
            : base(container)
        {
            this.removedContent = new List<string>();
            this.outputStream = new PdfBlockStream();
            this.buffer = new byte[16384];
            this.markedContentDepth = 0;
            this.batesContentStart = -1;
        }

        internal bool Verbose
        {
            get
            {
                return this.verbose;
            }
            set
            {
                this.verbose = value;
            }
        }

        internal PdfBlockStream OutputStream
        {
            get
            {
                return this.outputStream;
            }
            set
            {
                this.outputStream = value;
            }
        }

        internal List<string> RemovedContent
        {
            get
            {
                return this.removedContent;
            }
        }

        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            if (this.verbose)
            {
                this.RemoveBatesNumberContent(op, doubleOperands, objectOperands);
                return;
            }
            this.ProcessXObjectForLoggingMarkedContentRemovedDuringRedaction(op, doubleOperands, objectOperands);
        }

        internal void ProcessXObjectForLoggingMarkedContentRemovedDuringRedaction(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                PdfCosName XObjectName = objectOperands[0] as PdfCosName;
                PdfCosStream XObjectStream = PdfContentStreamContainer.FindResource(this.context as PdfCosDictionary, PdfNames.XObject, XObjectName) as PdfCosStream;
                if (XObjectStream != null)
                {
                    if (XObjectStream.GetString("/Subtype", "") == "/Form")
                    {
                        PdfRedactionActivityLogger xobjectProcessor = new PdfRedactionActivityLogger(this.contentStreamContainer);
                        XObjectStream[PdfNames.Parent] = this.context as PdfCosDictionary;
                        xobjectProcessor.Context = XObjectStream;
                        xobjectProcessor.Verbose = this.verbose;
                        xobjectProcessor.ParseContent(XObjectStream.DecodedStream, false, true);
                        XObjectStream[PdfNames.Parent] = null;
                        for (int i = 0; i < xobjectProcessor.RemovedContent.Count; i++)
                        {
                            this.removedContent.Add(xobjectProcessor.RemovedContent[i]);
                        }
                    }
                }
            }
            else
            {
                if (op == PdfContentStreamOperatorType.BeginImage)
                {
                    PdfCosDictionary imageDictionary = this.backupProcessor.ReadDictionary(this.workBuffer, 0, 0);
                    int prevChar = this.backupProcessor.Reader.ReadByte();
                    if (prevChar == '\r')
                    {
                        if (this.backupProcessor.Reader.Peek() == '\n')
                        {
                            prevChar = this.backupProcessor.Reader.ReadByte();
                        }
                    }
                    int counter = 0;
                    while (prevChar != -1)
                    {
                        if (prevChar == 'E')
                        {
                            prevChar = this.backupProcessor.Reader.ReadByte();
                            if (prevChar == 'I')
                            {
                                if (PdfLexer.IsWhiteSpace(this.backupProcessor.Reader.Peek()))
                                {
                                    if (PdfLexer.IsWhiteSpace(counter) || counter == '>' || counter == '~')
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        counter = prevChar;
                        prevChar = this.backupProcessor.Reader.ReadByte();
                    }
                }
                else if (op == PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
                {
                    if (objectOperands.Count > 1)
                    {
                        PdfCosDictionary propertyDictionary = objectOperands[1] as PdfCosDictionary;
                        if (propertyDictionary != null && propertyDictionary.GetString("/Subtype", "") == "/BatesN")
                        {
                            string batesString = propertyDictionary.GetString("/Contents", "");
                            if (batesString != "")
                            {
                                this.removedContent.Add(batesString);
                            }
                        }
                    }
                }
            }
        }

        internal void RemoveBatesNumberContent(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            long operatorLength = this.operatorEndIndex - this.operatorStartIndex;
            if (op == PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
            {
                if (this.markedContentDepth > 0)
                {
                    this.markedContentDepth++;
                }
                else if (objectOperands.Count > 1)
                {
                    PdfCosDictionary propertyDictionary = objectOperands[1] as PdfCosDictionary;
                    if (propertyDictionary != null)
                    {
                        if (propertyDictionary.GetString("/Subtype", "") == "/BatesN")
                        {
                            this.markedContentDepth++;
                            this.batesContentStart = this.operatorStartIndex;
                        }
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginMarkedContent)
            {
                if (this.markedContentDepth > 0)
                {
                    this.markedContentDepth++;
                }
            }
            else if (op == PdfContentStreamOperatorType.EndMarkedContent && this.markedContentDepth > 0)
            {
                this.markedContentDepth--;
            }

            if (this.markedContentDepth == 0)
            {
                if (op != PdfContentStreamOperatorType.EndMarkedContent || this.batesContentStart < 0)
                {
                    base.HandleOperator(op, doubleOperands, objectOperands);
                    this.backupProcessor.Reader.Position = this.operatorStartIndex;
                    while (operatorLength > 0)
                    {
                        int count = (int)Math.Min(operatorLength, (long)this.buffer.Length);
                        count = this.backupProcessor.Reader.Read(this.buffer, 0, count);
                        this.outputStream.Write(this.buffer, 0, count);
                        operatorLength -= count;
                    }
                }
                if (op == PdfContentStreamOperatorType.EndMarkedContent && this.batesContentStart >= 0)
                {
                    this.batesContentStart = -1;
                }
            }
        }
    }
}
#endif
