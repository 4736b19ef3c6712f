/*
 * Turns one field's recognition state into a flat list of named text properties for display.
 * GetProperties reads the field configuration and the processing state given at construction, and
 * appends entries in a fixed order. Recognition metrics chosen by recognition type come first.
 * Validation errors, warnings and ignored warnings follow, each as a True/False flag with numbered
 * details after it. Last come the user-drawn, search-result and current zone rectangles, each only
 * when present. The work is synchronous, and the list is returned through a completed task.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents.DocumentPropertyProviders;
using PriraTor.Documents;
using PriraTor.Kfis;
using PriraTor.Kfis.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.Core.Kfis.DocumentPropertyProviders {
	public class FieldInfoPropertiesProvider : IDocumentPropertiesProvider {

		private readonly KfiConfiguration _kfi;
		private readonly KfiState _kfiState;
		private readonly KfiFieldConfiguration _field;
		private readonly IProcessingFieldState _fieldState;


		/// <summary>
		/// Only references are stored here, and every value is read when GetProperties runs, so
		/// each call reflects whatever the state object holds at that moment.
		/// </summary>
		public FieldInfoPropertiesProvider( KfiConfiguration kfi, KfiState kfi_state, KfiFieldConfiguration field, IProcessingFieldState field_state ) {
			_kfi = kfi;
			_kfiState = kfi_state;
			_field = field;
			_fieldState = field_state;
		}

		public Task<List<DocumentProperty>> GetProperties() {

			var properties = new List<DocumentProperty>();

			// Zone Recognition Accuracy

			switch ( _field.RecognitionType ) {
				// The five text and barcode recognition types share one accuracy entry. The format
				// "##0.00" keeps at least one integer digit and exactly two decimals, so 87.5
				// shows as "87.50%" and 5.123 as "5.12%". Recognition types not listed in this
				// switch add no metric at all.
				case RecognitionTypes.IntelligentOcr:
				case RecognitionTypes.ForcedIntelligentOcr:
				case RecognitionTypes.Ocr:
				case RecognitionTypes.Barcode:
				case RecognitionTypes.BarcodeLookup:
					properties.Add( new() {
						Name = "Zone Recognition Accuracy",
						Value = _fieldState.RecognitionConfidence.ToString( "##0.00" ) + "%"
					} );
					break;

				// Check boxes report the black fill of the zone and whether that fill is flagged
				// questionable, and the two entries are always added together.
				case RecognitionTypes.CheckBoxes:
					properties.Add( new() {
						Name = "Zone Black Fill",
						Value = _fieldState.ZoneFillPercentage.ToString( "##0.00" ) + "%"
					} );

					properties.Add( new() {
						Name = "Has Questionable Fill",
						Value = _fieldState.HasQuestionableFill.ToString()
					} );
					break;

				// Line marks report only a count, in its default ToString text.
				case RecognitionTypes.LineMarks:
					properties.Add( new() {
						Name = "Line Mark Count",
						Value = _fieldState.LineMarkCount.ToString()
					} );
					break;
			}

			// Validation Errors

			properties.Add( new() {
				Name = "Validation Error(s)",
				Value = _fieldState.ValidationResult.HasErrors.ToString()
			} );

			// Details follow only when HasErrors is true. Only entries whose Level is Error are
			// listed, numbered from 1. Warning-level entries in the same Errors collection are
			// left for the next block.
			if ( _fieldState.ValidationResult.HasErrors ) {

				var errors = _fieldState.ValidationResult.Errors.Where( i => i.Level == ErrorLevels.Error );
				var count = 1;

				foreach ( var error in errors ) {
					properties.Add( new() {
						Name = $"--> Error #{count}",
						Value = $"Code={error.Code} Message='{error.Message}'"
					} );
					count++;
				}

			}

			// Validation Warnings

			properties.Add( new() {
				Name = "Validation Warning(s)",
				Value = _fieldState.ValidationResult.HasWarnings.ToString()
			} );

			// Warnings are read from the same Errors collection, filtered by Level Warning, with
			// their own counter starting at 1. For example, two warnings give "--> Warning #1" and
			// "--> Warning #2".
			if ( _fieldState.ValidationResult.HasWarnings ) {

				var warnings = _fieldState.ValidationResult.Errors.Where( i => i.Level == ErrorLevels.Warning );
				var count = 1;

				foreach ( var warning in warnings ) {
					properties.Add( new() {
						Name = $"--> Warning #{count}",
						Value = $"Code={warning.Code} Message='{warning.Message}'"
					} );
					count++;
				}

			}

			// Ignored Warnings

			var has_ignored_warnings = _fieldState.IgnoredWarnings?.Any() == true;

			// IgnoredWarnings may be null. The null-conditional check reports null and empty alike
			// as False, and the loop below runs only when there is at least one entry.
			properties.Add( new() {
				Name = "Ignored Warning(s)",
				Value = has_ignored_warnings.ToString()
			} );

			if ( has_ignored_warnings ) {

				var count = 1;

				foreach ( var warning in _fieldState.IgnoredWarnings ) {
					properties.Add( new() {
						Name = $"--> Ignored Warning #{count}",
						Value = $"Code={warning.Code} Message='{warning.Message}'"
					} );
					count++;
				}

			}
			
			

			// The user-drawn zone is nullable, and its four edges are listed only when it has a
			// value.
			if ( _fieldState.UserDrawnZoneRectangle.HasValue ) {
				
				properties.Add( new() {
					Name = "User Drawn Zone Left",
					Value = _fieldState.UserDrawnZoneRectangle.Value.Left.ToString()
				} );
				
				properties.Add( new() {
					Name = "User Drawn Zone Top",
					Value = _fieldState.UserDrawnZoneRectangle.Value.Top.ToString()
				} );
				
				properties.Add( new() {
					Name = "User Drawn Zone Right",
					Value = _fieldState.UserDrawnZoneRectangle.Value.Right.ToString()
				} );
				
				properties.Add( new() {
					Name = "User Drawn Zone Bottom",
					Value = _fieldState.UserDrawnZoneRectangle.Value.Bottom.ToString()
				} );
			}
			
			
			// The area found by the recognition search follows the same pattern: four edges, only
			// when a value is present.
			if ( _fieldState.RecognitionSearchResultArea.HasValue ) {
				
				properties.Add( new() {
					Name = "Recognition Search Result Left",
					Value = _fieldState.RecognitionSearchResultArea.Value.Left.ToString()
				} );
				
				properties.Add( new() {
					Name = "Recognition Search Result Top",
					Value = _fieldState.RecognitionSearchResultArea.Value.Top.ToString()
				} );
				
				properties.Add( new() {
					Name = "Recognition Search Result Right",
					Value = _fieldState.RecognitionSearchResultArea.Value.Right.ToString()
				} );
				
				properties.Add( new() {
					Name = "Recognition Search Result Bottom",
					Value = _fieldState.RecognitionSearchResultArea.Value.Bottom.ToString()
				} );
			}

			
			// The current zone is tested with IsEmpty instead of a null check. When it is empty,
			// neither the current edges nor the template edges below are listed.
			if ( !_fieldState.ZoneRectangle.IsEmpty ) {
				
				properties.Add( new() {
					Name = "Current Zone Left",
					Value = _fieldState.ZoneRectangle.Left.ToString()
				} );
				
				properties.Add( new() {
					Name = "Current Zone Top",
					Value = _fieldState.ZoneRectangle.Top.ToString()
				} );
				
				properties.Add( new() {
					Name = "Current Zone Right",
					Value = _fieldState.ZoneRectangle.Right.ToString()
				} );
				
				properties.Add( new() {
					Name = "Current Zone Bottom",
					Value = _fieldState.ZoneRectangle.Bottom.ToString()
				} );

				// Template edges from the configuration are added only when both the
				// relative-position flag is set and PositionRelativeToZone is nonzero.
				if ( _field.EnablePositionIsRelativeTo && _field.PositionRelativeToZone != 0 ) {
					properties.Add( new() {
						Name = "Template Zone Left",
						Value = _field.ZoneLeft.ToString()
					} );

					properties.Add( new() {
						Name = "Template Zone Top",
						Value = _field.ZoneTop.ToString()
					} );

					properties.Add( new() {
						Name = "Template Zone Right",
						Value = _field.ZoneRight.ToString()
					} );

					properties.Add( new() {
						Name = "Template Zone Bottom",
						Value = _field.ZoneBottom.ToString()
					} );
				}
				
			}

			// Everything above is synchronous, so the list is wrapped in an already completed
			// task.
			return Task.FromResult( properties );
		}
	}
}
