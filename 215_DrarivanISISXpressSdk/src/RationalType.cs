namespace Drarivan.ISISXpressSdk
{
    /// <summary>
    /// Defines a rational number.
    /// </summary>
    /// <remarks>Data type conforming to C# convention.</remarks>
    public class RationalType
    {
        #region "properties"
        /// <summary>
        /// Numerator and denominator are kept separately and never reduced. The value equals
        /// Numerator / Denominator; for example, 3/2 means 1.5.
        /// </summary>
        private long lclNumerator;
        /// <summary>
        /// Sets and gets the numerator.
        /// </summary>
        public long Numerator
        {
            get
            {
                return lclNumerator;
            }
            set
            {
                lclNumerator = value;
            }
        }

        /// <summary>
        /// Nothing stops the denominator from being zero, and the default constructor creates 0/0,
        /// so callers must check before they divide.
        /// </summary>
        private long lclDenominator;
        /// <summary>
        /// Sets and gets the denominator.
        /// </summary>
        public long Denominator
        {
            get
            {
                return lclDenominator;
            }
            set
            {
                lclDenominator = value;
            }
        }
        #endregion

        #region "Constructors"
        /// <summary>
        /// Called when a new object is constructed.
        /// </summary>
        public RationalType()
        {
            // The default value is 0/0, which is not a usable number by itself.
            Numerator = 0;
            Denominator = 0;
        }

        /// <summary>
        /// Called when a new object is constructed.
        /// </summary>
        public RationalType(long numerator, long denominator)
        {
            Numerator = numerator;
            Denominator = denominator;
        }
        #endregion
    }
}
