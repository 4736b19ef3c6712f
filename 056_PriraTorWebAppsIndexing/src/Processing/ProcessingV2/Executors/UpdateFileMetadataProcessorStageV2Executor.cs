/*
 * Runs a metadata-update stage for one stored file. It deep-copies the stage's incoming metadata
 * and can first clear and commit the file's existing metadata. Each configured mapping source is
 * then resolved through a filter helper built from the user profile, settings, metadata,
 * frontends, action, stages and queued item. The shape of the target string picks the route: a
 * plain single value, a whole grid column, or one grid cell. Mapped items are merged into both the
 * copy and the file. When UpdateMetadata is set, the copy's top-level values are tagged, merged
 * into the file and committed, and a failure there is returned as an error result.
 */
using System.Linq.Expressions;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Extensions;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

public class UpdateFileMetadataProcessorStageV2Executor:StageExecutorBase<UpdateMetadataProcessorStage>
{
    private readonly IFileStorageRepository _fileStorage;
    private readonly IProfileService _profileService;
    private readonly IActionLocator _actionLocator;
    private readonly SettingsModel _settingsModel;
    private readonly ILogger<UpdateFileMetadataProcessorStageV2Executor> _logger;
    private readonly IndexingReadContext _indexingReadModel;

    public UpdateFileMetadataProcessorStageV2Executor(
        IFileStorageRepository fileStorage,
        IProfileService profileService,
        IActionLocator actionLocator,
        SettingsModel settingsModel,
        ILogger<UpdateFileMetadataProcessorStageV2Executor> logger,
        IndexingReadContext indexingReadModel)
    {
        _fileStorage = fileStorage;
        _actionLocator = actionLocator;
        _profileService = profileService;
        _settingsModel = settingsModel;
        _logger = logger;
        _indexingReadModel = indexingReadModel;
    }
    
