/*
 * Connects the annotation toolbar's view model to an IAnnotationViewer. The constructor builds the
 * view model with option view models for each tool, built-in presets and commands. Each Select
 * command turns the current option values into a new annotation tool object and hands it to the
 * viewer as CurrentTool. PropertyChanged on any option view model rebuilds whichever tool the
 * viewer currently holds, so edits apply without reselecting. LoadSettings copies
 * AppConfig.AnnotationTools into the view models and SaveChanges writes them back, converting
 * colours through OLE integers. Colour, font, picture and stamp-text edits use modal WinForms
 * dialogs owned by the viewer's window.
 */
using System;
using System.Drawing;
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using PresenterBase = PriraTor.UI.Wpf.Framework.PresenterBaseDeprecated<PriraTor.Desktop.UI.Wpf.AnnotationToolbar.AnnotationToolbarViewModel, System.Windows.Controls.UserControl>;

namespace PriraTor.Desktop.UI.Wpf.AnnotationToolbar
{
    /// <summary>
    /// Holds the toolbar view model through the base class. Callers drive it by setting Enabled and
    /// by calling LoadSettings and SaveChanges, neither of which is called from inside this class.
    /// </summary>
    internal class AnnotationToolbarPresenter : PresenterBase
    {
        #region Fields

        /// <summary>
        /// Supplies AppConfig.AnnotationTools for load and save, and CommonDataFolder for the
        /// picture dialog. It is also passed on to the layers form and the stamp text form.
        /// </summary>
        private readonly AppContext _appContext;
        private readonly ILogger _logger;
        /// <summary>
        /// Receives every tool built here through CurrentTool. It also supplies the owner window
        /// for every dialog, the placeholder resolver for stamp text, the layer manager, and the
        /// redact and brand operations.
        /// </summary>
        private readonly IAnnotationViewer _annotationViewer;
        /// <summary>
        /// True only while LoadSettings runs. OnToolOptionsChanged returns early while it is set,
        /// so filling dozens of properties does not rebuild the current tool once per property.
        /// </summary>
        private bool _isLoading;

        #endregion


        #region Constructors

