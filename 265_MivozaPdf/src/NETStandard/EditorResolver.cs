/*
 * Turns the entries of one TIFF frame, held in a dictionary keyed by IconSettings, into a PDF
 * image stream with a matching color space and an optional soft mask. Callers fill NavigateWindow
 * first. They then call RebuildCondition, AttachCommand, AddWindow and AttachMenu, which load the
 * chunk data, palette, per-sample values and fourth-sample flag that DetachMethod reads, before
 * SplitDockingPane builds the stream. With the constructor flag false, pixel data is decoded and
 * re-encoded at once from chunks in windowCache. With it true, the image and mask are MemoryQueue
 * objects, and their SortContext and ShowToolbox handlers stream the chunks from the source later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Imaging.Tiff;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Instances hold the state of a single frame. SplitDockingPane stores the color model,
    /// compression and predictor value in fields that the deferred SortContext and ShowToolbox
    /// handlers read when they run, so those handlers see whatever SplitDockingPane stored last.
    /// </summary>
    internal class EditorResolver
    {
        /// <summary>
        /// When true, image and mask streams are MemoryQueue objects over the source stream, filled
        /// by SortContext or ShowToolbox on demand. When false, DetachMethod decodes and re-encodes
        /// everything immediately from windowCache.
        /// </summary>
        private bool addressPosition;
        /// <summary>
        /// Compression read by SplitDockingPane, Uncompressed when the entry is absent. Both
        /// deferred handlers switch on it.
        /// </summary>
        private TiffCompression activeWrapper;
        /// <summary>
        /// Color model taken from the required IconSettings.nextColor entry. It picks the PDF color
        /// space and, in SortContext's LZW branch, the bytes per pixel.
        /// </summary>
        private LineSet activeSyncObject;
        /// <summary>
        /// Set by SplitDockingPane, default 1. The value 2 makes the LZW paths undo horizontal
        /// differencing before any other step.
        /// </summary>
        private int previousValues;
        /// <summary>
        /// Source of the frame. Its DeployDatabase stream is seeked and read for every array and
        /// chunk, and DisconnectOutline or ExtractProcess each read one array element at the
        /// current position.
        /// </summary>
        private DiskOptions handlerLength;
        /// <summary>
        /// Entries keyed by IconSettings. When DisconnectDomain is 1, DeployDatabase holds the
        /// value itself. Otherwise it holds the stream offset of a DisconnectDomain-element array,
        /// and SortGroup selects the element reader.
        /// </summary>
        private Dictionary<IconSettings, FunctionResolver> outputCache;
        /// <summary>
        /// Chunk offsets filled by ConnectPackage from the rootLine entry. Null means the
        /// offset/length pair was absent, out of range or mismatched, and every consumer stops on
        /// null.
        /// </summary>
        private uint[] nextColor;
        /// <summary>
        /// Chunk byte lengths from the containerInstance entry. Index i pairs with nextColor[i].
        /// </summary>
        private uint[] optionsList;
        /// <summary>
        /// Chunk bytes read by BuildStream from the previousFont/urlHandle pair and exposed through
        /// DisposeAddin.
        /// </summary>
        private List<byte[]> queryCollection;
        /// <summary>
        /// Chunk bytes read by SearchIcon. The immediate paths of DetachMethod take all their pixel
        /// data from here.
        /// </summary>
        private List<byte[]> windowCache;
        /// <summary>
        /// These return the live collections themselves, not copies, so callers can add entries to
        /// the dictionary before the loading methods run.
        /// </summary>
        internal Dictionary<IconSettings, FunctionResolver> NavigateWindow => outputCache;
        internal List<byte[]> UncheckTreeNode => windowCache;
        internal List<byte[]> DisposeAddin => queryCollection;
        /// <summary>
        /// Palette filled by AttachCommand as interleaved 8-bit triples. When it is set and the
        /// color model is LineSet.previousValues, SplitDockingPane turns it into an Indexed color
        /// space.
        /// </summary>
        private byte[] previousLog;
        internal byte[] SortAspect
        {
            get
            {
                return previousLog;
            }
            set
            {
                previousLog = value;
            }
        }
        /// <summary>
        /// Per-sample values loaded by AddWindow. Element 0 becomes BitsPerComponent, and the array
        /// length becomes Colors in the LZW predictor parameters.
        /// </summary>
        private uint[] parentUri;
        internal uint[] CleanDrive
        {
            get
            {
                return parentUri;
            }
            set
            {
                parentUri = value;
            }
        }
        /// <summary>
        /// Loaded by AttachMenu. Any non-null value makes every path treat pixels as four bytes and
        /// split the fourth byte off into the soft mask.
        /// </summary>
        private uint[] sessionLength;
        internal uint[] ResolveOptions
        {
            get
            {
                return sessionLength;
            }
            set
            {
                sessionLength = value;
            }
        }
        /// <summary>
        /// Width used for /Width, row sizes and CCITT Columns. It is -1 when the entry is missing,
        /// and callers pass that value on unchanged.
        /// </summary>
        internal int ConnectProcess
        {
            get
            {
                int result = -1;
                if (outputCache.ContainsKey(IconSettings.activeSyncObject))
                {
                    result = (int)outputCache[IconSettings.activeSyncObject].DeployDatabase;
                }
                return result;
            }
        }
        /// <summary>
        /// Height used for /Height, the CCITT encoders and the remaining-row count in SortContext.
        /// It is -1 when the entry is missing.
        /// </summary>
        internal int OrderTemplate
        {
            get
            {
                int result = -1;
                if (outputCache.ContainsKey(IconSettings.previousValues))
                {
                    result = (int)outputCache[IconSettings.previousValues].DeployDatabase;
                }
                return result;
            }
        }
        /// <summary>
        /// Reads EnableBookmark rather than DeployDatabase and casts it to int before widening, so
        /// any fractional part is dropped. The result is 0 when the entry is missing.
        /// </summary>
        internal double ShowAddin
        {
            get
            {
                double result = 0d;
                if (outputCache.ContainsKey(IconSettings.parentFont))
                {
                    result = (int)outputCache[IconSettings.parentFont].EnableBookmark;
                }
                return result;
            }
        }
        /// <summary>
        /// Works the same way as ShowAddin, for the cancelPosition entry.
        /// </summary>
        internal double SortDrive
        {
            get
            {
                double result = 0d;
                if (outputCache.ContainsKey(IconSettings.cancelPosition))
                {
                    result = (int)outputCache[IconSettings.cancelPosition].EnableBookmark;
                }
                return result;
            }
        }
        /// <summary>
        /// This and OrderForm return the entry's DeployDatabase as an int, or -1 when the key is
        /// absent.
        /// </summary>
        internal int OrderDockingPane
        {
            get
            {
                int result = -1;
                if (outputCache.ContainsKey(IconSettings.variableDisposed))
                {
                    result = (int)outputCache[IconSettings.variableDisposed].DeployDatabase;
                }
                return result;
            }
        }
        internal int OrderForm
        {
            get
            {
                int result = -1;
                if (outputCache.ContainsKey(IconSettings.keywordsCollection))
                {
                    result = (int)outputCache[IconSettings.keywordsCollection].DeployDatabase;
                }
                return result;
            }
        }
        /// <summary>
        /// The parameter names do not match the fields: the DiskOptions argument becomes
        /// handlerLength and the bool becomes the deferred-mode flag. No entries are read here, so
        /// the loading methods must run after the dictionary is filled.
        /// </summary>
        internal EditorResolver(DiskOptions addressPosition, bool activeWrapper)
        {
            handlerLength = addressPosition;
            this.addressPosition = activeWrapper;
            outputCache = new Dictionary<IconSettings, FunctionResolver>();
            windowCache = new List<byte[]>();
            queryCollection = new List<byte[]>();
        }

        /// <summary>
        /// Loads chunk data from whichever offset/length pair is fully present. It prefers
        /// previousFont/urlHandle, which fill queryCollection, over rootLine/containerInstance,
        /// which fill windowCache. With neither pair present, nothing is loaded.
        /// </summary>
        internal void RebuildCondition()
        {
            if (outputCache.ContainsKey(IconSettings.previousFont) && outputCache.ContainsKey(IconSettings.urlHandle))
            {
                BuildStream();
            }
            else if (outputCache.ContainsKey(IconSettings.rootLine) && outputCache.ContainsKey(IconSettings.containerInstance))
            {
                SearchIcon();
            }
        }

        /// <summary>
        /// Reads an offset array and a length array, then copies each described byte range from the
        /// source into queryCollection, in order.
        /// </summary>
        internal void BuildStream()
        {
            if (outputCache.ContainsKey(IconSettings.previousFont) && outputCache.ContainsKey(IconSettings.urlHandle))
            {
                FunctionResolver value = outputCache[IconSettings.previousFont];
                // An array stored in the stream needs at least two bytes per element at its
                // offset. For example, 8 elements at offset 100 need bytes 100 to 115 to exist. A
                // single element is inline and skips this check.
                if (value.DisconnectDomain != 1 && !FitsInStream(handlerLength.DeployDatabase.Length, value.DeployDatabase, 2L * value.DisconnectDomain))
                {
                    return;
                }
                // With one element, DeployDatabase is the value itself, not a pointer to it.
                uint[] array = new uint[value.DisconnectDomain];
                if (array.Length == 1)
                {
                    array[0] = value.DeployDatabase;
                }
                else
                {
                    // Elements are read one after another from the array offset. A SortGroup equal
                    // to StoreSerializer.activeSyncObject selects DisconnectOutline, and any other
                    // type selects ExtractProcess.
                    long position = handlerLength.DeployDatabase.Seek(value.DeployDatabase, SeekOrigin.Begin);
                    for (int i = 0; i < array.Length; i++)
                    {
                        if (value.SortGroup == StoreSerializer.activeSyncObject)
                        {
                            array[i] = handlerLength.DisconnectOutline();
                        }
                        else
                        {
                            array[i] = handlerLength.ExtractProcess();
                        }
                    }
                }
                // The lengths are loaded the same way as the offsets, with the same bounds rule.
                FunctionResolver value2 = outputCache[IconSettings.urlHandle];
                if (value2.DisconnectDomain != 1 && !FitsInStream(handlerLength.DeployDatabase.Length, value2.DeployDatabase, 2L * value2.DisconnectDomain))
                {
                    return;
                }
                uint[] array2 = new uint[value2.DisconnectDomain];
                if (array2.Length == 1)
                {
                    array2[0] = value2.DeployDatabase;
                }
                else
                {
                    long position = handlerLength.DeployDatabase.Seek(value2.DeployDatabase, SeekOrigin.Begin);
                    for (int i = 0; i < array2.Length; i++)
                    {
                        if (value2.SortGroup == StoreSerializer.activeSyncObject)
                        {
                            array2[i] = handlerLength.DisconnectOutline();
                        }
                        else
                        {
                            array2[i] = handlerLength.ExtractProcess();
                        }
                    }
                }
                // Offsets and lengths must pair one to one. A count mismatch leaves
                // queryCollection untouched.
                if (array2.Length != array.Length)
                {
                    return;
                }
                // Each range is checked and read in full. The first range that falls outside the
                // stream or reads short stops the loop, and the chunks read before it are kept.
                for (int i = 0; i < array.Length; i++)
                {
                    if (!FitsInStream(handlerLength.DeployDatabase.Length, array[i], array2[i]))
                    {
                        break;
                    }
                    byte[] array3 = new byte[array2[i]];
                    long position = handlerLength.DeployDatabase.Seek(array[i], SeekOrigin.Begin);
                    if (handlerLength.DeployDatabase.Read(array3, 0, array3.Length) != array3.Length)
                    {
                        break;
                    }
                    queryCollection.Add(array3);
                }
            }
        }

        /// <summary>
        /// Loads nextColor (offsets) and optionsList (lengths) from the rootLine and
        /// containerInstance entries. SearchIcon and both deferred handlers depend on it, and they
        /// treat a null nextColor as nothing to read.
        /// </summary>
        private void ConnectPackage()
        {
            if (!outputCache.ContainsKey(IconSettings.rootLine) || !outputCache.ContainsKey(IconSettings.containerInstance))
            {
                return;
            }
            FunctionResolver value = outputCache[IconSettings.rootLine];
            // A bad offset array sets nextColor to null, which also discards any earlier
            // successful load.
            if (value.DisconnectDomain != 1 && !FitsInStream(handlerLength.DeployDatabase.Length, value.DeployDatabase, 2L * value.DisconnectDomain))
            {
                nextColor = null;
                return;
            }
            nextColor = new uint[value.DisconnectDomain];
            if (nextColor.Length == 1)
            {
                nextColor[0] = value.DeployDatabase;
            }
            else
            {
                long position = handlerLength.DeployDatabase.Seek(value.DeployDatabase, SeekOrigin.Begin);
                for (int i = 0; i < nextColor.Length; i++)
                {
                    if (value.SortGroup == StoreSerializer.activeSyncObject)
                    {
                        nextColor[i] = handlerLength.DisconnectOutline();
                    }
                    else
                    {
                        nextColor[i] = handlerLength.ExtractProcess();
                    }
                }
            }
            FunctionResolver value2 = outputCache[IconSettings.containerInstance];
            // A bad length array also clears nextColor while optionsList keeps its previous value.
            // Consumers test only nextColor.
            if (value2.DisconnectDomain != 1 && !FitsInStream(handlerLength.DeployDatabase.Length, value2.DeployDatabase, 2L * value2.DisconnectDomain))
            {
                nextColor = null;
                return;
            }
            optionsList = new uint[value2.DisconnectDomain];
            if (optionsList.Length == 1)
            {
                optionsList[0] = value2.DeployDatabase;
            }
            else
            {
                long position = handlerLength.DeployDatabase.Seek(value2.DeployDatabase, SeekOrigin.Begin);
                for (int i = 0; i < optionsList.Length; i++)
                {
                    if (value2.SortGroup == StoreSerializer.activeSyncObject)
                    {
                        optionsList[i] = handlerLength.DisconnectOutline();
                    }
                    else
                    {
                        optionsList[i] = handlerLength.ExtractProcess();
                    }
                }
            }
            // Both arrays must have the same count. For example, 3 offsets with 2 lengths leave
            // nextColor null.
            if (optionsList.Length != nextColor.Length)
            {
                nextColor = null;
            }
        }

        /// <summary>
        /// Fills windowCache with the byte ranges described by nextColor and optionsList. It stops
        /// at the first range that is out of bounds or reads short.
        /// </summary>
        private void SearchIcon()
        {
            ConnectPackage();
            if (nextColor == null)
            {
                return;
            }
            for (int i = 0; i < nextColor.Length; i++)
            {
                if (!FitsInStream(handlerLength.DeployDatabase.Length, nextColor[i], optionsList[i]))
                {
                    break;
                }
                byte[] array = new byte[optionsList[i]];
                long position = handlerLength.DeployDatabase.Seek(nextColor[i], SeekOrigin.Begin);
                if (handlerLength.DeployDatabase.Read(array, 0, array.Length) != array.Length)
                {
                    break;
                }
                windowCache.Add(array);
            }
        }

        /// <summary>
        /// Reads a palette of 16-bit big-endian values stored as three consecutive planes: all
        /// first components, then all second, then all third. It interleaves them into previousLog
        /// as triples.
        /// </summary>
        internal void AttachCommand()
        {
            if (!outputCache.ContainsKey(IconSettings.sessionEnabled))
            {
                return;
            }
            FunctionResolver value = outputCache[IconSettings.sessionEnabled];
            // The whole table is DisconnectDomain two-byte values, so 768 entries need 1536 bytes
            // from the offset.
            if (!FitsInStream(handlerLength.DeployDatabase.Length, value.DeployDatabase, 2L * value.DisconnectDomain))
            {
                return;
            }
            // previousLog has one byte per stored value, so a count of 768 gives 256 triples.
            previousLog = new byte[value.DisconnectDomain];
            // This is the number of entries per plane. If the count is not divisible by 3, the
            // leftover bytes at the end of previousLog stay zero.
            int num = value.DisconnectDomain / 3;
            handlerLength.DeployDatabase.Seek(value.DeployDatabase, SeekOrigin.Begin);
            byte[] array = new byte[2];
            for (int i = 0; i < num; i++)
            {
                handlerLength.DeployDatabase.Read(array, 0, array.Length);
                // Big-endian: the bytes 0x80 and 0x00 give 32768.
                int num2 = 256 * array[0] + array[1];
                // Values up to 255 are kept as they are. Larger values are scaled from 0..65535 to
                // 0..255 and rounded, so 65535 gives 255 and 32768 gives 128.
                previousLog[3 * i] = ((num2 <= 255) ? ((byte)num2) : ((byte)(255 * num2 / 65535.0 + 0.5)));
            }
            // The second and third planes follow directly in the stream, so no seek is needed
            // between the loops.
            for (int j = 0; j < num; j++)
            {
                handlerLength.DeployDatabase.Read(array, 0, array.Length);
                int num3 = 256 * array[0] + array[1];
                previousLog[3 * j + 1] = ((num3 <= 255) ? ((byte)num3) : ((byte)(255 * num3 / 65535.0 + 0.5)));
            }
            for (int k = 0; k < num; k++)
            {
                handlerLength.DeployDatabase.Read(array, 0, array.Length);
                int num4 = 256 * array[0] + array[1];
                previousLog[3 * k + 2] = ((num4 <= 255) ? ((byte)num4) : ((byte)(255 * num4 / 65535.0 + 0.5)));
            }
        }

        /// <summary>
        /// Loads parentUri, taking the inline value when there is one element and otherwise reading
        /// the array. An out-of-range array leaves parentUri as it was.
        /// </summary>
        internal void AddWindow()
        {
            if (!outputCache.ContainsKey(IconSettings.handlerLength))
            {
                return;
            }
            FunctionResolver value = outputCache[IconSettings.handlerLength];
            if (value.DisconnectDomain == 1)
            {
                parentUri = new uint[1]
                {
                    value.DeployDatabase
                };
                return;
            }
            if (!FitsInStream(handlerLength.DeployDatabase.Length, value.DeployDatabase, 2L * value.DisconnectDomain))
            {
                return;
            }
            handlerLength.DeployDatabase.Seek(value.DeployDatabase, SeekOrigin.Begin);
            parentUri = new uint[value.DisconnectDomain];
            for (int i = 0; i < value.DisconnectDomain; i++)
            {
                // Here a SortGroup equal to StoreSerializer.activeWrapper selects ExtractProcess,
                // and every other type uses DisconnectOutline.
                if (value.SortGroup == StoreSerializer.activeWrapper)
                {
                    parentUri[i] = handlerLength.ExtractProcess();
                }
                else
                {
                    parentUri[i] = handlerLength.DisconnectOutline();
                }
            }
        }

        /// <summary>
        /// Loads sessionLength the same way AddWindow loads parentUri. The rest of this class only
        /// tests whether it is null.
        /// </summary>
        internal void AttachMenu()
        {
            if (!outputCache.ContainsKey(IconSettings.currentLock))
            {
                return;
            }
            FunctionResolver value = outputCache[IconSettings.currentLock];
            if (value.DisconnectDomain == 1)
            {
                sessionLength = new uint[1]
                {
                    value.DeployDatabase
                };
                return;
            }
            if (!FitsInStream(handlerLength.DeployDatabase.Length, value.DeployDatabase, 2L * value.DisconnectDomain))
            {
                return;
            }
            long position = handlerLength.DeployDatabase.Seek(value.DeployDatabase, SeekOrigin.Begin);
            sessionLength = new uint[value.DisconnectDomain];
            for (int i = 0; i < value.DisconnectDomain; i++)
            {
                if (value.SortGroup == StoreSerializer.activeWrapper)
                {
                    sessionLength[i] = handlerLength.ExtractProcess();
                }
                else
                {
                    sessionLength[i] = handlerLength.DisconnectOutline();
                }
            }
        }

        /// <summary>
        /// Reads the color model, compression and predictor value into fields. DetachMethod then
        /// builds the data, filter, size and mask, and this method adds the color space. The bool
        /// argument goes to the image MemoryQueue when sessionLength is null, false being passed
        /// otherwise, and it always goes to the mask MemoryQueue.
        /// </summary>
        internal PdfCosStream SplitDockingPane(bool addressPosition)
        {
            FunctionResolver value = null;
            activeSyncObject = LineSet.addressPosition;
            // The color model entry is mandatory, because without it no color space can be chosen.
            if (!outputCache.ContainsKey(IconSettings.nextColor))
            {
                throw new TiffDecodeException("Invalid TIFF frame, unknown colorspace.");
            }
            value = outputCache[IconSettings.nextColor];
            // The stored number is cast straight to LineSet, so a value outside the named members
            // reaches the switch and gets no ColorSpace.
            activeSyncObject = (LineSet)(int)value.DeployDatabase;
            activeWrapper = TiffCompression.Uncompressed;
            if (outputCache.ContainsKey(IconSettings.outputCache))
            {
                value = outputCache[IconSettings.outputCache];
                activeWrapper = (TiffCompression)(int)value.DeployDatabase;
            }
            // Kept in a field as well as passed down, because the deferred LZW handlers read it
            // later.
            previousValues = 1;
            if (outputCache.ContainsKey(IconSettings.userDataList))
            {
                value = outputCache[IconSettings.userDataList];
                previousValues = (int)value.DeployDatabase;
            }
            // DetachMethod's parameter names reuse this class's field names. Inside it,
            // unqualified names mean these arguments and this.addressPosition means the deferred
            // flag.
            PdfCosStream pdfCosStream = DetachMethod(activeWrapper, previousValues, activeSyncObject, addressPosition);
            switch (activeSyncObject)
            {
                case LineSet.addressPosition:
                case LineSet.activeWrapper:
                    pdfCosStream[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                    break;
                case LineSet.activeSyncObject:
                    pdfCosStream[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
                    break;
                // A palette image becomes Indexed over DeviceRGB with hival set to the entry count
                // minus 1. For example, 768 palette bytes give 256 entries and hival 255. Without
                // a palette it falls back to DeviceGray.
                case LineSet.previousValues:
                    if (previousLog != null)
                    {
                        // The palette bytes become their own stream, marked FlateDecode, with data
                        // produced by Filter.DisconnectDomain. It is the lookup element of the
                        // array.
                        PdfCosStream pdfCosStream2 = new PdfCosStream()
                        {
                            [PdfNames.Filter] = PdfNames.FlateDecode,
                            InternalStream = Filter.DisconnectDomain(new MemoryStream(previousLog))
                        };
                        PdfCosArray pdfCosArray = new PdfCosArray();
                        pdfCosArray.Add(PdfNames.Indexed);
                        pdfCosArray.Add(PdfNames.DeviceRGB);
                        pdfCosArray.Add(new PdfCosNumber(previousLog.Length / 3 - 1));
                        pdfCosArray.Add(pdfCosStream2);
                        pdfCosStream[PdfNames.ColorSpace] = pdfCosArray;
                    }
                    else
                    {
                        pdfCosStream[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                    }
                    break;
                case LineSet.outputCache:
                    pdfCosStream[PdfNames.ColorSpace] = PdfNames.DeviceCMYK;
                    break;
            }
            return pdfCosStream;
        }

        /// <summary>
        /// Creates the image dictionary and, in immediate mode, its data. Each compression has its
        /// own way from windowCache chunks to a stream a PDF reader can decode, and the fourth byte
        /// of each pixel goes to a mask buffer when sessionLength is set.
        /// </summary>
        private PdfCosStream DetachMethod(TiffCompression addressPosition, int activeWrapper, LineSet activeSyncObject, bool previousValues)
        {
            PdfCosStream pdfCosStream = null;
            // Immediate mode uses a plain stream. Deferred mode uses a MemoryQueue whose
            // SortContext handler streams the data later, and its second argument is the bool only
            // when there is no fourth sample.
            if (!this.addressPosition)
            {
                pdfCosStream = new PdfCosStream();
            }
            else
            {
                pdfCosStream = new MemoryQueue(handlerLength.DeployDatabase, (sessionLength == null) ? previousValues : false);
                ((MemoryQueue)pdfCosStream).windowCache += SortContext;
            }
            pdfCosStream[PdfNames.Subtype] = PdfNames.Image;
            pdfCosStream[PdfNames.Width] = new PdfCosNumber(ConnectProcess);
            pdfCosStream[PdfNames.Height] = new PdfCosNumber(OrderTemplate);
            // BitsPerComponent comes from the first per-sample value. Without it, only Group3Fax
            // and Group4Fax fall back to 1, and every other compression throws, CCITT1D included.
            if (parentUri != null)
            {
                pdfCosStream[PdfNames.BitsPerComponent] = new PdfCosNumber(parentUri[0]);
            }
            else
            {
                if (addressPosition != TiffCompression.Group3Fax && addressPosition != TiffCompression.Group4Fax)
                {
                    throw new TiffDecodeException("BitsPerComponent cannot be determined for TIFF image.");
                }
                pdfCosStream[PdfNames.BitsPerComponent] = new PdfCosNumber(1.0);
            }
            // The mask buffer exists only when sessionLength is set. pdfBlockStream2 gathers the
            // image data.
            PdfBlockStream pdfBlockStream = null;
            if (sessionLength != null)
            {
                pdfBlockStream = new PdfBlockStream();
            }
            PdfBlockStream pdfBlockStream2 = new PdfBlockStream();
            switch (addressPosition)
            {
                // Raw samples: the chunks are concatenated, split first when a fourth sample
                // exists, and passed through Filter.DisconnectDomain. The FlateDecode label is set
                // in either mode.
                case TiffCompression.Uncompressed:
                    {
                        if (!this.addressPosition)
                        {
                            if (sessionLength != null)
                            {
                                for (int i = 0; i < windowCache.Count; i++)
                                {
                                    OrderSolution(new MemoryStream(windowCache[i]), activeSyncObject, pdfBlockStream).WriteTo(pdfBlockStream2);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < windowCache.Count; i++)
                                {
                                    pdfBlockStream2.Write(windowCache[i], 0, windowCache[i].Length);
                                }
                            }
                            // Rewinds before compressing, because writing left the position at the
                            // end.
                            pdfBlockStream2.Position = 0L;
                            pdfCosStream.InternalStream = Filter.DisconnectDomain(pdfBlockStream2);
                        }
                        pdfCosStream[PdfNames.Filter] = PdfNames.FlateDecode;
                        break;
                    }
                // LZW chunks are decoded and stored again as FlateDecode data, or as CCITT when
                // the first per-sample value is 1.
                case TiffCompression.LZW:
                    {
                        pdfCosStream[PdfNames.Filter] = PdfNames.FlateDecode;
                        if (!this.addressPosition)
                        {
                            // These parameters let Filter.OpenMemory undo horizontal differencing,
                            // with Colors as samples per pixel, Columns as the width and Predictor
                            // 2.
                            PdfCosDictionary pdfCosDictionary = new PdfCosDictionary();
                            pdfCosDictionary[PdfNames.Colors] = new PdfCosNumber(parentUri.Length);
                            pdfCosDictionary[PdfNames.BitsPerComponent] = new PdfCosNumber(parentUri[0]);
                            pdfCosDictionary[PdfNames.Columns] = pdfCosStream[PdfNames.Width];
                            pdfCosDictionary[PdfNames.Predictor] = new PdfCosNumber(2.0);
                            LzwFilter lzwFilter = new LzwFilter(null);
                            for (int i = 0; i < windowCache.Count; i++)
                            {
                                // Called before every chunk, so each chunk is decoded from the
                                // same starting filter state.
                                lzwFilter.DisconnectDomain(null, false);
                                PdfBlockStream pdfBlockStream3 = lzwFilter.RemovePlugin(new MemoryStream(windowCache[i]));
                                // A predictor value of 2 means the decoded bytes are differences,
                                // and they are restored before any splitting.
                                if (activeWrapper == 2)
                                {
                                    PdfBlockStream pdfBlockStream4 = new PdfBlockStream();
                                    Filter.OpenMemory(pdfBlockStream3, pdfCosDictionary, pdfBlockStream4);
                                    pdfBlockStream3 = pdfBlockStream4;
                                }
                                if (sessionLength != null)
                                {
                                    pdfBlockStream3 = OrderSolution(pdfBlockStream3, activeSyncObject, pdfBlockStream);
                                }
                                pdfBlockStream3.WriteTo(pdfBlockStream2);
                            }
                            pdfBlockStream2.Position = 0L;
                            // One-bit samples are re-encoded with CcittEncoder and labelled
                            // CCITTFaxDecode with K -1 and BlackIs1 false, replacing the
                            // FlateDecode set above. The encoder's flag is true only for the
                            // LineSet.addressPosition model.
                            if (parentUri[0] == 1)
                            {
                                CcittEncoder ccittEncoder = new CcittEncoder(ConnectProcess, OrderTemplate, pdfBlockStream2, activeSyncObject == LineSet.addressPosition);
                                pdfCosStream.InternalStream = ccittEncoder.Encode();
                                PdfCosDictionary pdfCosDictionary2 = new PdfCosDictionary();
                                pdfCosDictionary2[PdfNames.Columns] = new PdfCosNumber(ConnectProcess);
                                pdfCosDictionary2[PdfNames.K] = new PdfCosNumber(-1.0);
                                pdfCosDictionary2[PdfNames.BlackIs1] = new PdfCosBoolean(false);
                                pdfCosStream[PdfNames.Filter] = PdfNames.CCITTFaxDecode;
                                pdfCosStream[PdfNames.DecodeParms] = pdfCosDictionary2;
                            }
                            else
                            {
                                pdfCosStream.InternalStream = Filter.DisconnectDomain(pdfBlockStream2);
                            }
                        }
                        // In deferred mode only the filter label is set here. The data comes later
                        // from SortContext's LZW branch.
                        break;
                    }
                // Each chunk goes through Filter.EnableBookmark and is split when needed, and the
                // joined result goes through Filter.DisconnectDomain as one FlateDecode stream.
                case TiffCompression.AdobeDeflate:
                case TiffCompression.Zip:
                    {
                        if (!this.addressPosition)
                        {
                            for (int i = 0; i < windowCache.Count; i++)
                            {
                                PdfBlockStream pdfBlockStream3 = Filter.EnableBookmark(new MemoryStream(windowCache[i]));
                                if (sessionLength != null)
                                {
                                    pdfBlockStream3 = OrderSolution(pdfBlockStream3, activeSyncObject, pdfBlockStream);
                                }
                                pdfBlockStream3.WriteTo(pdfBlockStream2);
                            }
                            pdfBlockStream2.Position = 0L;
                            pdfCosStream.InternalStream = Filter.DisconnectDomain(pdfBlockStream2);
                        }
                        pdfCosStream[PdfNames.Filter] = PdfNames.FlateDecode;
                        break;
                    }
                // CCITT chunks are decoded to raw rows and re-encoded as a single stream covering
                // the whole image.
                case TiffCompression.Group3Fax:
                case TiffCompression.Group4Fax:
                case TiffCompression.CCITT1D:
                    {
                        PdfCosDictionary pdfCosDictionary2 = new PdfCosDictionary();
                        pdfCosDictionary2[PdfNames.Columns] = new PdfCosNumber(ConnectProcess);
                        // K follows the compression: Group3Fax gives 0, CCITT1D gives 1 and
                        // Group4Fax gives -1. This dictionary, with that K, is what ActionType
                        // decodes with in the Group3Fax branch.
                        pdfCosDictionary2[PdfNames.K] = new PdfCosNumber((addressPosition == TiffCompression.Group3Fax) ? 0 : ((addressPosition == TiffCompression.CCITT1D) ? 1 : (-1)));
                        // BlackIs1 is true only for the LineSet.addressPosition model.
                        pdfCosDictionary2[PdfNames.BlackIs1] = new PdfCosBoolean((activeSyncObject == LineSet.addressPosition) ? true : false);
                        if (!this.addressPosition)
                        {
                            // Group4Fax and CCITT1D go through SolutionEditor with all chunks at
                            // once. It gets the rows per chunk from namesLength, 0 when absent,
                            // and the previousLog entry's value, 1 when absent.
                            if (addressPosition == TiffCompression.Group4Fax || addressPosition == TiffCompression.CCITT1D)
                            {
                                int rowsPerBlock = 0;
                                int num = 1;
                                if (outputCache.ContainsKey(IconSettings.namesLength))
                                {
                                    rowsPerBlock = (int)outputCache[IconSettings.namesLength].DeployDatabase;
                                }
                                if (outputCache.ContainsKey(IconSettings.previousLog))
                                {
                                    num = (int)outputCache[IconSettings.previousLog].DeployDatabase;
                                }
                                SolutionEditor solutionEditor = new SolutionEditor(addressPosition, ConnectProcess, OrderTemplate, rowsPerBlock, windowCache, num);
                                pdfBlockStream2 = solutionEditor.HidePackage();
                            }
                            else
                            {
                                // Group3Fax chunks are decoded one by one by ActionType, with Rows
                                // added when the rows-per-chunk entry exists. DetachPlugin resets
                                // the decoder between chunks.
                                if (outputCache.ContainsKey(IconSettings.namesLength))
                                {
                                    pdfCosDictionary2[PdfNames.Rows] = new PdfCosNumber(outputCache[IconSettings.namesLength].DeployDatabase);
                                }
                                ActionType actionType = new ActionType(pdfCosDictionary2);
                                for (int i = 0; i < windowCache.Count; i++)
                                {
                                    PdfBlockStream pdfBlockStream3 = new PdfBlockStream();
                                    actionType.EditXmlFile(new PdfMemoryStream(windowCache[i]), pdfBlockStream3);
                                    pdfBlockStream3.WriteTo(pdfBlockStream2);
                                    actionType.DetachPlugin();
                                }
                                // Rows is removed again because the re-encoded stream covers the
                                // full height, not one chunk.
                                pdfCosDictionary2[PdfNames.Rows] = null;
                            }
                            pdfBlockStream2.Position = 0L;
                            // All decoded rows are re-encoded in one pass at the full width and
                            // height.
                            CcittEncoder ccittEncoder2 = new CcittEncoder(ConnectProcess, OrderTemplate, pdfBlockStream2, false);
                            pdfCosStream.InternalStream = ccittEncoder2.Encode();
                        }
                        pdfCosStream[PdfNames.Filter] = PdfNames.CCITTFaxDecode;
                        // K is forced to -1 after decoding because the stored data is the
                        // re-encoded form. In deferred mode, SortContext's CCITT branch also
                        // re-encodes with CcittEncoder.
                        pdfCosDictionary2[PdfNames.K] = new PdfCosNumber(-1.0);
                        pdfCosStream[PdfNames.DecodeParms] = pdfCosDictionary2;
                        break;
                    }
            }
            // In immediate mode a soft mask is attached only when the mask buffer received bytes,
            // and OrderSolution empties that buffer when every mask byte is 255. In deferred mode
            // one is attached whenever a fourth sample exists, since the bytes are not known yet.
            if ((pdfBlockStream != null && pdfBlockStream.Length > 0) || (this.addressPosition && sessionLength != null))
            {
                PdfCosStream pdfCosStream2 = null;
                if (this.addressPosition)
                {
                    // The deferred mask is filled by ShowToolbox, which extracts the fourth byte
                    // of each pixel.
                    pdfCosStream2 = new MemoryQueue(handlerLength.DeployDatabase, previousValues);
                    ((MemoryQueue)pdfCosStream2).windowCache += ShowToolbox;
                }
                else
                {
                    pdfCosStream2 = new PdfCosStream();
                }
                // The mask is always an 8-bit DeviceGray, FlateDecode image at the same size as
                // the main image.
                pdfCosStream2[PdfNames.Width] = new PdfCosNumber(ConnectProcess);
                pdfCosStream2[PdfNames.Height] = new PdfCosNumber(OrderTemplate);
                pdfCosStream2[PdfNames.BitsPerComponent] = new PdfCosNumber(8.0);
                pdfCosStream2[PdfNames.Subtype] = PdfNames.Image;
                pdfCosStream2[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                pdfCosStream2[PdfNames.Filter] = PdfNames.FlateDecode;
                if (!this.addressPosition)
                {
                    pdfCosStream2.InternalStream = Filter.DisconnectDomain(pdfBlockStream);
                }
                pdfCosStream[PdfNames.SMask] = pdfCosStream2;
            }
            return pdfCosStream;
        }

        /// <summary>
        /// Splits four-byte pixels row by row: the first three bytes go to the returned stream and
        /// the fourth goes to activeSyncObject. Only LineSet.activeSyncObject sets up row buffers.
        /// For any other model the buffers have zero length, so the read loop ends at once and the
        /// result is empty.
        /// </summary>
        private PdfBlockStream OrderSolution(Stream addressPosition, LineSet activeWrapper, Stream activeSyncObject)
        {
            PdfBlockStream pdfBlockStream = new PdfBlockStream();
            int num = 0;
            int num2 = 0;
            int connectProcess = ConnectProcess;
            bool flag = false;
            if (activeWrapper == LineSet.activeSyncObject)
            {
                // Example: width 2 gives an 8-byte input row r,g,b,a,r,g,b,a, a 6-byte output row
                // r,g,b,r,g,b and two mask bytes.
                num = 4 * connectProcess;
                num2 = 3 * connectProcess;
            }
            byte[] array = new byte[num];
            byte[] array2 = new byte[num2];
            // One full row per iteration. The loop ends when the source returns no bytes.
            while (addressPosition.Read(array, 0, array.Length) > 0)
            {
                for (int i = 0; i < connectProcess; i++)
                {
                    Array.Copy(array, 4 * i, array2, 3 * i, 3);
                }
                // With no mask stream, the fourth bytes are dropped.
                if (activeSyncObject != null)
                {
                    for (int j = 0; j < connectProcess; j++)
                    {
                        byte[] array3 = array;
                        int num3 = 4 * j + 3;
                        activeSyncObject.WriteByte(array3[num3]);
                        // Records whether any pixel is not fully opaque, meaning a fourth byte
                        // other than 255.
                        if (array[4 * j + 3] != 255)
                        {
                            flag = true;
                        }
                    }
                }
                pdfBlockStream.Write(array2, 0, array2.Length);
            }
            // Every mask byte was 255, so the mask stream is emptied and DetachMethod then skips
            // the SMask because its length is 0.
            if (!flag)
            {
                activeSyncObject.SetLength(0L);
            }
            return pdfBlockStream;
        }

        /// <summary>
        /// Handler for the deferred image MemoryQueue. It reads each chunk from the given stream,
        /// converts it by the stored compression, and writes the output to the ConditionInvoker's
        /// DisconnectDomain through its OpenMemory object. The last argument is passed to
        /// OpenMemory as an int.
        /// </summary>
        private void SortContext(Stream addressPosition, ConditionInvoker activeWrapper, long activeSyncObject)
        {
            // Always reloads the chunk offsets and lengths. If nextColor comes back null, nothing
            // is written.
            ConnectPackage();
            if (nextColor == null)
            {
                return;
            }
            // Allocates a 1 MiB read buffer, a 1 MiB buffer for the bytes left after dropping the
            // fourth sample, and a 5 MiB output area that menuSerializer writes into through
            // memoryStream.
            byte[] array = new byte[1048576];
            byte[] array2 = new byte[1048576];
            byte[] array3 = new byte[5242880];
            MemoryStream memoryStream = new MemoryStream(array3);
            MenuSerializer menuSerializer = new MenuSerializer(memoryStream, ContextScope.addressPosition, PageToken.windowCache);
            int num = 0;
            int num2 = 0;
            TiffCompression compression = this.activeWrapper;
            switch (compression)
            {
                case TiffCompression.Uncompressed:
                    {
                        // OpenMemory.ConnectPackage is called once first, and each block's
                        // serializer output is then passed with SearchIcon. After all chunks, the
                        // bytes produced by NavigateWindow and UncheckTreeNode are passed,
                        // followed by AttachCommand.
                        activeWrapper.OpenMemory.ConnectPackage((int)activeSyncObject, 0);
                        for (int i = 0; i < nextColor.Length; i++)
                        {
                            long position = addressPosition.Seek(nextColor[i], SeekOrigin.Begin);
                            // DeviceQueue limits reads to the chunk's byte length, so a chunk ends
                            // after optionsList[i] bytes even though the buffer is larger.
                            DeviceQueue deviceQueue = new DeviceQueue(addressPosition, optionsList[i]);
                            num2 = deviceQueue.Read(array, 0, array.Length);
                            while (num2 > 0)
                            {
                                // Keeps bytes 0 to 2 of every group of four, so 8 bytes become 6.
                                if (sessionLength != null)
                                {
                                    num = 0;
                                    for (int j = 0; j < num2; j += 4)
                                    {
                                        array2[num++] = array[j];
                                        array2[num++] = array[j + 1];
                                        array2[num++] = array[j + 2];
                                    }
                                    // memoryStream is rewound before each write so array3 is
                                    // reused, and its position afterwards is the number of bytes
                                    // produced.
                                    memoryStream.Position = 0L;
                                    menuSerializer.ConnectDatabase(array2, 0, num);
                                    activeWrapper.OpenMemory.SearchIcon(array3, 0, (int)memoryStream.Position, activeWrapper.DisconnectDomain);
                                }
                                else
                                {
                                    memoryStream.Position = 0L;
                                    menuSerializer.ConnectDatabase(array, 0, num2);
                                    activeWrapper.OpenMemory.SearchIcon(array3, 0, (int)memoryStream.Position, activeWrapper.DisconnectDomain);
                                }
                                num2 = deviceQueue.Read(array, 0, array.Length);
                            }
                        }
                        memoryStream.Position = 0L;
                        menuSerializer.NavigateWindow();
                        menuSerializer.UncheckTreeNode();
                        activeWrapper.OpenMemory.SearchIcon(array3, 0, (int)memoryStream.Position, activeWrapper.DisconnectDomain);
                        activeWrapper.OpenMemory.AttachCommand(activeWrapper.DisconnectDomain);
                        break;
                    }
                // Deflate chunks: menuSerializer2, in ContextScope.activeWrapper mode, writes each
                // block's output into an 8 MiB PdfMemoryStream. That buffer, up to its position,
                // is split when needed and then encoded by menuSerializer.
                case TiffCompression.Zip:
                case TiffCompression.AdobeDeflate:
                    {
                        byte[] array4 = null;
                        long num3 = 0L;
                        PdfMemoryStream pdfMemoryStream2 = new PdfMemoryStream(8388608);
                        MenuSerializer menuSerializer2 = new MenuSerializer(pdfMemoryStream2, ContextScope.activeWrapper, PageToken.windowCache);
                        activeWrapper.OpenMemory.ConnectPackage((int)activeSyncObject, 0);
                        for (int i = 0; i < nextColor.Length; i++)
                        {
                            long position2 = addressPosition.Seek(nextColor[i], SeekOrigin.Begin);
                            DeviceQueue deviceQueue2 = new DeviceQueue(addressPosition, optionsList[i]);
                            num2 = deviceQueue2.Read(array, 0, array.Length);
                            while (num2 > 0)
                            {
                                // Rewinding lets each block overwrite the intermediate buffer, so
                                // Position afterwards is that block's length.
                                pdfMemoryStream2.Position = 0L;
                                menuSerializer2.ConnectDatabase(array, 0, num2);
                                array4 = pdfMemoryStream2.Buffer;
                                num3 = pdfMemoryStream2.Position;
                                if (sessionLength != null)
                                {
                                    num = 0;
                                    // The bounds checks keep the split inside the produced bytes,
                                    // whose count need not be a multiple of 4. For example, 6
                                    // bytes keep indices 0, 1, 2, 4 and 5.
                                    for (int j = 0; j < num3; j += 4)
                                    {
                                        array2[num++] = array4[j];
                                        if (j + 1 < num3)
                                        {
                                            array2[num++] = array4[j + 1];
                                        }
                                        if (j + 2 < num3)
                                        {
                                            array2[num++] = array4[j + 2];
                                        }
                                    }
                                    memoryStream.Position = 0L;
                                    menuSerializer.ConnectDatabase(array2, 0, num);
                                    activeWrapper.OpenMemory.SearchIcon(array3, 0, (int)memoryStream.Position, activeWrapper.DisconnectDomain);
                                }
                                else
                                {
                                    memoryStream.Position = 0L;
                                    menuSerializer.ConnectDatabase(array4, 0, (int)num3);
                                    activeWrapper.OpenMemory.SearchIcon(array3, 0, (int)memoryStream.Position, activeWrapper.DisconnectDomain);
                                }
                                num2 = deviceQueue2.Read(array, 0, array.Length);
                            }
                            // At the end of each chunk the second serializer is finished, and any
                            // bytes it still produces go through the same split and encode path.
                            pdfMemoryStream2.Position = 0L;
                            menuSerializer2.NavigateWindow();
                            menuSerializer2.UncheckTreeNode();
                            array4 = pdfMemoryStream2.Buffer;
                            num3 = pdfMemoryStream2.Position;
                            if (num3 > 0)
                            {
                                if (sessionLength != null)
                                {
                                    num = 0;
                                    for (int j = 0; j < num3; j += 4)
                                    {
                                        array2[num++] = array4[j];
                                        if (j + 1 < num3)
                                        {
                                            array2[num++] = array4[j + 1];
                                        }
                                        if (j + 2 < num3)
                                        {
                                            array2[num++] = array4[j + 2];
                                        }
                                    }
                                    memoryStream.Position = 0L;
                                    menuSerializer.ConnectDatabase(array2, 0, num);
                                    activeWrapper.OpenMemory.SearchIcon(array3, 0, (int)memoryStream.Position, activeWrapper.DisconnectDomain);
                                }
                                else
                                {
                                    memoryStream.Position = 0L;
                                    menuSerializer.ConnectDatabase(array4, 0, (int)num3);
                                    activeWrapper.OpenMemory.SearchIcon(array3, 0, (int)memoryStream.Position, activeWrapper.DisconnectDomain);
                                }
                            }
                        }
                        memoryStream.Position = 0L;
                        menuSerializer.NavigateWindow();
                        menuSerializer.UncheckTreeNode();
                        activeWrapper.OpenMemory.SearchIcon(array3, 0, (int)memoryStream.Position, activeWrapper.DisconnectDomain);
                        activeWrapper.OpenMemory.AttachCommand(activeWrapper.DisconnectDomain);
                        break;
                    }
                // LZW: each block is decoded from a MemoryStream over the read buffer into an 8
                // MiB PdfMemoryStream. Differencing is undone when the predictor value is 2, then
                // the fourth sample is dropped and the result is encoded.
                case TiffCompression.LZW:
                    {
                        MemoryStream destination = new MemoryStream(array);
                        PdfMemoryStream pdfMemoryStream = new PdfMemoryStream(8388608);
                        LzwFilter lzwFilter = new LzwFilter(null, true);
                        int[] array5 = new int[4];
                        int num4 = 0;
                        int num5 = 0;
                        // Sets the bytes per pixel for the differencing: 1 by default, 3 for
                        // LineSet.activeSyncObject and 4 for LineSet.outputCache, plus one when a
                        // fourth sample exists.
                        int num6 = 1;
                        LineSet lineSet = this.activeSyncObject;
                        switch (lineSet)
                        {
                            case LineSet.activeSyncObject:
                                num6 = 3;
                                break;
                            case LineSet.outputCache:
                                num6 = 4;
                                break;
                        }
                        if (sessionLength != null)
                        {
                            num6++;
                        }
                        int connectProcess = ConnectProcess;
                        activeWrapper.OpenMemory.ConnectPackage((int)activeSyncObject, 0);
                        for (int i = 0; i < nextColor.Length; i++)
                        {
                            // The differencing state and the decoder are reset at the start of
                            // every chunk.
                            array5[0] = (array5[1] = (array5[2] = (array5[3] = 0)));
                            num4 = 0;
                            num5 = 0;
                            lzwFilter.DisconnectDomain(null, true);
                            lzwFilter.BeginDecode();
                            long position3 = addressPosition.Seek(nextColor[i], SeekOrigin.Begin);
                            DeviceQueue deviceQueue3 = new DeviceQueue(addressPosition, optionsList[i]);
                            num2 = deviceQueue3.Read(array, 0, array.Length);
                            while (num2 > 0)
                            {
                                destination.Position = 0L;
                                pdfMemoryStream.Position = 0L;
                                lzwFilter.OpenMemory();
                                lzwFilter.Decode(destination, pdfMemoryStream);
                                byte[] array6 = pdfMemoryStream.Buffer;
                                long num7 = pdfMemoryStream.Position;
                                // Each byte adds the previous pixel's byte at the same position,
                                // modulo 256. num4 counts bytes in the row and clears the state at
                                // each row end, after width times num6 bytes. For RGB at width 2,
                                // the bytes 10,20,30,5,5,5 become 10,20,30,15,25,35.
                                if (previousValues == 2)
                                {
                                    for (int j = 0; j < num7; j++)
                                    {
                                        num5 = j % num6;
                                        array6[j] = (byte)((array6[j] + array5[num5]) % 256);
                                        array5[num5] = array6[j];
                                        num4++;
                                        num4 %= connectProcess * num6;
                                        if (num4 == 0)
                                        {
                                            array5[0] = (array5[1] = (array5[2] = (array5[3] = 0)));
                                            num4 = 0;
                                            num5 = 0;
                                        }
                                    }
                                }
                                if (sessionLength != null)
                                {
                                    num = 0;
                                    for (int k = 0; k < num7; k += 4)
                                    {
                                        array2[num++] = array6[k];
                                        if (k + 1 < num7)
                                        {
                                            array2[num++] = array6[k + 1];
                                        }
                                        if (k + 2 < num7)
                                        {
                                            array2[num++] = array6[k + 2];
                                        }
                                    }
                                    memoryStream.Position = 0L;
                                    menuSerializer.ConnectDatabase(array2, 0, num);
                                    activeWrapper.OpenMemory.SearchIcon(array3, 0, (int)memoryStream.Position, activeWrapper.DisconnectDomain);
                                }
                                else
                                {
                                    memoryStream.Position = 0L;
                                    menuSerializer.ConnectDatabase(array6, 0, (int)num7);
                                    activeWrapper.OpenMemory.SearchIcon(array3, 0, (int)memoryStream.Position, activeWrapper.DisconnectDomain);
                                }
                                num2 = deviceQueue3.Read(array, 0, array.Length);
                            }
                        }
                        memoryStream.Position = 0L;
                        menuSerializer.NavigateWindow();
                        menuSerializer.UncheckTreeNode();
                        activeWrapper.OpenMemory.SearchIcon(array3, 0, (int)memoryStream.Position, activeWrapper.DisconnectDomain);
                        activeWrapper.OpenMemory.AttachCommand(activeWrapper.DisconnectDomain);
                        break;
                    }
                // CCITT chunks are decoded to raw rows and re-encoded as one stream. That stream
                // goes through OpenMemory.RebuildCondition and is written to DisconnectDomain in
                // one piece, not through the block-wise calls used above.
                case TiffCompression.CCITT1D:
                case TiffCompression.Group3Fax:
                case TiffCompression.Group4Fax:
                    {
                        PdfCosDictionary pdfCosDictionary = new PdfCosDictionary();
                        pdfCosDictionary[PdfNames.Columns] = new PdfCosNumber(ConnectProcess);
                        pdfCosDictionary[PdfNames.K] = new PdfCosNumber((compression == TiffCompression.Group3Fax) ? 0 : ((compression == TiffCompression.CCITT1D) ? 1 : (-1)));
                        pdfCosDictionary[PdfNames.BlackIs1] = new PdfCosBoolean((this.activeSyncObject == LineSet.addressPosition) ? true : false);
                        int num8 = 0;
                        int num9 = 1;
                        if (outputCache.ContainsKey(IconSettings.namesLength))
                        {
                            num8 = (int)outputCache[IconSettings.namesLength].DeployDatabase;
                        }
                        if (outputCache.ContainsKey(IconSettings.previousLog))
                        {
                            num9 = (int)outputCache[IconSettings.previousLog].DeployDatabase;
                        }
                        PdfBlockStream pdfBlockStream = new PdfBlockStream();
                        // Group4Fax and CCITT1D decode one chunk at a time, each with its own row
                        // count. num10 counts the rows left and num11 is the smaller of that and
                        // the rows per chunk, so a height of 100 with 30 rows per chunk gives 30,
                        // 30, 30 and 10.
                        if (compression == TiffCompression.Group4Fax || compression == TiffCompression.CCITT1D)
                        {
                            List<byte[]> list = new List<byte[]>();
                            int num10 = OrderTemplate;
                            int num11 = OrderTemplate;
                            for (int i = 0; i < nextColor.Length; i++)
                            {
                                // A chunk outside the stream stops decoding, and the rows already
                                // decoded are kept.
                                if (!FitsInStream(addressPosition.Length, nextColor[i], optionsList[i]))
                                {
                                    break;
                                }
                                long position4 = addressPosition.Seek(nextColor[i], SeekOrigin.Begin);
                                byte[] array7 = new byte[optionsList[i]];
                                num2 = addressPosition.Read(array7, 0, array7.Length);
                                list.Clear();
                                list.Add(array7);
                                // A rows-per-chunk value of 0 leaves num11 at the full height for
                                // every chunk.
                                if (num8 != 0)
                                {
                                    num11 = Math.Min(num10, num8);
                                }
                                SolutionEditor solutionEditor2 = new SolutionEditor(compression, ConnectProcess, num11, num8, list, num9);
                                PdfBlockStream pdfBlockStream2 = solutionEditor2.HidePackage();
                                pdfBlockStream2.WriteTo(pdfBlockStream);
                                num10 -= num8;
                            }
                        }
                        else
                        {
                            // Group3Fax works as in DetachMethod, except that each chunk is read
                            // from the source through DeviceQueue.
                            if (num8 != 0)
                            {
                                pdfCosDictionary[PdfNames.Rows] = new PdfCosNumber(num8);
                            }
                            ActionType actionType = new ActionType(pdfCosDictionary);
                            for (int i = 0; i < windowCache.Count; i++)
                            {
                                long position5 = addressPosition.Seek(nextColor[i], SeekOrigin.Begin);
                                DeviceQueue stream = new DeviceQueue(addressPosition, optionsList[i]);
                                PdfBlockStream pdfBlockStream3 = new PdfBlockStream();
                                actionType.EditXmlFile(stream, pdfBlockStream3);
                                pdfBlockStream3.WriteTo(pdfBlockStream);
                                actionType.DetachPlugin();
                            }
                            pdfCosDictionary[PdfNames.Rows] = null;
                        }
                        pdfBlockStream.Position = 0L;
                        // The decoded rows are re-encoded in one pass, matching the K of -1 that
                        // DetachMethod wrote into DecodeParms.
                        CcittEncoder ccittEncoder = new CcittEncoder(ConnectProcess, OrderTemplate, pdfBlockStream, false);
                        pdfBlockStream = ccittEncoder.Encode() as PdfBlockStream;
                        pdfBlockStream = activeWrapper.OpenMemory.RebuildCondition(pdfBlockStream, (int)activeSyncObject, 0) as PdfBlockStream;
                        pdfBlockStream.WriteTo(activeWrapper.DisconnectDomain);
                        break;
                    }
            }
        }

        /// <summary>
        /// Checks that a range of length bytes at offset lies inside a stream of streamLength
        /// bytes. A zero length passes at any offset and a negative one never passes. The last test
        /// subtracts rather than adds, so offset plus length cannot overflow. With a stream of 100
        /// bytes and offset 90, length 10 passes and length 11 fails.
        /// </summary>
        private static bool FitsInStream(long streamLength, long offset, long length)
        {
            if (length <= 0)
            {
                return length == 0;
            }
            return offset >= 0 && offset <= streamLength && length <= streamLength - offset;
        }

        /// <summary>
        /// Handler for the deferred mask MemoryQueue. It streams the chunks like SortContext but
        /// keeps only the fourth byte of each four-byte pixel, producing 8-bit mask data. It
        /// handles only Uncompressed, Zip, AdobeDeflate and LZW, and any other compression returns
        /// without writing.
        /// </summary>
        private void ShowToolbox(Stream addressPosition, ConditionInvoker activeWrapper, long activeSyncObject)
        {
            // Reuses offsets already loaded by SortContext when present, and loads them otherwise.
            if (nextColor == null)
            {
                ConnectPackage();
            }
            if (nextColor == null)
            {
                return;
            }
            byte[] array = new byte[1048576];
            byte[] array2 = new byte[1048576];
            int num = 0;
            byte[] array3 = new byte[5242880];
            MemoryStream memoryStream = new MemoryStream(array3);
            MenuSerializer menuSerializer = new MenuSerializer(memoryStream, ContextScope.addressPosition, PageToken.windowCache);
            int num2 = 0;
            TiffCompression compression = this.activeWrapper;
            switch (compression)
            {
                default:
                    return;
                case TiffCompression.Uncompressed:
                    {
                        activeWrapper.OpenMemory.ConnectPackage((int)activeSyncObject, 0);
                        for (int i = 0; i < nextColor.Length; i++)
                        {
                            long position = addressPosition.Seek(nextColor[i], SeekOrigin.Begin);
                            DeviceQueue stream = new DeviceQueue(addressPosition, optionsList[i]);
                            num2 = stream.Read(array, 0, array.Length);
                            while (num2 > 0)
                            {
                                num = 0;
                                // Example: 8 bytes give two mask bytes, taken from indices 3 and
                                // 7.
                                for (int j = 0; j < num2; j += 4)
                                {
                                    array2[num++] = array[j + 3];
                                }
                                memoryStream.Position = 0L;
                                menuSerializer.ConnectDatabase(array2, 0, num);
                                activeWrapper.OpenMemory.SearchIcon(array3, 0, (int)memoryStream.Position, activeWrapper.DisconnectDomain);
                                num2 = stream.Read(array, 0, array.Length);
                            }
                        }
                        memoryStream.Position = 0L;
                        menuSerializer.NavigateWindow();
                        menuSerializer.UncheckTreeNode();
                        activeWrapper.OpenMemory.SearchIcon(array3, 0, (int)memoryStream.Position, activeWrapper.DisconnectDomain);
                        activeWrapper.OpenMemory.AttachCommand(activeWrapper.DisconnectDomain);
                        break;
                    }
                case TiffCompression.Zip:
                case TiffCompression.AdobeDeflate:
                    {
                        byte[] array4 = null;
                        long num3 = 0L;
                        PdfMemoryStream pdfMemoryStream2 = new PdfMemoryStream(8388608);
                        MenuSerializer menuSerializer2 = new MenuSerializer(pdfMemoryStream2, ContextScope.activeWrapper, PageToken.windowCache);
                        activeWrapper.OpenMemory.ConnectPackage((int)activeSyncObject, 0);
                        for (int i = 0; i < nextColor.Length; i++)
                        {
                            long position2 = addressPosition.Seek(nextColor[i], SeekOrigin.Begin);
                            DeviceQueue deviceQueue = new DeviceQueue(addressPosition, optionsList[i]);
                            num2 = deviceQueue.Read(array, 0, array.Length);
                            while (num2 > 0)
                            {
                                pdfMemoryStream2.Position = 0L;
                                menuSerializer2.ConnectDatabase(array, 0, num2);
                                array4 = pdfMemoryStream2.Buffer;
                                num3 = pdfMemoryStream2.Position;
                                num = 0;
                                // Only complete four-byte groups yield a byte, so 7 bytes give
                                // just the byte at index 3.
                                for (int j = 0; j < num3; j += 4)
                                {
                                    if (j + 3 < num3)
                                    {
                                        array2[num++] = array4[j + 3];
                                    }
                                }
                                memoryStream.Position = 0L;
                                menuSerializer.ConnectDatabase(array2, 0, num);
                                activeWrapper.OpenMemory.SearchIcon(array3, 0, (int)memoryStream.Position, activeWrapper.DisconnectDomain);
                                num2 = deviceQueue.Read(array, 0, array.Length);
                            }
                            pdfMemoryStream2.Position = 0L;
                            menuSerializer2.NavigateWindow();
                            menuSerializer2.UncheckTreeNode();
                            array4 = pdfMemoryStream2.Buffer;
                            num3 = pdfMemoryStream2.Position;
                            if (num3 > 0)
                            {
                                num = 0;
                                for (int j = 0; j < num3; j += 4)
                                {
                                    if (j + 3 < num3)
                                    {
                                        array2[num++] = array4[j + 3];
                                    }
                                }
                                memoryStream.Position = 0L;
                                menuSerializer.ConnectDatabase(array2, 0, num);
                                activeWrapper.OpenMemory.SearchIcon(array3, 0, (int)memoryStream.Position, activeWrapper.DisconnectDomain);
                            }
                        }
                        memoryStream.Position = 0L;
                        menuSerializer.NavigateWindow();
                        menuSerializer.UncheckTreeNode();
                        activeWrapper.OpenMemory.SearchIcon(array3, 0, (int)memoryStream.Position, activeWrapper.DisconnectDomain);
                        activeWrapper.OpenMemory.AttachCommand(activeWrapper.DisconnectDomain);
                        break;
                    }
                case TiffCompression.LZW:
                    {
                        MemoryStream destination = new MemoryStream(array);
                        PdfMemoryStream pdfMemoryStream = new PdfMemoryStream(8388608);
                        LzwFilter lzwFilter = new LzwFilter(null, true);
                        int[] array5 = new int[4];
                        int num4 = 0;
                        int num5 = 0;
                        // Bytes per pixel are 3, or 4 with a fourth sample, whatever the color
                        // model.
                        int num6 = 3;
                        if (sessionLength != null)
                        {
                            num6 = 4;
                        }
                        int connectProcess = ConnectProcess;
                        activeWrapper.OpenMemory.ConnectPackage((int)activeSyncObject, 0);
                        for (int i = 0; i < nextColor.Length; i++)
                        {
                            array5[0] = (array5[1] = (array5[2] = (array5[3] = 0)));
                            num4 = 0;
                            num5 = 0;
                            lzwFilter.DisconnectDomain(null, true);
                            lzwFilter.BeginDecode();
                            long position3 = addressPosition.Seek(nextColor[i], SeekOrigin.Begin);
                            DeviceQueue deviceQueue2 = new DeviceQueue(addressPosition, optionsList[i]);
                            num2 = deviceQueue2.Read(array, 0, array.Length);
                            while (num2 > 0)
                            {
                                destination.Position = 0L;
                                pdfMemoryStream.Position = 0L;
                                lzwFilter.Decode(destination, pdfMemoryStream);
                                byte[] array6 = pdfMemoryStream.Buffer;
                                long position4 = pdfMemoryStream.Position;
                                // Differencing is undone exactly as in SortContext before the
                                // fourth byte is extracted.
                                if (previousValues == 2)
                                {
                                    for (int j = 0; j < position4; j++)
                                    {
                                        num5 = j % num6;
                                        array6[j] = (byte)((array6[j] + array5[num5]) % 256);
                                        array5[num5] = array6[j];
                                        num4++;
                                        num4 %= connectProcess * num6;
                                        if (num4 == 0)
                                        {
                                            array5[0] = (array5[1] = (array5[2] = (array5[3] = 0)));
                                            num4 = 0;
                                            num5 = 0;
                                        }
                                    }
                                }
                                num = 0;
                                for (int j = 0; j < position4; j += 4)
                                {
                                    if (j + 3 < position4)
                                    {
                                        array2[num++] = array6[j + 3];
                                    }
                                }
                                memoryStream.Position = 0L;
                                menuSerializer.ConnectDatabase(array2, 0, num);
                                activeWrapper.OpenMemory.SearchIcon(array3, 0, (int)memoryStream.Position, activeWrapper.DisconnectDomain);
                                num2 = deviceQueue2.Read(array, 0, array.Length);
                            }
                        }
                        memoryStream.Position = 0L;
                        menuSerializer.NavigateWindow();
                        menuSerializer.UncheckTreeNode();
                        activeWrapper.OpenMemory.SearchIcon(array3, 0, (int)memoryStream.Position, activeWrapper.DisconnectDomain);
                        activeWrapper.OpenMemory.AttachCommand(activeWrapper.DisconnectDomain);
                        break;
                    }
            }
        }
    }
}
