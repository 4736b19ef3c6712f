/*
 * Init-only record holding a lookup's result limit plus its name, value and lookup format strings.
 */
namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions
{
    internal record LookupSettings
    {
        public int ResultsLimit { get; init; }

        public string NameFormat { get; init; }

        public string ValueFormat { get; init; }

        public string LookupExpression { get; init; }
    }
}
