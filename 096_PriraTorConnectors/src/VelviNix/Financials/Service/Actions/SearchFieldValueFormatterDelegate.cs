/*
 * Formats a search field value given the field name and raw value.
 */
namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions;

public delegate string SearchFieldValueFormatterDelegate(string name, string value);
