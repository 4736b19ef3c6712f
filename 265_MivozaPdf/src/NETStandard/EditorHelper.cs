/*
 * Decodes an image codestream read from a Stream through a chain of stages, each built on the one
 * before it. It then either reports the final image's width, height and component count, or writes
 * the decoded samples into a PDF stream as 8-bit bytes with components interleaved. FindEditor and
 * QuoteVector run the same setup: wrap the stream, load defaults from GenerateAction, check for a
 * file-format wrapper, parse the header into decSpec, chain src, chanSrc, rois, deq, invWT and
 * mapImgDec, and optionally add four color-mapping stages. Errors raised while building each stage
 * up to invWT are rethrown as Exception with a message naming the stage and the original kept as
 * inner exception. The startTime and endTime fields are shared by both methods, and ListStore
 * reports the time between them.
 */
using System;

using Mivoza.Pdf.NETStandard;
namespace Mivoza.Pdf.NetStandard
{
    internal class EditorHelper
    {
        /// <summary>
        /// Both fields start at the same 100-tick value, so ListStore reads zero until a decode
        /// sets them; FindEditor sets only startTime, while QuoteVector sets both.
        /// </summary>
        private DateTime startTime = new DateTime(100);

        private DateTime endTime = new DateTime(100);

        #region ListStore

        /// <summary>
        /// Computed as endTime minus startTime, so after a completed QuoteVector it is that run's
        /// duration; after FindEditor it pairs that call's startTime with whatever endTime was left
        /// before.
        /// </summary>
        internal TimeSpan ListStore
        {
            get
            {
                return endTime - startTime;
            }
        }

        #endregion

