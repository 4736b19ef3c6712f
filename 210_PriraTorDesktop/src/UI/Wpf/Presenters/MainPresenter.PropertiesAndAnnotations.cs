/*
 * Handles the main viewer's page-level commands: the document properties and registration point
 * dialogs, undo and redo, image tools (crop, erase, rotate, measure, ruler, clipboard, secondary
 * viewer), the annotation toolbar, annotation change tracking, and committing viewer annotations
 * into page images. Undo and Redo set _loadingUndoSnapshot, and OnAnnotationsChanged checks it so
 * restoring a snapshot does not record a new one. MeasureLegend stores _pageMeasureLegend, which a
 * later MeasureDistance on the same page reads. OnAnnotationsChanged marks pages with
 * AnnotationSources.Viewer, and CommitAnnotationsToPages writes exactly those pages when the
 * toolbar is switched off. Explicit interface members convert between batch-wide and
 * active-document page indices.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Drarivan.NotateXpress13.Net;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.DocumentPropertyProviders;
using PriraTor.Core.Documents.Imaging;
using PriraTor.Core.Documents.Imaging.Annotations;
using PriraTor.Core.Documents.PageSelectionCriterion;
using PriraTor.Core.Documents.Serialisers;
using PriraTor.Core.Images;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Jobs;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Models;
using PriraTor.Core.Jobs.ViewManagers;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Profiles.Models;
using PriraTor.Core.Settings.Models;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Imaging.DocumentPropertyProviders;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Documents.DocumentPropertyProviders;
using PriraTor.Desktop.Jobs.Managers;
using PriraTor.Desktop.Jobs.UI.Wpf.Views;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Kfis;
using PriraTor.Desktop.Kfis.UI.Wpf.RegoPointResultSummary;
using PriraTor.Desktop.Kfis.UI.Wpf.Views;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.Common;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.Desktop.UI.Wpf.Utilities;
using PriraTor.Desktop.UI.Wpf.ViewModels;
using PriraTor.Desktop.UI.Wpf.Views;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.IO;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Recognition;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Primitives;
using PriraTor.Server.Web.Authentication.Cookies;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Uploads.Buffers;
using PriraTor.Uploads.CommandLine;
using PriraTor.Windows.Wpf;
using Microsoft.Extensions.Logging;
using Application = System.Windows.Application;
using CheckBox = System.Windows.Controls.CheckBox;
using Cursor = System.Windows.Input.Cursor;
using Cursors = System.Windows.Input.Cursors;
using HorizontalAlignment = PriraTor.Drawing.HorizontalAlignment;
using Image = System.Windows.Controls.Image;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using UserControl = System.Windows.Controls.UserControl;
using Window = System.Windows.Window;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
	internal partial class MainPresenter : PresenterBaseDeprecated<MainViewModel, UserControl>, IActiveDocumentViewManager, IJobViewManager,
		IJobProfileViewManager, IOdbcImageViewer, IKfiUserPrompts, IScannerSelectionViewManager, IScanViewManager, ISearchAndRedactProvider, IAnnotationViewer,
		IColourAndBrightnessListener
	{
		/// <summary>
		/// Builds the provider list in a fixed order and shows it in a modal dialog, returning true
		/// only when the dialog reports success.
		/// </summary>
		private async Task<bool> DisplayDocumentProperties()
		{
			var page_index = base.ViewModel.ViewedPageIndex;
			// ElementAt requires the viewed page index to be a valid position in the batch's
			// pages.
			var page_reference = _documentBatch.Pages().ElementAt(page_index).PageReference;
			string thumbnail_path = await ThumbnailsPresenter.GetThumbnailPath(page_index);

			var providers = new List<IDocumentPropertiesProvider>
			{ new BatchPropertiesProvider(_documentBatch, page_index) };
			// Without a job batch context, only the batch, image info and density providers are
			// listed.
			if (_jobContext?.BatchContext != null)
			{
				providers.Add(new BatchContextPropertiesProvider(_jobContext.BatchContext, page_index, _logger));
				providers.Add(new JobContextPropertiesProvider(_jobContext, page_index, _appContext, _logger));
			}

			providers.Add(new ImageInfoDocumentPropertiesProvider(page_reference, _logger));
			// Density details are passed as a delegate rather than a computed value, so the
			// possibly slow analysis runs only when the provider invokes it.
			providers.Add(new ImageDensityPropertiesProvider(() => EnsureFullPageDensityDetailsOrDefault(
					page_reference,
					_jobContext?.Job,
					CurrentEnhanceProfileOrDefault()),
				_logger));

			// Comparing with true makes both a false and a null dialog result return false.
			var success = DocumentPropertiesView.ShowDialog(providers, thumbnail_path, "Document Properties", _appContext, ViewWin32Window, _logger);
			return success == true;
		}

		// Common entry point to get the page density details cached from initial scanning.
		// The overall density distribution is calculated only if the cached result was not found.
		private async Task<ImageDensityDetails> EnsureFullPageDensityDetailsOrDefault(IFilePageReference page_reference,
			JobConfiguration job,
			EnhanceProfileConfiguration enhancement_profile)
		{
			// The as cast yields null when the extended properties are of another type, and this
			// falls back to an empty details object just like a missing cache entry.
			var batch_extended_properties = _jobContext?.BatchContext?.Batch.ExtendedProperties as BatchExtendedProperties;
			var page_density_details = batch_extended_properties?.ImageDensityDetails?.ValueOrDefault(page_reference)
				?? new ImageDensityDetails();

			// page_density_details is never null here because of the ?? fallback, so this branch
			// runs only for entries whose full-page result has not been computed yet.
			if (page_density_details?.FullPageTestResult == null && job != null && enhancement_profile != null)
			{
				// Density analysis runs off the UI thread. It reads job.ProcessingSettings and the
				// enhancement profile, so it is skipped when either is missing.
				await Task.Run(() =>
				{
					ImageDensityService.Instance.PopulateDetails(page_reference,
						page_density_details,
						job.ProcessingSettings.ImageDensity,
						enhancement_profile.RemoveHolePunchMarksPages.ImageRegionFraction);
				});
			}

			// When the job or profile is null, the details are returned without a full-page
			// result.
			return page_density_details;
		}

		private void ShowRegistrationPointInfo()
		{
			// This only works during KFI processing.

			var page = _documentBatch.LookupPage(base.ViewModel.ViewedPageIndex);
			// A null context means the viewed page's document is not being processed by KFI.
			var kfi_context = JobProfileManager.GetDocumentKfiContextOrNull(page.Document);

			if (kfi_context == null)
			{
				LoggingNotification.LogInformationAndShowUser(
					"Registration Point information is not currently available " +
					"(It can only be viewed during KFI processing)", "Registration Information");
				return;
			}

			// When the page index is absent, TryGetValue leaves zonal_page_info null, and the next
			// check handles that.
			kfi_context.State.ZonalPages.TryGetValue(base.ViewModel.ViewedPageIndex, out var zonal_page_info);

			if (zonal_page_info == null || zonal_page_info.FoundPoints == null || zonal_page_info.TemplatePage == null)
			{
				LoggingNotification.LogInformationAndShowUser(
					$"No Registration Point information is available for page {ViewModel.ViewedPageNumber}",
					"Registration Information");
				return;
			}

			// IndexOf returns -1 when the matched template page is not in the configuration's
			// list, and then no template image reference is built.
			var template_index = kfi_context.KfiConfiguration.TemplatePages.IndexOf(zonal_page_info.TemplatePage);

			// The page reference uses the index plus one, so the first template page (index 0) is
			// referenced as page 1.
			var template_page =
				template_index > -1
					? new FilePageReference(template_index + 1, kfi_context.KfiConfiguration.GetTemplatePath(_appContext))
					: null;

			var presenter_start_position = new WindowPositionFromSettings(_appContext.ConfigFile, ViewWin32Window.Handle, _logger);
			var presenter = new RegoPointResultSummaryPresenter(zonal_page_info.RegoPointResults,
				zonal_page_info.TemplatePage.RegistrationPoints,
				template_page,
				page.Page.PageReference,
				presenter_start_position,
				_logger);
			// Temporary files are cleaned up only after the modal dialog has returned.
			presenter.ShowDialog();
			presenter.CleanupTempFiles();
		} // ShowRegistrationPointInfo

		/// <summary>
		/// Undoes one step, or every step when all is true, and then rebuilds the thumbnails, page
		/// count and undo/redo flags from the batch's restored state.
		/// </summary>
		private Task<bool> Undo(bool all)
		{
			// Set a flag that is checked in each notification callbacks so they do not try to
			// save the new state, which would defeat the whole point of undoing!
			try
			{
				_loadingUndoSnapshot = true;
				if (all)
				{
					_documentBatch.UndoAll();
				}
				else
				{
					_documentBatch.Undo();
				}

				// The pages are materialised once so that Any and Count do not enumerate the batch
				// again.
				var pages = _documentBatch.LookupPages().ToList();
				ThumbnailsPresenter.UpdatePages(pages);
				if (pages.Any())
				{
					// Selects the viewed index that the batch reports after the undo. An empty
					// batch instead clears the viewer with index -1.
					ThumbnailsPresenter.UpdateActiveThumbnail(_documentBatch.ViewedPageIndex);
				}
				else
				{
					DisplayPage(-1);
				}

				base.ViewModel.PageCount = pages.Count();
				ViewModel.CanUndo = _documentBatch.CanUndo;
				ViewModel.CanRedo = _documentBatch.CanRedo;
			}
			finally
			{
				// Resetting the flag in finally keeps a failed undo from suppressing every later
				// annotation snapshot.
				_loadingUndoSnapshot = false;
			}

			return Task.FromResult(true);
		}

		/// <summary>
		/// Mirrors Undo, but it keeps the page the user was viewing before the redo, clamped to the
		/// new page range.
		/// </summary>
		private Task<bool> Redo(bool all)
		{
			// Set a flag that is checked in each notification callbacks so they do not try to
			// save the new state, which would defeat the whole point of undoing!
			try
			{
				_loadingUndoSnapshot = true;
				// The index is captured before the redo changes the batch.
				var viewed_page_index = _documentBatch.ViewedPageIndex;
				if (all)
				{
					_documentBatch.RedoAll();
				}
				else
				{
					_documentBatch.Redo();
				}

				var pages = _documentBatch.LookupPages().ToList();
				ThumbnailsPresenter.UpdatePages(pages);
				if (pages.Any())
				{
					// Clamps into 0..Count-1: viewing index 7 when the redo leaves 5 pages selects
					// index 4. The thumbnail list is indexed directly and is assumed to match
					// pages after UpdatePages.
					viewed_page_index = Math.Max(0, Math.Min(viewed_page_index, pages.Count - 1));
					ThumbnailsPresenter.ViewModel.ActiveThumbnail =
						ThumbnailsPresenter.ViewModel.Thumbnails[viewed_page_index];
				}
				else
				{
					DisplayPage(-1);
				}

				base.ViewModel.PageCount = pages.Count();
				ViewModel.CanUndo = _documentBatch.CanUndo;
				ViewModel.CanRedo = _documentBatch.CanRedo;
			}
			finally
			{
				_loadingUndoSnapshot = false;
			}

			return Task.FromResult(true);
		}

		/// <summary>
		/// Every selection turns the annotation toolbar flag off, including a click that deselects
		/// the current tool.
		/// </summary>
		private void SelectImageTool(ImageTools selected_tool)
		{
			ViewModel.AnnotationToolbarEnabled = false;
			// Only the three line-drawing tools show an instruction first. Other tools are
			// selected silently.
			if (selected_tool != ViewModel.CurrentImageTool) // selected new tool
			{
				switch (selected_tool)
				{
					case ImageTools.MeasureDistance:
						ShowInformationMessageToUser(
							"Draw a line on the image whose distance you want to measure");
						break;
					case ImageTools.MeasureLegend:
						ShowInformationMessageToUser(
							"Draw a line on the image along the whole length of the plan/map legend");
						break;
					case ImageTools.RotateUsingLine:
						ShowInformationMessageToUser(
							"Draw a reference line on the image from left to right that should be made horizontal");
						break;
				}

				ViewModel.CurrentImageTool = selected_tool;
			}
			else // toggle state - if clicked on an already selected tool, deselct tool
			{
				ViewModel.CurrentImageTool = ImageTools.None;
			}
		}

		/// <summary>
		/// Logs the message and then shows it modally, with the application name as the caption.
		/// </summary>
		private void ShowInformationMessageToUser(string message)
		{
			_logger.LogInformation(message);
			MessageBox.Show(_appViewManager.Window, message, ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}

		/// <summary>
		/// Acts on a rectangle or line the user drew with the current tool. The crop, erase and
		/// successful rotate cases return the EnhancePages task directly and leave CurrentImageTool
		/// selected. All other cases fall through and reset it to None.
		/// </summary>
		private Task<bool> OnImageToolItemAdded(ImageToolElement item)
		{
			// The length of the drawn line taken as the area's diagonal: a 300 by 400 area gives
			// 500.
			double GetHypotenuse()
			{
				return Math.Sqrt(Math.Pow(item.Area.Width, 2) + Math.Pow(item.Area.Height, 2));
			}

			// EnhancePages takes a collection of page indices, so the single viewed page is
			// wrapped in an array.
			var page_index = new[]{ ViewModel.ViewedPageIndex };
			switch (item.Tool)
			{
				case ImageTools.CopyToClipboard:
					CopyViewedImageToClipboard(item.Area);
					break;

				case ImageTools.CropBorder:
					return EnhancePages(page_index, new ImageEnhancement()
					{
						Enhancement = new CropAreaEnhancement(item.Area),
						Condition = AlwaysEnhanceCondition.Instance
					});

				case ImageTools.EraseArea:
					return EnhancePages(page_index, new ImageEnhancement()
					{
						Enhancement = new EraseAreaEnhancement(item.Area),
						Condition = AlwaysEnhanceCondition.Instance
					});

				case ImageTools.EraseBorder:
					// The margins are the distances from the drawn rectangle to each image edge.
					// For a 2000 by 3000 image and an area with left 50, top 80, right 1900 and
					// bottom 2850, they are 50, 80, 100 and 150.
					var image_info = ImageInfoQuery.GetImageInfo(_documentBatch.Pages().ElementAt(ViewModel.ViewedPageIndex).PageReference, _logger);
					return EnhancePages(page_index, new ImageEnhancement()
					{
						Enhancement = new EraseBorderEnhancement(new Margins(
							item.Area.Left,
							item.Area.Top,
							image_info.ImageWidth - item.Area.Right,
							image_info.ImageHeight - item.Area.Bottom)),
						Condition = AlwaysEnhanceCondition.Instance
					});

				case ImageTools.MeasureDistance:
					var page = _documentBatch.LookupPage(ViewModel.ViewedPageIndex);
					// Uses the legend recorded by an earlier Measure Legend, which is checked
					// against this page's Guid.
					DisplayDistanceBasedOnLegendMeasurement(page.Page.Guid, GetHypotenuse(), _pageMeasureLegend, _appViewManager.Window);
					break;

				case ImageTools.MeasureLegend:
					var page2 = _documentBatch.LookupPage(ViewModel.ViewedPageIndex);
					// Cancelling either prompt returns null, which clears any previously recorded
					// legend.
					_pageMeasureLegend = MeasureLegendLength(page2.Page.Guid, GetHypotenuse(), ViewWin32Window);
					break;
				
				case ImageTools.RotateUsingLine:
					var angle = -Math.Atan2(item.Area.Height, item.Area.Width) * 180 / Math.PI;
					if (angle == 0)
					{
						var msg =
							"Skipping rotation. 0 degrees rotation was calculated using the drawn line. Try drawing a longer line if you think this is incorrect.";
						_logger.LogWarning(msg);
						MessageBox.Show(_appViewManager.Window,
							msg,
							ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButton.OK,
							MessageBoxImage.Asterisk);
					}
					else
					{
						return EnhancePages(page_index, new ImageEnhancement()
						{
							Enhancement = new RotateEnhancement(angle),
							Condition = AlwaysEnhanceCondition.Instance
						});
					}

					break;

				case ImageTools.Ruler:
					// Reports the drawn area's width and height in image pixels.
					var message = $"Width = {item.Area.Width} pixels, Height = {item.Area.Height} pixels";
					_logger.LogInformation(message);
					MessageBox.Show(_appViewManager.Window, $"Width = {item.Area.Width} pixels, Height = {item.Area.Height} pixels", "Ruler",
						MessageBoxButton.OK, MessageBoxImage.Asterisk);
					break;

				case ImageTools.SendToSecondaryViewer:
					SendPagesTo2ndViewer(item.Area, new[] { ViewModel.ViewedPageIndex });
					break;
			}
			ViewModel.CurrentImageTool = ImageTools.None;

			return Task.FromResult(true);
		}

		/// <summary>
		/// Prompts repeatedly until the user enters a positive number or cancels. A non-numeric,
		/// zero or negative entry logs a warning, beeps and prompts again. A cancel on the units
		/// prompt also discards the length. The units may be left empty.
		/// </summary>
		private PageMeasureLegend MeasureLegendLength(Guid page_guid, double line_length, System.Windows.Forms.IWin32Window owner)
		{
			double legend_length = 0;
			var legend_units = string.Empty;

			while (true)
			{
				var input = string.Empty;
				if (InputBox_Dialog.InputBox(
					"Enter the legend length (e.g. 5, 10, 100)",
					"Legend Distance",
					ref input, owner) == System.Windows.Forms.DialogResult.OK)
				{
					if (double.TryParse(input, out legend_length))
					{
						if (legend_length > 0)
						{
							break;
						}
					}

					_logger.LogWarning($"Unable to convert input text {input} to a positive number");
					global::System.Media.SystemSounds.Beep.Play();
				}
				else
				{
					return null;
				}
			}

			if (InputBox_Dialog.InputBox(
				"Enter the legend units (e.g. cm, m, km)",
				"Legend Units",
				ref legend_units, owner) == System.Windows.Forms.DialogResult.OK)
			{
				// Pairs the drawn line's pixel length with the real-world length it represents,
				// tied to one page.
				return new PageMeasureLegend()
				{
					PageGuid = page_guid,
					LineLength = line_length,
					LegendLength = legend_length,
					LegendUnits = legend_units
				};
			}

			return null;
		}

		private void DisplayDistanceBasedOnLegendMeasurement(Guid page_guid, double line_length, PageMeasureLegend measure_legend, Window owner)
		{
			try
			{
				if (measure_legend != null && measure_legend.PageGuid == page_guid)
				{
					// Scales proportionally: a 250-pixel line against a 500-pixel legend of 10 km
					// gives 5 km.
					var distance = (line_length / measure_legend.LineLength) * measure_legend.LegendLength;

					var message = $"Approximate Distance = {distance} {measure_legend.LegendUnits}";
					_logger.LogInformation(message);
					MessageBox.Show(owner, message, "Distance");
				}
				else
				{
					var message = $"Please use 'Measure Legend' menu option first, before using Measure Distance on this page.";
					_logger.LogWarning(message);
					MessageBox.Show(
						owner,
						message,
						ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButton.OK,
						MessageBoxImage.Exclamation);
				}
			}
			catch (Exception ex)
			{
				// Errors are logged and swallowed, so the user sees no message when the
				// calculation or dialog fails.
				_logger.LogError(ex, ex.ToString());
			}
		}

		/// <summary>
		/// Clears any image tool and then flips the toolbar. Turning it off commits viewer-edited
		/// annotations into the page images. Turning it on is refused while the KFI panel is shown.
		/// </summary>
		private void ToggleAnnotationToolbar()
		{
			ViewModel.CurrentImageTool = ImageTools.None;
			if (ViewModel.AnnotationToolbarEnabled)
			{
				ViewModel.AnnotationToolbarEnabled = false;
				AnnotationToolbarPresenter.Enabled = false;
				if (_documentBatch != null)
				{
					try
					{
						// A commit failure is logged, but the toolbar stays disabled.
						CommitAnnotationsToPages();
					}
					catch (Exception ex)
					{
						_logger.LogError(ex, ex.ToString());
						_logger.LogWarning("Failed to commit annotations to pages");
					}
				}
			}
			else
			{
				if (ViewModel.ShowKfiPanel)
				{
					FadingNotification.ShowDialog("The annotation toolbar is disabled during KFI indexing",
						ViewWin32Window,
						_logger, 2000, 50, true);
					return;
				}

				ViewModel.AnnotationToolbarEnabled = true;
				AnnotationToolbarPresenter.Enabled = true;
			}
		}

		/// Called when the annotations on a viewed page have been modified
		private void OnAnnotationsChanged(AnnotationsChangedCommandArgs args)
		{
			// The saving of the undo state can sometimes collide with the rendering of annotations.
			// In which case, the annotations for that render are lost. To prevent that, we ignore
			// annotations changed notifications sent when loading the state.
			if (_loadingUndoSnapshot == false)
			{
				// The snapshot is taken before the page is changed, so an undo restores the
				// annotations as they were before this edit.
				_documentBatch.AddSnapshot("Annotations Changed", ViewModel.ViewedPageIndex);

				var page = _documentBatch.LookupPage(ViewModel.ViewedPageIndex);
				// Marking the source as Viewer is what makes CommitAnnotationsToPages pick this
				// page up later.
				page.Page.AnnotationSource = AnnotationSources.Viewer;
				page.Page.AnnotationData = args.Data;
				// Incrementing the revision records that the page content changed along with its
				// annotation data.
				page.Page.Revision++;
				ThumbnailsPresenter.UpdatePage(page);
				ViewModel.ViewedImage.AnnotationData = args.Data;
				ViewModel.HasAnnotations = args.HasElements;
				ViewModel.CanUndo = _documentBatch.CanUndo;
			}
		}


		private Task OnBrandCurrentImage(BrandImageCommandArgs args)
		{
			// Branding uses every annotation layer and no opaque background, and allows colour
			// only when the command asks for it.
			var options = new BrandAnnotationsOptions
			{
				AllowColour = args.AllowColour,
				CaptureRedactedText = false,
				ForceOpaqueBackground = false,
				ShowAllLayers = true
			};
			return BrandAnnotations(options, true);
		}

		private void OnChangeStampText(ChangeStampTextCommandArgs args)
		{
			// The stamp text is replaced only on OK. Cancelling sets Cancel and leaves the text
			// unchanged.
			var input = args.StampText;
			if (InputBox_Dialog.InputBox("Enter new text", "Change Text", ref input,
				ViewWin32Window) == System.Windows.Forms.DialogResult.OK)
			{
				args.StampText = input;
			}
			else
			{
				args.Cancel = true;
			}
		}

		/// Zooms into the rectangular selection area specified by the bound region of the Rectangle
		private void OnZoomRectangleSelected(ImageToolElement args)
		{
			var view = View as MainView;

			// Calculate maximum zoom area that fits
			double x_ratio = Convert.ToDouble(view.MainImageXView.IXView.DisplayRectangle.Width) /
			                 Convert.ToDouble(args.Area.Width);
			double y_ratio = Convert.ToDouble(view.MainImageXView.IXView.DisplayRectangle.Height) /
			                 Convert.ToDouble(args.Area.Height);

			double zoom_factor = Math.Min(x_ratio, y_ratio);

			_logger.LogInformation(
				$"Zooming on user selected rectangle {args.Area} with a new zoom factor of {zoom_factor:0.##%}");

			// apply scroll to bring the newly zoomed image back into view
			ViewModel.SolleVik =
				new SolleVik(ZoomTypes.Percentage, zoom_factor);
			// Scrolls to the selected area after the zoom so the zoomed region is in view, aligned
			// left.
			ViewModel.ScrollTarget = new ScrollTarget(ZoomRegions.CustomArea, args.Area, HorizontalAlignment.Left);

		} // OnZoomRectangleSelected


		/// Saves all annotations to the associated page
		private void CommitAnnotationsToPages()
		{
			// Does nothing unless at least one page carries viewer-edited annotations.
			if (_documentBatch.LookupPages().Any(p => p.Page.AnnotationSource == AnnotationSources.Viewer))
			{
				var pages = _documentBatch.LookupPages().Where(p => p.Page.AnnotationSource == AnnotationSources.Viewer).ToList();
				// The ImagXpress instance is created through a factory inside a using block, so it
				// is disposed once every page has been processed.
				using (var imagXpress = new LazyDisposable<Drarivan.ImagXpressSdk.ImagXpress>(() =>
					new ImagXpressFactory(ExternalLicensingProxy.Instance).Create()))
				{
					foreach (var page in pages)
					{
						// Uses the job batch's manager when a job is active, and otherwise the
						// local BatchManager property.
						if (OutputPageAnnotationManager.CommitAnnotations(imagXpress,
							_jobContext?.BatchContext?.BatchManager ?? BatchManager,
							_documentBatch,
							page.Page, // the base page
							_logger).PageWasModified)
						{
							// Only the viewed page updates the viewer's image. Other modified
							// pages refresh only their thumbnail.
							if (page.BatchPageIndex == _documentBatch.ViewedPageIndex)
							{
								// Avoid refreshing the document, although that is now super fast due to caching, it is more ideal to
								// just update the path
								ViewModel.SetViewedImageWithoutNotification(new ImageViewPage
								{
									Path = page.Page.PageReference.Path,
									PageNumber = page.Page.PageReference.PageNumber,
									AnnotationData = page.Page.AnnotationData
								});
							}

							ThumbnailsPresenter.UpdatePage(page);
						}
					}
				} // Dispose of Imagxpress COM object
				
				if (_jobContext != null)
				{
					// In a job, the batch is saved after every commit pass, even when no page
					// reported a modification.
					JobManager.SaveBatch(_jobContext);
				}

				ViewModel.CanUndo = _documentBatch.CanUndo;
			}
		}
		
		/// <summary>
		/// Creates a LocalBatchManager under the common data folder's Batches directory on first
		/// access and reuses it afterwards.
		/// </summary>
		public IBatchManager BatchManager =>
			_batchManager ?? (_batchManager = new LocalBatchManager(PathUtil.Combine(new[] { _appContext.CommonDataFolder, "Batches" }), _logger));

		/// <summary>
		/// This index is batch-wide, whereas the IActiveDocumentViewManager version is relative to
		/// the active document.
		/// </summary>
		int IJobViewManager.ViewedPageIndex => ViewModel.ViewedPageIndex;

		int IActiveDocumentViewManager.ViewedPageIndex
		{
			// Returns the viewed page's index within its document, but only when that document is
			// the active one in the thumbnails. Otherwise it returns -1, which is also the result
			// when no page is viewed.
			get
			{
				if (ViewModel.ViewedPageIndex > -1)
				{
					var page = _documentBatch.LookupPage(ViewModel.ViewedPageIndex);
					if (page.DocumentIndex == ThumbnailsPresenter.ViewModel.ActiveDocument)
					{
						return page.DocumentPageIndex;
					}
				}

				return -1;
			}
		}

		/// <summary>
		/// Converts a document-relative index to a batch index and passes it to the job's profile
		/// view manager. An index of -1 is ignored.
		/// </summary>
		void IActiveDocumentViewManager.SelectPageByIndex(int page_index)
		{
			var batch_page = ((IActiveDocumentViewManager)this).LookupBatchPageIndex(page_index);
			if (batch_page > -1)
			{
				_jobContext.ProfileViewManager.SelectPageByIndex(batch_page);
			}
		}

		/// <summary>
		/// Adds the given offset to the batch index of the active document's first page. If the
		/// document starts at batch page 12, an offset of 3 gives 15. This depends on the
		/// document's pages being consecutive in the batch, and the caller must keep the offset
		/// within the document. It returns -1 when no page belongs to the active document.
		/// </summary>
		int IActiveDocumentViewManager.LookupBatchPageIndex(int page_index)
		{
			// First, look up the active document and that's the one we want to look within
			var mapping = _documentBatch.LookupPages().FirstOrDefault(pm => pm.DocumentIndex == ThumbnailsPresenter.ViewModel.ActiveDocument);

			if (mapping != null)
			{
				return mapping.BatchPageIndex + page_index;
			}

			return -1;
		}

		/// <summary>
		/// Builds the window title from the configured server name, which may be null, the fixed
		/// "Viewer" label and the suffix.
		/// </summary>
		void IJobViewManager.SetMainWindowTitleSuffix(string suffix) =>
			ViewModel.WindowText = new AppWindowTitle(_appContext.AppConfig?.ServerSettings?.Name, "Viewer", suffix).Value;

		Batch IJobViewManager.DocumentBatch => _documentBatch;

		/// <summary>
		/// Returns the field as it is, without the lazy creation performed by the public
		/// BatchManager property.
		/// </summary>
		IBatchManager IJobViewManager.BatchManager => _batchManager;

	} // class 
} // namespace
