/*
 * Hosts a WinForms image view (IXView) inside a WPF control and drives it through dependency
 * properties for the page, zoom, scroll target and overlay handlers. Changes to FilePage and
 * changes in visibility both lead to LoadImage, which opens the page from file and attaches the
 * current overlay handler; CloseImage detaches the handler and disposes the image. Requested zoom
 * (SolleVik) is pushed into the view's AutoResize and ZoomFactor. View events feed back the
 * read-only ActualSolleVik and ImageDisplayRectangle. The view and its ImagXpress workspace are
 * disposed when the dispatcher starts shutting down.
 */
using ScrollEventArgs = Drarivan.ImagXpressSdk.ScrollEventArgs;
using Drarivan.ImagXpressSdk;
using PriraTor.Desktop.Common;
using PriraTor.Images.Drarivan;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using Rectangle = System.Drawing.Rectangle;
using UserControl = System.Windows.Controls.UserControl;
using ContextMenu = System.Windows.Controls.ContextMenu;

namespace PriraTor.Desktop.UI.Wpf.Controls
{
	internal partial class ImageXViewWrapper : UserControl, IDisposable
	{
		/// <summary>
		/// Stands in as the view's WinForms context menu strip: any attempt to open it is cancelled
		/// and the WPF ContextMenu is opened instead, so a right-click on the hosted view shows the
		/// WPF menu.
		/// </summary>
		private class ContextMenuStripAdapter : System.Windows.Forms.ContextMenuStrip
		{
			private readonly ContextMenu _targetMenu;

			public ContextMenuStripAdapter(ContextMenu target_menu)
			{
				_targetMenu = target_menu;
			}

			protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
			{
				// Cancelling keeps the empty WinForms strip from ever appearing alongside the WPF
				// menu.
				e.Cancel = true;
				_targetMenu.IsOpen = true;
			}
		}

		public static readonly DependencyProperty FilePageProperty = DependencyProperty.Register(
			nameof(FilePage), typeof(ImageViewPage), typeof(ImageXViewWrapper), 
			new PropertyMetadata(OnFilePageChangedCallback));

		public static readonly DependencyProperty SolleVikProperty = DependencyProperty.Register(
			nameof(SolleVik), typeof(SolleVik), typeof(ImageXViewWrapper),
			new PropertyMetadata(OnSolleVikChangedCallback));

		public static readonly DependencyProperty ScrollTargetProperty = DependencyProperty.Register(
			nameof(ScrollTarget), typeof(ScrollTarget), typeof(ImageXViewWrapper),
			new PropertyMetadata(OnScrollTargetChangedCallback));

		/// <summary>
		/// Zoom the view actually reports, which can differ from the requested SolleVik, for
		/// example after the 5% clamp or a Ctrl+wheel switch to custom zoom.
		/// </summary>
		private static readonly DependencyPropertyKey ActualSolleVikPropertyKey 
			= DependencyProperty.RegisterReadOnly(nameof(ActualSolleVik), typeof(SolleVik), 
				typeof(ImageXViewWrapper), new PropertyMetadata());

		/// <summary>
		/// Reset to the default rectangle when an image is closed; recomputed after zoom, scroll
		/// and client-size changes of the view.
		/// </summary>
		private static readonly DependencyPropertyKey ImageDisplayRectanglePropertyKey
			= DependencyProperty.RegisterReadOnly(nameof(ImageDisplayRectangle), typeof(Rectangle),
				typeof(ImageXViewWrapper), new PropertyMetadata(Rectangle.Empty));

		public static readonly DependencyProperty ImageDisplayRectangleProperty 
			= ImageDisplayRectanglePropertyKey.DependencyProperty;

		public static readonly DependencyProperty OverlayHandlersProperty
			= DependencyProperty.Register(nameof(OverlayHandlers), typeof(ImageOverlayHandlerCollection),
				typeof(ImageXViewWrapper), new PropertyMetadata(OnOverlayHandlersChangedCallback));

		public static readonly DependencyProperty CurrentOverlayHandlerNameProperty
			= DependencyProperty.Register(nameof(CurrentOverlayHandlerName), typeof(string),
				typeof(ImageXViewWrapper), new PropertyMetadata(OnCurrentOverlayHandlerNameChangedCallback));

