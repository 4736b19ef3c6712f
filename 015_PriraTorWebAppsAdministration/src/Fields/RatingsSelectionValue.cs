/*
 * One rating choice, with its name, its stored value, and its normal and selected images.
 */
namespace PriraTor.WebApps.Administration.Fields
{
	public class RatingsSelectionValue
	{
		public string Name { get; set; }
		
		public string Value { get; set; }
		
		public string Image { get; set; }
		
		public string SelectedImage { get; set; }
	}
}