        /// <summary>
        /// Only app_context and annotation_viewer are checked for null. The view model is assigned
        /// first because every later statement reaches into its child tool view models.
        /// AttachViewModelEvents runs last, once the view model is complete.
        /// </summary>
        public AnnotationToolbarPresenter(AppContext app_context, IAnnotationViewer annotation_viewer, ILogger logger)
        {
            _appContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
            _annotationViewer = annotation_viewer ?? throw new ArgumentNullException(nameof(annotation_viewer));
            _logger = logger;

            // Most toolbar buttons map to Select methods that install a drawing tool. Redact
            // words, brand and layers use the same button mechanism but run an action instead.
            // Brand is the only asynchronous command.
            base.ViewModel = new AnnotationToolbarViewModel
            {
                Enabled = true,
                FreehandTool = new FreehandToolViewModel(),
                HighlightTool = new HighlightToolViewModel(),
                LineTool = new LineToolViewModel(),
                StampTool = new StampToolViewModel(),
                TextTool = new TextToolViewModel(),
                RectangleTool = new RectangleToolViewModel(),
                StickyNoteTool = new StickyNoteToolViewModel(),
                SelectPointerTool = this.Register(new DelegateCommand(SelectPointerTool)),
                SelectHighlightTool = this.Register(new DelegateCommand(SelectHighlightTool)),
                SelectFreehandTool = this.Register(new DelegateCommand(SelectFreehandTool)),
                SelectLineTool = this.Register(new DelegateCommand(SelectLineTool)),
                SelectRectangleTool = this.Register(new DelegateCommand(SelectRectangleTool)),
                SelectRedactWordsTool = this.Register(new DelegateCommand(ShowRedactWordsDialog)),
                SelectTextTool = this.Register(new DelegateCommand(SelectTextTool)),
                SelectStickyNoteTool = this.Register(new DelegateCommand(SelectStickyNoteTool)),
                SelectRubberStampTool = this.Register(new DelegateCommand(SelectRubberStampTool)),
                SelectPictureTool = this.Register(new DelegateCommand(SelectPictureTool)),
                SelectBrandTool = this.Register(new AsyncDelegateCommand(BrandAnnotations)),
                SelectLayersTool = this.Register(new DelegateCommand(ShowLayersForm))
            };

            // Colour picker commands are created without Register, unlike the toolbar buttons
            // above. Every option view model shares the one OnToolOptionsChanged handler, which
            // decides what to rebuild from the viewer's current tool, not from which view model
            // raised the event.
            base.ViewModel.FreehandTool.PickColour = new DelegateCommand(FreehandToolPickColour);
            base.ViewModel.FreehandTool.PropertyChanged += OnToolOptionsChanged;

            base.ViewModel.HighlightTool.PickColour = new DelegateCommand(HighlightToolPickColour);
            base.ViewModel.HighlightTool.PropertyChanged += OnToolOptionsChanged;

            base.ViewModel.LineTool.PickColour = new DelegateCommand(LineToolPickColour);
            base.ViewModel.LineTool.PropertyChanged += OnToolOptionsChanged;

            // A single font instance is shared by all four stamp presets and all four sticky note
            // presets. Applying any of them hands this same object to the tool's view model.
            AnnotationFontConfiguration default_stamp_font = new AnnotationFontConfiguration
            {
                Name = "Times New Roman",
                Size = 28
            };
            // Every stamp preset uses a Solid back style with the border colour equal to the back
            // colour. Only the back and text colours differ between them.
            base.ViewModel.StampTool.Presets.Add(new StampToolPreset
            {
                Name = "White Text/ Black Redaction",
                BackColour = Color.Black,
                BackStyle = AnnotationBackStyles.Solid,
                BorderColour = Color.Black,
                BorderThickness = 1,
                Font = default_stamp_font,
                TextColour = Color.White
            });
            base.ViewModel.StampTool.Presets.Add(new StampToolPreset
            {
                Name = "White Text / Red Redaction",
                BackColour = Color.Red,
                BackStyle = AnnotationBackStyles.Solid,
                BorderColour = Color.Red,
                BorderThickness = 1,
                Font = default_stamp_font,
                TextColour = Color.White
            });
            base.ViewModel.StampTool.Presets.Add(new StampToolPreset
            {
                Name = "White Text / Yellow Redaction",
                BackColour = Color.Yellow,
                BackStyle = AnnotationBackStyles.Solid,
                BorderColour = Color.Yellow,
                BorderThickness = 1,
                Font = default_stamp_font,
                TextColour = Color.White
            });
            base.ViewModel.StampTool.Presets.Add(new StampToolPreset
            {
                Name = "Black Text / White Redaction",
                BackColour = Color.White,
                BackStyle = AnnotationBackStyles.Solid,
                BorderColour = Color.White,
                BorderThickness = 1,
                Font = default_stamp_font,
                TextColour = Color.Black
            });
            // ContextMenuOpening refreshes the items' display names. The text item commands
            // maintain the TextItems list and its single selected entry.
            base.ViewModel.StampTool.ContextMenuOpening = new DelegateCommand(StampContextMenuOpening);
            base.ViewModel.StampTool.ApplyPreset = new DelegateCommand<StampToolPreset>(ApplyStampPreset);
            base.ViewModel.StampTool.PickBackColour = new DelegateCommand(StampToolPickBackColour);
            base.ViewModel.StampTool.PickBorderColour = new DelegateCommand(StampToolPickBorderColour);
            base.ViewModel.StampTool.PickTextColour = new DelegateCommand(StampToolPickTextColour);
            base.ViewModel.StampTool.SelectFont = new DelegateCommand(SelectStampToolFont);
            base.ViewModel.StampTool.AddTextItem = new DelegateCommand(AddNewStampTextItem);
            base.ViewModel.StampTool.SelectTextItem = new DelegateCommand<StampTextItem>(SelectStampTextItem);
            base.ViewModel.StampTool.ClearSelectedTextItem = new DelegateCommand(RemoveSelectedStampTextItem);
            base.ViewModel.StampTool.ClearTextItems = new DelegateCommand(ClearStampTextItems);
            base.ViewModel.StampTool.PropertyChanged += OnToolOptionsChanged;

            base.ViewModel.TextTool.PickBackColour = new DelegateCommand(TextToolPickBackColour);
            base.ViewModel.TextTool.PickBorderColour = new DelegateCommand(TextToolPickBorderColour);
            base.ViewModel.TextTool.PickTextColour = new DelegateCommand(TextToolPickTextColour);
            base.ViewModel.TextTool.SelectFont = new DelegateCommand(SelectTextToolFont);
            base.ViewModel.TextTool.PropertyChanged += OnToolOptionsChanged;

            // Rectangle presets vary back style as well as colour. Black Out and White Out use
            // Solid, the two highlights use Translucent, and White Transparent uses Clear.
            base.ViewModel.RectangleTool.Presets.Add(new RectangleToolPreset
            {
                Name = "Black Out",
                BackColour = Color.Black,
                BackStyle = AnnotationBackStyles.Solid,
                BorderColour = Color.Black,
                BorderThickness = 1
            });
            base.ViewModel.RectangleTool.Presets.Add(new RectangleToolPreset
            {
                Name = "Red Highlight",
                BackColour = Color.Red,
                BackStyle = AnnotationBackStyles.Translucent,
                BorderColour = Color.Red,
                BorderThickness = 1
            });
            base.ViewModel.RectangleTool.Presets.Add(new RectangleToolPreset
            {
                Name = "Yellow Highlight",
                BackColour = Color.Yellow,
                BackStyle = AnnotationBackStyles.Translucent,
                BorderColour = Color.Yellow,
                BorderThickness = 1
            });
            base.ViewModel.RectangleTool.Presets.Add(new RectangleToolPreset
            {
                Name = "White Out",
                BackColour = Color.White,
                BackStyle = AnnotationBackStyles.Solid,
                BorderColour = Color.White,
                BorderThickness = 1
            });
            base.ViewModel.RectangleTool.Presets.Add(new RectangleToolPreset
            {
                Name = "White Transparent",
                BackColour = Color.White,
                BackStyle = AnnotationBackStyles.Clear,
                BorderColour = Color.White,
                BorderThickness = 1
            });
            // ApplyPreset receives the chosen preset object as its command parameter.
            base.ViewModel.RectangleTool.ApplyPreset = new DelegateCommand<RectangleToolPreset>(ApplyRectangleToolPreset);
            base.ViewModel.RectangleTool.PickBackColour = new DelegateCommand(RectangleToolPickBackColour);
            base.ViewModel.RectangleTool.PickBorderColour = new DelegateCommand(RectangleToolPickBorderColour);
            base.ViewModel.RectangleTool.PropertyChanged += OnToolOptionsChanged;

            // Sticky note presets reuse the stamp presets' colours and font but set no back style,
            // and ApplyStickyNoteToolPreset copies none.
            base.ViewModel.StickyNoteTool.Presets.Add(new StickyNoteToolPreset
            {
                Name = "White Text/Black Redaction",
                BackColour = Color.Black,
                BorderColour = Color.Black,
                BorderThickness = 1,
                Font = default_stamp_font,
                TextColour = Color.White
            });
            base.ViewModel.StickyNoteTool.Presets.Add(new StickyNoteToolPreset
            {
                Name = "White Text/Red Redaction",
                BackColour = Color.Red,
                BorderColour = Color.Red,
                BorderThickness = 1,
                Font = default_stamp_font,
                TextColour = Color.White
            });
            base.ViewModel.StickyNoteTool.Presets.Add(new StickyNoteToolPreset
            {
                Name = "White Text/Yellow Redaction",
                BackColour = Color.Yellow,
                BorderColour = Color.Yellow,
                BorderThickness = 1,
                Font = default_stamp_font,
                TextColour = Color.White
            });
            base.ViewModel.StickyNoteTool.Presets.Add(new StickyNoteToolPreset
            {
                Name = "Black Text/White Redaction",
                BackColour = Color.White,
                BorderColour = Color.White,
                BorderThickness = 1,
                Font = default_stamp_font,
                TextColour = Color.Black
            });
            base.ViewModel.StickyNoteTool.ApplyPreset = new DelegateCommand<StickyNoteToolPreset>(ApplyStickyNoteToolPreset);
            base.ViewModel.StickyNoteTool.PickBackColour = new DelegateCommand(StickyNoteToolPickBackColour);
            base.ViewModel.StickyNoteTool.PickBorderColour = new DelegateCommand(StickyNoteToolPickBorderColour);
            base.ViewModel.StickyNoteTool.PickTextColour = new DelegateCommand(StickyNoteToolPickTextColour);
            base.ViewModel.StickyNoteTool.SelectFont = new DelegateCommand(SelectStickyNoteTextToolFont);
            base.ViewModel.StickyNoteTool.PropertyChanged += OnToolOptionsChanged;

            AttachViewModelEvents();
        }

