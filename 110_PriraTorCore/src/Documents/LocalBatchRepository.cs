using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Exif.Drarivan;
using PriraTor.IO;
using PriraTor.IO.Windows;
using PriraTor.IO.Windows.RestartManager;
using PriraTor.Images.Exif;
using PriraTor.Collections;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Extensions;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using ImagXpressFactory = PriraTor.Images.Drarivan.ImagXpressFactory;
using ImageXDateTimeTagReader = PriraTor.Images.Exif.Drarivan.ImageXDateTimeTagReader;

#nullable enable annotations

namespace PriraTor.Core.Documents
{
	/// <summary>
	/// Keeps each batch in a folder named after its Guid under BatchesFolder, with a batch.json
	/// file, a Sources folder and a Renders folder inside it.
	/// </summary>
	public class LocalBatchRepository : IBatchRepository
	{
		private readonly ILogger _logger;

		public static string BatchFileName => "batch.json";
		
		public string BatchesFolder { get; }
		
		public LocalBatchRepository(string batches_folder, ILogger logger)
		{
			_logger = logger;
			
			BatchesFolder = batches_folder ?? throw new ArgumentNullException(nameof(batches_folder));
		}

		public string LocalBatchFolder(Guid guid)
		{
			return BuildBatchFolderPath(guid);
		}

		public bool Delete(Guid batch_guid)
		{
			if (batch_guid == Guid.Empty)
			{
				throw new ArgumentException($"Unable to delete Batch as its Id has not been set");
			}

			var batch_folder_path = BuildBatchFolderPath(batch_guid);

			if (Directory.Exists(batch_folder_path))
			{
				// The current directory is moved out of the batch folder first, because the
				// process holding it as its working directory would block the delete.
				if (PathUtil.AreEqual(Directory.GetCurrentDirectory(), batch_folder_path))
				{
					Directory.SetCurrentDirectory(Path.GetDirectoryName(batch_folder_path));
				}
				
				_logger.LogInformation("Deleting batch folder '" + batch_folder_path + "'");
				var safe_deleter = new DebugLoggedSafeDirectoryDeleter(_logger);
				return safe_deleter.Delete(batch_folder_path);
			}

			return true;
		}
		
		/// <summary>
		/// Create the folder structure necessary for repository operations after the batch has been created with a guid
		/// </summary>
		public bool Initialise(Batch batch)
		{
			if (batch.Guid == Guid.Empty)
			{
				throw new ArgumentException($"Unable to initialise Batch as its Id has not been set");
			}
			
			// Returns false instead of throwing when the folder cannot be created.
			return DirectoryUtil.Create(BuildBatchFolderPath(batch), _logger) == FileSystemResult.Success;
		}
		
		/// <summary>
		/// Get the location from the Batch that is being used to store its contents - can be in Processing or Completed folders, depending if it has been completed or not
		/// </summary>
		/// <exception cref="ArgumentNullException"></exception>
		private string BuildBatchFolderPath(Batch batch)
		{
			if (batch == null)
			{
				throw new ArgumentNullException(nameof(batch));
			}

			return BuildBatchFolderPath(batch.Guid);
		}
		
		private string BuildBatchFolderPath(Guid guid)
		{
			// The "D" format gives the hyphenated Guid, and AvailableStates parses the folder name
			// back from it.
			return PathUtil.Combine(BatchesFolder, guid.ToString("D"));
		}
		
