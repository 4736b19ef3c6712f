/*
 * Holds four independent values, an int, a 16-bit unsigned value and two bytes, behind plain
 * get/set properties. Nothing is validated or derived, so each property returns exactly what was
 * last assigned, and a new instance starts with all four at zero.
 */
namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Represents a data processing events values.
    /// </summary>
    internal class PackageEventArgs
    {
        /// <summary>
        /// Backing field for IntegerValue; it stays zero until the setter runs.
        /// </summary>
        private int integerValue;

        private ushort shortValue;

        /// <summary>
        /// Backing fields for the two byte properties. Each is independent of the other and of
        /// ShortValue, so setting one never changes another.
        /// </summary>
        private byte firstByteValue;

        private byte secondByteValue;

        /// <summary>
        /// Creates a new instance of the <see cref="PackageEventArgs"/> class.
        /// </summary>
        internal PackageEventArgs()
        {
        }

        /// <summary>
        /// Gets or sets the integer value.
        /// </summary>
        internal int IntegerValue
        {
            get
            {
                return this.integerValue;
            }
            set
            {
                this.integerValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the 16-bit value.
        /// </summary>
        internal ushort ShortValue
        {
            get
            {
                return this.shortValue;
            }
            set
            {
                this.shortValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the first byte value.
        /// </summary>
        internal byte FirstByteValue
        {
            get
            {
                return this.firstByteValue;
            }
            set
            {
                this.firstByteValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the second byte value.
        /// </summary>
        internal byte SecondByteValue
        {
            get
            {
                return this.secondByteValue;
            }
            set
            {
                this.secondByteValue = value;
            }
        }
    }
}
