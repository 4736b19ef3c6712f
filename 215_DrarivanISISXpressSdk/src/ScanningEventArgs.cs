using System;


namespace Drarivan.ISISXpressSdk
{
    /// <summary>
    /// Allows the calling program to respond to events as reported by the <see cref="Scanner.Scanning">Scanning</see> event.
    /// </summary>
    /// <remarks>Contains the <see cref="PageNumber">PageNumber</see> of the page being scanned.
    /// </remarks>
    public class ScanningEventArgs : EventArgs
    {
        #region "Constructor"

        // Constructor
        public ScanningEventArgs()
        {
        }
        #endregion "Constructor"
    
        #region "public properties"
        
        private int lclPageNumber;
        /// <summary>
        /// Sets or gets the page being scanned by Scanner.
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
