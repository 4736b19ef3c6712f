/*
 * Maps the setting text for each authentication type to the AuthenticationTypes enum, and ALL
 * lists the accepted names.
 */
using System;

namespace PriraTor.Connectors.VelviNix.Financials.Authentication
{
	public static class AuthenticationTypeNames
	{
		#region Constants

		public const string LOGIN = "Login";
		public const string OAUTH = "OAuth";

		#endregion

		#region Public Methods

		/// <summary>
		/// Matching is exact and case-sensitive, so "oauth" throws. A null value also falls through
		/// to the throwing arm.
		/// </summary>
		public static AuthenticationTypes Parse(string authentication_type)
		{
			return authentication_type switch
			{
				LOGIN => AuthenticationTypes.Login,
				OAUTH => AuthenticationTypes.OAuth,
				_ => throw new Exception($"Authentication Type '{authentication_type}' is not valid")
			};
		}

		#endregion

		public static readonly string[] ALL = { LOGIN, OAUTH };
	}
}