    public override async Task<ProcessorStageV2Result> Execute(UpdateMetadataProcessorStage configuration, ProcessorStageV2Context context,
        CancellationToken cancellationToken)
    {
        var file = _fileStorage.Get(context.FileId);
        
        //clone incoming metadata to remove references when mapping metadata (which can overwrite incoming values)
        var inputMetadataCollection = context.Metadata.CloneDeep();

        // The clear is committed at once, so it stays even if a later mapping throws; it also
        // empties the file metadata that CopyAttributes reads below.
        if (configuration.ClearExistingMetadata)
        {
            file.Metadata.RemoveAll();
            await _fileStorage.Commit();
        }
        
        if (configuration.MappingValues != null && configuration.MappingValues.Any())
        {
            //add mapped metadata.
            _logger.LogInformation("Mapping value metadata values");
            //setup filter and profile
            var profile = await _profileService.GetSummary(context.UserId);

            // The filter reads the original context.Metadata, not the deep copy, so grids written
            // into the copy during this loop are not visible to later mappings' sources.
            var builder = new FilterContextBuilderFactory().Default()
                .AddUser(profile)
                .AddGlobalPlaceholders(_settingsModel)
                .AddMetadata(context.Metadata)
                .AddFileMetadata(file.Metadata.AsReadOnly())
                .AddFrontends(context.Frontends, getActionFrontends(context))
                .AddAction(_actionLocator.For(context.ActionId))
                .AddStages(context.Stages);
            
            // FirstOrDefaultAsync yields null when no item matches, and that null is passed on to
            // AddItem unchanged.
            var item = await getItem(context.ItemId);

            //update filter builder for item
            builder = builder.AddItem(item, _settingsModel);
            // One helper is built for the whole loop, so every mapping is resolved against the
            // same context.
            var helper = new FilterHelper(builder.Build());

            // Collects this run's mapped items, to be merged into the copy and the file after the
            // loop.
            var mappedMetadata = new MetadataCollection();
            foreach (var mapping in configuration.MappingValues)
            {
                var source = mapping.Source;
                var target = mapping.Target;
                
                if (string.IsNullOrEmpty(target))
                {
                    _logger.LogWarning("Unable to update blank target. Skipping");
                    continue;
                }

                _logger.LogInformation("Mapping " + source + " to " + target);
                // A target that lacks any one of '[', '.' or ']' is a single value: "title", or
                // even "a.b" with no brackets, lands here. "[grid.col]" has one dot and goes to
                // the column branch, and "[grid.col.2]" has two dots and goes to the cell branch.
                if (!target.Contains("[") || !target.Contains(".") || !target.Contains("]"))
                {
                    var result = await helper.Process(source);
                    _logger.LogInformation($"Mapping value {result} to {target}");
                    var item2 = new SingleMetadataItem(target, result, null);
                    // AddAttribute's return value is kept, so item2 carries the source and
                    // sourceType attributes.
                    item2 = item2.AddAttribute("source", configuration.Name).AddAttribute("sourceType", nameof(UpdateFileMetadataProcessorStageV2Executor));
                    
                    // Attributes are copied only when the target id is one of the placeholders
                    // named in the source string, i.e. the mapping rewrites a value from that same
                    // field.
                    if (configuration.CopyAttributes && source.GetPlaceholdersInString().Contains(target))
                    {
                        _logger.LogInformation("Copy attributes is enabled and the source contains the target id");
                        
                        //grab current doc metadata element and copy attributes
                        var sourceMetadataId = target;
                        _logger.LogInformation("Attribute Source metadata id: {0}", sourceMetadataId);
                        if (!string.IsNullOrEmpty(sourceMetadataId) && file.Metadata.Any(y=> y.Id == sourceMetadataId))
                        {
                            var metadataSource = file.Metadata[sourceMetadataId];
                            _logger.LogInformation("Metadata countains source id. Copying attributes. Attribute count: {0}", 
                                metadataSource.Attributes.Count());
                            // This replaces the whole attribute set, including the source and
                            // sourceType attributes added above, with the file's existing ones.
                            item2.Attributes = metadataSource.Attributes;
                        }
                        else
                        {
                            _logger.LogWarning("File doesn't contain existing metadata element for source. sourceId: {0}", sourceMetadataId);
                        }    
                    }
                    else if (configuration.CopyAttributes)
                    {
                        _logger.LogWarning("source placeholder doesn't contain target field. Target: {0}", target);
                    }
                    
                    mappedMetadata.Add(item2);
                }
                else if (target.Count(y=> y == '.') == 2)
                {
                    // Returns the whole grid collection, which parseCellMapping has also already
                    // added to or updated in the copy.
                    var result = await parseCellMapping(inputMetadataCollection, helper, source, target, configuration);
                    if (result != null)
                    {
                        //mapped is found. remove before adding again.
                        if (mappedMetadata.Any(y=> y.Id == result.Id))
                        {
                            // Several mappings into one grid return the same grid each time;
                            // removing it first leaves a single, latest entry for that id.
                            mappedMetadata.Remove(result.Id);
                        }
                        mappedMetadata.Add(result);    
                    }
                }
                else
                {
                    // Bracketed targets whose dot count is not two come here; a count other than
                    // one then fails the split check inside and returns null.
                    var result = await parseColumnMapping(inputMetadataCollection, helper, source, target, configuration);
                    if (result != null)
                    {
                        //mapped is found. remove before adding again.
                        if (mappedMetadata.Any(y=> y.Id == result.Id))
                        {
                            mappedMetadata.Remove(result.Id);
                        }
                        mappedMetadata.Add(result);    
                    }
                    
                }
                
            }

            //ensure the input/files metadata references the mapped metadata
            inputMetadataCollection.Merge(mappedMetadata);
            file.Metadata.Merge(mappedMetadata);
            
            // When UpdateMetadata is on, the block below does the commit, so this branch commits
            // only when it is off.
            if (!configuration.UpdateMetadata)
            {
                _logger.LogInformation("Update metadata disabled. Committing mapped values");
                await _fileStorage.Commit();
            }
        }

        // This block also runs when there are no mappings; the whole copied incoming metadata is
        // then tagged and merged.
        if (configuration.UpdateMetadata)
        {
            //update any default tags
            try
            {
                // Only top-level single items are tagged here; cells in grids were tagged when
                // they were mapped.
                foreach (var i in inputMetadataCollection)
                {
                    if (i is SingleMetadataItem single)
                    {
                        single.AddAttribute("source", configuration.Name)
                            .AddAttribute("sourceType", nameof(UpdateFileMetadataProcessorStageV2Executor));
                    }
                }
                
                //grab database copy for file metadata and remove items and save to db
                file.Metadata.MergeDifferences(inputMetadataCollection);
            
                //save file
                _logger.LogInformation("Update metadata complete. Committing values");
                await _fileStorage.Commit();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to save metadata to file {fileId}", context.FileId);
                return ProcessorStageV2Result.Error(configuration.Alias, "Failed to save metadata to file", e);
            }
        }
        
        // No metadata is passed on; the Index flag picks LegacyComplete instead of Completed.
        return new ProcessorStageV2Result
        {
            Metadata = null,
            Status = configuration.Index ? ResultStatus.LegacyComplete : ResultStatus.Completed
        };
    }
    
