/*
 * Answers questions about an OMR group's member fields by comparing each member's output with its
 * configured NA and hit values. Members are 1-based field numbers, used as indices into both the
 * field outputs and the KFI field list. GroupHitValues chooses between NA values and hit values.
 * MemberNAValuesByHitMax limits itself to members up to the highest value returned by
 * ValidOmrHits.
 */
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Kfis
{
    public class GroupOutputQuery
    {
        private readonly ILogger _logger;
        private readonly KfiConfiguration _kfi;
        private readonly KfiOmrGroupConfiguration _group;
        private readonly GroupOutput _groupOutput;
        private readonly IReadOnlyList<FieldOutput> _fieldOutputs;

        public GroupOutputQuery(ILogger logger, KfiConfiguration kfi, KfiOmrGroupConfiguration group_configuration, GroupOutput group_output, IReadOnlyList<FieldOutput> field_outputs)
        {
            _logger = logger;
            _kfi = kfi;
            _group = group_configuration;
            _groupOutput = group_output;
            _fieldOutputs = field_outputs;
        }

        public List<string> MemberNAValues()
        {
            // A null member list counts as empty; member 3 reads the output and configuration at
            // index 2.
            var na_values = (_group.Members ?? new List<int>())
                .Select(member => member - 1)
                .Where(field_index =>
                {
                    var field = _fieldOutputs[field_index];

                    // An empty output never counts as NA, even when the configured NA value is
                    // empty.
                    return !string.IsNullOrEmpty(field.OutputValue) && string.Equals(field.OutputValue, _kfi.Fields[field_index].NAValue ?? string.Empty);
                })
                .Select(field_index => _kfi.Fields[field_index].NAValue ?? string.Empty);

            return na_values.ToList();
        }

        public List<string> MemberHitValues()
        {
            var hit_values = (_group.Members ?? new List<int>())
                .Select(member => member - 1)
                .Where(field_index =>
                {
                    var field = _fieldOutputs[field_index];

                    // Unlike the NA check, a null output and a null hit value both become empty
                    // and so match.
                    return string.Equals(field.OutputValue ?? string.Empty, _kfi.Fields[field_index].HitValue ?? string.Empty);
                })
                .Select(field_index => _kfi.Fields[field_index].HitValue ?? string.Empty);

            return hit_values.ToList();
        }

        public List<string> GroupHitValues()
        {
            // NA values win when any member holds its NA value, or when the group is ignored and
            // set to be replaced by NA values; otherwise the hit values are returned.
            if (MemberNAValues().Count > 0 || (_groupOutput.Ignored && _group.ReplaceGroupOutputWithNAValues))
            {
                return MemberNAValuesByHitMax();
            }

            return MemberHitValues();
        }

        /// <summary>
        /// Returns the NA value for member fields up to HitMax
        /// </summary>
        /// <returns></returns>
        public List<string> MemberNAValuesByHitMax()
        {
            var na_values = new List<string>();

            try
            {
                var valid_hits = new ValidOmrHits(_kfi, _group, _logger);

                var valid_field_indices = valid_hits.Query().ToList();

                if (valid_field_indices.Count > 0)
                {
                    var max_field_index = valid_field_indices.Max();

                    var members = (_group.Members ?? new List<int>()).ToList();

                    // The largest value from ValidOmrHits is used as a member count, e.g. a
                    // maximum of 3 visits the first three members.
                    for (var i = 0; i < max_field_index; i++)
                    {
                        // For an ignored group that is replaced, every visited member adds its NA
                        // value; otherwise only members whose output equals their NA value are
                        // added.
                        if (_groupOutput.Ignored && _group.ReplaceGroupOutputWithNAValues)
                        {
                            na_values.Add(_kfi.Fields[members[i] - 1].NAValue ?? string.Empty);
                        }
                        else
                        {
                            var index = members[i] - 1;
                            var field = _fieldOutputs[index];
                            var output_value = field.OutputValue ?? string.Empty;

                            if (output_value == (_kfi.Fields[index].NAValue ?? string.Empty))
                            {
                                na_values.Add(output_value);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged, and the values collected before the failure are returned.
                _logger.LogError("{ex}", ex);
            }

            return na_values;
        }
    }
}
