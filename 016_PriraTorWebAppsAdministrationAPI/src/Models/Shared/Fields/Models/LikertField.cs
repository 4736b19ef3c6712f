/*
 * Likert field that lists its questions and its answers as two SelectionValue arrays, plus extra
 * CSS classes.
 */
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class LikertField : Field
{
    public new const string TypeId = "likert";

    public string CustomCss { get; set; }
    public SelectionValue[] LikertQuestions { get; set; }
    public SelectionValue[] LikertAnswers { get; set; }

}
