/*
 * Adds an identifier and a name to a bundle to describe a template.
 */
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.Forms.Templates;

public interface ITemplate : IBundle
{
    Guid Id { get; }
    string Name { get; }
}
