/*
 * Reads one contextual rule from the current stream position: the input glyph count, the record
 * count, the input sequence, then the records. Both counts come before both arrays, whereas the
 * chaining rules here put each count directly before its array.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard {
    internal class NetworkManager : Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable {
        private ushort firstContainer;
        private ushort[] currentUserData;
        private ushort[] lockHeader;

        public NetworkManager() {
        }

        internal ushort[] GenerateImage {
            get {
                return currentUserData;
            }
        }

        internal ushort[] PublishOptions {
            get {
                return lockHeader;
            }
        }

        internal static NetworkManager Read(Stream captionHandle) {
            NetworkManager rule = new NetworkManager();
            rule.firstContainer = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref rule.isValid);
            ushort recordCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref rule.isValid);
            // The count includes the first input glyph, which the array omits, so a count of 4
            // reads 3 values and 0 yields an empty array.
            rule.currentUserData = new ushort[(int)(rule.firstContainer > 0 ? rule.firstContainer - 1 : 0)];
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, rule.currentUserData, ref rule.isValid);
            // Records are pairs of position and lookup index, so the array holds twice the record
            // count.
            rule.lockHeader = new ushort[(int)(recordCount * (ushort)2)];
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, rule.lockHeader, ref rule.isValid);
            return rule;
        }
    }
}
