/*
 * These are the main presenter's menu and command handlers: they open modal configuration and
 * utility forms, restore and save batches, open guides and web pages, switch logging on, and build
 * support bundles. Most form handlers first check the licence or workstation-admin access, show
 * the form owned by ViewWin32Window, and then call UpdateUserSessionProperties so logout and menu
 * visibility match the session as it is now. Paths that can edit Kfi settings wrap the form
 * between SnapshotInUseKfis and PublishInUseKfiChanges on a KfiSettingsChangePropagator built from
 * the active document's Kfi context. Support bundles gather report sections and file resources
 * into a zip bundle that a package dialog presents. The handlers share _appContext, _jobContext
 * and the ViewModel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using PriraTor.AuthorityServer.Client.Protocol;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Recognition;
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Core.Documents.Serialisation.StorageModelSerialiser;
using PriraTor.Core.Documents.Serialisers;
using PriraTor.Core.Documents.Text.Placeholders;
using PriraTor.Core.Images;
using PriraTor.Core.Images.Enhancements;
using PriraTor.Core.IO;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Exceptions;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Core.Jobs.Models;
using PriraTor.Core.Jobs.ViewManagers;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Text;
using PriraTor.Core.Logging;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Routing;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Core.Support;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Identity;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Managers;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Kfis.UI;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Routing.UI;
using PriraTor.Desktop.Settings.UI.ConfigManager;
using PriraTor.Desktop.Support;
using PriraTor.Desktop.Support.UI.Wpf.CreatePackage;
using PriraTor.Desktop.Uploads.UI;
using PriraTor.Desktop.UI.Wpf.ViewModels;
using PriraTor.Environment.Windows;
using PriraTor.Images;
using PriraTor.Images.Enhancements;
using PriraTor.Integrations.Connectors.ClientLicenses;
using PriraTor.IO;
using PriraTor.Kfis.UI;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Placeholders;
using PriraTor.Text.ValidationTests;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows.Wpf;
using MediatR;
using Microsoft.Extensions.Logging;
using WinFormsWin32Window = PriraTor.Desktop.UI.Wpf.AnnotationToolbar.WinFormsWin32Window;
using IWin32Window = System.Windows.Forms.IWin32Window;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBox = System.Windows.MessageBox;
using PriraTor.Core.Kfis.Discovery.UI.Models;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
	internal partial class MainPresenter : PresenterBaseDeprecated<MainViewModel, UserControl>, IActiveDocumentViewManager, IJobViewManager, IJobProfileViewManager, IOdbcImageViewer, IKfiUserPrompts, IScannerSelectionViewManager, IScanViewManager, ISearchAndRedactProvider, AnnotationToolbar.IAnnotationViewer, PriraTor.Desktop.Common.IColourAndBrightnessListener
	{
		#region IKfiUserPrompts members

		/// <summary>
		/// Returns the manager for the active document's first output state that is not yet
		/// completed, looked up by that state's Guid. For states [done, pending A, pending B], A's
		/// manager is returned. The result is null when no document is active, its extended
		/// properties are not DocumentExtendedProperties, or it has no output states or only
		/// completed ones. ValueOrDefault decides what a Guid with no registered manager gives.
		/// </summary>
		private IOutputManager GetActiveDocumentOutputManagerOrNull()
		{
			var extended_properties = GetActiveDocumentOrNull()?.ExtendedProperties as DocumentExtendedProperties;
			var output_state = extended_properties?.OutputStates?.FirstOrDefault(i => !i.Completed);
			return output_state != null ? extended_properties.DocumentOutputManagers.ValueOrDefault(output_state.Guid) : null;
		}

		private KfiContext GetActiveDocumentKfiContextOrNull()
		{
			// A Kfi context exists only while the pending output manager is an OutputToKfiManager.
			// Any other manager type fails the as-cast and yields null.
			return (GetActiveDocumentOutputManagerOrNull() as OutputToKfiManager)?.State?.KfiContext;
		}

		public void ShowKfiForm()
		{
			// Without a licence the command does nothing and shows no message.
			if (!_appViewManager.ProductIsLicensed()) return;

			var kfi_context = GetActiveDocumentKfiContextOrNull();

			// The propagator is given the job's Kfi sessions, or null when no job context exists,
			// and the active document's Kfi context, which may also be null.
			var propagator = new KfiSettingsChangePropagator(_appContext.Integrations.Connectors, _appContext.DependencyGraphManager, _logger, _jobContext?.KfiSessions, kfi_context);
			var viewer_doc = KfiEditorUtil.GetActiveViewerDocumentInfoOrNull(this, kfi_context);
			// The snapshot is taken before the form opens, so that after the form closes
			// PublishInUseKfiChanges can compare the edited Kfis in AppConfig against their
			// earlier state.
			propagator.SnapshotInUseKfis(_appContext.AppConfig.Kfis);
			KfiEditorUtil.ShowKfiForm(KfiForms.FreeForm, 0, _appContext, viewer_doc, ItemProgressFactory, ViewWin32Window, _eventNotifier, _memoryServices, _logger);
			// Re-reads the session's logout and access flags after the form, in case the user's
			// session changed while it was open.
			UpdateUserSessionProperties();
			propagator.PublishInUseKfiChanges(_appContext.AppConfig.Kfis);
		}
		#endregion IKfiUserPrompts members

		#region IScanViewManager and IFileActions members

		public void ShowUploadForm()
		{
			if (!_appViewManager.ProductIsLicensed()) return;
			// The current BatchIsLoaded value is passed through to the upload form.
			UploadUIUtil.RunUploadForm(string.Empty, string.Empty, ViewModel.BatchIsLoaded, false, false, _appContext, ViewWin32Window, _eventNotifier, _memoryServices, _logger);
			UpdateUserSessionProperties();
		}

		public void ShowRoutingForm()
		{
			if (!_appViewManager.ProductIsLicensed()) return;
			RoutingUIUtil.ShowRoutingForm(false, false, _appContext, ViewWin32Window, _routeTimeoutMonitor, _mediator, _eventNotifier, _logger);
			UpdateUserSessionProperties();
		}

		#endregion IScanViewManager and IFileActions members

		#region IActiveDocumentViewManager members

		/// <summary>
		/// Rebuilds the job context from a stored model. The job is resolved from configuration by
		/// name and Uid, which gives null if no configured job matches. The model is then
		/// deserialised into the context, and the presenter's BatchManager is attached after
		/// deserialisation. The context is stored in _jobContext before OnJobRestore and
		/// BatchChanged run, so both see the restored batch.
		/// </summary>
		public void RestoreBatch(PrimaryItemContextStorageModel job_context_storage_model)
		{
			var job_context = CreateJobContext();
			job_context.Job = _appContext.AppConfig.Jobs.ItemOrNullByNamedReference(new NamedObjectReference<JobConfiguration> { Name = job_context_storage_model.JobContext.Name, Uid = job_context_storage_model.JobContext.Uid });
			StorageModelSerialiser.Deserialise(job_context_storage_model, job_context);
			job_context.BatchContext.BatchManager = BatchManager;
			_jobContext = job_context;
			JobManager.OnJobRestore(_appContext, job_context, _logger);
			BatchChanged(job_context.BatchContext.Batch);
		}

		public void SaveBatch()
		{
			// Saves whatever batch the current _jobContext holds.
			JobManager.SaveBatch(_jobContext);
		}
		#endregion IActiveDocumentViewManager members

		#region IJobViewManager members
		private void RunUpload()
		{
			if (!_appViewManager.ProductIsLicensed()) return;

			// Upload in profile mode is refused while the viewer shows a batch. The user gets a
			// logged warning instead.
			if (ViewModel.BatchIsLoaded)
			{
				LoggingNotification.LogWarningAndShowUser("Functionality only available when viewer is not displaying documents", ApplicationInstance.ApplicationInfo.ApplicationName);
				return;
			}
			UploadUIUtil.ShowUploadForm(UploadMode.ProfileModeUpload, _appContext, ViewWin32Window, false, false, _eventNotifier, _memoryServices, _logger);
			UpdateUserSessionProperties();
			// Job buttons are shown again after the form only when the view model allows them.
			if (ViewModel.CanShowJobButtons)
			{
				_appViewManager.ShowJobButtons();
			}
		}

		private void RunRouting()
		{
			if (!_appViewManager.ProductIsLicensed()) return;

			// Unlike ShowRoutingForm, this passes true for both flags, which marks the
			// profile-driven routing path.
			RoutingUIUtil.ShowRoutingForm(true, true, _appContext, ViewWin32Window, _routeTimeoutMonitor, _mediator, _eventNotifier, _logger);
			UpdateUserSessionProperties();
			if (ViewModel.CanShowJobButtons)
			{
				_appViewManager.ShowJobButtons();
			}
		}

		private Task<bool> KeepBatch()
		{
			// When JobManager.KeepBatch succeeds, the result comes from disposing the batch
			// through the IJobViewManager member. Otherwise the task completes with false at once
			// and nothing is disposed.
			return JobManager.KeepBatch(_jobContext) ? ((IJobViewManager)this).BatchDisposedAsync() : Task.FromResult(false);
		}
		#endregion IJobViewManager members

		#region IJobProfileViewManager members

		public void ShowImportExportForm(bool exporting)
		{
			// Requires workstation-admin access. A refusal ends the command before any snapshot is
			// taken.
			if (!UserSession.Instance.ApplyForAccess(AccessTypes.WorkstationAdmin, _appContext, ViewWin32Window, out _, _logger)) return;
			var kfi_context = GetActiveDocumentKfiContextOrNull();

			var propagator = new KfiSettingsChangePropagator(_appContext.Integrations.Connectors, _appContext.DependencyGraphManager, _logger, _jobContext?.KfiSessions, kfi_context);
			propagator.SnapshotInUseKfis(_appContext.AppConfig.Kfis);
			using (var import_export_form = new ImportExport_Form(_appContext, _applicationInfo, _logger))
			{
				import_export_form.ShowImportExportDialog(ViewWin32Window, exporting);
				// Changes are published inside the using block, after the dialog returns but
				// before the form is disposed.
				propagator.PublishInUseKfiChanges(_appContext.AppConfig.Kfis);
			}
		}

		private void ShowConfigManager()
		{
			if (!UserSession.Instance.ApplyForAccess(AccessTypes.WorkstationAdmin, _appContext, ViewWin32Window, out _, _logger)) return;

			// The reserved position number becomes part of the settings key. For example,
			// reservation 2 stores its window placement under ConfigOverview2, so each open config
			// manager keeps its own saved position.
			var reservation = _configManagerPositionReservations.ReservePosition();

			var win32window = ViewWin32Window;
			var winPosition = new WindowPositionFromSettings(_appContext.ConfigFile, win32window.Handle, _logger, WindowStartPositions.Center, $"ConfigOverview{reservation.Position}");
			new ConfigManagerPresenter(winPosition, ApplicationInstance.ApplicationInfo, _appContext, reservation, _logger).Show();
		}

		public void ShowDictionaryManagementForm()
		{
			// Any failure while showing the dictionary manager is logged and swallowed, so the
			// main window carries on.
			try
			{
				using (var frm = new DictionaryManagement_Form(_appContext, _logger))
				{
					frm.ShowDictionaryManager(SpellChecker.Instance, ViewWin32Window);
				}
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
			}
		}

		public void ShowLicensingForm()
		{
			try
			{
				// Records whether a valid concurrent licence was in use before the form, so a
				// switch away from it can be detected afterwards.
				var was_concurrent_license = _appContext.License.IsConcurrent && _appContext.License.IsValid;
				try
				{
					IWin32Window win32window  = ViewWin32Window;
					// The form is shown only when configuration is loaded and the user passes the
					// workstation-admin check.
					if (_appContext.AppConfig != null && UserSession.Instance.ApplyForAccess(AccessTypes.WorkstationAdmin, _appContext, win32window, out _, _logger))
					{
						using (var frm = new Licensing_Form(_appContext, _logger))
						{
							frm.ShowLicensingDialog(win32window);
						}
					}
				}
				catch (Exception ex)
				{
					_logger.LogError(ex, ex.ToString());
				}
				// Runs even when the inner block threw, because that exception is caught and
				// logged there.
				UpdateUserSessionProperties();
				// Releases the concurrent licence only on a change from a valid concurrent licence
				// to a non-concurrent one. An invalid concurrent licence beforehand never triggers
				// a release.
				if (!_appContext.License.IsConcurrent && was_concurrent_license)
				{
					_appContext.ConcurrentLicense.ReleaseLicense();
				}

				// Re-evaluates which modules are enabled under the licence as it now stands.
				EnableLicensedModules();
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
			}
		}

		#endregion IJobProfileViewManager members

		public void UpdateUserSessionProperties()
		{
			ViewModel.UserCanLogOut = UserSession.Instance.CanLogOut;
			// Outside embedded kiosk mode, menus are always visible. In kiosk mode they show only
			// when the session has KioskAdmin access. So kiosk without access means hidden, and
			// kiosk with access means visible.
			ViewModel.MenusVisible = !ViewModel.IsEmbeddedKiosk || UserSession.Instance.AccessAllowed(AccessTypes.KioskAdmin);
		}

		private void LaunchOtherAppliction()
		{
			// A missing OtherAppPath becomes an empty string rather than null.
			var path = _appContext.AppConfig.OtherAppPath?.Value ?? string.Empty;
			// A path inside SysWOW64 is reduced to its bare file name before launch.
			if (FileSystemUtil.IsInSYSWOW64Path(path)) path = Path.GetFileName(path);
			var wow64_previous_value = IntPtr.Zero;
			try
			{
				// Wow64DisableWow64FsRedirection turns off the Windows System32-to-SysWOW64 file
				// system redirection for a 32-bit process on the calling thread. The finally block
				// restores it with the saved value even if the launch throws.
				WindowsEnvironment.Wow64DisableWow64FsRedirection(ref wow64_previous_value);
				WindowsProcessUIUtil.LaunchPath(path, _logger);
			}
			finally
			{
				WindowsEnvironment.Wow64RevertWow64FsRedirection(wow64_previous_value);
			}
		}

		private void LaunchLicenseAgreement()
		{
			// Local PDFs go through LaunchUserGuide as file URIs, so a missing file produces a
			// warning instead of a failed launch.
			LaunchUserGuide(new Uri(PathUtil.Combine(ApplicationInstance.ApplicationFolders.DocumentationFolder, $"PriraTor Licensing.pdf")));
		}

		private void LaunchShortcutKeysGuide()
		{
			LaunchUserGuide(new Uri(PathUtil.Combine(ApplicationInstance.ApplicationFolders.DocumentationFolder, $"PriraTor Keyboard Shortcuts.pdf")));
		}

		private void LaunchProUserGuide()
		{
			// Online guides are launched directly from _documentationBaseUrl plus a section
			// suffix, with no existence check.
			WindowsProcessUIUtil.LaunchPath(_documentationBaseUrl + "/pro", _logger);
		}

		private void LaunchKfiUserGuide()
		{
			WindowsProcessUIUtil.LaunchPath(_documentationBaseUrl + "/kfi", _logger);
		}

		private void LaunchUploadUserGuide()
		{
			WindowsProcessUIUtil.LaunchPath(_documentationBaseUrl + "/upload", _logger);
		}

		private void LaunchServerUserGuide()
		{
			WindowsProcessUIUtil.LaunchPath(_documentationBaseUrl + "/routing", _logger);
		}

		private void LaunchCustomUserGuide()
		{
			var path = PathUtil.Combine(ApplicationInstance.ApplicationFolders.DocumentationFolder, $"PriraTor Custom User Guide.pdf");
			// Falls back to the underscore-separated file name when the spaced name is absent. If
			// neither exists, LaunchUserGuide reports the second path.
			if (!File.Exists(path))
			{
				path = PathUtil.Combine(ApplicationInstance.ApplicationFolders.DocumentationFolder, $"PriraTor_Custom_User_Guide.pdf");
			}
			LaunchUserGuide(new Uri(path));
		}

		private void LaunchLineItemsUserGuide()
		{
			WindowsProcessUIUtil.LaunchPath(_documentationBaseUrl + "/line-items", _logger);
		}

		private void LaunchHowToArticles()
		{
			WindowsProcessUIUtil.LaunchPath(_documentationBaseUrl + "/how-to-articles", _logger);
		}

		private void LaunchUserGuide(Uri guide_path)
		{
			// Non-file URIs are opened by their absolute URI. File URIs must exist on disk before
			// they are launched.
			if (!guide_path.IsFile)
			{
				WindowsProcessUIUtil.LaunchPath(guide_path.AbsoluteUri, _logger);
				return;
			}
			if (File.Exists(guide_path.LocalPath))
			{
				WindowsProcessUIUtil.LaunchPath(guide_path.LocalPath, _logger);
			}
			else
			{
				// A missing local guide is logged and shown to the user instead of being passed to
				// the shell.
				LoggingNotification.LogWarningAndShowUser($"Error: Unable to locate '{guide_path}'", ApplicationInstance.ApplicationInfo.ApplicationName);
			}
		}

		private void LaunchDownloads()
		{
			WindowsProcessUIUtil.LaunchPath("https://www.docvendor.example/downloads/", _logger);
		}

		private void LaunchFAQs()
		{
			WindowsProcessUIUtil.LaunchPath("https://www.docvendor.example/faqs/", _logger);
		}

		private void LaunchRemoteAssistanceInfo()
		{
			WindowsProcessUIUtil.LaunchPath("https://www.docvendor.example/support/remote-assistance", _logger);
		}

		private void StartLogging()
		{
			try
			{
				// Switches on both the file and the screen loggers. A failure in either is logged
				// and reported in an error message box.
				OILogController.Instance.SetLoggerEnabled("File", true);
				OILogController.Instance.SetLoggerEnabled("Screen", true);
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
				MessageBox.Show("Error starting logging: " + ex.Message, ApplicationInstance.ApplicationInfo.ApplicationInstanceNameWithSpace, MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}

		private void ExploreLogs()
		{
			try
			{
				// Opens the folder that contains the current log file, not the file itself.
				var folder = Path.GetDirectoryName(ApplicationInstance.LogFilePath);
				var explorer_action = new IO.Windows.LaunchExplorer(_logger);
				explorer_action.OpenPath(folder);
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
				MessageBox.Show("Error opening the Log folder in Explorer: " + ex.Message, ApplicationInstance.ApplicationInfo.ApplicationInstanceNameWithSpace, MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}

		private void CreateSupportBundle()
		{
			try
			{
				// A batch-aware bundle is built only when a batch is loaded and job commands are
				// allowed. Otherwise the basic bundle is built without any batch data.
				if (ViewModel.BatchIsLoaded&&ViewModel.AllowJobCommands)
				{
					CreatSupportBundleWithBatch();
				}
				else
				{
					CreateBasicSupportBundle();
				}
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
				MessageBox.Show("Failed to create support bundle: " + ex.Message, ApplicationInstance.ApplicationInfo.ApplicationInstanceNameWithSpace, MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}

		private void CreateBasicSupportBundle()
		{
			// Description for email
			var description_section = new DescriptionReportSection();

			// Environment section
			var environment_report_section = new EnvironmentReportSection(ApplicationInstance.ApplicationInfo,
				OILogController.Instance.GetLoggerEnabled("Screen"), OILogController.Instance.GetLoggerEnabled("File"));

			// Configuration section
			var config_section = new CommonConfigReportSection(_appContext.AppConfig, _appContext.CommonDataFolder);
			// The sections are combined into one report in this order: environment, user
			// description, then configuration.
			var report_sections = new IBundleReportSection[]
			{
				environment_report_section,
				description_section,
				config_section,
			};

			// Capture the test report resource and the logs resource and combine them in a support bundle
			var supportBundleResources = new List<ISupportBundleResource>
			{
				new SupportBundleReportResource(new SupportBundleReport(report_sections)),
				new SupportBundleLogsResource(OILogController.Instance, _logger),
			};

			// The licence and config files are attached only when their paths are non-empty.
			if (!string.IsNullOrEmpty(_appContext.License.FilePath))
			{
				supportBundleResources.Add(new SupportBundleFileResource(_appContext.License.FilePath, "license", _logger));
			}
			if (!string.IsNullOrEmpty(_appContext.ConfigFile.FilePath))
			{
				supportBundleResources.Add(new SupportBundleFileResource(_appContext.ConfigFile.FilePath, "config", _logger));
			}

			var bundle = new SupportZipBundle(supportBundleResources, _logger);

			var presenter = new CreatePackagePresenter(new WindowPositionFromSettings(_appContext.ConfigFile, ViewWin32Window.Handle, _logger, WindowStartPositions.Center), 
				_appContext.AppConfig, bundle, description_section, new NullIncludeBatchHandler(), _logger);
			presenter.ShowDialog();
		}

		private void CreatSupportBundleWithBatch()
		{
			// Description for email
			var description_section = new DescriptionReportSection();

			// The report describes the page currently viewed. That page's document and image
			// information feed the image and Kfi sections.
			var current_page_index = ViewModel.ViewedPageIndex;
			var docPage = _jobContext.BatchContext.Batch.LookupPage(current_page_index);

			var image_info = ImageInfoQuery.GetImageInfo(docPage.Page.PageReference, _logger);

			// Initialise report
			var job_config = _jobContext.Job;
			var kfi_config = JobManager.GetKfiForJob(_appContext.AppConfig, job_config);
			KfiContext kfi_context = null;
			UploadConfiguration upload_config = null;
			// The Kfi context and the upload configuration are looked up only when the job has a
			// Kfi. Without one, both stay null and the job section records "(none)".
			if (kfi_config != null)
			{
				kfi_context = JobProfileManager.GetDocumentKfiContextOrNull(docPage.Document);
				upload_config = JobManager.GetUploadFromJobAndKfi(_appContext.AppConfig, job_config, _appContext.AppConfig.Uploads, kfi_config);
			}
			var report_sections = new List<IBundleReportSection>
			{
				new EnvironmentReportSection(ApplicationInstance.ApplicationInfo, OILogController.Instance.GetLoggerEnabled("Screen"), OILogController.Instance.GetLoggerEnabled("File")),
				description_section,
				new CommonConfigReportSection(_appContext.AppConfig, _appContext.CommonDataFolder),
				new ImageReportSection(_jobContext.BatchContext.Batch.PrimaryInputDocument?.SourceFile?.SourceDetails?.SourceLocation, image_info, current_page_index, _jobContext.BatchContext.Batch.PageCount(), _jobContext.BatchContext.Batch.InitialSource),
				new JobReportSection(job_config, kfi_config?.Name ?? "(none)", upload_config?.Name ?? "(none)")
			};
			if (kfi_config != null)
			{
				// Kfi and upload sections are added only when their configurations were found
				// above.
				report_sections.Add(new KfiReportSection(kfi_config, kfi_config.GetTemplatePath(_appContext), kfi_context));
			}
			if (upload_config != null)
			{
				report_sections.Add(new UploadReportSection(upload_config, job_config, kfi_config));
			}
			// The same handler instance goes to the batch folder resource and to the package
			// presenter, which links the dialog to that resource.
			var include_batch_handler = new IncludeBatchHandler();

			// Capture the test report resource and the logs resource and combine them in a support bundle
			var supportBundleResources = new List<ISupportBundleResource>
			{
				new SupportBundleReportResource(new SupportBundleReport(report_sections)),
				new SupportBundleLogsResource(OILogController.Instance, _logger),
				new SupportBundleBatchAsTiffResource(_jobContext, _logger),
				new SupportBundleBatchFolderResource(include_batch_handler, _batchManager.LocalBatchFolder(_documentBatch.Guid), _logger)
			};

			if (!string.IsNullOrEmpty(_appContext.License.FilePath))
			{
				supportBundleResources.Add(new SupportBundleFileResource(_appContext.License.FilePath, "license", _logger));
			}
			if (!string.IsNullOrEmpty(_appContext.ConfigFile.FilePath))
			{
				supportBundleResources.Add(new SupportBundleFileResource(_appContext.ConfigFile.FilePath, "config", _logger));
			}

			var bundle = new SupportZipBundle(supportBundleResources, _logger);

			var presenter = new CreatePackagePresenter(new WindowPositionFromSettings(_appContext.ConfigFile, ViewWin32Window.Handle, _logger, WindowStartPositions.Center), 
				_appContext.AppConfig, bundle, description_section, include_batch_handler, _logger);
			presenter.ShowDialog();
		}

		public void ShowBarcodePrinterDialog()
		{
			try
			{
				// Builds the placeholder replacer for the current job and adds a handler that
				// supplies the viewer's page count.
				var placeholder_replacer = JobUtil.JobPlaceholderReplacer(SettingsUtil.CurrentJob(_appContext), _appContext, _logger)
					.RegisterHandler(new DocumentPageCountPlaceholderHandler(ViewModel.PageCount));

				using (var barcodePrinting_form = new BarcodePrinting_Form(_appContext, _logger))
				{
					var barcode_file_added = false;
					// Passes the common pictures folder and the origin point as the by-reference
					// defaults for the barcode form.
					var destination_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonPictures);
					var bitmap_insert_point = new System.Drawing.Point(0, 0);
					barcodePrinting_form.ShowBarcodePrintingFormForAnnotation(ViewWin32Window, placeholder_replacer, ref barcode_file_added, ref destination_folder, ref bitmap_insert_point);
				}

			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
			}
		}

		private void ShowWindowsPrintDialog()
		{
			var PrintDialog1 = new PrintDialog();
			PrintDialog1.ShowDialog();
		}

		private void SetThumbnailPanelDock(ThumbnailPanelDock new_value)
		{
			ViewModel.ThumbnailPanelDock = new_value;
			// Left and right docks stack thumbnails vertically. Top, bottom and any other value
			// lay them out horizontally.
			switch (new_value)
			{
				case ThumbnailPanelDock.Left:
				case ThumbnailPanelDock.Right:
					ThumbnailsPresenter.ViewModel.Direction = ThumbnailDirection.Vertical;
					break;
				case ThumbnailPanelDock.Top:
				case ThumbnailPanelDock.Bottom:
				default:
					ThumbnailsPresenter.ViewModel.Direction = ThumbnailDirection.Horizontal;
					break;
			}
		}

		private async Task<bool> RotatePagesUsingOcr(TargetPages target_pages)
		{
			var rotate_using_ocr_optimiser = new OcrRotateImageOptimiser(_logger, false);
			// The await sits inside the using block, so the factory is disposed only after every
			// targeted page has been enhanced.
			using (var enhancement_factory = new OcrRotateEnhancementFactory(_logger, rotate_using_ocr_optimiser))
			{
				var enhancement = new ImageEnhancement
				{
					Enhancement = enhancement_factory.Create(),
					Condition = AlwaysEnhanceCondition.Instance
				};

				return await EnhanceTargetPages(@"Rotate Using OCR", target_pages, enhancement);
			}
		}

		private Task<bool> EnhanceTargetPages(string prompt_caption, TargetPages target_pages, params ImageEnhancement[] enhancements)
		{
			var page_indexes = DetermineTargetPageIndexesOrNull(prompt_caption, target_pages);
			// When no target page indexes are determined, nothing is enhanced and the task
			// completes with true.
			if (page_indexes == null) return Task.FromResult(true);

			return EnhancePages(page_indexes, enhancements);
		}
	}
}
