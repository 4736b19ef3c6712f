/*
 * Base class for a project's authentication settings, plus a base class for value equality. Each
 * concrete profile supplies DeepClone, and CloneAsNew builds on it to give the copy a fresh Id and
 * attach it to another project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.RestSync.Domain.Enums;

namespace PriraTor.RestSync.Domain.Entities;

public abstract class AuthenticationProfile : Entity
{
    public Guid ProjectId { get; set; }

    /// <summary>
    /// Each subclass's public constructor sets this. The parameterless constructors leave it at its
    /// default, None.
    /// </summary>
    public AuthenticationTypes AuthenticationType { get; protected init; }

    protected AuthenticationProfile()
    {
    }

    protected AuthenticationProfile(Guid id, Guid project_id)
    {
        Id = id;
        ProjectId = project_id;
    }

    public AuthenticationProfile CloneAsNew(Guid project_id)
    {
        // The copy is made first so the source profile keeps its own Id and ProjectId.
        var clone = DeepClone();
        clone.Id = Guid.NewGuid();
        clone.ProjectId = project_id;
        return clone;
    }

    public abstract AuthenticationProfile DeepClone();
}

public abstract class ValueObject
{
    protected abstract IEnumerable<object> GetEqualityComponents();

    protected static bool EqualOperator(ValueObject left, ValueObject right)
    {
        // XOR is true only when exactly one side is null. When both are null the check falls
        // through and they count as equal.
        if (left is null ^ right is null)
        {
            return false;
        }

        return left is null || left.Equals(right);
    }

    protected static bool NotEqualOperator(ValueObject left, ValueObject right)
    {
        return !EqualOperator(left, right);
    }

    public override bool Equals(object obj)
    {
        // The runtime types must match exactly, so two different subclasses with identical
        // components are never equal.
        if (obj == null || obj.GetType() != GetType())
        {
            return false;
        }

        var other = (ValueObject)obj;
        return GetEqualityComponents().SequenceEqual(other.GetEqualityComponents());
    }

    public override int GetHashCode()
    {
        // Component hashes are XORed, with null counting as 0; for example, components A and null
        // hash to hash(A). There must be at least one component, because Aggregate without a seed
        // cannot start on an empty sequence.
        return GetEqualityComponents()
            .Select(x => x != null ? x.GetHashCode() : 0)
            .Aggregate((x, y) => x ^ y);
    }
}
