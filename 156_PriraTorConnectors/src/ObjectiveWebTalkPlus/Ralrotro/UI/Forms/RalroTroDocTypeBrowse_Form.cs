/*
 * Lets the user pick one document type name from those belonging to a named scanner batch, and
 * returns that name to the caller. ShowForm hands the form to the window manager as a modal
 * dialog. The Load handler then fetches the batch by name, gets its viewable document types and
 * fills the list with their sorted names. Double-click or Select closes with OK only when an item
 * is selected. Refresh repeats the load after clearing both services' caches.
 */
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Services;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Common;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.UI;
using System;
using System.Linq;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.UI.Forms;

internal partial class RalroTroDocTypeBrowse_Form : Form
{
	private readonly ILogger _logger;

	private readonly IWindowManager _windowManager;

	private readonly WindowPosition _windowPosition;

	private readonly ScannerBatchService _scannerBatchService;

	private readonly DocumentTypeService _documentTypeService;

	private readonly string _batchName;

	public RalroTroDocTypeBrowse_Form(ILogger logger, IWindowManager window_manager, WindowPosition window_position, ScannerBatchService scanner_batch_service, DocumentTypeService document_type_service, string batch_name)
	{
		_logger = logger;
		_windowManager = window_manager;
		_windowPosition = window_position;
		_scannerBatchService = scanner_batch_service;
		_documentTypeService = document_type_service;
		_batchName = batch_name;

		InitializeComponent();
	}

	public (DialogResult DialogResult, string SelectedItem) ShowForm(IntPtr owner_handle)
	{
		var result = _windowManager.ShowDialog(this, _windowPosition, owner_handle, WindowStartupLocation.CenterParent, default,
		                                       SetupForm);
		// OK is set only by SelectItemAndClose after it checks for a selection, and MultiSelect is
		// off, so SelectedItems[0] is the single chosen item; any other result gives a null name.
		return result == DialogResult.OK ? (DialogResult, DocumentType_ListView.SelectedItems[0].Text) : (DialogResult, null);
	}

	private bool SetupForm()
	{
		Text = @"PriraTor - Select Document Type";
		return true;
	}

	/// <summary>
	/// Exceptions are logged here rather than escaping this async void handler, and the finally
	/// restores the cursor whether or not the load succeeds.
	/// </summary>
	private async void RalroTroDocTypeBrowse_Form_Load(object sender, EventArgs e)
	{
		try
		{
			FormUtil.SetWaitCursor(this);
			await RefreshList(false);
			DocumentType_ListView.Focus();
		}
		catch (Exception ex)
		{
			_logger.LogError(ex, "Form load failed");
		}
		finally
		{
			FormUtil.SetDefaultCursor(this);
		}
	}

	private async Task RefreshList(bool force_refresh)
	{
		try
		{
			DocumentType_ListView.Items.Clear();
			// A width of -2 sizes the column to its header, which for the only column stretches it
			// across the list.
			DocumentType_ListView.Columns[0].Width = -2;

			// Update document types
			_logger.LogInformation("Refreshing RALROTRO document types list");
			if (force_refresh)
			{
				// Only the Refresh button passes true, so the initial load may use whatever the
				// services already hold in cache.
				_scannerBatchService.ClearCache();
				_documentTypeService.ClearCache();
			}
			var scanner_batch = await _scannerBatchService.FindByName(_batchName);
			var document_types = await _documentTypeService.GetViewable(scanner_batch.AllDocumentTypeIds);
			_logger.LogDebug("Sorting document type names");
			var document_names = document_types.OrderBy(x => x.Name).Select(x => x.Name).ToArray();
			FormUtil.FillListView(DocumentType_ListView, ref document_names);
			_logger.LogDebug("Added items to list");
		}
		catch (Exception ex)
		{
			_logger.LogError(ex, "Refresh document types list failed");
			// The error is shown and swallowed, so neither the Load handler nor the async void
			// Refresh handler sees it.
			MessageBox.Show(this, ex.Message, @"", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}

	private void DocumentType_ListView_SelectedIndexChanged(object sender, EventArgs e)
	{
		Select_Button.Enabled = DocumentType_ListView.SelectedItems.Count > 0;
	}

	private void DocumentType_ListView_DoubleClick(object sender, EventArgs e)
	{
		SelectItemAndClose();
	}

	private void Select_Button_Click(object sender, EventArgs e)
	{
		SelectItemAndClose();
	}

	private void SelectItemAndClose()
	{
		// Without this guard, a double-click on empty space would close with OK and make ShowForm
		// index an empty selection.
		if (DocumentType_ListView.SelectedItems.Count <= 0) return;
		DialogResult = DialogResult.OK;
		Close();
	}

	private async void Refresh_Button_Click(object sender, EventArgs e)
	{
		// Clear the cache, and refresh list
		await RefreshList(true);
	}
}
