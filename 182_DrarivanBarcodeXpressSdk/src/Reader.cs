using System.Runtime.InteropServices;
using System;
using Drarivan.HdibMethods;
using System.Drawing.Imaging;
using System.Drawing;

namespace Drarivan.BarcodeXpressSdk
{
    /// <summary>
    /// Main class for Drarivan.BarcodeXpress v13.5
    /// </summary>
    /// <remarks>
    /// Refer to the Methods and Properties lists to reveal the Reader functionality.
    /// </remarks>
    public class Reader
    {
        /// <summary>
        /// The BarcodeID is used to call the worker dll functions that interact with the worker class instance.
        /// </summary>
        nint BarcodeId = IntPtr.Zero;

        /// <summary>
        /// Create a new Reader.
        /// </summary>
        /// <param name="instanceID">BarcodeId</param>       
        /// <remarks>
        /// This version of Reader accepts an instance parameter, BarcodeId.  Drarivan's underlying Worker code
        ///   COM object worker.BarcodeService previously would return a unique BarcodeId each time a new instance of 
        ///   Reader was creating a slight performance penalty.
        ///   By introducing a new version of Reader that can accept the BarcodeId we avoid that overhead 
        ///   and performance of heavy threaded workloads is improved when obtaining the BarcodeId outside of 
        ///   Reader creation.
        /// </remarks>
        public Reader(nint instanceID)
        {
            // The handle is stored as given and never checked here. Every worker call in this
            // class passes it, so Reader instances that share one id also share the worker's
            // settings and its latest results.
            BarcodeId = instanceID;
        }      

