/*
 * Reads pair-adjustment subtables. ServerContext.RegisterPage peeks at the format, rewinds and
 * dispatches to one of two readers. StoreTable stores records grouped in per-glyph pair sets, and
 * ProcessInfo stores a matrix of records indexed by two glyph classes; other formats give null.
 * Both keep the two value formats in shared fields and pass them to QueueResolver, so each record
 * reads only the value records that are present. Coverage and class definitions sit at offsets
 * from the subtable start and are read after the records.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class ServerContext : SolutionToken
    {
        protected ushort previousLock;
        /// <summary>
        /// Holds the value format of the first record in each pair; a nonzero value makes
        /// QueueResolver read that record.
        /// </summary>
        protected ushort sessionCollection;
        protected ushort rootWrapper;
        protected EmulatorStack managerCollection;

        public ServerContext ()
        {
        }

        internal ushort GenerateActivator {
            get {
                return previousLock;
            }
            set {
                previousLock = (ushort)value;
            }
        }

        internal static ServerContext RegisterPage (global::System.IO.Stream captionHandle)
        {
            var position = captionHandle.Position;
            ServerContext Updates = null;
            bool validPos = true;
            var format = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref validPos);
            if (validPos) {
                // Rewinds over the format so that the selected reader starts at the subtable
                // start.
                captionHandle.Seek (-2, global::System.IO.SeekOrigin.Current);
                switch (format) {
                case 1:
                    Updates = global::Mivoza.Pdf.NetStandard.StoreTable.EnableBookmark (captionHandle);
                    break;
                case 2:
                    Updates = global::Mivoza.Pdf.NetStandard.ProcessInfo.UpdateMemory (captionHandle);
                    break;
                }
            }
            return Updates;
        }
    }

    internal class StoreTable : ServerContext
    {
        /// <summary>
        /// Holds one array per covered first glyph, in coverage order; each inner array holds that
        /// pair set's records.
        /// </summary>
        private QueueResolver[][] previousCategory;

        internal StoreTable ()
        {
        }

        internal static StoreTable EnableBookmark (global::System.IO.Stream captionHandle)
        {
            var position = captionHandle.Position;
            var handle = new StoreTable ();
            handle.previousLock = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var primList = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            handle.sessionCollection = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            handle.rootWrapper = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var requests = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            handle.previousCategory = new global::Mivoza.Pdf.NetStandard.QueueResolver[requests][];
            for (int i = 0; i < requests; i++) {
                // Pair set offsets are read inline, so the position of the next offset is saved
                // before jumping away and restored after the set.
                var pairSetOffset = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
                var nextOffsetPos = captionHandle.Position;
                captionHandle.Seek (position + pairSetOffset, global::System.IO.SeekOrigin.Begin);
                var class1Count = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
                // The count read here sizes this pair set. Each record starts with the second
                // glyph id, which is why true is passed below.
                handle.previousCategory [i] = new global::Mivoza.Pdf.NetStandard.QueueResolver[class1Count];
                for (int j = 0; j < class1Count; j++) {
                    handle.previousCategory [i] [j] = global::Mivoza.Pdf.NetStandard.QueueResolver.RegisterPage (captionHandle, true, handle.sessionCollection, handle.rootWrapper);
                }
                // Without this seek, the next iteration would read its offset from inside the pair
                // set just parsed.
                captionHandle.Seek (nextOffsetPos, global::System.IO.SeekOrigin.Begin);
            }
            // Coverage is read after the loop, once all pair sets have been consumed.
            if (primList > 0) {
                var valueFormatOffset = captionHandle.Seek (position + primList, global::System.IO.SeekOrigin.Begin);
                handle.managerCollection = global::Mivoza.Pdf.NetStandard.EmulatorStack.Read (captionHandle);
            }
            return handle;
        }

        public virtual string IncreaseLine ()
        {
            return "Pair adjustment lookup - format 1";
        }
    }

    internal class ProcessInfo : ServerContext
    {
        private DeploymentDictionary sessionInstance;
        private DeploymentDictionary nameEnabled;
        private QueueResolver[][] containerList;

        internal ProcessInfo ()
        {
        }

        internal static ProcessInfo UpdateMemory (global::System.IO.Stream captionHandle)
        {
            var position = captionHandle.Position;
            var handle = new ProcessInfo ();
            handle.previousLock = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var primList = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            handle.sessionCollection = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            handle.rootWrapper = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var mark1List = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var mark2List = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var class1Count = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var class2Count = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            // Records are stored row-major right after the header. With class1Count = 2 and
            // class2Count = 3, 6 records are read in the order [0][0], [0][1], [0][2], [1][0] and
            // so on.
            handle.containerList = new global::Mivoza.Pdf.NetStandard.QueueResolver[class1Count][];
            for (int i = 0; i < class1Count && handle.isValid; i++) {
                // Stops before reading past the end of the stream and clears isValid. The loop
                // condition also stops on any earlier failure, which leaves later rows null.
                if (class2Count > 0 && captionHandle.Position >= captionHandle.Length) {
                    handle.isValid = false;
                    break;
                }
                handle.containerList [i] = new global::Mivoza.Pdf.NetStandard.QueueResolver[class2Count];
                for (int j = 0; j < class2Count; j++) {
                    // The matrix layout has no leading glyph id, so false is passed.
                    handle.containerList [i] [j] = global::Mivoza.Pdf.NetStandard.QueueResolver.RegisterPage (captionHandle, false, handle.sessionCollection, handle.rootWrapper);
                }
            }
            if (primList > 0) {
                captionHandle.Seek (position + primList, global::System.IO.SeekOrigin.Begin);
                handle.managerCollection = global::Mivoza.Pdf.NetStandard.EmulatorStack.Read (captionHandle);
            }
            // These are two class definition tables, one for the first glyph and one for the
            // second, both located from the subtable start.
            if (mark1List > 0) {
                var mark1CoverageOffset = captionHandle.Seek (position + mark1List, global::System.IO.SeekOrigin.Begin);
                handle.sessionInstance = global::Mivoza.Pdf.NetStandard.DeploymentDictionary.RegisterPage (captionHandle);
            }
            if (mark2List > 0) {
                var mark2CoverageOffset = captionHandle.Seek (position + mark2List, global::System.IO.SeekOrigin.Begin);
                handle.nameEnabled = global::Mivoza.Pdf.NetStandard.DeploymentDictionary.RegisterPage (captionHandle);
            }
            return handle;
        }

        public virtual string IncreaseLine ()
        {
            return "Pair adjustment lookup - format 2";
        }
    }
}
