using System;

namespace Drarivan.NotateXpressSdk
	{
	/// <summary>
	/// TextEditStartEventArgs returns 2 parameters to the user.
	/// </summary>
    public class TextEditStartEventArgs : System.EventArgs
		{
		/// <summary>
		/// Same shape as TextEditEndEventArgs; Layer and Element are plain settable fields and are
		/// null until assigned, so a handler reading them before the raiser sets them gets null.
		/// </summary>
		Element lclElement;
		Drarivan.NotateXpressSdk.Layer lclLayer;

		/// <summary>
		/// 
		/// Layer property of the TextEditStartEventArgs class
		/// 
		/// Usage:  Indicates the layer containing the element which text is being edited.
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
		/// 
		/// Indicates the Element property of the TextEditStartEventArgs class 
		/// 
		/// Usage:  Indicates the element being edited.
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
