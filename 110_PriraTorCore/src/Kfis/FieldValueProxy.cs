/*
 * Answers value lookups by preferring per-index overrides over the KFI context's stored field
 * values, without writing overrides back. Processed and skipped state come straight from the
 * context, and SetWasFieldSkipped writes to it directly, so that change is shared with every other
 * reader of the context.
 */
using PriraTor.Kfis;
using PriraTor.Kfis.Contexts;
using System;
using System.Collections.Generic;

namespace PriraTor.Core.Kfis;

public class FieldValueProxy : IFieldValueProxy
{
	private readonly Dictionary<int, string> _overrides;
	private readonly IKfiContext _kfiContext;

	public FieldValueProxy(IKfiContext kfi_context)
	{
		_kfiContext = kfi_context ?? throw new ArgumentNullException(nameof(kfi_context));
		_overrides = new Dictionary<int, string>();
	}

	/// <summary>
	/// Last write wins, and a null value is stored as an override too.
	/// </summary>
	public void OverrideFieldValue(int field_index, string new_value)
	{
		if (_overrides.ContainsKey(field_index))
		{
			_overrides[field_index] = new_value;
		}
		else
		{
			_overrides.Add(field_index, new_value);
		}
	}

	public string FieldValue(int field_index)
	{
		if (_overrides.ContainsKey(field_index))
		{
			return _overrides[field_index];
		}
		else
		{
			return _kfiContext.Fields[field_index].State.FieldValue;
		}
	}

	public bool IsFieldProcessed(int field_index)
	{
		return _kfiContext.Fields[field_index].State.IsProcessed;
	}

	public bool WasFieldSkipped(int field_index)
	{
		return _kfiContext.Fields[field_index].State.WasSkipped;
	}

	public void SetWasFieldSkipped(int field_index, bool was_skipped)
	{
		_kfiContext.Fields[field_index].State.WasSkipped = was_skipped;
	}
}
