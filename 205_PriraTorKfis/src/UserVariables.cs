using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Kfis
{
    /// <summary>
    /// Base class for <see cref="KfiGlobalVariables"/> and <see cref="KfiBatchVariables"/>
    /// </summary>
    public abstract class UserVariables
    {
        /// <summary>
        /// Lazy, so the array is only allocated on the first read or write.
        /// </summary>
        private Lazy<string[]> _innerList;

        public UserVariables(int count)
        {
            InitialiseList(count);
        }

        [MemberNotNull(nameof(_innerList))]
        private void InitialiseList(int count)
        {
            _innerList = new Lazy<string[]>(() => new string[count]);
        }

        /// <summary>
        /// Returns a variable 
        /// </summary>
        /// <param name="number">1-based number</param>
        /// <returns></returns>
        public string ReadValue(int number)
        {
            // Valid numbers run from 1 to count. 0 or above count throws IndexOutOfRangeException.
            // Unwritten variables read as null.
            return _innerList.Value[number - 1];
        }

        /// <summary>
        /// Sets a variable 
        /// </summary>
        /// <param name="number">1-based number</param>
        /// <param name="value"></param>
        public void WriteValue(int number, string value)
        {
            _innerList.Value[number - 1] = value;
        }

        /// <summary>
        /// Clears the variable values but retains the number of variables
        /// </summary>
        public void ClearValues()
        {
            // Swaps in a new lazy array of the same length instead of clearing in place. If
            // nothing was created, there is nothing to clear.
            if(_innerList.IsValueCreated)
            {
                InitialiseList(_innerList.Value.Length);
            }
        }
    }
}
