/*
 * Exposes a single System.Version value through a read-only property.
 */
using System;

namespace PriraTor.Core;

public interface IVersionQuery
{
    Version Version { get; }
}
