/*
 * Shows a lazily loaded tree of object type definitions, their catalogues and those catalogues'
 * field views, and returns whichever node the user confirms. After the view first renders, the
 * root types are fetched on the thread pool and filtered to four fixed internal names; each node
 * is then filled in by ExpandItem when the tree expands it. Every node wraps its API response in
 * Definition, and that response is what SelectedItem returns once OK closes the dialog. OK is
 * enabled only while the selected node's CanSelect is true, and CanSelect comes from whether the
 * caller listed that node's response type as selectable.
 */
using Microsoft.Extensions.Logging;

using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.ObjectiveEcmApi.Params;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.BrowseObjectDefinitions
{
	public class BrowseObjectDefinitionsPresenter : PresenterWindowBaseDeprecated<BrowseObjectDefinitionsViewModel>
	{
		public BrowseObjectDefinitionsPresenter(ILogger logger, EcmHttpClient client, IList<Type> selectable_types)
		{
			_logger = logger;
			_client = client;
			_selectableTypes = selectable_types;

			ViewModel = new BrowseObjectDefinitionsViewModel();
			// Setting DialogResult closes the modal window. The can-execute check treats no
			// selection as not selectable.
			ViewModel.OkCommand = new DelegateCommand(() => View.DialogResult = true, () => ViewModel.SelectedItem?.CanSelect ?? false);
			ViewModel.CancelCommand = new DelegateCommand(() => View.DialogResult = false);

			AttachViewModelEvents();
		}

		public object SelectedItem => ViewModel.SelectedItem?.Definition;

		protected override void AttachViewEvents()
		{
			// Loading waits for ContentRendered, so the window is already on screen while the root
			// query runs.
			View.ContentRendered += View_ContentRendered;
		}

		private void View_ContentRendered(object sender, EventArgs e)
		{
			// Task.Run keeps the HTTP call off the UI thread; the returned task is not observed,
			// which is why LoadRootItems catches its own exceptions.
			Task.Run(LoadRootItems);
		}

		public void OnSelectedItemChanged(ObjectDefinitionViewModel new_value)
		{
			ViewModel.SelectedItem = new_value;
			// The OK button's enabled state depends on the new selection, so the command has to be
			// told to query CanSelect again.
			ViewModel.OkCommand.RaiseCanExecuteChanged();
		}

		private async Task LoadRootItems()
		{
			try
			{
				ViewModel.SelectedItem = null;
				ViewModel.RootItems = await GetRootTypeDefinitions().ConfigureAwait(false);
			}
			catch (Exception e)
			{
				// A failed load is only logged, which leaves the dialog open with an empty tree.
				_logger.LogWarning(e, e.ToString());
			}
		}

		private async Task<IList<ObjectDefinitionViewModel>> GetRootTypeDefinitions()
		{
			ListTypeDefinitionsOptions options = new ListTypeDefinitionsOptions
			{
				Category = ["OBJECT"],
				RootTypesOnly = true,
			};

			List<ResponseObjectType> definitions = await TypeDefinitions
				.GetObjectTypeDefinitions(_client, options, 50)
				.ConfigureAwait(false);

			// Internal names are matched case-insensitively, so a root type named "Folder" passes
			// the "folder" filter and any root outside the four names is dropped.
			return definitions
				.Where(definition => _rootTypeNames.Contains(definition.InternalName, StringComparer.OrdinalIgnoreCase))
				.Select(ConvertTypeDefinitionToViewModel)
				.ToArray();
		}

		private ObjectDefinitionViewModel ConvertTypeDefinitionToViewModel(ResponseObjectType definition)
		{
			// The icon follows the root of the type hierarchy: a subtype whose RootDefinition is
			// the folder type gets folder.ico. When RootDefinition is not a ResponseObjectType,
			// the definition itself is used, and a name missing from the map leaves image_path
			// null.
			ResponseObjectType root_definition = definition.RootDefinition as ResponseObjectType ?? definition;
			_internalNameToImagePathMap.TryGetValue(root_definition.InternalName, out string image_path);

			return new ObjectDefinitionViewModel
			{
				Id = definition.Id,
				Name = definition.Name,
				ImagePath = image_path,
				CanSelect = _selectableTypes.Contains(typeof(ResponseObjectType)),
				Definition = definition,
				LoadedChildren = false,
				Children = [ null ],
			};
		}

		private ObjectDefinitionViewModel ConvertCatalogueToViewModel(ResponseCatalogue catalogue)
		{
			return new ObjectDefinitionViewModel
			{
				Id = catalogue.Id,
				Name = catalogue.Name,
				ImagePath = "UI/Resources/catalogue.ico",
				CanSelect = _selectableTypes.Contains(typeof(ResponseCatalogue)),
				Definition = catalogue,
				LoadedChildren = false,
				Children = [ null ],
			};
		}

		private ObjectDefinitionViewModel ConvertFieldViewToViewModel(ResponseFieldView field)
		{
			return new ObjectDefinitionViewModel
			{
				Id = field.Field.Id,
				Name = field.Name,
				ImagePath = "UI/Resources/fielddefinition.ico",
				CanSelect = _selectableTypes.Contains(typeof(ResponseFieldView)),
				Definition = field,
				LoadedChildren = true,
			};
		}

		public async Task ExpandItem(ObjectDefinitionViewModel view_model)
		{
			// Once a node's children are loaded, expanding it again makes no further calls.
			if (view_model.LoadedChildren)
				return;

			switch (view_model.Definition)
			{
				case ResponseObjectType type_definition:
					IList<ObjectDefinitionViewModel> user_catalogues = await GetTypeDefinitionCatalogues(type_definition.Id).ConfigureAwait(false);
					IList<ObjectDefinitionViewModel> sub_types = await GetSubTypeDefinitions(type_definition.Id).ConfigureAwait(false);

					// The type's catalogues are listed ahead of its subtypes. A definition of any
					// other type falls through the switch and keeps its placeholder.
					view_model.Children = user_catalogues.Concat(sub_types).ToArray();
					view_model.LoadedChildren = true;
					break;

				case ResponseCatalogue catalogue:
					view_model.Children = await GetCatalogueFields(catalogue.Id).ConfigureAwait(false);

					view_model.LoadedChildren = true;
					break;
			}
		}

		private async Task<IList<ObjectDefinitionViewModel>> GetSubTypeDefinitions(string definition_id)
		{
			ListTypeDefinitionsOptions options = new ListTypeDefinitionsOptions()
			{
				Category = ["OBJECT"],
				RootType = definition_id,
			};

			List<ResponseObjectType> definitions = await TypeDefinitions
				.GetObjectTypeDefinitions(_client, options, 50)
				.ConfigureAwait(false);

			// Removing entries whose Id equals the expanded type's id stops a type from appearing
			// as its own child.
			definitions.RemoveAll(sub_type => sub_type.Id.Equals(definition_id, StringComparison.OrdinalIgnoreCase));

			return definitions.Select(ConvertTypeDefinitionToViewModel).ToArray();
		}

		private async Task<IList<ObjectDefinitionViewModel>> GetTypeDefinitionCatalogues(string definition_id)
		{
			GetDefinitionOptions options = new GetDefinitionOptions()
			{
				Expand = [ "TypeCatalogue", "AvailableCatalogues" ],
			};

			List<ResponseCatalogue> catalogues = [ ];

			ResponseObjectType type_def = await _client.GetTypeDefinition(definition_id, options).ConfigureAwait(false);
			// The type's own catalogue comes first, followed by the available catalogues; the
			// null-conditional Any makes a missing list add nothing.
			if (type_def.TypeCatalogue is ResponseCatalogue user_catalogue)
				catalogues.Add(user_catalogue);

			if (type_def.AvailableCatalogues?.Any() is true)
				catalogues.AddRange(type_def.AvailableCatalogues.Cast<ResponseCatalogue>());

			return catalogues.Select(ConvertCatalogueToViewModel).ToArray();
		}

		private async Task<IList<ObjectDefinitionViewModel>> GetCatalogueFields(string catalogue_id)
		{
			GetCatalogueOptions options = new GetCatalogueOptions
			{
				Expand = [ nameof(ResponseCatalogue.FieldViews) ],
			};

			ResponseCatalogue catalogue = await _client.GetCatalogue(catalogue_id, options).ConfigureAwait(false);

			return catalogue.FieldViews.Select(ConvertFieldViewToViewModel).ToArray();
		}

		private readonly ILogger _logger;

		private readonly EcmHttpClient _client;

		private readonly IList<Type> _selectableTypes;

		/// <summary>
		/// These are the only root types shown; the comparison against them is case-insensitive.
		/// </summary>
		private readonly string[] _rootTypeNames = {
			"document",
			"electronicobject",
			"file",
			"folder",
		};

		/// <summary>
		/// The map uses a case-insensitive comparer so that it matches the same spellings the root
		/// filter accepts.
		/// </summary>
		private readonly Dictionary<string, string> _internalNameToImagePathMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
			{ "document", @"UI/Resources/document.ico" },
			{ "electronicobject", @"UI/Resources/electronicobject.ico" },
			{ "file", @"UI/Resources/physicalfile.ico" },
			{ "folder", @"UI/Resources/folder.ico" },
		};
	}
}
