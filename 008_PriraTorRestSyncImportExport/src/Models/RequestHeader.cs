/*
 * Header shape shared by project headers and job headers.
 */
using System;

namespace PriraTor.RestSync.ImportExport.Models;

public class RequestHeader
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Value { get; set; }
    public bool Enabled { get; set; }
}
