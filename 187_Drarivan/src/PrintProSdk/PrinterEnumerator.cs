using System;
using System.Collections;
using System.Collections.Generic;

namespace Drarivan.PrintProSdk
{    
    /// <summary>
    /// Implements an enumerator class.
    /// </summary>
	public class PrinterEnumerator : IEnumerator,IEnumerator<Printer>, IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Drarivan.PrintProSdk.PrinterEnumerator"/> class.
		/// </summary>
		/// <param name="printerCollection">The PrinterCollection to enumerate</param>
		internal PrinterEnumerator(PrinterCollection printerCollection)
		{
			// The enumerator keeps no snapshot; each step reads the live collection, so printers
			// added or removed during enumeration change what is seen.
			_printerCollection = printerCollection;
		}

		#region Private Fields
		private PrinterCollection _printerCollection;
		/// <summary>
		/// Minus one marks the position before the first item, and also after the end, since
		/// MoveNext resets to it.
		/// </summary>
		private int _index = -1;
        #endregion Private Fields

        #region Public Properties
        /// <summary>
        /// Gets the Printer at the current index.
        /// </summary>
        public Printer Current
		{
			get
            {
                if (_index == -1)
                {
                    throw new InvalidOperationException(Resources.MoveNextMustBeCalledFirst);
                }
                else
                {
                    // Each read of Current builds a new Printer through the indexer, which throws
                    // ArgumentOutOfRangeException if the printer list has shrunk since MoveNext.
                    return _printerCollection[_index];
                }
            }
		}

        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Sets the enumerator to the next item in the collection.
        /// </summary>
        /// <returns>
        /// true if Current is valid; otherwise, false.
        /// </returns>
        public bool MoveNext()
		{
			_index++;
			// Count queries the worker again on every step, so the end is checked against the
			// current number of printers.
			if (_index < _printerCollection.Count)
			{
				return true;
			}
			else
			{
				// Going back to minus one after the end means a further MoveNext starts over from
				// the first printer instead of staying at the end, and Current throws until then.
				_index = -1;
				return false;
			}
		}

        /// <summary>
        /// Performs application-defined work associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>		
        public void Dispose()
		{
		}
        #endregion Public Methods

        #region Protected Methods
        /// <summary>
        /// Performs application-defined work associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">True if the print objects shall be disposed.</param>
        protected void Dispose(bool disposing)
		{
		}
		#endregion Protected Methods

		#region Base Class Overrides

		#region IEnumerator Members

		/// <summary>
		/// Resets the enumerator. 
		/// </summary>
		public void Reset()
		{
			_index = -1;
		}

		#region IEnumerator Members

		/// <summary>
		/// Same rule as the typed Current: it throws before the first MoveNext or after the end,
		/// and returns a new Printer on each read.
		/// </summary>
		object IEnumerator.Current
		{
			get 
			{
				if (_index == -1)
				{
					throw new InvalidOperationException(Resources.MoveNextMustBeCalledFirst);
				}
				else
				{
					return _printerCollection[_index];
				}				
			}
		}
		

		#endregion
		#endregion

		#endregion Base Class Overrides
    }
}
