/*
 * Rewrites a stored file's metadata from a stage's list of source-to-target mappings during
 * pre-processing. Execute loads the file and keeps a CloneDeep snapshot of its metadata. It can
 * clear and commit the metadata, then builds one filter context from settings, the file's metadata
 * and a freshly read item. Each mapping's source is evaluated into a separate collection, which is
 * merged into the file's metadata and committed once. Plain targets become single items, bracketed
 * two-dot targets set one grid cell (parseCellMapping), and other bracketed targets fill a grid
 * column (parseColumnMapping). Every normal return is a success result whose next stage comes from
 * the stage resolver.
 */
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Extensions;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors
{
    /// <summary>
    /// Executor for UpdateMetadataStage configurations; it never splits, skips or errors through
    /// its result, and failures in individual mappings are logged and skipped rather than stopping
    /// the stage.
    /// </summary>
    public class UpdateMetadataPreProcessingStageExecutor : PreProcessorStageExecutorBase<UpdateMetadataStage>
    {
        private readonly IFileStorageRepository _fileStorage;
        private readonly ILogger<UpdateMetadataPreProcessingStageExecutor> _logger;
        /// <summary>
        /// Used only to pick the stage that follows this one in the success result.
        /// </summary>
        private readonly IStageResolverHelper _stageLocator;
        /// <summary>
        /// Feeds both the global placeholders and the item placeholders of the filter context.
        /// </summary>
        private readonly SettingsModel _settingsModel;
        /// <summary>
        /// Read-only context used solely to load the current item with its Queue and File.
        /// </summary>
        private readonly IndexingReadContext _indexingReadModel;

        public UpdateMetadataPreProcessingStageExecutor(IFileStorageRepository fileStorage,
            IStageResolverHelper stageLocator, SettingsModel settingsModel, ILogger<UpdateMetadataPreProcessingStageExecutor> logger, IndexingReadContext indexingReadModel)
        {
            _fileStorage = fileStorage;
            _stageLocator = stageLocator;
            _settingsModel = settingsModel;
            _logger = logger;
            _indexingReadModel = indexingReadModel;
        }

        /// <summary>
        /// Always returns successResult after the mappings run; with no mappings, only the optional
        /// clear happens and there is no second commit.
        /// </summary>
        public override async Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context, UpdateMetadataStage configuration, CancellationToken cancellationToken)
        {
            var file = _fileStorage.Get(context.FileId);

            // Taken before any clearing, so grid mappings below read and extend this snapshot
            // rather than file.Metadata; grids that existed before a clear are still the starting
            // point for cell and column updates.
            var inputMetadataCollection = file.Metadata.CloneDeep();

            if (configuration.ClearExistingMetadata)
            {
                // The clear is committed straight away, so it is persisted even when the mapping
                // list is null or empty.
                file.Metadata.RemoveAll();
                await _fileStorage.Commit();
            }

            // A null or empty mapping list skips building the filter context and the final merge
            // entirely.
            if (configuration.MappingValues != null && configuration.MappingValues.Any())
            {
                var filterContextBuilderFactory = new FilterContextBuilderFactory();
                // Global context builder
                var contextBuilder = filterContextBuilderFactory.Default().AddGlobalPlaceholders(_settingsModel)
                    .AddFileMetadata(file.Metadata)
                    .AddMetadata(file.Metadata);

                // Get the refreshed item such that placeholders that are based upon the redactions will result in the updated values
                var item = await getItem(context.ItemId);

                // The context is built once after the optional clear, so every mapping evaluates
                // against the same data, and with ClearExistingMetadata set the file-metadata
                // placeholders see the emptied collection.
                var filterHelper = new FilterHelper(contextBuilder.AddItem(item, _settingsModel).Build());
                // Results are gathered here and merged only after every mapping has been
                // processed, so one mapping's output is never visible to another mapping's source.
                var mappedMetadata = new MetadataCollection();
                    
                foreach (var mapping in configuration.MappingValues)
                {
                    var source = mapping.Source;
                    var target = mapping.Target;

                    // Null or empty targets are logged and ignored; the remaining mappings still
                    // run.
                    if (string.IsNullOrEmpty(target))
                    {
                        _logger.LogWarning("Unable to update blank target. Skipping");
                        continue;
                    }

                    _logger.LogInformation($"Mapping value {source} to {target}");
                    // A target is treated as a single item unless it contains all three of '[',
                    // '.' and ']'; for example "total" and "a.b" are single items, while
                    // "[items.price]" and "[items.price.2]" go to the grid paths.
                    if (!target.Contains("[") || !target.Contains(".") || !target.Contains("]"))
                    {
                        // Single metadata item
                        var result = await filterHelper.Process(source);
                        // The single item takes the target as its id and the evaluated source text
                        // as its value.
                        var resultValue = new SingleMetadataItem(target, result)
                            // Make sure this source attribute is added as when the preprocessing stage is executed multiple times it will retain the results if not done
                            .AddAttribute("source", configuration.Name)
                            .AddAttribute("sourceType", "UpdateMetadataPreProcessingStageExecutor");
                        mappedMetadata.Add(resultValue);

                        // Handle copying attributes
                        if (configuration.CopyAttributes)
                        {
                            // Attributes are copied only when the target id appears among the
                            // placeholders of the source, e.g. a source that references the
                            // target's own current value.
                            if (source.GetPlaceholdersInString().Contains(target))
                            {
                                _logger.LogInformation("Copy attributes is enabled and the source contains the target id");
                                // Get the target attributes and merge them into the new value/property
                                var sourceMetadataId = target;
                                _logger.LogInformation("Attribute Source metadata id: {0}", sourceMetadataId);
                                // Looked up in the live file metadata, so after
                                // ClearExistingMetadata the element is gone and the warning branch
                                // is taken.
                                if (!string.IsNullOrEmpty(sourceMetadataId) && file.Metadata.Any(y => y.Id == sourceMetadataId))
                                {
                                    var sourceMetadata = file.Metadata[sourceMetadataId];
                                    _logger.LogInformation("Metadata countains source id. Copying attributes. Attribute count: {0}", sourceMetadata.Attributes.Count());

                                    // Assignment replaces the whole attribute set of the new
                                    // value, including the source and sourceType attributes added
                                    // just above.
                                    resultValue.Attributes = sourceMetadata.Attributes;
                                } else
                                {
                                    _logger.LogWarning("File doesn't contain existing metadata element for source. sourceId: {0}", sourceMetadataId);
                                }
                            } else
                            {
                                _logger.LogWarning("source placeholder doesn't contain target field. Target: {0}", target);
                            }
                        }
                    } else
                    {
                        // Handle the different types of . notation
                        // Collection row<int>.field
                        // Grid field.row<int>.field
                        // Error: Collections are not object and cannot be referenced in this way
                        // Error: Grid objects are of different types

                        // This is gonna get interesting
                        // 1, field.grid.0
                        if (target.Count(y => y == '.') == 2)
                        {
                            // Exactly two dots selects a single cell, as in "[items.price.2]"; one
                            // dot, as in "[items.price]", selects a whole column, and three or
                            // more dots also land in the column path, where its part-count check
                            // rejects them.
                            var result = await parseCellMapping(inputMetadataCollection, filterHelper, source, target, configuration);
                            if (result != null)
                            {
                                // Removing the grid if it already exists - merge replaces values however,
                                // Need to replace items in collections
                                if (mappedMetadata.Any(y => y.Id == result.Id)) {
                                    // A later mapping into the same grid id replaces the earlier
                                    // entry, so the merged collection holds one entry per grid.
                                    mappedMetadata.Remove(result.Id);
                                }

                                mappedMetadata.Add(result);
                            }
                        }
                        else
                        {
                            // Row as <int>
                            var result = await parseColumnMapping(inputMetadataCollection, filterHelper, source, target, configuration);
                            if (result != null)
                            {
                                if (mappedMetadata.Any(y => y.Id == result.Id))
                                {
                                    mappedMetadata.Remove(result.Id);
                                }
                                mappedMetadata.Add(result);
                            }
                        }
                    }
                }

                // Merge metadata in with the existing metadata
                file.Metadata.Merge(mappedMetadata);

                // Second commit, persisting the merged mapped values after every mapping has been
                // processed.
                await _fileStorage.Commit();
                
            }

            return successResult(context);
        }

        /// <summary>
        /// Writes one evaluated value into a single cell of a grid in the snapshot and returns that
        /// grid, or null when the source is empty or the target is malformed.
        /// </summary>
        private async Task<IMetaDataItem?> parseCellMapping(IMetadataCollection metadata, FilterHelper filterHelper, string source, string target, UpdateMetadataStage configuration)
        {
            var sourceObject = await filterHelper.GetFilterData(source);
            var result = await filterHelper.Process(source);
            // The mapping is dropped only when the source yields neither filter data nor a
            // non-empty string.
            if (sourceObject == null && string.IsNullOrEmpty(result))
            {
                _logger.LogInformation("Input source is empty/null. Continuing");
                return null;
            }

            // Validate target is cell field.grid.col<int>
            var metadataPath = target.Replace("[", "").Replace("]", "").Trim().Split(".");
            // Brackets are stripped, the rest trimmed and split on dots; "[items.price.2]" gives
            // grid "items", column "price", row "2".
            if (metadataPath.Length != 3)
            {
                _logger.LogWarning("Target is not in correct format of 'grid.column'");
                return null;
            }

            var gridId = metadataPath[0];
            var columnId = metadataPath[1];
            if (!int.TryParse(metadataPath[2], out var rowIndex))
            {
                _logger.LogWarning("row count isn't a valid int");
                return null;
            }

            // Row numbers are 1-based, so zero and negative values are rejected.
            if (rowIndex < 1)
            {
                _logger.LogWarning("row number must be 1 or more");
                return null;
            }

            // Get the grid (if it exists
            IMetaDataItem? rowResultObject = null;
            // A missing grid is created and added to the snapshot so later mappings in the same
            // run find and extend it.
            if (metadata.Any(y => y.Id == gridId))
            {
                rowResultObject = metadata[gridId];
            }
            else
            {
                rowResultObject = new CollectionMetadataItem(gridId);
                metadata.Add(rowResultObject);
            }

            // Cast to grid
            var newGrid = rowResultObject as CollectionMetadataItem;

            // Make rows until not empty
            if (newGrid.Count < rowIndex)
            {
                // Pads the grid with empty rows up to the requested one: a grid with 1 row and
                // rowIndex 3 gives gridRemaining 2, adding row_2 and row_3, each named from the
                // current count plus one.
                var gridRemaining = rowIndex - newGrid.Count;
                for (var i = 0; i < gridRemaining; i++)
                {
                    newGrid.Add(new ObjectMetadataItem("row_" + (newGrid.Count() + 1).ToString()));
                }
            }

            // Converts the 1-based row number to the 0-based element position.
            var row = newGrid.ElementAt(rowIndex - 1) as ObjectMetadataItem;

            // An existing cell keeps its other attributes and only gets a new value and source
            // tags; a missing column is added to the row as a new cell.
            if (row.Any(y => y.Id == columnId))
            {
                var cellValueProperty = (row[columnId] as SingleMetadataItem);
                cellValueProperty.Value = result;
                cellValueProperty
                    // Make sure this source attribute is added as when the preprocessing stage is executed multiple times it will retain the results if not done
                    .AddAttribute("source", configuration.Name)
                    .AddAttribute("sourceType", "UpdateMetadataPreProcessingStageExecutor");
            }
            else
            {
                // attribute
                row.Add(new SingleMetadataItem(columnId, result)
                    .AddAttribute("source", configuration.Name)
                    .AddAttribute("sourceType", "UpdateMetadataPreProcessingStageExecutor"));
            }

            return newGrid;
        }

        /// <summary>
        /// Spreads each element of a collection-valued source down one column of a grid in the
        /// snapshot, one element per row, and returns the grid or null when the source is not a
        /// collection or the target is malformed.
        /// </summary>
        private async Task<IMetaDataItem?> parseColumnMapping(IMetadataCollection metadata, FilterHelper filterHelper, string source, string target, UpdateMetadataStage configuration)
        {
            var sourceObject = await filterHelper.GetFilterData(source) as FilterCollectionData;
            if (sourceObject is null)
            {
                _logger.LogWarning($"Input source is invalid as it is not a collection");
                return null;
            }

            // Validate target is field.collection
            var metadataPath = target.Replace("[", "").Replace("]", "").Trim().Split(".");
            // Requires exactly two parts after stripping brackets, e.g. "[items.price]" gives grid
            // "items" and column "price".
            if (metadataPath.Length != 2)
            {
                _logger.LogWarning("Target is not in correct format of 'grid.column'");
                return null;
            }

            var gridId = metadataPath[0];
            var columnId = metadataPath[1];

            // Validate or create target grid
            // Get the object (if it exists
            IMetaDataItem? rowResultObject = null;
            if (metadata.Any(y => y.Id == gridId))
            {
                rowResultObject = metadata[gridId];
            }
            else
            {
                rowResultObject = new CollectionMetadataItem(gridId);
                metadata.Add(rowResultObject);
            }

            // Cast the object to a CollectionMetadataObject
            var newGrid = rowResultObject as CollectionMetadataItem;

            // Iterate over collection
            var rowIndex = 0;
            // Elements are read by position, and rowIndex advances before the null check so a
            // skipped element still consumes its row number.
            foreach (var row in sourceObject)
            {
                var filterData = sourceObject[rowIndex];
                // Normalise the resultant type
                var result = parseAndNormalise(filterData);
                rowIndex++;
                if (result is null)
                {
                    _logger.LogWarning("row #{0} for the source has a null value. Skipping", rowIndex);
                    continue;
                }

                // When the grid already has this many rows, the row at rowIndex - 1 is updated;
                // otherwise a new row is appended. Appending after a skip shifts positions: an
                // empty grid and source [a, null, c] give row_1 holding a, then row_3 appended as
                // the second element.
                if (newGrid.Count >= rowIndex)
                {
                    // Exists already so update it rather than creating a new one
                    var existingRow = newGrid.ElementAt(rowIndex - 1) as ObjectMetadataItem;
                    if (existingRow is null)
                    {
                        // This message reports the 0-based position, unlike the 1-based number
                        // used in the skipped-value message.
                        _logger.LogWarning("row #{0} is not an object/is invalid", rowIndex - 1);
                        continue;
                    }

                    if (existingRow.Any(y => y.Id == columnId))
                    {
                        var cellValueProperty = (existingRow[columnId] as SingleMetadataItem);
                        cellValueProperty.Value = result.Value;
                        cellValueProperty
                            // Make sure this source attribute is added as when the preprocessing stage is executed multiple times it will retain the results if not done
                            .AddAttribute("source", configuration.Name)
                            .AddAttribute("sourceType", "UpdateMetadataPreProcessingStageExecutor");
                    }
                    else
                    {
                        // Add attribute to the row
                        existingRow.Add(new SingleMetadataItem(columnId, result.Value)
                            .AddAttribute("source", configuration.Name)
                            .AddAttribute("sourceType", "UpdateMetadataPreProcessingStageExecutor"));
                    }                    
                } else
                {
                    // New rows are named from the 1-based source position and start with just the
                    // mapped cell.
                    newGrid.Add(new ObjectMetadataItem("row_" + rowIndex.ToString())
                    {
                        new SingleMetadataItem(columnId, result.Value)
                            .AddAttribute("source", configuration.Name)
                            .AddAttribute("sourceType", "UpdateMetadataPreProcessingStageExecutor")
                    });
                }
            }

            return newGrid;
        }

        /// <summary>
        /// Converts filter data to a string primitive: strings pass through, ints and doubles use
        /// ToString with the current culture, collections are normalised element by element and
        /// joined with "||" (so [1, "a"] becomes "1||a"), and any other type yields null.
        /// </summary>
        private IFilterPrimitive<string> parseAndNormalise(IFilterData arg)
        {
            switch (arg)
            {
                case IFilterPrimitive<string> str:
                    return new FilterPrimitive<string>("string", str.Value);
                case IFilterPrimitive<int> i:
                    return new FilterPrimitive<string>("string", i.Value.ToString());
                case IFilterPrimitive<double> d:
                    return new FilterPrimitive<string>("string", d.Value.ToString());
                case IFilterCollectionData a:
                    // Serialize the list as a nested property
                    var resultants = new List<string>();
                    foreach (var item in a)
                    {
                        // Nested collections recurse, so inner lists are flattened into the same
                        // "||"-joined text; an element of an unsupported type contributes an empty
                        // segment.
                        var result = parseAndNormalise(item);
                        resultants.Add(result?.Value);
                    }

                    return new FilterPrimitive<string>("string", string.Join("||", resultants));
                default:
                    // do nothing
                    break;
            }

            return null;
        }

        /// <summary>
        /// Delegates entirely to the stage resolver; a null result means no following stage.
        /// </summary>
        private Guid? getNextStage(PreProcessorStageContext context)
        {
            return _stageLocator.GetNextStage(context);
        }

        /// <summary>
        /// Reads without change tracking and includes Queue and File for the item placeholders;
        /// yields null when no item has this id.
        /// </summary>
        private async Task<Indexing.ReadModel.Dtos.ItemDto> getItem(Guid itemId)
        {
            return await _indexingReadModel.Items.AsNoTracking()
                .Include(i => i.Queue)
                .Include(i => i.File)
                .FirstOrDefaultAsync(y => y.Id == itemId);
        }

        /// <summary>
        /// Every flag is false, so the pipeline treats the stage as completed and moves on to
        /// NextStage.
        /// </summary>
        private PreProcessorStageExecutionResult successResult(PreProcessorStageContext context)
        {
            return new PreProcessorStageExecutionResult(context.JobId)
            {
                Splits = false,
                NextStage = getNextStage(context),
                IsSkip = false,
                IsError = false,
                IsIndexed = false,
                External = false
            };
        }          
    }
}
