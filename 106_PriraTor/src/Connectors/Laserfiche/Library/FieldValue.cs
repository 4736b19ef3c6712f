/*
 * One template field's name and type, with its values both as raw strings and as validated
 * objects.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Laserfiche.Library
{
	internal class FieldValue
	{
		public string Name { get; set; }

		public TemplateFieldTypes Type { get; set; }

		public IEnumerable<string> StringValues { get; set; }

		public IEnumerable<object> ValidatedValues { get; set; }
	}
}
