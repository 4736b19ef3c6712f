/*
 * Reads one chaining context rule in the form the class-based chaining lookup matches: backtrack
 * classes, input classes after the first glyph, lookahead classes, then substitution records.
 * Reading starts at the stream's current position, so the caller seeks to the rule first. Each
 * count directly precedes its array.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
    internal class TextFileCollection : Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable {
        /// <summary>
        /// Backtrack values, compared from the glyph before the run going leftward.
        /// </summary>
        private ushort[] lockCount;
        /// <summary>
        /// Stored input count, one more than the length of currentUserData.
        /// </summary>
        private ushort firstContainer;
        private ushort[] currentUserData;
        private ushort[] userDataEnabled;
        private ushort[] lockHeader;

        public TextFileCollection() {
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

        internal static TextFileCollection Read(Stream captionHandle) {
            TextFileCollection rule = new TextFileCollection();
            ushort backtrackCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref rule.isValid);
            rule.lockCount = new ushort[(int)backtrackCount];
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, rule.lockCount, ref rule.isValid);
            rule.firstContainer = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref rule.isValid);
            // A count of 3 reads 2 values, because the first glyph is matched by choosing the rule
            // set; a count of 0 gives an empty array.
            rule.currentUserData = new ushort[(int)(rule.firstContainer > 0 ? rule.firstContainer - 1 : 0)];
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, rule.currentUserData, ref rule.isValid);
            ushort lookaheadCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref rule.isValid);
            rule.userDataEnabled = new ushort[(int)lookaheadCount];
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, rule.userDataEnabled, ref rule.isValid);
            ushort recordCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref rule.isValid);
            // Pairs of position and lookup index, so the array is twice the record count; the
            // product is computed in int.
            rule.lockHeader = new ushort[(int)(recordCount * (ushort)2)];
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, rule.lockHeader, ref rule.isValid);
            return rule;
        }
    }
}
