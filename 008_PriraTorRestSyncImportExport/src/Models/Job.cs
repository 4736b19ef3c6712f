/*
 * One sync job inside a project. SourceType selects a REST API or a file source, and the paging,
 * response and refresh fields configure the read. The table fields and column mappings describe
 * where the results are written.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.RestSync.ImportExport.Models;

public class Job
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public bool Enabled { get; set; }

    public JobSourceTypes SourceType { get; set; }
    public string ApiPath { get; set; }
    public Guid? FileDataSourceId { get; set; }
    public string FilePath { get; set; }
    public string CsvColumnDelimiter { get; set; }

    /// <summary>
    /// On import, these map to job header and job query parameter entities whose JobId is set to
    /// this job's Id.
    /// </summary>
    public List<RequestHeader> RequestHeaders { get; set; }
    public List<QueryParameter> QueryParameters { get; set; }

    public PagingStrategies PagingStrategy { get; set; }
    public string RequestPageQueryParameter { get; set; }
    public string RequestOffsetQueryParameter { get; set; }

    public string ResponseOffsetTokenProperty { get; set; }
    public string ResponseValuesProperty { get; set; }
    public string ResponseItemIdProperty { get; set; }
    public string ResponseNextPageLinkProperty { get; set; }

    public RefreshOptions RefreshOptions { get; set; }

    public int SqlBulkCopyLimit { get; set; }
    public string TableName { get; set; }
    public List<ItemPropertyColumnMapping> ItemPropertyColumnMappings { get; set; }
}