        /// <summary>
        /// This method analyzes the bitmap for barcodes that match the current settings. 
        /// </summary>
        /// <param name="bitmap">
        /// Bitmap object to analyze.
        /// </param>
        /// <returns>
        /// A ResultCollection containing ResultItems describing the barcodes found.
        /// </returns>
        /// <remarks>
        /// The Result class will describe the identified barcode.
        /// </remarks>
        public Result[] Analyze(System.Drawing.Bitmap bitmap)
        {
            // This stays 0 if the worker leaves it unset, so an empty array comes back rather than
            // a stale count.
            int resultCount = 0;
            if (bitmap == null)
            {
                throw new System.ArgumentNullException("bitmap");
            }
            // This is 0 for every format except 1bpp. There it becomes 1 when palette index 0 is
            // the brighter colour.
            int iIsReversed = 0;
            int iBitsPerPixel;

            // The palette is copied before the format switch so that every format passes an array.
            // For a 24bpp bitmap this array has length 0, and both the array and its length still
            // go to the worker.
            int[] paletteIntegers = new int[bitmap.Palette.Entries.Length];
            int j;
            for (j = 0; j < paletteIntegers.Length; j++)
            {
                // The colours go over as packed ARGB ints, one per palette slot, in palette order.
                paletteIntegers[j] = bitmap.Palette.Entries[j].ToArgb();
            }

            // Only these three formats reach the worker. The bits-per-pixel value sent with the
            // pixel data must agree with the format LockBits uses below.
            switch (bitmap.PixelFormat)
            {
                case PixelFormat.Format24bppRgb:
                    iBitsPerPixel = 24;
                    break;
                case PixelFormat.Format1bppIndexed:
                    iBitsPerPixel = 1;
                    System.Drawing.Color color0;
                    System.Drawing.Color color1;
                    // This reads palette entries 0 and 1 directly, so the 1bpp branch needs a
                    // palette with at least two entries.
                    color0 = (Color)bitmap.Palette.Entries.GetValue(0);
                    color1 = (Color)bitmap.Palette.Entries.GetValue(1);
                    // If entry 0 is brighter, set bits mean dark ink and the worker is told the
                    // image is reversed. If the brightness is equal, the image is treated as not
                    // reversed.
                    if (color0.GetBrightness() > color1.GetBrightness())
                    {
                        iIsReversed = 1;
                    }
                    break;
                case PixelFormat.Format8bppIndexed:
                    iBitsPerPixel = 8;
                    break;
                default:
                    // The worker is not called for any other format. The empty array is returned
                    // only when the error handler returns instead of throwing.
                    ErrorHandler.HandleBarcodeError(9003);
                    return new Result[0];
            }
            // The lock rectangle covers the whole bitmap, so bitmapData.Height and bitmap.Width
            // describe the same full image.
            Rectangle bitmapRectangle = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            // The pixels are locked in the bitmap's own format, so Stride and Scan0 describe that
            // layout and no conversion happens. The stride already includes row padding; for
            // example, a 10-pixel-wide 24bpp row of 30 bytes is padded to 32.
            BitmapData bitmapData = bitmap.LockBits(bitmapRectangle, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            // Scan0 is valid only while the bits are locked. The worker has to finish with the
            // pixel pointer before this call returns.
            int resultCode = WorkerImports.WorkerAnalyzeBarcodeBitmap(BarcodeId, bitmapData.Height, bitmap.Width, bitmapData.Stride, iIsReversed, bitmapData.Scan0, out resultCount, iBitsPerPixel, paletteIntegers, paletteIntegers.Length);
            // The bits are unlocked straight after the native call and before the result code is
            // checked, so they are released even when the error handler throws. If the native call
            // itself throws, the bitmap stays locked.
            bitmap.UnlockBits(bitmapData);
            if (resultCode != 0)
            {
                ErrorHandler.HandleBarcodeError(resultCode);
            }

            // Results are not returned by the analyze call. They are read back one by one from the
            // worker state held under BarcodeId. Another analysis on the same id before this loop
            // finishes would change what gets read.
            Result[] resultsCollection = new Result[resultCount];
            for (int iItemIndex = 0; iItemIndex < resultCount; iItemIndex++)
            {
                Result result = new Result();
                // Indices run from 0 to resultCount minus 1, the range the worker reported for
                // this analysis.
                result.FillResult(BarcodeId, iItemIndex);
                resultsCollection.SetValue(result, iItemIndex);
            }
            return resultsCollection;
        }

        /// <summary>
        /// This method analyzes the bitmap for barcodes that match the current settings. 
        /// </summary>
        /// <param name="hdIB">
        /// Bitmap object to analyze.
        /// </param>
        /// <returns>
        /// A ResultCollection containing ResultItems describing the barcodes found.
        /// </returns>
        /// <remarks>
        /// The Result class will describe the identified barcode.
        /// </remarks>
        public Result[] Analyze(nint hdIB)
        {
            int resultCount = 0;
            // The count is read after the error check runs. If the error handler returns instead
            // of throwing, the count from the failed call is used as is.
            int resultCode = WorkerImports.WorkerAnalyzeBarcode(BarcodeId, hdIB, out resultCount);
            if (resultCode != 0)
            {
                ErrorHandler.HandleBarcodeError(resultCode);
            }

            // The results are read back by index in the same way as in the bitmap overload, and
            // they depend on the same BarcodeId state.
            Result[] resultsCollection = new Result[resultCount];
            for (int iItemIndex = 0; iItemIndex < resultCount; iItemIndex++)
            {
                Result result = new Result();
                result.FillResult(BarcodeId, iItemIndex);
                resultsCollection.SetValue(result, iItemIndex);
            }
            return resultsCollection;
        }

        /// <summary>
        /// Provides Drarivan.HdibMethod overloading for the Analyze methods
        /// </summary>
        /// <param name="Target"></param>
        /// <returns></returns>
        public Result[] Analyze(object Target)
        {
            // This overload hands the object to HdibMethods.ApplyTo together with a callback into
            // Analyze. Which overload the callback binds to depends on the type ApplyTo supplies.
            return Drarivan.HdibMethods.HdibMethods.ApplyTo(x => Analyze(x), Target);
        }

        /// <summary> Read or set whether the barcode completeness check is enabled.If set to forces Barcode Xpress to check barcodes for correct checksum. The checksum digit is stripped out of the resulting somethingToRead. If the completeness check fails, data will not be returned. Not applicable to all barcode types. </summary>
        /// <value> [boolean] True or False </value> 
        /// <returns> [boolean] True or False </returns> 
        public bool AppendCheckSum
        {
            get
            {
                // On the native side, booleans travel as ints.
                int iValue = 0;
                int resultCode = WorkerImports.WorkerGetAppendCheckSum(BarcodeId, out iValue);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
                // Any nonzero value from the worker reads as true.
                return System.Convert.ToBoolean(iValue);
            }
            set
            {
                // Convert.ToInt32 turns true into 1 and false into 0.
                int resultCode = WorkerImports.WorkerSetAppendCheckSum(BarcodeId, System.Convert.ToInt32(value));
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
            }
        }

        /// <summary> Read or set the maximum number of barcodes to scan for in any single area. </summary>
        /// <value> [Integer] Number between 0 and 100 </value>
        /// <returns> [Integer] Number between 0 and 100. </returns>
        public int MaximumBarcodes
        {
            get
            {
                int iValue = 0;
                // The range given in the summary is not checked here. Any out-of-range value is
                // handled by the worker's result code.
                int resultCode = WorkerImports.WorkerGetMaximumBarcodes(BarcodeId, out iValue);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
                return iValue;
            }
            set
            {
                // The value is passed through unchanged. Only the worker's result code signals
                // that it was rejected.
                int resultCode = WorkerImports.WorkerSetMaximumBarcodes(BarcodeId, value);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
            }
        }

        /// <summary> Read or set the smallest allowed barcode size that Drarivan.BarcodeXpress will recognize. This minimum value is a percentage. The default value is 15. That means Drarivan.BarcodeXpress will only recognize barcodes that are at least 15 percent of the size of the area specified in the "Area" property. For example, if the Area rectangle is 200 by 200 pixels, Barcode XPress will only recognize barcodes that are at least 30 by 30 pixels. </summary>
        /// <value> [Integer] Number between 1 and 100 </value>
        /// <returns> [Integer] Number between 1 and 100 </returns>
        public int MinimumBarcodeSize
        {
            get
            {
                int iValue = 0;
                int resultCode = WorkerImports.WorkerGetMinimumBarcodeSize(BarcodeId, out iValue);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
                return iValue;
            }
            set
            {
                // The value is not range-checked here. The percentage is applied against the
                // current Area, so changing Area also changes the pixel size this value means.
                int resultCode = WorkerImports.WorkerSetMinimumBarcodeSize(BarcodeId, value);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
            }
        }

        /// <summary>Read or set the ink color of the barcode.<br />Barcodes are formed using black and white bars. For example, a black-on-white barcode has black bars overlaid on a white background. Sometimes barcodes are created using color ink other than black and the background color is something other than white. Drarivan.BarcodeXpress can read barcodes made of colors other than black as long as the background is of a different color.<br />Choose one of the predefined colors or Auto, below. <ul><li><b>Auto</b> - loop through the following barcode colors: black, blue, green, cyan, red, magenta, yellow, and purple, and identify the ink color automatically. <li><b>Black</b> - the barcode pattern is made of black ink. <li><b>Blue</b> - the barcode pattern is made of blue ink. <li><b>Green</b> - the barcode pattern is made of green ink. <li><b>Cyan</b> - the barcode pattern is made of cyan ink. <li><b>Red</b> - the barcode pattern is made of red ink. <li><b>Magenta</b> - the barcode pattern is made of magenta ink. <li><b>Yellow</b> - the barcode pattern is made of yellow ink. <li><b>Purple</b> - the barcode pattern is made of purple ink.</ul></summary>
        /// <value> [InkColorInfo Enum] Auto, Black, Blue, Green, Cyan, Red, Magenta, Yellow, or Purple </value> 
        /// <returns> [InkColorInfo Enum] Auto, Black, Blue, Green, Cyan, Red, Magenta, Yellow, or Purple </returns> 
        public InkColorInfo InkColor
        {
            get
            {
                int iValue = 0;
                int resultCode = WorkerImports.WorkerGetInkColor(BarcodeId, out iValue);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
                // The int from the worker is cast without any check. A value that no InkColorInfo
                // member has still produces an enum value.
                return (InkColorInfo)iValue;
            }
            set
            {
                // The enum's underlying number is what the worker receives, so the numbering of
                // InkColorInfo must match the worker's.
                int resultCode = WorkerImports.WorkerSetInkColor(BarcodeId, System.Convert.ToInt32(value));
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
            }
        }

        /// <summary>Read or set whether control characters will be included in data results. If For example, tabs and spaces are control characters. True and ResultType is set to Text, then the somethingToRead will contain any control characters, whether they are printable or not.</summary>
        /// <value> [boolean] True or False </value> 
        /// <returns> [boolean] True or False </returns> 
        public bool IncludeControlCharacters
        {
            get
            {
                int iValue = 0;
                // This uses the same int-to-boolean mapping as the other switches: nonzero means
                // true.
                int resultCode = WorkerImports.WorkerGetIncludeControlCharacters(BarcodeId, out iValue);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
                return System.Convert.ToBoolean(iValue);
            }
            set
            {
                int resultCode = WorkerImports.WorkerSetIncludeControlCharacters(BarcodeId, System.Convert.ToInt32(value));
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
            }
        }

        /// <summary>Read or set whether barcodes are only matched when found in a specific orientation.  <br />Options: Auto, Horizontal, or Vertical. [Value] Storage <br />1 2 dim array with 2 zero based elements.  <br />(0)->Horizontal (1)->Vertical  <br />Horizontal - Scan the image for barcodes in the horizontal orientation. Any matched barcodes are oriented from left to right. Use this setting if you know that all barcodes are horizontal. This is the quickest way to analyze an image that is entirely horizontal barcodes. Vertical - Scan the image for barcodes in the vertical orientation. Any matched barcodes are oriented from bottom to top. Use this setting if you know that all barcodes are vertical. This is the quickest way to analyze an image that is entirely vertical barcodes. Auto - Search image for barcodes in both horizontal and vertical orientations. Matched barcodes will contain the orientation information. If you use this parameter, make sure that you account for heavily skewed barcodes. Matched barcodes are only guaranteed to be found at 0, 90, 180 or 270 degrees. </summary>
        /// <value> [OrientationInfo Enum] Auto, Horizontal, or Vertical </value> 
        /// <returns> [OrientationInfo Enum] Auto, Horizontal, or Vertical </returns> 
        public OrientationInfo Orientation
        {
            get
            {
                int iValue = 0;
                int resultCode = WorkerImports.WorkerGetOrientation(BarcodeId, out iValue);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
                // This is an unchecked cast, just as with InkColor. The numbering of
                // OrientationInfo must match the worker's values.
                return (OrientationInfo)iValue;
            }
            set
            {
                // The underlying enum number is sent to the worker as an int.
                int resultCode = WorkerImports.WorkerSetOrientation(BarcodeId, System.Convert.ToInt32(value));
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
            }
        }

        /// <summary>Read or set whether Drarivan.BarcodeXpress will return possible barcodes in the data results. If the completeness check fails, Barcode Xpress does not discard the barcode data. Instead, if this property is set to True, the "CompletenessFailed" property of the ResultItem object returned is set to True.</summary>
        /// <value> [boolean] True or False </value> 
        /// <returns> [boolean] True or False </returns> 
        public bool ReturnPossibleBarcodes
        {
            get
            {
                int iValue = 0;
                int resultCode = WorkerImports.WorkerGetReturnPossibleBarcodes(BarcodeId, out iValue);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }

                // This uses the same int-to-boolean mapping: nonzero means true.
                return System.Convert.ToBoolean(iValue);
            }
            set
            {
                int resultCode = WorkerImports.WorkerSetReturnPossibleBarcodes(BarcodeId, System.Convert.ToInt32(value));
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
            }
        }

