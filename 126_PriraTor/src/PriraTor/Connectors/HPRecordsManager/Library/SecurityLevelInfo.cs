/*
 * Copies a TRIM SDK security level's name and URI into a plain object, converting the URI to int;
 * a null level yields null, not an exception.
 */
using System;

namespace PriraTor.Connectors.HPRecordsManager.Library
{
	using Interop = Interop.TRIMSDK;

	public class SecurityLevelInfo : ISecurityLevelInfo
	{
		public string Name { get; set; }

		public int Uri { get; set; }

		internal static SecurityLevelInfo FromSecurityLevel(Interop.ISecurityLevel security_level)
		{
			if (security_level == null)
				return null;

			return new SecurityLevelInfo()
			{
				Name = security_level.Name,
				Uri = Convert.ToInt32(security_level.Uri)
			};
		}
	}
}
