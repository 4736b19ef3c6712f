/*
 * Reads a subtable that only points at another one. It reads a header made of a skipped value, a
 * lookup type and a 32-bit offset, seeks to that offset and dispatches to the reader for the type.
 * The caller receives the inner subtable plus the type through the out parameter, so this class is
 * never returned itself.
 */
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    using Pdf.Graphics.Fonts.Otf;

    /// <summary>
    /// The extension substitution subtable is a wrapper for another subtable.
    /// </summary>
    internal class DeploymentStream : SolutionService
    {
        #region Construction

        /// <summary>
        /// Construct the table object.
        /// </summary>
        public DeploymentStream()
        {
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Initialize lookup extension substitution subtable and check whether the table is properly loaded.
        /// </summary>
        /// <param name="addressPosition">Stream from where the data needs to be loaded.</param>
        /// <param name="activeWrapper">Lookup table</param>
        /// <param name="activeSyncObject">Format</param>
        /// <returns>Loaded single extension substitution subtable.</returns>
        internal static SolutionService Read(Stream addressPosition, ConditionOptions activeWrapper, 
                                                      out ushort activeSyncObject)
        {
            // The 32-bit offset is measured from here, the start of this subtable, not from the
            // start of the lookup.
            long startPos = addressPosition.Position;

            // A local flag collects the read status because this method creates no node whose
            // isValid could hold it.
            bool useTemp = true;
            // The first ushort is read only to move past it.
            ReadUInt16(addressPosition, ref useTemp);

            //Read the lookup type.
            activeSyncObject = ReadUInt16(addressPosition, ref useTemp);

            //Load offset to the function lookup table, from beginning of SubTable.  
            uint lookupTableOffset = ReadUInt32(addressPosition, ref useTemp);

            //return to the beginning of the lookup offset and read the table.
            long newPos = addressPosition.Seek(startPos + lookupTableOffset, SeekOrigin.Begin);

            // Types 1 to 6 get their readers, and the two context types also receive activeWrapper
            // for their nested lookups. Types 7, 8 and any other value return null, so the
            // caller's slot stays empty.
            switch (activeSyncObject)
            {
                case 1:
                    return DialogSettings.Read(addressPosition);

                case 2:
                    return FormSet.Read(addressPosition);

                case 3:
                    return PcitureInvoker.Read(addressPosition);

                case 4:
                    return DockingPaneEventArgs.Read(addressPosition);

                case 5:
                    return TextFileSet.Read(addressPosition, activeWrapper);

                case 6:
                    return SolutionSettings.Read(addressPosition, activeWrapper);

                case 7:
                    return null;

                case 8:
                    return null;
            }

            return null;
        }

        /// <summary>
        /// Returns string identifying the type of this lookup.
        /// </summary>
        /// <returns>A string that identifies the type of this lookup.</returns>
        public virtual string GetLookupDescription()
        {
            return "Extension substitution lookup";
        }

        #endregion
    }
}
