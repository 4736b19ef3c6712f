/*
 * Finds an invoice's gross, net or tax total among OCR text lines by extracting amounts written
 * with exactly two decimals and checking them against each other using the profile's tax rate.
 * Detect runs the regex search, wraps each hit as a CurrencyDiscoverResult and branches on the
 * profile's invoice item type. Gross candidates come from EnumerateGrossTotalMatches, which tries
 * the highest distinct amounts and accepts one when IsInvoiceGrossTotalValid finds a fitting tax
 * and/or net amount. The net and tax searches start from totals the retriever already knows, and
 * otherwise infer the gross the same way. The sorting helper reorders the shared array in place,
 * and the later scans rely on its low-to-high order. When one value appears several times, the
 * occurrence returned is the bottom-most one, or for a gross total the one nearest the matched tax
 * and net amounts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Microsoft.Extensions.Logging;

using PriraTor.Configuration.Models;
using PriraTor.Placeholders;
using PriraTor.Recognition.Discovery;
using PriraTor.Recognition.Text;
using PriraTor.Discovery.Abstractions;
using PriraTor.Discovery.OutputTextFilters;
using PriraTor.Discovery.RegexFind;
using PriraTor.Primitives.Extensions;
using PriraTor.Drawing.Extensions;

namespace PriraTor.Discovery.SearchProviders
{
  /// <summary>
  /// All per-call state lives in locals and in the currency array built by Detect, so the instance
  /// fields hold only the injected collaborators.
  /// </summary>
  public class DiscoverByInvoiceItem : IMatchStrategy
  {
    /// <summary>
    /// Matches an amount with exactly two decimals, optionally after $ or £, that is followed by
    /// whitespace or the end of the text. The integer part is a single digit or up to nine digits
    /// with optional thousands commas, so "£1,234.56" and "0.99" match but "12.5" does not.
    /// </summary>
    private const string CURRENCY_FIND_REGEX = @"(^|\$|£|\b)([1-9]{1}\d{0,2}(,?\d{3}){0,2}|\d{1})\.\d{2}(?=\s|$)";
    /// <summary>
    /// Holds two parts separated by "||". Detect splits it and passes both parts to
    /// ReplaceRegexFilter; the first part lists currency signs, commas and whitespace.
    /// </summary>
    private const string CURRENCY_OUTPUT_REGEX = @"(£|\$|,|\s)||";
    /// <summary>
    /// Allowed gap in either direction between a calculated tax or net total and an amount on the
    /// page, so that rounding on the invoice is absorbed; an expected 20.00 accepts amounts around
    /// 19.95 to 20.05, with the bounds as IsBetween treats them.
    /// </summary>
    private const decimal ROUNDING_TOLERANCE = 0.05m;

    private readonly ILogger _logger;
    /// <summary>
    /// Supplies totals of other invoice item types that are already known, queried with
    /// TryGetValue. When both other totals are known, the net and tax searches subtract them
    /// instead of estimating from the tax rate.
    /// </summary>
    private readonly IAssociatedInvoiceTotalValueRetriever _associatedInvoiceTotalValueRetriever;
    private readonly PlaceholderReplacer _placeholderReplacer;
    private readonly DiscoveryValidationUtil _validationUtil;
    private readonly RegexUtil _regexUtil;

    /// <summary>
    /// Ways IsInvoiceGrossTotalValid can confirm a gross total, from strictest to loosest.
    /// EnumerateGrossTotalMatches tries them in this order and, unless the largest-gross preference
    /// is set, scores them 3, 2, 2 and 1.
    /// </summary>
    private enum GrossTotalValidationTypes
    {
      ExactTaxTotalAndNetTotalMatch = 0,
      ExactTaxTotalMatchOnly = 1,
      ExactNetTotalMatchOnly = 2,
      TaxTotalAndNetTotalMatch = 3,
    }

    public string Name => "DiscoverInvoiceTotalItem";

    /// <summary>
    /// Only stores the collaborators; Detect creates its regex search, text filter and skip matcher
    /// anew on each call.
    /// </summary>
    public DiscoverByInvoiceItem(ILogger logger,
      IAssociatedInvoiceTotalValueRetriever associated_invoice_total_value_retriever,
      PlaceholderReplacer placeholder_replacer,
      DiscoveryValidationUtil validation_util,
      RegexUtil regex_util)
    {
      _logger = logger;
      _associatedInvoiceTotalValueRetriever = associated_invoice_total_value_retriever;
      _placeholderReplacer = placeholder_replacer;
      _validationUtil = validation_util;
      _regexUtil = regex_util;
    }

    /// <summary>
    /// Sorts the array in place by Value, so every holder of the same array sees the new order.
    /// With sort_ascending true the comparison is reversed and the highest value comes first; with
    /// false the lowest comes first. An exception from sorting is logged and not rethrown.
    /// </summary>
    private void SortCurrencyDiscoverResults(CurrencyDiscoverResult[] discover_results, bool sort_ascending)
    {
      if (discover_results == null)
      {
        return;
      }

      try
      {
        if (sort_ascending)
        {
          // Values 20.00, 120.00 and 100.00 end up as 120.00, 100.00, 20.00;
          // EnumerateGrossTotalMatches relies on this to take the largest amounts first.
          Array.Sort(discover_results, (x, y) => y.Value.CompareTo(x.Value));
        }
        else
        {
          // The same values end up as 20.00, 100.00, 120.00; the tax scan walks up from index 0
          // and the net scans walk down from the end.
          Array.Sort(discover_results, (x, y) => x.Value.CompareTo(y.Value));
        }
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
      }
    }

    /// <summary>
    /// Keeps the first result for each exact Value, in original order, and replaces the caller's
    /// array through the ref parameter. If anything throws, the error is logged and the caller
    /// keeps its original array.
    /// </summary>
    private void RemoveDuplicateCurrencyDiscoverResults(ref CurrencyDiscoverResult[] discover_results)
    {
      if (discover_results == null)
      {
        return;
      }

      try
      {
        List<CurrencyDiscoverResult> unique_discover_results = new List<CurrencyDiscoverResult>();

        foreach (CurrencyDiscoverResult item in discover_results)
        {
          // A zero tolerance and no skip item make this an exact-value lookup among the results
          // kept so far, so 12.50 appearing three times keeps only its first occurrence.
          bool found = FindCurrencyDiscoverResultByValue(unique_discover_results, item.Value, 0m, null, out CurrencyDiscoverResult matched_item);

          if (!found)
          {
            unique_discover_results.Add(item);
          }
        }

        discover_results = unique_discover_results.ToArray();
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
      }
    }

    /// <summary>
    /// Returns the first item in list order whose Value lies within currency_value ±
    /// rounding_tolerance according to IsBetween, ignoring any item that
    /// CurrencyDiscoverResult.IsEqual treats as skip_item. Because callers sort low to high first,
    /// that is the lowest fitting amount. A null list or no fit gives false with matched_item null.
    /// </summary>
    private bool FindCurrencyDiscoverResultByValue(IList<CurrencyDiscoverResult> search_items, decimal currency_value, decimal rounding_tolerance,
      CurrencyDiscoverResult skip_item, out CurrencyDiscoverResult matched_item)
    {
      decimal min_value = currency_value - rounding_tolerance;
      decimal max_value = currency_value + rounding_tolerance;

      for (int f = 0; search_items != null && f < search_items.Count; f++)
      {
        CurrencyDiscoverResult item = search_items[f];

        // Passing the gross candidate as skip_item stops a total from being matched against
        // itself, for instance when a zero tax rate makes the calculated net equal the gross.
        if (!CurrencyDiscoverResult.IsEqual(item, skip_item))
        {
          if (item.Value.IsBetween(min_value, max_value))
          {
            matched_item = item;
            return true;
          }
        }
      }

      matched_item = null;
      return false;
    }

    private static string CurrencyToString(decimal currency_value)
    {
      // Always two decimals with the current culture's separator, so 20 logs as "20.00".
      return String.Format("{0:0.00}", currency_value);
    }

    /// <summary>
    /// Removes tax from a tax-inclusive amount: 120.00 at rate 0.20 gives 120.00 / 1.20 = 100.00,
    /// and 100.00 gives 83.333…, rounded to 83.33.
    /// </summary>
    private static decimal CalculateNetOnGrossTotal(decimal gross_total, decimal tax_rate)
    {
      return Math.Round(gross_total / (1.00m + tax_rate), 2);
    }

    /// <summary>
    /// Computes the tax from the unrounded net and rounds only the difference, so 100.00 at 0.20
    /// gives 16.67, which adds back to 100.00 with the net of 83.33.
    /// </summary>
    private static decimal CalculateTaxOnGrossTotal(decimal gross_total, decimal tax_rate)
    {
      return Math.Round(gross_total - (gross_total / (1.00m + tax_rate)), 2);
    }

    /// <summary>
    /// Turns the profile's percentage into a fraction rounded to two places with the default
    /// midpoint-to-even rounding: 20 gives 0.20, while 12.5 gives 0.12.
    /// </summary>
    private static decimal CurrentInvoiceItemTaxRate(DiscoveryProfileConfiguration discovery_profile)
    {
      return Math.Round(discovery_profile.DiscoveryInvoiceItemTaxRatePercentage / 100.00m, 2);
    }

    /// <summary>
    /// Among results with exactly this value, returns the one with the greatest Area.Bottom,
    /// keeping the earlier one on ties. Returns null when the value is absent; callers avoid this
    /// by passing a value taken from the same array.
    /// </summary>
    private static CurrencyDiscoverResult GetBottomMostSearchResultWithCurrencyValue(decimal currency_value, CurrencyDiscoverResult[] discover_results)
    {
      CurrencyDiscoverResult bottom_result = null;

      if (discover_results != null)
      {
        foreach (CurrencyDiscoverResult item in discover_results)
        {
          if (item.Value == currency_value)
          {
            if (bottom_result != null)
            {
              if (item.Area.Bottom <= bottom_result.Area.Bottom)
              {
                continue;
              }
            }

            bottom_result = item;
          }
        }
      }

      return bottom_result;
    }

    /// <summary>
    /// Checks a gross candidate by deriving the tax and net it implies at the profile's rate and
    /// looking for those amounts elsewhere in search_results, in the single way named by
    /// validation_type. The out matches are meaningful only when it returns true; on failure they
    /// may hold the last amount examined. A zero gross, null results or any exception give false.
    /// </summary>
    private bool IsInvoiceGrossTotalValid(CurrencyDiscoverResult gross_total_match, KfiFieldConfiguration field, DiscoveryProfileConfiguration discovery_profile,
      CurrencyDiscoverResult[] search_results, GrossTotalValidationTypes validation_type,
      out CurrencyDiscoverResult tax_total_match, out CurrencyDiscoverResult net_total_match)
    {
      tax_total_match = null;
      net_total_match = null;

      if (search_results == null)
      {
        return false;
      }

      try
      {
        bool is_with_tolerance_match = false;

        // A zero gross would make both derived totals zero.
        if (gross_total_match.Value == 0)
        {
          _logger.LogWarning("Unable to match a gross total of 0.0");
          return false;
        }

        decimal calculated_tax_total = CalculateTaxOnGrossTotal(gross_total_match.Value, CurrentInvoiceItemTaxRate(discovery_profile));
        decimal calculated_net_total = CalculateNetOnGrossTotal(gross_total_match.Value, CurrentInvoiceItemTaxRate(discovery_profile));

        // Sorts the caller's array low to high in place, so each lookup below returns the lowest
        // fitting amount and the reverse loop further down sees the highest values first.
        SortCurrencyDiscoverResults(search_results, false);

        if (validation_type == GrossTotalValidationTypes.ExactTaxTotalAndNetTotalMatch)
        {
          /*
           * Check we have a tax total and a net total that when added together are the highest
           * gross total we found. This validation type applies when both the tax total and net
           * total are known
           */

          _logger.LogInformation("Validating gross total using ExactTaxTotalAndNetTotalMatch: CalculatedTaxTotal={TaxTotal}",
            CurrencyToString(calculated_tax_total));

          // Tax is matched with tolerance: a gross of 120.00 at 0.20 expects 20.00, so a printed
          // 19.98 is accepted.
          is_with_tolerance_match = FindCurrencyDiscoverResultByValue(search_results, calculated_tax_total, ROUNDING_TOLERANCE,
            gross_total_match, out tax_total_match);

          if (is_with_tolerance_match)
          {
            if (tax_total_match.Value != calculated_tax_total)
            {
              _logger.LogDebug("Recalculating net total to account for rounding in tax total");
              // Keeps net plus tax equal to the gross: with 19.98 found, the net sought becomes
              // 120.00 − 19.98 = 100.02 instead of 100.00.
              calculated_net_total = gross_total_match.Value - tax_total_match.Value;
            }

            _logger.LogInformation("Found tax total match. Now searching for net total match: CalculatedNetTotal={NetTotal}",
              CurrencyToString(calculated_net_total));

            // The net must then appear exactly, so only the tax absorbs rounding.
            is_with_tolerance_match = FindCurrencyDiscoverResultByValue(search_results, calculated_net_total, 0m,
              gross_total_match, out net_total_match);
          }
        }

        if (validation_type == GrossTotalValidationTypes.ExactTaxTotalMatchOnly)
        {
          /*
           * Check we have a tax total that matches the tax on the highest gross total we found.
           * This validation type applies when the net total is not known
           */

          _logger.LogInformation("Validating gross total using ExactTaxTotalMatchOnly: CalculatedTaxTotal={TaxTotal}",
            CurrencyToString(calculated_tax_total));

          // A tax within ±0.05 is enough here. net_total_match stays null, so
          // FindBestGrossTotalSearchResult positions the result by the tax alone.
          is_with_tolerance_match = FindCurrencyDiscoverResultByValue(search_results, calculated_tax_total, ROUNDING_TOLERANCE,
            gross_total_match, out tax_total_match);
        }

        if (validation_type == GrossTotalValidationTypes.ExactNetTotalMatchOnly)
        {
          /*
           * Check we have a net total that matches the net on the highest gross total we found.
           * This validation type applies when the tax total is not known
           */

          _logger.LogInformation("Validating gross total using ExactNetTotalMatchOnly: CalculatedNetTotal={NetTotal}",
            CurrencyToString(calculated_net_total));

          // Same as the tax-only case but for the net, leaving tax_total_match null.
          is_with_tolerance_match = FindCurrencyDiscoverResultByValue(search_results, calculated_net_total, ROUNDING_TOLERANCE,
            gross_total_match, out net_total_match);
        }

        if (validation_type == GrossTotalValidationTypes.TaxTotalAndNetTotalMatch)
        {
          /*
           * Check we have a tax total and a net total that when added together equal the highest
           * gross total we found. We are working in reverse here, taking candidate net totals from
           * the values we've extracted from the invoice that lie between the expected net total
           * and the gross total. Once we have a net total we take that away from the
           * gross total to get the tax total, and search for that
           */

          decimal max_net_total = gross_total_match.Value;
          // Candidate nets range from the net implied by the configured rate up to the gross
          // itself, so gross 120.00 at 0.20 allows 100.00 through 120.00; that is, any effective
          // rate from the configured one down to zero.
          decimal min_net_total = CalculateNetOnGrossTotal(gross_total_match.Value, CurrentInvoiceItemTaxRate(discovery_profile));

          _logger.LogInformation("Validating gross total using TaxTotalAndNetTotalMatch: MinNetTotal={MinNetTotal} MaxNetTotal={MaxNetTotal}",
            CurrencyToString(min_net_total), CurrencyToString(max_net_total));

          // Every value is tried, from the last index down to index 0, because the array is sorted
          // low to high and the highest values are tried first.
          for (int i = search_results.Length - 1; i >= 0 && !is_with_tolerance_match; i--)
          {
            net_total_match = search_results[i];
            calculated_net_total = net_total_match.Value;

            if (calculated_net_total.IsBetween(min_net_total, max_net_total))
            {
              _logger.LogInformation("Validating possible net total: {NetTotal}", CurrencyToString(calculated_net_total));

              // Comparing FoundAtWord rejects the gross occurrence itself as its own net; another
              // occurrence of the same value elsewhere can still pass.
              if (net_total_match.FoundAtWord != gross_total_match.FoundAtWord)
              {
                // A candidate net of 105.00 against a gross of 120.00 means 15.00 must appear
                // exactly; the loop stops on the first candidate whose tax is found.
                calculated_tax_total = gross_total_match.Value - calculated_net_total;

                _logger.LogInformation("Searching for calculated tax total: {TaxTotal}", CurrencyToString(calculated_tax_total));

                is_with_tolerance_match = FindCurrencyDiscoverResultByValue(search_results, calculated_tax_total, 0m,
                  gross_total_match, out tax_total_match);
              }
            }
          }
        }

        _logger.LogInformation("IsInvoiceGrossTotalValid={Result}", is_with_tolerance_match);

        return is_with_tolerance_match;
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
        return false;
      }
    }

    /// <summary>
    /// Finds the tax total and a score for Detect: the score is 2 when the retriever knows both
    /// gross and net, otherwise 1. Without a known gross, it adopts the first candidate from
    /// EnumerateGrossTotalMatches that passes field validation. It then looks near the tax implied
    /// by the rate, and failing that, for any smaller amount whose remainder appears as a net. On
    /// failure tax_total_match may hold the last amount examined.
    /// </summary>
    private bool FindInvoiceTaxTotalInSearchResults(CurrencyDiscoverResult[] search_results, KfiFieldConfiguration field,
      DiscoveryProfileConfiguration discovery_profile, ValidationOptions validation_options,
      out CurrencyDiscoverResult tax_total_match, out int score)
    {
      tax_total_match = null;
      score = 1; // Base score

      if (search_results == null)
      {
        return false;
      }

      try
      {
        bool is_match_found = false;

        // The validation run inside EnumerateGrossTotalMatches sorts this same array the same way,
        // so the low-to-high order holds and the scan below starts at the smallest amount.
        SortCurrencyDiscoverResults(search_results, false);

        decimal gross_total_value;
        bool gross_total_found = _associatedInvoiceTotalValueRetriever.TryGetValue(InvoiceItemTypes.GrossInvoiceTotal, out gross_total_value);

        decimal net_total_value;
        bool net_total_found = _associatedInvoiceTotalValueRetriever.TryGetValue(InvoiceItemTypes.NetInvoiceTotal, out net_total_value);

        // When both are known, the tax is fixed by subtraction, e.g. 120.00 − 100.00 = 20.00, and
        // searched with no tolerance; the tax rate plays no part.
        if (net_total_found && gross_total_found)
        {
          // Since we know the gross and net total, we can calculate the tax total and search for it
          score++;

          decimal calculated_tax_total = gross_total_value - net_total_value;

          _logger.LogInformation("Searching tax total calculated from gross and net totals: {TaxTotal}", CurrencyToString(calculated_tax_total));

          is_match_found = FindCurrencyDiscoverResultByValue(search_results, calculated_tax_total, 0m, null, out tax_total_match);
        }
        else
        {
          if (!gross_total_found)
          {
            /*
             * Infer gross total from the highest value we've found in the invoice; if it validates as a proper
             * net or tax match then we can use the calculated tax and net totals to figure out the net total later
             */

            _logger.LogInformation("Gross total value not known, searching for match");

            // Only the first validated candidate's value is taken as the gross; the tax or net
            // matched during its validation are not reused. An empty array makes the enumeration
            // throw ArgumentException, which the catch below turns into false.
            foreach (var result in EnumerateGrossTotalMatches(search_results, field, discovery_profile))
            {
              if (_validationUtil.ValidateSearchResult(result.gross_total_match, validation_options))
              {
                gross_total_value = result.gross_total_match.Value;

                gross_total_found = true;

                break;
              }
            }

            if (!gross_total_found)
            {
              _logger.LogWarning("Unable to resolve tax total without knowing gross total");

              return false;
            }
          }

          // min and max start equal; the range actually scanned below runs from zero
          // (temp_min_tax_total) up to the tax the rate implies.
          decimal min_tax_total = CalculateTaxOnGrossTotal(gross_total_value, CurrentInvoiceItemTaxRate(discovery_profile));
          decimal max_tax_total = min_tax_total;
          decimal temp_min_tax_total = 0m;
          decimal calculated_tax_total = 0m;

          // Match tax totals within a range of expected values given the net and gross total we found
          // Start high, work down

          _logger.LogInformation("Searching for highest possible tax total: {TaxTotal}", CurrencyToString(max_tax_total));

          // First tries a near match to the expected tax, e.g. 20.00 ± 0.05 for gross 120.00 at
          // 0.20; such a match is accepted without checking for a net.
          is_match_found = FindCurrencyDiscoverResultByValue(search_results, max_tax_total, 0.05m, null, out tax_total_match);

          if (!is_match_found)
          {
            _logger.LogInformation("Searching for tax total between {MinTaxTotal} and {MaxTaxTotal}",
              CurrencyToString(temp_min_tax_total), CurrencyToString(max_tax_total));

            // Walks from the smallest amount upward, so among several qualifying taxes the lowest
            // one whose remainder appears is chosen; amounts above the expected tax are skipped.
            for (int i = 0; i < search_results.Length && !is_match_found; i++)
            {
              tax_total_match = search_results[i];
              calculated_tax_total = tax_total_match.Value;

              _logger.LogInformation("Evaluating possible tax total: {TaxTotal}", CurrencyToString(calculated_tax_total));

              if (calculated_tax_total.IsBetween(temp_min_tax_total, max_tax_total))
              {
                /*
                 * A value for tax we found in the invoice lies within the expected range. With this, we gain
                 * the deterministic ability to find the net total we are looking for. This is important to emulate
                 * what a person does when they fill out an invoice
                 *
                 * If we can find the net total by subtracting our validated tax total from the gross total, we're done
                 * here and we need look no further
                 */

                decimal remainder = gross_total_value - calculated_tax_total;

                _logger.LogInformation("Searching for net total using remainder: {NetTotal}", CurrencyToString(remainder));

                CurrencyDiscoverResult temp = null;

                // The remainder must appear exactly: a tax of 15.00 from a gross of 120.00 needs
                // 105.00 on the page. temp is only a presence check.
                if (FindCurrencyDiscoverResultByValue(search_results, remainder, 0m, null, out temp))
                {
                  _logger.LogInformation("Found net total using remainder: {NetTotal}", CurrencyToString(remainder));

                  is_match_found = true;
                }
              }
            }
          }
        }

        if (is_match_found)
        {
          _logger.LogInformation("Found matching tax total");
        }

        return is_match_found;
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
        return false;
      }
    }

    /// <summary>
    /// Mirrors the tax search for the net total: the score is 2 when the retriever knows gross and
    /// tax, otherwise 1, and the gross is inferred from EnumerateGrossTotalMatches when unknown.
    /// The fallback scans amounts between the rate-implied net and the gross, highest first, and
    /// accepts one whose remainder appears as a tax within ±0.05. On failure net_total_match may
    /// hold the last amount examined.
    /// </summary>
    private bool FindInvoiceNetTotalInSearchResults(CurrencyDiscoverResult[] search_results, KfiFieldConfiguration field,
      DiscoveryProfileConfiguration discovery_profile, ValidationOptions validation_options,
      out CurrencyDiscoverResult net_total_match, out int score)
    {
      net_total_match = null;
      score = 1; // Base score

      if (search_results == null)
      {
        return false;
      }

      try
      {
        bool is_match_found = false;

        SortCurrencyDiscoverResults(search_results, false);

        decimal gross_total_value;
        bool gross_total_found = _associatedInvoiceTotalValueRetriever.TryGetValue(InvoiceItemTypes.GrossInvoiceTotal, out gross_total_value);

        decimal tax_total_value;
        bool tax_total_found = _associatedInvoiceTotalValueRetriever.TryGetValue(InvoiceItemTypes.TaxInvoiceTotal, out tax_total_value);

        // Net = gross − tax, e.g. 120.00 − 20.00 = 100.00, matched with no tolerance.
        if (gross_total_found && tax_total_found)
        {
          // Since we know the gross and tax total, we can calculate the net total and search for it
          score++;

          decimal calculated_net_total = gross_total_value - tax_total_value;

          _logger.LogInformation("Searching for net total calculated from gross and tax totals: {NetTotal}", CurrencyToString(calculated_net_total));

          is_match_found = FindCurrencyDiscoverResultByValue(search_results, calculated_net_total, 0m, null, out net_total_match);
        }
        else
        {
          if (!gross_total_found)
          {
            /*
             * Infer gross total from the highest value we've found in the invoice; if it validates as a proper
             * net or tax match then we can use the calculated tax and net totals to figure out the net total later
             */

            _logger.LogInformation("Gross total value not known, searching for match");

            // As in the tax search, the first candidate passing field validation supplies the
            // gross value, and an empty array ends in the catch below via ArgumentException.
            foreach (var result in EnumerateGrossTotalMatches(search_results, field, discovery_profile))
            {
              if (_validationUtil.ValidateSearchResult(result.gross_total_match, validation_options))
              {
                gross_total_value = result.gross_total_match.Value;

                gross_total_found = true;

                break;
              }
            }

            if (!gross_total_found)
            {
              _logger.LogWarning("Unable to resolve net total without knowing gross total");

              return false;
            }
          }

          // min and max start equal. max_net_total is then used as the lower bound of the scanned
          // range and temp_max_net_total, the gross, as its upper bound.
          decimal min_net_total = CalculateNetOnGrossTotal(gross_total_value, CurrentInvoiceItemTaxRate(discovery_profile));
          decimal max_net_total = min_net_total;
          decimal temp_max_net_total = gross_total_value;
          decimal calculated_net_total = 0m;

          // Match net totals within a range of expected values given the net and gross total we found
          // Start low, work up

          _logger.LogInformation("Searching for lowest possible net total: {NetTotal}", CurrencyToString(min_net_total));

          // First tries a near match to the implied net, e.g. 100.00 ± 0.05 for gross 120.00 at
          // 0.20; it is accepted without checking for a tax.
          is_match_found = FindCurrencyDiscoverResultByValue(search_results, min_net_total, 0.05m, null, out net_total_match);

          if (!is_match_found)
          {
            _logger.LogInformation("Searching for net total between {MinNetTotal} and {MaxNetTotal}",
              CurrencyToString(max_net_total), CurrencyToString(temp_max_net_total));

            // Every amount is considered, and the highest of them is tried first.
            for (int i = search_results.Length - 1; i >= 0 && !is_match_found; i--)
            {
              net_total_match = search_results[i];
              calculated_net_total = net_total_match.Value;

              _logger.LogInformation("Evaluating possible net total: {NetTotal}", CurrencyToString(calculated_net_total));

              // For gross 120.00 at 0.20 this admits 100.00 through 120.00. Unlike the tax search,
              // the remainder lookup below allows ±0.05, so a candidate of 104.99 is accepted if
              // 15.00 is present.
              if (calculated_net_total.IsBetween(max_net_total, temp_max_net_total))
              {
                /*
                 * A value for net we found in the invoice lies within the expected range. With this, we gain
                 * the deterministic ability to find the total we are looking for. This is important to emulate
                 * what a person does when they fill out an invoice
                 *
                 * If we can find the tax total by subtracting our validated net total from the gross total, we're done
                 * here and we need look no further
                 */

                decimal remainder = gross_total_value - calculated_net_total;

                _logger.LogInformation("Searching for tax total using remainder: {TaxTotal}", CurrencyToString(remainder));

                CurrencyDiscoverResult temp = null;

                if (FindCurrencyDiscoverResultByValue(search_results, remainder, 0.05m, null, out temp))
                {
                  _logger.LogInformation("Found tax total using remainder: {TaxTotal}", CurrencyToString(remainder));

                  is_match_found = true;
                }
              }
            }
          }
        }

        if (is_match_found)
        {
          _logger.LogInformation("Found matching net total");
        }

        return is_match_found;
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
        return false;
      }
    }

    /// <summary>
    /// An iterator, so nothing runs until the caller enumerates it; it may yield several gross
    /// candidates but at most one net or tax result. Amounts are found top-down with the profile's
    /// skip rules, and each becomes a CurrencyDiscoverResult whose Text passes through
    /// output_text_filter before the type-specific search.
    /// </summary>
    public IEnumerable<DiscoverResult> Detect(KfiFieldConfiguration field, DiscoveryProfileConfiguration discovery_profile,
      IOutputTextFilter output_text_filter, OcrLineList search_text_lines, ProfileMatchCount profile_match_count)
    {
      // Remove everything that's not a currency value

      var invoice_item_text_filter = new ReplaceRegexFilter(_regexUtil,
        CURRENCY_OUTPUT_REGEX.Split(new[] { "||" }, StringSplitOptions.None));

      // The skip pattern applies only when UseSkipRegex is set, and a missing SkipRegex becomes an
      // empty string.
      string skip_regex = discovery_profile.UseSkipRegex ?
        discovery_profile.SkipRegex ?? string.Empty : string.Empty;

      TextContainsSkipString skip_match = new TextContainsSkipString(_logger,
        discovery_profile.SkipWordsContaining, _placeholderReplacer);

      OcrRegexSearch regex_search = new OcrRegexSearch(_logger);

      IEnumerable<DiscoverResult> search_results = regex_search.FindMatches(
        search_text_lines, CURRENCY_FIND_REGEX, SearchDirections.Down,
        skip_regex, invoice_item_text_filter, skip_match);

      // Returning early also keeps an empty array away from EnumerateGrossTotalMatches, which
      // throws on one.
      if (!search_results.Any())
      {
        _logger.LogInformation("No currency matches found");
        yield break;
      }

      // This array is shared by all later steps, which reorder it in place; its objects are the
      // ones yielded and given scores.
      CurrencyDiscoverResult[] currency_matches = search_results
        .Select(CurrencyDiscoverResult.Create)
        .ToArray();

      ValidationOptions validation_options = _validationUtil.GetValidationOptionsFromFieldSettings(field,
        discovery_profile, _placeholderReplacer);

      foreach (var match in currency_matches)
      {
        // Only Text is rewritten here; the searches below compare Value.
        match.Text = output_text_filter.Filter(match.Text);
      }

      if (discovery_profile.DiscoveryInvoiceItemType == InvoiceItemTypes.GrossInvoiceTotal)
      {
        var possible_gross_totals = EnumerateGrossTotalMatches(currency_matches, field, discovery_profile);

        foreach (var item in possible_gross_totals)
        {
          // Every candidate that passes field validation is yielded, so the same gross value can
          // come back more than once, once for each validation type that confirmed it.
          if (_validationUtil.ValidateSearchResult(item.gross_total_match, validation_options))
          {
            CurrencyDiscoverResult best_gross_total_match = FindBestGrossTotalSearchResult(
              currency_matches, item.gross_total_match, item.tax_total_match, item.net_total_match);

            // The score from EnumerateGrossTotalMatches runs from 3 for the strongest confirmation
            // down to 1.
            best_gross_total_match.Score = item.score;

            yield return best_gross_total_match;
          }
        }
      }

      if (discovery_profile.DiscoveryInvoiceItemType == InvoiceItemTypes.NetInvoiceTotal)
      {
        _logger.LogInformation("Searching for invoice net total");

        CurrencyDiscoverResult net_total_match;
        int score;

        if (FindInvoiceNetTotalInSearchResults(currency_matches, field, discovery_profile,
          validation_options, out net_total_match, out score))
        {
          if (_validationUtil.ValidateSearchResult(net_total_match, validation_options))
          {
            // Replaces the matched object with the occurrence of the same value that has the
            // greatest Area.Bottom, so a total repeated on the page is reported at that
            // occurrence.
            CurrencyDiscoverResult best_net_total_match = GetBottomMostSearchResultWithCurrencyValue(net_total_match.Value, currency_matches);
            best_net_total_match.Score = score;

            yield return best_net_total_match;
          }
        }
      }

      else if (discovery_profile.DiscoveryInvoiceItemType == InvoiceItemTypes.TaxInvoiceTotal)
      {
        _logger.LogInformation("Searching for invoice tax total");

        CurrencyDiscoverResult tax_total_match;
        int score;

        if (FindInvoiceTaxTotalInSearchResults(currency_matches, field, discovery_profile,
          validation_options, out tax_total_match, out score))
        {
          if (_validationUtil.ValidateSearchResult(tax_total_match, validation_options))
          {
            CurrencyDiscoverResult best_tax_total_match = GetBottomMostSearchResultWithCurrencyValue(tax_total_match.Value, currency_matches);
            best_tax_total_match.Score = score;

            yield return best_tax_total_match;
          }
        }
      }

      yield break;
    }

    /// <summary>
    /// Lazily yields gross candidates, each with the net and tax that confirmed it and a score. The
    /// ArgumentException for null or empty input is raised on first enumeration, not at the call.
    /// Candidates are drawn from distinct values, largest first, while validation searches the full
    /// array with its duplicates.
    /// </summary>
    private IEnumerable<(CurrencyDiscoverResult gross_total_match, CurrencyDiscoverResult net_total_match, CurrencyDiscoverResult tax_total_match, int score)>
      EnumerateGrossTotalMatches(CurrencyDiscoverResult[] search_results, KfiFieldConfiguration field, DiscoveryProfileConfiguration discovery_profile)
    {
      if (search_results == null || !search_results.Any())
      {
        throw new ArgumentException("One or more search results are required for enumeration", nameof(search_results));
      }

      _logger.LogInformation("Searching for invoice gross total");

      // A shallow copy, so the deduplication and descending sort affect only this copy and leave
      // the caller's array order intact. The elements are the same objects as in search_results.
      CurrencyDiscoverResult[] sorted_invoice_total_search_matches = ((CurrencyDiscoverResult[])search_results.Clone());

      RemoveDuplicateCurrencyDiscoverResults(ref sorted_invoice_total_search_matches);
      SortCurrencyDiscoverResults(sorted_invoice_total_search_matches, sort_ascending: true);

      // With at most two distinct amounts, such as 20.00 and 120.00, the larger is taken as the
      // gross without validation, with no net or tax and a score of 3.
      if (sorted_invoice_total_search_matches.Length <= 2)
      {
        /*
         * There are only two values we were able to identify in the invoice. We can't say for sure which
         * is the net total and which is the tax total, so we can safely assume the highest value is the
         * gross total
         */

        var invoice_total_match = sorted_invoice_total_search_matches[0];

        _logger.LogInformation("Found only {Count} invoice total search results", sorted_invoice_total_search_matches.Length);
        _logger.LogInformation("Using highest invoice total search result as match. GrossTotal={GrossTotal}",
          CurrencyToString(invoice_total_match.Value));

        yield return (invoice_total_match, null, null, score: 3);
      }
      else
      {
        // With this preference only the single largest amount is tried, against the three exact
        // types, and it is yielded once for each type that confirms it, always with score 3; the
        // reverse net search is not used.
        if (discovery_profile.PreferLargestGrossTotalWithMatchingNetOrTaxTotal)
        {
          /*
           * The highest possible gross total is the user's preference
           */

          CurrencyDiscoverResult gross_total_match = sorted_invoice_total_search_matches.First();

          var validation_types = new[]
          {
            GrossTotalValidationTypes.ExactTaxTotalAndNetTotalMatch,
            GrossTotalValidationTypes.ExactTaxTotalMatchOnly,
            GrossTotalValidationTypes.ExactNetTotalMatchOnly,
          };

          _logger.LogInformation("Attempting to valid highest possible gross total: {GrossTotal}",
            CurrencyToString(gross_total_match.Value));

          foreach (var validation_type in validation_types)
          {
            if (IsInvoiceGrossTotalValid(gross_total_match, field, discovery_profile, search_results,
              validation_type, out CurrencyDiscoverResult tax_total_match, out CurrencyDiscoverResult net_total_match))
            {
              yield return (gross_total_match, net_total_match, tax_total_match, score: 3);
            }
          }
        }
        else
        {
          /*
           * Trust the order of precedence over the highest possible gross total
           */

          var validation_types = new[]
          {
            new { type = GrossTotalValidationTypes.ExactTaxTotalAndNetTotalMatch, score = 3 },
            new { type = GrossTotalValidationTypes.ExactTaxTotalMatchOnly, score = 2 },
            new { type = GrossTotalValidationTypes.ExactNetTotalMatchOnly, score = 2 },
            new { type = GrossTotalValidationTypes.TaxTotalAndNetTotalMatch, score = 1 },
          };

          // The three largest distinct amounts; this branch only runs with more than two, so there
          // are always three.
          var highest_gross_totals = sorted_invoice_total_search_matches.Take(3).ToArray();

          // Loops over types first, so every candidate confirmed by the strictest type is yielded
          // before any weaker confirmation; within a type, the larger amount comes first.
          foreach (var item in validation_types)
          {
            var validation_type = item.type;
            var score = item.score;

            foreach (var gross_total_match in highest_gross_totals)
            {
              _logger.LogInformation("Attempting to valid possible gross total: {GrossTotal}",
                CurrencyToString(gross_total_match.Value));

              if (IsInvoiceGrossTotalValid(gross_total_match, field, discovery_profile, search_results,
                validation_type, out CurrencyDiscoverResult tax_total_match, out CurrencyDiscoverResult net_total_match))
              {
                yield return (gross_total_match, net_total_match, tax_total_match, score);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Chooses which occurrence of the gross value to report: the one nearest the bottom-most tax
    /// and/or net occurrences when those exist, otherwise the bottom-most gross occurrence. On an
    /// exception it logs and returns whichever match it held at that point.
    /// </summary>
    private CurrencyDiscoverResult FindBestGrossTotalSearchResult(CurrencyDiscoverResult[] search_results,
      CurrencyDiscoverResult gross_total_match, CurrencyDiscoverResult tax_total_match, CurrencyDiscoverResult net_total_match)
    {
      try
      {
        // (0,0) serves as "no anchor"; a computed centre exactly at the origin would also fall
        // through to the bottom-most choice.
        Point target_point = new Point(0, 0);

        if (tax_total_match != null)
        {
          _logger.LogInformation("Finding bottom most tax total match: {TaxTotal}", CurrencyToString(tax_total_match.Value));

          tax_total_match = GetBottomMostSearchResultWithCurrencyValue(tax_total_match.Value, search_results);

          _logger.LogInformation("Bottom most match found at word: {WordIndex}", tax_total_match.FoundAtWord);

          target_point = tax_total_match.Area.Center();
        }

        if (net_total_match != null)
        {
          _logger.LogInformation("Finding bottom most net total match: {NetTotal}", CurrencyToString(net_total_match.Value));

          net_total_match = GetBottomMostSearchResultWithCurrencyValue(net_total_match.Value, search_results);

          _logger.LogInformation("Bottom most match found at word: {WordIndex}", net_total_match.FoundAtWord);

          // When only one of tax and net is present, its centre is the target; when both are
          // present, the average below replaces the net centre set here.
          target_point = net_total_match.Area.Center();
        }

        if (tax_total_match != null && net_total_match != null)
        {
          // Integer midpoint of the two centres: (400,700) and (420,650) give (410,675).
          target_point.X = Math.Abs((tax_total_match.Area.Center().X + net_total_match.Area.Center().X) / 2);
          target_point.Y = Math.Abs((tax_total_match.Area.Center().Y + net_total_match.Area.Center().Y) / 2);
        }

        if (target_point != Point.Empty)
        {
          _logger.LogInformation("Finding closest gross total match: {GrossTotal}", CurrencyToString(gross_total_match.Value));
          _logger.LogDebug("Calculated target point: {X},{Y}", target_point.X, target_point.Y);

          for (int i = 0; i < search_results.Length; i++)
          {
            CurrencyDiscoverResult item = search_results[i];

            // Only occurrences with exactly the gross value compete. Each strictly closer one by
            // DistanceTo replaces the current pick, so ties keep the earlier pick.
            if (item.Value == gross_total_match.Value)
            {
              double distance_to_current_gross_total_match = Math.Abs(gross_total_match.Area.Center().DistanceTo(target_point));
              double distance_to_current_search_item = Math.Abs(item.Area.Center().DistanceTo(target_point));

              if (distance_to_current_search_item < distance_to_current_gross_total_match)
              {
                _logger.LogInformation("Found closer match at word: {WordIndex}", item.FoundAtWord);

                gross_total_match = item;
              }
            }
          }
        }
        else
        {
          _logger.LogInformation("Finding bottom most gross total match: {GrossTotal}", CurrencyToString(gross_total_match.Value));

          // With no anchor, as in the case of at most two amounts where no net or tax is supplied,
          // the occurrence with the largest Area.Bottom is used.
          gross_total_match = GetBottomMostSearchResultWithCurrencyValue(gross_total_match.Value, search_results);

          _logger.LogInformation("Bottom most match found at word: {WordIndex}", gross_total_match.FoundAtWord);
        }
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
      }

      return gross_total_match;
    }
  }
}