		private static readonly DependencyPropertyKey CurrentOverlayHandlerPropertyKey
			= DependencyProperty.RegisterReadOnly(nameof(CurrentOverlayHandler), typeof(ImageOverlayHandler),
				typeof(ImageXViewWrapper), new PropertyMetadata());

		public static readonly DependencyProperty CurrentOverlayHandlerProperty =
			CurrentOverlayHandlerPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey ImageIsFocusedPropertyKey
			= DependencyProperty.RegisterReadOnly(nameof(ImageIsFocused), typeof(bool),
				typeof(ImageXViewWrapper), new PropertyMetadata());

		public static readonly DependencyProperty ImageIsFocusedProperty
			= ImageIsFocusedPropertyKey.DependencyProperty;

		/// <summary>
		/// Page currently shown. LoadImage compares it by reference, so assigning the same instance
		/// again does nothing; CloseImage sets it to null so the next LoadImage reopens the page.
		/// </summary>
		private ImageViewPage _lastViewedPage;
        /// <summary>
        /// Becomes true on the first LoadImage made while visible and never resets, so later loads
        /// also happen while the control is hidden.
        /// </summary>
        private bool _controlInitialised;
		private bool _isDisposed;

		public ImagXpress ImagXpress { get; }

		public ImageXViewWrapper()
		{
			Initialized += ImageXViewWrapper_Initialized;
			Loaded += ImageXViewWrapper_Loaded;
			Unloaded += ImageXViewWrapper_Unloaded;
			IsVisibleChanged += ImageXViewWrapper_IsVisibleChanged;
			
			// Initialize Image XView (ImagXpress)
			ImagXpress = new ImagXpressFactory(PriraTor.Core.Common.ExternalLicensingProxy.Instance).Create();

			// IXView and WinFormsHost are named XAML elements, so they can be used only after
			// InitializeComponent has run.
			InitializeComponent();

			// Image XView internally implements LostFocus and GotFocus in a way that adds and removes 
			// event handlers, so we can't override OnLostFocus and OnGotFocus here. We thus need
			// to jump through some hoops to handle the stock WinForms events raw.
			IXView.GotFocus += IXViewOnGotFocus;
			IXView.LostFocus += IXViewOnLostFocus;
		}

		private void IXViewOnGotFocus(object sender, EventArgs e)
		{
			ImageIsFocused = true;
		}

		private void IXViewOnLostFocus(object sender, EventArgs e)
		{
			ImageIsFocused = false;
		}

		/// <summary>
		/// Connects the view to the ImagXpress workspace and subscribes to the view events that
		/// keep ActualSolleVik and ImageDisplayRectangle current.
		/// </summary>
		private void ImageXViewWrapper_Initialized(object sender, EventArgs e)
		{
			WinFormsHost.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;

			IXView.Workspace = ImagXpress;
			IXView.RefreshMode = RefreshMode.FullAtOnce;
			IXView.ZoomFactorChanged += IXView_ZoomFactorChanged;
			IXView.ScrollEvent += IXView_ScrollEvent;
			IXView.ClientSizeChanged += IXView_ClientSizeChanged;
			// Seeds ActualSolleVik from the view's starting AutoResize mode before any zoom has
			// been applied.
			UpdateActualSolleVik();
		}

		private void ImageXViewWrapper_Loaded(object sender, RoutedEventArgs e)
		{
			// Annotation tools are often databound so we need to explicitly apply a freezable's data
			// context to its children since DataContext cannot be inherited beyond Image XView due to
			// lack of an appropriate base control
			try
			{
				ContextMenu.DataContext = Tag;
				IXView.ContextMenuStrip = new ContextMenuStripAdapter(ContextMenu);
				// Applies any SolleVik that was set before the control loaded. Exceptions from
				// this block are swallowed, so a failure here leaves the control without an image
				// and without a message.
				ApplyZoomSettings();

			// Sometimes attaching an image while not Visible causes problems
            // So defer actually attaching the image until we determine the control is visible
				LoadImage();
			}
			catch
			{
				// Ignored
			}
		}

