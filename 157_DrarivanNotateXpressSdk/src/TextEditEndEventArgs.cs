using System;

namespace Drarivan.NotateXpressSdk
	{
	/// <summary>
	/// Event data for the end of a text edit.  Returns information about the element-level element that had text edited.
	/// </summary>
	public class TextEditEndEventArgs : System.EventArgs
		{
		/// <summary>
		/// Both fields start null; handlers must expect null until the raiser sets Layer and
		/// Element.
		/// </summary>
		Element lclElement;
		Drarivan.NotateXpressSdk.Layer lclLayer;

		/// <summary>
		/// Indicates the Layer containing the element that had text edited.
		/// </summary>
		public Drarivan.NotateXpressSdk.Layer Layer
			{
			get
				{
				return this.lclLayer;
				}
			set
				{
				this.lclLayer = value;
				}
			}

		/// <summary>
		/// Indicates the element that had text edited.
		/// </summary>
		public Element Element
			{
			get
				{
				return this.lclElement;
				}
			set
				{
				this.lclElement = value;
				}
			}
		}
	}