		/// <summary>
		/// Sets each file's location in Sources, copies non-watched files there and moves
		/// watched-folder files there with locking. It then fills in dates and metadata and adds
		/// the documents to the batch. Throws when the list is null or empty.
		/// </summary>
		public StoreResult StoreDocuments(Batch batch, List<InputDocument> documents)
		{
			var batch_folder = BuildBatchFolderPath(batch ?? throw new ArgumentNullException(nameof(batch)));
			var sources_folder = PathUtil.Combine(batch_folder, "Sources");
			documents ??= [];
				
			if (documents.Count == 0)
			{
				throw new ArgumentException($"No documents or index files were provided");
			}
				
			var create_dir_result = DirectoryUtil.Create(sources_folder, _logger);
			if (create_dir_result != FileSystemResult.Success)
			{
				throw new ArgumentException($"Failed to create sources folder '{sources_folder}'");
			}
				
			var all_files = documents.Select(d => d.SourceFile)
									 .Concat(documents.Where(d => d.CompanionFiles != null)
													  .SelectMany(d => d.CompanionFiles!))
									 .ToList();

			foreach (var @file in all_files)
			{
				// The files may already be in the Sources folder - the SourceTab in this app uses it to move found docs to the correct place for processing with
				// 'unlocked' batch mode
				@file.CurrentLocation = PathUtil.Combine(sources_folder, @file.Guid + Path.GetExtension(@file.SourceDetails.SourceLocation));
			}

			// Files from watched folders are moved, and all other files are copied, so their
			// originals stay where they are.
			var files_from_folders = all_files.Where(file => file.Source == FileSources.File).ToArray();
			var files_to_store = all_files.Except(files_from_folders);
			foreach (var @file in files_to_store)
			{
				if (@file.SourceDetails.SourceLocation != @file.CurrentLocation)
				{
					_logger.LogInformation($"Storing document copy '{@file.SourceDetails.SourceLocation}' to '{@file.CurrentLocation}'");
					File.Copy(@file.SourceDetails.SourceLocation, @file.CurrentLocation);
				}
				else
				{
					_logger.LogInformation("Found already stored document '" + @file.CurrentLocation + "'");	
				}
			}

			// These must be files pulled from a watch folder so we ensure they are moved using locking to be sure we don't get inaccessible file errors
			if (files_from_folders.Any())
			{
				var mappings_array = files_from_folders.Select(file => new Mapping<string, string>(file.SourceDetails.SourceLocation, file.CurrentLocation)).ToArray();
				foreach (var mapping in mappings_array)
				{
					_logger.LogInformation($"Storing document '{mapping.Source}' as '{mapping.Target}'");
				}
				var mover = new MoveWithLocking(_logger);
				// On failure the locking processes are logged. A completed rollback or a
				// cancellation comes back as a result, and any other failure throws.
				var result = mover.MoveFilesUsingLocking(mappings_array, out var rollback_completed);

				if (result.FileSystemResult != FileSystemResult.Success)
				{
					if (result.FileSystemResult == FileSystemResult.FileLocked)
					{
						try
						{
							var processes = new LockingProcessFinder().FindProcessesLockingResource(result.ProblemFile);

							foreach (var process_info in processes)
							{
								var process_start_time = process_info.Process.ProcessStartTime;
								// Joins the two 32-bit halves of the FILETIME into one 64-bit tick
								// count.
								var start_time = DateTime.FromFileTime(((long)process_start_time.dwHighDateTime << 32) | (long)process_start_time.dwLowDateTime);
								_logger.LogInformation($"Process ({process_info.Process.dwProcessId}) {process_info.strAppName} is locking '{result.ProblemFile}' [type {process_info.ApplicationType}, status {process_info.AppStatus}, ts {process_info.TSSessionId}, start {start_time:yyyy'/'MM'/'dd HH':'mm':'ss})]");
							}
						}
						catch (Exception rm_exception)
						{
							_logger.LogWarning($"Unable to log locking processes for file '{result.ProblemFile}' due to error '{rm_exception.Message}'");
						}
					}
					
					// The result lists every watched-folder file, not only the one that failed.
					if (rollback_completed || result.FileSystemResult == FileSystemResult.Cancelled)
					{
						return new StoreResult
						{
							FileSystemResult = result.FileSystemResult,
							ErrorMessage = result.ErrorMessage,
							ProblemSourceFiles = files_from_folders.Select(file => file.SourceDetails.SourceLocation).ToArray(),
							RollbackCompleted = rollback_completed
						};
					}

					throw new IOException($"Move failed with result: '{result.FileSystemResult}' - {result.ErrorMessage}");
				}
			}

			foreach (var file_and_location in all_files)
			{
				// When importing file creation dates may be lost
				if (!file_and_location.CreatedDate.HasValue)
				{
					file_and_location.CreatedDate = FileUtil.GetCreationDateTime(file_and_location.CurrentLocation);
				}

				// EXIF date tags are read for every file, but the metadata is only set where none
				// exists yet.
				var xdata_tag_result = new ImageXDateTimeTagReader(file_and_location.CurrentLocation, new DateTimeTagValueParser(), new ImagXpressFactory(ExternalLicensingProxy.Instance), _logger).Query();
				file_and_location.MetaData ??= new BasicDocumentMetaData(xdata_tag_result);
			}

			// Documents are only added to the batch once every file is in place, so a returned
			// failure leaves the batch unchanged.
			batch.InputDocuments.AddRange(documents);

			return new StoreResult
			{
				FileSystemResult = FileSystemResult.Success
			};
		}

