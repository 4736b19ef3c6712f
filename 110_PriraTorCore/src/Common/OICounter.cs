/*
 * A counter with a dirty flag. Increment and Decrement change the count and mark it dirty, while
 * Reset clears both. Writes take the lock, but Count and the IsDirty getter read without it.
 */
namespace PriraTor.Core.Common;

/// <summary>Optimistic Incrementor (I'm sure there's a proper name for this).</summary>
public class OICounter
{
	readonly object _syncObject = new();
	private bool _isDirty = false;
	private int _count = 0;
	public bool IsDirty { get { return _isDirty; } set { lock (_syncObject) _isDirty = value; } }
	public int Count => _count;

	public void Increment()
	{
		lock (_syncObject)
		{
			_count++;
			_isDirty = true;
		}
	}

	public void Decrement()
	{
		lock (_syncObject)
		{
			_count--;
			_isDirty = true;
		}
	}

	public void Reset()
	{
		lock (_syncObject)
		{
			_count = 0;
			_isDirty = false;
		}
	}
}