        #endregion


        #region Methods

        /// <summary>
        /// Enabling always switches to the pointer tool. Disabling clears both the highlighted
        /// button and the viewer's tool, so nothing stays active while the toolbar is off.
        /// </summary>
        public bool Enabled
        {
            get => base.ViewModel.Enabled;
            set
            {
                base.ViewModel.Enabled = value; 
                if (base.ViewModel.Enabled)
                    SelectPointerTool();
                else
                    SetCurrentTool(ToolbarButtons.None, null);
            }
        }

        /// <summary>
        /// Copies every option from AppConfig.AnnotationTools into the tool view models. The flag
        /// is reset in finally, so an exception while reading the configuration cannot leave option
        /// changes ignored for good. It does not rebuild the viewer's current tool itself.
        /// </summary>
        public void LoadSettings()
        {
            _isLoading = true;
            try
            {
                AnnotationToolsConfiguration config = _appContext.AppConfig.AnnotationTools;

                // Each colour goes through ConvertOleToColour because the configuration stores
                // colours as OLE integers.
                base.ViewModel.FreehandTool.Colour = ConvertOleToColour(config.FreehandPenColour);
                base.ViewModel.FreehandTool.FillStyle = config.FreehandPenFillStyle;
                base.ViewModel.FreehandTool.Thickness = config.FreehandPenSize;

                base.ViewModel.HighlightTool.Colour = ConvertOleToColour(config.HighlightPenColour);
                base.ViewModel.HighlightTool.FillStyle = config.HighlightPenFillStyle;
                base.ViewModel.HighlightTool.Thickness = config.HighlightPenSize;

                base.ViewModel.LineTool.Colour = ConvertOleToColour(config.LineToolPenColour);
                base.ViewModel.LineTool.FillStyle = config.LineToolPenFillStyle;
                base.ViewModel.LineTool.Thickness = config.LineToolPenSize;
                base.ViewModel.LineTool.LineStyle = config.LineToolPenStyle;

                base.ViewModel.StampTool.BackColour = ConvertOleToColour(config.StampToolBackColour);
                base.ViewModel.StampTool.BackStyle = config.StampToolBackStyle;
                base.ViewModel.StampTool.BorderColour = ConvertOleToColour(config.StampToolPenColour);
                base.ViewModel.StampTool.BorderThickness = config.StampToolPenSize;
                // Fonts pass through DeepClone on the way in and on the way out in SaveChanges,
                // instead of assigning the configuration's font object directly.
                base.ViewModel.StampTool.Font = config.StampToolFont.DeepClone();
                base.ViewModel.StampTool.TextColour = ConvertOleToColour(config.StampToolTextColour);
                // Recent stamp texts are reloaded from scratch. A null list adds nothing, empty
                // strings are skipped, and duplicates collapse to their first occurrence, so ["A",
                // "", "A", "B"] gives items A and B. Name starts as the raw text;
                // StampContextMenuOpening later replaces it with a resolved, shortened label.
                base.ViewModel.StampTool.TextItems.Clear();
                config.StampToolRecentText?
                    .Where(s => !string.IsNullOrEmpty(s))
                    .Distinct()
                    .ToList()?
                    .ForEach(text_format =>
                    {
                        base.ViewModel.StampTool.TextItems.Add(new StampTextItem
                        {
                            Name = text_format,
                            Text = text_format
                        });
                    });
                // Selects the first item, or clears the selection when the list is empty. This
                // keeps SelectedTextItem from pointing at an item that existed before the reload.
                SelectStampTextItem(base.ViewModel.StampTool.TextItems.FirstOrDefault());

                // The text tool has no back style setting to load; SelectTextTool always supplies
                // Translucent.
                base.ViewModel.TextTool.BackColour = ConvertOleToColour(config.TextToolBackColour);
                base.ViewModel.TextTool.BorderColour = ConvertOleToColour(config.TextToolPenColour);
                base.ViewModel.TextTool.BorderThickness = config.TextToolPenSize;
                base.ViewModel.TextTool.Font = config.TextToolFont.DeepClone();
                base.ViewModel.TextTool.TextColour = ConvertOleToColour(config.TextToolTextColour);

                base.ViewModel.RectangleTool.BackColour = ConvertOleToColour(config.RectangleToolFillColour);
                base.ViewModel.RectangleTool.BackStyle = config.RectangleToolBackStyle;
                base.ViewModel.RectangleTool.BorderColour = ConvertOleToColour(config.RectangleToolPenColour);
                base.ViewModel.RectangleTool.BorderThickness = config.RectangleToolPenSize;

                base.ViewModel.StickyNoteTool.BackColour = ConvertOleToColour(config.StickyBackColour);
                base.ViewModel.StickyNoteTool.BorderColour = ConvertOleToColour(config.StickyPenColour);
                base.ViewModel.StickyNoteTool.BorderThickness = config.StickyPenSize;
                base.ViewModel.StickyNoteTool.Font = config.StickyFont.DeepClone();
                base.ViewModel.StickyNoteTool.TextColour = ConvertOleToColour(config.StickyTextColour);
            }
            finally
            {
                _isLoading = false;
            }
        }

