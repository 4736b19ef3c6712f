using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using PriraTor.Core.Images;
using PriraTor.Images;
using Microsoft.Extensions.Logging.Abstractions;
using UserControl = System.Windows.Controls.UserControl;
using Size = System.Windows.Size;

namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
	internal partial class ScanView : UserControl
	{
		public static readonly DependencyProperty ColumnsProperty =
			DependencyProperty.Register(nameof(Columns), typeof(int), typeof(ScanView),
				new PropertyMetadata(4, OnColumnsPropertyChanged));

		public static readonly DependencyProperty RowsProperty =
			DependencyProperty.Register(nameof(Rows), typeof(int), typeof(ScanView),
				new PropertyMetadata(1, OnRowsPropertyChanged));

		/// <summary>
		/// This reuses the rows callback, so changing the delay also rebuilds the slots and resets
		/// the scroll info.
		/// </summary>
		public static readonly DependencyProperty LastPageHoldDelayProperty =
			DependencyProperty.Register(nameof(LastPageHoldDelay), typeof(int), typeof(ScanView),
				new PropertyMetadata(500, OnRowsPropertyChanged)); // 500ms by default

		public static readonly DependencyProperty PagesProperty =
			DependencyProperty.Register(nameof(Pages), typeof(IEnumerable<ScanViewPageModel>), typeof(ScanView),
				new PropertyMetadata(Array.Empty<ScanViewPageModel>(), OnPagesPropertyChanged));

		private static readonly DependencyProperty SlotsProperty =
			DependencyProperty.Register(nameof(Slots), typeof(IEnumerable<ScanViewSlotViewModel>), typeof(ScanView),
				new PropertyMetadata(null));

		private static readonly DependencyProperty CanScrollProperty =
			DependencyProperty.Register(nameof(CanScroll), typeof(bool), typeof(ScanView),
				new PropertyMetadata(false));

		private static readonly DependencyProperty ScrollValueProperty =
			DependencyProperty.Register(nameof(ScrollValue), typeof(int), typeof(ScanView),
				new PropertyMetadata(0, OnScrollValuePropertyChanged));

		private static readonly DependencyProperty ScrollMaximumProperty =
			DependencyProperty.Register(nameof(ScrollMaximum), typeof(int), typeof(ScanView),
				new PropertyMetadata(1));

		/// <summary>
		/// Bounds in pixels for the decode size, so tiny or huge controls still decode thumbnails
		/// at a usable, bounded resolution.
		/// </summary>
		private const int MIN_RENDER_SIZE = 256;
		private const int MAX_RENDER_SIZE = 1024;

		private bool _isRendering;
		private readonly Queue<RenderOperation> _changeQueue = new Queue<RenderOperation>();
		private int _suspendScrollLayout;

		public ScanView()
		{
			InitializeComponent();
			Loaded += OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			Reset();
		}

		/// <summary>
		/// Clears queued renders, rebuilds empty slots for the current grid, then shows the first
		/// row.
		/// </summary>
		private void Reset()
		{
			_changeQueue.Clear();
			SetupSlots();
			UpdateScrollInfo();

			ScrollToRow(0);
		}

		public int Columns
		{
			get => (int)GetValue(ColumnsProperty);
			set => SetValue(ColumnsProperty, value);
		}

		private static void OnColumnsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is ScanView that && e.NewValue != e.OldValue)
			{
				that.SetupSlots();
				that.UpdateScrollInfo();
			}
		}

		public int Rows
		{
			get => (int)GetValue(RowsProperty);
			set => SetValue(RowsProperty, value);
		}

		private static void OnRowsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is ScanView that && e.NewValue != e.OldValue)
			{
				that.SetupSlots();
				that.UpdateScrollInfo();
			}
		}

		public int LastPageHoldDelay
		{
			get => (int)GetValue(LastPageHoldDelayProperty);
			set => SetValue(LastPageHoldDelayProperty, value);
		}

		private int CalculatedSlotCount => Rows * Columns;

		private bool CanScroll
		{
			get => (bool)GetValue(CanScrollProperty);
			set => SetValue(CanScrollProperty, value);
		}

		private int ScrollValue
		{
			get => (int)GetValue(ScrollValueProperty);
			set => SetValue(ScrollValueProperty, value);
		}

		private static void OnScrollValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is ScanView that && e.NewValue != e.OldValue)
			{
				that.OnScrollValueChanged((int)e.NewValue);
			}
		}

		/// <summary>
		/// The counter stops re-entry when ScrollToRow sets the scroll bar value, which feeds back
		/// into ScrollValue through the two-way binding.
		/// </summary>
		private void OnScrollValueChanged(int new_value)
		{
			// Suppress layout updates while we're in the process of updating the scroll value
			if (_suspendScrollLayout > 0) return;

			_suspendScrollLayout += 1;
			try
			{
				ScrollToRow(new_value);
			}
			finally
			{
				_suspendScrollLayout -= 1;
			}
		}

		private int ScrollMaximum
		{
			get => (int)GetValue(ScrollMaximumProperty);
			set => SetValue(ScrollMaximumProperty, value);
		}

		/// <summary>
		/// Row count rounded up to a whole number of screens. Example: 10 pages, 4 columns, 2 rows
		/// gives ceil(10/4)=3 rows, padded to 4.
		/// </summary>
		private int PaddedRowCount => // padded to multiple of rows
			((int)Math.Ceiling(PageCount / (double)Columns) + Rows - 1) / Rows * Rows;


		/// <summary>
		/// With the padded count above, ScrollMaximum is 4-2=2; ScrollValue is clamped so a
		/// shrinking grid cannot leave it beyond the end.
		/// </summary>
		private void UpdateScrollInfo()
		{
			CanScroll = PageCount > CalculatedSlotCount;
			ScrollMaximum = Math.Max(PaddedRowCount - Rows, 0);
			ScrollValue = Math.Min(ScrollValue, ScrollMaximum);
		}

		private void SetupSlots()
		{
			// Creates Rows*Columns fresh slots, which drops any images the old slots held.
			Slots = Enumerable.Range(0, CalculatedSlotCount)
				.Select(_ => new ScanViewSlotViewModel
				{
					IsEmpty = true
				})
				.ToArray(); // Array must be pre-sized so bindings connect
		}

		public IEnumerable<ScanViewPageModel> Pages
		{
			get => (IEnumerable<ScanViewPageModel>)GetValue(PagesProperty);
			// OnPagesPropertyChanged swaps subscriptions through the weak event manager.
			set => SetValue(PagesProperty, value);
		}

		/// <summary>
		/// Counts by enumerating Pages each time, so calls on a large non-list sequence repeat the
		/// full walk.
		/// </summary>
		private int PageCount => Pages?.Count() ?? 0;

		private IReadOnlyList<ScanViewSlotViewModel> Slots
		{
			get => (IReadOnlyList<ScanViewSlotViewModel>)GetValue(SlotsProperty);
			set => SetValue(SlotsProperty, value);
		}

		private int SlotCount => Slots?.Count() ?? 0;

		private static void OnPagesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is ScanView that && e.OldValue != e.NewValue)
			{
				that.UnsubscribeFromCollection(e.OldValue as INotifyCollectionChanged);
				that.SubscribeToCollection(e.NewValue as INotifyCollectionChanged);
				that.Reset();
			}
		}

		private void SubscribeToCollection(INotifyCollectionChanged? collection)
		{
			if (collection is not null)
			{
				CollectionChangedEventManager.AddHandler(collection, OnPagesCollectionChanged);
			}
		}

		private void UnsubscribeFromCollection(INotifyCollectionChanged? collection)
		{
			if (collection is not null)
			{
				CollectionChangedEventManager.RemoveHandler(collection, OnPagesCollectionChanged);
			}
		}

		/// <summary>
		/// Each added page is rendered in turn so new scans appear as they arrive; only Add is
		/// handled.
		/// </summary>
		private async void OnPagesCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				UpdateScrollInfo();
				int page_index = e.NewStartingIndex;
				foreach (ScanViewPageModel _ in e.NewItems!)
				{
					await ScrollToPageAsync(page_index, false);
					page_index += 1;
				}
			}
		}

		private void ScrollToRow(int index)
		{
			if (VerticalScroll.Value != index)
			{
				_suspendScrollLayout += 1;
				VerticalScroll.Value = index;
				_suspendScrollLayout -= 1;
			}

			// First page of the requested row; rendering is posted to the dispatcher so it runs
			// after the current scroll change completes.
			var page_index = index * Columns;

			_ = Dispatcher.BeginInvoke(() => ScrollToPageAsync(page_index, true));
		}

		/// <summary>
		/// When following a new page, moves the scroll bar to the first row of the page's screen
		/// so the view follows the page; a scroll to a row leaves the bar on that row. Then
		/// queues the render.
		/// </summary>
		private async Task ScrollToPageAsync(int page_index, bool fill_remaining_slots)
		{
			var row = page_index / Columns / Rows * Rows;
			if (!fill_remaining_slots && VerticalScroll.Value != row)
			{
				_suspendScrollLayout += 1;
				VerticalScroll.Value = row;
				_suspendScrollLayout -= 1;
			}

			var operation = new RenderOperation(page_index, fill_remaining_slots);
			await EnqueAndProcessAsync(operation);
		}

		/// <summary>
		/// Only one queue loop runs at a time; an operation added during a render is picked up by
		/// the running loop instead of starting a second one.
		/// </summary>
		private async Task EnqueAndProcessAsync(RenderOperation operation)
		{
			_changeQueue.Enqueue(operation);

			if (!_isRendering)
			{
				await ProcessQueueAsync();
			}
		}

		private async Task ProcessQueueAsync()
		{
			_isRendering = true;
			try
			{
				while (_changeQueue.TryDequeue(out var operation))
				{
					await RenderAsync(operation);
				}
			}
			finally
			{
				_isRendering = false;
			}
		}

		private async Task RenderAsync(RenderOperation operation)
		{
			// Make sure we are using a page that starts on a row begining
			var first_page_index = (operation.PageIndex / Columns / Rows) * Rows * Columns;

			// When following new pages only the pages up to the new one are shown; otherwise the
			// whole screen is filled.
			var page_count = operation.FillRemaining ? SlotCount : (operation.PageIndex - first_page_index + 1);

			var pages = Pages?.Skip(first_page_index).Take(page_count).ToArray() ?? [];
			// At most one page on a multi-slot grid means a fresh screen; clearing first and
			// yielding at Loaded priority lets the blank state render before the new page.
			if (pages.Length <= 1 && SlotCount > 1)
			{
				// Force a clear so that the re-render gets displayed

				foreach (var slot in Slots)
				{
					slot.Clear();
				}

				UpdateLayout();
				// make sure the changes are ui updated
				await Dispatcher.InvokeAsync(() => { }, System.Windows.Threading.DispatcherPriority.Loaded);
			}

			foreach (var (index, slot) in Slots.Index())
			{
				var page = pages.ElementAtOrDefault(index);
				if (page is null)
				{
					slot.Clear();
					continue;
				}

				slot.PageNumber = page.PageNumber;
				// The bitmap is reloaded only when the path changes, so re-rendering the same
				// screen keeps existing images.
				if (slot.ImagePath != page.Path)
				{
					slot.ImagePath = page.Path;
					slot.Image = await Task.Run(() => LoadBitmap(page.Path));
				}
				slot.IsEmpty = false;
			}

			// make sure the changes are ui updated
			await Dispatcher.InvokeAsync(() => { }, System.Windows.Threading.DispatcherPriority.Loaded);

			// When the last slot holds an image the screen is full, so it stays visible for
			// LastPageHoldDelay ms before the next queued render replaces it.
			if (Slots.Last().Image is not null)
			{
				if (LastPageHoldDelay > 0)
				{
					await Task.Delay(LastPageHoldDelay);
				}
			}
		}

		/// <summary>
		/// Runs on a background thread. Returns null for a missing file, which the slot shows as no
		/// image.
		/// </summary>
		private BitmapImage? LoadBitmap(string image_path)
		{
			if (!File.Exists(image_path)) return null;

			var image_info = ImageInfoQuery.GetImageInfo(image_path, 1, NullLogger.Instance);
			var render_size = CalculateBestFit(image_info);

			BitmapImage image = new();
			image.BeginInit();
			image.CacheOption = BitmapCacheOption.OnLoad;
			image.UriSource = new Uri(image_path, UriKind.Absolute);
			// The cutoff operation has been onerous on the CPU so it is worthwhile to perform this in advance
			image.DecodePixelWidth = (int)render_size.Width;
			image.DecodePixelHeight = (int)render_size.Height;
			image.EndInit();

			// Mark the Image freezable, so it can be used after it is created on the background thread.
			image.Freeze();

			return image;
		}

		/// <summary>
		/// Calculate the dimensions that will respect the supplied image's aspect ratio and fit the rendering area.
		/// </summary>
		private Size CalculateBestFit(ImageInfo image_info)
		{
			var max_size = GetImageRenderSizeLimit();
			var aspect_image = image_info.ImageWidthInches / image_info.ImageHeightInches;
			var aspect_frame = max_size.Width / max_size.Height;

			var render_size = max_size;

			// Example: a 1024x512 limit with a square image takes the else branch, giving 512x512.
			if (aspect_image > aspect_frame)
			{
				// image aspect ratio is wider than our frame aspect ratio
				// so we constrain width, resizing the height to match the image aspect ratio
				render_size.Height = max_size.Width * image_info.ImageHeight / image_info.ImageWidth;
			}
			else
			{
				// image aspect ratio is taller than our frame aspect ratio
				// so we constrain height, resizing the width to match the image aspect ratio
				render_size.Width = max_size.Height * image_info.ImageWidth / image_info.ImageHeight;
			}

			return render_size;
		}

		private Size GetImageRenderSizeLimit()
		{
			return Dispatcher.Invoke(() => new Size
			{
				Width = Math.Clamp(ActualWidth, MIN_RENDER_SIZE, MAX_RENDER_SIZE),
				Height = Math.Clamp(ActualHeight, MIN_RENDER_SIZE, MAX_RENDER_SIZE),
			});
		}

		private record RenderOperation(int PageIndex, bool FillRemaining)
		{ }
	}
}
