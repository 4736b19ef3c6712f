using System;
using System.Collections.ObjectModel;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Manages a collection that holds multiple <see cref="ImageModcaTag"/> objects.
	/// </summary>
	public class ImageModcaCollection : Collection <ImageModcaTag>
	{
		/// <summary>
		/// Initializes a new instance of the ImageModcaCollection class.
		/// </summary>
		public ImageModcaCollection() : base()
		{
		}	
    }
	
	/// <summary>
	/// Provides the raw MOD:CA data for the <see cref="ImageX.ImageModcaTags"/> collection.
	/// </summary>
	/// <remarks>
	/// Note: This function is provided for experienced users who want to save ModCA data within Group 4 TIFF images. 
	/// This function is only loosely supported.
	/// </remarks>
	public class ImageModcaTag : IComparable
	{
		private int _modcaId;
		private byte[] _modcaDataField;
		private int _modcaDataLength;
		
		/// <summary>
		/// Initializes a new instance of the ImageModcaTag class with the specified ID, size, and n-field.
		/// </summary>
		/// <param name="ModcaID">The desired MOD:CA ID to tag the MOD:CA data.</param>
		/// <param name="Count">The number of bytes in the n-field.</param>
		/// <param name="ModcaDataField">The object containing the MOD:CA Object.</param>
		[CLSCompliant(false)]
		public ImageModcaTag(int ModcaID, int Count, byte[] ModcaDataField)
		{
			// Count is stored as given and is not checked against the array's length. The array is
			// kept by reference.
			_modcaId = ModcaID;
			_modcaDataField = ModcaDataField;
			_modcaDataLength = Count;
		}
		
		/// <summary>
		/// Initializes a new instance of the ImageModcaTag class with the specified ID, size, and n-field.
		/// </summary>
		/// <param name="ModcaID">The desired MOD:CA ID to tag the MOD:CA data </param>
		/// <param name="Count">The number of bytes in the n-field</param>
		/// <param name="ModcaDataField">The byte array containing the MOD:CA Object</param>
		public ImageModcaTag(int ModcaID, int Count, object ModcaDataField)
		{
			_modcaId = ModcaID;
			// A null field becomes an empty array here, so ModcaDataField never returns null after
			// this constructor. ModcaDataLength still takes Count, so the two can disagree.
			if ( ModcaDataField != null )
			{
				if (ModcaDataField is byte[])
				{
					this._modcaDataField = (byte[])ModcaDataField;
				}
				else
				{
					// Only byte[] is accepted; any other object type ends construction with an
					// error.
					throw new ImageXException(Result.ErrorInternalFailure," "  + "Unknown Modca Object: " + ModcaDataField.ToString() ); 
				}
			}else
			{
				_modcaDataField = new byte[0];
			}
            // Count is stored even when it differs from the length of the stored array.
            _modcaDataLength = Count;	
		}		
		
		/// <summary>
		/// Gets or sets the MOD:CA ID to tag the MOD:CA data.
		/// </summary>
		/// <value>
		/// The <see cref="ModcaId"/> property gets or sets the <see cref="Int32"/> 
		/// that contains the MOD:CA ID to tag the MOD:CA data.
		/// </value>
		[CLSCompliant(false)]
		public int ModcaId { get { return _modcaId; } set { _modcaId = value; } }
		
		/// <summary>
		/// Gets the number of bytes in the n-field.
		/// </summary>
		/// <value>
		/// The <see cref="ModcaDataLength"/> property gets the <see cref="Int32"/> that 
		/// contains the number of bytes in the n-field.
		/// </value>
		public int ModcaDataLength { get { return _modcaDataLength; } }
		
		/// <summary>
		/// Gets or sets the object containing the MOD:CA Object.
		/// </summary>
		/// <value>
		/// The <see cref="ModcaDataField"/> property gets or sets the <see cref="Object"/> 
		/// containing the MOD:CA Object that contains the MOD:CA object that immediately follows the ModcaDataLength field.
		/// </value>
		[CLSCompliant(false)]
		public byte[] ModcaDataField 
		{ 
			get { return _modcaDataField; } 
			set
			{
				_modcaDataField = value;
				if( _modcaDataField != null)
				{
					// Assigning the array resets the length to match it: a 12-byte array gives 12
					// and null gives 0. Unlike the constructors, the setter keeps the two values
					// in step.
					_modcaDataLength = (int)(value.GetLength(0)); 
				}else
				{
					_modcaDataLength = 0;
				}
			}
		}

		/// <summary>
		/// Carries out a comparison of two ImageModcaTag objects.
		/// </summary>
		/// <param name="obj">An ImageModcaTag object.</param> 
		/// <returns>An integer indicating the result of the comparison.</returns> 
		[CLSCompliant(false)]
		public int CompareTo( object obj ) 
		{
			if( obj is ImageModcaTag )
			{ 
				ImageModcaTag ImageModcaTagObject = (ImageModcaTag)obj; 
				if ( obj == null ) return 1; 
				if ( !ReferenceEquals ( ImageModcaTagObject,this ) )
				{ 
					// Only ID and declared length are compared, never the bytes themselves. Two
					// tags with equal ID and length compare as 0 even if their data differ.
					if( ( ImageModcaTagObject.ModcaId != _modcaId ) || ( ImageModcaTagObject.ModcaDataLength != _modcaDataLength )  )
					{
						// Tags with the same ID but different lengths also give 0 here, because
						// ordering uses the ID only.
						return _modcaId.CompareTo( ImageModcaTagObject._modcaId ); 
					}				 
				} 
				return 0;
			} 
			else 
			{ 
				// Null sorts before every tag; any other type is rejected.
				if ( obj == null ) return 1; // By definition, anything is greater than nothing.
				throw new ArgumentException( "object is not an ImageModcaTag object" ); 
			}      	    
		}
	}//class
}//namespace
