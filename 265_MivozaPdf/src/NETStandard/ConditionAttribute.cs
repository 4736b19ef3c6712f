/*
 * Reads a lookup table whose subtables all share one type code. The header is parsed first, which
 * sets the offsets in address and the code in nodeList. Each offset is then resolved against the
 * table start, and the subtable is parsed by the reader that the code selects. The results are
 * kept in namePosition, which ChangeTextFile exposes. Types 7 to 9 also receive the ToolboxQueue
 * argument.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// The <see cref="ConditionAttribute" /> class.
    /// Unknown lookup type
    /// </summary>
    internal class ConditionAttribute : FunctionTable
    {
        /// <summary>
        /// Defines the namePosition
        /// </summary>
        private DriveEditor[] namePosition;

        internal ConditionAttribute()
        {

        }

        /// <summary>
        /// Gets the ChangeTextFile
        /// </summary>
        internal DriveEditor[] ChangeTextFile { get { return namePosition; } }

        /// <summary>
        /// activeWrapper is the table length: when it is positive, IsValid records whether the
        /// table fits in the stream. For example, with Current 100, activeWrapper 50 and stream
        /// length 140, 150 exceeds 140, so IsValid becomes false.
        /// </summary>
        internal static ConditionAttribute Read(Stream addressPosition, int activeWrapper, ToolboxQueue activeSyncObject)
        {
            /// <summary>
            /// Defines the Current
            /// </summary>
            long Current = addressPosition.Position;
            ConditionAttribute namesHeader = new ConditionAttribute();
            if (activeWrapper > 0)
            {
                namesHeader.IsValid = Current + activeWrapper <= addressPosition.Length;
            }


            // Must run before the array below, because that array is sized from
            // namesHeader.address.
            FunctionTable.TestSymbol(namesHeader, addressPosition);

            namesHeader.namePosition = new DriveEditor[namesHeader.address.Length];

            // Offsets are relative to the table start, so Current 200 with offset 12 seeks to 212.
            for (int activeProcess = 0; activeProcess < namesHeader.address.Length; activeProcess++)
            {
                /// <summary>
                /// Defines the handlerTimer
                /// </summary>
                long handlerTimer = addressPosition.Seek(Current + namesHeader.address[activeProcess], SeekOrigin.Begin);
                /// <summary>
                /// Defines the mask
                /// </summary>
                ushort mask = namesHeader.nodeList;
                // The same code applies to every subtable here, and any code outside 1 to 9 leaves
                // that entry null.
                switch (mask)
                {
                    case 1:
                        namesHeader.namePosition[activeProcess] = DialogSet.Read(addressPosition);
                        break;
                    case 2:
                        namesHeader.namePosition[activeProcess] = AssemblyInvoker.Read(addressPosition);
                        break;
                    case 3:
                        namesHeader.namePosition[activeProcess] = ActionStream.Read(addressPosition);
                        break;
                    case 4:
                        namesHeader.namePosition[activeProcess] = ViewCollection.Read(addressPosition);
                        break;
                    case 5:
                        namesHeader.namePosition[activeProcess] = ReferenceStream.Read(addressPosition);
                        break;
                    case 6:
                        namesHeader.namePosition[activeProcess] = FormLoader.Read(addressPosition);
                        break;
                    case 7:
                        namesHeader.namePosition[activeProcess] = DomainProvider.Read(addressPosition, activeSyncObject);
                        break;
                    case 8:
                        namesHeader.namePosition[activeProcess] = ComponentLayout.SelectNode(addressPosition, activeSyncObject);
                        break;
                    case 9:
                        /// <summary>
                        /// Defines the activeSyncObject1
                        /// </summary>
                        ushort activeSyncObject1;
                        // The subtable type that the extension header reports is received but not
                        // used here.
                        namesHeader.namePosition[activeProcess] = TreeNode.Read(addressPosition, activeSyncObject, out activeSyncObject1);
                        break;
                }
            }

            return namesHeader;
        }

        public virtual string GetLookupDescription()
        {
            return "Unknown lookup type";
        }
    }
}
