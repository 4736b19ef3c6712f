/*
 * Represents one node in the definition tree. It wraps the API response in Definition, together
 * with the display properties bound to the view and the lazy-loading state that the presenter's
 * ExpandItem reads and writes.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.BrowseObjectDefinitions
{
	public class ObjectDefinitionViewModel : ObservableObject
	{
		/// <summary>
		/// Definition is a plain auto-property, so replacing it raises no change notification,
		/// unlike the properties that follow.
		/// </summary>
		public object Definition { get; set; }

		private string _id;
		public string Id
		{
			get => _id;
			set => SetProperty(ref _id, value);
		}

		private string _imagePath;
		public string ImagePath
		{
			get => _imagePath;
			set => SetProperty(ref _imagePath, value);
		}

		private string _name;
		public string Name
		{
			get => _name;
			set => SetProperty(ref _name, value);
		}

		private bool _canSelect;
		public bool CanSelect
		{
			get => _canSelect;
			set => SetValueProperty(ref _canSelect, value);
		}

		private bool _selected;
		public bool Selected
		{
			get => _selected;
			set => SetValueProperty(ref _selected, value);
		}

		private bool _expanded;
		public bool Expanded
		{
			get => _expanded;
			set => SetValueProperty(ref _expanded, value);
		}

		private bool _loadedChildren;
		/// <summary>
		/// Once true, ExpandItem returns without calling the API for this node.
		/// </summary>
		public bool LoadedChildren
		{
			get => _loadedChildren;
			set => SetValueProperty(ref _loadedChildren, value);
		}

		private IList<ObjectDefinitionViewModel> _children;
		/// <summary>
		/// Holds a single null placeholder until the node's real children are loaded.
		/// </summary>
		public IList<ObjectDefinitionViewModel> Children
		{
			get => _children;
			set => SetProperty(ref _children, value);
		}
	}
}
