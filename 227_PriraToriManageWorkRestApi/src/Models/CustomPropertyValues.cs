/*
 * Stores thirty values indexed by a 1-based property number, so number 1 reads slot 0 and number
 * 30 reads slot 29.
 */
using System;

namespace PriraTor.iManageWork.RestApi.Models
{
	public class CustomPropertyValues<T>
	{
		public readonly T[] _values = new T[30];

		/// <summary>
		/// Any number outside 1 to 30 throws IndexOutOfRangeException.
		/// </summary>
		public T this[Int32 property_number]
		{
			get => _values[property_number - 1];
			set => _values[property_number - 1] = value;
		}
	}
}
