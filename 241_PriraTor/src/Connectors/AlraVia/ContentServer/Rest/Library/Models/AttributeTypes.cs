namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models
{
    /// <summary>The type of a category attribute (CategoryDefinitionReader maps the definition's type ids onto these).</summary>
    public enum AttributeTypes
    {
        Unknown,
        Boolean,
        Date,
        DatePopup,
        Integer,
        IntegerPopup,
        Real,
        RealPopup,
        StringField,
        StringMulti,
        StringPopup,
        User,
        Set,
    }
}
