/*
 * Exception with the fixed message "Field is not initialised" and no inner exception.
 */
namespace PriraTor.Kfis.Exceptions;

using System;

public class FieldNotInitialised : Exception
{
	public FieldNotInitialised () : base("Field is not initialised")
	{
	}
}
