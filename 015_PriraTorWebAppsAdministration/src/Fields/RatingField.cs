/*
 * Settings for a rating field: its choices and their images, a default value, the inline layout,
 * and how a selection is shown.
 */
namespace PriraTor.WebApps.Administration.Fields
{
	public class RatingField : Field
	{
		public FieldTypes FieldType { get; set; }
		
		public string FieldValue { get; set; }
		
		public RatingsSelectionValue[] RatingsSelectionValues { get; set; }
		
		public string DefaultValue { get; set; }
		
		/// <summary>
		/// DefaultValue is a string, so an unset default is null rather than empty.
		/// </summary>
		public bool OverwriteExistingWithDefault { get; set; }
		
		public bool DisplayInline { get; set; }
		
		/// <summary>
		/// InlineColumns and SelectionWidthPercentage are plain ints with no range check here. Both
		/// stay 0 unless they are set.
		/// </summary>
		public int InlineColumns { get; set; }

		public string PrefixSymbol { get; set; }
		
		public string SuffixSymbol { get; set; }
		
		public string RatingType { get; set; }
		
		public bool CascadeSelectedImages { get; set; }
		
		public bool HideSelectionControl { get; set; }

		public bool HideSelectionName { get; set; }
		
		public string SelectionColour { get; set; }

		public string ImageSize { get; set; }
		
		public int SelectionWidthPercentage { get; set; }
	}
}
