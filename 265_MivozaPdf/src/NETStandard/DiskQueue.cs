/*
 * Reads a subtable that maps each covered glyph to a set of alternate glyph ids and applies it by
 * substituting the first alternate. RegisterPage reads the format, the coverage offset, the set
 * count and the set offsets, then seeks to the coverage and to each set relative to the subtable
 * start. SearchConnection uses the coverage to turn a glyph into a set index and picks element 0
 * of that set. IconService is the common base for chaining lookups: its RegisterPage reads a
 * format number, hands the stream to the matching format reader and then attaches the shared
 * SolutionSet.
 */
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard
{
    internal class DiskQueue : ComponentSite
    {
        private ushort previousLock;
        private ushort propStoreToken;
        private EmulatorStack managerCollection;
        /// <summary>
        /// Holds one array of glyph ids per alternate set, in the order of the set offsets, so a
        /// coverage index selects its set directly.
        /// </summary>
        private ushort[][] categoryInitialized;

        public DiskQueue ()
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

        internal ushort JoinLine {
            get {
                return propStoreToken;
            }
            set {
                propStoreToken = (ushort)value;
            }
        }

        internal EmulatorStack ProcessMenu {
            get {
                return managerCollection;
            }
            set {
                managerCollection = (EmulatorStack)value;
            }
        }

        internal ushort[][] UnregisterTreeNode {
            get {
                return categoryInitialized;
            }
            set {
                categoryInitialized = (ushort[][])value;
            }
        }

        internal static DiskQueue RegisterPage (global::System.IO.Stream captionHandle)
        {
            var position = captionHandle.Position;
            var handle = new DiskQueue ();
            handle.previousLock = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            handle.propStoreToken = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            // count sizes both the offset array and categoryInitialized, which keeps the two
            // index-aligned.
            var count = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var setOffsets = new global::System.UInt16[count];
            global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array (captionHandle, setOffsets, ref handle.isValid);

            if (handle.propStoreToken > 0) {
                captionHandle.Seek (position + handle.propStoreToken, global::System.IO.SeekOrigin.Begin);
                handle.managerCollection = global::Mivoza.Pdf.NetStandard.EmulatorStack.Read (captionHandle);
            }
            handle.categoryInitialized = new ushort[count][];
            for (int i = 0; i < count; i++) {
                // Set offsets are relative to the subtable start captured above; each set is a
                // glyph count followed by that many ids.
                var setOffset = captionHandle.Seek (position + setOffsets [i], global::System.IO.SeekOrigin.Begin);
                var glyphCount = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
                handle.categoryInitialized [i] = new global::System.UInt16[glyphCount];
                global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array (captionHandle, handle.categoryInitialized [i], ref handle.isValid);
            }
            return handle;
        }

        /// <summary>
        /// Returns a new array of the same length when coverage is loaded; otherwise it returns the
        /// input array itself, unchanged.
        /// </summary>
        internal override ushort[] SearchConnection (params ushort[] captionHandle)
        {
            var ids = new List<ushort> (captionHandle.Length);

            if (managerCollection != null) {
                for (int i = 0; i < captionHandle.Length; i++) {
                    var index = managerCollection.InsertToolbox (captionHandle [i]);
                    // Glyphs outside the coverage, and glyphs whose set is missing or empty, pass
                    // through. Example: input [10, 20], with 20 at coverage index 1 and set 1 =
                    // [55, 56], yields [10, 55].
                    if (index >= 0 && index < categoryInitialized.Length && categoryInitialized [index].Length > 0) {
                        ids.Add (categoryInitialized [index] [0]);
                    } else {
                        ids.Add (captionHandle [i]);
                    }
                }
                captionHandle = ids.ToArray ();
            }
            return captionHandle;
        }

        public virtual string IncreaseLine ()
        {
            return "Alternate lookup";
        }
    }

    internal class IconService : ComponentSite
    {
        protected ushort previousLock;
        /// <summary>
        /// The lookup collection this subtable belongs to. It is attached after parsing so that
        /// chained records can reach other lookups by index.
        /// </summary>
        private SolutionSet variableMap;

        public IconService ()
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

        internal SolutionSet RebuildDisk {
            get {
                return variableMap;
            }
            set {
                variableMap = (SolutionSet)value;
            }
        }

        internal static IconService RegisterPage (global::System.IO.Stream captionHandle, SolutionSet lastColor)
        {
            var position = captionHandle.Position;
            IconService Updates = null;
            bool validPos = true;
            var format = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref validPos);
            if (validPos) {
                // Steps back over the format field so that each format-specific reader starts at
                // the subtable start and reads the format itself.
                var jumpBackPos = captionHandle.Seek (-2, global::System.IO.SeekOrigin.Current);
                // An unknown format leaves the result null, and null is returned without attaching
                // lastColor.
                switch (format) {
                case 1:
                    Updates = global::Mivoza.Pdf.NetStandard.ProcessToken.EnableBookmark (captionHandle);
                    break;
                case 2:
                    Updates = global::Mivoza.Pdf.NetStandard.NodeLayout.Read (captionHandle);
                    break;
                case 3:
                    Updates = global::Mivoza.Pdf.NetStandard.RegistryAttribute.Read (captionHandle);
                    break;
                }
            }
            if (Updates != null) {
                Updates.variableMap = lastColor;
            }
            return Updates;
        }

        internal override ushort[] SearchConnection (params ushort[] captionHandle)
        {
            // The base has no substitution logic and returns null; only derived formats that
            // override this produce output.
            return null;
        }

        public virtual string IncreaseLine ()
        {
            return "Chaining context lookup";
        }
    }
}
