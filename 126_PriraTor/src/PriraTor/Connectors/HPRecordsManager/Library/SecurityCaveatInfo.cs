/*
 * Copies a TRIM SDK security caveat's name and URI into a plain object, converting the URI to int;
 * a null caveat yields null, not an exception.
 */
using System;

namespace PriraTor.Connectors.HPRecordsManager.Library
{
	using Interop = Interop.TRIMSDK;

	public class SecurityCaveatInfo : ISecurityCaveatInfo
	{
		public string Name { get; set; }

		public int Uri { get; set; }

		internal static SecurityCaveatInfo FromSecurityCaveat(Interop.ISecurityCaveat security_caveat)
		{
			if (security_caveat == null)
				return null;

			return new SecurityCaveatInfo()
			{
				Name = security_caveat.Name,
				Uri = Convert.ToInt32(security_caveat.Uri)
			};
		}
	}
}
