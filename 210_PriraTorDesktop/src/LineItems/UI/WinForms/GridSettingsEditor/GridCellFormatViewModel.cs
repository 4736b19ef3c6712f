/*
 * Holds an editable form of a grid cell format: the format type, a validation regex and, for
 * currency, the number of decimal places. The ICellFormat constructor copies these from an
 * existing format, and ToICellFormat builds one back, using shared instances for the types that
 * take no parameters.
 */
using PriraTor.Configuration.Models;
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor {

  public class GridCellFormatViewModel {

    public required CellFormatTypes CellFormatType { get; set; }

    public required string ValidationRegex { get; set; }

    public int DecimalPlaces { get; set; }

    public GridCellFormatViewModel() {
    }


    [SetsRequiredMembers]
    public GridCellFormatViewModel(ICellFormat format) {
      this.CellFormatType = format.DataType;
      this.ValidationRegex = format.ValidationRegex;
      // Only a currency format supplies DecimalPlaces; for any other format it stays 0.
      if(format is CurrencyCellFormat currency_format) {
        this.DecimalPlaces = currency_format.DecimalPlaces;
      }
    }


    public ICellFormat ToICellFormat() {
      ICellFormat format;
      switch (CellFormatType) {
        case CellFormatTypes.Text:
          format = AnyCellFormat.SharedInstance;
          break;
        case CellFormatTypes.RegEx:
          format = new CustomCellFormat(ValidationRegex);
          break;
        case CellFormatTypes.Integer:
          format = IntegerCellFormat.SharedInstance;
          break;
        case CellFormatTypes.Currency:
          format = new CurrencyCellFormat(DecimalPlaces);
          break;
        case CellFormatTypes.Decimal:
          format = DecimalCellFormat.SharedInstance;
          break;
        case CellFormatTypes.Date:
          format = DateCellFormat.SharedInstance;
          break;
        // Unknown types fall back to AnyCellFormat, the same as Text.
        default:
          format = AnyCellFormat.SharedInstance;
          break;
      }
      return format;
    }


    public GridCellFormatViewModel DeepClone() {
      // A memberwise copy is enough here, because every member is a value type or an immutable
      // string.
      return (GridCellFormatViewModel)this.MemberwiseClone();
    }

  }

}