		/// <summary>
		/// Moves render files into Renders under new Guid names and returns cloned pages that point
		/// to them. Pages whose path is a stored source file keep pointing to that source instead
		/// of being moved.
		/// </summary>
		public List<DocumentPage> StorePageRenders(Batch batch, IEnumerable<DocumentPage> pages)
		{
			var move_pages = new List<DocumentPage>();
			var batch_folder = BuildBatchFolderPath(batch ?? throw new ArgumentNullException(nameof(batch)));
			var renders_folder = PathUtil.Combine(batch_folder, "Renders");

			// Maps old paths to new ones, ignoring case, so a file shared by several pages or
			// renders is moved only once. Add throws if a source document's SourceLocation equals
			// another's CurrentLocation.
			var pages_copy = new CaseInsensitiveDictionary<string>();
			// If documents have already been stored to the source folder need to use current location of SourceFile instead of SourceLocation
			foreach (var source_document in pages.Select(p => p.SourceDocument!).Distinct())
			{
				if (source_document.SourceFile.SourceDetails.SourceLocation != source_document.SourceFile.CurrentLocation)
				{
					pages_copy.Add(source_document.SourceFile.SourceDetails.SourceLocation, source_document.SourceFile.CurrentLocation);
				}
				
				pages_copy.Add(source_document.SourceFile.CurrentLocation, source_document.SourceFile.CurrentLocation);
			}
			foreach (var page in pages)
			{
				if (!pages_copy.TryGetValue(page.PageReference.Path, out var target))
				{
					var target_file_name = Path.ChangeExtension(Guid.NewGuid().ToString("D"), Path.GetExtension(page.PageReference.Path));
					target = PathUtil.Combine(renders_folder, target_file_name);
					Directory.CreateDirectory(renders_folder);
					File.Move(page.PageReference.Path, target);
					pages_copy.Add(page.PageReference.Path, target);
				}
				
				// Never modify an existing page reference - it may be used in another part of the app!
				var page_copy = page.Clone();
				
				page_copy.PageReference = new FilePageReference
				{
					Path = target,
					PageNumber = page.PageReference.PageNumber
				};
				if (page_copy.AlternateRenders != null)
				{
					for (var i = 0; i < (page_copy.AlternateRenders?.Count ?? 0); i++)
					{
						var alternate_render_path = page_copy.AlternateRenders![i].Path;
						if (!pages_copy.TryGetValue(alternate_render_path, out var alternate_render_target))
						{
							var target_file_name = Path.ChangeExtension(Guid.NewGuid().ToString("D"), Path.GetExtension(alternate_render_path));
							alternate_render_target = PathUtil.Combine(renders_folder, target_file_name);
							Directory.CreateDirectory(renders_folder);
							File.Move(alternate_render_path, alternate_render_target);
							pages_copy.Add(alternate_render_path, alternate_render_target);
						}
						
						page_copy.AlternateRenders[i] = new FilePageReference
						{
							Path = alternate_render_target,
							PageNumber = page_copy.AlternateRenders[i].PageNumber
						};
					}
				}

				move_pages.Add(page_copy);
			}

			return move_pages;
		}

