/*
 * Holds the shared state of contextual subtables and the factory that picks which one to build
 * from the format number. Subclasses read previousLock as their own first field and reach the
 * other lookups through RebuildDisk.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;


namespace Mivoza.Pdf.NetStandard {
    /// <summary>
    /// Base for contextual rule subtables. Read reads the format and builds the matching
    /// subclass.
    /// </summary>
    internal class MemoryConverter : ComponentSite {
        /// <summary>
        /// Format value, protected so that each subclass's Read can set it.
        /// </summary>
        protected ushort previousLock;
        /// <summary>
        /// Table whose lookup list the subclasses index into when applying substitution records;
        /// set by Read after the subclass is built.
        /// </summary>
        private SolutionSet variableMap;

        public MemoryConverter() {
        }

        internal ushort GenerateActivator {
            get {
                return previousLock;
            }
            set {
                previousLock = value;
            }
        }

        internal SolutionSet RebuildDisk {
            get {
                return variableMap;
            }
            set {
                variableMap = value;
            }
        }

        internal static MemoryConverter Read(Stream captionHandle, SolutionSet lastColor) {
            long lockVocab = captionHandle.Position;
            MemoryConverter lookup = null;
            bool isValid = true;
            ushort format = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref isValid);
            if (isValid) {
                // Rewinds over the format, so the subclass Read starts at the subtable start and
                // reads the format again itself.
                captionHandle.Seek(-2L, SeekOrigin.Current);
                switch (format) {
                    case 1:
                        lookup = OutlineLayout.Read(captionHandle);
                        break;
                    case 2:
                        lookup = MenuScope.Read(captionHandle);
                        break;
                    case 3:
                        lookup = AssistantManager.Read(captionHandle);
                        break;
                }
            }
            // An unknown format, or a failed read of the format, leaves lookup null, and null is
            // returned.
            if (lookup != null) {
                lookup.variableMap = lastColor;
            }
            return lookup;
        }

        internal override ushort[] SearchConnection(params ushort[] captionHandle) {
            // The base applies nothing and returns null; only the format subclasses produce
            // output.
            return null;
        }

        public virtual string IncreaseLine() {
            return "Context lookup";
        }
    }
}