        /// <summary>Read or set the area to analyze for barcodes on the bitmap. The default value is a rectangle with a left of 0, top of 0, right and bottom of 65535 (basically the whole image). A problem with the rectangle creates an error. Pass in a System.Drawing.Rectangle object. The values of the rectangle are interpeted as pixel values<br />Display Names: Left, Top, Width, Height </summary>
        /// <returns> System.Drawing.Rectangle </returns>
        /// <value> System.Drawing.Rectangle </value>
        public System.Drawing.Rectangle Area
        {
            get
            {
                int iLeft = 0;
                int iTop = 0;
                int iWidth = 0;
                int iHeight = 0;

                // The worker reports left, top, width and height, not right and bottom. These feed
                // the Rectangle constructor in that order.
                int resultCode = WorkerImports.WorkerGetArea(BarcodeId, out iLeft, out iTop, out iWidth, out iHeight);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
                return new System.Drawing.Rectangle(iLeft, iTop, iWidth, iHeight);
            }
            set
            {
                // X, Y, Width and Height go over in the same order the getter reads them. The
                // worker alone decides whether the rectangle is valid.
                int resultCode = WorkerImports.WorkerSetArea(BarcodeId, value.X, value.Y, value.Width, value.Height);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
            }
        }

        /// <summary>Read or set the barcode types that Drarivan.BarcodeXpress will attempt to match. Pass an array of the desired barcode types like the example:<br />Example: <b>Reader.BarcodeTypes = new BarcodeType[] { BarcodeType.Code39Barcode, BarcodeType.Code39ExtendedBarcode };</b></summary>
        /// <value> [BarcodeType Array] Array of Desired BarcodeTypes </value> 
        /// <returns> [BarcodeType Array] Array of Matched BarcodeTypes </returns> 
        public Array BarcodeTypes
        {
            // The worker returns the enabled types as a 64-bit mask. Each BarcodeType value that
            // is matched below has to be a single bit.
            get
            {
                int iArrayCounter = 0;
                long lResult = 0;
                long lBitCheck;
                Int32 resultCode = WorkerImports.WorkerGetBarcodeTypes(BarcodeId, out lResult);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }

                //size the array here - note: if there are more barcode types defined than 64 this array
                //                            will have to be increased.
                Array aBarcodes = new BarcodeType[64];
                // There are 64 slots because a long has 64 bits. At most one type can be found per
                // bit, so the array cannot overflow.
                int totalBarcodes = aBarcodes.Length;
                for (int x = 0; x < totalBarcodes; x++)
                {
                    // This isolates bit x. For example, with x = 3 the test is lResult & 8, which
                    // is either 0 or 8, so the switch sees either nothing or exactly one
                    // single-bit value.
                    lBitCheck = lResult & ((long)1 << x);

                    // A set bit that has no case below is skipped silently. An isolated bit of 0
                    // matches no case unless some BarcodeType has the value 0.
                    switch (lBitCheck)
                    {
                        // Types are added in ascending bit order, not in the order they were set.
                        case (long)BarcodeType.Industry2of5Barcode:
                            aBarcodes.SetValue(BarcodeType.Industry2of5Barcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.Interleaved2of5Barcode:
                            aBarcodes.SetValue(BarcodeType.Interleaved2of5Barcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.IATA2of5Barcode:
                            aBarcodes.SetValue(BarcodeType.IATA2of5Barcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.DataLogic2of5Barcode:
                            aBarcodes.SetValue(BarcodeType.DataLogic2of5Barcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.Invert2of5Barcode:
                            aBarcodes.SetValue(BarcodeType.Invert2of5Barcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.BCDMatrixBarcode:
                            aBarcodes.SetValue(BarcodeType.BCDMatrixBarcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.Matrix2of5Barcode:
                            aBarcodes.SetValue(BarcodeType.Matrix2of5Barcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.Code32Barcode:
                            aBarcodes.SetValue(BarcodeType.Code32Barcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.Code39Barcode:
                            aBarcodes.SetValue(BarcodeType.Code39Barcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.Code39ExtendedBarcode:
                            aBarcodes.SetValue(BarcodeType.Code39ExtendedBarcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.CodabarBarcode:
                            aBarcodes.SetValue(BarcodeType.CodabarBarcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.Code93Barcode:
                            aBarcodes.SetValue(BarcodeType.Code93Barcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.Code93ExtendedBarcode:
                            aBarcodes.SetValue(BarcodeType.Code93ExtendedBarcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.Code128Barcode:
                            aBarcodes.SetValue(BarcodeType.Code128Barcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.EAN13Barcode:
                            aBarcodes.SetValue(BarcodeType.EAN13Barcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.EAN8Barcode:
                            aBarcodes.SetValue(BarcodeType.EAN8Barcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.UPCABarcode:
                            aBarcodes.SetValue(BarcodeType.UPCABarcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.UPCEBarcode:
                            aBarcodes.SetValue(BarcodeType.UPCEBarcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.Add5Barcode:
                            aBarcodes.SetValue(BarcodeType.Add5Barcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.Add2Barcode:
                            aBarcodes.SetValue(BarcodeType.Add2Barcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.EAN128Barcode:
                            aBarcodes.SetValue(BarcodeType.EAN128Barcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.PatchCodeBarcode:
                            aBarcodes.SetValue(BarcodeType.PatchCodeBarcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.PostNetBarcode:
                            aBarcodes.SetValue(BarcodeType.PostNetBarcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.PDF417Barcode:
                            aBarcodes.SetValue(BarcodeType.PDF417Barcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.DataMatrixBarcode:
                            aBarcodes.SetValue(BarcodeType.DataMatrixBarcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.QRCodeBarcode:
                            aBarcodes.SetValue(BarcodeType.QRCodeBarcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.IntelligentMailBarcode:
                            aBarcodes.SetValue(BarcodeType.IntelligentMailBarcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.RoyalPost4StateBarcode:
                            aBarcodes.SetValue(BarcodeType.RoyalPost4StateBarcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.AustralianPost4StateBarcode:
                            aBarcodes.SetValue(BarcodeType.AustralianPost4StateBarcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.AztecBarcode:
                            aBarcodes.SetValue(BarcodeType.AztecBarcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.GS1DataBarBarcode:
                            aBarcodes.SetValue(BarcodeType.GS1DataBarBarcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.UPU4StateBarcode:
                            aBarcodes.SetValue(BarcodeType.UPU4StateBarcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.MicroPDF417Barcode:
                            aBarcodes.SetValue(BarcodeType.MicroPDF417Barcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.PlanetBarcode:
                            aBarcodes.SetValue(BarcodeType.PlanetBarcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;
                        case (long)BarcodeType.MicroQRCodeBarcode:
                            aBarcodes.SetValue(BarcodeType.MicroQRCodeBarcode, iArrayCounter);
                            iArrayCounter += 1;
                            break;

                    }
                }
                // An empty mask, or one whose only set bits have no case, comes back as a single
                // UnknownBarcode entry, never as an empty array.
                if (iArrayCounter == 0)
                {
                    aBarcodes.SetValue(BarcodeType.UnknownBarcode, 0);
                    iArrayCounter = 1;
                }

                //strip out the blanks
                BarcodeType[] aReturnBarcodes = new BarcodeType[iArrayCounter];
                // Only the filled slots are copied. The getter always returns a BarcodeType[] that
                // is typed as Array.
                Array.Copy(aBarcodes, 0, aReturnBarcodes, 0, iArrayCounter);
                return aReturnBarcodes;
            }
            set
            {
                // The mask starts empty, so an empty input array sends 0 to the worker.
                long lValue = 0;

                // When the value is null, the worker is not called and its current types stay as
                // they were, unless the error handler throws first.
                if (value == null)
                {
                    ErrorHandler.HandleBarcodeError(9001);
                    return;
                }


                // Only the first dimension is read. Each element must unbox to BarcodeType, or the
                // cast in the switch throws.
                int iUpperBound = value.GetLength(0);
                for (int x = 0; x < iUpperBound; x++)
                {
                    // Types without a case here, UnknownBarcode among them, add nothing to the
                    // mask.
                    switch ((BarcodeType)value.GetValue(x))
                    {
                        case BarcodeType.Industry2of5Barcode:
                            // The flags are combined by addition. This matches a bitwise OR only
                            // while each type appears once in the input.
                            lValue += (long)BarcodeType.Industry2of5Barcode;
                            break;
                        case BarcodeType.Interleaved2of5Barcode:
                            lValue += (long)BarcodeType.Interleaved2of5Barcode;
                            break;
                        case BarcodeType.IATA2of5Barcode:
                            lValue += (long)BarcodeType.IATA2of5Barcode;
                            break;
                        case BarcodeType.DataLogic2of5Barcode:
                            lValue += (long)BarcodeType.DataLogic2of5Barcode;
                            break;
                        case BarcodeType.Invert2of5Barcode:
                            lValue += (long)BarcodeType.Invert2of5Barcode;
                            break;
                        case BarcodeType.BCDMatrixBarcode:
                            lValue += (long)BarcodeType.BCDMatrixBarcode;
                            break;
                        case BarcodeType.Matrix2of5Barcode:
                            lValue += (long)BarcodeType.Matrix2of5Barcode;
                            break;
                        case BarcodeType.Code32Barcode:
                            lValue += (long)BarcodeType.Code32Barcode;
                            break;
                        case BarcodeType.Code39Barcode:
                            lValue += (long)BarcodeType.Code39Barcode;
                            break;
                        case BarcodeType.Code39ExtendedBarcode:
                            lValue += (long)BarcodeType.Code39ExtendedBarcode;
                            break;
                        case BarcodeType.CodabarBarcode:
                            lValue += (long)BarcodeType.CodabarBarcode;
                            break;
                        case BarcodeType.Code93Barcode:
                            lValue += (long)BarcodeType.Code93Barcode;
                            break;
                        case BarcodeType.Code93ExtendedBarcode:
                            lValue += (long)BarcodeType.Code93ExtendedBarcode;
                            break;
                        case BarcodeType.Code128Barcode:
                            lValue += (long)BarcodeType.Code128Barcode;
                            break;
                        case BarcodeType.EAN13Barcode:
                            lValue += (long)BarcodeType.EAN13Barcode;
                            break;
                        case BarcodeType.EAN8Barcode:
                            lValue += (long)BarcodeType.EAN8Barcode;
                            break;
                        case BarcodeType.UPCABarcode:
                            lValue += (long)BarcodeType.UPCABarcode;
                            break;
                        case BarcodeType.UPCEBarcode:
                            lValue += (long)BarcodeType.UPCEBarcode;
                            break;
                        case BarcodeType.Add5Barcode:
                            lValue += (long)BarcodeType.Add5Barcode;
                            break;
                        case BarcodeType.Add2Barcode:
                            lValue += (long)BarcodeType.Add2Barcode;
                            break;
                        case BarcodeType.EAN128Barcode:
                            lValue += (long)BarcodeType.EAN128Barcode;
                            break;
                        case BarcodeType.PatchCodeBarcode:
                            lValue += (long)BarcodeType.PatchCodeBarcode;
                            break;
                        case BarcodeType.PostNetBarcode:
                            lValue += (long)BarcodeType.PostNetBarcode;
                            break;
                        case BarcodeType.PDF417Barcode:
                            lValue += (long)BarcodeType.PDF417Barcode;
                            break;
                        case BarcodeType.DataMatrixBarcode:
                            lValue += (long)BarcodeType.DataMatrixBarcode;
                            break;
                        case BarcodeType.QRCodeBarcode:
                            lValue += (long)BarcodeType.QRCodeBarcode;
                            break;
                        case BarcodeType.IntelligentMailBarcode:
                            lValue += (long)BarcodeType.IntelligentMailBarcode;
                            break;
                        case BarcodeType.RoyalPost4StateBarcode:
                            lValue += (long)BarcodeType.RoyalPost4StateBarcode;
                            break;
                        case BarcodeType.AustralianPost4StateBarcode:
                            lValue += (long)BarcodeType.AustralianPost4StateBarcode;
                            break;
                        case BarcodeType.AztecBarcode:
                            lValue += (long)BarcodeType.AztecBarcode;
                            break;
                        case BarcodeType.GS1DataBarBarcode:
                            lValue += (long)BarcodeType.GS1DataBarBarcode;
                            break;
                        case BarcodeType.UPU4StateBarcode:
                            lValue += (long)BarcodeType.UPU4StateBarcode;
                            break;
                        case BarcodeType.MicroPDF417Barcode:
                            lValue += (long)BarcodeType.MicroPDF417Barcode;
                            break;
                        case BarcodeType.PlanetBarcode:
                            lValue += (long)BarcodeType.PlanetBarcode;
                            break;
                        case BarcodeType.MicroQRCodeBarcode:
                            lValue += (long)BarcodeType.MicroQRCodeBarcode;
                            break;
                    }
                }

                // The finished mask replaces the worker's previous set of types in a single call.
                Int32 resultCode = WorkerImports.WorkerSetBarcodeTypes(BarcodeId, lValue);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
            }
        }

        /// <summary><b>DEPRECIATED</b> Read or set whether Drarivan.BarcodeXpress will utilize the CPU optimization feature.<br />Drarivan.BarcodeXpress can use special routines in the CPU chip (SIMD) to speed performance. The optimization is always on; setting this property has no effect.</summary>
        /// <remarks>Obsolete. CPU Optimization is automatic now</remarks>
        /// <value> [boolean] True or False </value> 
        /// <returns> [boolean] True or False </returns> 
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [Obsolete("This property is obsolete. It is always on.")]
        public bool CPUOptimizationEnabled
        {
            get
            {
                // The getter always reports true and never asks the worker.
                return true;
            }
            set
            {

            }
        }

        /// <summary>
        /// Read or set the custom decode mode of the AustralianPost 4 state barcode(cmode field
        /// in barcode data)<br />
        /// Options: Auto, ClientOnly, None
        /// </summary>  
        /// <value> [AustralianPostCustomDecodeType Enum]   Auto, ClientOnly, None </value>
        /// <returns> [AustralianPostCustomDecodeType Enum]  Auto, ClientOnly, None </returns> 
        public AustralianPostCustomDecodeType AustralianPostCustomDecodeMode
        {
            get
            {
                int iValue = 0;
                int resultCode = WorkerImports.WorkerGetAustralianPostCustomDecodeMode(BarcodeId, out iValue);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
                // This is an unchecked cast of the worker's int, as with the other enum
                // properties.
                return (AustralianPostCustomDecodeType)iValue;
            }
            set
            {
                // The numbering of AustralianPostCustomDecodeType must match the worker's values.
                int resultCode = WorkerImports.WorkerSetAustralianPostCustomDecodeMode(BarcodeId, System.Convert.ToInt32(value));
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
            }
        }

        /// <summary>
        /// Read or set whether the Royal Mail barcode is encoded as single mode and decoded in the
        /// variable length decoding mode.
        /// </summary>  
        /// <value> [boolean] True or False </value> 
        /// <returns> [boolean] True or False </returns> 
        public bool RoyalMailVariableLengthDecoding
        {
            get
            {
                int iValue = 0;
                int resultCode = WorkerImports.WorkerGetRoyalMailVariableLengthDecoding(BarcodeId, out iValue);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
                // This uses the same int-to-boolean mapping: nonzero means true.
                return System.Convert.ToBoolean(iValue);
            }
            set
            {
                int resultCode = WorkerImports.WorkerSetRoyalMailVariableLengthDecoding(BarcodeId, System.Convert.ToInt32(value));
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
            }
        }

        /// <summary>
        /// Read or set whether start/stop pattern is mandatory. If this option is set then, for Code39
        /// symbols lacking a start/stop pattern, decoding will fail. (In the XPress Solo this property defaults to false
        /// so that containers with masking slop will decode properly.)
        /// </summary>  
        /// <value> [boolean] True or False </value> 
        /// <returns> [boolean] True or False </returns> 
        public bool Code39StartStopPatternsAreMandatory
        {
            get
            {
                int iValue = 0;
                int resultCode = WorkerImports.WorkerGetCode39StartStopPatternsAreMandatory(BarcodeId, out iValue);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
                // This uses the same int-to-boolean mapping: nonzero means true.
                return System.Convert.ToBoolean(iValue);
            }
            set
            {
                int resultCode = WorkerImports.WorkerSetCode39StartStopPatternsAreMandatory(BarcodeId, System.Convert.ToInt32(value));
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
            }
        }

        /// <summary>
        /// Read or set the distance in pixels that Barcode will look from an end of a barcode trace to
        /// find the next trace. Diagnostics class has a property that will let you know the MinimumDpi setting so you can
        /// calculate the recommended scan distance. It is recommended that the scan distance for Code 128 be less than 5
        /// (the minimum inter-line separation). However in the case of oversized images it may need to be increased.<br />
        /// Options: [Integer] 0 to 50
        /// </summary>  
        /// <value> [Integer] 0-50 </value>
        /// <returns> [Integer] 0-50 </returns> 
        public int ScanDistance
        {
            get
            {
                int iValue = 0;
                // ScanDistance is stored in the worker through its trace-distance calls. Both
                // names refer to the same setting.
                int resultCode = WorkerImports.WorkerGetTraceDistance(BarcodeId, out iValue);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
                return iValue;
            }
            set
            {
                // The range from the summary is not enforced here. The worker's result code is the
                // only check.
                int resultCode = WorkerImports.WorkerSetTraceDistance(BarcodeId, value);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
            }
        }


        /// <summary>GrayscaleProcessing </summary>
        /// <value> [boolean] True or False </value> 
        /// <returns> [boolean] True or False </returns> 
        public bool GrayscaleProcessing
        {
            get
            {
                int iValue = 0;
                int resultCode = WorkerImports.WorkerGetGrayscaleProcessing(BarcodeId, out iValue);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
                // This uses the same int-to-boolean mapping: nonzero means true.
                return System.Convert.ToBoolean(iValue);
            }
            set
            {
                int resultCode = WorkerImports.WorkerSetGrayscaleProcessing(BarcodeId, System.Convert.ToInt32(value));
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
            }
        }


        /// <summary>AdditionalReadingPass </summary>
        /// <value> [boolean] True or False </value> 
        /// <returns> [boolean] True or False </returns> 
        public bool AdditionalReadingPass
        {
            get
            {
                int iValue = 0;
                int resultCode = WorkerImports.WorkerGetAdditionalReadingPass(BarcodeId, out iValue);
                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }

                // This uses the same int-to-boolean mapping: nonzero means true.
                return System.Convert.ToBoolean(iValue);
            }
            set
            {
                // Convert.ToInt32 sends 1 for true and 0 for false.
                int resultCode = WorkerImports.WorkerSetAdditionalReadingPass(BarcodeId, System.Convert.ToInt32(value));

                if (resultCode != 0)
                {
                    ErrorHandler.HandleBarcodeError(resultCode);
                }
            }
        }
    }
}
