/*
 * Plain settings classes with no logic, one per kind of processing stage. Each class lists its own
 * settings first, then the same seven members: Id, Name, Alias, Cascade, NextStage, Index and
 * Disabled. Those shared members are declared separately on all eight classes, so a change to them
 * has to be repeated in every class.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Indexing.DeletePages;
using PriraTor.WebApps.Administration.Pages.Indexing.IdentifyInfo;
using PriraTor.WebApps.Administration.Pages.Indexing.MovePages;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    // Processing stages of custom actions that the indexing page's action mapping creates
    // (017 LegacyIndexingPage); each carries the settings of its stored action stage.

    /// <summary>
    /// Masks text matched in Source and writes the result to Destination.
    /// </summary>
    public class RedactionProcessorStage : IProcessorStage
    {
        /// <summary>
        /// Source, Mask and Destination have no initial values, so each one is null on a new
        /// instance until a value is assigned.
        /// </summary>
        public Redaction.Source.RedactionSourceConfiguration Source { get; set; }
        public Redaction.Mask.RedactionMaskConfiguration Mask { get; set; }
        public string Destination { get; set; }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string? Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public bool Index { get; set; }
        public bool Disabled { get; set; }
    }

    /// <summary>
    /// Classifies the item against a classification page, or reclassifies it.
    /// </summary>
    public class ClassificationProcessorStage : IProcessorStage
    {
        public ClassificationAction Action { get; set; }
        /// <summary>
        /// Classification and ClassificationPageId are both nullable, so a stage may carry neither.
        /// MinimumConfidenceLevel and ConfidenceDifferenceLevel likewise use null for "no level
        /// set" rather than zero.
        /// </summary>
        public string? Classification { get; set; }
        public string? ClassificationPageId { get; set; }
        public decimal? MinimumConfidenceLevel { get; set; }
        public decimal? ConfidenceDifferenceLevel { get; set; }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string? Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public bool Index { get; set; }
        public bool Disabled { get; set; }
    }

    /// <summary>
    /// Runs a stored data query against a data source (Provider names the source kind).
    /// </summary>
    public class QueryProcessorStage : IProcessorStage
    {
        /// <summary>
        /// Both ids are nullable, so a stage can exist before a data source or query has been
        /// chosen. Provider is a free string, so nothing here checks it against known kinds.
        /// </summary>
        public Guid? DataSourceId { get; set; }
        public Guid? DataQueryId { get; set; }
        public string? Provider { get; set; }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string? Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public bool Index { get; set; }
        public bool Disabled { get; set; }
    }

    /// <summary>
    /// Copies the item into the target queue.
    /// </summary>
    public class DuplicateItemProcessorStage : IProcessorStage
    {
        /// <summary>
        /// Null until a target queue is chosen, so code that reads the stage must handle a stage
        /// that has no target.
        /// </summary>
        public QueueLookup? Target { get; set; }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string? Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public bool Index { get; set; }
        public bool Disabled { get; set; }
    }

    public class MovePageProcessorStage : IProcessorStage
    {
        /// <summary>
        /// Starts as an empty list on a new instance, so reading it before anything is assigned
        /// yields no items rather than null. DeletePageProcessorStage.Configurations and
        /// ApiEndpointProcessorStage.Headers start the same way.
        /// </summary>
        public List<MovePageConfiguration> Configurations { get; set; } = new();
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string? Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public bool Index { get; set; }
        public bool Disabled { get; set; }
    }

    public class DeletePageProcessorStage : IProcessorStage
    {
        public List<DeletePageConfiguration> Configurations { get; set; } = new();
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string? Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public bool Index { get; set; }
        public bool Disabled { get; set; }
    }

    public class IdentifyInfoProcessorStage : IProcessorStage
    {
        /// <summary>
        /// Unlike the list-valued stages, this single configuration has no initial value, so it is
        /// null until it is set.
        /// </summary>
        public IdentifyInfoConfiguration Configuration { get; set; }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string? Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public bool Index { get; set; }
        public bool Disabled { get; set; }
    }

    /// <summary>
    /// Calls an HTTP endpoint with the given method, headers and body.
    /// </summary>
    public class ApiEndpointProcessorStage : IProcessorStage
    {
        /// <summary>
        /// EndpointUrl, HttpMethod, Body and BodyType are plain strings, so nothing in this class
        /// restricts the method or body type to particular values.
        /// </summary>
        public string EndpointUrl { get; set; }
        public string HttpMethod { get; set; }
        public List<ApiEndpointHeaderConfig> Headers { get; set; } = new();
        public string Body { get; set; }
        public string BodyType { get; set; }
        public bool ParseResponseAsJson { get; set; }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string? Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public bool Index { get; set; }
        public bool Disabled { get; set; }
    }
}