        /// <summary>
        /// Writes every tool option back into the same configuration object. It only sets
        /// properties; nothing here persists the configuration elsewhere.
        /// </summary>
        public void SaveChanges()
        {
            AnnotationToolsConfiguration config = _appContext.AppConfig.AnnotationTools;

            config.FreehandPenColour = ConvertColourToOle(base.ViewModel.FreehandTool.Colour);
            config.FreehandPenFillStyle = base.ViewModel.FreehandTool.FillStyle;
            config.FreehandPenSize = base.ViewModel.FreehandTool.Thickness;

            config.HighlightPenColour = ConvertColourToOle(base.ViewModel.HighlightTool.Colour);
            config.HighlightPenFillStyle = base.ViewModel.HighlightTool.FillStyle;
            config.HighlightPenSize = base.ViewModel.HighlightTool.Thickness;

            config.LineToolPenColour = ConvertColourToOle(base.ViewModel.LineTool.Colour);
            config.LineToolPenFillStyle = base.ViewModel.LineTool.FillStyle;
            config.LineToolPenSize = base.ViewModel.LineTool.Thickness;
            config.LineToolPenStyle = base.ViewModel.LineTool.LineStyle;

            config.StampToolBackColour = ConvertColourToOle(base.ViewModel.StampTool.BackColour);
            config.StampToolBackStyle = base.ViewModel.StampTool.BackStyle;
            config.StampToolFont = base.ViewModel.StampTool.Font.DeepClone();
            config.StampToolPenColour = ConvertColourToOle(base.ViewModel.StampTool.BorderColour);
            config.StampToolPenSize = base.ViewModel.StampTool.BorderThickness;
            // Only Text is stored, with empty strings dropped, since names are rebuilt from the
            // text. Duplicates added through AddNewStampTextItem are kept here and removed by
            // Distinct on the next LoadSettings.
            config.StampToolRecentText = base.ViewModel.StampTool.TextItems.Select(i => i.Text).Where(s => !string.IsNullOrEmpty(s)).ToList();
            config.StampToolTextColour = ConvertColourToOle(base.ViewModel.StampTool.TextColour);

            config.TextToolBackColour = ConvertColourToOle(base.ViewModel.TextTool.BackColour);
            config.TextToolPenColour = ConvertColourToOle(base.ViewModel.TextTool.BorderColour);
            config.TextToolPenSize = base.ViewModel.TextTool.BorderThickness;
            config.TextToolFont = base.ViewModel.TextTool.Font.DeepClone();
            config.TextToolTextColour = ConvertColourToOle(base.ViewModel.TextTool.TextColour);

            config.RectangleToolFillColour = ConvertColourToOle(base.ViewModel.RectangleTool.BackColour);
            config.RectangleToolBackStyle = base.ViewModel.RectangleTool.BackStyle;
            config.RectangleToolPenColour = ConvertColourToOle(base.ViewModel.RectangleTool.BorderColour);
            config.RectangleToolPenSize = base.ViewModel.RectangleTool.BorderThickness;

            config.StickyBackColour = ConvertColourToOle(base.ViewModel.StickyNoteTool.BackColour);
            config.StickyPenColour = ConvertColourToOle(base.ViewModel.StickyNoteTool.BorderColour);
            config.StickyPenSize = base.ViewModel.StickyNoteTool.BorderThickness;
            config.StickyFont = base.ViewModel.StickyNoteTool.Font.DeepClone();
            config.StickyTextColour = ConvertColourToOle(base.ViewModel.StickyNoteTool.TextColour);
        }

