/*
 * Settings for a Likert field, with its questions and its answer choices held as separate
 * SelectionValue arrays.
 */
namespace PriraTor.WebApps.Administration.Fields
{
	public class LikertField : Field
	{
		public FieldTypes FieldType { get; set; }
		
		public SelectionValue[] LikertQuestions { get; set; }
		
		public SelectionValue[] LikertAnswers { get; set; }
	}
}
