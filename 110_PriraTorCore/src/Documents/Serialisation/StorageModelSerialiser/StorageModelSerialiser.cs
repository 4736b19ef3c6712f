/*
 * Converts a batch and everything it holds (snapshots, documents, pages, recognition and redaction
 * results, source files and scan sources) to storage models and back, with one static
 * Serialise/Deserialise overload pair per type. Objects shared across the graph are flattened.
 * Source files are written once in a list and referenced by Guid, and scan sources are numbered by
 * first use, with pages storing only that number. Loading rebuilds those lookups first: source
 * files, then input documents, a SourceDocumentLookup, scan sources by index and CreatedFrom
 * links, before documents and snapshots are resolved against them. Instants are stored as NodaTime
 * extended ISO strings and parsed back with Parse(...).Value, which throws on unreadable text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Documents.Imaging;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Integrations;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Core.Recognition.FormsRecognition;
using PriraTor.Core.Routing.Documents.Models;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Enhancements;
using PriraTor.Recognition.Text;
using PriraTor.Scanning;
using NodaTime.Text;
using DocumentExtendedProperties = PriraTor.Core.Routing.Documents.Models.DocumentExtendedProperties;

namespace PriraTor.Core.Documents.Serialisation.StorageModelSerialiser;

/// <summary>
/// Holds no state of its own: every lookup that ties shared objects together is built by the
/// batch-level methods and passed down as a parameter. Each Serialise has a matching Deserialise
/// that must read back exactly the fields it writes.
/// </summary>
public static class StorageModelSerialiser
{
	/// <summary>
	/// A null result maps to null so optional barcode slots stay absent, and the six fields are
	/// assigned one to one. Adding a field here needs the same field in the Deserialise overload
	/// below, or it is silently dropped on load.
	/// </summary>
	public static BarcodeResultStorageModel? Serialise(BarcodeResult? result)
	{
		if (result == null)
		{
			return null;
		}

		return new BarcodeResultStorageModel
		{
			BarcodeType = result.BarcodeType,
			BarcodeName = result.BarcodeName,
			Value = result.Value,
			Confidence = result.Confidence,
			Skew = result.Skew,
			Area = result.Area,
		};
	}

	/// <summary>
	/// Mirror of the Serialise overload above: null stays null, and the same six fields are
	/// assigned back.
	/// </summary>
	public static BarcodeResult? Deserialise(BarcodeResultStorageModel? result_storage_model)
	{
		if (result_storage_model == null)
		{
			return null;
		}

		return new BarcodeResult
		{
			BarcodeType = result_storage_model.BarcodeType,
			BarcodeName = result_storage_model.BarcodeName,
			Value = result_storage_model.Value,
			Confidence = result_storage_model.Confidence,
			Skew = result_storage_model.Skew,
			Area = result_storage_model.Area,
		};
	}

	/// <summary>
	/// The null-conditional keeps a null BarcodeResults as null and an empty one as an empty array.
	/// Each element goes through the BarcodeResult overload, so a null element stays a null entry.
	/// </summary>
	public static BarcodeSearchResultStorageModel? Serialise(BarcodeSearchResult? result)
	{
		if (result == null)
		{
			return null;
		}

		return new BarcodeSearchResultStorageModel
		{
			BarcodeResults = result.BarcodeResults?
				.Select(barcode_result => Serialise(barcode_result))
				.ToArray(),
			ImageWasModified = result.ImageWasModified,
		};
	}

	/// <summary>
	/// Mirror of the search result Serialise above: a null list stays null, and each stored element
	/// is rebuilt through the BarcodeResult overload.
	/// </summary>
	public static BarcodeSearchResult? Deserialise(BarcodeSearchResultStorageModel? result_storage_model)
	{
		if (result_storage_model == null)
		{
			return null;
		}

		return new BarcodeSearchResult
		{
			BarcodeResults = result_storage_model.BarcodeResults?
				.Select(barcode_result => Deserialise(barcode_result))
				.ToArray(),
			ImageWasModified = result_storage_model.ImageWasModified,
		};
	}

	/// <summary>
	/// Builds the full storage model for a batch. It first gathers every SourceFile the batch can
	/// reach, including CreatedFrom ancestors, into one Guid-keyed dictionary, and numbers every
	/// ScanSource used by a page. The nested calls depend on both: page serialisation looks each
	/// page's ScanSource up in scan_source_lookup and throws KeyNotFoundException if it is missing,
	/// which is why the lookup is built from the same snapshots and completed documents that are
	/// written below.
	/// </summary>
	public static BatchStorageModel Serialise(Batch batch, IJobBatchExtendedStorageModelSerialiser job_batch_extended_storage_model_serialiser, IJobDocumentExtendedPropertiesSerialiser job_document_extended_properties_serialiser)
	{
		// The undo history comes back as the list of snapshots plus the current and earliest undo
		// indices, and all three are stored as they are.
		var (snapshots, current_snapshot_index, earliest_undo_snapshot_index) = batch.ExtractUndoHistory();

		// Extract source files and scan sources used by the batch
		//         Use deterministic ordering (instead of relying on the hash order)
		//         because files / sources are serialised in this known list order.

        // First, extract the main input documents (which don't include links to their
        // created from documents (call them sources) so they must be added first.
        var source_file_lookup = new Dictionary<Guid, SourceFile>();
        // Each input document must have a SourceFile, which is not null-checked here, while its
        // index and zone-exceptions files are optional. Every add also pulls in the file's
        // CreatedFrom chain.
        foreach (var input_document in batch.InputDocuments ?? Enumerable.Empty<InputDocument>())
        {
            AddSourceFileOnceToDictionary(source_file_lookup, input_document.SourceFile);
            // Index and zone-exceptions files go into the same flat SourceFiles list, because the
            // input document reference stores them only by Guid.
            if (input_document.IndexFile != null)
            {
                AddSourceFileOnceToDictionary(source_file_lookup, input_document.IndexFile);
            }
            if (input_document.ZoneExceptionsFile != null)
            {
                AddSourceFileOnceToDictionary(source_file_lookup, input_document.ZoneExceptionsFile);
            }
        }

        // Then add any unadded/source files that are linked to by companions
        foreach (var source_file in batch.InputDocuments?
                     .Where(d => d.CompanionFiles != null)
                     .SelectMany(d => d.CompanionFiles!) ?? Array.Empty<SourceFile>())
        {
            // Make sure the source document and all of its ancestors get added (they won't
            // be as they aren't directly referenced as inputs to the batch.
            AddSourceFileOnceToDictionary(source_file_lookup, source_file);
        }

        // Finally, add any files (and their ancestors) reachable from completed documents and
        // from the pages of every snapshot
        foreach (var source_file in ExtractSourceFiles(snapshots, batch.CompletedDocuments).Values)
        {
            // ExtractSourceFiles returns its own dictionary, and its values are merged here.
            // TryAdd in AddSourceFileOnceToDictionary skips any Guid already present, so a file
            // already met as an input keeps its earlier place in the list.
            AddSourceFileOnceToDictionary(source_file_lookup, source_file);
        }

		// Maps each ScanSource, using ScanSource's own equality, to a number given in order of
		// first use from 0. Pages store that number, and the same pairs are written as
		// ScanSources.
		var scan_source_lookup = ExtractScanSources(snapshots, batch.CompletedDocuments);

		// DateCreated and the other instants become extended ISO strings. ScanSources are written
		// by enumerating the lookup with the index as Value. Their order in the array doesn't
		// matter, because each record carries its own Index and loading keys on it. SourceFiles
		// carry CreatedFrom only as a Guid, which Deserialise resolves after all files exist.
		var storage_model = new BatchStorageModel
		{
			Guid = batch.Guid,
			BatchIdentifiers = Serialise(batch.Id),
			DateCreated = InstantPattern.ExtendedIso.Format(batch.DateCreated),
			InitialSource = batch.InitialSource,
			CompletedDocuments = batch.CompletedDocuments?
				.Select(completed_document => Serialise(completed_document, scan_source_lookup, job_document_extended_properties_serialiser))
				.ToArray(),
			BarcodeSummary = Serialise(batch.BarcodeSummary),
			BaseFolder = batch.BaseImportFolder,
			OriginalPageCount = batch.OriginalPageCount,
			JobBatchExtendedProperties = job_batch_extended_storage_model_serialiser.Serialise(batch.ExtendedProperties),
			PrimaryInputDocument = Serialise(batch.PrimaryInputDocument),
			InputDocuments = batch.InputDocuments?
				.Select(d => Serialise(d))
				.ToArray(),
			SourceFiles = source_file_lookup.Values
				.Select(source_file => Serialise(source_file))
				.ToArray(),
			ScanSources = scan_source_lookup
				.Select(kv => Serialise(kv.Value, kv.Key))
				.ToArray(),
			Snapshots = snapshots
				.Select(snapshot => Serialise(snapshot, scan_source_lookup, job_document_extended_properties_serialiser))
				.ToArray(),
			EarliestUndoIndex = earliest_undo_snapshot_index,
			SnapshotIndex = current_snapshot_index,
			SerialisationHistory = batch.SerialisationHistory?
				.Select(serialisation_record => Serialise(serialisation_record))
				.ToArray()
		};

		// The model holds only data and Guid or index references. No domain object is reachable
		// from it.
		return storage_model;
	}

	/// <summary>
	/// Rebuilds a batch in a fixed order, because later steps resolve references through earlier
	/// ones. Source files are loaded first and keyed by Guid, then input documents are built from
	/// those Guids and both are handed to a SourceDocumentLookup. Scan sources are keyed by stored
	/// index, and then CreatedFrom links are set. Only then are completed documents, the primary
	/// input document and snapshots rebuilt, so every page shares the same SourceFile,
	/// InputDocument and ScanSource instances. The caller passes current_record_storage_model
	/// separately from the stored history.
	/// </summary>
	public static Batch Deserialise(BatchStorageModel batch_storage_model, BatchSerialisationRecordStorageModel current_record_storage_model, IJobBatchExtendedStorageModelSerialiser job_batch_extended_storage_model_serialiser, IJobDocumentExtendedPropertiesSerialiser job_document_extended_properties_serialiser)
    {
        // Deserialise the source files and resolve the links between the created file and the resulting files where relevant
        var source_files = batch_storage_model.SourceFiles
            .Select(source_file_storage_model => Deserialise(source_file_storage_model))
            .ToArray();

        // ToDictionary throws ArgumentException if two stored source files share a Guid.
        var source_file_lookup = source_files
            .ToDictionary(source_file => source_file.Guid);

        // Builds new InputDocument objects whose files are looked up by Guid, and throws
        // KeyNotFoundException if a referenced Guid is not among the stored source files. A null
        // InputDocuments array leaves this null.
        var input_documents = batch_storage_model.InputDocuments?
            .Select(d=>DeserialiseInputDocument(d, source_file_lookup))
            .ToList();

        // Pages, the primary input document and document extended properties all resolve their
        // source documents through this one lookup, so they end up referring to the InputDocument
        // objects it was given.
        var source_document_lookup = new SourceDocumentLookup(source_files, input_documents);

        // Keys each rebuilt ScanSource by the Index written at save time, which is what pages
        // store in ScanSourceIndex. A missing ScanSources array gives an empty dictionary, and a
        // duplicate Index throws ArgumentException.
        var scan_source_lookup = batch_storage_model.ScanSources?
                                     .ToDictionary(scan_source_storage_model => scan_source_storage_model.Index,
                                         scan_source_storage_model => Deserialise(scan_source_storage_model))
                                 ?? new Dictionary<int, ScanSource>();

        // Resolve source files 'created from' (where present)
        foreach (var linked_source in batch_storage_model.SourceFiles
                     .Where(source_file_storage_model => source_file_storage_model.CreatedFromSourceFileGuid.HasValue))
        {
            // Links are set after every file has been created, so a file may appear in the list
            // before its parent. Both indexers throw KeyNotFoundException if a Guid has no stored
            // file. The instances changed here are the same ones held by source_files and passed
            // to SourceDocumentLookup.
            source_file_lookup[linked_source.Guid].CreatedFrom = source_file_lookup[linked_source.CreatedFromSourceFileGuid!.Value];
        }

		// A missing CompletedDocuments array becomes an empty list rather than null, unlike on
		// save, where a null list stays null.
		var completed_documents = batch_storage_model.CompletedDocuments?
			.Select(completed_document_storage_model => Deserialise(completed_document_storage_model, source_document_lookup, scan_source_lookup, job_document_extended_properties_serialiser))
			.ToList() ?? new List<CompletedDocumentResult>();

		// Resolves the primary input document through the lookup instead of building a new object,
		// so it refers to an InputDocument held by the lookup. A null reference stays null.
		var primary_input_document = Deserialise(batch_storage_model.PrimaryInputDocument, source_document_lookup);

		// Unlike CompletedDocuments, Snapshots is not null-conditional here, so the stored model
		// must contain a snapshot array.
		var snapshots = batch_storage_model.Snapshots
			.Select(snapshot_storage_model => Deserialise(snapshot_storage_model, source_document_lookup, scan_source_lookup, job_document_extended_properties_serialiser))
			.ToList();

		// The batch gets the lookup's InputDocuments rather than the local list, which keeps the
		// batch and every page on the same lookup. DateCreated goes through Parse(...).Value,
		// which throws if the stored text is not extended ISO.
		var batch = Batch.RestoreExisting(
			batch_storage_model.Guid,
			Deserialise(batch_storage_model.BatchIdentifiers),
			InstantPattern.ExtendedIso.Parse(batch_storage_model.DateCreated).Value,
			batch_storage_model.InitialSource,
			completed_documents,
			Deserialise(batch_storage_model.BarcodeSummary),
			batch_storage_model.BaseFolder,
			batch_storage_model.OriginalPageCount,
			job_batch_extended_storage_model_serialiser.Deserialise(batch_storage_model.JobBatchExtendedProperties),
			primary_input_document,
			source_document_lookup.InputDocuments,
			snapshots,
			batch_storage_model.SnapshotIndex,
			batch_storage_model.EarliestUndoIndex);

		// Restore the remaining history
		batch.SerialisationHistory = batch_storage_model.SerialisationHistory?
			.Select(record_storage_model => Deserialise(record_storage_model))
			.ToList() ?? new List<BatchSerialisationRecord>();

		// Add the current history (stored as an independent serialistion_record of version 2) to the
		// current batch for backwards compatibility
		batch.SerialisationHistory.Insert(0, Deserialise(current_record_storage_model));

		// The returned history holds the current record at index 0, followed by the stored records
		// in their stored order. A missing stored history still leaves that one entry.
		return batch;
	}

	/// <summary>
	/// Only the batch is written. The repository and any other context state are not part of the
	/// storage model.
	/// </summary>
	public static BatchContextStorageModel Serialise(BatchContext batch_context, IJobBatchExtendedStorageModelSerialiser job_batch_extended_storage_model_serialiser, IJobDocumentExtendedPropertiesSerialiser job_document_extended_properties_serialiser)
	{
		return new BatchContextStorageModel
		{
			Batch = Serialise(batch_context.Batch, job_batch_extended_storage_model_serialiser, job_document_extended_properties_serialiser),
		};
	}

	/// <summary>
	/// The repository is not stored, so the caller supplies it, and it is attached to the rebuilt
	/// batch in the new context.
	/// </summary>
	public static BatchContext Deserialise(BatchContextStorageModel batch_context_storage_model, BatchSerialisationRecordStorageModel current_record_storage_model, IBatchRepository batch_repository, IJobBatchExtendedStorageModelSerialiser job_batch_extended_storage_model_serialiser, IJobDocumentExtendedPropertiesSerialiser job_document_extended_properties_serialiser)
	{
		return new BatchContext
		{
			Batch = Deserialise(batch_context_storage_model.Batch, current_record_storage_model, job_batch_extended_storage_model_serialiser, job_document_extended_properties_serialiser),
			BatchRepository = batch_repository,
		};
	}

	/// <summary>
	/// Extended properties are written twice: once through the job-specific serialiser, and once as
	/// a route model when they are the route DocumentExtendedProperties type. The `as` cast yields
	/// null for any other type, so RouteDocumentExtendedProperties is then null. Every page's
	/// ScanSource must already be in scan_source_lookup.
	/// </summary>
	public static BatchDocumentStorageModel? Serialise(BatchDocument? document, Dictionary<ScanSource, int> scan_source_lookup, IJobDocumentExtendedPropertiesSerialiser job_document_extended_properties_serialiser)
	{
		if (document == null)
		{
			return null;
		}
	
		return new BatchDocumentStorageModel
		{
			Guid = document.Guid,
			Revision = document.Revision,
			Id = Serialise(document.Id),
			Barcode1Summary = Serialise(document.Barcode1Summary),
			Barcode2Summary = Serialise(document.Barcode2Summary),
			Pages = document.Pages.Select(page => Serialise(page, scan_source_lookup)).ToArray(),
			OutputDocumentType = document.OutputDocumentType,
			JobDocumentExtendedProperties = job_document_extended_properties_serialiser.Serialise(document.ExtendedProperties),
			RouteDocumentExtendedProperties = Serialise(document.ExtendedProperties as DocumentExtendedProperties)
		};
	}

	/// <summary>
	/// The job-specific serialiser is asked first, with the source document lookup so it can
	/// resolve references. Only when it returns null is the route model tried, and that gives null
	/// too if no route model was stored. Pages are rebuilt against the shared lookups, so they
	/// reuse the batch's source documents and scan sources.
	/// </summary>
	public static BatchDocument? Deserialise(BatchDocumentStorageModel? document_storage_model, SourceDocumentLookup source_document_lookup, Dictionary<int, ScanSource> scan_source_lookup, IJobDocumentExtendedPropertiesSerialiser job_document_extended_properties_serialiser)
	{
		if (document_storage_model == null)
		{
			return null;
		}
	
		return new BatchDocument
		{
			Guid = document_storage_model.Guid,
			Revision = document_storage_model.Revision,
			Id = Deserialise(document_storage_model.Id),
			Barcode1Summary = Deserialise(document_storage_model.Barcode1Summary),
			Barcode2Summary = Deserialise(document_storage_model.Barcode2Summary),
			Pages = document_storage_model.Pages
				.Select(page_storage_model => Deserialise(
					page_storage_model,
					source_document_lookup,
					scan_source_lookup))
				.ToList(),
			OutputDocumentType = document_storage_model.OutputDocumentType,
			ExtendedProperties = job_document_extended_properties_serialiser.Deserialise(document_storage_model.JobDocumentExtendedProperties, source_document_lookup) ?? Deserialise(document_storage_model.RouteDocumentExtendedProperties)
		};
	}

	/// <summary>
	/// When DocumentIdentifierSerialiser returns null for the suffix, an empty string is stored in
	/// its place. Prefix and ServerAllocatedId are stored as they are.
	/// </summary>
	public static BatchIdentifiersStorageModel? Serialise(BatchIdentifiers? identifiers)
	{
		if (identifiers == null)
		{
			return null;
		}
	
		return new BatchIdentifiersStorageModel
		{
			IncrementingSuffix = DocumentIdentifierSerialiser.Serialise(identifiers.IncrementingSuffix) ?? string.Empty,
			Prefix = identifiers.Prefix,
			ServerAllocatedId = identifiers.ServerAllocatedId,
		};
	}

	/// <summary>
	/// Passes the stored suffix text back through DocumentIdentifierSerialiser. An empty string
	/// written by Serialise is handed over unchanged.
	/// </summary>
	public static BatchIdentifiers? Deserialise(BatchIdentifiersStorageModel? identifiers_storage_model)
	{
		if (identifiers_storage_model == null)
		{
			return null;
		}

		return new BatchIdentifiers
		{
			IncrementingSuffix = DocumentIdentifierSerialiser.Deserialise(identifiers_storage_model.IncrementingSuffix),
			Prefix = identifiers_storage_model.Prefix,
			ServerAllocatedId = identifiers_storage_model.ServerAllocatedId,
		};
	}

	/// <summary>
	/// Saved is written as an extended ISO string, and the remaining fields are assigned one to
	/// one.
	/// </summary>
	public static BatchSerialisationRecordStorageModel Serialise(BatchSerialisationRecord serialisation_record)
	{
		return new BatchSerialisationRecordStorageModel
		{
			Saved = InstantPattern.ExtendedIso.Format(serialisation_record.Saved),
			Kept = serialisation_record.Kept,
			KeptReason = serialisation_record.KeptReason,
			MachineName = serialisation_record.MachineName,
			UserFullName = serialisation_record.UserFullName,
			UserName = serialisation_record.UserName,
			Version = serialisation_record.Version,
		};
	}

	/// <summary>
	/// Parse(...).Value throws if Saved is not extended ISO text. The same overload rebuilds both
	/// the stored history and the separately supplied current record.
	/// </summary>
	public static BatchSerialisationRecord Deserialise(BatchSerialisationRecordStorageModel serialisation_record_storage_model)
	{
		return new BatchSerialisationRecord
		{
			Saved = InstantPattern.ExtendedIso.Parse(serialisation_record_storage_model.Saved).Value,
			Kept = serialisation_record_storage_model.Kept,
			KeptReason = serialisation_record_storage_model.KeptReason,
			MachineName = serialisation_record_storage_model.MachineName,
			UserFullName = serialisation_record_storage_model.UserFullName,
			UserName = serialisation_record_storage_model.UserName,
			Version = serialisation_record_storage_model.Version,
		};
	}

	/// <summary>
	/// Documents and deleted pages share the batch-wide scan source lookup, so a deleted page's
	/// ScanSource must be in it as well. ExtractScanSources adds them for that reason. A null
	/// document in the list becomes a null entry.
	/// </summary>
	public static BatchSnapshotStorageModel Serialise(BatchSnapshot snapshot, Dictionary<ScanSource, int> scan_source_lookup, IJobDocumentExtendedPropertiesSerialiser job_document_extended_properties_serialiser)
	{
		return new BatchSnapshotStorageModel
		{
			Revision = snapshot.Revision,
			Description = snapshot.Description,
			DateTaken = InstantPattern.ExtendedIso.Format(snapshot.DateTaken),
			ViewedPageIndex = snapshot.ViewedPageIndex,
			Documents = snapshot.Documents
				.Select(document => Serialise(document, scan_source_lookup, job_document_extended_properties_serialiser))
				.ToArray(),
			DeletedPages = snapshot.DeletedPages
				.Select(deleted_page => Serialise(deleted_page, scan_source_lookup))
				.ToArray(),
		};
	}

	/// <summary>
	/// Rebuilds documents and deleted pages with the same lookups as completed documents, so pages
	/// anywhere in the history share source and scan source instances. DateTaken throws if it is
	/// not extended ISO text.
	/// </summary>
	public static BatchSnapshot Deserialise(BatchSnapshotStorageModel snapshot_storage_model, SourceDocumentLookup source_document_lookup, Dictionary<int, ScanSource> scan_source_lookup, IJobDocumentExtendedPropertiesSerialiser job_document_extended_properties_serialiser)
	{
		return new BatchSnapshot
		{
			Revision = snapshot_storage_model.Revision,
			Description = snapshot_storage_model.Description,
			DateTaken = InstantPattern.ExtendedIso.Parse(snapshot_storage_model.DateTaken).Value,
			ViewedPageIndex = snapshot_storage_model.ViewedPageIndex,
			Documents = snapshot_storage_model.Documents
				.Select(document_storage_model => Deserialise(document_storage_model, source_document_lookup, scan_source_lookup, job_document_extended_properties_serialiser))
				.ToList(),
			DeletedPages = snapshot_storage_model.DeletedPages
				.Select(deleted_page_storage_model => Deserialise(deleted_page_storage_model, source_document_lookup, scan_source_lookup))
				.ToList(),
		};
	}

	/// <summary>
	/// The completion time becomes an extended ISO string, and the document goes through the
	/// BatchDocument overload with the same lookup and serialiser.
	/// </summary>
	public static CompletedDocumentResultStorageModel? Serialise(CompletedDocumentResult? completed_document_result, Dictionary<ScanSource, int> scan_source_lookup, IJobDocumentExtendedPropertiesSerialiser job_document_extended_properties_serialiser)
	{
		if (completed_document_result == null)
		{
			return null;
		}

		return new CompletedDocumentResultStorageModel
		{
			DateCompleted = InstantPattern.ExtendedIso.Format(completed_document_result.DateCompleted),
			Document = Serialise(completed_document_result.Document, scan_source_lookup, job_document_extended_properties_serialiser),
		};
	}

	public static CompletedDocumentResult? Deserialise(CompletedDocumentResultStorageModel? completed_document_result_storage_model, SourceDocumentLookup source_document_lookup, Dictionary<int, ScanSource> scan_source_lookup, IJobDocumentExtendedPropertiesSerialiser job_document_extended_properties_serialiser)
	{
		if (completed_document_result_storage_model == null)
		{
			return null;
		}

		return new CompletedDocumentResult
		{
			DateCompleted = InstantPattern.ExtendedIso.Parse(completed_document_result_storage_model.DateCompleted).Value,
			Document = Deserialise(completed_document_result_storage_model.Document, source_document_lookup, scan_source_lookup, job_document_extended_properties_serialiser),
		};
	}

	/// <summary>
	/// Keeps the removed page together with where it sat: its document index, its index within that
	/// document, its batch page index and its document Guid. The page goes through the normal page
	/// overload, so its ScanSource must be in the lookup.
	/// </summary>
	public static DeletedDocumentPageStorageModel? Serialise(DeletedDocumentPage? deleted_page, Dictionary<ScanSource, int> scan_source_lookup)
	{
		if (deleted_page == null)
		{
			return null;
		}
	
		return new DeletedDocumentPageStorageModel
		{
			Page = Serialise(deleted_page.Page, scan_source_lookup),
			DocumentIndex = deleted_page.DocumentIndex,
			DocumentPageIndex = deleted_page.DocumentPageIndex,
			BatchPageIndex = deleted_page.BatchPageIndex,
			DeletedDate = InstantPattern.ExtendedIso.Format(deleted_page.DeletedDate),
			Reason = deleted_page.Reason,
			DocumentGuid = deleted_page.DocumentGuid,
		};
	}

	/// <summary>
	/// The removed page is rebuilt like any other page, against the same source document and scan
	/// source lookups, and DeletedDate throws if it is not extended ISO text.
	/// </summary>
	public static DeletedDocumentPage? Deserialise(DeletedDocumentPageStorageModel? deleted_page_storage_model, SourceDocumentLookup source_document_lookup, Dictionary<int, ScanSource> scan_source_lookup)
	{
		if (deleted_page_storage_model == null)
		{
			return null;
		}
	
		return new DeletedDocumentPage
		{
			Page = Deserialise(deleted_page_storage_model.Page, source_document_lookup, scan_source_lookup),
			DocumentIndex = deleted_page_storage_model.DocumentIndex,
			DocumentPageIndex = deleted_page_storage_model.DocumentPageIndex,
			BatchPageIndex = deleted_page_storage_model.BatchPageIndex,
			DeletedDate = InstantPattern.ExtendedIso.Parse(deleted_page_storage_model.DeletedDate).Value,
			Reason = deleted_page_storage_model.Reason,
			DocumentGuid = deleted_page_storage_model.DocumentGuid,
		};
	}

	/// <summary>
	/// A null summary stays null, and the five fields are assigned one to one.
	/// </summary>
	public static DocumentBarcodeSummaryStorageModel? Serialise(DocumentBarcodeSummary? barcode_summary)
	{
		if (barcode_summary == null)
		{
			return null;
		}
	
		return new DocumentBarcodeSummaryStorageModel
		{
			Text = barcode_summary.Text,
			Value1 = barcode_summary.Value1,
			Value2 = barcode_summary.Value2,
			Location = barcode_summary.Location,
			Type = barcode_summary.Type,
		};
	}

	public static DocumentBarcodeSummary? Deserialise(DocumentBarcodeSummaryStorageModel? barcode_summary_storage_model)
	{
		if (barcode_summary_storage_model == null)
		{
			return null;
		}

		return new DocumentBarcodeSummary
		{
			Text = barcode_summary_storage_model.Text,
			Value1 = barcode_summary_storage_model.Value1,
			Value2 = barcode_summary_storage_model.Value2,
			Location = barcode_summary_storage_model.Location,
			Type = barcode_summary_storage_model.Type,
		};
	}

	/// <summary>
	/// `is not { }` is a null test, equivalent to == null. Each of the three identifiers is
	/// converted to text by DocumentIdentifierSerialiser.
	/// </summary>
	public static DocumentIdentifiersStorageModel? Serialise(DocumentIdentifiers? identifiers)
	{
		if (identifiers is not { })
		{
			return null;
		}
	
		return new DocumentIdentifiersStorageModel
		{
			BatchDocumentId = DocumentIdentifierSerialiser.Serialise(identifiers.BatchDocumentId),
			GlobalDocumentId = DocumentIdentifierSerialiser.Serialise(identifiers.GlobalDocumentId),
			GlobalDocumentIdForDay = DocumentIdentifierSerialiser.Serialise(identifiers.GlobalDocumentIdForDay),
			ServerAllocatedId = identifiers.ServerAllocatedId,
		};
	}

	/// <summary>
	/// Mirror of the identifiers Serialise above: each text identifier is passed back through
	/// DocumentIdentifierSerialiser, and ServerAllocatedId is copied directly.
	/// </summary>
	public static DocumentIdentifiers? Deserialise(DocumentIdentifiersStorageModel? identifiers_storage_model)
	{
		if (identifiers_storage_model == null)
		{
			return null;
		}

		return new DocumentIdentifiers
		{
			BatchDocumentId = DocumentIdentifierSerialiser.Deserialise(identifiers_storage_model.BatchDocumentId),
			GlobalDocumentId = DocumentIdentifierSerialiser.Deserialise(identifiers_storage_model.GlobalDocumentId),
			GlobalDocumentIdForDay = DocumentIdentifierSerialiser.Deserialise(identifiers_storage_model.GlobalDocumentIdForDay),
			ServerAllocatedId = identifiers_storage_model.ServerAllocatedId,
		};
	}

	/// <summary>
	/// The source document is stored as a Guid reference, and the scan source as its number from
	/// scan_source_lookup, or null when the page has none. The lookup throws KeyNotFoundException
	/// if the ScanSource was never registered. AnnotationsBranded is stored under
	/// RedactionsApplied. Page and alternate render references are wrapped as FilePageReference
	/// objects so the stored form is the concrete type.
	/// </summary>
	public static DocumentPageStorageModel Serialise(DocumentPage page, Dictionary<ScanSource, int> scan_source_lookup)
	{
		return new DocumentPageStorageModel
		{
			Guid = page.Guid,
			Revision = page.Revision,
			SourceDocument = Serialise(page.SourceDocument),
			SourcePageNumber = page.SourcePageNumber,
			SeparatorType = page.SeparatorType,
			AutoSeparatorType = page.AutoSeparatorType,
			ScannedPageInfo = Serialise(page.ScannedPageInfo),
			ScanSourceIndex = page.ScanSource == null ? null : scan_source_lookup[page.ScanSource],
			AppliedEnhancements = page.AppliedEnhancements?
				.Select(enhancement_result => Serialise(enhancement_result))
				.ToArray(),
			RedactionsApplied = page.AnnotationsBranded,
			RecognitionResults = Serialise(page.RecognitionResults),
			PageReference = new FilePageReference(page.PageReference),
			AlternateRenders = page.AlternateRenders?
				.Select(render => new FilePageReference(render))
				.ToArray(),
			AnnotationSource = page.AnnotationSource,
			AnnotationData = page.AnnotationData,
			OriginalDocumentPriority = page.OriginalDocumentPriority
		};
	}

	/// <summary>
	/// SourceDocument is resolved through the shared lookup, not rebuilt, and ScanSource is taken
	/// from the index dictionary. Pages with the same stored index therefore get the same
	/// ScanSource instance, and an index absent from the dictionary throws KeyNotFoundException.
	/// The stored FilePageReference objects are used directly as the page's references.
	/// </summary>
	public static DocumentPage Deserialise(DocumentPageStorageModel page_storage_model, SourceDocumentLookup source_document_lookup, Dictionary<int, ScanSource> scan_source_lookup)
	{
		return new DocumentPage
		{
			Guid = page_storage_model.Guid,
			Revision = page_storage_model.Revision,
			SourceDocument = Deserialise(page_storage_model.SourceDocument, source_document_lookup),
			SourcePageNumber = page_storage_model.SourcePageNumber,
			SeparatorType = page_storage_model.SeparatorType,
			AutoSeparatorType = page_storage_model.AutoSeparatorType,
			ScannedPageInfo = Deserialise(page_storage_model.ScannedPageInfo),
			ScanSource = page_storage_model.ScanSourceIndex == null ? null : scan_source_lookup[page_storage_model.ScanSourceIndex.Value],
			AppliedEnhancements = page_storage_model.AppliedEnhancements?
				.Select(enhancement_result_storage_model => Deserialise(enhancement_result_storage_model))
				.ToList(),
			AnnotationsBranded = page_storage_model.RedactionsApplied,
			RecognitionResults = Deserialise(page_storage_model.RecognitionResults),
			PageReference = page_storage_model.PageReference,
			AlternateRenders = page_storage_model.AlternateRenders?.ToList<IFilePageReference>(),
			AnnotationSource = page_storage_model.AnnotationSource,
			AnnotationData = page_storage_model.AnnotationData,
			OriginalDocumentPriority = page_storage_model.OriginalDocumentPriority
		};
	}

	/// <summary>
	/// Only RotationEnhancementResult carries an extra value. For any other result the cast gives
	/// null, and RotationAngle is left null. The method never returns null despite its nullable
	/// return type.
	/// </summary>
	public static EnhancementResultStorageModel? Serialise(IEnhancementResult result)
	{
		return new EnhancementResultStorageModel
		{
			EnhancementName = result.EnhancementName,
			Outcome = result.Outcome,
			RotationAngle = (result as RotationEnhancementResult)?.RotationAngle
		};
	}

	/// <summary>
	/// The presence of RotationAngle selects the type. A stored angle of 90 gives
	/// RotationEnhancementResult(outcome, name, 90), and a null angle gives a plain
	/// EnhancementResult. Any other result subtype comes back as EnhancementResult.
	/// </summary>
	public static IEnhancementResult Deserialise(EnhancementResultStorageModel result_storage_model)
	{
		// Even an angle of 0 counts as present, because the test is HasValue and not a non-zero
		// value.
		if (result_storage_model.RotationAngle.HasValue)
		{
			return new RotationEnhancementResult(result_storage_model.Outcome,
				result_storage_model.EnhancementName, result_storage_model.RotationAngle.Value);
		}

		return new EnhancementResult(result_storage_model.Outcome, result_storage_model.EnhancementName);
	}

	/// <summary>
	/// Flattens the dictionary into one record per entry, holding the key and its three test
	/// results, because the storage model is a plain array.
	/// </summary>
	public static ImageDensityDetailsStorageModel[] Serialise(
		FilePageReferenceDictionary<ImageDensityDetails> image_density_details)
	{
		return image_density_details.Select(kvp => new ImageDensityDetailsStorageModel
			{
				Key = kvp.Key,
				BlankPageTestResult = kvp.Value.BlankPageTestResult,
				SeparatorPageTestResult = kvp.Value.SeparatorPageTestResult,
				FullPageTestResult = kvp.Value.FullPageTestResult
			})
			.ToArray();
	}

	/// <summary>
	/// Rebuilds the dictionary by adding each stored record in array order.
	/// </summary>
	public static FilePageReferenceDictionary<ImageDensityDetails> Deserialise(
		ImageDensityDetailsStorageModel[] image_density_details_storage_model)
	{
		var image_density_details = new FilePageReferenceDictionary<ImageDensityDetails>();

		foreach (var image_density_details_storage in image_density_details_storage_model)
		{
			image_density_details.Add(image_density_details_storage.Key,
				new ImageDensityDetails
				{
					BlankPageTestResult = image_density_details_storage.BlankPageTestResult,
					SeparatorPageTestResult = image_density_details_storage.SeparatorPageTestResult,
					FullPageTestResult = image_density_details_storage.FullPageTestResult
				});
		}

		return image_density_details;
	}

	/// <summary>
	/// A null context stays null, and the folders and imported batch count are assigned one to one.
	/// </summary>
	public static ImportFolderContextStorageModel? Serialise(ImportFolderContext? import_folder_context)
	{
		if (import_folder_context == null)
		{
			return null;
		}

		return new ImportFolderContextStorageModel
		{
			BaseFolder = import_folder_context.BaseFolder,
			SelectedFolder = import_folder_context.SelectedFolder,
			ImportedBatchCount = import_folder_context.ImportedBatchCount
		};
	}

	public static ImportFolderContext? Deserialise(ImportFolderContextStorageModel? import_folder_context_storage_model)
	{
		if (import_folder_context_storage_model == null)
		{
			return null;
		}

		return new ImportFolderContext
		{
			BaseFolder = import_folder_context_storage_model.BaseFolder,
			SelectedFolder = import_folder_context_storage_model.SelectedFolder,
			ImportedBatchCount = import_folder_context_storage_model.ImportedBatchCount
		};
	}

	/// <summary>
	/// Stores only Guids for the source, index, zone-exceptions and companion files. The files
	/// themselves are written once in the batch's SourceFiles list, and the Guids point into that
	/// list. SourceFile is not null-conditional, so every input document needs one.
	/// </summary>
	public static InputDocumentReferenceStorageModel? Serialise(InputDocument? input_document)
	{
		if (input_document == null)
		{
			return null;
		}

		return new InputDocumentReferenceStorageModel
		{
			SourceFileGuid = input_document.SourceFile.Guid,
			IndexFileGuid = input_document.IndexFile?.Guid,
			ZoneExceptionsFileGuid = input_document.ZoneExceptionsFile?.Guid,
			CompanionFileGuids = input_document.CompanionFiles
				?.Select(source_file => source_file.Guid)
				.ToArray()
		};
	}

	/// <summary>
	/// Creates a new InputDocument from the Guid dictionary. The batch loader uses it only to build
	/// the documents handed to SourceDocumentLookup. Any Guid without a stored file throws
	/// KeyNotFoundException, and a null companion list stays null.
	/// </summary>
	public static InputDocument? DeserialiseInputDocument(InputDocumentReferenceStorageModel? input_document_reference_storage_model, Dictionary<Guid, SourceFile> source_file_lookup)
	{
		if (input_document_reference_storage_model == null)
		{
			return null;
		}

		return new InputDocument
		{
			SourceFile = source_file_lookup[input_document_reference_storage_model.SourceFileGuid],
			IndexFile = input_document_reference_storage_model.IndexFileGuid.HasValue ? source_file_lookup[input_document_reference_storage_model.IndexFileGuid.Value] : null,
			ZoneExceptionsFile = input_document_reference_storage_model.ZoneExceptionsFileGuid.HasValue ? source_file_lookup[input_document_reference_storage_model.ZoneExceptionsFileGuid.Value] : null,
			CompanionFiles = input_document_reference_storage_model.CompanionFileGuids?
				.Select(source_file_guid => source_file_lookup[source_file_guid])
				.ToList()
		};
	}

	/// <summary>
	/// Does not construct an InputDocument. It passes the four stored references to
	/// SourceDocumentLookup.QueryInputDocument, so pages and the primary input document get what
	/// the shared lookup returns.
	/// </summary>
	public static InputDocument? Deserialise(InputDocumentReferenceStorageModel? input_document_reference_storage_model, SourceDocumentLookup source_document_lookup)
	{
		if (input_document_reference_storage_model == null)
		{
			return null;
		}

		return source_document_lookup.QueryInputDocument(
			input_document_reference_storage_model.SourceFileGuid,
			input_document_reference_storage_model.IndexFileGuid,
			input_document_reference_storage_model.ZoneExceptionsFileGuid,
			input_document_reference_storage_model.CompanionFileGuids);
	}

	/// <summary>
	/// Each of the three optional barcode slots goes through the BarcodeSearchResult overload, so
	/// an absent slot stays null.
	/// </summary>
	public static PageBarcodeResultsStorageModel? Serialise(PageBarcodeResults? result)
	{
		if (result == null)
		{
			return null;
		}

		return new PageBarcodeResultsStorageModel
		{
			BatchHeaderResult = Serialise(result.BatchHeaderResult),
			DocumentResult1 = Serialise(result.DocumentResult1),
			DocumentResult2 = Serialise(result.DocumentResult2),
		};
	}

	public static PageBarcodeResults? Deserialise(PageBarcodeResultsStorageModel? result_storage_model)
	{
		if (result_storage_model == null)
		{
			return null;
		}

		return new PageBarcodeResults
		{
			BatchHeaderResult = Deserialise(result_storage_model.BatchHeaderResult),
			DocumentResult1 = Deserialise(result_storage_model.DocumentResult1),
			DocumentResult2 = Deserialise(result_storage_model.DocumentResult2),
		};
	}

	/// <summary>
	/// Each recognition part goes through its own overload, and all of them map null to null, so
	/// missing results stay missing.
	/// </summary>
	public static PageRecognitionResultsStorageModel? Serialise(PageRecognitionResults? result)
	{
		if (result == null)
		{
			return null;
		}

		return new PageRecognitionResultsStorageModel
		{
			Barcode = Serialise(result.Barcode),
			FormsRecognition = Serialise(result.FormsRecognition),
			ImportRedactionResult = Serialise(result.ImportRedactionResult),
			OutputRedactionResult = Serialise(result.OutputRedactionResult),
		};
	}

	public static PageRecognitionResults? Deserialise(PageRecognitionResultsStorageModel? result_storage_model)
	{
		if (result_storage_model == null)
		{
			return null;
		}

		return new PageRecognitionResults
		{
			Barcode = Deserialise(result_storage_model.Barcode),
			FormsRecognition = Deserialise(result_storage_model.FormsRecognition),
			ImportRedactionResult = Deserialise(result_storage_model.ImportRedactionResult),
			OutputRedactionResult = Deserialise(result_storage_model.OutputRedactionResult),
		};
	}

	/// <summary>
	/// RedactedSnippets is not null-conditional here, so a page redaction result must carry a
	/// snippet list.
	/// </summary>
	public static PageRedactionResultStorageModel? Serialise(PageRedactionResult? result)
	{
		if (result == null)
		{
			return null;
		}

		return new PageRedactionResultStorageModel
		{
			Outcome = result.Outcome,
			PageNumber = result.PageNumber,
			SavePath = result.SavePath,
			RedactedSnippets = result.RedactedSnippets
				.Select(snippet => Serialise(snippet))
				.ToArray(),
			ErrorMessage = result.ErrorMessage,
		};
	}

	/// <summary>
	/// A missing snippet array comes back as an empty list, so after a round trip RedactedSnippets
	/// is never null.
	/// </summary>
	public static PageRedactionResult? Deserialise(PageRedactionResultStorageModel? result_storage_model)
	{
		if (result_storage_model == null)
		{
			return null;
		}

		return new PageRedactionResult
		{
			Outcome = result_storage_model.Outcome,
			PageNumber = result_storage_model.PageNumber,
			SavePath = result_storage_model.SavePath,
			RedactedSnippets = result_storage_model.RedactedSnippets?
				.Select(snippet => Deserialise(snippet))
				.ToList() ?? new List<PatternRedactionResult>(),
			ErrorMessage = result_storage_model.ErrorMessage,
		};
	}

	/// <summary>
	/// RedactedWords is enumerated without a null check, and each word result goes through its own
	/// overload.
	/// </summary>
	public static PatternRedactionResultStorageModel Serialise(PatternRedactionResult result)
	{
		return new PatternRedactionResultStorageModel
		{
			RedactedWords = result.RedactedWords
				.Select(word => Serialise(word))
				.ToArray(),
			Pattern = result.Pattern,
			ErrorMessage = result.ErrorMessage,
		};
	}

	/// <summary>
	/// A missing word array becomes an empty list, matching how snippets are handled above.
	/// </summary>
	public static PatternRedactionResult Deserialise(PatternRedactionResultStorageModel result_storage_model)
	{
		return new PatternRedactionResult
		{
			RedactedWords = result_storage_model.RedactedWords?
				.Select(word => Deserialise(word))
				.ToList() ?? new List<RedactionWordResult>(),
			Pattern = result_storage_model.Pattern,
			ErrorMessage = result_storage_model.ErrorMessage,
		};
	}

	/// <summary>
	/// The matched form type goes through its own overload, so a null type stays null inside a
	/// present match.
	/// </summary>
	public static RecognitionFormMatchStorageModel? Serialise(RecognitionFormMatch? form_match)
	{
		if (form_match == null)
		{
			return null;
		}

		return new RecognitionFormMatchStorageModel
		{
			MatchedFormType = Serialise(form_match.MatchedFormType),
			RotatePagesRequired = form_match.RotatePagesRequired,
			StartingPageNumber = form_match.StartingPageNumber,
		};
	}

	public static RecognitionFormMatch? Deserialise(RecognitionFormMatchStorageModel? form_match_storage_model)
	{
		if (form_match_storage_model == null)
		{
			return null;
		}

		return new RecognitionFormMatch
		{
			MatchedFormType = Deserialise(form_match_storage_model.MatchedFormType),
			RotatePagesRequired = form_match_storage_model.RotatePagesRequired,
			StartingPageNumber = form_match_storage_model.StartingPageNumber,
		};
	}

	/// <summary>
	/// A null form type stays null, and its two fields are assigned one to one.
	/// </summary>
	public static RecognitionFormTypeStorageModel? Serialise(RecognitionFormType? form_type)
	{
		if (form_type == null)
		{
			return null;
		}

		return new RecognitionFormTypeStorageModel
		{
			RecognitionFormKfi = form_type.RecognitionFormKfi,
			RecognitionFormName = form_type.RecognitionFormName,
		};
	}

	public static RecognitionFormType? Deserialise(RecognitionFormTypeStorageModel? form_type_storage_model)
	{
		if (form_type_storage_model == null)
		{
			return null;
		}

		return new RecognitionFormType
		{
			RecognitionFormKfi = form_type_storage_model.RecognitionFormKfi,
			RecognitionFormName = form_type_storage_model.RecognitionFormName,
		};
	}

	/// <summary>
	/// AlternateCharacters is turned into a new array when present and stays null when absent.
	/// </summary>
	public static RecognitionLetterStorageModel Serialise(RecognitionLetter letter)
	{
		return new RecognitionLetterStorageModel
		{
			Character = letter.Character,
			AlternateCharacters = letter.AlternateCharacters?.ToArray(),
			Confidence = letter.Confidence,
			Area = letter.Area,
			BaseLine = letter.BaseLine,
			FontBold = letter.FontBold,
			FontItalic = letter.FontItalic,
			FontFamily = letter.FontFamily,
			FontSize = letter.FontSize,
			Source = letter.Source,
		};
	}

	public static RecognitionLetter Deserialise(RecognitionLetterStorageModel letter_storage_model)
	{
		return new RecognitionLetter
		{
			Character = letter_storage_model.Character,
			AlternateCharacters = letter_storage_model.AlternateCharacters?.ToArray(),
			Confidence = letter_storage_model.Confidence,
			Area = letter_storage_model.Area,
			BaseLine = letter_storage_model.BaseLine,
			FontBold = letter_storage_model.FontBold,
			FontItalic = letter_storage_model.FontItalic,
			FontFamily = letter_storage_model.FontFamily,
			FontSize = letter_storage_model.FontSize,
			Source = letter_storage_model.Source,
		};
	}

	/// <summary>
	/// Letters are enumerated without a null check, and each letter goes through its own overload.
	/// </summary>
	public static RecognitionWordStorageModel Serialise(RecognitionWord word)
	{
		return new RecognitionWordStorageModel
		{
			Letters = word.Letters
				.Select(letter => Serialise(letter))
				.ToArray(),
			CorrectedText = word.CorrectedText,
		};
	}

	/// <summary>
	/// Each stored letter is rebuilt through the letter overload into a list, and CorrectedText is
	/// assigned as stored.
	/// </summary>
	public static RecognitionWord Deserialise(RecognitionWordStorageModel word_storage_model)
	{
		return new RecognitionWord
		{
			Letters = word_storage_model.Letters
				.Select(letter => Deserialise(letter))
				.ToList(),
			CorrectedText = word_storage_model.CorrectedText,
		};
	}

	/// <summary>
	/// The recognition word and search profile go through their own overloads. Neither is
	/// null-checked here.
	/// </summary>
	public static RedactionWordResultStorageModel Serialise(RedactionWordResult word_result)
	{
		return new RedactionWordResultStorageModel
			{
				RecognitionWord = Serialise(word_result.RecognitionWord),
				SearchProfile = Serialise(word_result.SearchProfile),
				PageNumber = word_result.PageNumber,
				ErrorMessage = word_result.ErrorMessage,
			};
	}

	/// <summary>
	/// The constructor takes the search profile, the recognition word and the page number, in that
	/// order. ErrorMessage is set afterwards, through the initialiser.
	/// </summary>
	public static RedactionWordResult Deserialise(RedactionWordResultStorageModel word_result_storage_model)
	{
		return new RedactionWordResult(
			Deserialise(word_result_storage_model.SearchProfile),
			Deserialise(word_result_storage_model.RecognitionWord),
			word_result_storage_model.PageNumber)
		{
			ErrorMessage = word_result_storage_model.ErrorMessage,
		};
	}

	/// <summary>
	/// The route storage model has no fields, so the only thing recorded is whether route
	/// properties were present.
	/// </summary>
	public static RouteDocumentExtendedPropertiesStorageModel? Serialise(DocumentExtendedProperties? document_extended_properties)
	{
		if (document_extended_properties == null)
		{
			return null;
		}

		return new RouteDocumentExtendedPropertiesStorageModel();
	}

	/// <summary>
	/// When the marker is present, a new, empty DocumentExtendedProperties is returned. It is used
	/// only when the job-specific serialiser gives null.
	/// </summary>
	public static IDocumentExtendedProperties? Deserialise(RouteDocumentExtendedPropertiesStorageModel? extended_properties_storage_model)
	{
		if (extended_properties_storage_model == null)
		{
			return null;
		}

		return new DocumentExtendedProperties();
	}

	/// <summary>
	/// CapturedAt becomes an extended ISO string, and the other three fields are assigned one to
	/// one.
	/// </summary>
	public static ScannedPageInfoStorageModel? Serialise(ScannedPageInfo? page_info)
	{
		if (page_info is not { })
		{
			return null;
		}
	
		return new ScannedPageInfoStorageModel
		{
			PageNumber = page_info.PageNumber,
			Location = page_info.Location,
			CapturedAt = InstantPattern.ExtendedIso.Format(page_info.CapturedAt),
			MicrValue = page_info.MicrValue,
		};
	}

	/// <summary>
	/// Page number and location go through the constructor and the rest through the initialiser. A
	/// CapturedAt that is not extended ISO text throws.
	/// </summary>
	public static ScannedPageInfo? Deserialise(ScannedPageInfoStorageModel? page_info_storage_model)
	{
		if (page_info_storage_model == null)
		{
			return null;
		}

		return new ScannedPageInfo(page_info_storage_model.PageNumber, page_info_storage_model.Location)
		{
			CapturedAt = InstantPattern.ExtendedIso.Parse(page_info_storage_model.CapturedAt).Value,
			MicrValue = page_info_storage_model.MicrValue,
		};
	}

	/// <summary>
	/// Stores the index given by the batch's scan source lookup alongside the settings, so the
	/// loader can key scan sources by it without relying on array order.
	/// </summary>
	public static ScanSourceStorageModel Serialise(int index, ScanSource scan_source)
	{
		return new ScanSourceStorageModel
		{
			Index = index,
			ProfileName = scan_source.ProfileName,
			ScannerName = scan_source.ScannerName,
			Resolution = scan_source.Resolution,
			AutomaticDocumentFeeder = scan_source.AutomaticDocumentFeeder,
			Duplex = scan_source.Duplex,
			Landscape = scan_source.Landscape,
			ScanAhead = scan_source.ScanAhead,
			MemoryTransfer = scan_source.MemoryTransfer,
			ColourType = scan_source.ColourType,
			PaperSize = scan_source.PaperSize,
			CustomWidth = scan_source.CustomWidth,
			CustomHeight = scan_source.CustomHeight,
			Negate = scan_source.Negate,
			Deskew = scan_source.Deskew,
			UseHalftone = scan_source.UseHalftone,
			Halftone = scan_source.Halftone,
			UseDropout = scan_source.UseDropout,
			Dropout = scan_source.Dropout,
			HasBrightness = scan_source.HasBrightness,
			Brightness = scan_source.Brightness,
			HasContrast = scan_source.HasContrast,
			Contrast = scan_source.Contrast,
			HasThreshold = scan_source.HasThreshold,
			Threshold = scan_source.Threshold,
			IsInitialBatchSource = scan_source.IsInitialBatchSource,
			SerialNumber = scan_source.SerialNumber,
			CreatedInstant = InstantPattern.ExtendedIso.Format(scan_source.CreatedInstant)
		};
	}

	/// <summary>
	/// The stored Index is not set on the ScanSource. The batch loader uses it only as the
	/// dictionary key for pages to resolve against.
	/// </summary>
	public static ScanSource Deserialise(ScanSourceStorageModel scan_source_storage_model)
	{
		return new ScanSource
		{
			ProfileName = scan_source_storage_model.ProfileName,
			ScannerName = scan_source_storage_model.ScannerName,
			Resolution = scan_source_storage_model.Resolution,
			AutomaticDocumentFeeder = scan_source_storage_model.AutomaticDocumentFeeder,
			Duplex = scan_source_storage_model.Duplex,
			Landscape = scan_source_storage_model.Landscape,
			ScanAhead = scan_source_storage_model.ScanAhead,
			MemoryTransfer = scan_source_storage_model.MemoryTransfer,
			ColourType = scan_source_storage_model.ColourType,
			PaperSize = scan_source_storage_model.PaperSize,
			CustomWidth = scan_source_storage_model.CustomWidth,
			CustomHeight = scan_source_storage_model.CustomHeight,
			Negate = scan_source_storage_model.Negate,
			Deskew = scan_source_storage_model.Deskew,
			UseHalftone = scan_source_storage_model.UseHalftone,
			Halftone = scan_source_storage_model.Halftone,
			UseDropout = scan_source_storage_model.UseDropout,
			Dropout = scan_source_storage_model.Dropout,
			HasBrightness = scan_source_storage_model.HasBrightness,
			Brightness = scan_source_storage_model.Brightness,
			HasContrast = scan_source_storage_model.HasContrast,
			Contrast = scan_source_storage_model.Contrast,
			HasThreshold = scan_source_storage_model.HasThreshold,
			Threshold = scan_source_storage_model.Threshold,
			IsInitialBatchSource = scan_source_storage_model.IsInitialBatchSource,
			SerialNumber = scan_source_storage_model.SerialNumber,
			CreatedInstant = InstantPattern.ExtendedIso.Parse(scan_source_storage_model.CreatedInstant).Value
		};
	}

	/// <summary>
	/// Numbers each distinct ScanSource in order of first use, starting at 0 and taking the current
	/// count as the next number. Completed documents are scanned first, then each snapshot's live
	/// pages followed by its deleted pages. For example, completed pages using A, A, B and then
	/// snapshot pages using C, B give A=0, B=1 and C=2.
	/// </summary>
	public static Dictionary<ScanSource, int> ExtractScanSources(
		IList<BatchSnapshot> snapshots,
		IList<CompletedDocumentResult>? completed_documents)
	{
		// The dictionary uses ScanSource's own equality, so two sources count as one number
		// exactly when that equality says they match.
		var scan_sources = new Dictionary<ScanSource, int>();

		// Null scan sources are dropped before numbering, because pages without one store a null
		// index instead.
		foreach (var scan_source in completed_documents?
			         .SelectMany(result => result.Document.Pages.Select(page => page.ScanSource)
				         .Where(scan_source => scan_source != null)
				         .Select(v => v!))
			         .ToArray() ?? [])
		{
			if (!scan_sources.ContainsKey(scan_source))
			{
				scan_sources.Add(scan_source, scan_sources.Count);
			}
		}

		// Snapshots are walked in list order, so sources first used in earlier snapshots get lower
		// numbers.
		foreach (var snapshot in snapshots)
		{
			// Add the scan sources used by the deleted pages
			var deleted_page_scan_sources = snapshot.DeletedPages?
				.Select(page => page.Page.ScanSource)
				.ToArray() ?? [];

			// Deleted pages are included because their pages are serialised with the same lookup,
			// and a source used only by a deleted page would otherwise throw on save.
			foreach (var scan_source in snapshot.Pages()
				         .Select(page => page.ScanSource)
				         .Concat(deleted_page_scan_sources)
				         .Where(scan_source => scan_source != null)
				         .Select(v => v!))
			{
				if (!scan_sources.ContainsKey(scan_source))
				{
					scan_sources.Add(scan_source, scan_sources.Count);
				}
			}
		}

		return scan_sources;
	}

	/// <summary>
	/// A search profile is saved with its six fields assigned one to one, and Deserialise below
	/// reads the same six back.
	/// </summary>
	public static SearchProfileStorageModel Serialise(SearchProfile search_profile)
	{
		return new SearchProfileStorageModel
		{
			Name = search_profile.Name,
			Pages = search_profile.Pages,
			Colour = search_profile.Colour,
			Pattern = search_profile.Pattern,
			IsRegex = search_profile.IsRegex,
			ReasonCode = search_profile.ReasonCode,
		};
	}

	public static SearchProfile Deserialise(SearchProfileStorageModel search_profile_storage_model)
	{
		return new SearchProfile
		{
			Name = search_profile_storage_model.Name,
			Pages = search_profile_storage_model.Pages,
			Colour = search_profile_storage_model.Colour,
			Pattern = search_profile_storage_model.Pattern,
			IsRegex = search_profile_storage_model.IsRegex,
			ReasonCode = search_profile_storage_model.ReasonCode,
		};
	}

	/// <summary>
	/// Writes the concrete source details type into its own slot of the storage model, leaving the
	/// other slots null, so the loader can tell the type from which slot is filled. The first
	/// matching case wins.
	/// </summary>
	public static SourceDetailsStorageModel Serialise(ISourceDetails source_details)
	{
		switch (source_details)
		{
			case SourceDetailsFileSystem file_system:
				return new SourceDetailsStorageModel
				{
					SourceDetailsFileSystem = new SourceDetailsFileSystemStorageModel
						{ OriginalLocation = file_system.OriginalLocation },
				};

			case SourceDetailsExtracted extracted:
				return new SourceDetailsStorageModel
				{
					SourceDetailsExtracted = new SourceDetailsExtractedStorageModel
						{ Name = extracted.Name, SourceLocation = extracted.SourceLocation }
				};

			// The integration name is taken from the references collection, and the references are
			// enumerated into an array. When DocumentReferences is null, both stored values are
			// null.
			case SourceDetailsIntegration integration:
				return new SourceDetailsStorageModel
				{
					SourceDetailsIntegration = new SourceDetailsIntegrationStorageModel
					{
						OriginalFileName = integration.OriginalFileName,
						SourceLocation = integration.SourceLocation,
						IntegrationName = integration.DocumentReferences?.IntegrationName,
						DocumentReferences = integration.DocumentReferences?.ToArray()
					}
				};

			case SourceDetailsScan scanned:
				return new SourceDetailsStorageModel
					{ SourceDetailsScan = new SourceDetailsScanStorageModel { SourceLocation = scanned.SourceLocation } };

			case SourceDetailsInsertedSeparator separator:
				return new SourceDetailsStorageModel
				{
					SourceDetailsInsertedSeparator =
						new SourceDetailsInsertedSeparatorStorageModel
							{ SourceLocation = separator.SourceLocation }
				};

			// A null argument also lands here, because type patterns never match null.
			default:
				throw new ArgumentOutOfRangeException(nameof(source_details),
					nameof(source_details) + " is of a type that has no serialiser defined");
		}
	}

	/// <summary>
	/// Checks the slots in a fixed order (file system, extracted, integration, scan, inserted
	/// separator) and returns the first that is filled. A model with no slot filled throws.
	/// </summary>
	public static ISourceDetails Deserialise(SourceDetailsStorageModel source_details_storage_model)
	{
		if (source_details_storage_model.SourceDetailsFileSystem != null)
		{
			var source_details_file_system = source_details_storage_model.SourceDetailsFileSystem;

			return new SourceDetailsFileSystem
			{
				OriginalLocation = source_details_storage_model.SourceDetailsFileSystem.OriginalLocation,
			};
		}
		else if (source_details_storage_model.SourceDetailsExtracted != null)
		{
			var source_details_extracted = source_details_storage_model.SourceDetailsExtracted;

			return new SourceDetailsExtracted
			{
				Name = source_details_extracted.Name,
				SourceLocation = source_details_extracted.SourceLocation,
			};
		}
		else if (source_details_storage_model.SourceDetailsIntegration != null)
		{
			var source_details_integration = source_details_storage_model.SourceDetailsIntegration;

			// A missing integration name or reference list is replaced with an empty string or an
			// empty array, so a null DocumentReferences on save comes back as a non-null, empty
			// one.
			return new SourceDetailsIntegration
			{
				OriginalFileName = source_details_integration.OriginalFileName,
				SourceLocation = source_details_integration.SourceLocation,
				DocumentReferences = new IntegrationDocumentReferences(
					source_details_integration.IntegrationName ?? string.Empty,
					source_details_integration.DocumentReferences ?? Array.Empty<IntegrationDocumentReference>())
			};
		}
		else if (source_details_storage_model.SourceDetailsScan != null)
		{
			var source_details_saved_scan = source_details_storage_model.SourceDetailsScan;

			return new SourceDetailsScan { SourceLocation = source_details_saved_scan.SourceLocation };
		}
		else if (source_details_storage_model.SourceDetailsInsertedSeparator != null)
		{
			var source_details_inserted_separator = source_details_storage_model.SourceDetailsInsertedSeparator;

			return new SourceDetailsInsertedSeparator
				{ SourceLocation = source_details_inserted_separator.SourceLocation };
		}

		// Reached only when every slot in the model is null.
		throw new ArgumentOutOfRangeException(nameof(source_details_storage_model),
			nameof(source_details_storage_model) + " is of a type that has no deserialiser defined");
	}

	/// <summary>
	/// The parent file is stored only as CreatedFromSourceFileGuid, so the chain can be relinked
	/// without nesting files inside each other. The parent itself must also be in the SourceFiles
	/// list for the loader to find it.
	/// </summary>
	public static SourceFileStorageModel Serialise(SourceFile source_file)
	{
		return new SourceFileStorageModel
		{
			Guid = source_file.Guid,
			DateAdded = InstantPattern.ExtendedIso.Format(source_file.DateAdded),
			SourceDetails = Serialise(source_file.SourceDetails),
			Source = source_file.Source,
			CreatedFromSourceFileGuid = source_file.CreatedFrom?.Guid,
			CreatedDate = source_file.CreatedDate,
			CurrentLocation = source_file.CurrentLocation,
			FileSize = source_file.FileSize,
			MetaData = source_file.MetaData,
		};
	}

	/// <summary>
	/// CreatedFrom is left unset here. The batch loader sets it once every stored file exists.
	/// DateAdded throws if it is not extended ISO text.
	/// </summary>
	public static SourceFile Deserialise(SourceFileStorageModel source_file_storage_model)
	{
		return new SourceFile
		{
			Guid = source_file_storage_model.Guid,
			DateAdded = InstantPattern.ExtendedIso.Parse(source_file_storage_model.DateAdded).Value,
			SourceDetails = Deserialise(source_file_storage_model.SourceDetails),
			Source = source_file_storage_model.Source,
			CreatedDate = source_file_storage_model.CreatedDate,
			CurrentLocation = source_file_storage_model.CurrentLocation,
			FileSize = source_file_storage_model.FileSize,
			MetaData = source_file_storage_model.MetaData,
		};
	}

	/// <summary>
	/// Collects every source file that pages can reach: source documents and companion files of
	/// completed documents, then for each snapshot the source documents and companions in use and
	/// those of its deleted pages. Each one is added with its CreatedFrom ancestors, keyed by Guid.
	/// </summary>
	public static Dictionary<Guid, SourceFile> ExtractSourceFiles(IList<BatchSnapshot> snapshots,
		IList<CompletedDocumentResult>? completed_documents)
	{
		var source_file_lookup = new Dictionary<Guid, SourceFile>();

		// SourceDocuments and CompanionFiles of each completed document are concatenated without
		// null checks.
		foreach (var source_file in completed_documents?
			         .SelectMany(result => result.Document.SourceDocuments.Concat(result.Document.CompanionFiles))
			         .ToArray() ?? [])
		{
			// Make sure the source document and all of its ancestors get added (they won't
			// be as they aren't directly referenced as inputs to the batch.
			AddSourceFileOnceToDictionary(source_file_lookup, source_file);
		}

		// Deleted pages matter here as well, because they are serialised with their source
		// document reference, and the loader needs that document's files in the stored list.
		foreach (var snapshot in snapshots)
		{
			// Add any source files referenced by the deleted pages that aren't directly part
			// of the batch
			var deleted_page_source_files = snapshot.DeletedPages?
				                                .Select(page => page.Page.SourceDocument)
				                                .Distinct()
				                                .SelectMany(document =>
				                                {
					                                // A deleted page's source document may have no
					                                // companion list, and that case is treated as empty.
					                                var companion_files = document.CompanionFiles;
					                                // The document's own source file is appended after
					                                // its companions, so both end up in the lookup.
					                                return (companion_files ?? Enumerable.Empty<SourceFile>())
						                                .Append(document.SourceFile);
				                                })
				                                .ToArray()
			                                ?? [];

			// Files already in the dictionary are skipped by TryAdd, so sharing files between
			// snapshots adds each one only once.
			foreach (var source_file in snapshot.SourceDocumentsInUse()
				         .Concat(snapshot.SourceCompanionFilesInUse())
				         .Concat(deleted_page_source_files))
			{
				// Make sure the source document and all of its ancestors get added (they won't
				// be as they aren't directly referenced as inputs to the batch.
				AddSourceFileOnceToDictionary(source_file_lookup, source_file);
			}
		}

		// The dictionary holds each reachable file and all of its CreatedFrom ancestors, keyed by
		// Guid, with the first instance seen for a Guid kept.
		return source_file_lookup;
	}

    /// <summary>
    /// Adds a source file and all of its ascendants to a dictionary by following
    /// CreatedFrom links back through 1 or more levels.
    ///
    /// This makes sure that source files that are not part of the inputs to a
    /// batch are still correctly recorded and linkable from source files that
    /// are part of the batch when later deserialised and reconstructed.
    /// </summary>
    /// <param name="source_file_lookup">The dictionary to add source files to</param>
    /// <param name="source_file">The source file to add (its ascendants are added too)
    /// </param>
    private static void AddSourceFileOnceToDictionary(
        Dictionary<Guid, SourceFile> source_file_lookup, SourceFile source_file)
    {
        // Only follow ascendants once for the current source file (in case items have been
        // added out of order, leading to duplicates.
        if (source_file_lookup.TryAdd(source_file.Guid, source_file))
        {
            // Make sure that anything that this source file was created from, if present, is
            // also available.
            if (source_file.CreatedFrom != null)
            {
                // The recursion runs only when TryAdd succeeded, so it stops at the first ancestor
                // already present. Every add to these dictionaries goes through this method, so an
                // ancestor that is present already has its own chain. For a chain C from B from A,
                // adding C adds B and A, and a later call for B stops at once. A loop in
                // CreatedFrom also ends, because the repeated Guid fails TryAdd.
                AddSourceFileOnceToDictionary(source_file_lookup, source_file.CreatedFrom);
            }
        }
    }
}