        /// <summary>
        /// Builds the same stage chain as QuoteVector but only reads the last stage's dimensions:
        /// width from OpenStub, height from NavigateOptions and component count from CleanWindow,
        /// without pulling any sample rows through the chain.
        /// </summary>
        internal void FindEditor(System.IO.Stream stream, out int width, out int height, out int componentCount)
        {
            startTime = DateTime.Now;

            Directory inStr = new EditorFactory(stream);
            // defParam starts from the GenerateAction defaults and is passed to most stages; this
            // class itself only reads its nocolorspace entry.
            BookmarkType defParam = new BookmarkType(GenerateAction());

            // Determine whether the codestream is wrapped in a file format
            BookmarkTree fileFormat = new BookmarkTree(inStr);
            // captionHandle is read only after CloneAssistant has examined the stream; when it is
            // set, the stream gets fileFormat.GenerateAction before the header is parsed, and the
            // same flag later decides whether color mapping runs.
            fileFormat.CloneAssistant();
            if (fileFormat.captionHandle)
            {
                inStr.CheckNetwork(fileFormat.GenerateAction);
            }

            ReferenceToken profiler = new ReferenceToken();
            CommandSettings decSpec;

            try
            {
                // The header is parsed from the stream here, so an IOException at this point means
                // the data ended early or the header could not be read.
                decSpec = new CommandSettings(inStr, defParam, profiler);
            }
            catch (System.IO.IOException ioe)
            {
                throw new Exception(
                    "Codestream too short or bad header, " + "unable to decode.", ioe);
            }

            // nroi gets one SearchOptions value per tile index; with zero tiles it is empty and
            // the loop does not run.
            int nTiles = decSpec.UnregisterXmlFile;
            PartitionSerializer specsIdx = decSpec.ResolveCommand;

            // Extract parameters from options
            int[] nroi = new int[nTiles];
            int i;
            for (i = 0; i < nTiles; i++)
            {
                nroi[i] = decSpec.SearchOptions(i);
            }

            // Create specialized decoder sources and all intermediate
            // sources, and chain them.
            PartitionContext src;
            try
            {
                // The same profiler instance given to CommandSettings is passed on, so both share
                // it.
                src = PartitionContext.AttachEditor(inStr, decSpec, defParam, specsIdx, false, profiler);
            }
            catch (System.IO.IOException ioe)
            {
                throw new Exception(
                    "Error while reading bit stream header " +
                                "or parsing packets.", ioe);
            }
            catch (ArgumentException e)
            {
                throw new Exception(
                    "Cannot instantiate bit stream reader.", e);
            }

            // Because chanSrc is dynamic, the OpenReference call below binds to an overload at run
            // time from the actual type RegisterView returned.
            dynamic chanSrc;
            try
            {
                chanSrc = decSpec.RegisterView(src, defParam);
            }
            catch (ArgumentException e)
            {
                throw new Exception(
                    "Cannot instantiate entropy decoder.", e);
            }

            Dialog rois;
            try
            {
                rois = decSpec.OpenReference(chanSrc, defParam, specsIdx);
            }
            catch (ArgumentException e)
            {
                throw new Exception(
                    "Cannot instantiate roi de-scaler.", e);
            }

            AssemblyDesigner deq;
            try
            {
                // nroi is given both to this stage and later to ResourceResolver, so both see the
                // same per-tile values.
                deq = decSpec.IncreaseForm(rois, nroi, specsIdx);
            }
            catch (ArgumentException e)
            {
                throw new Exception(
                    "Cannot instantiate dequantizer.", e);
            }

            GroupList invWT;
            try
            {
                invWT = GroupList.TestBitmap(deq, specsIdx);
            }
            catch (ArgumentException e)
            {
                throw new Exception(
                    "Cannot instantiate inverse wavelet transform.", e);
            }

            // Set multi component transform flag for all tile components
            int m1ctCODflag = src.ShowOptions;
            // The flag is taken from src after it has been built and copied onto invWT before
            // mapImgDec is created on top of invWT.
            invWT.InsertDockingPane = m1ctCODflag;

            // Decoder
            ResourceResolver mapImgDec = new ResourceResolver(new TextFileSettings(invWT, 0), specsIdx, nroi, defParam);

            FunctionSettings colorImg;
            // Color mapping runs only when a wrapper was found and nocolorspace is Off, its
            // default; the stages apply in order GenerateToolbox, AllocateServer, PrintTextFile,
            // CloseAssistant, each sharing csMap built from the stream, header and options.
            if (fileFormat.captionHandle && defParam.FindEditor("nocolorspace").Equals("Off"))
            {
                try
                {
                    ComponentFactory csMap = new ComponentFactory(inStr, decSpec, defParam);
                    FunctionSettings channels = decSpec.GenerateToolbox(mapImgDec, csMap);
                    FunctionSettings resampled = decSpec.AllocateServer(channels, csMap);
                    FunctionSettings palettized = decSpec.PrintTextFile(resampled, csMap);
                    colorImg = decSpec.CloseAssistant(palettized, csMap);
                }
                catch (Exception)
                {
                    throw new Exception();
                }
            }
            else
            {
                colorImg = mapImgDec;
            }

            FunctionSettings t = colorImg ?? mapImgDec;
            // The reported size comes from the last stage, so when color mapping ran it reflects
            // that stage's output rather than mapImgDec.
            width = t.OpenStub;
            height = t.NavigateOptions;
            componentCount = t.CleanWindow;
        }
        /// <summary>
        /// Creates a new PdfBlockStream, fills it through the overload below and returns it; the
        /// ref width and height are overwritten with the decoded size.
        /// </summary>
        internal Mivoza.Pdf.Core.PdfBlockStream QuoteVector(System.IO.Stream stream, ref int width, ref int height)
        {
            Mivoza.Pdf.Core.PdfBlockStream output = new Mivoza.Pdf.Core.PdfBlockStream();
            QuoteVector(stream, output, ref width, ref height);
            return output;
        }
        /// <summary>
        /// Decodes every tile of the image and writes it row by row into output at its place in the
        /// full image. Before any write, output is sized to width times components times height
        /// bytes. startTime and endTime bracket the run.
        /// </summary>
        internal void QuoteVector(
            System.IO.Stream stream, 
            Mivoza.Pdf.Core.PdfStream output, 
            ref int width, 
            ref int height)
        {
            startTime = DateTime.Now;

            int i;

            Directory inStr = new EditorFactory(stream);
            BookmarkType defParam = new BookmarkType(GenerateAction());

            // Determine whether the codestream is wrapped in a file format
            BookmarkTree fileFormat = new BookmarkTree(inStr);
            fileFormat.CloneAssistant();
            if (fileFormat.captionHandle)
            {
                inStr.CheckNetwork(fileFormat.GenerateAction);
            }

            ReferenceToken profiler = new ReferenceToken();

            DecoderSpecsHolder:
            ;
            CommandSettings decSpec;
            try
            {
                decSpec = new CommandSettings(inStr, defParam, profiler);
            }
            catch (System.IO.IOException ioe)
            {
                throw new Exception(
                        "Codestream too short or bad header, "
                                    + "unable to decode.", ioe);
            }

            int nTiles = decSpec.UnregisterXmlFile;
            PartitionSerializer specsRan = decSpec.ResolveCommand;

            // Extract parameters from options
            int[] nroi = new int[nTiles];
            for (i = 0; i < nTiles; i++)
            {
                nroi[i] = decSpec.SearchOptions(i);
            }

            // Create specialized decoder sources and all intermediate sources, and
            // chain them.
            PartitionContext src;
            try
            {
                src = PartitionContext.AttachEditor(inStr, decSpec, defParam,
                    specsRan, false, profiler);
            }
            catch (System.IO.IOException ioe)
            {
                throw new Exception(
                    "Error while reading bit stream header " +
                                "or parsing packets.", ioe);
            }
            catch (ArgumentException e)
            {
                throw new Exception(
                    "Cannot instantiate bit stream reader.", e);
            }

            dynamic chanSrc;
            try
            {
                chanSrc = decSpec.RegisterView(src, defParam);
            }
            catch (ArgumentException e)
            {
                throw new Exception(
                    "Cannot instantiate entropy decoder.", e);
            }

            // ROI de-scaler
            Dialog rois;
            try
            {
                rois = decSpec.OpenReference(chanSrc, defParam, specsRan);
            }
            catch (ArgumentException e)
            {
                throw new Exception(
                    "Cannot instantiate roi de-scaler.", e);
            }

            // Dequantizer
            AssemblyDesigner deq;
            try
            {
                deq = decSpec.IncreaseForm(rois, nroi, specsRan);
            }
            catch (ArgumentException e)
            {
                throw new Exception(
                    "Cannot instantiate dequantizer.", e);
            }

            // Inverse wavelet transform
            GroupList invWT;
            try
            {
                invWT = GroupList.TestBitmap(deq, specsRan);
            }
            catch (ArgumentException e)
            {
                throw new Exception(
                    "Cannot instantiate inverse wavelet transform.", e);
            }

            // set multi component transform flag for all tile components
            int m1ctCODflag = src.ShowOptions;
            invWT.InsertDockingPane = m1ctCODflag;

            // Decoder
            ResourceResolver mapImgDec = new ResourceResolver(new TextFileSettings(invWT, 0), specsRan, nroi, defParam);

            FunctionSettings colorImg;
            if (fileFormat.captionHandle && defParam.FindEditor("nocolorspace").Equals("Off"))
            {
                try
                {
                    ComponentFactory csMap = new ComponentFactory(inStr, decSpec, defParam);
                    FunctionSettings channels = decSpec.GenerateToolbox(mapImgDec, csMap);
                    FunctionSettings resampled = decSpec.AllocateServer(channels, csMap);
                    FunctionSettings palettized = decSpec.PrintTextFile(resampled, csMap);
                    colorImg = decSpec.CloseAssistant(palettized, csMap);
                }
                catch (Exception)
                {
                    throw new Exception();
                }
            }
            else
            {
                colorImg = mapImgDec;
            }

            FunctionSettings finImg = colorImg ?? mapImgDec;
            // rowStride is bytes per image row: 100 pixels wide with 3 components gives 300, and
            // SetLength then makes output 300 times the height.
            int nc = finImg.CleanWindow;
            int rowStride = finImg.OpenStub * nc;

            output.SetLength(rowStride * finImg.NavigateOptions);
            width = finImg.OpenStub;
            height = finImg.NavigateOptions;

            // lastColor is used as the number of tile rows and captionHandle as the number of
            // tiles per row, while tileIndex counts tiles in row-major order across both loops.
            TemplateSet tiles = finImg.OrderVector(null);

            int tileIndex = 0;
            for (int tileY = 0; tileY < tiles.lastColor; tileY++)
            {
                for (int tileX = 0; tileX < tiles.captionHandle; tileX++, tileIndex++)
                {
                    // Get position of the tile
                    finImg.SelectAssistant(tileX, tileY);
                    // strs is used as the number of rows taken from this tile and str as samples
                    // per row, so mbytes below holds one tile row with nc bytes per sample.
                    int strs = finImg.UpdateIcon(tileIndex, 0);
                    int str = finImg.SplitPath(tileIndex, 0);
                    // Each limit subtracts a quotient computed in float and rounded up, so 5 over
                    // 2 subtracts 3; upLimit later sets the byte column of the tile and leftLimit
                    // its row.
                    int upLimit = finImg.HideImage(0) - (int)Math.Ceiling((float)finImg.QuoteSymbol / finImg.ExtractCommand(0));
                    int leftLimit = finImg.ResolveClient(0) - (int)Math.Ceiling((float)finImg.HideMethod / finImg.BuildToolbox(0));

                    // Get data
                    TextFile[] db = new TextFile[nc];
                    int[] dataShift = new int[nc];
                    int[] bits = new int[nc];
                    int[] depths = new int[nc];
                    // Shift and clip bound come from component 0's ProcessDockingPane for every
                    // component: at 8 the shift is 128 and the bound 255, so -128 lands on 0 and
                    // 127 on 255.
                    for (i = 0; i < nc; i++)
                    {
                        db[i] = new TextFile();
                        dataShift[i] = 1 << (finImg.ProcessDockingPane(0) - 1);
                        bits[i] = (1 << finImg.ProcessDockingPane(0)) - 1;
                        depths[i] = finImg.InsertStream(0);
                    }

                    // One buffer per tile row, reused for each f; each row is fully rewritten for
                    // nc of 1, 3 or 4 before it is copied out.
                    byte[] mbytes = new byte[str * nc];

                    // Write data
                    for (int f = 0; f < strs; f++)
                    {
                        // For each row f, every component's block is set to start at row f, be str
                        // samples wide and one row high, then JoinSymbol fills it with that
                        // component's data.
                        for (i = nc - 1; i >= 0; i--)
                        {
                            db[i].windowSet = 0;
                            db[i].firstFilter = f;
                            db[i].childWindow = str;
                            db[i].line = 1;
                            finImg.JoinSymbol(db[i], i);
                        }
                        int[] line = new int[nc];
                        for (int p = nc - 1; p >= 0; p--)
                        {
                            // line starts at the last sample of the returned row, lineDisposed
                            // plus str minus 1, and is decremented as y counts down, so sample y
                            // lands at byte y times nc.
                            line[p] = db[p].lineDisposed + str - 1;
                        }
                        for (int y = str - 1; y >= 0; y--)
                        {
                            // For each component
                            int[] v = new int[nc];
                            for (int u = nc - 1; u >= 0; u--)
                            {
                                // The sample is shifted right by the component's InsertStream
                                // value and then recentred by dataShift; with a shift of 0 and 8
                                // bits, -5 becomes 123 before clipping.
                                v[u] = (db[u].filterLength[line[u]--] >> depths[u]) + dataShift[u];
                                // Clip sample values.
                                v[u] = (v[u] < 0) ? 0 : ((v[u] > bits[u]) ? bits[u] : v[u]);
                                if (finImg.ProcessDockingPane(u) != 8)
                                {
                                    // Divides by 2^depth - 1. Example: 12-bit 4095 gives 255, and
                                    // 1-bit 1 gives 255.
                                    v[u] = (int)Math.Round(v[u] / (Math.Pow(2, finImg.ProcessDockingPane(u)) - 1) * 255);
                                }
                            }

                            int position = y * nc;
                            // Only 1, 3 or 4 components are copied into mbytes; with any other
                            // count the row's bytes stay zero.
                            switch (nc)
                            {
                                case 1:
                                    mbytes[position] = (byte)v[0];
                                    break;
                                case 3:
                                    mbytes[position] = (byte)v[0];
                                    mbytes[position + 1] = (byte)v[1];
                                    mbytes[position + 2] = (byte)v[2];
                                    break;
                                case 4:
                                    mbytes[position] = (byte)v[0];
                                    mbytes[position + 1] = (byte)v[1];
                                    mbytes[position + 2] = (byte)v[2];
                                    mbytes[position+3] = (byte)v[3];
                                    break;
                            }
                        }

                        // The row goes to image row leftLimit plus f at column upLimit; with
                        // rowStride 300, nc 3, leftLimit 2, f 1 and upLimit 10 the offset is 930.
                        // A row that would run past output's length is skipped.
                        int offset = (leftLimit + f) * rowStride + upLimit * nc;
                        if (offset + mbytes.Length <= output.Length)
                        {
                            output.Position = offset;
                            output.Write(mbytes, 0, mbytes.Length);
                        }
                    }

                }
            }

            // Set only after every tile has been written, so a run that throws leaves endTime
            // unchanged.
            endTime = DateTime.Now;
        }

