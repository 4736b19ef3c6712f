/*
 * Records whether the content uses the DeviceRGB, DeviceCMYK or DeviceGray color space, either
 * named by a color-space operator or implied by an operator that sets a color directly. The base
 * parser calls HandleOperator for each operator, and the flags only go from false to true. A drawn
 * form XObject gets its own parser run over its stream, and that parser's flags are merged back. A
 * shared set of forms in progress stops the recursion.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Provides PDF Content Stream parsing services that detect which device color spaces are used.
    /// </summary>
    internal partial class GroupService : PdfContentParser
    {

        /// <summary>
        /// Set once a matching operator is seen and never reset.
        /// </summary>
        private bool _isRGBCscpaceUsed;
        private bool _isCMYKCscpaceUsed;
        private bool _isGrayCscpaceUsed;
        /// <summary>
        /// Forms on the current nesting chain, with one instance shared by all nested parsers. Each
        /// entry is removed when its form finishes, so a form drawn twice in sequence is parsed
        /// twice.
        /// </summary>
        private HashSet<PdfCosStream> _formsInProgress = new HashSet<PdfCosStream>();

        /// <summary>
        /// Initializes new instance of GroupService class.
        /// </summary>
        /// <param name="contentStreamContainer">Container of content stream to be parsed.</param>
        internal GroupService(PdfContentStreamContainer contentStreamContainer) : base(contentStreamContainer)
        {
        }

        internal bool IsRGBCscpaceUsed => _isRGBCscpaceUsed;
        internal bool IsCMYKCscpaceUsed => _isCMYKCscpaceUsed;
        internal bool IsGrayCscpaceUsed => _isGrayCscpaceUsed;

        /// <summary>
        /// Records the color spaces used by the content stream during parsing.
        /// </summary>
        /// <param name="op">Content stream operator.</param>
        /// <param name="doubleOperands">Double type operands.</param>
        /// <param name="objectOperands">Object type operands.</param>
        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                PdfCosName xObjectName = objectOperands[0] as PdfCosName;
                // A name that resolves to nothing, or to an object that is not a stream, leaves
                // the flags unchanged.
                PdfCosStream xObject = PdfContentStreamContainer.UncheckDockingPane(context as PdfCosDictionary, PdfNames.XObject, xObjectName) as PdfCosStream;
                if (xObject != null)
                {
                    string subType = xObject.DeployRegistry("/Subtype", "");
                    // If form A draws B and B draws A, B's parser finds A in the set and ignores
                    // that Do, which ends the recursion. XObjects that are not forms are not
                    // inspected.
                    if (subType == "/Form" && !_formsInProgress.Contains(xObject))
                    { 
                        GroupService contentStreamParser = new GroupService(new PdfFormXObject(xObject));
                        // Must be shared before parsing starts, or the child would check an empty
                        // set of its own.
                        contentStreamParser._formsInProgress = _formsInProgress;
                        _formsInProgress.Add(xObject);
                        try
                        {
                            // Parent links the form to the current context only while the form is
                            // parsed.
                            xObject[PdfNames.Parent] = (context as PdfCosDictionary);
                            contentStreamParser.Context = xObject;
                            contentStreamParser.ParseContent(xObject.DecodedStream, false, true);
                            xObject[PdfNames.Parent] = null;
                        }
                        finally
                        {
                            // In finally, so a nested parse that throws does not leave the form
                            // marked as in progress.
                            _formsInProgress.Remove(xObject);
                        }
                        _isRGBCscpaceUsed = _isRGBCscpaceUsed || contentStreamParser.IsRGBCscpaceUsed;
                        _isCMYKCscpaceUsed = _isCMYKCscpaceUsed || contentStreamParser.IsCMYKCscpaceUsed;
                        _isGrayCscpaceUsed = _isGrayCscpaceUsed || contentStreamParser.IsGrayCscpaceUsed;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginImage)
            {
                // The inline image dictionary is read but not examined, so an inline image's color
                // space sets no flag.
                PdfCosDictionary imageDictionary = managerID.DeployDatabase(workBuffer, 0L, 0);
                int currentByte = managerID.ExtractProcess.ReadByte();
                // A CR LF pair counts as one line end, so the scan starts on the LF.
                if (currentByte == 0x0D)
                {
                    if (managerID.ExtractProcess.Peek() == 0x0A)
                    {
                        currentByte = managerID.ExtractProcess.ReadByte();
                    }
                }

                int previousByte = 0;

                // Skips the raw image data until a fixed two-byte end marker that is followed by
                // whitespace and preceded by whitespace or one of two delimiter bytes. The same
                // two bytes inside binary data therefore usually do not stop the scan. End of
                // stream (-1) also stops it.
                while (currentByte != -1)
                {
                    if (currentByte == 0x45)
                    {
                        currentByte = managerID.ExtractProcess.ReadByte();
                        if (currentByte == 0x49)
                        {
                            if (EditorInfo.IsWhiteSpace(managerID.ExtractProcess.Peek()))
                            {
                                if (EditorInfo.IsWhiteSpace(previousByte) || (previousByte == 0x3E) || (previousByte == 0x7E))
                                {
                                    break;
                                }
                            }
                        }
                    }

                    previousByte = currentByte;
                    currentByte = managerID.ExtractProcess.ReadByte();
                }
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
            {
                PdfCosName colorSpace = objectOperands[0] as PdfCosName;
                // Only these exact names count; a name that refers to a color-space resource is
                // not looked up and sets no flag.
                _isRGBCscpaceUsed = _isRGBCscpaceUsed || colorSpace.Value == "/DeviceRGB";
                _isCMYKCscpaceUsed = _isCMYKCscpaceUsed || colorSpace.Value == "/DeviceCMYK";
                _isGrayCscpaceUsed = _isGrayCscpaceUsed || colorSpace.Value == "/DeviceGray";
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                PdfCosName colorSpace = objectOperands[0] as PdfCosName;
                _isRGBCscpaceUsed = _isRGBCscpaceUsed || colorSpace.Value == "/DeviceRGB";
                _isCMYKCscpaceUsed = _isCMYKCscpaceUsed || colorSpace.Value == "/DeviceCMYK";
                _isGrayCscpaceUsed = _isGrayCscpaceUsed || colorSpace.Value == "/DeviceGray";
            }
            else if ((op == PdfContentStreamOperatorType.SetRgbStroke) || (op == PdfContentStreamOperatorType.SetRgbFill))
            {
                _isRGBCscpaceUsed = true;
            }
            else if ((op == PdfContentStreamOperatorType.SetCmykStroke) || (op == PdfContentStreamOperatorType.SetCmykFill))
            {
                _isCMYKCscpaceUsed = true;
            }
            else if ((op == PdfContentStreamOperatorType.SetGrayStroke) || (op == PdfContentStreamOperatorType.SetGrayFill))
            {
                _isGrayCscpaceUsed = true;
            }
        }
    }
}
