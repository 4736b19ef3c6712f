/*
 * Reads one chaining context rule from the current stream position: backtrack, input and lookahead
 * sequences, then substitution records, each preceded by its count. Read keeps no base position,
 * so the caller must seek to the rule first. Read only fills the arrays the getters expose; no
 * matching happens here.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard {
    internal class DirectoryInfo : Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable {
        private ushort[] lockCount;
        private ushort firstContainer;
        private ushort[] currentUserData;
        private ushort[] userDataEnabled;
        private ushort[] lockHeader;

        public DirectoryInfo() {
        }

        internal ushort[] PrintReference {
            get {
                return lockCount;
            }
        }

        internal ushort[] GenerateImage {
            get {
                return currentUserData;
            }
        }

        internal ushort[] ExtractEmulator {
            get {
                return userDataEnabled;
            }
        }

        internal ushort[] PublishOptions {
            get {
                return lockHeader;
            }
        }

        internal static DirectoryInfo Read(Stream captionHandle) {
            DirectoryInfo rule = new DirectoryInfo();
            ushort backtrackCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref rule.isValid);
            rule.lockCount = new ushort[(int)backtrackCount];
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, rule.lockCount, ref rule.isValid);
            rule.firstContainer = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref rule.isValid);
            // The stored input count includes the first glyph, which is not in the array, so a
            // count of 3 reads 2 values. A count of 0 gives an empty array instead of a length of
            // -1.
            rule.currentUserData = new ushort[(int)(rule.firstContainer > 0 ? rule.firstContainer - 1 : 0)];
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, rule.currentUserData, ref rule.isValid);
            ushort lookaheadCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref rule.isValid);
            rule.userDataEnabled = new ushort[(int)lookaheadCount];
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, rule.userDataEnabled, ref rule.isValid);
            ushort recordCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref rule.isValid);
            // Records are stored as pairs of position and lookup index, hence twice the count; the
            // product is computed in int and cannot wrap.
            rule.lockHeader = new ushort[(int)(recordCount * (ushort)2)];
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, rule.lockHeader, ref rule.isValid);
            return rule;
        }
    }
}
