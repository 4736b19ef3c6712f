/*
 * Likert field model serialized with type "likert". It turns the field's questions and answers
 * into SelectionValue arrays and also carries an existing value string.
 */
using System.Linq;
using System.Runtime.Serialization;
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

 [DataContract]
    internal class VueLikertFieldModel : VueFieldModel
    {
        [DataMember(Name = "type")]
        public override string Type { get; } = "likert";

        [DataMember(Name = "likertQuestions")]
        public SelectionValue[] LikertQuestions { get; set; }

        [DataMember(Name = "likertAnswers")] public SelectionValue[] LikertAnswers { get; set; }

        [DataMember(Name = "existingValue")]
        public string ExistingValue { get; set; }

        public VueLikertFieldModel(LikertField field) : base(field)
        {
            // With no questions on the field, LikertQuestions stays null rather than empty. Each
            // item keeps its Name and uses Name when Value is null, so Name "Agree" with a null
            // Value becomes Value "Agree".
            LikertQuestions = field.LikertQuestions
                                   ?.Select(value => new SelectionValue { Name = value.Name, Value = value.Value ?? value.Name })
                                   .ToArray()
                                   .ToArray();

            // Answers use the same mapping, and stay null when the field has none.
            LikertAnswers = field.LikertAnswers
                                 ?.Select(value => new SelectionValue { Name = value.Name, Value = value.Value ?? value.Name })
                                 .ToArray()
                                 .ToArray();

            Hidden = field.Hidden;
        }
    }
