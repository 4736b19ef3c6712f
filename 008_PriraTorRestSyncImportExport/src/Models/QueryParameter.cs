/*
 * Job query parameter, which can be switched off with Enabled.
 */
using System;

namespace PriraTor.RestSync.ImportExport.Models;

public class QueryParameter
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Value { get; set; }
    public bool Enabled { get; set; }
}
