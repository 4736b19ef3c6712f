/*
 * Connects a NotateXpress annotation engine to an ImageXView as an image overlay, turns the
 * WPF-bound CurrentTool into toolbar defaults on a working layer, and reports results through
 * bound commands. The constructor builds the engine and its context menu once. OnAttach points the
 * engine at the view, loads serialized layers or creates one, applies the tool and only then lets
 * engine events through; OnDetach reverses those steps. Each forwarded annotation change
 * serializes all layers to a byte array for AnnotationsChangedCommand. Right-button drags with no
 * current tool draw a rubberband whose rectangle goes out through RubberbandReleasedCommand, and
 * public layer methods list, merge, clear, show or hide layers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Core.Common;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Logging;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.UI.Wpf.AnnotationTools;
using PriraTor.Desktop.UI.Wpf.MainViewer;
using PriraTor.Images.Drarivan;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using LoggerFactory = PriraTor.Core.Logging.LoggerFactory;
using SaveOptions = Drarivan.NotateXpressSdk.SaveOptions;
using LoadOptions = Drarivan.NotateXpressSdk.LoadOptions;
using LineTool = PriraTor.Desktop.UI.Wpf.AnnotationTools.LineTool;
using RectangleTool = PriraTor.Desktop.UI.Wpf.AnnotationTools.RectangleTool;
using TextTool = PriraTor.Desktop.UI.Wpf.AnnotationTools.TextTool;

namespace PriraTor.Desktop.UI.Wpf.Controls;

internal class AnnotationOverlayHandler : ImageOverlayHandler, ILayersCode, IDisposable
{
	private readonly ILogger _logger;

	/// <summary>
	/// Working layer that SelectCurrentTool and PasteImage write into; it is set by OnAttach,
	/// AddNewLayer and EnsureActiveLayer.
	/// </summary>
	private Layer _layer;

	/// <summary>
	/// Owned by this handler: created in the constructor, and disposed and set to null in Dispose.
	/// </summary>
	private NotateXpress _notateXpress;

	/// <summary>
	/// While true, annotation, selection and menu events from NotateXpress are not passed on. It
	/// starts true, is set on detach and during layer collapse, and is cleared only at the end of
	/// attach.
	/// </summary>
	private bool _ignoreAnnotationEvents = true;

	/// <summary>
	/// Set in OnAttach and null after OnDetach; the mouse and key handlers dereference it, so they
	/// are unsubscribed in OnDetach before it is cleared.
	/// </summary>
	private ImageXView _imageXView;

	private bool _isDisposed;

	public IAnnotationTool CurrentTool
	{
		get { return (IAnnotationTool)GetValue(CurrentToolProperty); }
		set { SetValue(CurrentToolProperty, value); }
	}

	public ICommand AnnotationsChangedCommand
	{
		get { return (ICommand)GetValue(AnnotationsChangedCommandProperty); }
		set { SetValue(AnnotationsChangedCommandProperty, value); }
	}

	public ICommand ChangeStampTextCommand
	{
		get { return (ICommand)GetValue(ChangeStampTextCommandProperty); }
		set { SetValue(ChangeStampTextCommandProperty, value); }
	}

	public ICommand BrandImageCommand
	{
		get { return (ICommand)GetValue(BrandImageCommandProperty); }
		set { SetValue(BrandImageCommandProperty, value); }
	}

	public ICommand RubberbandReleasedCommand
	{
		get { return (ICommand)GetValue(RubberbandReleasedCommandProperty); }
		set { SetValue(RubberbandReleasedCommandProperty, value); }
	}

	/// <summary>
	/// Changing this calls OnCurrentToolChanged, which only reconfigures the toolbar while
	/// attached; otherwise OnAttach applies the value later through SelectCurrentTool.
	/// </summary>
	public static readonly DependencyProperty CurrentToolProperty = DependencyProperty.Register("CurrentTool", typeof(IAnnotationTool), typeof(AnnotationOverlayHandler), new PropertyMetadata(null, OnCurrentToolChangedCallback));

	public static readonly DependencyProperty AnnotationsChangedCommandProperty = DependencyProperty.Register("AnnotationsChangedCommand", typeof(ICommand), typeof(AnnotationOverlayHandler), new PropertyMetadata(null));

	public static readonly DependencyProperty BrandImageCommandProperty = DependencyProperty.Register("BrandImageCommand", typeof(ICommand), typeof(AnnotationOverlayHandler), new PropertyMetadata(null));

	public static readonly DependencyProperty ChangeStampTextCommandProperty = DependencyProperty.Register("ChangeStampTextCommand", typeof(ICommand), typeof(AnnotationOverlayHandler), new PropertyMetadata(null));

	public static readonly DependencyProperty RubberbandReleasedCommandProperty = DependencyProperty.Register("RubberbandReleasedCommand", typeof(ICommand), typeof(AnnotationOverlayHandler), new PropertyMetadata(null));

	public AnnotationOverlayHandler()
	{
		Name = "AnnotationOverlayHandler";
		_logger = LoggerFactory.Instance.CreateLogger("AnnotationOverlayHandler");
		_notateXpress = new NotateXpress();
		_notateXpress.FontScaling = FontScaling.Pixels;
		_notateXpress.LineScaling = LineScaling.LineScalingInch;
		_notateXpress.ImagXpressLoad = false;
		_notateXpress.ImagXpressSave = false;
		_notateXpress.MenuSetItemVisible(MenuType.Context, AnnotationTool.None, 19, 0, subitem_visible: false, hidden: false);
		_notateXpress.MenuSetItemVisible(MenuType.Context, AnnotationTool.None, 25, 0, subitem_visible: false, hidden: false);
		_notateXpress.MenuSetItemVisible(MenuType.Context, AnnotationTool.None, 33, 0, subitem_visible: false, hidden: false);
		_notateXpress.MenuSetItemVisible(MenuType.Context, AnnotationTool.None, 1000, 0, subitem_visible: false, hidden: false);
		_notateXpress.MenuSetItemVisible(MenuType.Context, AnnotationTool.None, 1001, 0, subitem_visible: false, hidden: false);
		// These three ids, 20003, 20004 and 20002, must stay equal to the CustomMenuIds values so
		// OnMenuItemSelected can match the chosen item.
		_notateXpress.MenuAddItem(MenuType.Context, AnnotationTool.None, 20003, 0, "Brand annotation onto image", 1, 2);
		_notateXpress.MenuAddItem(MenuType.Context, AnnotationTool.None, 20004, 0, "Brand annotation onto image in colour", 1, 2);
		_notateXpress.MenuAddItem(MenuType.Context, AnnotationTool.None, 20002, 0, "Change Text", 1, 2);
		// Subscribed once for the handler's lifetime; each handler forwards nothing while
		// _ignoreAnnotationEvents is true, which is until the first OnAttach finishes.
		_notateXpress.AnnotationSelected += NotateXpress_AnnotationSelected;
		_notateXpress.AnnotationsChanged += NotateXpress_AnnotationsChanged;
		_notateXpress.MenuSelect += NotateXpress_MenuSelect;
	}

	protected override void OnAttach(ImageXView imagexview, byte[] annotation_data)
	{
		_imageXView = imagexview;
		_imageXView.MouseDown += ImageXView_MouseDown;
		_imageXView.MouseUp += ImageXView_MouseUp;
		_imageXView.MouseMove += ImageXView_MouseMove;
		_imageXView.PreviewKeyDown += ImageXView_PreviewKeyDown;
		_notateXpress.ClientWindow = imagexview.Handle;
		// Clearing first drops the previous image's layers, so loaded data replaces them instead
		// of adding to them.
		_notateXpress.Layers.Clear();
		// Null or empty data loads nothing, so the count check below creates a fresh layer.
		if (annotation_data != null && annotation_data.Length != 0)
		{
			LoadOptions load_options = new LoadOptions();
			load_options.AllLayers = true;
			load_options.PreserveWangLayers = false;
			load_options.UnicodeMode = true;
			load_options.AnnType = AnnotationType.NotateXpress;
			_notateXpress.Layers.FromByteArray(annotation_data, load_options);
		}
		if (_notateXpress.Layers.Count == 0)
		{
			AddNewLayer();
		}
		else
		{
			// With loaded layers, selections are cleared and the first layer becomes the working
			// layer, made active, visible and tool-enabled.
			MarkupUtil.UnselectAllElements(_notateXpress);
			_layer = _notateXpress.Layers[0];
			_layer.Active = true;
			_layer.Visible = true;
			_layer.Toolbar.Enabled = true;
		}
		// Runs only after _layer is set, because SelectCurrentTool writes into _layer's toolbar.
		SelectCurrentTool();
		// Cleared last, so any engine events raised while loading data and setting up the layer
		// are not forwarded.
		_ignoreAnnotationEvents = false;
	}

	protected override void OnDetach()
	{
		// Set before the layers are cleared, so change events caused by clearing are not forwarded
		// as an empty annotation set.
		_ignoreAnnotationEvents = true;
		_imageXView.MouseDown -= ImageXView_MouseDown;
		_imageXView.MouseUp -= ImageXView_MouseUp;
		_imageXView.MouseMove -= ImageXView_MouseMove;
		_imageXView.PreviewKeyDown -= ImageXView_PreviewKeyDown;
		_imageXView = null;
		_notateXpress.Layers.Clear();
		_notateXpress.ClientDisconnect();
	}

	private void ImageXView_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
	{
		// Disabling the rubberband cancels it: ImageXView_MouseUp only acts while
		// Rubberband.Enabled, so no RubberbandReleasedCommand follows.
		if (e.KeyCode == System.Windows.Forms.Keys.Escape)
		{
			_imageXView.Rubberband.Enabled = false;
			_imageXView.Rubberband.Clear();
		}
	}

	private void ImageXView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		if (_imageXView.Rubberband.Enabled)
		{
			_imageXView.Rubberband.Update(e.Location);
		}
	}

	private void ImageXView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		// A rubberband starts only on the right button with CurrentTool null; a PointerTool is not
		// null, so it does not start one.
		if (CurrentTool == null && e.Button == System.Windows.Forms.MouseButtons.Right)
		{
			_imageXView.Rubberband.Clear();
			_imageXView.Rubberband.Start(e.Location);
		}
	}

	private void ImageXView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		if (_imageXView.Rubberband.Enabled)
		{
			_imageXView.Rubberband.Update(e.Location);
			// The size is read after the last Update and before Stop.
			var rubberband_dimensions = _imageXView.Rubberband.Dimensions;
			_imageXView.Rubberband.Stop();
			// A click without a drag gives zero width or height and sends no command; for example,
			// pressing and releasing at the same point gives width 0.
			if (rubberband_dimensions.Width > 0 && rubberband_dimensions.Height > 0)
			{
				var command_args = new ImageToolElement { Tool = ImageTools.None, Area = rubberband_dimensions };
				RubberbandReleasedCommand?.Execute(command_args);
			}
		}
	}

	public override void OnKeyDown(KeyEventArgs e)
	{
		if (_ignoreAnnotationEvents)
		{
			return;
		}
		if (e.Key == Key.Delete)
		{
			// Only the selected layer's selected elements are removed, and Handled is set only
			// then, so Delete with nothing selected still reaches other handlers.
			var layer = _notateXpress.Layers.Selected();
			if (layer != null && layer.Elements.IsSelection)
			{
				layer.Elements.DeleteSelected();
				e.Handled = true;
			}
		}
	}

	private void NotateXpress_AnnotationsChanged(object sender, AnnotationsChangedEventArgs e)
	{
		if (!_ignoreAnnotationEvents)
		{
			OnAnnotationsChanged();
		}
	}

	private void NotateXpress_AnnotationSelected(object sender, AnnotationSelectedEventArgs e)
	{
		if (!_ignoreAnnotationEvents)
		{
			OnAnnotationSelected(e);
		}
	}

	private void OnAnnotationSelected(AnnotationSelectedEventArgs e)
	{
		// The Change Text item (id 20002) is shown only when the selected element is a stamp and
		// hidden for any other element.
		var is_stamp_tool = e.Element is StampTool;
		_notateXpress.MenuSetItemVisible(MenuType.Context, AnnotationTool.None, 20002, 0, is_stamp_tool, false);
	}

	private void NotateXpress_MenuSelect(object sender, MenuEventArgs e)
	{
		if (!_ignoreAnnotationEvents)
		{
			OnMenuItemSelected(e);
		}
	}

	private void OnMenuItemSelected(MenuEventArgs e)
	{
		// Exceptions from the bound commands or the stamp update are logged here and do not leave
		// the menu handler.
		try
		{
			switch (e.TopMenuId)
			{
				case (int)CustomMenuIds.BrandImage:
				case (int)CustomMenuIds.BrandImageInColour:
					// Both brand items share this path; AllowColour is true only for the colour
					// item, id 20004.
					var command_args = new BrandImageCommandArgs
					{
						AllowColour = e.TopMenuId == (int)CustomMenuIds.BrandImageInColour
					};
					BrandImageCommand?.Execute(command_args);
					break;
				case (int)CustomMenuIds.ChangeStampText:
					// The command gets the current text and may edit StampText or set Cancel; the
					// text is written back only when not cancelled, and with no command bound the
					// unchanged text is written back.
					if (e.Element is StampTool stamp_tool)
					{
						var args = new ChangeStampTextCommandArgs
						{
							StampText = stamp_tool.Text,
						};
						ChangeStampTextCommand?.Execute(args);
						if (args.Cancel)
						{
							break;
						}
						stamp_tool.Text = args.StampText;
					}
					break;
			}
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}
	}

	private void AddNewLayer()
	{
		_layer = new Layer();
		// The name records the local creation time; "hh" is the 12-hour clock with no AM or PM, so
		// 14:05:09 is written as 02:05:09, and "/" becomes the current culture's date separator.
		_layer.Name = DateTime.Now.ToString("dd/MM/yyyy | hh:mm:ss");
		_layer.Active = true;
		_layer.Visible = true;
		_layer.Toolbar.Enabled = true;
		_notateXpress.Layers.Add(_layer);
	}

	/// <summary>
	/// Reuses the selected layer when it is visible and otherwise adds a new one, so tools and
	/// pastes never target a hidden layer.
	/// </summary>
	private void EnsureActiveLayer()
	{
		if (_notateXpress.Layers.Count == 0)
		{
			AddNewLayer();
		}
		else
		{
			var layer = _notateXpress.Layers.Selected();
			if (!layer.Visible)
			{
				AddNewLayer();
			}
			else
			{
				_layer = layer;
			}
		}
	}

	private void OnAnnotationsChanged()
	{
		// Saves every layer, including user data, in the engine's own format, the same format
		// OnAttach loads.
		var save_options = new SaveOptions
		{
			AllLayers = true,
			AnnType = AnnotationType.NotateXpress,
			PreserveWangLayers = false,
			SaveUserData = true
		};
		var annotation_data = _notateXpress.Layers.SaveToByteArray(save_options);
		// True when at least one layer has an element; a single empty layer still produces data,
		// with HasElements false.
		var has_elements = _notateXpress.Layers.Cast<Layer>().Any(l => l.Elements.Count > 0);
		var notateXpress_args = new AnnotationsChangedCommandArgs { Data = annotation_data, HasElements = has_elements };
		AnnotationsChangedCommand?.Execute(notateXpress_args);
	}

	/// <summary>
	/// Values count up from 20002, so BrandImage is 20003 and BrandImageInColour is 20004, matching
	/// the ids added in the constructor; reordering the members changes that mapping.
	/// </summary>
	private enum CustomMenuIds
	{
		ChangeStampText = 20002,
		BrandImage,
		BrandImageInColour
	}

	private static void OnCurrentToolChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
	{
		((AnnotationOverlayHandler)sender).OnCurrentToolChanged();
	}

	private void OnCurrentToolChanged()
	{
		// When not attached nothing happens now; EnsureActiveLayer runs first so the new tool is
		// set on a visible layer.
		if (IsAttached)
		{
			EnsureActiveLayer();
			SelectCurrentTool();
		}
	}

	/// <summary>
	/// Maps the current tool's type to the layer's toolbar selection and defaults; PointerTool
	/// selects NoTool, and null or any unlisted type selects None.
	/// </summary>
	private void SelectCurrentTool()
	{
		switch (CurrentTool)
		{
			case FreehandTool tool:
				_layer.Toolbar.Selected = AnnotationTool.FreehandTool;
				_layer.Toolbar.FreehandToolbarDefaults.PenColor = tool.PenColour;
				_layer.Toolbar.FreehandToolbarDefaults.PenFillStyle = ConvertFillStyle(tool.FillStyle);
				_layer.Toolbar.FreehandToolbarDefaults.PenStyle = PenStyle.PenstyleSolid;
				_layer.Toolbar.FreehandToolbarDefaults.PenWidth = tool.PenSize;
				_layer.Toolbar.FreehandToolbarDefaults.Moveable = true;
				_layer.Toolbar.FreehandToolbarDefaults.Sizeable = true;
				break;
			// Highlighting uses the same freehand annotation with the same settings as
			// FreehandTool; only the values supplied by the tool differ.
			case HighlightTool tool:
				_layer.Toolbar.Selected = AnnotationTool.FreehandTool;
				_layer.Toolbar.FreehandToolbarDefaults.PenColor = tool.PenColour;
				_layer.Toolbar.FreehandToolbarDefaults.PenFillStyle = ConvertFillStyle(tool.FillStyle);
				_layer.Toolbar.FreehandToolbarDefaults.PenStyle = PenStyle.PenstyleSolid;
				_layer.Toolbar.FreehandToolbarDefaults.PenWidth = tool.PenSize;
				_layer.Toolbar.FreehandToolbarDefaults.Moveable = true;
				_layer.Toolbar.FreehandToolbarDefaults.Sizeable = true;
				break;
			case LineTool tool:
				_layer.Toolbar.Selected = AnnotationTool.LineTool;
				_layer.Toolbar.LineToolbarDefaults.PenColor = tool.PenColour;
				_layer.Toolbar.LineToolbarDefaults.PenStyle = ConvertLineStyle(tool.LineStyle);
				_layer.Toolbar.LineToolbarDefaults.PenFillStyle = ConvertFillStyle(tool.FillStyle);
				_layer.Toolbar.LineToolbarDefaults.PenWidth = tool.PenSize;
				_layer.Toolbar.LineToolbarDefaults.Moveable = true;
				_layer.Toolbar.LineToolbarDefaults.Sizeable = true;
				break;
			case PictureTool tool:
				_layer.Toolbar.Selected = AnnotationTool.ImageTool;
				_layer.Toolbar.ImageToolbarDefaults.AutoSize = AutoSize.AutoSizeObject;
				_layer.Toolbar.ImageToolbarDefaults.BackStyle = BackStyle.OpaqueBackground;
				_layer.Toolbar.ImageToolbarDefaults.TransparentColor = System.Drawing.Color.White;
				_layer.Toolbar.ImageToolbarDefaults.Moveable = true;
				_layer.Toolbar.ImageToolbarDefaults.Sizeable = true;
				// The image file is read from disk each time this tool becomes current, and its
				// DIB handle becomes the default for new image annotations.
				using (var imagx = new ImagXpressFactory(ExternalLicensingProxy.Instance).Create())
				{
					_logger.LogInformation($"Loading image from file '{tool.ImagePath}'");
					using (var image = ImageX.FromFile(imagx, tool.ImagePath))
					{
						_layer.Toolbar.ImageToolbarDefaults.DibHandle = image.ToHdib(true);
					}
				}
				break;
			case PointerTool:
				_layer.Toolbar.Selected = AnnotationTool.NoTool;
				break;
			case RectangleTool tool:
				_layer.Toolbar.Selected = AnnotationTool.RectangleTool;
				_layer.Toolbar.RectangleToolbarDefaults.BackStyle = ConvertBackStyle(tool.BackStyle);
				_layer.Toolbar.RectangleToolbarDefaults.FillColor = tool.BackColour;
				_layer.Toolbar.RectangleToolbarDefaults.PenColor = tool.PenColour;
				_layer.Toolbar.RectangleToolbarDefaults.PenWidth = tool.PenSize;
				_layer.Toolbar.RectangleToolbarDefaults.Moveable = true;
				_layer.Toolbar.RectangleToolbarDefaults.Sizeable = true;
				break;
			case RubberStampTool tool:
				_layer.Toolbar.Selected = AnnotationTool.StampTool;
				_layer.Toolbar.StampToolbarDefaults.BackStyle = ConvertBackStyle(tool.BackStyle);
				_layer.Toolbar.StampToolbarDefaults.BackColor = tool.BackColour;
				_layer.Toolbar.StampToolbarDefaults.PenColor = tool.PenColour;
				_layer.Toolbar.StampToolbarDefaults.PenWidth = tool.PenSize;
				_layer.Toolbar.StampToolbarDefaults.Text = tool.StampText;
				_layer.Toolbar.StampToolbarDefaults.TextColor = tool.TextColour;
				_layer.Toolbar.StampToolbarDefaults.TextFont = tool.Font.ToDrawingFont();
				_layer.Toolbar.StampToolbarDefaults.Moveable = true;
				_layer.Toolbar.StampToolbarDefaults.Sizeable = true;
				break;
			case StickyNoteTool tool:
				_layer.Toolbar.Selected = AnnotationTool.TextTool;
				// Sticky notes always get a transparent background whatever the tool says, and
				// unlike TextTool they are not set sizeable.
				_layer.Toolbar.TextToolbarDefaults.BackStyle = BackStyle.TransparentBackground;
				_layer.Toolbar.TextToolbarDefaults.BackColor = tool.BackColour;
				_layer.Toolbar.TextToolbarDefaults.PenColor = tool.PenColour;
				_layer.Toolbar.TextToolbarDefaults.PenWidth = tool.PenSize;
				_layer.Toolbar.TextToolbarDefaults.TextColor = tool.TextColour;
				_layer.Toolbar.TextToolbarDefaults.TextFont = tool.Font.ToDrawingFont();
				_layer.Toolbar.TextToolbarDefaults.Moveable = true;
				break;
			case TextTool tool:
				_layer.Toolbar.Selected = AnnotationTool.TextTool;
				_layer.Toolbar.TextToolbarDefaults.BackStyle = ConvertBackStyle(tool.BackStyle);
				_layer.Toolbar.TextToolbarDefaults.BackColor = tool.BackColour;
				_layer.Toolbar.TextToolbarDefaults.PenColor = tool.PenColour;
				_layer.Toolbar.TextToolbarDefaults.PenWidth = tool.PenSize;
				_layer.Toolbar.TextToolbarDefaults.TextColor = tool.TextColour;
				_layer.Toolbar.TextToolbarDefaults.TextFont = tool.Font.ToDrawingFont();
				_layer.Toolbar.TextToolbarDefaults.Moveable = true;
				_layer.Toolbar.TextToolbarDefaults.Sizeable = true;
				break;
			default:
				_layer.Toolbar.Selected = AnnotationTool.None;
				break;
		}
	}

	/// <summary>
	/// Solid and any value not listed give a solid pen.
	/// </summary>
	private static PenStyle ConvertLineStyle(PriraTor.Configuration.Models.AnnotationLineStyles line_style)
	{
		switch (line_style)
		{
			case PriraTor.Configuration.Models.AnnotationLineStyles.HatchedFine:
				return PenStyle.PenstyleHatchedFine;
			case PriraTor.Configuration.Models.AnnotationLineStyles.Dashed:
				return PenStyle.PenstyleDashed;
			case PriraTor.Configuration.Models.AnnotationLineStyles.Dotted:
				return PenStyle.PenstyleDotted;
			case PriraTor.Configuration.Models.AnnotationLineStyles.HatchedCoarse:
				return PenStyle.PenstyleHatchedCoarse;
			case PriraTor.Configuration.Models.AnnotationLineStyles.Solid:
			default:
				return PenStyle.PenstyleSolid;
		}
	}

	/// <summary>
	/// Transparent and any value not listed give a transparent fill; the default label's position
	/// in the switch does not change which case is taken.
	/// </summary>
	private static PenFillStyle ConvertFillStyle(PriraTor.Configuration.Models.AnnotationFillStyles fill_style)
	{
		switch (fill_style)
		{
			case PriraTor.Configuration.Models.AnnotationFillStyles.Horizontal:
				return PenFillStyle.PenFillHatchedHorizontal;
			case PriraTor.Configuration.Models.AnnotationFillStyles.Transparent:
			default:
				return PenFillStyle.PenFillTransparent;
			case PriraTor.Configuration.Models.AnnotationFillStyles.Vertical:
				return PenFillStyle.PenFillHatchedVertical;
		}
	}

	/// <summary>
	/// Transparent and any value not listed give a transparent background.
	/// </summary>
	private static BackStyle ConvertBackStyle(PriraTor.Configuration.Models.AnnotationBackStyles back_style)
	{
		switch (back_style)
		{
			case PriraTor.Configuration.Models.AnnotationBackStyles.Opaque:
				return BackStyle.OpaqueBackground;
			case PriraTor.Configuration.Models.AnnotationBackStyles.Solid:
				return BackStyle.SolidBackground;
			case PriraTor.Configuration.Models.AnnotationBackStyles.Transparent:
			default:
				return BackStyle.TransparentBackground;
		}
	}

	/// <summary>
	/// Handle is the zero-based layer index and LayerNumber is one-based, so the second layer gets
	/// Handle 1 and LayerNumber 2; handles are positions and shift when layers are removed.
	/// </summary>
	public LayerDetails[] RefreshLayerList()
	{
		var layer_details = new List<LayerDetails>();
		for (int i = 0; i < _notateXpress.Layers.Count; i++)
		{
			layer_details.Add(new LayerDetails
			{
				Handle = i,
				LayerNumber = i + 1,
				Name = _notateXpress.Layers[i].Name,
				Visible = _notateXpress.Layers[i].Visible
			});
		}
		return layer_details.ToArray();
	}

	/// <summary>
	/// Moves every element into the first layer and removes the other layers; with zero or one
	/// layer nothing happens and no change is reported.
	/// </summary>
	public void CollapseLayers()
	{
		if (_notateXpress.Layers.Count > 1)
		{
			var ignoreState = _ignoreAnnotationEvents;
			// Events are blocked while elements move so the steps are not reported one by one; the
			// earlier flag is restored and one change report is sent in finally, even if a step
			// throws.
			_ignoreAnnotationEvents = true;
			try
			{
				var firstLayer = _notateXpress.Layers[0];
				firstLayer.Select();
				for (int i = 1; i < _notateXpress.Layers.Count; i++)
				{
					var layer = _notateXpress.Layers[i];
					if (layer.Elements.Count > 0)
					{
						// Selecting all, cutting and pasting moves the elements, and deselecting
						// afterwards leaves nothing in the first layer selected.
						layer.Elements.SelectAll(true);
						layer.Elements.Cut();
						firstLayer.Elements.Paste();
						firstLayer.Elements.SelectAll(false);
					}
				}
				// Removing from the last index down keeps the indices still to be removed valid.
				for (int i = _notateXpress.Layers.Count - 1; i > 0; i--)
				{
					_notateXpress.Layers.RemoveAt(i);
				}
			}
			finally
			{
				_ignoreAnnotationEvents = ignoreState;
				OnAnnotationsChanged();
			}
		}
	}

	/// <summary>
	/// Clears without reporting a change or creating a layer; the next EnsureActiveLayer, from a
	/// tool change or paste, adds a fresh one.
	/// </summary>
	public void DeleteAllLayers()
	{
		_notateXpress.Layers.Clear();
	}

	/// <summary>
	/// With except_current the selected layer gets the opposite setting; for example, (false, true)
	/// hides and deactivates all other layers while the selected one stays active and visible. It
	/// returns true in every case.
	/// </summary>
	public bool SetAllLayersActiveAndVisible(bool layer_active_and_visible, bool except_current)
	{
		var current_layer = _notateXpress.Layers.Selected();
		foreach (Layer l in _notateXpress.Layers)
		{
			if (l == current_layer && except_current)
			{
				l.Active = !layer_active_and_visible;
				l.Visible = !layer_active_and_visible;
			}
			else
			{
				l.Active = layer_active_and_visible;
				l.Visible = layer_active_and_visible;
			}
		}
		return true;
	}

	public void PasteImage(ImageX image)
	{
		// The pasted image goes into the active visible layer at (100, 100) at its own size, and
		// the image tool is selected on that layer's toolbar.
		EnsureActiveLayer();
		_layer.Toolbar.Selected = AnnotationTool.ImageTool;
		_layer.Elements.Add(new ImageTool
		{
			BackStyle = BackStyle.TransparentBackground,
			DibHandle = image.ToHdib(false),
			BoundingRectangle = new System.Drawing.Rectangle(100, 100, image.Width, image.Height),
			Moveable = true,
			Sizeable = true
		});
	}

	/// <summary>
	/// Only the NotateXpress engine is released, and only when disposing is true; later calls do
	/// nothing because of _isDisposed.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!_isDisposed)
		{
			if (disposing)
			{
				_notateXpress?.Dispose();
				_notateXpress = null;
			}

			_isDisposed = true;
		}
	}

	public void Dispose()
	{
		Dispose(disposing: true);
	}
}
