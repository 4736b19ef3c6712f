/*
 * Turns the operator type and operand lists reported by the base content parser into typed
 * operator objects, and passes each one to the page transform given at construction. Numbers
 * arrive in a double array whose slot 0 is treated as a count, with the values themselves from
 * index 1 on. Names, strings, arrays and dictionaries arrive in objectOperands. Names of color
 * spaces, shadings, XObjects and fonts are resolved against the resources of the current context,
 * and a font selection also replaces the current font decoder. Inline images are parsed from the
 * work buffer and copied into a byte array that the operator keeps.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Transforms;

namespace Mivoza.Pdf.NetStandard
{
    internal partial class Pciture : PdfContentParser
    {
        /// <summary>
        /// Receives through ConnectConfig every operator that HandleOperator builds; it is set in
        /// the constructor and never reassigned.
        /// </summary>
        PdfPageTransform pageTransform;

        internal Pciture(PdfPageTransform pageTransform)
            : base()
        {
            this.pageTransform = pageTransform;
        }

        /// <summary>
        /// Replaced at each set-font-and-size operator: it is built from the resolved font's
        /// AddSymbol, or set to null when the font cannot be resolved, so a decoder from an earlier
        /// font does not outlive a later failed lookup.
        /// </summary>
        CommandDictionary currentFontDecoder;

        /// <summary>
        /// Returns how many values follow the count in operands[0], limited to the values actually
        /// present. The int cast truncates toward zero and a negative count gives 0. Example: {3,
        /// 0.1, 0.2, 0.3} gives 3, and {5, 0.1, 0.2} gives Math.Min(5, 2) = 2, so the Array.Copy
        /// calls that use it stay within the array.
        /// </summary>
        private static int ComponentCount(double[] operands)
        {
            int count = (int)operands[0];
            if (count < 0)
                return 0;
            return Math.Min(count, operands.Length - 1);
        }

        /// <summary>
        /// Builds one operator for the reported type and forwards it to the page transform. Cases
        /// with a fixed number of operands read them by position from index 1. Name, string and
        /// array operands come from objectOperands[0] through an as-cast, so a missing or wrongly
        /// typed operand becomes null and the operator is still created with that null.
        /// </summary>
        public override void HandleOperator(PdfContentStreamOperatorType operatorType, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            PdfContentStreamOperator operatorInstance = null;

            switch (operatorType)
            {
                // These operators take no operands, so only the type is kept.
                case PdfContentStreamOperatorType.CloseFillNonZeroStroke:
                case PdfContentStreamOperatorType.CloseFillEvenOddStroke:
                case PdfContentStreamOperatorType.FillNonZeroStroke:
                case PdfContentStreamOperatorType.FillEvenOddStroke:
                case PdfContentStreamOperatorType.BeginText:
                case PdfContentStreamOperatorType.BeginCompatibilitySection:
                case PdfContentStreamOperatorType.EndMarkedContent:
                case PdfContentStreamOperatorType.EndText:
                case PdfContentStreamOperatorType.EndCompatibilitySection:
                case PdfContentStreamOperatorType.FillNonZero:
                case PdfContentStreamOperatorType.FillNonZero2:
                case PdfContentStreamOperatorType.FillOddEven:
                case PdfContentStreamOperatorType.CloseSubpath:
                case PdfContentStreamOperatorType.EndPath:
                case PdfContentStreamOperatorType.SaveGraphicsState:
                case PdfContentStreamOperatorType.RestoreGraphicsState:
                case PdfContentStreamOperatorType.Stroke:
                case PdfContentStreamOperatorType.CloseStroke:
                case PdfContentStreamOperatorType.MoveStartNextTextLine:
                case PdfContentStreamOperatorType.SetClipNonZero:
                case PdfContentStreamOperatorType.SetClipEvenOdd:
                    operatorInstance = new PdfContentStreamOperator(operatorType);
                    break;
                // Six numbers, read in operand order from slots 1 through 6.
                case PdfContentStreamOperatorType.CCurveTo:
                    operatorInstance = new PdfCCurveToOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
                    break;
                case PdfContentStreamOperatorType.ConcatenateMatrix:
                    operatorInstance = new PdfConcatenateMatrixOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
                    break;
                case PdfContentStreamOperatorType.SetType3GlyphWidth:
                    operatorInstance = new PdfSetType3GlyphWidthOperator(doubleOperands[1], doubleOperands[2]);
                    break;
                case PdfContentStreamOperatorType.SetType3GlyphWidthAndBoundingBox:
                    operatorInstance = new PdfSetType3GlyphWidthAndBoundingBoxOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
                    break;
                case PdfContentStreamOperatorType.SetGrayFill:
                    operatorInstance = new PdfSetGrayFillOperator(doubleOperands[1]);
                    break;
                case PdfContentStreamOperatorType.SetGrayStroke:
                    operatorInstance = new PdfSetGrayStrokeOperator(doubleOperands[1]);
                    break;
                case PdfContentStreamOperatorType.SetRgbFill:
                    operatorInstance = new PdfSetRgbFillOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3]);
                    break;
                case PdfContentStreamOperatorType.SetRgbStroke:
                    operatorInstance = new PdfSetRgbStrokeOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3]);
                    break;
                case PdfContentStreamOperatorType.SetCmykFill:
                    operatorInstance = new PdfSetCmykFillOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
                    break;
                case PdfContentStreamOperatorType.SetCmykStroke:
                    operatorInstance = new PdfSetCmykStrokeOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
                    break;
                case PdfContentStreamOperatorType.SetFlatnessTolerance:
                    operatorInstance = new PdfSetFlatnessToleranceOperator(doubleOperands[1]);
                    break;
                case PdfContentStreamOperatorType.SetLineJoin:
                    // The operand is truncated to int before the enum cast, so 1.0 and 1.7 both
                    // give 1. An int outside the enum's members is passed on unchanged, because C#
                    // enum casts do not check the value.
                    operatorInstance = new PdfSetLineJoinOperator((PdfLineJoin)(int)doubleOperands[1]);
                    break;
                case PdfContentStreamOperatorType.SetLineCap:
                    // Uses the same truncating conversion as the line join case.
                    operatorInstance = new PdfSetLineCapOperator((PdfLineCap)(int)doubleOperands[1]);
                    break;
                case PdfContentStreamOperatorType.LineTo:
                    operatorInstance = new PdfLineToOperator(doubleOperands[1], doubleOperands[2]);
                    break;
                case PdfContentStreamOperatorType.MoveTo:
                    operatorInstance = new PdfMoveToOperator(doubleOperands[1], doubleOperands[2]);
                    break;
                case PdfContentStreamOperatorType.SetMiterLimit:
                    operatorInstance = new PdfSetMiterLimitOperator(doubleOperands[1]);
                    break;
                case PdfContentStreamOperatorType.Rectangle:
                    operatorInstance = new PdfRectangleOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
                    break;
                // The count in slot 0 decides how many of the following numbers are copied. Three
                // values give a three-element array, and a count of zero gives an empty array, not
                // null.
                case PdfContentStreamOperatorType.SetFillColor:
                    var fillComponents = new double[ComponentCount(doubleOperands)];
                    Array.Copy(doubleOperands, 1, fillComponents, 0, fillComponents.Length);
                    operatorInstance = new PdfSetFillColorOperator(fillComponents);
                    break;
                // Follows the same copying rule as SetFillColor, for the stroking color.
                case PdfContentStreamOperatorType.SetStrokeColor:
                    var strokeComponents = new double[ComponentCount(doubleOperands)];
                    Array.Copy(doubleOperands, 1, strokeComponents, 0, strokeComponents.Length);
                    operatorInstance = new PdfSetStrokeColorOperator(strokeComponents);
                    break;
                // Unlike SetFillColor, a count of zero or less leaves the component array null. A
                // first object operand is passed along when it is a name. Example: count 0 with a
                // name gives (null, name), and count 1 with value 0.5 and no object operand gives
                // ({0.5}, null).
                case PdfContentStreamOperatorType.SetFillColorN:
                    double[] usedComponents = null;
                    if (doubleOperands[0] > 0)
                    {
                        usedComponents = new double[ComponentCount(doubleOperands)];
                        Array.Copy(doubleOperands, 1, usedComponents, 0, usedComponents.Length);
                    }

                    PdfCosName a_name = null;
                    if (objectOperands.Count > 0)
                    {
                        a_name = objectOperands[0] as PdfCosName;
                    }
                    operatorInstance = new PdfSetFillColorNOperator(usedComponents, a_name);
                    break;
                // Mirrors SetFillColorN for the stroking color, including the null array when the
                // count is not positive.
                case PdfContentStreamOperatorType.SetStrokeColorN:
                    double[] usedComponents2 = null;
                    if (doubleOperands[0] > 0)
                    {
                        usedComponents2 = new double[ComponentCount(doubleOperands)];
                        Array.Copy(doubleOperands, 1, usedComponents2, 0, usedComponents2.Length);
                    }

                    PdfCosName a_name1 = null;
                    if (objectOperands.Count > 0)
                    {
                        a_name1 = objectOperands[0] as PdfCosName;
                    }
                    operatorInstance = new PdfSetStrokeColorNOperator(usedComponents2, a_name1);
                    break;
                case PdfContentStreamOperatorType.SetCharacterSpacing:
                    operatorInstance = new PdfSetCharacterSpacingOperator(doubleOperands[1]);
                    break;
                case PdfContentStreamOperatorType.MoveTextPosition:
                    operatorInstance = new PdfMoveTextPositionOperator(doubleOperands[1], doubleOperands[2]);
                    break;
                case PdfContentStreamOperatorType.MoveTextPositionSetLeading:
                    operatorInstance = new PdfMoveTextPositionSetLeadingOperator(doubleOperands[1], doubleOperands[2]);
                    break;
                case PdfContentStreamOperatorType.SetTextLeading:
                    operatorInstance = new PdfSetTextLeadingOperator(doubleOperands[1]);
                    break;
                case PdfContentStreamOperatorType.SetTextMatrix:
                    operatorInstance = new PdfSetTextMatrixOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
                    break;
                case PdfContentStreamOperatorType.SetTextRendering:
                    // The mode is truncated to int, so 2.0 and 2.9 both give 2.
                    operatorInstance = new PdfSetTextRenderingOperator((int)doubleOperands[1]);
                    break;
                case PdfContentStreamOperatorType.SetTextRise:
                    operatorInstance = new PdfSetTextRiseOperator(doubleOperands[1]);
                    break;
                case PdfContentStreamOperatorType.SetWordSpacing:
                    operatorInstance = new PdfSetWordSpacingOperator(doubleOperands[1]);
                    break;
                case PdfContentStreamOperatorType.SetTextHorizontalScaling:
                    operatorInstance = new PdfSetTextHorizontalScalingOperator(doubleOperands[1]);
                    break;
                case PdfContentStreamOperatorType.VCurveTo:
                    operatorInstance = new PdfVCurveToOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
                    break;
                case PdfContentStreamOperatorType.SetLineWidth:
                    operatorInstance = new PdfSetLineWidthOperator(doubleOperands[1]);
                    break;
                case PdfContentStreamOperatorType.YCurveTo:
                    operatorInstance = new PdfYCurveToOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
                    break;
                // The name is looked up among the context's color space resources. When that
                // lookup returns null, the name itself goes to
                // PdfColorSpace.CreateFromCosColorSpace, so a name that is not a resource entry
                // still becomes a color space. With no object operand, both the name and the
                // object stay null.
                case PdfContentStreamOperatorType.SetFillColorSpace:
                    PdfCosName fillcolorSpaceName = null;
                    PdfCosObject fillColorSpaceObject = null;
                    if (objectOperands.Count > 0)
                    {
                        fillcolorSpaceName = objectOperands[0] as PdfCosName;
                        fillColorSpaceObject = (context as PdfContentStreamContainer).GetColorSpaceResource(fillcolorSpaceName);
                        if (fillColorSpaceObject == null)
                            fillColorSpaceObject = fillcolorSpaceName;
                    }
                    operatorInstance = new PdfSetFillColorSpaceOperator(fillcolorSpaceName, PdfColorSpace.CreateFromCosColorSpace(fillColorSpaceObject));
                    // The operator keeps the same container that the resource lookup above used.
                    operatorInstance.Context = (context as PdfContentStreamContainer);
                    break;
                // Uses the same lookup and the same fallback to the bare name as the fill color
                // space case.
                case PdfContentStreamOperatorType.SetStrokeColorSpace:

                    PdfCosName strokecolorSpaceName = null;
                    PdfCosObject strokeColorSpaceObject = null;
                    if (objectOperands.Count > 0)
                    {
                        strokecolorSpaceName = objectOperands[0] as PdfCosName;
                        strokeColorSpaceObject = (context as PdfContentStreamContainer).GetColorSpaceResource(strokecolorSpaceName);
                        if (strokeColorSpaceObject == null)
                            strokeColorSpaceObject = strokecolorSpaceName;
                    }
                    operatorInstance = new PdfSetStrokeColorSpaceOperator(strokecolorSpaceName, PdfColorSpace.CreateFromCosColorSpace(strokeColorSpaceObject));
                    operatorInstance.Context = (context as PdfContentStreamContainer);
                    break;
                // Only the resource name is stored; no resource lookup is done for the graphics
                // state.
                case PdfContentStreamOperatorType.SetGraphicsState:
                    PdfCosName graphicsStateName = null;
                    if (objectOperands.Count > 0)
                    {
                        graphicsStateName = objectOperands[0] as PdfCosName;
                    }
                    operatorInstance = new PdfSetGraphicsStateOperator(graphicsStateName);
                    break;
                // The shading resource is kept only when it is a PdfCosDictionaryContainer. Any
                // other result, or a missing operand, leaves it null while the name is still
                // stored.
                case PdfContentStreamOperatorType.SetShading:
                    PdfCosName shadingName = null;
                    PdfCosDictionaryContainer shadingObject = null;
                    if (objectOperands.Count > 0)
                    {
                        shadingName = objectOperands[0] as PdfCosName;
                        shadingObject = (context as PdfContentStreamContainer).GetShadingResource(shadingName) as PdfCosDictionaryContainer;
                    }
                    operatorInstance = new PdfSetShadingOperator(shadingName, shadingObject);
                    break;
                case PdfContentStreamOperatorType.SetRenderingIntent:
                    PdfCosName renderingIntent = null;
                    if (objectOperands.Count > 0)
                    {
                        renderingIntent = objectOperands[0] as PdfCosName;
                    }
                    operatorInstance = new PdfSetRenderingIntentOperator(renderingIntent);
                    break;
                // The tag is kept only if it is a name. A second object operand, if present, is
                // passed as the property list whatever its type.
                case PdfContentStreamOperatorType.BeginMarkedContentPropertyList:
                    PdfCosName tag1 = null;
                    if (objectOperands.Count > 0)
                    {
                        tag1 = objectOperands[0] as PdfCosName;
                    }
                    operatorInstance = new PdfBeginMarkedContentPropertyListOperator(tag1, objectOperands.Count > 1 ? objectOperands[1] : null);
                    break;
                case PdfContentStreamOperatorType.BeginMarkedContent:
                    PdfCosName tag2 = null;
                    if (objectOperands.Count > 0)
                    {
                        tag2 = objectOperands[0] as PdfCosName;
                    }
                    operatorInstance = new PdfBeginMarkedContentOperator(tag2);
                    break;
                // Handles operands like BeginMarkedContentPropertyList: the tag comes from the
                // first object operand and the property list from the second.
                case PdfContentStreamOperatorType.DefineMarkedContentPropertyList:
                    PdfCosName tag3 = null;
                    if (objectOperands.Count > 0)
                    {
                        tag3 = objectOperands[0] as PdfCosName;
                    }
                    operatorInstance = new PdfDefineMarkedContentPropertyListOperator(tag3, objectOperands.Count > 1 ? objectOperands[1] : null);
                    break;
                case PdfContentStreamOperatorType.DefineMarkedContent:
                    PdfCosName tag4 = null;
                    if (objectOperands.Count > 0)
                    {
                        tag4 = objectOperands[0] as PdfCosName;
                    }
                    operatorInstance = new PdfDefineMarkedContentOperator(tag4);
                    break;
                // The dash array arrives as an object operand, so the phase is the first number
                // and is read from slot 1. A missing or non-array operand gives a null array, and
                // CheckProcess is then not called.
                case PdfContentStreamOperatorType.SetLineDashPattern:
                    PdfCosArray widthArray = null;
                    if (objectOperands.Count > 0)
                    {
                        widthArray = objectOperands[0] as PdfCosArray;

                    }
                    operatorInstance = new PdfSetLineDashPatternOperator(widthArray != null ? widthArray.CheckProcess() : null, doubleOperands[1]);
                    break;
                // The name is resolved in the context's XObject resources. A stream whose /Subtype
                // reads /Image becomes an image operator that holds the stream. Any other stream
                // becomes a form operator that holds only the name. A missing or non-stream
                // resource gives an image operator with a null stream.
                case PdfContentStreamOperatorType.DisplayXObject:

                    PdfCosName name = objectOperands.Count > 0 ? objectOperands[0] as PdfCosName : null;
                    PdfContentStreamContainer context1 = context as PdfContentStreamContainer;
                    PdfCosStream stream = context1.GetXObjectResource(name) as PdfCosStream;
                    if (stream != null)
                    {
                        if (stream.EnableReference("/Subtype", null) == "/Image")
                        {
                            operatorInstance = new PdfDisplayImageXObjectOperator(name, stream);
                        }
                        else
                        {
                            operatorInstance = new PdfDisplayFormXObjectOperator(name);
                        }
                    }
                    else
                    {
                        operatorInstance = new PdfDisplayImageXObjectOperator(name, null);
                    }
                    // Each branch above creates an operator, so the context is set on whichever
                    // one was made.
                    operatorInstance.Context = context1;

                    break;
                // The font name is resolved through the font resources and, when found, converted
                // with PdfFont.CheckNetwork; the size comes from slot 1. A failed lookup still
                // produces an operator, with a null font.
                case PdfContentStreamOperatorType.SetTextFontAndSize:
                    PdfCosName fontName = null;
                    PdfFont font = null;
                    if (objectOperands.Count > 0)
                    {
                        fontName = objectOperands[0] as PdfCosName;
                        var xFont = (context as PdfContentStreamContainer).GetFontResource(fontName);
                        if (xFont != null)
                        {
                            font = PdfFont.CheckNetwork(xFont);
                        }
                    }
                    var typoOp = new PdfSetTextFontAndSizeOperator(fontName, doubleOperands[1], font);
                    typoOp.Context = (context as PdfContentStreamContainer);
                    // Runs after the operator is built, so the decoder always follows the font
                    // most recently selected in the stream.
                    if (font != null)
                    {
                        currentFontDecoder = new CommandDictionary(font.AddSymbol, null);
                    }
                    else
                    {
                        currentFontDecoder = null;
                    }
                    operatorInstance = typoOp;
                    break;
                case PdfContentStreamOperatorType.ShowText:
                    PdfCosString str1 = null;
                    if (objectOperands.Count > 0)
                    {
                        str1 = objectOperands[0] as PdfCosString;
                    }
                    operatorInstance = new PdfShowTextOperator(str1);
                    break;
                // Takes an array operand rather than a string and stores it as given.
                case PdfContentStreamOperatorType.ShowText2:
                    PdfCosArray strArray = null;
                    if (objectOperands.Count > 0)
                    {
                        strArray = objectOperands[0] as PdfCosArray;
                    }
                    operatorInstance = new PdfShowText2Operator(strArray);
                    break;
                case PdfContentStreamOperatorType.ShowText3:
                    PdfCosString str3 = null;
                    if (objectOperands.Count > 0)
                    {
                        str3 = objectOperands[0] as PdfCosString;
                    }
                    operatorInstance = new PdfShowText3Operator(str3);
                    break;
                case PdfContentStreamOperatorType.ShowText4:
                    PdfCosString str2 = null;
                    if (objectOperands.Count > 0)
                    {
                        str2 = objectOperands[0] as PdfCosString;
                    }
                    // Carries the string plus two numbers from slots 1 and 2.
                    operatorInstance = new PdfShowText4Operator(str2, doubleOperands[1], doubleOperands[2]);
                    break;
                case PdfContentStreamOperatorType.BeginImage:
                    // The inline image dictionary is parsed from workBuffer at offset 0, and its
                    // /CS name is read before HandleInlineImage runs on the same dictionary. That
                    // order means /Filter is cleared further down only after HandleInlineImage has
                    // used the dictionary.
                    var imageDictionary = pathToken.ParseDictionary(workBuffer, 0L, 0);
                    PdfCosName colorSpaceName = (imageDictionary[PdfNames.CS] as PdfCosName);
                    var visualImageObject = HandleInlineImage(context as PdfContentStreamContainer, imageDictionary, true, null);

                    // This /ColorSpace entry is stored as OriginalColorSpace, next to the /CS name
                    // stored as OriginalColorSpaceID.
                    var originalOp = imageDictionary[PdfNames.ColorSpace];

                    // The buffer has exactly the image stream's length, and a MemoryStream over a
                    // fixed array cannot grow, so WriteTo fills precisely the bytes the operator
                    // keeps.
                    byte[] buffer = new byte[visualImageObject.ImageStream.Length];
                    System.IO.MemoryStream stream2 = new System.IO.MemoryStream(buffer);
                    visualImageObject.ImageStream.WriteTo(stream2);
                    // For an image mask every byte is bitwise complemented, so 0x0F becomes 0xF0
                    // and 0x00 becomes 0xFF.
                    if (visualImageObject.IsImageMask)
                    {
                        for (int i = 0; i < buffer.Length; i++)
                        {
                            buffer[i] = (byte)~buffer[i];
                        }
                    }

                    // Clears /Filter in the dictionary that is handed to the operator along with
                    // the copied bytes.
                    imageDictionary[PdfNames.Filter] = null;
                    operatorInstance = new PdfBeginImageDataOperator(imageDictionary, buffer);
                    (operatorInstance as PdfBeginImageDataOperator).OriginalColorSpace = originalOp;
                    (operatorInstance as PdfBeginImageDataOperator).OriginalColorSpaceID = colorSpaceName;

                    break;
            }

            // Operator types with no case above leave operatorInstance null and never reach the
            // page transform.
            if (operatorInstance != null)
            {
                pageTransform.ConnectConfig(operatorInstance);
            }
        }
    }
}