		/// <summary>
		/// Moves the new render into the batch, repoints the page to it and increments Revision,
		/// which changes the page in place and does not clone it.
		/// </summary>
		public void StoreUpdatedPageRender(Batch batch, DocumentPage page,
			IFilePageReference page_reference)
		{
			var local_position = StorePageRender(batch, page_reference.Path);
			
			page.PageReference = new FilePageReference
			{
				Path = local_position,
				PageNumber = page_reference.PageNumber
			};
			++page.Revision;
		}

		private string StorePageRender(Batch batch, String file_path)
		{
			string ext = Path.GetExtension(file_path);
			string rand_name = Path.ChangeExtension($"{Guid.NewGuid()}", ext);
			var batch_folder = BuildBatchFolderPath(batch ?? throw new ArgumentNullException(nameof(batch)));
            var renders_folder = PathUtil.Combine(batch_folder, "Renders");
			var target = PathUtil.Combine(renders_folder, rand_name);
			
			Directory.CreateDirectory(renders_folder);
			File.Move(file_path, target);

			return target;
		}
		
		/// <summary>
		/// Save Batch file to be loaded back up in the future - note that just using the Batch alone is not enough as as it doesnt store where documents are on the machine after save
		/// so in the scenario where you have this...
		///
		/// Save batch
		///
		/// Its in some way deleted / destroyed.
		/// Reload Watch - it detects the Batch exists as the Batch folder is under the Watch folder
		/// Trys to reload Batch object items - these point to documents that no longer exist as they have been cleaned up in the Watch/Imports folder
		///
		/// So we close restore this architecture by storing not only the BatchItemContext so we know how the processes work, but also a reference
		/// to where we move documents.
		/// </summary>
		public bool SaveState(PrimaryItemContextStorageModel primary_item_context_storage_model)
		{
			if (primary_item_context_storage_model == null)
			{
				throw new ArgumentNullException(nameof(primary_item_context_storage_model));
			}

			var batch_folder = BuildBatchFolderPath(primary_item_context_storage_model.BatchContext.Batch.Guid);
			
			// CreateText overwrites any earlier batch.json. Null values are left out, so fields
			// missing from the file load with their defaults.
			using (var file = File.CreateText(PathUtil.Combine(batch_folder, BatchFileName)))
			using (var writer = new JsonTextWriter(file))
			{
				JsonSerializer serializer = new JsonSerializer
				{
					Formatting = Formatting.Indented,
					NullValueHandling = NullValueHandling.Ignore
				};

				serializer.Serialize(writer, primary_item_context_storage_model);
			}

			return true;
		}

		public PrimaryItemContextStorageModel LoadState(Guid guid)
		{
			var batch_folder = BuildBatchFolderPath(guid);
			var batch_file_path = PathUtil.Combine(batch_folder, BatchFileName);

			try
			{
				using (var reader = File.OpenText(batch_file_path))
				using (var json_text_reader = new JsonTextReader(reader))
				{
					JsonSerializer serializer = new JsonSerializer();
					var deserialized = serializer.Deserialize(json_text_reader, typeof(PrimaryItemContextStorageModel));
					return (PrimaryItemContextStorageModel)deserialized;
				}
			}
			catch (Exception)
			{
				// The path is logged before the exception is rethrown unchanged.
				_logger.LogWarning("Failed to load '{path:l}'", batch_file_path);
				throw;
			}
			
		}
		
		private static IEnumerable<string> FindSavedBatches(string batches_folder)
		{
			if (Directory.Exists(batches_folder))
			{
				return Directory.EnumerateDirectories(batches_folder)
								.Select(
										batch_folder => PathUtil.Combine(batch_folder, BatchFileName))
								.Where(batch_file => File.Exists(batch_file));
			}

			return Enumerable.Empty<string>();
		}

		public IEnumerable<Guid> AvailableStates()
		{
			Guid guid;
			// Folders whose names do not parse as a Guid are skipped.
			return FindSavedBatches(BatchesFolder)
				   .Select(file_path => Guid.TryParse(Path.GetFileName(Path.GetDirectoryName(file_path)), out guid) ? guid : Guid.Empty)
				   .Where(batch_guid => batch_guid != Guid.Empty);
		}
	}
}
