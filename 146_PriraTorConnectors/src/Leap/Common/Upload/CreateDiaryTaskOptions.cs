/*
 * Gathers the inputs for creating a diary task and turns the assignee and document fields into API
 * model objects.
 */
using System;
using System.Collections.Generic;
using PriraTor.Connectors.Leap.ApiClients.Models;

namespace PriraTor.Connectors.Leap.Common.Upload;

internal class CreateDiaryTaskOptions
{
    /// <summary>
    /// Every property must be set when the object is created, although the nullable ones may be set
    /// to null.
    /// </summary>
    public required Guid? MatterId { get; init; }

    public required Guid? DocumentId { get; init; }

    public required string Subject { get; init; }

    public required string Status { get; init; }

    public required DateTimeOffset? Start { get; init; }

    public required DateTimeOffset? Due { get; init; }

    public required DateTimeOffset? Completed { get; init; }

    public required string AssigneeEmailAddress { get; init; }

    public required string AssigneeStaffId { get; init; }

    /// <summary>
    /// Lazily yields zero, one or two assignees: the staff ID first, then the email address, each
    /// as its own entry. Null or empty strings are skipped.
    /// </summary>
    public IEnumerable<DiaryEmailAddress> GetAssignees()
    {
        if (!string.IsNullOrEmpty(AssigneeStaffId))
            yield return new DiaryEmailAddress
            {
                StaffId = AssigneeStaffId
            };

        if (!string.IsNullOrEmpty(AssigneeEmailAddress))
            yield return new DiaryEmailAddress
            {
                Address = AssigneeEmailAddress
            };
    }

    public DiaryDocumentInfo? GetDocumentOrNull()
    {
        if (!DocumentId.HasValue)
        {
            return null;
        }

        return new DiaryDocumentInfo
        {
            Id = DocumentId.Value
        };
    }
}