    /// <summary>
    /// Writes each element of a collection source into one column of the grid named by
    /// "grid.column", by position. Example: with 3 source values and a grid of 1 row, row 1's
    /// column is updated, then row_2 and row_3 are created and appended.
    /// </summary>
    private async Task<IMetaDataItem> parseColumnMapping(IMetadataCollection metadata, FilterHelper filterHelper, string source,
        string target, UpdateMetadataProcessorStage configuration)
    {
        //resolve groups of scan results to be mapped
        var sourceObject = await filterHelper.GetFilterData(source) as FilterCollectionData;
        // The "as" cast gives null for any source that does not resolve to a collection, so such
        // sources are rejected.
        if (sourceObject == null)
        {
            _logger.LogWarning("Input source is invalid as it is not a collection");
            return null;
        }

        //source scans into target object
        var split = target.Replace("[", "").Replace("]", "").Trim().Split(".");
        if (split.Length != 2)
        {
            _logger.LogWarning("Target is not in correct format of 'grid.column'");
            return null;
        }

        var gridId = split[0];
        var columnId = split[1];
        IMetaDataItem result = null;
        
        // An existing grid in the copy is reused; a new grid is added to the copy, so later
        // mappings in the same run find it.
        if(metadata.Any(y=> y.Id == gridId))
        {
            result = metadata[gridId];
        }
        else
        {
            result = new CollectionMetadataItem(gridId);
            metadata.Add(result);
        }

        var objectArray = result as CollectionMetadataItem;
        var idx = 0;
        foreach (var entryItem in sourceObject)
        {
            //normalise to string type
            var current = sourceObject[idx];
            var normalised = parseAndNormalise(current);
            // idx is advanced before the null check, so a skipped value still uses up a position.
            // With an empty grid and a null second value, the third value fails Count >= 3 and is
            // appended as the second row but named row_3.
            idx++;
            if (normalised == null)
            {
                _logger.LogWarning("row #{0} for the source has a null value. Skipping", idx);
                continue;
            }
            
            //scan did exist so grab current and update or add column result to that
            if (objectArray.Count >= idx)
            {
                // idx is now 1-based, so row idx sits at position idx - 1.
                var locatedObject = objectArray.ElementAt(idx - 1) as ObjectMetadataItem;

                if (locatedObject == null)
                {
                    _logger.LogWarning("row #{0} is not an object/is invalid", (idx - 1));
                    continue;
                }

                // An existing cell in this column is overwritten and re-tagged; otherwise a new
                // cell is added to the row.
                if (locatedObject.Any((y => y.Id == columnId)))
                {
                    ((SingleMetadataItem)locatedObject[columnId]).Value = normalised.Value;
                    //add metadata source to element
                    ((SingleMetadataItem)locatedObject[columnId]).AddAttribute("source", configuration.Name)
                        .AddAttribute("sourceType", nameof(UpdateFileMetadataProcessorStageV2Executor));
                }
                else
                {
                    //Create column and add entry at object location
                    var column = new SingleMetadataItem(columnId, normalised.Value, null);
                    column.AddAttribute("source", configuration.Name)
                        .AddAttribute("sourceType", nameof(UpdateFileMetadataProcessorStageV2Executor));
                    locatedObject.Add(column);
                }

                continue;
            }

            //need to create new grid row, add to collection and column and insert result
            var item = new ObjectMetadataItem($"row_{idx}");
            var column2 = new SingleMetadataItem(columnId, normalised.Value, null);
            column2.AddAttribute("source", configuration.Name)
                .AddAttribute("sourceType", nameof(UpdateFileMetadataProcessorStageV2Executor));
            item.Add(column2);
            
            objectArray.Add(item);
        }

        // The whole grid is returned so the caller can replace its entry in the mapped collection.
        return objectArray;
    }
    
