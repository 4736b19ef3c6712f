using System;



using System.ComponentModel;


using System.Net;

namespace Drarivan.TwainProSdk {
	/// <summary>
	/// The proxy and credential options for FTP transfers.
	/// </summary>
	public class FtpOptions {
        
            // Default value for the user name.
		private string myUserName = "";
		
            // Default value for the password.
		private string myPassword = "";

            // Default value for the ftp proxy.
		private string myProxy = ""; 


            /// <summary>
		/// The field for property NetworkCredentials
		/// </summary>
		private System.Net.NetworkCredential _networkCredentials = new System.Net.NetworkCredential();

                
		/// <summary>
		/// The field for the proxy settings.
		/// </summary>
            private  System.Net.WebProxy _proxySettings = new System.Net.WebProxy();

        
       
            /// <summary>
		/// Initializes a new instance of the 'FtpOptions' class.
		/// </summary>
		internal FtpOptions()
		{
			// Copies the cached strings from the default proxy and credentials so the getters
			// never return null.
			FillData();
		}//End of FtpOptions

        
		/// <summary>
		/// A procedure for filling up the info about proxies and credentials.
		/// </summary>   
		internal void FillData() 
		{
			// A null proxy or a proxy with no address both leave the cached proxy empty.
			Uri tempAddress = _proxySettings != null ? _proxySettings.Address : null;
			if(tempAddress != null) 
			{
				myProxy = tempAddress.Authority;
			}
			else 
			{
				myProxy = string.Empty;
			}

			// A null credential object leaves both user name and password empty instead of null.
			if(_networkCredentials != null) 
			{
				myUserName = _networkCredentials.UserName;
				myPassword = _networkCredentials.Password;
			}
			else 
			{
				myUserName = string.Empty;
				myPassword = string.Empty;
			}
		}

		/// <summary>
		/// Gets or sets the proxy server name or ID.
		/// </summary>   
		[System.ComponentModel.Browsable(false)]
            [System.ComponentModel.Description("Gets or sets the proxy server name or ID.")] 
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)] 
		public System.Net.WebProxy ProxySettings 
		{
			get	
			{ 
				return _proxySettings;
			}
			set	
			{ 
				_proxySettings = value;
				// Cached strings are refreshed only here, so changes made directly to the returned
				// proxy object are not seen.
				FillData();
			}
		} 


		/// <summary>
		/// Gets or sets credentials for password based authentication.
		/// </summary>   
            [System.ComponentModel.Description("Gets or sets credentials for password based authentication.")] 
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)] 
		public System.Net.NetworkCredential NetworkCredentials 
		{
			get	
			{ 
				return _networkCredentials; 
			}
			set	
			{ 
				_networkCredentials = value;
				// Cached strings are refreshed only here, so changes made to the returned
				// credential object are not seen.
				FillData();
			}
		}
        

		/// <summary>
		/// Returns the cached value taken at the last FillData call.
		/// </summary>
		internal string GetUserName() 
		{
			return myUserName;
		}//End of GetUserName



		internal string GetPassword() 
		{
			return myPassword;
		}//End of GetPassword

        
		internal string GetProxy() 
		{
			return myProxy;	
		}//End of GetProxy
	} // End of FtpOptions Class
}
