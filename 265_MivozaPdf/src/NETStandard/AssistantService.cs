/*
 * Reads one lookup from the stream and runs its subtables over glyphs. Read records the start
 * position and calls TestSymbol. It then seeks to each offset in node.address and builds the
 * SolutionService subclass that matches the lookup type. DisableReference and ConnectPane pass a
 * glyph or a glyph array through every loaded subtable in order, each one taking the previous
 * one's output. GetLookupDescription names the type.
 */
using System;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    using Pdf.Graphics.Fonts.Otf;

    /// <summary>
    /// Base class for tables with lookups. Accommodates specific loading function for particular type of lookup.
    /// </summary>
    internal class AssistantService : FunctionTable
    {
        #region Private Fields

        /// <summary>
        /// Holds one entry per subtable offset. An entry stays null when its type has no reader,
        /// and both processing loops skip nulls.
        /// </summary>
        private SolutionService[] namePosition;

        #endregion

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        internal AssistantService()
        {
        }

        #endregion

        #region Internal properties

        internal SolutionService[] ChangeTextFile
        {
            get { return namePosition; }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// activeWrapper is a byte length; when it is positive it only sets IsValid to whether the
        /// lookup fits in the stream, and reading goes on either way. activeSyncObject is passed to
        /// the context readers, which store it as RegisterPartition so their ApplyLookup can reach
        /// other lookups by index.
        /// </summary>
        internal static AssistantService Read(Stream addressPosition, int activeWrapper,
                                                        ConditionOptions activeSyncObject)
        {
            // Subtable offsets are relative to this position, so it must be taken before anything
            // is read.
            long startPos = addressPosition.Position;
            AssistantService node = new AssistantService();

            if (((int)activeWrapper) > 0)
            {
                node.IsValid = startPos + activeWrapper <= addressPosition.Length;
            }

            TestSymbol(node, addressPosition);

            node.namePosition = new SolutionService[node.address.Length];

            for (int i = 0; i < node.address.Length; i++)
            {
                // Each offset is added to the lookup start, e.g. start 1000 and offset 12 seek to
                // 1012, where the subtable reader begins.
                long newPos = addressPosition.Seek(startPos + node.address[i], SeekOrigin.Begin);

                // The type comes from node.nodeList, so every subtable of this lookup is read with
                // the same reader. Type 8 and unknown types leave the entry null.
                ushort activeValue = node.nodeList;
                switch (activeValue)
                {
                    case 1:
                        node.namePosition[i] = DialogSettings.Read(addressPosition);
                        break;

                    case 2:
                        node.namePosition[i] = FormSet.Read(addressPosition);
                        break;

                    case 3:
                        node.namePosition[i] = PcitureInvoker.Read(addressPosition);
                        break;

                    case 4:
                        node.namePosition[i] = DockingPaneEventArgs.Read(addressPosition);
                        break;

                    case 5:
                        node.namePosition[i] = TextFileSet.Read(addressPosition, activeSyncObject);
                        break;

                    case 6:
                        node.namePosition[i] = SolutionSettings.Read(addressPosition, activeSyncObject);
                        break;

                    case 7:
                        // Only the wrapped subtable is kept; the type that DeploymentStream
                        // reports is discarded.
                        ushort tempNextGlyph;
                        node.namePosition[i] = DeploymentStream.Read(addressPosition, activeSyncObject, out tempNextGlyph);
                        break;

                    case 8:
                        break;
                }
            }

            return node;
        }

        /// <summary>
        /// Passes one glyph through each non-null subtable in array order, feeding each result into
        /// the next. With no subtables the input comes back unchanged.
        /// </summary>
        internal int DisableReference(int addressPosition)
        {
            int result = addressPosition;

            for (int i = 0; i < namePosition.Length; i++)
            {
                if (namePosition[i] != null)
                    result = namePosition[i].DisableReference(result);
            }

            return result;
        }

        /// <summary>
        /// Process the GSUB lookups.
        /// </summary>
        /// <param name="addressPosition">Characters to be processed.</param>
        /// <returns>Processed glyph string.</returns>
        internal ushort[] ConnectPane(ushort[] addressPosition)
        {
            // Chains whole arrays the same way as DisableReference. A subtable may change the
            // length, e.g. a multiple substitution can turn 3 glyphs into 4, and the next subtable
            // sees the new array.
            ushort[] result = addressPosition;

            for (int i = 0; i < namePosition.Length; i++)
            {
                if (namePosition[i] != null)
                    result = namePosition[i].ConnectPane(result);
            }

            return result;
        }

        public virtual string GetLookupDescription()
        {
            string typeName = "Unknown lookup type";
            // Values outside 1 to 8 keep the fallback text.
            switch (nodeList)
            {
                case 1:
                    typeName = "Single";
                    break;
                case 2:
                    typeName = "Multiple";
                    break;
                case 3:
                    typeName = "Alternate";
                    break;
                case 4:
                    typeName = "Ligature";
                    break;
                case 5:
                    typeName = "Context";
                    break;
                case 6:
                    typeName = "ChainingContext";
                    break;
                case 7:
                    typeName = "ExtensionSubstitution";
                    break;
                case 8:
                    typeName = "ReverseChainingContextSingle";
                    break;
            }
            return typeName;
        }

        #endregion
    }
}
