using System;


namespace Drarivan.ISISXpressSdk
{
    /// <summary>
    /// Allows the calling program to respond to events as reported by the <see cref="Scanner.Scanned">Scanned</see> event.
    /// </summary>
    /// <remarks>Contains the <see cref="PageNumber">PageNumber</see> of the page just scanned.
    /// </remarks>
    public class ScannedEventArgs : EventArgs
    {
        #region "Constructor"
        /// <summary>
        /// Constructor
        /// </summary>
        public ScannedEventArgs()
        {
        }
        #endregion "Constructor"
    
        #region "public properties"
        
        /// <summary>
        /// The page number is stored exactly as set, with no validation.
        /// </summary>
        private int lclPageNumber;

        /// <summary> 
        /// Sets or gets the page just scanned by Scanner.
        /// </summary>
        public int PageNumber
        {
            get
            {
                return lclPageNumber;
            }
            set
            {
                lclPageNumber = value;
            }
        }
        #endregion "public properties"
    }
}