        /// <summary>
        /// The one place where the highlighted button and the viewer's tool change together. A
        /// button with a null tool marks an action in progress; None with null means no tool at
        /// all.
        /// </summary>
        private void SetCurrentTool(ToolbarButtons button, AnnotationTools.IAnnotationTool tool)
        {
            base.ViewModel.SelectedButton = button;
            _annotationViewer.CurrentTool = tool;
        }

        /// <summary>
        /// Each Select method builds a new tool object from the current option values. Later option
        /// edits reach the viewer only when OnToolOptionsChanged calls the method again.
        /// </summary>
        private void SelectFreehandTool() => SetCurrentTool(ToolbarButtons.FreehandTool, new AnnotationTools.FreehandTool
        {
            PenColour = base.ViewModel.FreehandTool.Colour,
            PenSize = base.ViewModel.FreehandTool.Thickness,
            FillStyle = base.ViewModel.FreehandTool.FillStyle
        });

        private void SelectHighlightTool() => SetCurrentTool(ToolbarButtons.HighlightTool, new AnnotationTools.HighlightTool
        {
            PenColour = base.ViewModel.HighlightTool.Colour,
            PenSize = base.ViewModel.HighlightTool.Thickness,
            FillStyle = base.ViewModel.HighlightTool.FillStyle
        });

        private void SelectLineTool() => SetCurrentTool(ToolbarButtons.LineTool, new AnnotationTools.LineTool
        {
            PenColour = base.ViewModel.LineTool.Colour,
            PenSize = base.ViewModel.LineTool.Thickness,
            FillStyle = base.ViewModel.LineTool.FillStyle,
            LineStyle = base.ViewModel.LineTool.LineStyle
        });

        private void SelectPictureTool()
        {
            // The eight label and pattern pairs are joined with '|' into the dialog's Filter
            // string. FilterIndex is 1-based, so 1 picks All Documents, which lists every
            // extension below.
            string[] filters = { "All Documents|*.tif;*.pdf;*.bmp;*.gif;*.jpg;*.jp2;*.png", "TIFF Images|*.tif", "PDF Images|*.pdf", "BMP Images|*.bmp", "GIF Images|*.gif", "JPEG Images|*.jpg", "JPEG 2000 Images|*.jp2", "PNG Images|*.png" };

            using (System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog())
            {
                dialog.Filter = string.Join("|", filters);
                dialog.FilterIndex = 1;
                dialog.DefaultExt = ".tif";
                dialog.Title = "Insert Picture";
                // The dialog opens in a Pictures folder under the common data folder.
                dialog.InitialDirectory = global::PriraTor.IO.PathUtil.Combine(_appContext.CommonDataFolder, "Pictures");

                // Cancelling the dialog leaves no tool selected, not the tool that was active
                // before.
                if (dialog.ShowDialog(_annotationViewer.ViewWin32Window) == System.Windows.Forms.DialogResult.OK)
                {
                    SetCurrentTool(ToolbarButtons.PictureTool, new AnnotationTools.PictureTool
                    {
                        ImagePath = dialog.FileName
                    });
                }
                else
                {
                    SetCurrentTool(ToolbarButtons.None, null);
                }
            }
        }

        /// <summary>
        /// PointerTool takes no options, so OnToolOptionsChanged has no case for it and leaves it
        /// in place.
        /// </summary>
        private void SelectPointerTool() => SetCurrentTool(ToolbarButtons.PointerTool, new AnnotationTools.PointerTool());
        private void SelectRectangleTool() => SetCurrentTool(ToolbarButtons.RectangleTool, new AnnotationTools.RectangleTool
        {
            BackColour = base.ViewModel.RectangleTool.BackColour,
            BackStyle = base.ViewModel.RectangleTool.BackStyle,
            PenColour = base.ViewModel.RectangleTool.BorderColour,
            PenSize = base.ViewModel.RectangleTool.BorderThickness
        });

        /// <summary>
        /// Placeholders in the selected text item are resolved now, through the viewer's
        /// ReplaceTextPlaceholders, and the result is stored in StampText. With no selection the
        /// stamp text is empty. A rebuild through OnToolOptionsChanged resolves the placeholders
        /// again.
        /// </summary>
        private void SelectRubberStampTool()
        {
            string stamp_text = StampTextPlaceholderReplacer.ReplacePlaceholders(base.ViewModel.StampTool.SelectedTextItem?.Text ?? string.Empty, _annotationViewer.ReplaceTextPlaceholders, _logger);
            SetCurrentTool(ToolbarButtons.RubberStampTool, new AnnotationTools.RubberStampTool
            {
                BackColour = base.ViewModel.StampTool.BackColour,
                BackStyle = base.ViewModel.StampTool.BackStyle,
                Font = base.ViewModel.StampTool.Font,
                PenColour = base.ViewModel.StampTool.BorderColour,
                PenSize = base.ViewModel.StampTool.BorderThickness,
                StampText = stamp_text,
                TextColour = base.ViewModel.StampTool.TextColour
            });
        }