		/// <summary>
		/// Loading is deferred until the control is visible, and this handler starts that load.
		/// Once _controlInitialised is set, it also reloads when the control becomes hidden and
		/// FilePage has changed.
		/// </summary>
		private void ImageXViewWrapper_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			LoadImage();
		}

		/// <summary>
		/// The attached overlay handler sees each key first; if it marks the event Handled, the
		/// base WPF handling is skipped.
		/// </summary>
		protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
		{
			if (CurrentOverlayHandler != null && CurrentOverlayHandler.IsAttached)
			{
				CurrentOverlayHandler.OnKeyDown(e);
			}

			if (!e.Handled)
			{
				base.OnKeyDown(e);
			}
		}

		private void ContextMenu_Collapse(object sender, EventArgs e)
		{
			ContextMenu.IsOpen = true;
		}

		/// <summary>
		/// Detaches the handler and closes the image. Because CloseImage clears _lastViewedPage, a
		/// later load reopens the page rather than treating it as already shown.
		/// </summary>
		private void ImageXViewWrapper_Unloaded(object sender, RoutedEventArgs e)
		{
			
			try
			{
				if (CurrentOverlayHandler != null && CurrentOverlayHandler.IsAttached)
				{
					CurrentOverlayHandler.Detach();
				}

				CloseImage();
			}
			catch
			{
				//ignored
			}
		}

		private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
		{
			try
			{
				Dispose();
			}
			catch
			{
				//ignored
			}
		}

		/// <summary>
		/// The setter skips SetValue when the same instance is assigned. Bindings set the property
		/// directly without this setter, and their changes still reach OnFilePageChangedCallback.
		/// </summary>
		public ImageViewPage FilePage
		{
			get { return (ImageViewPage)GetValue(FilePageProperty); }
			set
			{
				if (!ReferenceEquals((ImageViewPage)GetValue(FilePageProperty), value))
				{
					SetValue(FilePageProperty, value);
				}
			}
		}

		public SolleVik SolleVik
		{
			get { return (SolleVik)GetValue(SolleVikProperty); }
			set
			{
				var currentZoom = (SolleVik)GetValue(SolleVikProperty);
				// Compares both zoom type and percentage, so (Percentage, 1.5) and (Percentage,
				// 1.5) do not trigger a second ApplyZoomSettings.
				if (!value.ValueEquals(currentZoom))
				{
					SetValue(SolleVikProperty, value);
				}
			}
		}

		public SolleVik ActualSolleVik { get { return (SolleVik)GetValue(ActualSolleVikPropertyKey.DependencyProperty); } }

		public ScrollTarget ScrollTarget
		{
			get { return (ScrollTarget) GetValue(ScrollTargetProperty); }
			set { SetValue(ScrollTargetProperty, value); }
		}

		public Rectangle ImageDisplayRectangle
		{
			get
			{
				return (Rectangle)GetValue(ImageDisplayRectangleProperty);
			}
			private set
			{
				SetValue(ImageDisplayRectanglePropertyKey, value);
			}
		}


		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ImageOverlayHandlerCollection OverlayHandlers
		{
			get { return GetValue(OverlayHandlersProperty) as ImageOverlayHandlerCollection; }
			set { SetValue(OverlayHandlersProperty, value); }
		}

