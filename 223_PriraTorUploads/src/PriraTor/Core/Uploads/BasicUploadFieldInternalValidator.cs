/*
 * Collects readable error messages for mandatory upload fields and field sets, recursing into the
 * child fields of sets that are not ignored; object types other than Field and FieldSet are
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Uploads;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Uploads {
	public class BasicUploadFieldInternalValidator {
		
		public BasicUploadFieldInternalValidator(ILogger logger) {
			_logger = logger;
		}

		public IReadOnlyList<string> ValidationErrors(UploadFieldInternal upload_field_set) {
			var errors = new List<string>();
			if (upload_field_set.Fields != null) {
				foreach (var field in upload_field_set.Fields) {
					// Passing a null char array trims trailing whitespace, so a value made only of
					// spaces counts as blank.
					var value = field.Value?.TrimEnd((char[])null) ?? String.Empty;
					switch (field.ObjectType) {
						case UploadFieldObjectTypes.Field: {
							if (field.UserMandatory || field.SystemMandatory) {
								if (field.IsIgnored) {
									errors.Add($"Mandatory Field '{field.FieldName}' is ignored");
								}
								else if (String.IsNullOrEmpty(value)) {
									errors.Add($"Mandatory Field '{field.FieldName}' is blank");
								}
								else if (field.UserMaxLength > 0 && value.Length > field.UserMaxLength) {
									errors.Add($"Mandatory Field '{field.FieldName}' is {value.Length} characters long which is over the limit of {field.UserMaxLength} characters");
								}
							}
							break;
						}
						case UploadFieldObjectTypes.FieldSet: {
							if (field.UserMandatory || field.SystemMandatory) {
								if (field.IsIgnored) {
									errors.Add($"Mandatory Field Set '{field.FieldName}' is ignored");
								}
								else if (field.Fields != null) {
									// All returns true for an empty child list, so a mandatory set
									// with no children is reported as having no items.
									if (field.Fields.All(child => child.IsIgnored)) {
										errors.Add($"Mandatory Field Set '{field.FieldName}' has no items");
									}
								}
							}
							// Recursion applies to any set that is not ignored, whether it is
							// mandatory or not.
							if (!field.IsIgnored && field.Fields != null) {
								// Recursively validate field set fields
								var set_errors = ValidationErrors(field);
								if (set_errors.Count > 0) {
									errors.AddRange(set_errors);
								}
							}

							break;
						}
					}
				}
			}
			return errors;
		}

		private readonly ILogger _logger;
	}
}
