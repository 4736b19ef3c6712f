using System;


namespace Drarivan.ISISXpressSdk
{
    /// <summary>
	/// Allows the calling program to respond to events related to progress in the scanning process as reported by the <see cref="Drarivan.ISISXpressSdk.Scanner.Progress">Progress</see> event.
	/// </summary>
	/// <remarks>This class is not useful at design time. It provides a way to e.g. 
	/// synchronize display to real time actions of the scanner
	/// object.
	/// </remarks>
	public class ProgressEventArgs : EventArgs
	{
		#region "Constructor"
        /// <summary>
		/// Constructor
		/// </summary>
		public ProgressEventArgs()
		{
		}
		#endregion "Constructor"
    
        #region "public properties"
    
        /// <summary>
        /// This is a plain field with no range check; nothing here keeps the value between 0 and
        /// 100.
        /// </summary>
        private int lclPercent;
        /// <summary>
		/// Sets or gets the percentage of progress.
		/// </summary>
		public int Percent
		{
			get
			{
				return lclPercent;
			}
			set
			{
				lclPercent = value;
			}
		}
        #endregion "public properties"
    }
}
