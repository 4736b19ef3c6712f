/*
 * Describes one field condition: a comparison type between left and right operands, each with a
 * source index and a static value.
 */
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Models;

namespace PriraTor.Kfis;
public interface IFieldCondition
{
    int Index { get; }
    ProcessActionComparisons ComparisonType { get; }
    int LeftSourceIndex { get; }
    string LeftStaticValue { get; }
    int RightSourceIndex { get; }
    string RightStaticValue { get; }

}
