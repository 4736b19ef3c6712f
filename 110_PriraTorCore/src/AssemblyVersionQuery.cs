/*
 * Exposes the version of the assembly that defines a given type, by default this class's own
 * assembly, and throws during construction if that version is null.
 */
using System.Diagnostics;
using PriraTor.Integrations;

namespace PriraTor.Core;

public class AssemblyVersionQuery : IVersionQuery
{
	public AssemblyVersionQuery() : this(typeof(AssemblyVersionQuery))
	{
	}

	public AssemblyVersionQuery(Type type)
	{
		Version = type.Assembly.GetName().Version ??
		          throw new UnreachableException("Failed to load assembly version");
	}

	public Version Version { get; }
}
