/*
 * Immutable value, selected row and query id captured for change checks.
 */
using System;

namespace PriraTor.Kfis.Models;

public class FieldValueSnapshot
{
    public required string FieldValue { get; init; }

    public required int SelectedRow { get; init; }

    public required Guid? QueryResultsId { get; init; }
}
