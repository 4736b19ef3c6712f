/*
 * Holds the settings for a KFI session and keeps its ordered field list and its OMR group list
 * editable without breaking the numbered references to them elsewhere in the configuration.
 * Inserts in the middle, deletes and reorders first build an old-to-new index map, with -1 for a
 * removed entry. They then rewrite placeholders and references across the whole model through a
 * visitor walk, and change the list itself afterwards, or just before the rewrite for field
 * reorders. Each field's Index is kept equal to its list position, which the partner logic relies
 * on. Partnered fields point to each other through PartnerOffset, and moves, duplicates and
 * deletes handle such a pair as one unit.
 */
using PriraTor.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Drawing;
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Defines settings that will be used to configure client behaviour during a KFI session
    /// </summary>
    public sealed class KfiConfiguration : IPrimaryConfigurationObject<KfiConfiguration>, IDeepCloneable<KfiConfiguration>
    {
        /// <summary>
        /// The properties from here through ZoneCreationMode have no initializer, so a new instance
        /// starts with false or 0 for each of them.
        /// </summary>
        public bool AutoCreateSubVersions { get; set; }
        public bool AutoRerouteExceptions { get; set; }
        public bool AutoRerouteExceptionsOnSubmit { get; set; }
        public bool AutoRouteOnPointFailure { get; set; }
        public bool DefaultKfiIndexToBatchSuffix { get; set; }
        public WindowPositions DefaultViewerImagePosition { get; set; }
        public bool DisableAdhocOcrButton { get; set; }
        public bool DisableKfiDelete { get; set; }
        public bool DisableKfiEmail { get; set; }
        public bool DisableKfiPrint { get; set; }
        public bool DisableKfiRoute { get; set; }
        public bool DisableRecognitionButton { get; set; }
        public bool DisableShowButton { get; set; }
        public bool DiscardKfiOutputFile { get; set; }
        public bool DiscardKfiOutputImage { get; set; }
        public bool EmailExceptionMessages { get; set; }
        public bool EnableGroupZoneOmrNAValues { get; set; }
        public int GroupCreationMode { get; set; }
        public bool HideKfiZonesDuringProcessing { get; set; }
        public bool HighlightQuestionableValues { get; set; }
        public bool IgnoreKfiSubmitUntilLastField { get; set; }
        public int LastKfiRuleTab { get; set; }
        public bool OutputBothTifFormats { get; set; }
        public bool PromptForKfiOutputFileName { get; set; }
        public bool ReplaceSystemDateTimeWithFileDateTimeValues { get; set; }
        public bool RunFieldValidationFirst { get; set; }
        public bool ShowHiddenFieldsFirstDocumentOnly { get; set; }
        public bool SkipMarkupWhenRouting { get; set; }
        public bool UseImportFileNameAsKfiOutputFileName { get; set; }
        public bool ValidationBeep { get; set; }
        public int ZoneCreationMode { get; set; }

        /// <summary>
        /// Supplies the Uid used by ToNamedReference, and CloneAsNew replaces it with a fresh
        /// instance.
        /// </summary>
        public PrimaryMetaSettings Meta { get; set; } = new PrimaryMetaSettings();

        /// <summary>
        /// The events at which any re-used data in the index will be cleared
        /// </summary>
        public JobEvents ClearReuseValues { get; set; } = JobEvents.JobStart;

        public ConnectionProfileReference ConnectionProfileReference { get; set; } = new ConnectionProfileReference();

        /// <summary>
        /// Has a private setter, so outside code can change its contents but can't swap it; only
        /// DeepClone assigns a new instance.
        /// </summary>
        public ConnectorSettings ConnectorSettings { get; private set; } = new ConnectorSettings();

        /// <summary>
        /// If a data exception is found and the user picks a 'do not reroute' action, specifies the range of profiles the
        /// KFI will roll through when establishing the data exception file name. These are where the actual data exception
        /// file gets created during the KFI process.
        /// </summary>
        public List<NamedObjectReference<JobConfiguration>> DataExceptionJobs { get; set; } = new List<NamedObjectReference<JobConfiguration>>();

        public bool DisplayGroupNames { get; set; } = true;

        public string EdrmsIntegrationType { get; set; } = string.Empty;

        /// <summary>
        /// An email address that will be sent information about the exception when the KFI software is used to record a
        /// reject of the current batch
        /// </summary>
        public string EmailExceptionAddresses { get; set; } = string.Empty;

        /// <summary>
        /// Specifies the names of files(s) that KFI exceptions will be output to
        /// </summary>
        public KfiExceptionFiles ExceptionOutputFiles { get; set; } = KfiExceptionFiles.IndexWithZoneExceptions;

        public List<string> ExceptionReasons { get; set; } = new List<string>();

        public ExceptionReasonStates ExceptionReasonState { get; set; } = ExceptionReasonStates.ExceptionReasonAllowed;

        public KfiFieldConfiguration FieldDefaults { get; set; } = new KfiFieldConfiguration();

        /// <summary>
        /// The order of this list is meaningful: each field's Index must equal its position, and
        /// placeholders elsewhere refer to fields by that position.
        /// </summary>
        public List<KfiFieldConfiguration> Fields { get; set; } = new List<KfiFieldConfiguration>();

        public int FontSize { get; set; } = 15;

        /// <summary>
        /// Starts with one default index file rather than an empty list.
        /// </summary>
        public List<KfiIndexFileConfiguration> IndexFiles { get; set; } = new List<KfiIndexFileConfiguration>{new KfiIndexFileConfiguration()};

        /// <summary>
        /// the KFI configuration that is used when this KFI is set to the secondary role in a multiple KFI template.
        /// </summary>
        public NamedObjectReference<KfiConfiguration> Kfi2 { get; set; } = NamedObjectReference<KfiConfiguration>.EmptyReference;

        public string Name { get; set; } = string.Empty;

        public string Notes { get; set; } = string.Empty;

        public KfiProcessingModes KfiProcessingMode { get; set; } = KfiProcessingModes.ListLayoutMode;

        public int LabelFontSize { get; set; } = 12;

        public string LastKfiOutputFileName { get; set; } = string.Empty;

        public bool MaintainViewedPage { get; set; } = true;

        public int MaxRecentExceptionReasons { get; set; } = 10;

        public string OmrGroupConfirmHits { get; set; } = "1";

        public string OmrGroupDefaultName { get; set; } = "Group ";

        public List<KfiOmrGroupConfiguration> OmrGroups { get; set; } = new List<KfiOmrGroupConfiguration>();

        public string OmrGroupValidHits { get; set; } = "1";

        public string OutputFileNameFieldDelimiter { get; set; } = "_";

        public PluginSettings PluginSettings { get; private set; } = new PluginSettings();

        public List<string> RecentExceptionReasons { get; set; } = new List<string>();

        public List<NamedObjectReference<JobConfiguration>> RegoExceptionJobs { get; set; } = new List<NamedObjectReference<JobConfiguration>>();

        public bool RetainDeletedImages { get; set; } = true;

        /// <summary>
        /// Defines the default size and position of the main KFI panels
        /// </summary>
        public KfiPanelDimensions PanelDimensions { get; set; } = new KfiPanelDimensions();

        public SummaryFrameLocations SummaryFrameLocation { get; set; } = SummaryFrameLocations.RightOfImageView;

        public bool SuppressKfiMessages { get; set; } = true;

        public int TemplatePageNumber { get; set; } = 1;

        public List<KfiTemplatePageConfiguration> TemplatePages { get; set; } = new List<KfiTemplatePageConfiguration>();

        public PathSetting TemplatePath { get; set; } = PathSetting.Empty;

        public NamedObjectReference<UploadConfiguration> Upload { get; set; } = NamedObjectReference<UploadConfiguration>.EmptyReference;

        /// <summary>
        /// MemberwiseClone copies every member, so the lines below must replace each member whose
        /// contents could otherwise be shared with the source. Lists of references get a new list
        /// holding the same elements, so adding or removing on the clone doesn't touch the source's
        /// list; fields, index files, OMR groups and template pages are cloned element by element.
        /// Members not reassigned below keep what MemberwiseClone gave them.
        /// </summary>
        public KfiConfiguration DeepClone()
        {
            var clone = (KfiConfiguration)MemberwiseClone();

            clone.Meta = Meta.DeepClone();

            clone.ConnectionProfileReference = ConnectionProfileReference.DeepClone();

            clone.ConnectorSettings = ConnectorSettings.Clone();

            clone.DataExceptionJobs = DataExceptionJobs.ToList();

            clone.ExceptionReasons = ExceptionReasons.ToList();

            clone.FieldDefaults = FieldDefaults.DeepClone();

            clone.Fields = Fields.Select(field => field.DeepClone()).ToList();

            clone.IndexFiles = IndexFiles.Select(index_file => index_file.DeepClone()).ToList();

            clone.OmrGroups = OmrGroups.Select(group => group.DeepClone()).ToList();

            clone.PluginSettings = PluginSettings.DeepClone();

            clone.RecentExceptionReasons = RecentExceptionReasons.ToList();

            clone.RegoExceptionJobs = RegoExceptionJobs.ToList();

            clone.TemplatePages = TemplatePages.Select(page => page.DeepClone()).ToList();

            return clone;
        }

        public NamedObjectReference<KfiConfiguration> ToNamedReference()
        {
            // Identifies this configuration by Meta.Uid together with the current Name.
            return new NamedObjectReference<KfiConfiguration> { Name = Name, Uid = Meta.Uid };
        }

        public KfiConfiguration CloneAsNew(string new_name)
        {
            var clone = DeepClone();
            clone.Name = new_name;
            // Replaces the copied meta with one from PrimaryMetaSettings.Now(), so the copy does
            // not carry the source's meta, whose Uid ToNamedReference would otherwise reuse.
            clone.Meta = PrimaryMetaSettings.Now();
            return clone;
        }

        public void AddField(KfiFieldConfiguration field)
        {
            // Setting Index to the count before the add makes it equal the new position; appending
            // shifts no existing field, so no references need rewriting.
            field.Index = this.Fields.Count;
            this.Fields.Add(field);
        }

        public Result InsertField(KfiFieldConfiguration field, int insert_at, ILogger logger)
        {
            // insert_at may equal Count, which appends; the map built next is then the identity
            // and no reference changes.
            if (insert_at < 0 || insert_at > this.Fields.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(insert_at), insert_at, $"{nameof(insert_at)} is {insert_at} instead of within the bounds of the List (0 to {Fields.Count})");
            }

            // References are rewritten while Fields still holds only the old fields, so the new
            // field is not itself rewritten. Example: 3 fields, insert at 1 gives the map [0, 2,
            // 3].
            var map = FieldReferenceMapForInsert(insert_at);
            var result = ApplyFieldReferenceChanges(map, logger);
            if (result.IsFailed)
            {
                return result;
            }

            Fields.Insert(insert_at, field);

            // Insert shifts later fields, so every Index past insert_at must be renumbered to
            // match its new position.
            RefreshFieldIndexes();

            return Result.Ok();
        }

        private IReadOnlyList<int> FieldReferenceMapForInsert(int insert_at_index)
        {
            // Old indexes before the insert point keep their value and the rest move up by one.
            return Enumerable.Range(0, Fields.Count)
                .Select(field_index => field_index < insert_at_index ? field_index : field_index + 1)
                .ToArray();
        }

        public void DuplicateField(int field_index)
        {
            // Duplicating either half of a mutual pair always starts from its first member, so the
            // pair is copied as a whole. Example: fields 4 (offset +1) and 5 (offset -1) are
            // partners; duplicating 5 appends copies of 4 and then 5.
            var duplicate_field_index = DetermineFieldPrimaryPartner(field_index);

            var field = Fields[duplicate_field_index];
            AddField(field.DeepClone());

            if (field.PartnerOffset > 0)
            {
                // The partner is read from the list before the new copies were appended, so the
                // original partner is cloned, not the copy just added.
                AddField(Fields[duplicate_field_index + field.PartnerOffset].DeepClone());
            }
        }

        private int DetermineFieldPrimaryPartner(int field_index)
        {
            var field = Fields[field_index];
            // Only a pair whose partner points back counts. A one-sided link returns field_index
            // unchanged.
            if (field.HasPartnerField && Fields[field.PartnerIndex].PartnerIndex == field_index)
            {
                // A negative offset marks the second member of the pair, so the result moves to
                // the member before it.
                if (field.PartnerOffset < 0)
                {
                    field = Fields[field.PartnerIndex];
                }

                // Returns the chosen field's Index, which matches its position only while the
                // Index invariant holds.
                return field.Index;
            }

            return field_index;
        }

        public Result MoveField(int current_index, int move_to_index, ILogger logger)
        {
            if (move_to_index == current_index)
            {
                return Result.Ok();
            }

            // Positive means a move toward the end of the list, negative toward the start.
            var position_offset = move_to_index - current_index;

            // When the second member of a pair is picked, the move starts from its first member so
            // the pair moves together.
            if (this.Fields[current_index].PartnerOffset < 0)
            {
                current_index += Fields[current_index].PartnerOffset;
            }

            // When moving forward, the partner trailing the moved field is added to the distance.
            // The result is then capped at Count minus the resulting end position. Example: 10
            // fields, pair at 7 and 8 moved to 8: offset 1 grows to 2, then is capped at 10 - (7 +
            // 2) = 1.
            if (position_offset > 0 && Fields[current_index].PartnerOffset > 0)
            {
                position_offset += Fields[current_index].PartnerOffset;

                position_offset = Math.Min(position_offset, this.Fields.Count - (current_index + position_offset));
            }

            // The moved field lands at current_index + position_offset and the field there shifts
            // back by one. If that field starts a pair, landing there would split the pair, so the
            // target steps forward past it.
            while (position_offset > 0 && Fields[current_index + position_offset].PartnerOffset > 0)
            {
                ++position_offset;
            }

            // Moving backward, the field at the target shifts forward by one. If it is the second
            // member of a pair, the pair would be split, so the target steps back past it.
            while (position_offset < 0 && this.Fields[current_index + position_offset].PartnerOffset < 0)
            {
                --position_offset;
            }

            var new_order = DetermineNewFieldOrder(current_index, position_offset);

            return UpdateFieldOrder(new_order, logger);
        }

        private List<int> DetermineNewFieldOrder(int current_index, int position_offset)
        {
            var i = current_index;
            var new_order = Enumerable.Range(0, Fields.Count).ToList();
            // Bubbles the entry at current_index one slot per step by adjacent swaps. Fields
            // itself is not changed here, so Fields[current_index].PartnerOffset stays fixed
            // throughout the loop.
            while (i != current_index + position_offset)
            {
                if (position_offset > 0)
                {
                    // For a pair the partner is swapped first, then the first member, so the two
                    // stay adjacent. Example: pair at 2 and 3 moved forward by 2 turns
                    // [0,1,2,3,4,5] into [0,1,4,5,2,3].
                    if (Fields[current_index].PartnerOffset > 0)
                    {
                        Swap(new_order, i + Fields[current_index].PartnerOffset, i + Fields[current_index].PartnerOffset + 1);
                    }

                    Swap(new_order, i, i + 1);
                }
                else
                {
                    // Backward, the first member moves before its partner follows. Example: pair
                    // at 2 and 3 moved back by 1 turns [0,1,2,3] into [0,2,3,1].
                    Swap(new_order, i, i - 1);

                    if (Fields[current_index].PartnerOffset > 0)
                    {
                        Swap(new_order, i + Fields[current_index].PartnerOffset, i + Fields[current_index].PartnerOffset -1);
                    }
                }

                if (position_offset > 0)
                {
                    ++i;
                }
                else
                {
                    --i;
                }
            }

            return new_order;
        }

        private static void Swap(IList<int> list, int index1, int index2)
        {
            (list[index1], list[index2]) = (list[index2], list[index1]);
        }

        /// <summary>
        /// Expects new_order to be a permutation of the current field positions, with new_order[new
        /// position] = old position. Any exception, such as an index out of range, is logged and
        /// returned as a failed Result instead of being thrown.
        /// </summary>
        public Result UpdateFieldOrder(IList<int> new_order, ILogger logger)
        {
            try
            {
                var old_to_new_index_map = Enumerable.Range(0, new_order.Count).ToArray();
                // Inverts new_order into an old-to-new map. Example: new_order [2, 0, 1] gives the
                // map [1, 2, 0].
                for (var i = 0; i < new_order.Count; ++i)
                {
                    old_to_new_index_map[new_order[i]] = i;
                }

                // Every field is validated before anything changes, so a failed move leaves fields
                // and references untouched. Merging the results reports every offending field
                // rather than only the first.
                var validation_results = Fields.Select(@field => ValidateReferenceChangesOnField(@field, old_to_new_index_map)).ToArray();
                var result = Result.Merge(validation_results);
                if (result.IsFailed)
                {
                    return result;
                }

                // Fields are reordered before references are rewritten, so the rewrite walks the
                // fields in their new order.
                ReorderFields(new_order);

                return ApplyFieldReferenceChanges(old_to_new_index_map, logger);
            }
            catch(Exception ex)
            {
                logger.LogError("{ex}", ex);
                return Result.Fail(new ExceptionalError(ex));
            }
        }

        /// <summary>
        /// Rewrites the field placeholders and field references across the whole configuration,
        /// using the map from old to new indexes. A value of -1 in the map marks a deleted field.
        /// With no fields, no reference can point elsewhere, so nothing is visited.
        /// </summary>
        private Result ApplyFieldReferenceChanges(IReadOnlyList<int> old_to_new_index_map, ILogger logger)
        {
            // With no fields, indexes_changed would be empty anyway.
            if (Fields.Count > 0)
            {
                // Only old indexes whose value changes are handed to the replacer, including
                // removed ones mapped to -1.
                var indexes_changed = Enumerable.Range(0, old_to_new_index_map.Count).Where(index => index != old_to_new_index_map[index]).ToList();
                var replacer = new ReferenceReplacingVisitor(
                    new PlaceholderReferenceReplacer(
                        PlaceholderReferenceReplacer.FieldKeyPattern,
                        indexes_changed,
                        old_to_new_index_map,
                        logger));
                var enumerator = new KfiModelEnumerator(
                    new KfiModelVisitorList(
                        new KfiFieldReferencesVisitor(replacer),
                        new KfiPlaceholderPropertiesVisitor(replacer)
                    ));

                // Visits the whole configuration, covering fields, groups and index files, not
                // just the field list.
                enumerator.Accept(this);
            }

            // In the code shown here, this always returns a successful result.
            return Result.Ok();
        }

        private void ReorderFields(IList<int> new_order)
        {
            // ToList copies the references into a new list before Clear empties Fields. Without
            // it, Clear would empty the source the reordered list is built from.
            var new_order_of_fields = new_order.Select(i => Fields[i]).ToList();
            this.Fields.Clear();
            for (var i = 0; i < new_order_of_fields.Count; i++)
            {
                new_order_of_fields[i].Index = i;
            }

            this.Fields.AddRange(new_order_of_fields);
        }

        private Result ValidateReferenceChangesOnField(KfiFieldConfiguration field, int[] old_to_new_index_map)
        {
            // The validator is given the field's own old index and checks the references found in
            // this one field against the map.
            var validator = new FieldReferenceChangeValidatingVisitor(field.Index, old_to_new_index_map, PlaceholderExtractor.FieldPlaceholderExtractor());
            var enumerator = new KfiModelEnumerator(
                new KfiModelVisitorList(
                    new KfiFieldReferencesVisitor(validator),
                    new KfiPlaceholderPropertiesVisitor(validator)
                ));

            enumerator.Accept(field);

            if (validator.HasInvalidReferences)
            {
                // Indexes here are old positions, and Fields is still in its old order at this
                // point, so Fields[i].Name names the right field. Numbers are shown 1-based, so
                // index 2 reads as Field 3.
                var invalid_references = validator.InvalidForwardReferences()
                    .Distinct()
                    .OrderBy(i => i)
                    .Select(i => $"Field {i + 1}. '{Fields[i].Name}' will move to Field {old_to_new_index_map[i] + 1}.").ToArray();
                return Result.Fail($"Field {field.Index + 1}. '{field.Name}' can not be moved to Field {old_to_new_index_map[field.Index] + 1} due to the following references becoming invalid: {String.Join(", ", invalid_references)}");
            }

            return Result.Ok();
        }

        public int CountOfFieldsReferencingField(int field_index)
        {
            // A field's reference to itself is not counted.
            return Fields.Where(f => f.Index != field_index).Count(f => FieldReferencesField(f, field_index));
        }

        private bool FieldReferencesField(KfiFieldConfiguration field, int reference_index)
        {
            var counter = new FieldReferenceCountingVisitor(reference_index, PlaceholderExtractor.FieldPlaceholderExtractor());
            var enumerator = new KfiModelEnumerator(
                new KfiModelVisitorList(
                    new KfiFieldReferencesVisitor(counter),
                    new KfiPlaceholderPropertiesVisitor(counter)
                ));

            enumerator.Accept(field);

            // True as soon as the counter finds at least one reference to reference_index in field
            // references or placeholder properties.
            return counter.FieldReferenceCount > 0;
        }

        public int CountOfGroupsReferencingField(int field_index)
        {
            return OmrGroups.Count(g => GroupReferencesField(g, field_index));
        }

        private bool GroupReferencesField(KfiOmrGroupConfiguration group, int reference_index)
        {
            var counter = new FieldReferenceCountingVisitor(reference_index, PlaceholderExtractor.FieldPlaceholderExtractor());
            var enumerator = new KfiModelEnumerator(
                new KfiModelVisitorList(
                    new KfiFieldReferencesVisitor(counter),
                    new KfiPlaceholderPropertiesVisitor(counter)
                ));

            enumerator.Accept(group);

            return counter.FieldReferenceCount > 0;
        }

        /// <summary>
        /// Disabled index files are ignored even if they reference the field.
        /// </summary>
        // Added for the build: the index files Core's KFI output writes.
        public IEnumerable<KfiIndexFileConfiguration> EnabledIndexFiles() => IndexFiles.Where(f => f.Enabled);

        public int CountOfEnabledIndexFilesReferencingField(int field_index)
        {
            // Uses the same Enabled filter as EnabledIndexFiles.
            return IndexFiles.Where(f => f.Enabled).Count(f => IndexFileReferencesField(f, field_index));
        }

        private bool IndexFileReferencesField(KfiIndexFileConfiguration index_file, int reference_index)
        {
            var counter = new FieldReferenceCountingVisitor(reference_index, PlaceholderExtractor.FieldPlaceholderExtractor());
            var enumerator = new KfiModelEnumerator(
                new KfiModelVisitorList(
                    new KfiFieldReferencesVisitor(counter),
                    new KfiPlaceholderPropertiesVisitor(counter)
                ));

            enumerator.Accept(index_file);

            return counter.FieldReferenceCount > 0;
        }

        public Result DeleteField(int delete_at_index, ILogger logger)
        {
            var fields_to_delete = new List<int> { delete_at_index };

            // A nonzero offset means the field belongs to a pair, and the partner is deleted with
            // it. The partner is added only if it lies within the list and also has a nonzero
            // offset. Example: field 5 with offset -1 also removes field 4 when
            // Fields[4].PartnerOffset is nonzero.
            if (Fields[delete_at_index].PartnerOffset != 0)
            {
                var other_index = delete_at_index + Fields[delete_at_index].PartnerOffset;
                if (other_index > -1 && other_index < Fields.Count && Fields[other_index].PartnerOffset != 0)
                {
                    fields_to_delete.Add(delete_at_index + Fields[delete_at_index].PartnerOffset);
                }
            }

            return DeleteFields(fields_to_delete, logger);
        }

        private Result DeleteFields(IReadOnlyList<int> remove_at_indexes, ILogger logger)
        {
            // The map is built against the list before removal, so it describes old positions.
            var field_map = FieldReferenceMapForRemove(remove_at_indexes);
            var result = ApplyFieldReferenceChanges(field_map, logger);
            if (result.IsFailed)
            {
                return result;
            }

            // Groups left with no members are deleted before the fields are removed.
            RemoveEmptyGroups(logger);

            // Removing from the highest index down keeps the lower indexes in the list still
            // pointing at the intended fields. Removing 4 then 5 in ascending order would hit the
            // wrong field at 5.
            foreach (var index in remove_at_indexes.OrderByDescending(i => i))
            {
                Fields.RemoveAt(index);
            }

            RefreshFieldIndexes();

            return Result.Ok();
        }

        private IReadOnlyList<int> FieldReferenceMapForRemove(IReadOnlyList<int> remove_at_indexes)
        {
            // Example: 6 fields, removing 2 and 4 turns [0,1,2,3,4,5] into [0,1,-1,2,3,4] and then
            // [0,1,-1,2,-1,3].
            var map = Enumerable.Range(0, Fields.Count).ToArray();
            foreach (var index in remove_at_indexes.OrderBy(i => i))
            {
                for (int i = index + 1; i < Fields.Count; i++)
                {
                    map[i] -= 1;
                }

                map[index] = -1;
            }

            return map;
        }

        private void RefreshFieldIndexes()
        {
            var i = 0;
            // Restores the rule that each Index equals its position after inserts or removals.
            Fields.ForEach(field => field.Index = i++);
        }

        private void RemoveEmptyGroups(ILogger logger)
        {
            // Indexes are taken in descending order, so deleting a higher group does not shift the
            // groups still waiting to be deleted.
            var empty_group_indexes = Enumerable.Range(0, OmrGroups.Count).Where(i => OmrGroups[i].Members.Count == 0).Reverse().ToArray();
            foreach(var group in empty_group_indexes)
            {
                DeleteGroup(group, logger);
            }
        }

        public void DeleteGroup(int delete_at_index, ILogger logger)
        {
            // References are rewritten first, while the group still exists. The deleted group maps
            // to -1, and the rewrite's result is not checked.
            var group_map = GroupReferenceMapForRemove(delete_at_index);
            ApplyGroupReferenceChanges(group_map, logger);
            OmrGroups.RemoveAt(delete_at_index);
        }

        private IReadOnlyList<int> GroupReferenceMapForRemove(int remove_at_index)
        {
            // Example: 4 groups, removing 1 gives [0, -1, 1, 2].
            var map = Enumerable.Range(0, OmrGroups.Count)
                .Select(group_index => group_index < remove_at_index ? group_index : group_index - 1)
                .ToArray();

            map[remove_at_index] = -1;

            return map;
        }

        public void AddGroup(KfiOmrGroupConfiguration group)
        {
            this.OmrGroups.Add(group);
        }

        public void InsertGroup(KfiOmrGroupConfiguration group, int insert_at, ILogger logger)
        {
            // Only a position strictly inside the list shifts groups and needs a rewrite. Any
            // other value, including Count or a negative number, appends without changing
            // references.
            if (insert_at > -1 && insert_at < this.OmrGroups.Count)
            {
                var map = GroupReferenceMapForInsert(insert_at);
                ApplyGroupReferenceChanges(map, logger);

                this.OmrGroups.Insert(insert_at, group);
                return;
            }

            this.OmrGroups.Add(group);
        }
        private Result ApplyGroupReferenceChanges(IReadOnlyList<int> old_to_new_index_map, ILogger logger)
        {
            // References are rewritten only when there are at least two groups.
            if (OmrGroups.Count > 1)
            {
                var indexes_changed = Enumerable.Range(0, old_to_new_index_map.Count).Where(index => index != old_to_new_index_map[index]).ToList();
                var replacer = new ReferenceReplacingVisitor(
                    new PlaceholderReferenceReplacer(
                        PlaceholderReferenceReplacer.GroupKeyPattern,
                        indexes_changed,
                        old_to_new_index_map,
                        logger));
                // Unlike the field version, only placeholder properties are visited, using
                // GroupKeyPattern.
                var enumerator = new KfiModelEnumerator(new KfiPlaceholderPropertiesVisitor(replacer));

                enumerator.Accept(this);
            }

            return Result.Ok();
        }

        private IReadOnlyList<int> GroupReferenceMapForInsert(int insert_at_index)
        {
            return Enumerable.Range(0, OmrGroups.Count)
                .Select(group_index => group_index < insert_at_index ? group_index : group_index + 1)
                .ToArray();
        }

        public Result UpdateGroupsOrder(IList<int> new_order, ILogger logger)
        {
            try
            {
                var changed_indexes = new List<int>();

                // Inverts new_order exactly as UpdateFieldOrder does, so new_order[new position]
                // must be the old group position.
                var old_to_new_index_map = Enumerable.Range(0, new_order.Count).ToList();
                for (var i = 0; i < new_order.Count; ++i)
                {
                    old_to_new_index_map[new_order[i]] = i;

                    if (i != new_order[i])
                    {
                        changed_indexes.Add(i);
                    }
                }

                // Here references are rewritten before the list is reordered, and no validation
                // runs first.
                var result = ApplyGroupReferenceChanges(old_to_new_index_map, logger);
                if (result.IsFailed)
                {
                    return result;
                }

                // Assigns a new list rather than reordering in place, so any holder of the old
                // list keeps the old order.
                OmrGroups = new_order.Select(index => OmrGroups[index]).ToList();

                return Result.Ok();
            }
            catch(Exception ex)
            {
                logger.LogError("{ex}", ex);
                return Result.Fail(new ExceptionalError(ex));
            }
        }

        public string GroupNameOrDefault(int group_index)
        {
            var group_name = OmrGroups[group_index].Name;
            // An empty or whitespace name falls back to a name built from the position.
            return string.IsNullOrWhiteSpace(group_name) ? DefaultGroupNameFor(group_index) : group_name;
        }

        private string DefaultGroupNameFor(int group_index)
        {
            // With the default prefix "Group ", index 2 gives "Group 3".
            return $"{OmrGroupDefaultName}{group_index + 1}";
        }

        public void UpdateGroupName(int group_index, string group_name)
        {
            // A name equal to the generated default is stored as empty. The group then keeps
            // following its position: after a move it shows the default name for its new place,
            // not a stale number.
            OmrGroups[group_index].Name = DefaultGroupNameFor(group_index) == group_name ? String.Empty : group_name;
        }

        public void ResetGroupNameToDefault(int group_index)
        {
            OmrGroups[group_index].Name = String.Empty;
        }

        /// <summary>
        /// Group members are 1-based field numbers, so member 1 is Fields[0]. Only members whose
        /// field uses OMR recognition are returned; a member with no field (one deleted since the
        /// group was set up) is left out.
        /// </summary>
        public IReadOnlyList<int> OmrMembersFor(int group_index)
        {
            // Example: with 5 fields, members [0, 3, 7] keep only 3, and only if Fields[2] uses
            // OMR recognition.
            return OmrGroups[group_index].Members.Where(member => member >= 1 && member <= Fields.Count && Fields[member - 1].RecognitionType == RecognitionTypes.OmrRecognition).ToArray();
        }
    }
}
