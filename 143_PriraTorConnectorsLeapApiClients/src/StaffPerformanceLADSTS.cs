/*
 * Staff performance snapshot that sets actual figures beside budget figures for today, the week
 * and the month, for both hours and ex-tax amounts. Every value is a double? under a PascalCase
 * key.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class StaffPerformanceLADSTS
{
    /// <summary>
    /// Actual values cover three periods, today, week and month, first as hours and then as ex-tax
    /// amounts.
    /// </summary>
    [DataMember(Name = "HoursToday", EmitDefaultValue = false)]
    public double? HoursToday { get; set; }

    [DataMember(Name = "HoursWeek", EmitDefaultValue = false)]
    public double? HoursWeek { get; set; }

    [DataMember(Name = "HoursMonth", EmitDefaultValue = false)]
    public double? HoursMonth { get; set; }

    [DataMember(Name = "AmountExTaxToday", EmitDefaultValue = false)]
    public double? AmountExTaxToday { get; set; }

    [DataMember(Name = "AmountExTaxWeek", EmitDefaultValue = false)]
    public double? AmountExTaxWeek { get; set; }

    [DataMember(Name = "AmountExTaxMonth", EmitDefaultValue = false)]
    public double? AmountExTaxMonth { get; set; }

    /// <summary>
    /// Budget values repeat the same today, week and month periods.
    /// </summary>
    [DataMember(Name = "BudgetHoursToday", EmitDefaultValue = false)]
    public double? BudgetHoursToday { get; set; }

    [DataMember(Name = "BudgetHoursWeek", EmitDefaultValue = false)]
    public double? BudgetHoursWeek { get; set; }

    [DataMember(Name = "BudgetHoursMonth", EmitDefaultValue = false)]
    public double? BudgetHoursMonth { get; set; }

    /// <summary>
    /// The WeekTotal and MonthTotal members are values separate from BudgetHoursWeek and
    /// BudgetHoursMonth; this class does not compute either one from the other.
    /// </summary>
    [DataMember(Name = "BudgetHoursWeekTotal", EmitDefaultValue = false)]
    public double? BudgetHoursWeekTotal { get; set; }

    [DataMember(Name = "BudgetHoursMonthTotal", EmitDefaultValue = false)]
    public double? BudgetHoursMonthTotal { get; set; }

    [DataMember(Name = "BudgetAmountExTaxToday", EmitDefaultValue = false)]
    public double? BudgetAmountExTaxToday { get; set; }

    [DataMember(Name = "BudgetAmountExTaxWeek", EmitDefaultValue = false)]
    public double? BudgetAmountExTaxWeek { get; set; }

    [DataMember(Name = "BudgetAmountExTaxMonth", EmitDefaultValue = false)]
    public double? BudgetAmountExTaxMonth { get; set; }

    /// <summary>
    /// The ex-tax budget follows the same split as hours: values per period plus separate week and
    /// month totals.
    /// </summary>
    [DataMember(Name = "BudgetAmountExTaxWeekTotal", EmitDefaultValue = false)]
    public double? BudgetAmountExTaxWeekTotal { get; set; }

    [DataMember(Name = "BudgetAmountExTaxMonthTotal", EmitDefaultValue = false)]
    public double? BudgetAmountExTaxMonthTotal { get; set; }
}
