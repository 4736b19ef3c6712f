/*
 * Holds the ID and display name of a browse tab, which TabItemViewModel turns into a root item.
 * The constructor rejects a null or empty ID.
 */
using System;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.UI.Models
{
	internal class FolderBrowseTabInfo
	{
		#region FolderBrowseTabInfo Properties

		public string Id { get; }

		public string Name { get; }

		#endregion

		#region FolderBrowseTabInfo Construction

		public FolderBrowseTabInfo(string id, string name)
		{
			if (String.IsNullOrEmpty(id))
			{
				throw new ArgumentNullException("id");
			}

			if (String.IsNullOrEmpty(id))
			{
				throw new ArgumentNullException("name");
			}

			Id = id;
			Name = name;
		}

		#endregion
	}
}
