/*
 * Base for persisted entities, identified only by a settable Guid Id.
 */
using System;

namespace PriraTor.RestSync.Domain.Entities;

public abstract class Entity
{
    public Guid Id { get; set; }
}
