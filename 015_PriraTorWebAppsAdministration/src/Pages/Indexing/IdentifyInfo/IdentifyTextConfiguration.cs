/*
 * Settings for text-search detection, holding a list of searches.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Pages.Indexing.IdentifyInfo
{
	public class IdentifyTextConfiguration : IdentifyInfoConfiguration
	{
		/// <summary>
		/// Because the list is created here, a new instance starts with an empty list rather than
		/// null, and so does one that XmlSerializer builds.
		/// </summary>
		public IdentifyTextConfiguration()
		{
			SearchConfigurations = new List<IdentifyTextSearch>();
		}
		
		public List<IdentifyTextSearch> SearchConfigurations { get; set; }
	}
}
