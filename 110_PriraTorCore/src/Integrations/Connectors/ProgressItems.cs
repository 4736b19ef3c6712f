namespace PriraTor.Core.Integrations.Connectors;

using System;
using System.Collections;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core.Abstractions.Progress;
using Microsoft.Extensions.Logging;

/// <summary>
/// An list of IProgressItem objects that manages the display and cancellation of progress items
/// </summary>
internal class ProgressItems : IProgressItems, IDisposable
{
	/// <summary>
	/// The globally shared IProgressItems instance
	/// </summary>
	/// <remarks>
	/// This instance is shared across ALL running connectors
	/// </remarks>
	private readonly List<IProgressItem> _progressItems;

	/// <summary>
	/// The factory used to create ItemProgress objects
	/// </summary>
	private readonly IItemProgressFactory _itemProgressFactory;

	/// <summary>
	/// True is progress items can be displayed (such as a dialog window)
	/// </summary>
	private readonly bool _canShowDialog;

	/// <summary>
	/// True if the instance has been disposed
	/// </summary>
	private bool _isDisposed = false;

	/// <summary>
	/// The logger
	/// </summary>
	private readonly ILogger _logger;

	/// <summary>
	/// Initialises a new instance of the ProgressItems class
	/// </summary>
	/// <param name="item_progress_factory">
	/// The IItemProgressFactory instance used to create ItemProgress instances
	/// </param>
	/// <param name="can_show_dialog">
	/// True if child windows can be displayed. The may not be able to be displayed as the scan could be performed after hours when no form
	/// of user monitoring is available.
	/// </param>
	/// <param name="logger">The logger</param>
	public ProgressItems(IItemProgressFactory item_progress_factory, bool can_show_dialog, ILogger logger)
	{
		// The factory is required up front because every CreateItem call depends on it; the logger
		// is not checked and is only used when Dispose fails.
		_itemProgressFactory = item_progress_factory ?? throw new ArgumentNullException(nameof(item_progress_factory));
		_canShowDialog = can_show_dialog;
		_logger = logger;
		// The list starts empty and only grows through CreateItem; nothing here removes an item,
		// so Count only rises until disposal.
		_progressItems = [];
	}

	/// <summary>
	/// Gets the IProgressItem at a specific index
	/// </summary>
	/// <param name="index">The index position of the element to get or set.</param>
	/// <returns>The ProgressItem at the specified index</returns>
	public IProgressItem this[int index] => _progressItems[index];

	/// <summary>
	/// Gets the number of elements contained in the instance
	/// </summary>
	public int Count => _progressItems.Count;

	/// <summary>
	/// Creates a new IProgressItem and adds it to the local IProgressItems list
	/// </summary>
	/// <param name="title">The item unique title</param>
	/// <param name="status_message">The initial item message</param>
	/// <param name="status_max">The item's maximum progess value</param>
	/// <param name="status_value">The item's initial progress value</param>
	/// <returns>The new ProgressItem instance</returns>
	public IProgressItem CreateItem(string title, string status_message, int status_max = 100, int status_value = 0)
	{
		// Every item wraps its own ItemProgress from the factory, so property reads and writes
		// pass straight through to that object.
		ProgressItem item = new(_itemProgressFactory.CreateItemProgress(title, status_message, status_max, status_value));
		// Items are appended in creation order, which is the order the indexer and the enumerator
		// return them in.
		_progressItems.Add(item);

		return item;
	}

	#region IEnumerator

	/// <inheritdoc/>
	public IEnumerator<IProgressItem> GetEnumerator() => _progressItems.GetEnumerator();

	/// <inheritdoc/>
	IEnumerator IEnumerable.GetEnumerator() => _progressItems.GetEnumerator();

	#endregion

	#region IDisposable Support

	/// <inheritdoc/>
	public void Dispose()
	{
		try
		{
			// The flag makes a second Dispose call do nothing, so items are never disposed twice
			// through this path.
			if (!_isDisposed)
			{
				// If one item throws, the remaining items are not disposed and the flag stays
				// false, so a later Dispose call starts again from the first item.
				_progressItems.ForEach(item => item.Dispose());
				_isDisposed = true;
			}
		}
		catch (Exception ex)
		{
			// Errors are logged rather than rethrown so that disposing this list never throws to
			// the caller.
			_logger.LogError("{ex}", ex);
		}
	}

	#endregion

	/// <summary>
	/// A class that communicates the status of a process "item" to the connector owner
	/// </summary>
#pragma warning disable CA1812
	private class ProgressItem : IProgressItem
#pragma warning restore CA1812
	{
		/// <summary>
		/// The ItemProgress instance this IProgressItems points to
		/// </summary>
		private readonly ItemProgress _itemProgress;

		/// <summary>
		/// Initialises a new instance of the ProgressItem class
		/// </summary>
		/// <param name="item_progress">The ItemProgess instance this IProgressItems points to</param>
		public ProgressItem(ItemProgress item_progress)
		{
			// A ProgressItem cannot exist without its backing ItemProgress; every member forwards
			// to it.
			_itemProgress = item_progress ?? throw new ArgumentNullException(nameof(item_progress));
		}

		/// <summary>
		/// Gets whether the instrance is in a completed state
		/// </summary>
		public bool Completed => _itemProgress.Completed;

		/// <summary>
		/// Gets the maximum progress value
		/// </summary>
		public int StatusMax
		{
			get => _itemProgress.StatusMax;
			set => _itemProgress.StatusMax = value;
		}

		/// <summary>
		/// Gets the progress message
		/// </summary>
		public string StatusMessage
		{
			// A null message from the backing object is read as an empty string, so callers never
			// see null here.
			get => _itemProgress.StatusMessage ?? string.Empty;
			set => _itemProgress.StatusMessage = value;
		}

		/// <summary>
		/// Gets the progess value
		/// </summary>
		public int StatusValue
		{
			get => _itemProgress.StatusValue;
			set => _itemProgress.StatusValue = value;
		}

		/// <summary>
		/// Gets the instance title
		/// </summary>
		public string Title
		{
			// As with the message, a null title is read back as an empty string.
			get => _itemProgress.Title ?? string.Empty;
			set => _itemProgress.Title = value;
		}

		/// <summary>
		/// Gets and sets a value that indicates if the user has cancelled the item
		/// </summary>
		/// <remarks>
		/// Once set to <c>true</c> the value cannot be set to false
		/// </remarks>
		public bool UserCancelled
		{
			get => _itemProgress.UserCancelled;
			set => _itemProgress.UserCancelled = value;
		}

		/// <summary>
		/// Marks the item as completed
		/// </summary>
		/// <param name="status_message">The completed status message</param>
		public void Complete(string status_message) => _itemProgress.Complete(status_message);

		/// <summary>
		/// Updates the item progress
		/// </summary>
		/// <param name="status_message">The new status message</param>
		/// <param name="status_value">The new status value</param>
		public void Update(string status_message, int status_value) => _itemProgress.Update(status_message, status_value);

		#region IDisposable Support

		/// <inheritdoc/>
		public void Dispose()
		{
			_itemProgress.Dispose();
		}

		#endregion
	}
}