    /// <summary>
    /// Sets one cell "grid.column.row", where row is 1-based. Missing rows are added so the grid
    /// reaches that row. Returns null if the source is empty, the format is wrong or the row is not
    /// a positive integer.
    /// </summary>
    private async Task<IMetaDataItem> parseCellMapping(IMetadataCollection metadata, FilterHelper filterHelper, string source,
        string target, UpdateMetadataProcessorStage configuration)
    {
        //resolve groups of scan results to be mapped
        var sourceObject =  await filterHelper.GetFilterData(source);
        
        // The source is resolved both as data and as text; only when both are empty is the mapping
        // skipped, and the text form is what is written.
        var result = await filterHelper.Process(source);
        if (sourceObject == null && string.IsNullOrEmpty(result))
        {
            _logger.LogInformation("Input source is empty/null. Continuing");
            return null;
        }
        

        //source scans into target object
        var split = target.Replace("[", "").Replace("]", "").Trim().Split(".");
        if (split.Length != 3)
        {
            _logger.LogWarning("Target is not in correct format of 'grid.column'");
            return null;
        }

        var gridId = split[0];
        var columnId = split[1];
        var rowCount = 0;
        if (!int.TryParse(split[2], out rowCount))
        {
            _logger.LogWarning("row count isn't a valid int");
            return null;
        }

        if (rowCount < 1)
        {
            _logger.LogWarning("row number must be 1 or more");
            return null;
        }
        
        IMetaDataItem grid = null;
        
        if(metadata.Any(y=> y.Id == gridId))
        {
            grid = metadata[gridId];
        }
        else
        {
            grid = new CollectionMetadataItem(gridId);
            metadata.Add(grid);
        }

        var gridCollection = grid as CollectionMetadataItem;
        // Example: a grid of 1 row with target row 3 gives missingRows 2, adding row_2 and then
        // row_3. Count() is read on each pass, so the names follow the positions.
        if (gridCollection.Count < rowCount)
        {
            //make up the numbers
            var missingRows = rowCount - gridCollection.Count;
            for (int j = 0; j < missingRows; j++)
            {
                gridCollection.Add(new ObjectMetadataItem("row_" + (gridCollection.Count() + 1)));
            }
        }

        // Row numbers below 1 were rejected above, so the index here is never negative.
        var rowObject = gridCollection.ElementAt(rowCount - 1) as ObjectMetadataItem;
        // As in the column mapping, an existing cell is overwritten and re-tagged, otherwise a new
        // tagged cell is added.
        if (rowObject.Any((y => y.Id == columnId)))
        {
            ((SingleMetadataItem)rowObject[columnId]).Value = result;
            //add metadata source to element
            ((SingleMetadataItem)rowObject[columnId]).AddAttribute("source", configuration.Name)
                .AddAttribute("sourceType", nameof(UpdateFileMetadataProcessorStageV2Executor));
        }
        else
        {
            rowObject.Add(new SingleMetadataItem(columnId, result, null).AddAttribute("source", configuration.Name)
                .AddAttribute("sourceType", nameof(UpdateFileMetadataProcessorStageV2Executor)));
        }
        
        return gridCollection;
    }
    
    /// <summary>
    /// Turns string, int and double primitives into a string primitive; int and double use ToString
    /// with the current culture. Any other type gives null.
    /// </summary>
    private IFilterPrimitive<string> parseAndNormalise(IFilterData arg)
    {
        if (arg is IFilterPrimitive<string> strVal)
        {
            return new FilterPrimitive<string>("string", strVal.Value);
        }

        if (arg is IFilterPrimitive<int> intVal)
        {
            return new FilterPrimitive<string>("string", intVal.Value.ToString());
        }

        if (arg is IFilterPrimitive<double> doubleVal)
        {
            return new FilterPrimitive<string>("string", doubleVal.Value.ToString());
        }

        // Collections are flattened recursively and joined with "||", e.g. values "a", 1 and 2.5
        // give "a||1||2.5" under a culture that writes a dot for the decimal mark.
        if (arg is IFilterCollectionData collVal)
        {
            var values = new List<string>();
            foreach (var item in collVal)
            {
                var innerValue = parseAndNormalise(item);
                // A nested value of an unsupported type gives null here and adds an empty entry.
                values.Add(innerValue?.Value);
            }

            return new FilterPrimitive<string>("string", string.Join("||", values));
        }

        return null;
    }
    
    /// <summary>
    /// Reads the item without change tracking, with its Queue and File loaded; the result is null
    /// when no item has this id.
    /// </summary>
    private async Task<ItemDto> getItem(Guid itemId)
    {
        return await _indexingReadModel.Items
            .AsNoTracking()
            .Include(i => i.Queue)
            .Include(i => i.File)
            .FirstOrDefaultAsync(y => y.Id == itemId);
    }
    
    private IEnumerable<IFrontEnd> getActionFrontends(ProcessorStageV2Context context)
    {
        // The null-conditional gives null frontends when the locator finds no action for this id.
        return _actionLocator.For(context.ActionId)?.Frontends;
    }
}
