/*
 * Defines a sync job within a project: its source (REST path or file), its paging and refresh
 * settings, and how response items map to table columns. The public constructor starts with empty
 * child collections and default refresh options. DeepClone copies the job and its children under
 * their existing Ids. CloneAsNew gives the job a new Id and project and moves every child to the
 * new job Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.RestSync.Domain.Enums;

namespace PriraTor.RestSync.Domain.Entities;

public class Job : Entity
{
    public Guid ProjectId { get; set; }

    public string Name { get; set; }

    public bool Enabled { get; set; }

    public JobSourceTypes SourceType { get; set; }

    public string ApiPath { get; set; }

    public Guid? FileDataSourceId { get; set; }

    public string FilePath { get; set; }

    /// <summary>
    /// If the field in <see cref="FilePath"/> is a CSV file, this field lets you set the delimiter used in the file
    /// for any columns (defaults to a comma).
    /// </summary>
    public string CsvColumnDelimiter { get; set; }

    public ICollection<JobRequestHeader> RequestHeaders { get; set; }

    public ICollection<JobQueryParameter> QueryParameters { get; set; }

    public PagingStrategies PagingStrategy { get; set; }

    public string RequestPageQueryParameter { get; set; }

    public string RequestOffsetQueryParameter { get; set; }

    public string ResponseOffsetTokenProperty { get; set; }

    public string ResponseValuesProperty { get; set; }

    public string ResponseNextPageLinkProperty { get; set; }

    /// <summary>
    /// Needed for Incremental updates
    /// </summary>
    public string ResponseItemIdProperty { get; set; }

    public RefreshOptions RefreshOptions { get; set; }

    public int SqlBulkCopyLimit { get; set; }

    public string TableName { get; set; }

    public ICollection<ItemPropertyColumnMapping> ItemPropertyColumnMappings { get; set; }


    #pragma warning disable CS8618
    private Job() { }
    #pragma warning restore CS8618

    public Job(Guid id, Guid project_id, string name)
    {
        Id = id;
        ProjectId = project_id;
        Name = name;
        RequestHeaders = new List<JobRequestHeader>();
        QueryParameters = new List<JobQueryParameter>();
        ItemPropertyColumnMappings = new List<ItemPropertyColumnMapping>();
        // Starts with default values: strategy None and all strings null.
        RefreshOptions = new();
    }

    public static Job CreateNew(Guid project_id, string name)
    {
        return new(Guid.NewGuid(), project_id, name);
    }

    public Job DeepClone()
    {
        // MemberwiseClone shares the collection references, so each collection is replaced below.
        // A null collection stays null through the ?. operator.
        var clone = (Job)MemberwiseClone();
        clone.ItemPropertyColumnMappings = ItemPropertyColumnMappings?.Select(i => i.DeepClone()).ToList();
        clone.QueryParameters = QueryParameters?.Select(i => i.DeepClone()).ToList();
        clone.RequestHeaders = RequestHeaders?.Select(i => i.DeepClone()).ToList();
        clone.RefreshOptions = RefreshOptions?.DeepClone();
        return clone;
    }

    public Job CloneAsNew(Guid project_id)
    {
        // This does not build on DeepClone, because the children are already copied by their own
        // CloneAsNew.
        var clone = (Job)MemberwiseClone();
        // The new Id is assigned before the children are cloned, so each child's JobId takes
        // clone.Id and not the source job's Id.
        clone.Id = Guid.NewGuid();
        clone.ProjectId = project_id;
        clone.ItemPropertyColumnMappings = ItemPropertyColumnMappings?.Select(i => i.CloneAsNew(clone.Id)).ToList();
        clone.QueryParameters = QueryParameters?.Select(i => i.CloneAsNew(clone.Id)).ToList();
        clone.RequestHeaders = RequestHeaders?.Select(i => i.CloneAsNew(clone.Id)).ToList();
        clone.RefreshOptions = RefreshOptions?.DeepClone();
        return clone;
    }
}
