/*
 * Mutable name and id pair; the parameterless constructor leaves both unassigned, so either can be
 * null until set.
 */
using PriraTor.Connectors.SharePoint.Library;
using PriraTor.Connectors.Sdk.Service;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePoint2016.Library
{
	public class FieldListItem
	{
		public FieldListItem()
		{
		}

		public FieldListItem(string name, string id)
		{
			Name	= name;
			Id = id;
		}

		public string Name
		{
			get;
			set;
		}

		public string Id
		{
			get;
			set;
		}
	}
}