        /// <summary>
        /// Sticky notes take no back style; only colours, border and font reach the tool.
        /// </summary>
        private void SelectStickyNoteTool() => SetCurrentTool(ToolbarButtons.StickyNoteTool, new AnnotationTools.StickyNoteTool
        {
            BackColour = base.ViewModel.StickyNoteTool.BackColour,
            PenColour = base.ViewModel.StickyNoteTool.BorderColour,
            PenSize = base.ViewModel.StickyNoteTool.BorderThickness,
            Font = base.ViewModel.StickyNoteTool.Font,
            TextColour = base.ViewModel.StickyNoteTool.TextColour
        });

        /// <summary>
        /// Back style is always Translucent here, whatever the other text options say.
        /// </summary>
        private void SelectTextTool() => SetCurrentTool(ToolbarButtons.TextTool, new AnnotationTools.TextTool
        {
            BackColour = base.ViewModel.TextTool.BackColour,
            BackStyle = AnnotationBackStyles.Translucent,
            PenColour = base.ViewModel.TextTool.BorderColour,
            PenSize = base.ViewModel.TextTool.BorderThickness,
            Font = base.ViewModel.TextTool.Font,
            TextColour = base.ViewModel.TextTool.TextColour
        });

        /// <summary>
        /// The Layers button shows as selected, with no drawing tool, while the modal form is open.
        /// Any exception from the form is logged and swallowed. Finally clears the selection to
        /// None, unlike redact and brand, which return to the pointer tool.
        /// </summary>
        private void ShowLayersForm()
        {
            _logger.LogInformation("Showing Layers Form");
            SetCurrentTool(ToolbarButtons.LayersTool, null);
            try
            {
                using (Layers_Form form = new Layers_Form(_appContext, _annotationViewer.LayerManager, _logger))
                {
                    form.ShowDialog(_annotationViewer.ViewWin32Window);
                }
            }
            catch (Exception e)
            {
                // The exception is passed as a message template argument, so it is rendered into
                // the message text rather than attached as the entry's exception.
                _logger.LogError("{ex}", e);
            }
            finally
            {
                SetCurrentTool(ToolbarButtons.None, null);
            }
            _logger.LogInformation("Layers Form Closed");
        }

