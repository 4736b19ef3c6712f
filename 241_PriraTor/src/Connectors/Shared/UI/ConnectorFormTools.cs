/*
 * Shows the connector's choose-from-list, custom message box and input box dialogs through WPF
 * presenters and turns their outcomes into ActionResult values or a button index. Each public
 * method first sets its out value, then checks the context's dialog flags, which are read once at
 * construction, and returns Cancel or -1 without showing anything when that check fails. Otherwise
 * it builds an options object and wraps it in a presenter. The presenter gets a
 * NamedWindowPositioner keyed by a fixed dialog name and backed by the shared window manager and
 * position store, and is shown modally. The single-item list overload delegates to the multi-item
 * string overload.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.UI.Wpf.ChooseFromList;
using PriraTor.Connectors.Shared.UI.Wpf.InputBox;
using PriraTor.UI.Wpf;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DialogResult = System.Windows.Forms.DialogResult;

namespace PriraTor.Connectors.Shared.UI
{
	/// <summary>
	/// Provides common UI functionality available to all connectors.
	/// Wraps native C#/WPF implementations.
	/// </summary>
	internal sealed class ConnectorFormTools : IFormTools
	{
		/// <summary>
		/// Prefixed to every list dialog title; the message box and input box titles use the
		/// caller's caption unchanged.
		/// </summary>
		private const string ApplicationName = "PriraTor";
		private readonly IContext _context;
		private readonly IWindowManager _windowManager;
		private readonly GlobalWindowPositionStore _positionStore;
		private readonly ILogger _logger;

		public ConnectorFormTools(IContextAccessor context_accessor, IWindowManager window_manager, GlobalWindowPositionStore position_store, ILogger logger)
		{
			// Only the context accessor is checked for null; its Context is read once here and
			// kept, so this instance keeps using that object even if the accessor later returns
			// another.
			_context = context_accessor?.Context ?? throw new ArgumentNullException(nameof(context_accessor));
			_windowManager = window_manager;
			_positionStore = position_store;
			_logger = logger;
		}

		public ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, string preselected_item, out string selected_item, string list_tooltip = null, IntPtr? owner_handle = null)
		{
			selected_item = null;

			// A null or empty preselected item becomes an empty preselection rather than a
			// one-element array holding null or empty.
			string[] preselected_items = (!string.IsNullOrEmpty(preselected_item)) ? new[] { preselected_item } : Array.Empty<string>();

			var result = ShowChooseFromListForm(form_caption, frame_caption, available_items, preselected_items, false, out var selected, list_tooltip, owner_handle);
			if (result != ActionResult.OK)
			{
				return result;
			}

			// First() takes the single chosen item; on any non-OK result the method has already
			// returned with selected_item still null.
			selected_item = selected.First();
			return ActionResult.OK;
		}

		public ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<string> preselected_items, bool allow_multiselect, out IEnumerable<string> selected_items, string list_tooltip = null, IntPtr? owner_handle = null)
		{
			// Set before any return so the out parameter is null on every Cancel path.
			selected_items = null;

			if (!_context.AcceptableDialogs.HasFlag(DialogFilter.NoPrompts))
			{
				_logger.LogWarning($"ChooseFromList form cannot be shown, user prompts are not allowed in this context");
				return ActionResult.Cancel;
			}

			// A null item source becomes an empty list, so the dialog can still open with nothing
			// to choose.
			var items_list = available_items?.ToList() ?? new List<string>();

			// convert seleted values passed in into the same objects from the available values list
			// this is required for selection to work properly (see ListBox.SelectedItems)
			var selected_items_list = preselected_items?.Select(x => items_list.Find(y => string.Equals(x, y, StringComparison.CurrentCultureIgnoreCase))).ToArray();

			// The title always carries the application prefix. For example, caption "Export" gives
			// "PriraTor - Export". An empty frame caption falls back to the form caption as the
			// prompt.
			var options = new ChooseFromListOptions()
			{
				Title = $"{ApplicationName} - {form_caption}",
				Prompt = !string.IsNullOrEmpty(frame_caption) ? frame_caption : form_caption,
				Tooltip = list_tooltip,
				AllowMultiSelect = allow_multiselect,
				DisplayMember = null,
				AvailableItems = items_list,
				SelectedItems = selected_items_list ?? Array.Empty<string>()
			};

			// A missing owner becomes a zero handle; both list overloads pass the same positioner
			// name.
			var presenter = new ChooseFromListPresenter(options, new NamedWindowPositioner("ChooseFromList", _windowManager, _positionStore, owner_handle ?? IntPtr.Zero), _logger);

			var show_result = presenter.ShowDialog();
			// ShowDialog returns a nullable bool; false and null both map to Cancel, so only an
			// explicit true counts as OK.
			if (!(show_result == true))
			{
				return ActionResult.Cancel;
			}

			// Items come back as objects and are cast to string, then copied into an array after
			// the dialog has closed.
			selected_items = presenter.SelectedItems.Cast<string>().ToArray();
			return ActionResult.OK;
		}

		public ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<int> preselected_indices, bool allow_multiselect, out IEnumerable<int> selected_indices, string list_tooltip = null, IntPtr? owner_handle = null)
		{
			selected_indices = null;

			if (!_context.AcceptableDialogs.HasFlag(DialogFilter.NoPrompts))
			{
				_logger.LogWarning($"ChooseFromList form cannot be shown, user prompts are not allowed in this context");
				return ActionResult.Cancel;
			}

			var items_list = available_items?.ToList() ?? new List<string>();

			// Unlike the string overload, preselection here is by position: for items ["A", "B"]
			// and indices [1, 5], index 1 gives "B", while index 5 is past the end, so
			// ElementAtOrDefault yields null and the Where drops it.
			var options = new ChooseFromListOptions()
			{
				Title = $"{ApplicationName} - {form_caption}",
				Prompt = !string.IsNullOrEmpty(frame_caption) ? frame_caption : form_caption,
				Tooltip = list_tooltip,
				AllowMultiSelect = allow_multiselect,
				DisplayMember = null,
				AvailableItems = items_list,
				SelectedItems = preselected_indices?.Select(x => available_items.ElementAtOrDefault(x)).Where(x => x != null).ToArray() ?? Array.Empty<string>()
			};

			var presenter = new ChooseFromListPresenter(options, new NamedWindowPositioner("ChooseFromList", _windowManager, _positionStore, owner_handle ?? IntPtr.Zero), _logger);

			var show_result = presenter.ShowDialog();
			if (!(show_result == true))
			{
				return ActionResult.Cancel;
			}

			selected_indices = presenter.SelectedIndices;
			return ActionResult.OK;
		}

		public int ShowCustomMessageBox(string dialog_caption, string prompt_text, IEnumerable<CustomMessageBoxButton> buttons, CustomMessageBoxIcons icon_image, int default_button = -1, int cancel_button = -1, IntPtr? owner_handle = null)
		{
			if (!_context.AcceptableDialogs.HasFlag(DialogFilter.NoPrompts))
			{
				_logger.LogWarning($"CustomMessageBox dialog cannot be shown, user prompts are not allowed in this context");
				return -1;
			}

			// The icon is converted by a plain enum cast, so the SDK and WPF icon enums must keep
			// the same underlying value for each icon.
			var options = new Wpf.CustomMessageBox.CustomMessageBoxOptions()
			{
				Title = dialog_caption,
				Message = prompt_text,
				Icon = (Wpf.CustomMessageBox.CustomMessageBoxIcons)icon_image
			};

			// Only Text, Tooltip and Enabled are carried over into the WPF buttons, in the
			// caller's order.
			options.Buttons = buttons.Select(x => new Wpf.CustomMessageBox.CustomMessageBoxButton() { Text = x.Text, Tooltip = x.Tooltip, Enabled = x.Enabled }).ToArray();
			options.CancelButton = cancel_button;
			options.DefaultButton = default_button;

			var presenter = new Wpf.CustomMessageBox.CustomMessageBoxPresenter(options, new NamedWindowPositioner("CustomMessageBox", _windowManager, _positionStore, owner_handle ?? IntPtr.Zero), _logger);
			// The bool result of ShowDialog is not used; the outcome is read from ButtonClicked
			// instead.
			presenter.ShowDialog();

			// Returns whatever the presenter reports as clicked, while the not-shown path above
			// returns -1.
			return presenter.ButtonClicked;
		}

		public ActionResult ShowInputBoxDialog(string prompt_text, string default_value, out string input_value, string dialog_caption, IntPtr owner_handle)
		{
			// Set to the default first, so Cancel, including the not-shown case, hands back
			// default_value unchanged.
			input_value = default_value;

			if (!_context.AcceptableDialogs.HasFlag(DialogFilter.NoPrompts))
			{
				_logger.LogWarning($"InputBox dialog cannot be shown, user prompts are not allowed in this context");
				return ActionResult.Cancel;
			}

			var options = new InputBoxOptions
			{
				Title = dialog_caption,
				Prompt = prompt_text,
				DefaultInputText = default_value
			};

			// Unlike the other dialogs, the owner handle is required here and passed on as given.
			var position_setting = new NamedWindowPositioner("InputBox", _windowManager, _positionStore, owner_handle);

			var presenter = new InputBoxPresenter(options, position_setting);

			var show_result = presenter.ShowDialog();
			if (!(show_result == true))
			{
				return ActionResult.Cancel;
			}

			// A null text from an accepted dialog becomes an empty string, so an OK result never
			// returns null input.
			input_value = presenter.InputText ?? string.Empty;
			return ActionResult.OK;
		}
	}
}
