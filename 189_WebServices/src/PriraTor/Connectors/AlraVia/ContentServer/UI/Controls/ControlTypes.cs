using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

namespace PriraTor.Connectors.AlraVia.ContentServer.UI.Controls
{
    /// <summary>One input of a category attribute (text box, check box, calendar, list, number, user lookup).</summary>
    public interface IAttributeInputControl
    {
        void Initialise(AttributeInfo attribute);

        void SetValue(object value);

        object GetValue();

        bool ValueIsEmpty();
    }

    /// <summary>A category attribute with its heading and inputs (AttributeControl).</summary>
    public interface IAttributeControl
    {
        AttributeInfo AttributeInfo { get; }

        void Initialise(AttributeInfo attribute_info, HeadingStyle_Enum heading_style);

        AttributeValue GetValue();
    }

    /// <summary>Where an attribute's heading stands beside its inputs.</summary>
    public enum HeadingStyle_Enum
    {
        DockLeft,
        DockTop,
    }

    /// <summary>Whether the version panel is shown for a new document or a new version.</summary>
    public enum VersioningMode_Enum
    {
        AddDocument,
        AddVersion,
    }

    /// <summary>The versioning the user chose in the version panel.</summary>
    public enum VersioningOption_Enum
    {
        None,
        UseStandardVersioning,
        UseAdvancedVersioning,
        AddMajorVersion,
        AddMinorVersion,
    }
}
