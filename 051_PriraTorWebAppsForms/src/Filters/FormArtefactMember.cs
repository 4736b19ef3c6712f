/*
 * Exposes bundle artefacts and attachments to the filter engine as named objects made of primitive
 * fields. FormArtefactMember copies an artefact's name, id, tool and size when it is constructed.
 * The builder extensions wrap an artefact or an attachment in a member, add it to a
 * FilterContextBuilder and return the result, so calls can be chained.
 */
using System.Diagnostics.CodeAnalysis;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Forms.Filters;

public class FormArtefactMember : FilterObjectData
{
    public FormArtefactMember([NotNull] string name, IArtefact artefact) : base(name)
    {
        AddForBundle(artefact);
    }

    /// <summary>
    /// The values are copied once, here, so later changes to the artefact's info do not show in
    /// this member. Tool holds whatever was stored there; the PDF strategies store the generator
    /// id.
    /// </summary>
    private void AddForBundle(IArtefact artefact)
    {
        var info = artefact.Info;

        Add(new FilterPrimitive<string>("name", info.Name));
        Add(new FilterPrimitive<string>("id", info.Id));
        Add(new FilterPrimitive<string>("tool", info.Tool));
        Add(new FilterPrimitive<long>("size", info.Length));
    }
}

public static class FormContextBuilderExtensions
{
    /// <summary>
    /// AddFormData adds only the attachment member, under the name attachment.
    /// </summary>
    public static FilterContextBuilder AddFormData(this FilterContextBuilder builder, IAttachment attachment)
    {
        return builder
            .AddAttachment(attachment);
    }

    public static FilterContextBuilder AddAttachment(this FilterContextBuilder builder, IAttachment attachment)
    {
        return builder.AddMember(new FormAttachmentMember("attachment", attachment));
    }
    
    public static FilterContextBuilder AddArtefact(this FilterContextBuilder builder, IArtefact artefact)
    {
        return builder.AddMember(new FormArtefactMember("artefact", artefact));
    }
}
