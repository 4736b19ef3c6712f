using System;
using System.Security;
using System.Windows.Forms;


namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// Eventargs for handling the PasswordProtected Event of NotateXpress
	/// </summary>
	public class GetLayerPasswordEventArgs:EventArgs
	{
		#region LOCAL VARIABLES
		/// <summary>
		/// Both fields start as null until set.
		/// </summary>
		private string lclLayerName;
		private string lclPassword;
		#endregion
		#region PROPERTIES
		#region LayerName
		/// <summary>
		/// The name of the layer that is PasswordProtected
		/// </summary>
		public string LayerName
		{
			get
			{
				return lclLayerName;
			}
			set
			{
				lclLayerName = value;
			}
		}
		#endregion
		#region LayerPassword
		/// <summary>
		/// The password of the layer
		/// </summary>
		public string LayerPassword
		{
			get
			{
				return lclPassword;
			}
			// A handler sets this to supply the password the layer asks for.
			set
			{
				lclPassword = value;
			}
		}
		#endregion
		#endregion
	}
}
