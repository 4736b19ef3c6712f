/*
 * Image field model serialized with type "image". After the base fills the shared settings, its
 * constructor copies the image id and alt text from the ImageField, and their private setters keep
 * them as built.
 */
using System.Runtime.Serialization;
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

[DataContract]
internal class VueImageFieldModel : VueFieldModel
{
    [DataMember(Name = "type")]
    public override string Type { get; } = "image";

    [DataMember(Name = "infoType")]
    public string ImageId { get; private set; }

    [DataMember(Name = "altText")]
    public string AltText { get; private set; }

    public VueImageFieldModel(ImageField field) : base(field)
    {
        ImageId = field.ImageId;
        AltText = field.AltText;
        LabelHidden = field.LabelHidden;
    }
}