		public string CurrentOverlayHandlerName
		{
			// Returns an empty string instead of null, and SelectOverlayHandler treats an empty
			// name as no handler.
			get { return GetValue(CurrentOverlayHandlerNameProperty) as string ?? string.Empty; }
			set { SetValue(CurrentOverlayHandlerNameProperty, value); }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ImageOverlayHandler CurrentOverlayHandler
		{
			get { return GetValue(CurrentOverlayHandlerProperty) as ImageOverlayHandler; }
			private set { SetValue(CurrentOverlayHandlerPropertyKey, value); }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ImageIsFocused
		{
			// The pattern `is true` reads an unset or null value as false.
			get { return GetValue(ImageIsFocusedProperty) is true; }
			private set { SetValue(ImageIsFocusedPropertyKey, value); }
		}

		/// <summary>
		/// Example: a hidden control whose image was never loaded returns at once; the first call
		/// made while visible sets the flag and opens FilePage. A PageNumber of 0 or less opens
		/// page 1 because of Math.Max.
		/// </summary>
		private void LoadImage()
		{
			if (!IsVisible && !_controlInitialised)
			{
				return;
			}
			_controlInitialised = true;
			var newPage = FilePage;
			if (ReferenceEquals(newPage, _lastViewedPage))
			{
				return; // nothing to do
			}
			// CloseImage clears _lastViewedPage, so only the assignment at the end of this method
			// records the new page. A null page leaves the view empty and is recorded as the last
			// page.
			CloseImage();
			if (newPage != null)
			{
				IXView.Image = ImageX.FromFile(ImagXpress, newPage.Path, Math.Max(1, newPage.PageNumber));
				if (CurrentOverlayHandler != null)
				{
					// The handler is attached only after the new image is in the view.
					CurrentOverlayHandler.Attach(IXView, FilePage?.AnnotationData);
				}	
			}
			_lastViewedPage = newPage;
		}

		/// <summary>
		/// Runs in this order: detach the handler while the image is still present, take the image
		/// out of the view, dispose it, then clear the display rectangle. The view therefore never
		/// holds a disposed image. With no image, only _lastViewedPage is cleared.
		/// </summary>
		private void CloseImage()
		{
			var image = IXView.Image;
			_lastViewedPage = null;
			if (image != null)
			{
				if (CurrentOverlayHandler != null && CurrentOverlayHandler.IsAttached)
				{
					CurrentOverlayHandler.Detach();
				}
                IXView.Image = null;
				image.Dispose();
				ImageDisplayRectangle = default(Rectangle);
			}
		}

		/// <summary>
		/// Reopens the page from file on every call, so the RGB and brightness settings apply to
		/// the original pixels and do not add up across previews. A null argument, or one with
		/// neither flag set, shows the unadjusted page again. _lastViewedPage stays the same, so
		/// LoadImage still sees this page as shown.
		/// </summary>
		public void PreviewColourAndBrightness(ColourAndBrightness colour_and_brightness)
		{
			if (_lastViewedPage != null)
			{
				ImageX existingImage = IXView.Image;
				var processedImage = ImageX.FromFile(ImagXpress, _lastViewedPage.Path, Math.Max(1, _lastViewedPage.PageNumber));
				if (colour_and_brightness != null && (colour_and_brightness.ColourIsSet || colour_and_brightness.BrightnessIsSet))
				{
					using (var processor = new Processor(ImagXpress, processedImage))
					{
						if (colour_and_brightness.ColourIsSet)
						{
							processor.AdjustRGB(AdjustType.Absolute, colour_and_brightness.Red, colour_and_brightness.Green,
								colour_and_brightness.Blue);
						}

						if (colour_and_brightness.BrightnessIsSet)
						{
							processor.Brightness(Convert.ToInt16(colour_and_brightness.Brightness));
						}
					}
				}
				IXView.Image = processedImage;
				// The old image is disposed only after the view holds the new one.
				existingImage?.Dispose();
			}
		}

		/// <summary>
		/// Names are matched with string.Equals, which is ordinal and case-sensitive. An empty name
		/// clears the handler. An unknown name sets CurrentOverlayHandler to null and then throws
		/// KeyNotFoundException before the handler switch below runs.
		/// </summary>
		private void SelectOverlayHandler(string name)
		{
			var previousHandler = CurrentOverlayHandler;
			if (!string.IsNullOrEmpty(name))
			{
				var nextTool = OverlayHandlers?.FirstOrDefault(
														tool => string.Equals(tool.Name, name));
				CurrentOverlayHandler = nextTool;

				if (CurrentOverlayHandler == null)
				{
					throw new KeyNotFoundException("Could not find annotation tool with name '" + name + "'");
				}
			}
			else
			{
				CurrentOverlayHandler = null;
			}

			if (previousHandler != CurrentOverlayHandler)
			{
				if (previousHandler != null && previousHandler.IsAttached)
				{
					previousHandler.Detach();
				}

				// When the control is hidden or has no page, the new handler is not attached here;
				// LoadImage attaches it once an image is loaded.
				if (CurrentOverlayHandler != null && IsVisible && FilePage != null)
				{
					CurrentOverlayHandler.Attach(IXView, FilePage?.AnnotationData);
				}
			}
		}

		private void IXView_ZoomFactorChanged(object sender, ZoomFactorChangedEventArgs e)
		{
			// Clamps custom zoom to a minimum of 0.05 (5%). The assignment re-raises this event,
			// which then updates ActualSolleVik, so returning here avoids doing it twice.
			if (IXView.AutoResize == AutoResizeType.CustomZoom && IXView.ZoomFactor < 0.05)
			{
				// IXView dips below its internal minimum of 0.05 - need to force it back up to
				// 0.05 as I doubt anyone needs to zoom out further than that
				IXView.ZoomFactor = 0.05;
				return;
			}

			UpdateActualSolleVik();
			// Recomputed after each zoom change because the visible part of the image depends on
			// the zoom factor.
			ImageDisplayRectangle = new ImageDisplay(IXView).GetImageDisplayRectangle();
		}

		private void IXView_ClientSizeChanged(object sender, EventArgs e)
		{
			ImageDisplayRectangle = new ImageDisplay(IXView).GetImageDisplayRectangle();
		}

		private void IXView_ScrollEvent(object sender, ScrollEventArgs e)
		{
			ImageDisplayRectangle = new ImageDisplay(IXView).GetImageDisplayRectangle();
		}

		/// <summary>
		/// Maps the view's mode back to a zoom type: ResizeToFit is reported as FitToHeight, and
		/// NoResize or any unlisted mode as BestFit. The percentage is always the view's
		/// ZoomFactor, so FitToWidth at 0.5 yields (FitToWidth, 0.5).
		/// </summary>
		private void UpdateActualSolleVik()
		{
			var zoomType = IXView.AutoResize == AutoResizeType.NoResize ? ZoomTypes.BestFit 
				: IXView.AutoResize == AutoResizeType.CustomZoom ? ZoomTypes.Percentage 
				: IXView.AutoResize == AutoResizeType.FitToWidth ? ZoomTypes.FitToWidth
				: IXView.AutoResize == AutoResizeType.ResizeToFit ? ZoomTypes.FitToHeight
				: ZoomTypes.BestFit;
			SetValue(ActualSolleVikPropertyKey, new SolleVik(zoomType, IXView.ZoomFactor));
		}

		private static void OnFilePageChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var ctl = sender as ImageXViewWrapper;
			ctl?.OnFilePageChanged();
		}

		private static void OnSolleVikChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var ctl = sender as ImageXViewWrapper;
			ctl?.ApplyZoomSettings();
		}

