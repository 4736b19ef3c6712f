/*
 * Base for the three context substitution formats and the entry point that picks one of them. Read
 * reads the format, steps back over it, and hands the stream to that format's reader. It then
 * stores the lookup context in RegisterPartition, which the subclasses' ApplyLookup uses to reach
 * nested lookups by index.
 */
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    using Pdf.Graphics.Fonts.Otf;

    /// <summary>
    /// Base class for tables that represent a particular type of a context lookup.
    /// </summary>
    internal class TextFileSet : SolutionService
    {
        #region Private Fields

        /// <summary>
        /// Set by Read after the subclass reader returns. A TextFileSet built any other way keeps
        /// it null until RegisterPartition is assigned.
        /// </summary>
        private ConditionOptions reasonCount;
        /// <summary>
        /// Protected so that each format's Read can store the format value it reads.
        /// </summary>
        protected ushort rootLine;

        #endregion

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        public TextFileSet()
        {
        }

        #endregion

        #region Internal properties

        internal ushort DisposePartition
        {
            get { return rootLine; }
            set { rootLine = value; }
        }

        internal ConditionOptions RegisterPartition
        {
            get { return reasonCount; }
            set { reasonCount = value; }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Read the table and move forward the data offset.
        /// This is an abstract base method that needs to be overridden by a child to load particular table type.
        /// </summary>
        /// <param name="addressPosition">Stream from where the data needs to be loaded.</param>
        /// <param name="activeWrapper">Lookup table</param>
        internal static TextFileSet Read(Stream addressPosition, ConditionOptions activeWrapper)
        {
            long startPos = addressPosition.Position;
            TextFileSet node = null;
            bool formatValid = true;

            // Read format.
            ushort format = ReadUInt16(addressPosition, ref formatValid);

            // If reading the format fails, nothing is rewound and null is returned.
            if (formatValid)
            {
                // We have type, go back 2 bytes.
                long newPos = addressPosition.Seek(-2, SeekOrigin.Current);

                // Formats other than 1 to 3 leave node null, and the caller stores that null.
                switch (format)
                {
                    case 1:
                        node = OptionsLayout.Read(addressPosition);
                        break;

                    case 2:
                        node = SolutionConverter.Read(addressPosition);
                        break;

                    case 3:
                        node = XmlFileLoader.Read(addressPosition);
                        break;
                }
            }

            // The subclass readers take only the stream, so the context is attached here
            // afterwards. Without it, ApplyLookup would throw a NullReferenceException when it
            // dereferences RegisterPartition.
            if (node != null)
            {
                node.reasonCount = activeWrapper;
            }

            return node;
        }

        /// <summary>
        /// Process substitution method for a particular type of context table.
        /// This is an abstract base method that needs to be overridden by a child to load particular table type.
        /// </summary>
        /// <param name="addressPosition">Characters to be processed.</param>
        internal override ushort[] ConnectPane(params ushort[] addressPosition)
        {
            return null;
        }

        /// <summary>
        /// Returns string identifying the type of this lookup.
        /// </summary>
        /// <returns>A string that identifies the type of this lookup.</returns>
        public virtual string GetLookupDescription()
        {
            return "Context lookup";
        }

        #endregion
    }
}
