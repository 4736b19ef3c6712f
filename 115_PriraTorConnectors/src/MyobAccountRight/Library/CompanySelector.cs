/*
 * Selects a company file by Id, or by Name when Id is empty.
 */
using System;

namespace PriraTor.Connectors.MyobAccountRight.Library;

internal struct CompanySelector
{
    public String Name { get; set; }
    public Guid Id { get; set; }
}