		private static void OnScrollTargetChangedCallback(DependencyObject sender,
																										DependencyPropertyChangedEventArgs e)
		{
			var ctl = sender as ImageXViewWrapper;
			ctl?.ApplyScrollTarget();
		}

		private static void OnOverlayHandlersChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var ctl = sender as ImageXViewWrapper;
			// The old and new values are compared by reference, so assigning the same collection
			// instance again does not run the duplicate check or reselect the handler.
			if (ctl != null && e.OldValue != e.NewValue)
			{
				ctl.OnAnnotationToolsChanged(e.OldValue as IList<ImageOverlayHandler>, e.NewValue as IList<ImageOverlayHandler>);
			}
		}

		/// <summary>
		/// A null list or a list with one item skips the duplicate-name check. Afterwards the
		/// current name is looked up in the new list, and this throws if that list has no handler
		/// with the name.
		/// </summary>
		private void OnAnnotationToolsChanged(IList<ImageOverlayHandler> old_value,
												IList<ImageOverlayHandler> new_value)
		{
			if (new_value != null && new_value.Count > 1)
			{
				var duplicatedNames = new_value.GroupBy(tool => tool.Name)
												.Where(group => group.Count() > 1);
				if (duplicatedNames.Any())
				{
					throw new Exception(@"Annotation tools list contains duplicate names");
				}
			}
			SelectOverlayHandler(CurrentOverlayHandlerName);
		}

		private static void OnCurrentOverlayHandlerNameChangedCallback(DependencyObject sender,
																		DependencyPropertyChangedEventArgs e)
		{
			// Null and empty names count as different here, but both end in no handler being
			// selected.
			if (!string.Equals((string)e.OldValue, (string)e.NewValue))
			{
				((ImageXViewWrapper)sender).SelectOverlayHandler(e.NewValue as string);
			}
        }

		/// <summary>
		/// Changes only the view's AutoResize mode; the requested SolleVik property keeps its old
		/// value.
		/// </summary>
		private void IXView_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Force custom-zoom mode if control is pressed while mouse wheel scrolling
			if (System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control && IXView.AutoResize != AutoResizeType.CustomZoom)
			{
				IXView.AutoResize = AutoResizeType.CustomZoom;
			}
		}

		#region Dispose

		/// <summary>
		/// _isDisposed makes repeated calls do nothing. IDisposable overlay handlers are disposed
		/// first, then the view, then the ImagXpress instance that was given to the view as its
		/// Workspace.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!_isDisposed)
			{
				if (disposing)
				{
					if (OverlayHandlers != null)
					{
						foreach (var overlayHandler in OverlayHandlers)
						{
							(overlayHandler as IDisposable)?.Dispose();
						}
					}
					IXView.Dispose();
					ImagXpress.Dispose();
				}
				_isDisposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}

		#endregion
		private void OnFilePageChanged() { LoadImage();	}
		
		/// <summary>
		/// Example: (Percentage, 1.5) sets CustomZoom with a ZoomFactor of 1.5. Other zoom types
		/// set only AutoResize and leave the factor to the view. Each property is assigned only
		/// when its value differs.
		/// </summary>
		private void ApplyZoomSettings()
		{
			var zoom = SolleVik;
			// Unknown zoom types fall back to NoResize, which UpdateActualSolleVik reports as
			// BestFit.
			var wantedAutoResize = zoom.ZoomType switch 
			{
				ZoomTypes.BestFit => AutoResizeType.NoResize,
				ZoomTypes.FitToHeight => AutoResizeType.ResizeToFit,
				ZoomTypes.FitToWidth => AutoResizeType.FitToWidth,
				ZoomTypes.Percentage => AutoResizeType.CustomZoom,
				_ => (AutoResizeType?)null
			} ?? AutoResizeType.NoResize;
			if (IXView.AutoResize != wantedAutoResize)
			{
				IXView.AutoResize = wantedAutoResize;
			}
			if (wantedAutoResize == AutoResizeType.CustomZoom && IXView.ZoomFactor != zoom.Percentage)
			{
				IXView.ZoomFactor = zoom.Percentage;
			}
			UpdateActualSolleVik();
		}
		
		/// <summary>
		/// Runs only from the ScrollTarget change callback, so it does nothing and is not retried
		/// when the target is NoZoom or the view has no image. Corners become 1×1 rectangles at the
		/// image edges; for an 800×600 image, BottomRight scrolls to (800, 600, 1, 1).
		/// </summary>
		private void ApplyScrollTarget()
		{
			var target = ScrollTarget;
			if (target.ZoomRegion != ZoomRegions.NoZoom)
			{
				if (IXView?.Image != null)
				{
					var scrollWrapper = new ImageDisplay(IXView);

					switch (target.ZoomRegion)
					{
							case ZoomRegions.BottomLeft:
								scrollWrapper.ScrollAreaIntoView(new Rectangle(0,IXView.Image.Height, 1,1), target.HorizontalAlignment);
								break;
							case ZoomRegions.BottomRight:
								scrollWrapper.ScrollAreaIntoView(new Rectangle(IXView.Image.Width,IXView.Image.Height, 1,1), target.HorizontalAlignment);
								break;
							case ZoomRegions.TopLeft:
								scrollWrapper.ScrollAreaIntoView(new Rectangle(0,0, 1,1), target.HorizontalAlignment);
								break;
							case ZoomRegions.TopRight:
								scrollWrapper.ScrollAreaIntoView(new Rectangle(IXView.Image.Width,0, 1,1), target.HorizontalAlignment);
								break;
							case ZoomRegions.CustomArea:
								scrollWrapper.ScrollAreaIntoView(target.CustomZoomArea, target.HorizontalAlignment);
								break;
					}
				}
			}
		}
	}
}
