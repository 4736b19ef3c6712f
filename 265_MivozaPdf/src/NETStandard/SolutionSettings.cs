/*
 * Base and factory for chaining context subtables. Read peeks at the format word, rewinds two
 * bytes, and dispatches to ActionEventArgs for format 1, SymbolSettings for format 2 or StreamTree
 * for format 3. It then attaches the ConditionOptions argument so that nested substitution lookups
 * can be reached through RegisterPartition. An unknown format or a failed first read returns null.
 */
using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    internal class SolutionSettings : SolutionService
    {
        protected ushort rootLine;
        /// <summary>
        /// Source of the lookup list, RebuildDomain.ListStream, that the subclasses index when
        /// applying substitution pairs.
        /// </summary>
        private ConditionOptions reasonCount;

        public SolutionSettings()
        {

        }

        internal ushort DisposePartition
        {
            get
            {
                return this.rootLine;
            }
            set
            {
                this.rootLine = value;
            }
        }

        internal ConditionOptions RegisterPartition
        {
            get
            {
                return this.reasonCount;
            }
            set
            {
                this.reasonCount = value;
            }
        }

        internal static SolutionSettings Read(Stream addressPosition, ConditionOptions activeWrapper)
        {
            long addressQuery = addressPosition.Position;

            SolutionSettings instance = null;

            bool solutionActive = true;

            ushort format = OtfTable.ReadUInt16(addressPosition, ref solutionActive);
            if (solutionActive == true)
            {
                // The rewind lets the subclass reader reread the format and use this position as
                // the base for its offsets.
                addressPosition.Seek(-2, SeekOrigin.Current);

                switch (format)
                {
                    case 1:
                        instance = ActionEventArgs.Read(addressPosition);
                        break;

                    case 2:
                        instance = SymbolSettings.Read(addressPosition);
                        break;

                    case 3:
                        instance = StreamTree.Read(addressPosition);
                        break;

                    default:
                        break;
                }
            }

            // The options are attached only when a subtable was actually built.
            if (instance != null)
            {
                instance.reasonCount = activeWrapper;
            }

            return instance;
        }
        
        /// <summary>
        /// The base form matches nothing and returns null; each format subclass overrides it with
        /// its own matching.
        /// </summary>
        internal override ushort[] ConnectPane(params ushort[] addressPosition)
        {
            return null;
        }
        
        public virtual string GetLookupDescription()
        {
            return "Chaining context lookup";
        }
    }
}
