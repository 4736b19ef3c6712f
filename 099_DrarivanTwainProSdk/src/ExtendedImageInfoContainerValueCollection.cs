using System;

using System.Collections;

using System.ComponentModel;




namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// A collection of image information values
	/// </summary>
	public class ExtendedImageInfoContainerValueCollection : System.Collections.CollectionBase 
	{
		/// <summary>
		/// Initializes a new instance of the 'ExtendedImageInfoContainerValueCollection' class.
		/// </summary>
		internal ExtendedImageInfoContainerValueCollection () 
		{ 
		}
       

		/// <summary>
		/// Gets or sets the element at the given index.
		/// </summary>
		/// <param name="index">The index of the element to be returned.</param>
		/// <returns>A extended info container value.</returns>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)] 
		[System.ComponentModel.Description("Gets or sets the element at the given index.")] 
		public Drarivan.TwainProSdk.ExtendedImageInfoContainerValue this[int index] 
		{
			// The cast throws InvalidCastException if something other than this value type was
			// stored through the base list.
			get { return((Drarivan.TwainProSdk.ExtendedImageInfoContainerValue)List[index]); }
			set { List[index] = value; }
		} // end of this

       
		/// <summary>
		/// Adds a value.
		/// </summary>
		/// <param name="value">The extended image info container value to be added.</param>
		/// <returns>Integer index if the item was added.</returns>
		public int Add(Drarivan.TwainProSdk.ExtendedImageInfoContainerValue value) 
		{
			// Returns the zero-based index where the value was placed.
			return List.Add(value);
		} // end of Add

        
		/// <summary>
		/// Returns the index of the value in the collection. 
		/// </summary>
		/// <param name="value">The value to be found.</param>
		/// <returns>Either the integer index of the value, -1 if the value is not found.</returns>
		public int IndexOf(Drarivan.TwainProSdk.ExtendedImageInfoContainerValue value) 
		{
			// Matching uses Equals, which for these classes is reference identity.
			return List.IndexOf(value);
		} // end of IndexOf

        
		/// <summary>
		/// Inserts a value into the collection at the given index.
		/// </summary>
		/// <param name="index">The index which the value will be inserted.</param>
		/// <param name="value">The value to be added.</param>
		public void Insert(int index, Drarivan.TwainProSdk.ExtendedImageInfoContainerValue value) 
		{
			List.Insert(index, value);
		} // end of Insert

        
		/// <summary>
		/// Removes a value from the collection. 
		/// </summary>
		/// <param name="value">The value to be removed.</param>
		public void Remove(Drarivan.TwainProSdk.ExtendedImageInfoContainerValue value) 
		{
			// Removing a value that is not present throws ArgumentException from CollectionBase.
			List.Remove(value);
		} // end of Remove

        
		/// <summary>
		/// Checks if the given value exists in the collection.
		/// </summary>
		/// <param name="value">the value to be found.</param>
		/// <returns>Boolean value.</returns>
		public bool Contains(Drarivan.TwainProSdk.ExtendedImageInfoContainerValue value) 
		{
			return List.Contains(value);
		} // end of Contains

        
		/// <summary>
		/// Copies the elements of the System.Collections.CollectionBase instance to
		/// an System.Array, starting at a particular index.
		/// </summary>
		/// <param name="array">The array that will hold the copied values.</param>
		/// <param name="index">Next zero-based index where the values will be copied.</param>
		public void CopyTo(Drarivan.TwainProSdk.ExtendedImageInfoContainerValue[] array, int index) 
		{
			// Copying stops at the end of the target array, so a short array gets a partial copy
			// instead of an exception.
			for (int x=0; x < Count && (index + x) < array.Length; x++) 
			{
				array[x + index] = this[x];
			}
		} // end of CopyTo
	} // end of ExtendedImageInfoContainerValueCollection
}
