/*
 * Abstract named connection settings; each subclass sets Type in its constructor.
 */
using System;
namespace PriraTor.RestSync.Domain.Entities;

public abstract class ConnectionProfile : Entity
{
    public string Type { get; protected init; }

    public string Name { get; set; }
}