        /// <summary>
        /// Rebuilds the viewer's current tool after any option change, so new colours or sizes
        /// apply at once. It matches on the current tool's type, not on the sender. A change to the
        /// line options while the rectangle tool is active therefore rebuilds the rectangle tool
        /// with the same values. Pointer, picture and null tools fall through unchanged.
        /// </summary>
        private void OnToolOptionsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_isLoading) return;
            switch (_annotationViewer.CurrentTool)
            {
                case AnnotationTools.FreehandTool _:
                    SelectFreehandTool();
                    break;
                case AnnotationTools.HighlightTool _:
                    SelectHighlightTool();
                    break;
                case AnnotationTools.LineTool _:
                    SelectLineTool();
                    break;
                case AnnotationTools.RubberStampTool _:
                    SelectRubberStampTool();
                    break;
                case AnnotationTools.TextTool _:
                    SelectTextTool();
                    break;
                case AnnotationTools.RectangleTool _:
                    SelectRectangleTool();
                    break;
                case AnnotationTools.StickyNoteTool _:
                    SelectStickyNoteTool();
                    break;
            }
        }

        /// <summary>
        /// Shows a solid-colour picker seeded with the current colour and returns the user's
        /// choice. On cancel it returns the current colour unchanged, so callers can assign the
        /// result unconditionally.
        /// </summary>
        private Color PickColour(Color current_colour)
        {
            using (System.Windows.Forms.ColorDialog dialog = new System.Windows.Forms.ColorDialog())
            {
                dialog.AllowFullOpen = true;
                dialog.Color = current_colour;
                dialog.SolidColorOnly = true;
                this._logger.LogInformation("Showing ColorDialog");
                // Only an OK result replaces the colour.
                return dialog.ShowDialog(_annotationViewer.ViewWin32Window) == System.Windows.Forms.DialogResult.OK ? dialog.Color : current_colour;
            }
        }

        /// <summary>
        /// Each picker reads and writes the same property, so a cancelled dialog writes back the
        /// value already there.
        /// </summary>
        private void FreehandToolPickColour() => base.ViewModel.FreehandTool.Colour = PickColour(base.ViewModel.FreehandTool.Colour);
        private void HighlightToolPickColour() => base.ViewModel.HighlightTool.Colour = PickColour(base.ViewModel.HighlightTool.Colour);
        private void LineToolPickColour() => base.ViewModel.LineTool.Colour = PickColour(base.ViewModel.LineTool.Colour);
        private void StampToolPickBackColour() => base.ViewModel.StampTool.BackColour = PickColour(base.ViewModel.StampTool.BackColour);
        private void StampToolPickBorderColour() => base.ViewModel.StampTool.BorderColour = PickColour(base.ViewModel.StampTool.BorderColour);
        private void StampToolPickTextColour() => base.ViewModel.StampTool.TextColour = PickColour(base.ViewModel.StampTool.TextColour);

        /// <summary>
        /// Seeds the dialog from the current font. On OK it builds a new configuration from the
        /// chosen font, taking its size in points, so 12 points becomes 12m. On cancel it returns
        /// the same instance that was passed in.
        /// </summary>
        private AnnotationFontConfiguration SelectFont(AnnotationFontConfiguration current_font)
        {
            using (System.Windows.Forms.FontDialog dialog = new System.Windows.Forms.FontDialog())
            {
                dialog.Font = current_font.ToDrawingFont();
                this._logger.LogInformation("Showing FontDialog");
                if (dialog.ShowDialog(_annotationViewer.ViewWin32Window) == System.Windows.Forms.DialogResult.OK)
                {
                    return new AnnotationFontConfiguration
                    {
                        Name = dialog.Font.Name,
                        Bold = dialog.Font.Bold,
                        Italic = dialog.Font.Italic,
                        Size = Convert.ToDecimal(dialog.Font.SizeInPoints),
                        Strikethrough = dialog.Font.Strikeout,
                        Underline = dialog.Font.Underline
                    };
                }
                else
                {
                    return current_font;
                }
            }
        }

        /// <summary>
        /// Recomputes every item's display name just before the menu shows, so the labels reflect
        /// what the placeholders resolve to at that moment. Text itself is left untouched.
        /// </summary>
        private void StampContextMenuOpening()
        {
            foreach (StampTextItem item in base.ViewModel.StampTool.TextItems)
            {
                item.Name = GenerateNameFromStampText(item.Text);
            }
        }

        private void SelectStampToolFont() => base.ViewModel.StampTool.Font = SelectFont(base.ViewModel.StampTool.Font);

        /// <summary>
        /// Copies the preset's styling onto the stamp options and leaves text items and selection
        /// as they are. The font assigned is the preset's shared instance.
        /// </summary>
        private void ApplyStampPreset(StampToolPreset stamp_preset)
        {
            base.ViewModel.StampTool.BackColour = stamp_preset.BackColour;
            base.ViewModel.StampTool.BackStyle = stamp_preset.BackStyle;
            base.ViewModel.StampTool.BorderColour = stamp_preset.BorderColour;
            base.ViewModel.StampTool.BorderThickness = stamp_preset.BorderThickness;
            base.ViewModel.StampTool.Font = stamp_preset.Font;
            base.ViewModel.StampTool.TextColour = stamp_preset.TextColour;
        }

        /// <summary>
        /// The selected item's text, converted to long format, seeds the input form, which edits it
        /// through the ref parameter. The form also receives the two placeholder strings. On OK the
        /// result is converted back to short format, appended and selected. On cancel the list is
        /// unchanged. With no selection the form starts from an empty string.
        /// </summary>
        private void AddNewStampTextItem()
        {
            string new_text_format = StampTextPlaceholderReplacer.ConvertToLongFormat(base.ViewModel.StampTool.SelectedTextItem?.Text ?? string.Empty, _logger);
            using (InputRubberStampText_Form form = new InputRubberStampText_Form(_appContext, _logger))
            {
                if (form.ShowDialogAndGetStampText(_annotationViewer.ViewWin32Window, ref new_text_format, "<dd/mm/yyyy>", "<hh:mm:ss dd/mm/yyyy>") == System.Windows.Forms.DialogResult.OK)
                {
                    new_text_format = StampTextPlaceholderReplacer.ConvertToShortFormat(new_text_format, _logger);
                    StampTextItem new_item = new StampTextItem
                    {
                        Name = GenerateNameFromStampText(new_text_format),
                        Text = new_text_format
                    };
                    base.ViewModel.StampTool.TextItems.Add(new_item);
                    SelectStampTextItem(new_item);
                }
            }
        }

        /// <summary>
        /// Builds a one-line label. Placeholders are resolved, each run of CR and LF characters
        /// becomes "...", and text longer than 27 characters is cut to 25 plus "...". For example
        /// "Line1\r\nLine2" becomes "Line1...Line2". A 30-character result becomes 28 characters,
        /// while one of exactly 27 stays whole.
        /// </summary>
        private string GenerateNameFromStampText(string stamp_text)
        {
            string new_name = StampTextPlaceholderReplacer.ReplacePlaceholders(stamp_text, _annotationViewer.ReplaceTextPlaceholders, _logger);
            new_name = System.Text.RegularExpressions.Regex.Replace(new_name, @"[\n\r]+", "...");
            if (new_name.Length > 27)
            {
                new_name = new_name.Substring(0, 25) + "...";
            }
            return new_name;
        }

        /// <summary>
        /// Keeps IsSelected true on at most the chosen item and mirrors the choice in
        /// SelectedTextItem. Passing null clears both.
        /// </summary>
        private void SelectStampTextItem(StampTextItem selected_item)
        {
            foreach (StampTextItem item in base.ViewModel.StampTool.TextItems)
            {
                if (item != selected_item) item.IsSelected = false;
            }
            base.ViewModel.StampTool.SelectedTextItem = selected_item;
            if (selected_item != null) selected_item.IsSelected = true;
        }

        /// <summary>
        /// Removes the selected item if there is one, then selects the first remaining item, or
        /// none if the list is now empty. With nothing selected beforehand, it still selects the
        /// first item.
        /// </summary>
        private void RemoveSelectedStampTextItem()
        {
            StampTextItem selected_item = base.ViewModel.StampTool.SelectedTextItem;
            if (selected_item != null)
            {
                base.ViewModel.StampTool.TextItems.Remove(selected_item);
            }
            SelectStampTextItem(base.ViewModel.StampTool.TextItems.FirstOrDefault());
        }

        /// <summary>
        /// SelectedTextItem is cleared directly. After Clear no items remain whose IsSelected would
        /// need resetting.
        /// </summary>
        private void ClearStampTextItems()
        {
            base.ViewModel.StampTool.TextItems.Clear();
            base.ViewModel.StampTool.SelectedTextItem = null;
        }

        private void TextToolPickBackColour() => base.ViewModel.TextTool.BackColour = PickColour(base.ViewModel.TextTool.BackColour);
        private void TextToolPickBorderColour() => base.ViewModel.TextTool.BorderColour = PickColour(base.ViewModel.TextTool.BorderColour);
        private void TextToolPickTextColour() => base.ViewModel.TextTool.TextColour = PickColour(base.ViewModel.TextTool.TextColour);
        private void SelectTextToolFont() => base.ViewModel.TextTool.Font = SelectFont(base.ViewModel.TextTool.Font);

        private void RectangleToolPickBackColour() => base.ViewModel.RectangleTool.BackColour = PickColour(base.ViewModel.RectangleTool.BackColour);
        private void RectangleToolPickBorderColour() => base.ViewModel.RectangleTool.BorderColour = PickColour(base.ViewModel.RectangleTool.BorderColour);

        /// <summary>
        /// Copies the preset's back colour, back style and border onto the rectangle options.
        /// </summary>
        private void ApplyRectangleToolPreset(RectangleToolPreset rectangle_preset)
        {
            base.ViewModel.RectangleTool.BackColour = rectangle_preset.BackColour;
            base.ViewModel.RectangleTool.BackStyle = rectangle_preset.BackStyle;
            base.ViewModel.RectangleTool.BorderColour = rectangle_preset.BorderColour;
            base.ViewModel.RectangleTool.BorderThickness = rectangle_preset.BorderThickness;
        }

        private void StickyNoteToolPickBackColour() => base.ViewModel.StickyNoteTool.BackColour = PickColour(base.ViewModel.StickyNoteTool.BackColour);

        private void StickyNoteToolPickBorderColour() => base.ViewModel.StickyNoteTool.BorderColour = PickColour(base.ViewModel.StickyNoteTool.BorderColour);

        private void StickyNoteToolPickTextColour() => base.ViewModel.StickyNoteTool.TextColour = PickColour(base.ViewModel.StickyNoteTool.TextColour);

        private void SelectStickyNoteTextToolFont() => base.ViewModel.StickyNoteTool.Font = SelectFont(base.ViewModel.StickyNoteTool.Font);

        /// <summary>
        /// Only colours, border and font are copied, since sticky note presets carry no back style.
        /// The font is the presets' shared instance.
        /// </summary>
        private void ApplyStickyNoteToolPreset(StickyNoteToolPreset preset)
        {
            base.ViewModel.StickyNoteTool.BackColour = preset.BackColour;
            base.ViewModel.StickyNoteTool.BorderColour = preset.BorderColour;
            base.ViewModel.StickyNoteTool.BorderThickness = preset.BorderThickness;
            base.ViewModel.StickyNoteTool.Font = preset.Font;
            base.ViewModel.StickyNoteTool.TextColour = preset.TextColour;
        }

        /// <summary>
        /// The Redact Words button shows, with no drawing tool, while the viewer's dialog runs.
        /// Errors are logged and swallowed, and finally always returns to the pointer tool.
        /// </summary>
        private void ShowRedactWordsDialog()
        {
            SetCurrentTool(ToolbarButtons.RedactWordsTool, null);
            try
            {
                _annotationViewer.ShowRedactWordsDialog();
            }
            catch (Exception e)
            {
                this._logger.LogError("{ex}", e);
            }
            finally
            {
                SelectPointerTool();
            }
        }

        /// <summary>
        /// Runs the viewer's branding with the Brand button shown. The pointer tool is restored in
        /// finally only after the awaited task completes or fails. Failures are logged rather than
        /// rethrown to the command.
        /// </summary>
        private async System.Threading.Tasks.Task BrandAnnotations()
        {
            SetCurrentTool(ToolbarButtons.BrandTool, null);
            try
            {
                await _annotationViewer.BrandAnnotations();
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
            }
            finally
            {
                SelectPointerTool();
            }
        }

        /// <summary>
        /// OLE colours are Win32 COLORREF integers with red in the low byte, so Color.Red (255, 0,
        /// 0) is stored as 0x000000FF. Alpha is not kept, so a translucent colour comes back opaque
        /// after a save and load.
        /// </summary>
        private static int ConvertColourToOle(Color colour) => ColorTranslator.ToOle(colour);
        private static Color ConvertOleToColour(int ole_colour) => ColorTranslator.FromOle(ole_colour);
        #endregion
    }
}
