/*
 * Supplies starting builders. Default registers the standard filter methods plus date, time and
 * now members, while Empty registers nothing. Every call creates fresh method and member
 * instances, so changes made to one builder do not reach builders from another call.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Methods;
using PriraTor.WebApps.Util.Filter.Methods.MathMethods;

namespace PriraTor.WebApps.Util.Filter;

public class FilterContextBuilderFactory
{
    /// <summary>
    /// The methods listed here are what placeholders can call by default. A method left out of this
    /// array is unavailable to contexts built through ConcreteFilterFacade's builder overload,
    /// which always starts from Default.
    /// </summary>
    public FilterContextBuilder Default()
    {
        return new FilterContextBuilder(
            new IFilterMethod[]
            {
                new SplitFilterMethod(),
                new JoinFilterMethod(),
                new ToLowerFilterMethod(),
                new ToUpperFilterMethod(),
                new TrimWhitespaceFilterMethod(),
                new FormatFilterMethod(),
                new PropertyFilterMethod(),
                new AttributeFilterMethod(),
                new KfiFormatDeserialiserMethod(),
                new AsDateMethod(),
                new AsVariableDateMethod(),
                new AsFinancialMonthFilterMethod(),
                new AsFinancialYearFilterMethod(),
                new ConditionalFilterMethod(),
                new CoalesceMethod(),
                new EqualsFilterMethod(),
                new ExistsFilterMethod(),
                new SumFilterMethod(),
                new StartsWithFilterMethod(),
                new EndsWithFilterMethod(),
                new ContainsFilterMethod(),
                new MatchesFilterMethod(),
                new LeftFilterMethod(),
                new RightFilterMethod(),
                new GreaterThanFilterMethod(),
                new GreaterThanEqualsFilterMethod(),
                new LessThanFilterMethod(),
                new LessThanEqualsFilterMethod(),
                new CountMethod(),
                new GridCellMethod(),
                new ReplaceFilterMethod(),
                new GridAsTextFilterMethod(),
                new GridAsHtmlFilterMethod(),
                new GridAsVerticalHtmlFilterMethod(),
                new GridAsCsvFilterMethod(),
                new SanitiseTextFilterMethod(),
                new ToTitleFilterMethod(),
                new ToSentenceFilterMethod(),
                new BarcodeMethod(),
                new DivideMathMethod(),
                new AddMathMethod(),
                new SubtractMathMethod(),
                new MultiplyMathMethod(),
                new MathMethod(),
                new PivotMethod()
            },
            new IFilterData[]
            {
                new DateFilterMember(),
                new TimeFilterMember(),
                new NowFilterMember()
            });
    }

    /// <summary>
    /// Passes an empty method list and no members, so the constructor also starts the member
    /// collection empty and every method or value must be added before Build.
    /// </summary>
    public FilterContextBuilder Empty()
    {
        return new FilterContextBuilder(new List<IFilterMethod>());
    }
}