        /// <summary>
        /// Builds the option set every decode starts from; all values are strings or null, and only
        /// the nocolorspace key is read in this class.
        /// </summary>
        internal BookmarkType GenerateAction()
        {
            BookmarkType xDefParam = new BookmarkType();

            #region DEFAULTS
            xDefParam.Add("Cverber", "on");

            xDefParam.Add("Cer", "on");

            // These two keys are added with null values rather than left out.
            xDefParam.Add("Rno_roi", null);
            xDefParam.Add("IcolorSpacedebug", null);
            xDefParam.Add("res", "5");            // reduced resolution level

            xDefParam.Add("rate", "-1");
            xDefParam.Add("nbytes", "-1");
            xDefParam.Add("parsing", "on");

            xDefParam.Add("ncb_quit", "-1");
            xDefParam.Add("l_quit", "-1");
            xDefParam.Add("poc_quit", "Off");
            xDefParam.Add("m_quit", "-1");
            xDefParam.Add("one_tp", "Off");
            xDefParam.Add("comp_transf", "on");
            xDefParam.Add("cdstr_info", "Off");
            // Off here lets the color-mapping chain run whenever a file-format wrapper is found.
            xDefParam.Add("nocolorspace", "Off");
            xDefParam.Add("colorspace_debug", "Off");
            #endregion
            return xDefParam;
        }
    }
}
