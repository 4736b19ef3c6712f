namespace PriraTor.Core.Common;

/// <summary>
/// A window reference that always reports a zero handle and a null value.
/// </summary>
internal record NullWindowReference : IWrappedWindowReference
{
	private readonly nint _handle = 0;
	private readonly object _value = null!;

	public nint Handle => _handle;

	public object? Value => _value;
}
