/*
 * Reads a named field's value from a model as an object.
 */
namespace PriraTor.Connectors.TalnoRel.Common.FieldExtractors
{
	public interface IFieldExtractor<TModel>
	{
		object GetFieldValue(TModel model, string field);
	}
}
