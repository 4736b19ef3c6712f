/*
 * Decodes JPEG image data, read byte by byte from a stream, into 8-bit component samples, for both
 * single-pass and multi-pass (refinement) files. A caller first invokes RemoveActivator. It walks
 * the marker segments up to the first scan header and records geometry, tables and flags in the
 * fields. It then either decodes every scan into full-image planes or prepares a one-MCU-row
 * buffer for on-demand decoding. Samples are pulled in pixel order through ConnectTemplate,
 * AddToolbar or EditActivator. All of these share one set of cursors and one bit reader over the
 * stream, so nothing else may read that stream in between.
 */
namespace Mivoza.Pdf.NETStandard
{
    using Mivoza.Pdf;
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Graphics;
    using Mivoza.Pdf.Services;
    using System.IO;
    /// <summary>
    /// Decoder state for one image. RemoveActivator resets the per-image counters and cursors,
    /// while the Huffman, quantisation and clamp tables persist and are overwritten by later
    /// segments.
    /// </summary>
    internal class DeploymentCollection
    {
        /// <summary>
        /// True when the frame header came through marker 194. It selects refinement decoding in
        /// PublishAction and, with activeWrapper, the full-image buffering path.
        /// </summary>
        private bool addressPosition;
        /// <summary>
        /// True when the current scan lists every frame component. In that case, and when
        /// addressPosition is false, samples are decoded one MCU row at a time.
        /// </summary>
        private bool activeWrapper;
        /// <summary>
        /// Pixel width of one MCU: the largest horizontal sampling factor times 8, computed in
        /// RemoveActivator.
        /// </summary>
        private int activeSyncObject;
        /// <summary>
        /// Pixel height of one MCU: the largest vertical sampling factor times 8. It is also the
        /// number of rows held in namesLength.
        /// </summary>
        private int previousValues;
        /// <summary>
        /// Row stride of the full-image planes: the image width rounded up to whole MCUs.
        /// </summary>
        private int handlerLength;
        /// <summary>
        /// Plane height: the image height rounded up to whole MCUs.
        /// </summary>
        private int outputCache;
        /// <summary>
        /// Colour-transform switch. It stays -1 until decided; a nonzero value converts the first
        /// three components from luma and chroma form. ListComponent may set it directly.
        /// </summary>
        private int windowCache;
        /// <summary>
        /// Set when the segment read by FormatSolution starts with the JFIF signature.
        /// </summary>
        private bool queryCollection;
        /// <summary>
        /// Set when ListComponent accepts an Adobe segment; exposed through EnableResource.
        /// </summary>
        private bool previousLog;
        /// <summary>
        /// Restart interval in MCUs, read by AttachPackage; zero disables restart handling.
        /// </summary>
        private int parentUri;
        /// <summary>
        /// Number of quantisation tables seen, counted only while their indices arrive in order.
        /// </summary>
        private int keywordsMap;
        /// <summary>
        /// One past the highest DC Huffman table index defined so far.
        /// </summary>
        private int generatorCount;
        /// <summary>
        /// One past the highest AC Huffman table index defined so far.
        /// </summary>
        private int currentTimer;
        /// <summary>
        /// Component cursor for the sample readers, advanced once per returned sample.
        /// </summary>
        private int filterHeader;
        /// <summary>
        /// Column cursor within the current row.
        /// </summary>
        private int rootCancel;
        /// <summary>
        /// Row cursor. Reaching previousFont means no samples remain, and the failure paths set it
        /// there to end reading.
        /// </summary>
        private int parentFont;
        /// <summary>
        /// Row index inside the on-demand MCU row buffer; when it reaches previousValues, the next
        /// MCU row must be decoded.
        /// </summary>
        private int cancelPosition;
        /// <summary>
        /// MCUs left before the next restart marker, reloaded from parentUri by ResolveDeployment.
        /// </summary>
        private int childName;
        /// <summary>
        /// Number of the restart marker expected next, cycling from 208 through 215.
        /// </summary>
        private int messageAvailable;
        /// <summary>
        /// Remaining end-of-band run for refinement decoding. While it is positive,
        /// DisableComponent only corrects existing coefficients.
        /// </summary>
        private int activeOptions;
        /// <summary>
        /// Byte the bit reader is currently consuming.
        /// </summary>
        private int childOutput;
        /// <summary>
        /// Bits still unread in childOutput; zero makes ExtractIcon fetch a new byte.
        /// </summary>
        private int managerID;
        /// <summary>
        /// Source stream; every byte the decoder consumes comes through EditAssistant.
        /// </summary>
        private System.IO.Stream sessionPosition;
        /// <summary>
        /// Set from RemoveActivator's first argument. It makes EditActivator fetch four bytes per
        /// pixel and convert them to three.
        /// </summary>
        private bool categoryToken;
        private const int lockSet = 4017;
        private const int urlMap = 799;
        private const int parentMessage = 3406;
        private const int outputInitialized = 2276;
        private const int userDataLength = 1567;
        private const int variableAvailable = 3784;
        private const int windowID = 5793;
        private const int managerPosition = 2896;
        private const int nextVersion = 91881;
        private const int parentCategory = -22553;
        private const int userDataList = -46802;
        private const int activeFilter = 116130;
        private const int logCache = 256;
        /// <summary>
        /// Guards the one-time fill of the clamp table in the constructor.
        /// </summary>
        private int nameAvailable = 0;
        /// <summary>
        /// Image width in samples, from the frame header.
        /// </summary>
        private int keywordsCollection;
        /// <summary>
        /// Image height in rows, from the frame header or RemoveActivator's second argument.
        /// </summary>
        private int previousFont;
        /// <summary>
        /// Number of frame components; 1 to 4 once a frame header is accepted.
        /// </summary>
        private int urlHandle;
        /// <summary>
        /// Value of one tag from an embedded Exif block; 1 when none is found.
        /// </summary>
        private int handlerDisposed;
        /// <summary>
        /// Per-component frame data: id, horizontal and vertical sampling factors, quantisation
        /// table index, and the running DC value kept in handlerLength.
        /// </summary>
        private ReferenceManager[] nextColor = new ReferenceManager[4];
        /// <summary>
        /// Current scan header: component count and membership flags, DC and AC table selectors per
        /// component, band start and end, and the two nibbles of its last byte, which act as
        /// refinement pass selector and bit shift.
        /// </summary>
        private ImageSite optionsList = new ImageSite();
        /// <summary>
        /// Four quantisation tables of 64 entries each, stored in row-major block order.
        /// </summary>
        private short[][] sessionLength = new short[4][];
        /// <summary>
        /// DC Huffman tables, chosen by the scan's DC selector.
        /// </summary>
        private AssemblyLayout[] childHandler = new AssemblyLayout[4];
        /// <summary>
        /// AC Huffman tables, chosen by the scan's AC selector.
        /// </summary>
        private AssemblyLayout[] rootLine = new AssemblyLayout[4];
        /// <summary>
        /// On-demand buffer: for each component, previousValues rows of handlerLength samples,
        /// covering one MCU row.
        /// </summary>
        private int[][][] namesLength = new int[4][][];
        /// <summary>
        /// Full-image planes, one per component, handlerLength by outputCache ints. They hold
        /// coefficients between scans and samples after DisposeDirectory.
        /// </summary>
        private int[][] containerInstance = new int[4][];
        /// <summary>
        /// Clamp table: index 256 + v gives v clipped to 0..255, for v from -256 to 511.
        /// </summary>
        private int[] sessionEnabled = new int[768];
        /// <summary>
        /// Stores the stream and sets defaults; the frame data and tables are filled later by the
        /// marker handlers.
        /// </summary>
        internal DeploymentCollection(System.IO.Stream addressPosition)
        {
            this.sessionPosition = addressPosition;
            // -1 lets RemoveActivator choose the colour transform unless a segment sets it first.
            this.windowCache = -1;
            this.addressPosition = this.activeWrapper = false;
            this.keywordsCollection = this.previousFont = 0;
            this.handlerDisposed = 1;
            this.activeSyncObject = this.previousValues = 0;
            this.urlHandle = 0;
            this.filterHeader = this.rootCancel = this.parentFont = this.cancelPosition = 0;
            // Only the outer slots exist here; the row arrays are allocated in RemoveActivator
            // once the width is known.
            this.namesLength[0] = new int[32][];
            this.namesLength[1] = new int[32][];
            this.namesLength[2] = new int[32][];
            this.namesLength[3] = new int[32][];
            this.sessionLength[0] = new short[64];
            this.sessionLength[1] = new short[64];
            this.sessionLength[2] = new short[64];
            this.sessionLength[3] = new short[64];
            this.childHandler[0] = new AssemblyLayout();
            this.childHandler[1] = new AssemblyLayout();
            this.childHandler[2] = new AssemblyLayout();
            this.childHandler[3] = new AssemblyLayout();
            this.rootLine[0] = new AssemblyLayout();
            this.rootLine[1] = new AssemblyLayout();
            this.rootLine[2] = new AssemblyLayout();
            this.rootLine[3] = new AssemblyLayout();
            for (int c = 0; c < 4; c++)
            {
                for (int d = 0; d < 32; d++)
                {
                    this.namesLength[c][d] = null;
                }
                this.containerInstance[c] = null;
            }
            if (this.nameAvailable == 0)
            {
                // Fills the clamp table with 256 zeros, then the identity, then 256 entries of
                // 255. For example, v = -5 reads index 251 and gives 0, and v = 300 reads index
                // 556 and gives 255.
                for (int c_1 = -256; c_1 < 0; c_1++)
                {
                    this.sessionEnabled[256 + c_1] = 0;
                }
                for (int c_2 = 0; c_2 < 256; c_2++)
                {
                    this.sessionEnabled[256 + c_2] = c_2;
                }
                for (int c_3 = 256; c_3 < 512; c_3++)
                {
                    this.sessionEnabled[256 + c_3] = 255;
                }
                this.nameAvailable = 1;
            }
        }
        /// <summary>
        /// Maps a coefficient's position in coded order to its index in the row-major 8 by 8 block.
        /// Every block decoder and the quantisation table reader store through it.
        /// </summary>
        private static int[] variableDisposed = new int[] { 0, 1, 8, 16, 9, 2, 3, 10, 17, 24, 32, 25, 18, 11, 4, 5, 12, 19, 26, 33, 40, 48, 41, 34, 27, 20, 13, 6, 7, 14, 21, 28, 35, 42, 49, 56, 57, 50, 43, 36, 29, 22, 15, 23, 30, 37, 44, 51, 58, 59, 52, 45, 38, 31, 39, 46, 53, 60, 61, 54, 47, 55, 62, 63 };
        /// <summary>
        /// Image width in samples, as read from the frame header.
        /// </summary>
        internal int CleanEmulator
        {
            get
            {
                return this.keywordsCollection;
            }
        }
        /// <summary>
        /// Image height, possibly overridden by RemoveActivator.
        /// </summary>
        internal int UncheckDockingPane
        {
            get
            {
                return this.previousFont;
            }
        }
        /// <summary>
        /// Number of components in the frame.
        /// </summary>
        internal int DisableDeployment
        {
            get
            {
                return this.urlHandle;
            }
        }
        /// <summary>
        /// Tag value taken from the Exif block by AddPlugin.
        /// </summary>
        internal int UnregisterDirectory
        {
            get
            {
                return this.handlerDisposed;
            }
        }
        internal bool EnableResource
        {
            get
            {
                return this.previousLog;
            }
        }
        /// <summary>
        /// Starts decoding. It resets per-image state, reads segments up to the first scan, sizes
        /// the MCU and decides the colour transform. It then either decodes all scans into planes
        /// or primes on-demand decoding. It returns false if the headers fail or the plane size
        /// overflows, with the row cursor set to the end so readers yield nothing.
        /// </summary>
        internal bool RemoveActivator(bool addressPosition, int activeWrapper)
        {
            // The first argument only affects output conversion in EditActivator.
            this.categoryToken = addressPosition;
            this.addressPosition = this.activeWrapper = false;
            this.keywordsCollection = this.previousFont = 0;
            this.urlHandle = 0;
            this.keywordsMap = this.generatorCount = this.currentTimer = 0;
            this.queryCollection = this.previousLog = false;
            this.parentUri = 0;
            // SearchToolbox stops after a scan header. False means an end marker, an unknown
            // marker or a bad segment came first.
            if (!SearchToolbox())
            {
                this.parentFont = this.previousFont;
                return false;
            }
            // A non-negative argument replaces the height from the frame header.
            if (activeWrapper >= 0)
            {
                this.previousFont = activeWrapper;
            }
            // With one component the sampling factors are forced to 1, so the MCU is a single 8 by
            // 8 block.
            if (this.urlHandle == 1)
            {
                this.nextColor[0].activeWrapper = this.nextColor[0].activeSyncObject = 1;
            }
            // Takes the largest sampling factors. For example, factors 2x2, 1x1 and 1x1 give a 16
            // by 16 pixel MCU after the multiplication by 8.
            this.activeSyncObject = this.nextColor[0].activeWrapper;
            this.previousValues = this.nextColor[0].activeSyncObject;
            for (int c = 1; c < this.urlHandle; c++)
            {
                if (this.nextColor[c].activeWrapper > this.activeSyncObject)
                {
                    this.activeSyncObject = this.nextColor[c].activeWrapper;
                }
                if (this.nextColor[c].activeSyncObject > this.previousValues)
                {
                    this.previousValues = this.nextColor[c].activeSyncObject;
                }
            }
            this.activeSyncObject *= 8;
            this.previousValues *= 8;
            // Decided here only when no segment has set it. With three components, a JFIF segment
            // always means conversion; otherwise the frame converts unless its ids are 82, 71 and
            // 66. Any other component count does not convert.
            if (this.windowCache == -1)
            {
                if (this.urlHandle == 3)
                {
                    if (this.queryCollection)
                    {
                        this.windowCache = 1;
                    }
                    else if (this.nextColor[0].addressPosition == 82 && this.nextColor[1].addressPosition == 71 && this.nextColor[2].addressPosition == 66)
                    {
                        this.windowCache = 0;
                    }
                    else
                    {
                        this.windowCache = 1;
                    }
                }
                else
                {
                    this.windowCache = 0;
                }
            }
            // Refinement files, and files whose first scan omits a component, need every scan
            // before any sample is final, so the whole image is buffered.
            if (this.addressPosition || !this.activeWrapper)
            {
                // Rounds up to whole MCUs: width 100 with MCU width 16 gives (100 + 15) / 16 * 16
                // = 112.
                this.handlerLength = (this.keywordsCollection + this.activeSyncObject - 1) / this.activeSyncObject * this.activeSyncObject;
                this.outputCache = (this.previousFont + this.previousValues - 1) / this.previousValues * this.previousValues;
                // The product is formed in long, so a size beyond int range is rejected instead of
                // wrapping.
                if ((long)this.handlerLength * this.outputCache > int.MaxValue)
                {
                    this.parentFont = this.previousFont;
                    return false;
                }
                for (int c_1 = 0; c_1 < this.urlHandle; c_1++)
                {
                    this.containerInstance[c_1] = new int[this.handlerLength * this.outputCache];
                }
                bool w;
                // Each pass resets restart state, decodes one scan into the planes and reads
                // segments up to the next scan header. The loop ends when SearchToolbox reports
                // false, normally at the end marker.
                do {
                    this.messageAvailable = 208;
                    ResolveDeployment();
                    PublishAction();
                    w = SearchToolbox();
                }
                while (w);
                // Turns the accumulated coefficients into samples for the whole image, then
                // rewinds the read cursors.
                DisposeDirectory();
                this.filterHeader = this.rootCancel = this.parentFont = 0;
            }
            else
            {
                // On-demand path: only the padded width is needed, because rows are kept for one
                // MCU row at a time.
                this.handlerLength = (this.keywordsCollection + this.activeSyncObject - 1) / this.activeSyncObject * this.activeSyncObject;
                for (int c_2 = 0; c_2 < this.urlHandle; c_2++)
                {
                    for (int d = 0; d < this.previousValues; d++)
                    {
                        this.namesLength[c_2][d] = new int[this.handlerLength];
                    }
                }
                this.filterHeader = this.rootCancel = this.parentFont = 0;
                // Setting the row index to the buffer height makes the first sample read decode
                // the first MCU row.
                this.cancelPosition = this.previousValues;
                this.messageAvailable = 208;
                ResolveDeployment();
            }
            return true;
        }
        /// <summary>
        /// Writes every pixel, either into the first strip of the given image stream as three bytes
        /// per pixel, or row by row to the stream at the decoder's bytes per pixel. It relies on
        /// RemoveActivator having run and advances the shared cursors through AddToolbar.
        /// </summary>
        internal void EditActivator(System.IO.Stream addressPosition, bool activeWrapper)
        {
            // Bytes fetched per pixel: four when conversion was requested for a three-component
            // frame, otherwise the component count.
            int a = (this.urlHandle == 3 && this.categoryToken) ? 4 : this.urlHandle;
            if (activeWrapper)
            {
                byte[] t = new byte[a];
                byte[] p = ((PdfImageStream)addressPosition).Strips[0];
                // Four fetched bytes are scaled to 0..1, passed to the CMYK converter and rounded
                // back. A channel result of 0.5 becomes (byte)(127.5 + 0.5) = 128.
                if (this.categoryToken)
                {
                    double r = 0, g = 0, b = 0;
                    double[] T = new double[4];
                    byte R = 0, G = 0, B = 0;
                    for (int w = 0; w < (this.keywordsCollection * this.previousFont); w++)
                    {
                        this.AddToolbar(t, 0);
                        T[0] = t[0] / 255d;
                        T[1] = t[1] / 255d;
                        T[2] = t[2] / 255d;
                        T[3] = t[3] / 255d;
                        PdfColorUtility.ConvertCmykToRgb(T, 0, ref r, ref g, ref b);
                        R = (byte)((r * 255) + 0.5);
                        G = (byte)((g * 255) + 0.5);
                        B = (byte)((b * 255) + 0.5);
                        p[3 * w] = R;
                        p[(3 * w) + 1] = G;
                        p[(3 * w) + 2] = B;
                    }
                }
                else
                {
                    // Without conversion, only the first three fetched bytes are copied.
                    for (int w = 0; w < (this.keywordsCollection * this.previousFont); w++)
                    {
                        this.AddToolbar(t, 0);
                        p[3 * w] = t[0];
                        p[(3 * w) + 1] = t[1];
                        p[(3 * w) + 2] = t[2];
                    }
                }
            }
            else
            {
                // One row buffer is reused for every row; each pixel occupies a consecutive bytes.
                byte[] u = new byte[a * this.keywordsCollection];
                for (int w = 0; w < this.previousFont; w++)
                {
                    int L = 0;
                    for (int x = 0; x < this.keywordsCollection; x++)
                    {
                        this.AddToolbar(u, L);
                        L += a;
                    }
                    addressPosition.Write(u, 0, u.Length);
                }
            }
        }
        /// <summary>
        /// Drops the sample buffers; decoding again needs another RemoveActivator call.
        /// </summary>
        internal void FormatTextFile()
        {
            for (int c = 0; c < 4; c++)
            {
                for (int d = 0; d < 32; d++)
                {
                    this.namesLength[c][d] = null;
                }
                this.containerInstance[c] = null;
            }
        }
        /// <summary>
        /// Returns the next sample in component, then column, then row order. It returns -1 when
        /// all rows are read or when on-demand decoding fails.
        /// </summary>
        internal int ConnectTemplate()
        {
            if (this.parentFont >= this.previousFont)
            {
                return -1;
            }
            int a, b;
            // Plane mode reads directly at row times stride plus column.
            if (this.addressPosition || !this.activeWrapper)
            {
                a = this.containerInstance[this.filterHeader][this.parentFont * this.handlerLength + this.rootCancel];
                // The component cursor wraps first, then the column, then the row. With 3
                // components, samples 0, 1 and 2 belong to pixel (0,0), and sample 3 starts pixel
                // (1,0).
                if (++this.filterHeader == this.urlHandle)
                {
                    this.filterHeader = 0;
                    if (++this.rootCancel == this.keywordsCollection)
                    {
                        this.rootCancel = 0;
                        this.parentFont++;
                    }
                }
            }
            else
            {
                // The row buffer is used up, so the next MCU row is decoded and the cursors
                // restart at its top.
                if (this.cancelPosition >= this.previousValues)
                {
                    if (!this.ToggleOptions())
                    {
                        this.parentFont = this.previousFont;
                        return -1;
                    }
                    this.filterHeader = 0;
                    this.rootCancel = 0;
                    this.cancelPosition = 0;
                }
                a = this.namesLength[this.filterHeader][this.cancelPosition][this.rootCancel];
                if (++this.filterHeader == this.urlHandle)
                {
                    this.filterHeader = 0;
                    if (++this.rootCancel == this.keywordsCollection)
                    {
                        this.rootCancel = 0;
                        this.parentFont++;
                        this.cancelPosition++;
                        // After the last row the end marker is consumed; its result is not checked
                        // here.
                        if (this.parentFont == this.previousFont)
                        {
                            this.ExtractQueue();
                        }
                    }
                }
            }
            return a;
        }
        /// <summary>
        /// Copies one pixel's components, starting at the given offset, and moves to the next
        /// pixel. It does nothing once every row has been read.
        /// </summary>
        internal void AddToolbar(byte[] addressPosition, int activeWrapper)
        {
            if (this.parentFont >= this.previousFont)
            {
                return;
            }
            int a;
            if (this.addressPosition || !this.activeWrapper)
            {
                for (a = 0; a < this.urlHandle; a++)
                {
                    addressPosition[a + activeWrapper] = (byte)this.containerInstance[a][this.parentFont * this.handlerLength + this.rootCancel];
                }
                // Resets the component cursor so a later ConnectTemplate starts at the first
                // component.
                this.filterHeader = 0;
                if (++this.rootCancel == this.keywordsCollection)
                {
                    this.rootCancel = 0;
                    this.parentFont++;
                }
            }
            else
            {
                if (this.cancelPosition >= this.previousValues)
                {
                    if (!this.ToggleOptions())
                    {
                        this.parentFont = this.previousFont;
                        return;
                    }
                    this.filterHeader = 0;
                    this.rootCancel = 0;
                    this.cancelPosition = 0;
                }
                for (int b = 0; b < this.urlHandle; b++)
                {
                    addressPosition[b + activeWrapper] = (byte)this.namesLength[b][this.cancelPosition][this.rootCancel];
                }
                this.filterHeader = 0;
                if (++this.rootCancel == this.keywordsCollection)
                {
                    this.rootCancel = 0;
                    this.parentFont++;
                    this.cancelPosition++;
                    if (this.parentFont == this.previousFont)
                    {
                        this.ExtractQueue();
                    }
                }
            }
        }
        /// <summary>
        /// Returns the sample at the cursors without advancing them. In on-demand mode it may still
        /// decode the next MCU row.
        /// </summary>
        private int AllocateReference()
        {
            if (this.parentFont >= this.previousFont)
            {
                return -1;
            }
            if (this.addressPosition || !this.activeWrapper)
            {
                return this.containerInstance[this.filterHeader][this.parentFont * this.handlerLength + this.rootCancel];
            }
            else
            {
                if (this.cancelPosition >= this.previousValues)
                {
                    if (!this.ToggleOptions())
                    {
                        this.parentFont = this.previousFont;
                        return -1;
                    }
                    this.filterHeader = 0;
                    this.rootCancel = 0;
                    this.cancelPosition = 0;
                }
                return this.namesLength[this.filterHeader][this.cancelPosition][this.rootCancel];
            }
        }
        /// <summary>
        /// Resets state at a scan start or restart. It drops buffered bits, reloads the restart
        /// countdown, and clears the DC predictors and the end-of-band run.
        /// </summary>
        private void ResolveDeployment()
        {
            this.managerID = 0;
            this.childName = this.parentUri;
            for (int c = 0; c < this.urlHandle; c++)
            {
                this.nextColor[c].handlerLength = 0;
            }
            this.activeOptions = 0;
        }
        /// <summary>
        /// Decodes one MCU row of an interleaved single-pass scan into namesLength, dequantising,
        /// transforming, upsampling and colour-converting each MCU. It returns false if a restart
        /// marker does not match or a block fails to decode.
        /// </summary>
        private bool ToggleOptions()
        {
            int[] a = new int[64];
            int[] b = new int[64];
            for (int c = 0; c < this.keywordsCollection; c += this.activeSyncObject)
            {
                // When the restart countdown reaches zero, the next marker must be the expected
                // restart number. That number then advances and wraps from 215 back to 208.
                if (this.parentUri > 0 && this.childName == 0)
                {
                    if (this.ViewOutline() != this.messageAvailable)
                    {
                        return false;
                    }
                    if (++this.messageAvailable == 216)
                    {
                        this.messageAvailable = 208;
                    }
                    this.ResolveDeployment();
                }
                for (int d = 0; d < this.urlHandle; d++)
                {
                    int e = this.nextColor[d].activeWrapper;
                    int f = this.nextColor[d].activeSyncObject;
                    // g and i are the pixel width and height one block covers; k and m are the
                    // horizontal and vertical repeat factors. In a 16 by 16 MCU, a 1x1 component
                    // has g = i = 16 and k = m = 2.
                    int g = this.activeSyncObject / e;
                    int i = this.previousValues / f;
                    int k = g / 8;
                    int m = i / 8;
                    // The component's blocks inside the MCU are visited row by row. A 2x2
                    // component in a 16 by 16 MCU has four blocks, at offsets (0,0), (8,0), (0,8)
                    // and (8,8).
                    for (int o = 0; o < this.previousValues; o += i)
                    {
                        for (int r = 0; r < this.activeSyncObject; r += g)
                        {
                            if (!this.DeployRegistry(this.childHandler[this.optionsList.activeSyncObject[d]], this.rootLine[this.optionsList.previousValues[d]], ref this.nextColor[d].handlerLength, a))
                            {
                                return false;
                            }
                            // Dequantises with the component's table and turns the coefficients
                            // into 64 clamped samples in b.
                            this.FormatWindow(this.sessionLength[this.nextColor[d].previousValues], a, b);
                            int s, u;
                            // Unscaled case: the 8 by 8 samples are copied directly.
                            if (k == 1 && m == 1)
                            {
                                s = 0;
                                u = 0;
                                while (s < 8)
                                {
                                    this.namesLength[d][o + s][c + r] = b[u];
                                    this.namesLength[d][o + s][c + r + 1] = b[u + 1];
                                    this.namesLength[d][o + s][c + r + 2] = b[u + 2];
                                    this.namesLength[d][o + s][c + r + 3] = b[u + 3];
                                    this.namesLength[d][o + s][c + r + 4] = b[u + 4];
                                    this.namesLength[d][o + s][c + r + 5] = b[u + 5];
                                    this.namesLength[d][o + s][c + r + 6] = b[u + 6];
                                    this.namesLength[d][o + s][c + r + 7] = b[u + 7];
                                    s++;
                                    u += 8;
                                }
                            }
                            else if (k == 2 && m == 2)
                            {
                                // Doubled case: each sample fills a 2 by 2 square.
                                s = 0;
                                u = 0;
                                while (s < 16)
                                {
                                    this.namesLength[d][o + s][c + r] = this.namesLength[d][o + s][c + r + 1] =
                                    this.namesLength[d][o + s + 1][c + r] = this.namesLength[d][o + s + 1][c + r + 1] = b[u];
                                    this.namesLength[d][o + s][c + r + 2] = this.namesLength[d][o + s][c + r + 3] =
                                    this.namesLength[d][o + s + 1][c + r + 2] = this.namesLength[d][o + s + 1][c + r + 3] = b[u + 1];
                                    this.namesLength[d][o + s][c + r + 4] = this.namesLength[d][o + s][c + r + 5] =
                                    this.namesLength[d][o + s + 1][c + r + 4] = this.namesLength[d][o + s + 1][c + r + 5] = b[u + 2];
                                    this.namesLength[d][o + s][c + r + 6] = this.namesLength[d][o + s][c + r + 7] =
                                    this.namesLength[d][o + s + 1][c + r + 6] = this.namesLength[d][o + s + 1][c + r + 7] = b[u + 3];
                                    this.namesLength[d][o + s][c + r + 8] = this.namesLength[d][o + s][c + r + 9] =
                                    this.namesLength[d][o + s + 1][c + r + 8] = this.namesLength[d][o + s + 1][c + r + 9] = b[u + 4];
                                    this.namesLength[d][o + s][c + r + 10] = this.namesLength[d][o + s][c + r + 11] =
                                    this.namesLength[d][o + s + 1][c + r + 10] = this.namesLength[d][o + s + 1][c + r + 11] = b[u + 5];
                                    this.namesLength[d][o + s][c + r + 12] = this.namesLength[d][o + s][c + r + 13] =
                                    this.namesLength[d][o + s + 1][c + r + 12] = this.namesLength[d][o + s + 1][c + r + 13] = b[u + 6];
                                    this.namesLength[d][o + s][c + r + 14] = this.namesLength[d][o + s][c + r + 15] =
                                    this.namesLength[d][o + s + 1][c + r + 14] = this.namesLength[d][o + s + 1][c + r + 15] = b[u + 7];
                                    s += 2;
                                    u += 8;
                                }
                            }
                            else
                            {
                                // General case: each sample is repeated over k columns and m rows.
                                u = 0;
                                s = 0;
                                int V = 0;
                                while (s < 8)
                                {
                                    int J = 0, I = 0;
                                    while (J < 8)
                                    {
                                        for (int X = 0; X < m; X++)
                                        {
                                            for (int Q = 0; Q<k; Q++)
                                            {
                                                this.namesLength[d][o + V + X][c + r + I + Q] = b[u];
                                            }
                                        }
                                        u++;
                                        J++;
                                        I += k;
                                    }
                                    s++;
                                    V += m;
                                }
                            }
                        }
                    }
                }
                // One MCU finished, counted against the restart interval.
                this.childName--;
                // Colour conversion for this MCU's columns, across all buffered rows.
                if (this.windowCache != 0)
                {
                    if (this.urlHandle == 3)
                    {
                        for (int o = 0; o < this.previousValues; o++)
                        {
                            for (int r = 0; r < this.activeSyncObject; r++)
                            {
                                int W = this.namesLength[0][o][c + r];
                                int s = this.namesLength[1][o][c + r] - 128, u = this.namesLength[2][o][c + r] - 128;
                                // Fixed-point arithmetic scaled by 65536, with 32768 added for
                                // rounding; the clamp table keeps results in 0..255. With both
                                // chroma values at 128, s = u = 0 and all three outputs equal W.
                                int q = ((W << 16) + (91881 * u) + 32768) >> 16;
                                this.namesLength[0][o][c + r] = this.sessionEnabled[256 + q];
                                int p = ((W << 16) + (-22553 * s) + (-46802 * u) + 32768) >> 16;
                                this.namesLength[1][o][c + r] = this.sessionEnabled[256 + p];
                                int t = ((W << 16) + (116130 * s) + 32768) >> 16;
                                this.namesLength[2][o][c + r] = this.sessionEnabled[256 + t];
                            }
                        }
                    }
                    else if (this.urlHandle == 4)
                    {
                        for (int o = 0; o < this.previousValues; o++)
                        {
                            for (int r = 0; r < this.activeSyncObject; r++)
                            {
                                int W = this.namesLength[0][o][c + r];
                                int s = this.namesLength[1][o][c + r] - 128, u = this.namesLength[2][o][c + r] - 128;
                                int q = ((W << 16) + (91881 * u) + 32768) >> 16;
                                // Four components store the inverted converted values; the fourth
                                // component is left as decoded.
                                this.namesLength[0][o][c + r] = 255 - this.sessionEnabled[256 + q];
                                int p = ((W << 16) + (-22553 * s) + (-46802 * u) + 32768) >> 16;
                                this.namesLength[1][o][c + r] = 255 - this.sessionEnabled[256 + p];
                                int t = ((W << 16) + (116130 * s) + 32768) >> 16;
                                this.namesLength[2][o][c + r] = 255 - this.sessionEnabled[256 + t];
                            }
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Decodes one scan into the full-image planes, storing each block's coefficients inside
        /// its own pixel area so later scans can add to them. It returns early if a restart marker
        /// does not match or a block fails.
        /// </summary>
        private void PublishAction()
        {
            int[] a = new int[64];
            int b, c, d;
            // A scan with one component walks that component's blocks alone. The unit is then one
            // block area of that component rather than a whole MCU.
            if (this.optionsList.activeWrapper == 1)
            {
                for (b = 0; b < this.urlHandle; b++)
                {
                    if (this.optionsList.addressPosition[b])
                    {
                        break;
                    }
                }
                // For a 1x1 component in a 16 by 16 MCU, this gives a 16 by 16 unit.
                c = this.activeSyncObject / this.nextColor[b].activeWrapper;
                d = this.previousValues / this.nextColor[b].activeSyncObject;
            }
            else
            {
                c = this.activeSyncObject;
                d = this.previousValues;
            }
            for (int e = 0; e < this.previousFont; e += d)
            {
                for (int f = 0; f < this.keywordsCollection; f += c)
                {
                    if (this.parentUri > 0 && this.childName == 0)
                    {
                        if (this.ViewOutline() != this.messageAvailable)
                        {
                            return;
                        }
                        if (++this.messageAvailable == 216)
                        {
                            this.messageAvailable = 208;
                        }
                        this.ResolveDeployment();
                    }
                    // Only components flagged in the scan header are decoded.
                    for (b = 0; b < this.urlHandle; b++)
                    {
                        if (this.optionsList.addressPosition[b])
                        {
                            int g = this.nextColor[b].activeWrapper;
                            int i = this.nextColor[b].activeSyncObject;
                            // o is the vertical repeat factor. Coefficient rows are kept o plane
                            // rows apart, so the block's 64 values fit inside its own pixel area.
                            int k = this.activeSyncObject / g;
                            int m = this.previousValues / i;
                            int o = m / 8;
                            for (int r = 0; r < d; r += m)
                            {
                                for (int s = 0; s < c; s += k)
                                {
                                    // Gathers the block's current coefficients, eight per row, so
                                    // refinement passes can update them.
                                    int[] u = this.containerInstance[b];
                                    int w = ((e + r) * this.handlerLength) + (f + s);
                                    for (int T = 0, R = 0; T<8; T++)
                                    {
                                        a[R++] = u[w];
                                        a[R++] = u[w + 1];
                                        a[R++] = u[w + 2];
                                        a[R++] = u[w + 3];
                                        a[R++] = u[w + 4];
                                        a[R++] = u[w + 5];
                                        a[R++] = u[w + 6];
                                        a[R++] = u[w + 7];
                                        w += (this.handlerLength * o);
                                    }
                                    // Refinement files use the multi-pass decoder; the others
                                    // decode a complete block.
                                    if (this.addressPosition)
                                    {
                                        if (!this.DisableComponent(this.childHandler[this.optionsList.activeSyncObject[b]], this.rootLine[this.optionsList.previousValues[b]], ref this.nextColor[b].handlerLength, a))
                                        {
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        if (!this.DeployRegistry(this.childHandler[this.optionsList.activeSyncObject[b]], this.rootLine[this.optionsList.previousValues[b]], ref this.nextColor[b].handlerLength, a))
                                        {
                                            return;
                                        }
                                    }
                                    // Writes the updated coefficients back to the same positions.
                                    u = this.containerInstance[b];
                                    w = ((e + r) * this.handlerLength) + (f + s);
                                    for (int T = 0, R = 0; T<8; T++)
                                    {
                                        u[w] = a[R++];
                                        u[w + 1] = a[R++];
                                        u[w + 2] = a[R++];
                                        u[w + 3] = a[R++];
                                        u[w + 4] = a[R++];
                                        u[w + 5] = a[R++];
                                        u[w + 6] = a[R++];
                                        u[w + 7] = a[R++];
                                        w += (this.handlerLength * o);
                                    }
                                }
                            }
                        }
                    }
                    // childName drops once per unit, matching the restart interval.
                    this.childName--;
                }
            }
        }
        /// <summary>
        /// Decodes one complete block. A DC difference is added to the component's predictor, then
        /// run and size coded AC values are placed through the order table into a zeroed block. It
        /// returns false when the bit reader or a Huffman lookup fails.
        /// </summary>
        private bool DeployRegistry(AssemblyLayout addressPosition, AssemblyLayout activeWrapper, ref int activeSyncObject, int[] previousValues)
        {
            // The DC symbol is the bit count of the difference; zero means a difference of 0.
            int c = this.CopyPlugin(addressPosition);
            if (c == 9999)
            {
                return false;
            }
            int a, b;
            if (c > 0)
            {
                b = this.RemoveTextFile(c);
                if (b == 9999)
                {
                    return false;
                }
            }
            else
            {
                b = 0;
            }
            // The predictor, passed by reference, keeps the running DC value for this component.
            previousValues[0] = (activeSyncObject += b);
            for (int d = 1; d < 64; d++)
            {
                previousValues[d] = 0;
            }
            for (int d = 1; d < 64; )
            {
                int e = 0;
                int f = this.CopyPlugin(activeWrapper);
                // Symbol 240 skips 16 zeros; up to three of them combine before the next symbol.
                while (f == 240 && e < 48)
                {
                    e += 16;
                    f = this.CopyPlugin(activeWrapper);
                }
                if (f == 9999)
                {
                    return false;
                }
                // Symbol 0 ends the block, leaving the remaining coefficients zero.
                if (f == 0)
                {
                    break;
                }
                // The high nibble is the zero run and the low nibble the value's bit count. For
                // example, 0x32 at position 5 skips three positions and stores a 2-bit value at
                // position 8.
                e += (int)((f >> 4) & 0x0F);
                c = f & 0x0F;
                b = this.RemoveTextFile(c);
                if (b == 9999)
                {
                    return false;
                }
                d += e;
                if (d < 64)
                {
                    // Positions past 63 are dropped instead of written.
                    a = variableDisposed[d++];
                    previousValues[a] = b;
                }
            }
            return true;
        }
        /// <summary>
        /// Decodes one block's share of a multi-pass scan into its existing coefficients. A band
        /// starting at 0 carries a DC value or refinement bit; then come AC values or correction
        /// bits up to the band end, each shifted by the low nibble. An active end-of-band run skips
        /// symbol decoding for this block.
        /// </summary>
        private bool DisableComponent(AssemblyLayout addressPosition, AssemblyLayout activeWrapper, ref int activeSyncObject, int[] previousValues)
        {
            int a = this.optionsList.handlerLength;
            int b, c, e;
            if (a == 0)
            {
                // A zero high nibble means the first DC pass, which adds the shifted predicted
                // value. Otherwise one bit refines the value at the shift position.
                if (this.optionsList.nextColor == 0)
                {
                    b = this.CopyPlugin(addressPosition);
                    if (b == 9999)
                    {
                        return false;
                    }
                    if (b > 0)
                    {
                        c = this.RemoveTextFile(b);
                        if (c == 9999)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        c = 0;
                    }
                    // With shift 1 and a predictor that reaches 5, coefficient 0 gains 10.
                    previousValues[0] += (activeSyncObject += c) << this.optionsList.optionsList;
                }
                else
                {
                    e = this.ExtractIcon();
                    if (e == 9999)
                    {
                        return false;
                    }
                    previousValues[0] += e << this.optionsList.optionsList;
                }
                // The AC band starts after the DC slot.
                a++;
            }
            if (this.optionsList.outputCache != 0)
            {
                // Inside an end-of-band run, each nonzero coefficient in the band takes one
                // correction bit, and the run shrinks by one block.
                if (this.activeOptions > 0)
                {
                    int w;
                    while (a <= this.optionsList.outputCache)
                    {
                        w = variableDisposed[a++];
                        if (previousValues[w] != 0)
                        {
                            e = this.ExtractIcon();
                            if (e == -1)
                            {
                                return false;
                            }
                            if (e != 0)
                            {
                                // A correction moves the value away from zero by one shifted unit;
                                // with shift 1, -4 becomes -6.
                                previousValues[w] += previousValues[w] < 0 ? -(1 << this.optionsList.optionsList) : (1 << this.optionsList.optionsList);
                            }
                        }
                    }
                    this.activeOptions--;
                    return true;
                }
                while (a <= this.optionsList.outputCache)
                {
                    int h = this.CopyPlugin(activeWrapper);
                    if (h == 9999)
                    {
                        return false;
                    }
                    int w;
                    // Symbol 240 passes 16 zero coefficients, correcting the nonzero ones met on
                    // the way.
                    if (h == 240)
                    {
                        for (int i = 0; i < 16; )
                        {
                            // The modulo keeps the index inside the order table.
                            w = variableDisposed[(a++) % DeploymentCollection.variableDisposed.Length];
                            if (previousValues[w] == 0)
                            {
                                i++;
                            }
                            else
                            {
                                e = this.ExtractIcon();
                                if (e == -1)
                                {
                                    return false;
                                }
                                if (e != 0)
                                {
                                    previousValues[w] += previousValues[w] < 0 ? -(1 << this.optionsList.optionsList) : (1 << this.optionsList.optionsList);
                                }
                            }
                        }
                    }
                    else if ((h & 0x0F) == 0)
                    {
                        // A zero low nibble starts an end-of-band run of 2^n plus n extra bits.
                        // With n = 2 and bits 10 the run is 2 + 4 = 6 blocks, this one included.
                        w = h >> 4;
                        this.activeOptions = 0;
                        for (int i = 0; i < w; i++)
                        {
                            e = this.ExtractIcon();
                            if (e == -1)
                            {
                                return false;
                            }
                            this.activeOptions = (this.activeOptions << 1) | e;
                        }
                        this.activeOptions += (1 << w);
                        while (a <= this.optionsList.outputCache)
                        {
                            w = variableDisposed[a++];
                            if (previousValues[w] != 0)
                            {
                                e = this.ExtractIcon();
                                if (e == -1)
                                {
                                    return false;
                                }
                                if (e != 0)
                                {
                                    previousValues[w] += previousValues[w] < 0 ? -(1 << this.optionsList.optionsList) : (1 << this.optionsList.optionsList);
                                }
                            }
                        }
                        this.activeOptions--;
                        break;
                    }
                    else
                    {
                        // Otherwise the decoder skips o zero coefficients, correcting nonzero
                        // ones, and places the new shifted value at the next zero position. With o
                        // = 2, the value lands on the third zero.
                        int o = (int)((h >> 4) & 0x0F);
                        c = h & 0x0F;
                        b = this.RemoveTextFile(c);
                        if (b == 9999)
                        {
                            return false;
                        }
                        int i = 0;
                        do
                        {
                            w = variableDisposed[(a++) % DeploymentCollection.variableDisposed.Length];
                            while (previousValues[w] != 0)
                            {
                                e = this.ExtractIcon();
                                if (e == -1)
                                {
                                    return false;
                                }
                                if (e != 0)
                                {
                                    previousValues[w] += previousValues[w] < 0 ? -(1 << this.optionsList.optionsList) : (1 << this.optionsList.optionsList);
                                }
                                w = variableDisposed[(a++) % DeploymentCollection.variableDisposed.Length];
                            }
                            i++;
                        }
                        while (i <= o);
                        // w is the position reached by the skip loop.
                        previousValues[w] = (b << this.optionsList.optionsList);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Runs after all scans in plane mode. It turns every block's stored coefficients into
        /// samples in place, upsampling into the block's pixel area, then colour-converts each MCU.
        /// </summary>
        private void DisposeDirectory()
        {
            int[] a = new int[64], d = new int[64];
            for (int c = 0; c < this.outputCache; c += this.previousValues)
            {
                for (int o = 0; o < this.handlerLength; o += this.activeSyncObject)
                {
                    for (int r = 0; r < this.urlHandle; r++)
                    {
                        // Per component: the quantisation table, the block's pixel span i by k,
                        // and the repeat factors m (horizontal) and s (vertical).
                        short[] e = this.sessionLength[this.nextColor[r].previousValues];
                        int f = this.nextColor[r].activeWrapper;
                        int g = this.nextColor[r].activeSyncObject;
                        int i = this.activeSyncObject / f;
                        int k = this.previousValues / g;
                        int m = i / 8;
                        int s = k / 8;
                        for (int u = 0; u < this.previousValues; u += k)
                        {
                            for (int w = 0; w < this.activeSyncObject; w += i)
                            {
                                int[] t = this.containerInstance[r];
                                // Reads coefficients in the layout PublishAction wrote: eight per
                                // row, with rows s plane rows apart.
                                int p = ((c + u) * this.handlerLength) + (o + w);
                                for (int T = 0, R = 0; T<8; T++)
                                {
                                    a[R++] = t[p];
                                    a[R++] = t[p + 1];
                                    a[R++] = t[p + 2];
                                    a[R++] = t[p + 3];
                                    a[R++] = t[p + 4];
                                    a[R++] = t[p + 5];
                                    a[R++] = t[p + 6];
                                    a[R++] = t[p + 7];
                                    p += (this.handlerLength * s);
                                }
                                // Dequantises and transforms the block into 64 samples in d.
                                this.FormatWindow(e, a, d);
                                t = this.containerInstance[r];
                                p = ((c + u) * this.handlerLength) + (o + w);
                                int v, n;
                                // The three branches mirror ToggleOptions: direct copy, 2 by 2
                                // duplication, or general repetition.
                                if (m == 1 && s == 1)
                                {
                                    for (v = 0, n = 0; v<8; v++, p += this.handlerLength)
                                    {
                                        t[p] = d[n++] & 0xff;
                                        t[p + 1] = d[n++] & 0xff;
                                        t[p + 2] = d[n++] & 0xff;
                                        t[p + 3] = d[n++] & 0xff;
                                        t[p + 4] = d[n++] & 0xff;
                                        t[p + 5] = d[n++] & 0xff;
                                        t[p + 6] = d[n++] & 0xff;
                                        t[p + 7] = d[n++] & 0xff;
                                    }
                                }
                                else if (m == 2 && s == 2)
                                {
                                    int T = p + this.handlerLength;
                                    for (v = 0, n = 0; v<16; v += 2, p += (this.handlerLength * 2), T += (this.handlerLength * 2))
                                    {
                                        t[p] = t[p + 1] = t[T] = t[T + 1] = d[n] & 0xff;
                                        t[p + 2] = t[p + 3] = t[T + 2] = t[T + 3] = d[n + 1] & 0xff;
                                        t[p + 4] = t[p + 5] = t[T + 4] = t[T + 5] = d[n + 2] & 0xff;
                                        t[p + 6] = t[p + 7] = t[T + 6] = t[T + 7] = d[n + 3] & 0xff;
                                        t[p + 8] = t[p + 9] = t[T + 8] = t[T + 9] = d[n + 4] & 0xff;
                                        t[p + 10] = t[p + 11] = t[T + 10] = t[T + 11] = d[n + 5] & 0xff;
                                        t[p + 12] = t[p + 13] = t[T + 12] = t[T + 13] = d[n + 6] & 0xff;
                                        t[p + 14] = t[p + 15] = t[T + 14] = t[T + 15] = d[n + 7] & 0xff;
                                        n += 8;
                                    }
                                }
                                else
                                {
                                    n = 0;
                                    for (v = 0; v<8; v++)
                                    {
                                        int x = 0, U = 0;
                                        while (x < 8)
                                        {
                                            int z = p + U;
                                            for (int A = 0; A < s; A++, z += this.handlerLength)
                                            {
                                                for (int B = 0; B < m; B++)
                                                {
                                                    t[z + B] = d[n] & 0xff;
                                                }
                                            }
                                            n++;
                                            x++;
                                            U += m;
                                        }
                                        p += (this.handlerLength * s);
                                    }
                                }
                            }
                        }
                    }
                    // Converts the MCU's rows only after all its components are written, because
                    // each output needs all three planes.
                    if (this.windowCache != 0)
                    {
                        if (this.urlHandle == 3)
                        {
                            for (int u = 0; u < this.previousValues; u++)
                            {
                                int[] t = this.containerInstance[0];
                                int w = ((c + u) * this.handlerLength) + o;
                                int[] n = this.containerInstance[1];
                                int v = ((c + u) * this.handlerLength) + o;
                                int[] h = this.containerInstance[2];
                                int x = ((c + u) * this.handlerLength) + o;
                                for (int p = 0; p < this.activeSyncObject; p++)
                                {
                                    int W = t[w];
                                    int U = n[v] - 128, I = h[x] - 128;
                                    int X = ((W << 16) + (91881 * I) + 32768) >> 16;
                                    t[w++] = this.sessionEnabled[256 + X];
                                    int Q = ((W << 16) + (-22553 * U) + (-46802 * I) + 32768) >> 16;
                                    n[v++] = this.sessionEnabled[256 + Q];
                                    int F = ((W << 16) + (116130 * U) + 32768) >> 16;
                                    h[x++] = this.sessionEnabled[256 + F];
                                }
                            }
                        }
                        else if (this.urlHandle == 4)
                        {
                            for (int u = 0; u < this.previousValues; u++)
                            {
                                int[] t = this.containerInstance[0];
                                int w = ((c + u) * this.handlerLength) + o;
                                int[] n = this.containerInstance[1];
                                int v = ((c + u) * this.handlerLength) + o;
                                int[] h = this.containerInstance[2];
                                int x = ((c + u) * this.handlerLength) + o;
                                for (int p = 0; p < this.activeSyncObject; p++)
                                {
                                    int W = t[w];
                                    int U = n[v] - 128, I = h[x] - 128;
                                    int X = ((W << 16) + (91881 * I) + 32768) >> 16;
                                    t[w++] = 255 - this.sessionEnabled[256 + X];
                                    int Q = ((W << 16) + (-22553 * U) + (-46802 * I) + 32768) >> 16;
                                    n[v++] = 255 - this.sessionEnabled[256 + Q];
                                    int F = ((W << 16) + (116130 * U) + 32768) >> 16;
                                    h[x++] = 255 - this.sessionEnabled[256 + F];
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Dequantises a block in place and runs an integer two-pass inverse transform, rows first
        /// and then columns. It then writes level-shifted, clamped samples to the output array. The
        /// input and the table use row-major block order.
        /// </summary>
        private void FormatWindow(short[] addressPosition, int[] activeWrapper, int[] activeSyncObject)
        {
            for (int a = 0; a < 64; a++)
            {
                activeWrapper[a] *= addressPosition[a];
            }
            for (int c = 0, d, e, f, g, i, k, m; c < 64; c += 8)
            {
                // A row whose seven later entries are zero only needs its first value, scaled and
                // spread across the row.
                if (activeWrapper[c + 1] == 0 && activeWrapper[c + 2] == 0 && activeWrapper[c + 3] == 0 && activeWrapper[c + 4] == 0 &&
                    activeWrapper[c + 5] == 0 && activeWrapper[c + 6] == 0 && activeWrapper[c + 7] == 0)
                {
                    d = ((5793 * activeWrapper[c]) + 512) >> 10;
                    activeWrapper[c] = d;
                    activeWrapper[c + 1] = d;
                    activeWrapper[c + 2] = d;
                    activeWrapper[c + 3] = d;
                    activeWrapper[c + 4] = d;
                    activeWrapper[c + 5] = d;
                    activeWrapper[c + 6] = d;
                    activeWrapper[c + 7] = d;
                }
                else
                {
                    // Fixed-point butterfly. Each stage combines sums and differences with
                    // rounding, halving them by the shift of 1, while products are rescaled by the
                    // 8- or 12-bit shifts.
                    d = ((5793 * activeWrapper[c]) + 128) >> 8;
                    e = ((5793 * activeWrapper[c + 4]) + 128) >> 8;
                    f = activeWrapper[c + 2];
                    g = activeWrapper[c + 6];
                    i = ((2896 * (activeWrapper[c + 1] - activeWrapper[c + 7])) + 128) >> 8;
                    k = ((2896 * (activeWrapper[c + 1] + activeWrapper[c + 7])) + 128) >> 8;
                    m = activeWrapper[c + 3] << 4;
                    int o = activeWrapper[c + 5] << 4, r;
                    r = (d - e + 1) >> 1;
                    d = (d + e + 1) >> 1;
                    e = r;
                    r = ((f * 3784) + (g * 1567) + 128) >> 8;
                    f = ((f * 1567) - (g * 3784) + 128) >> 8;
                    g = r;
                    r = (i - o + 1) >> 1;
                    i = (i + o + 1) >> 1;
                    o = r;
                    r = (k + m + 1) >> 1;
                    m = (k - m + 1) >> 1;
                    k = r;
                    r = (d - g + 1) >> 1;
                    d = (d + g + 1) >> 1;
                    g = r;
                    r = (e - f + 1) >> 1;
                    e = (e + f + 1) >> 1;
                    f = r;
                    r = ((i * 2276) + (k * 3406) + 2048) >> 12;
                    i = ((i * 3406) - (k * 2276) + 2048) >> 12;
                    k = r;
                    r = ((m * 799) + (o * 4017) + 2048) >> 12;
                    m = ((m * 4017) - (o * 799) + 2048) >> 12;
                    o = r;
                    activeWrapper[c] = d + k;
                    activeWrapper[c + 7] = d - k;
                    activeWrapper[c + 1] = e + o;
                    activeWrapper[c + 6] = e - o;
                    activeWrapper[c + 2] = f + m;
                    activeWrapper[c + 5] = f - m;
                    activeWrapper[c + 3] = g + i;
                    activeWrapper[c + 4] = g - i;
                }
            }
            // Column pass over the row results, with the same structure but its own rounding
            // shifts.
            for (int c = 0, d, e, f, g, i, k, m; c < 8; c++)
            {
                if (activeWrapper[c + 8] == 0 && activeWrapper[c + 16] == 0 && activeWrapper[c + 24] == 0 &&
                    activeWrapper[c + 32] == 0 && activeWrapper[c + 40] == 0 && activeWrapper[c + 48] == 0 &&
                    activeWrapper[c + 56] == 0)
                {
                    // DC-only column: one value fills all eight rows.
                    d = ((5793 * activeWrapper[c]) + 8192) >> 14;
                    activeWrapper[c] = d;
                    activeWrapper[c + 8] = d;
                    activeWrapper[c + 16] = d;
                    activeWrapper[c + 24] = d;
                    activeWrapper[c + 32] = d;
                    activeWrapper[c + 40] = d;
                    activeWrapper[c + 48] = d;
                    activeWrapper[c + 56] = d;
                }
                else
                {
                    d = ((5793 * activeWrapper[c]) + 2048) >> 12;
                    e = ((5793 * activeWrapper[c + 32]) + 2048) >> 12;
                    f = activeWrapper[c + 16];
                    g = activeWrapper[c + 48];
                    i = ((2896 * (activeWrapper[c + 8] - activeWrapper[c + 56])) + 2048) >> 12;
                    k = ((2896 * (activeWrapper[c + 8] + activeWrapper[c + 56])) + 2048) >> 12;
                    m = activeWrapper[c + 24];
                    int o = activeWrapper[c + 40], r;
                    r = (d - e + 1) >> 1;
                    d = (d + e + 1) >> 1;
                    e = r;
                    r = ((f * 3784) + (g * 1567) + 2048) >> 12;
                    f = ((f * 1567) - (g * 3784) + 2048) >> 12;
                    g = r;
                    r = (i - o + 1) >> 1;
                    i = (i + o + 1) >> 1;
                    o = r;
                    r = (k + m + 1) >> 1;
                    m = (k - m + 1) >> 1;
                    k = r;
                    r = (d - g + 1) >> 1;
                    d = (d + g + 1) >> 1;
                    g = r;
                    r = (e - f + 1) >> 1;
                    e = (e + f + 1) >> 1;
                    f = r;
                    r = ((i * 2276) + (k * 3406) + 2048) >> 12;
                    i = ((i * 3406) - (k * 2276) + 2048) >> 12;
                    k = r;
                    r = ((m * 799) + (o * 4017) + 2048) >> 12;
                    m = ((m * 4017) - (o * 799) + 2048) >> 12;
                    o = r;
                    activeWrapper[c] = d + k;
                    activeWrapper[c + 56] = d - k;
                    activeWrapper[c + 8] = e + o;
                    activeWrapper[c + 48] = e - o;
                    activeWrapper[c + 16] = f + m;
                    activeWrapper[c + 40] = f - m;
                    activeWrapper[c + 24] = g + i;
                    activeWrapper[c + 32] = g - i;
                }
            }
            // Level shift and clamp: 384 is the table's offset of 256 plus 128, and adding 8
            // before the 4-bit shift rounds the value. For example, 0 gives index 384 and sample
            // 128, and 3000 gives index 572 and sample 255.
            for (int c = 0; c < 64; c++)
            {
                // The cast applies before the shift, which floors negatives: -24 gives -16 >> 4 =
                // -1, index 383, sample 127.
                int a = 384 + ((int)(activeWrapper[c] + 8) >> 4);
                // An index outside the table leaves that output entry unchanged.
                if (a >= 0 && a < this.sessionEnabled.Length)
                {
                    activeSyncObject[c] = this.sessionEnabled[a];
                }
            }
        }
        /// <summary>
        /// Decodes one Huffman symbol bit by bit, checking after each bit whether the code so far
        /// lies within the codes of that length. It returns 9999 if the bits run out or no code of
        /// up to 16 bits matches.
        /// </summary>
        private int CopyPlugin(AssemblyLayout addressPosition)
        {
            short a = 0;
            int b = 0;
            do {
                int c;
                if ((c = ExtractIcon()) == -1)
                {
                    return 9999;
                }
                a = (short)((a << 1) + c);
                b++;
                // Codes of length b are consecutive from the first code of that length. The offset
                // from it, added to the value offset, picks the symbol.
                if ((a - addressPosition.activeWrapper[b]) < addressPosition.activeSyncObject[b])
                {
                    a -= addressPosition.activeWrapper[b];
                    return addressPosition.previousValues[addressPosition.addressPosition[b] + a];
                }
            }
            while (b < 16);
            return 9999;
        }
        /// <summary>
        /// Reads n bits and maps them to a signed value; raw values below 2^(n-1) become negative.
        /// For n = 3, bits 010 give 2 - 7 = -5 and bits 110 give 6. For n = 0 no bits are read and
        /// the result is 0. It returns 9999 if the bit reader fails.
        /// </summary>
        private int RemoveTextFile(int addressPosition)
        {
            int a = 0;
            int b;
            for (b = 0; b < addressPosition; b++)
            {
                int c;
                if ((c = ExtractIcon()) == -1)
                {
                    return 9999;
                }
                a = (a << 1) + c;
            }
            if (a < (1 << (addressPosition - 1)))
            {
                a -= ((1 << addressPosition) - 1);
            }
            return a;
        }
        /// <summary>
        /// Returns the next bit, most significant first, refilling from the stream one byte at a
        /// time. It returns -1 at end of stream or when a marker interrupts the data.
        /// </summary>
        private int ExtractIcon()
        {
            if (this.managerID == 0)
            {
                int b;
                if ((b = this.EditAssistant()) == -1)
                {
                    return -1;
                }
                // A 0xFF byte counts as data only when the next byte after any further 0xFF bytes
                // is zero; the data byte is then 0xFF.
                if (b == 0xFF)
                {
                    int c;
                    do {
                        c = EditAssistant();
                    }
                    while (c == 0xFF);
                    if (c != 0)
                    {
                        return -1;
                    }
                }
                this.childOutput = b;
                this.managerID = 8;
            }
            int a = (this.childOutput >> (this.managerID - 1)) & 1;
            this.managerID--;
            return a;
        }
        /// <summary>
        /// Reads marker segments and hands each to its parser. It returns true once a scan header
        /// is parsed, and false on an end marker, an unsupported marker or a bad segment.
        /// </summary>
        internal bool SearchToolbox()
        {
            int b;
            bool x = false;
            while (!x)
            {
                b = this.ViewOutline();
                switch (b)
                {
                    // Markers 192 and 193 give single-pass frame geometry; 194 gives the same
                    // geometry but flags refinement decoding.
                    case 192:
                    case 193:
                    {
                        if (!this.ResolveDialog())
                        {
                            return false;
                        }
                    }
                    break;
                    case 194:
                    {
                        if (!this.DisablePartition())
                        {
                            return false;
                        }
                    }
                    break;
                    case 196:
                    {
                        if (!this.EditDeployment())
                        {
                            return false;
                        }
                    }
                    break;
                    // An end marker before any scan means there is no image to decode.
                    case 217:
                    {
                        return false;
                    }
                    // A parsed scan header ends the search, so the caller can decode the data that
                    // follows it.
                    case 218:
                    {
                        if (!this.ShowGroup())
                        {
                            return false;
                        }
                        x = true;
                        continue;
                    }
                    case 219:
                    {
                        if (!this.OpenFunction())
                        {
                            return false;
                        }
                    }
                    break;
                    case 221:
                    {
                        if (!this.AttachPackage())
                        {
                            return false;
                        }
                    }
                    break;
                    case 224:
                    {
                        if (!this.FormatSolution())
                        {
                            return false;
                        }
                    }
                    break;
                    // AddPlugin reports no failure, so the loop always continues after it.
                    case 225:
                    {
                        this.AddPlugin();
                    }
                    break;
                    case 238:
                    {
                        if (!this.ListComponent())
                        {
                            return false;
                        }
                    }
                    break;
                    default:
                    {
                        // Other markers from 224 up are skipped by their length, which counts its
                        // own two bytes. Marker 216 is ignored, and anything else fails, including
                        // -1 at end of stream.
                        if (b >= 224)
                        {
                            int s = this.DisposeActivity() - 2;
                            for (int c = 0; c < s; c++)
                            {
                                this.EditAssistant();
                            }
                        }
                        else if (b != 216)
                        {
                            return false;
                        }
                    }
                    break;
                }
            }
            return true;
        }
        /// <summary>
        /// Parses a frame header: an unused length, a sample precision that must be 8, height,
        /// width and 1 to 4 components. Each component has an id, sampling nibbles from 1 to 4 and
        /// a quantisation index below 4.
        /// </summary>
        private bool ResolveDialog()
        {
            int b = this.DisposeActivity();
            b = this.EditAssistant();
            this.previousFont = this.DisposeActivity();
            this.keywordsCollection = this.DisposeActivity();
            this.urlHandle = this.EditAssistant();
            // The component count is checked before the precision, so urlHandle is never left out
            // of range.
            if (this.urlHandle <= 0 || this.urlHandle > 4)
            {
                this.urlHandle = 0;
                return false;
            }
            if (b != 8)
            {
                return false;
            }
            for (int c = 0; c < this.urlHandle; c++)
            {
                this.nextColor[c] = new ReferenceManager();
                this.nextColor[c].addressPosition = EditAssistant();
                b = this.EditAssistant();
                // High nibble is the horizontal factor, low nibble the vertical; 0x21 gives 2 and
                // 1.
                this.nextColor[c].activeWrapper = ((b >> 4) & 15);
                this.nextColor[c].activeSyncObject = (b & 15);
                this.nextColor[c].previousValues = EditAssistant();
                if (this.nextColor[c].activeWrapper < 1 || this.nextColor[c].activeWrapper > 4 || this.nextColor[c].activeSyncObject < 1 || this.nextColor[c].activeSyncObject > 4 || this.nextColor[c].previousValues < 0 || this.nextColor[c].previousValues >= 4)
                {
                    return false;
                }
            }
            // Marks the file as single-pass.
            this.addressPosition = false;
            return true;
        }
        /// <summary>
        /// Same layout as ResolveDialog, but marks the file for multi-pass decoding.
        /// </summary>
        private bool DisablePartition()
        {
            int b = this.DisposeActivity();
            b = this.EditAssistant();
            this.previousFont = this.DisposeActivity();
            this.keywordsCollection = this.DisposeActivity();
            this.urlHandle = this.EditAssistant();
            if (this.urlHandle <= 0 || this.urlHandle > 4)
            {
                this.urlHandle = 0;
                return false;
            }
            if (b != 8)
            {
                return false;
            }
            for (int c = 0; c < this.urlHandle; c++)
            {
                this.nextColor[c] = new ReferenceManager();
                this.nextColor[c].addressPosition = EditAssistant();
                b = this.EditAssistant();
                this.nextColor[c].activeWrapper = ((b >> 4) & 15);
                this.nextColor[c].activeSyncObject = (b & 15);
                this.nextColor[c].previousValues = EditAssistant();
                if (this.nextColor[c].activeWrapper < 1 || this.nextColor[c].activeWrapper > 4 || this.nextColor[c].activeSyncObject < 1 || this.nextColor[c].activeSyncObject > 4 || this.nextColor[c].previousValues < 0 || this.nextColor[c].previousValues >= 4)
                {
                    return false;
                }
            }
            this.addressPosition = true;
            return true;
        }
        /// <summary>
        /// Parses a scan header: component count, component ids with DC and AC selectors, band
        /// start and end, and the refinement nibbles. It fails on unknown ids, selectors of 4 or
        /// more, a band outside 0..63, or a length that disagrees with the count.
        /// </summary>
        private bool ShowGroup()
        {
            int c = this.DisposeActivity() - 2;
            this.optionsList.activeWrapper = this.EditAssistant();
            if (this.optionsList.activeWrapper <= 0 || this.optionsList.activeWrapper > 4 || this.optionsList.activeWrapper > this.urlHandle)
            {
                this.optionsList.activeWrapper = 0;
                return false;
            }
            c--;
            // The remaining length must be two bytes per component plus three. For 3 components
            // the segment length is 2 + 1 + 9 = 12.
            if (c != (2 * this.optionsList.activeWrapper) + 3)
            {
                return false;
            }
            // A scan that covers every component allows on-demand row decoding in RemoveActivator.
            this.activeWrapper = (this.optionsList.activeWrapper == this.urlHandle);
            for (int b = 0; b < this.urlHandle; b++)
            {
                this.optionsList.addressPosition[b] = false;
            }
            int a, d, e;
            for (int b = 0; b < this.optionsList.activeWrapper; b++)
            {
                d = this.EditAssistant();
                // The id is first compared with the frame component at the same index, and all
                // components are searched only when that fails.
                if (d == this.nextColor[b].addressPosition)
                {
                    a = b;
                }
                else
                {
                    for (a = 0; a < this.urlHandle; a++)
                    {
                        if (d == this.nextColor[a].addressPosition)
                        {
                            break;
                        }
                    }
                    if (a == this.urlHandle)
                    {
                        return false;
                    }
                }
                this.optionsList.addressPosition[a] = true;
                e = this.EditAssistant();
                this.optionsList.activeSyncObject[a] = ((e >> 4) & 15);
                this.optionsList.previousValues[a] = (e & 15);
                if (this.optionsList.activeSyncObject[a] >= 4 || this.optionsList.previousValues[a] >= 4)
                {
                    return false;
                }
            }
            this.optionsList.handlerLength = this.EditAssistant();
            this.optionsList.outputCache = this.EditAssistant();
            if (this.optionsList.handlerLength < 0 || this.optionsList.handlerLength > 63 || this.optionsList.outputCache < 0 || this.optionsList.outputCache > 63)
            {
                return false;
            }
            e = this.EditAssistant();
            this.optionsList.nextColor = ((e >> 4) & 15);
            this.optionsList.optionsList = (e & 15);
            return true;
        }
        /// <summary>
        /// Parses quantisation tables. Each entry starts with a precision nibble (0 for byte
        /// values, 1 for 16-bit) and an index below 4, followed by 64 values in coded order that
        /// are stored into block order.
        /// </summary>
        private bool OpenFunction()
        {
            int b = this.DisposeActivity() - 2;
            while (b > 0)
            {
                int c = this.EditAssistant();
                int d = (c >> 4) & 15;
                c &= 15;
                if (d > 1 || c >= 4)
                {
                    return false;
                }
                // The count only grows when tables arrive in index order.
                if (c == this.keywordsMap)
                {
                    this.keywordsMap = c + 1;
                }
                for (int r = 0; r < 64; r++)
                {
                    if (d != 0)
                    {
                        this.sessionLength[c][variableDisposed[r]] = (short)(this.DisposeActivity());
                    }
                    else
                    {
                        this.sessionLength[c][variableDisposed[r]] = (short)(this.EditAssistant());
                    }
                }
                // Subtracts the bytes used: 1 + 128 for 16-bit values, 1 + 64 for bytes.
                if (d != 0)
                {
                    b -= 129;
                }
                else
                {
                    b -= 65;
                }
            }
            return true;
        }
        /// <summary>
        /// Parses Huffman tables. Each entry is a byte whose bit 16 selects AC (set) or DC (clear)
        /// plus an index below 4, then sixteen code-length counts, then the symbols. It builds the
        /// first code, count and value offset per length for CopyPlugin.
        /// </summary>
        private bool EditDeployment()
        {
            int d = this.DisposeActivity() - 2;
            while (d > 0)
            {
                int b = this.EditAssistant();
                d--;
                if ((b & 15) >= 4)
                {
                    return false;
                }
                AssemblyLayout a;
                if ((b & 16) != 0)
                {
                    b &= 15;
                    if (b >= this.currentTimer)
                    {
                        this.currentTimer = b + 1;
                    }
                    a = this.rootLine[b];
                }
                else
                {
                    b &= 15;
                    if (b >= this.generatorCount)
                    {
                        this.generatorCount = b + 1;
                    }
                    a = this.childHandler[b];
                }
                int c = 0;
                short e = 0;
                // Canonical codes: counts 0, 1 and 5 for lengths 1 to 3 give first codes 0, 0 and
                // 2. Bits 00 then map to value 0 and bits 010 to value 1.
                for (int r = 1; r <= 16; r++)
                {
                    int s = this.EditAssistant();
                    a.addressPosition[r] = c;
                    a.activeWrapper[r] = e;
                    a.activeSyncObject[r] = (short)s;
                    c += s;
                    e = (short)(((int)(e + s)) << 1);
                }
                d -= 16;
                // Rejects more symbols than the value array holds.
                if (c > a.previousValues.Length)
                {
                    return false;
                }
                for (int r = 0; r < c; r++)
                {
                    a.previousValues[r] = EditAssistant();
                }
                d -= c;
            }
            return true;
        }
        /// <summary>
        /// Restart interval segment; its length must be exactly 4.
        /// </summary>
        private bool AttachPackage()
        {
            if (this.DisposeActivity() != 4)
            {
                return false;
            }
            this.parentUri = this.DisposeActivity();
            return true;
        }
        /// <summary>
        /// Application segment: checks its first five bytes for the JFIF signature, then skips the
        /// rest.
        /// </summary>
        private bool FormatSolution()
        {
            char[] a = new char[5];
            int b = this.DisposeActivity();
            b -= 2;
            if (b >= 5)
            {
                for (int c = 0; c < 5; c++)
                {
                    int d;
                    if ((d = EditAssistant()) == -1)
                    {
                        return false;
                    }
                    a[c] = (char)d;
                }
                b -= 5;
                if (a[0] == 'J' && a[1] == 'F' && a[2] == 'I' && a[3] == 'F' && a[4] == '\0')
                {
                    this.queryCollection = true;
                }
            }
            while (b > 0)
            {
                if ((this.EditAssistant()) == -1)
                {
                    return false;
                }
                b--;
            }
            return true;
        }
        /// <summary>
        /// Reads a segment of at least 14 bytes whose first twelve contain Adobe. Its twelfth byte
        /// becomes the colour transform setting, and the rest is skipped.
        /// </summary>
        private bool ListComponent()
        {
            char[] a = new char[12];
            int b = this.DisposeActivity();
            if (b < 14)
            {
                return false;
            }
            for (int c = 0; c < 12; c++)
            {
                int d;
                if ((d = EditAssistant()) == -1)
                {
                    return false;
                }
                a[c] = (char)d;
            }
            string h = new string(a);
            if (h.IndexOf("Adobe") == -1)
            {
                return false;
            }
            // Replaces -1, so RemoveActivator keeps this choice.
            this.windowCache = a[11];
            this.previousLog = true;
            // Runs length minus 14 times, so the whole segment, including its two length bytes, is
            // consumed.
            for (int c = 14; c < b; c++)
            {
                if ((this.EditAssistant()) == -1)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Reads an Exif block and parses it with DriveConverter from just after its header. If the
        /// first frame has the tag, its value is stored in handlerDisposed.
        /// </summary>
        private void AddPlugin()
        {
            byte[] c = new byte[64];
            // The length includes its own two bytes; the rest of the segment is read into a memory
            // stream.
            byte[] a = new byte[PdfNumberReader.ReadUShort(sessionPosition, c) - 2];
            int d = this.sessionPosition.Read(a, 0, a.Length);
            System.IO.MemoryStream e = new System.IO.MemoryStream(a);
            e.Read(c, 0, 4);
            if (c[0] != 'E' || c[1] != 'x' || c[2] != 'i' || c[3] != 'f')
            {
                return;
            }
            // The two bytes after the signature must read as zero.
            if (PdfNumberReader.ReadUShort(e, c) != 0)
            {
                return;
            }
            long f = e.Position;
            DriveConverter g = new DriveConverter();
            g.BatchBuildIcon(e, f, false, false);
            FunctionResolver i = null;
            if (g.Frames[0].NavigateWindow.TryGetValue(IconSettings.generatorCount, out i))
            {
                this.handlerDisposed = (int)i.DeployDatabase;
            }
        }
        /// <summary>
        /// Consumes the next marker and reports whether it is the end marker.
        /// </summary>
        private bool ExtractQueue()
        {
            if (this.ViewOutline() != 217)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Skips bytes until a 0xFF is followed, after any fill bytes, by a non-zero byte, and
        /// returns that byte. At end of stream ReadByte keeps returning -1, so -1 is returned.
        /// </summary>
        private int ViewOutline()
        {
            int a;
            for (; ; )
            {
                a = this.EditAssistant();
                if (a == 255 || a == -1)
                {
                    do {
                        a = this.EditAssistant();
                    }
                    while (a == 255);
                    if (a != 0)
                    {
                        break;
                    }
                }
            }
            return a;
        }
        /// <summary>
        /// Reads a big-endian 16-bit value; returns -1 if either byte is missing.
        /// </summary>
        private int DisposeActivity()
        {
            int a, b;
            if ((a = this.EditAssistant()) == -1)
            {
                return -1;
            }
            if ((b = this.EditAssistant()) == -1)
            {
                return -1;
            }
            return ((a << 8) + b);
        }
        /// <summary>
        /// Single point of byte input; returns -1 at end of stream.
        /// </summary>
        private int EditAssistant()
        {
            return this.sessionPosition.ReadByte();
        }
    }
}
