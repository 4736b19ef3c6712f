using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics;

/// <summary>
/// Represents a PDF code 32 barcode class.
/// </summary>
public class PdfCode32Barcode : PdfCode39Barcode
{
    private readonly string userDataList = "0123456789BCDFGHJKLMNPQRSTUVWXYZ";

    /// <summary>
    /// Initializes a new instance of the PdfCode32Barcode class.
    /// </summary>
    public PdfCode32Barcode() { }

    /// <summary>
    /// Initializes a new instance of the PdfCode32Barcode class.
    /// </summary>
    /// <param name="data">The data to be encoded.</param>
    public PdfCode32Barcode(string data)
    {
        Data = data;
    }

    /// <summary>
    /// Simplifies initialization of the start/stop symbols, allowed characters
    /// and wide-to-narrow ratio for the object.
    /// Allows initializing tables of width codes needed to encode all
    /// allowable characters and required length property.
    /// </summary>
    protected override void Initialize()
    {
        startSymbol = '*';
        stopSymbol = '*';
        wideToNarrowRatio = 3D;
        allowedSymbols = "0123456789";
        // Exactly eight digits are allowed, because GetCheckSumSymbols reads data[0] to data[7]
        // directly.
        requiredLength = [8];
        showCheckSum = true;
        symbolPatterns['0'] = new RegistrySettings('0', 0, [1, 1, 1, 3, 3, 1, 3, 1, 1]);
        symbolPatterns['1'] = new RegistrySettings('1', 1, [3, 1, 1, 3, 1, 1, 1, 1, 3]);
        symbolPatterns['2'] = new RegistrySettings('2', 2, [1, 1, 3, 3, 1, 1, 1, 1, 3]);
        symbolPatterns['3'] = new RegistrySettings('3', 3, [3, 1, 3, 3, 1, 1, 1, 1, 1]);
        symbolPatterns['4'] = new RegistrySettings('4', 4, [1, 1, 1, 3, 3, 1, 1, 1, 3]);
        symbolPatterns['5'] = new RegistrySettings('5', 5, [3, 1, 1, 3, 3, 1, 1, 1, 1]);
        symbolPatterns['6'] = new RegistrySettings('6', 6, [1, 1, 3, 3, 3, 1, 1, 1, 1]);
        symbolPatterns['7'] = new RegistrySettings('7', 7, [1, 1, 1, 3, 1, 1, 3, 1, 3]);
        symbolPatterns['8'] = new RegistrySettings('8', 8, [3, 1, 1, 3, 1, 1, 3, 1, 1]);
        symbolPatterns['9'] = new RegistrySettings('9', 9, [1, 1, 3, 3, 1, 1, 3, 1, 1]);
        // The letter entries carry their base-32 value, 10..31, not their position in the
        // alphabet.
        symbolPatterns['B'] = new RegistrySettings('B', 10, [1, 1, 3, 1, 1, 3, 1, 1, 3]);
        symbolPatterns['C'] = new RegistrySettings('C', 11, [3, 1, 3, 1, 1, 3, 1, 1, 1]);
        symbolPatterns['D'] = new RegistrySettings('D', 12, [1, 1, 1, 1, 3, 3, 1, 1, 3]);
        symbolPatterns['F'] = new RegistrySettings('F', 13, [1, 1, 3, 1, 3, 3, 1, 1, 1]);
        symbolPatterns['G'] = new RegistrySettings('G', 14, [1, 1, 1, 1, 1, 3, 3, 1, 3]);
        symbolPatterns['H'] = new RegistrySettings('H', 15, [3, 1, 1, 1, 1, 3, 3, 1, 1]);
        symbolPatterns['J'] = new RegistrySettings('J', 16, [1, 1, 1, 1, 3, 3, 3, 1, 1]);
        symbolPatterns['K'] = new RegistrySettings('K', 17, [3, 1, 1, 1, 1, 1, 1, 3, 3]);
        symbolPatterns['L'] = new RegistrySettings('L', 18, [1, 1, 3, 1, 1, 1, 1, 3, 3]);
        symbolPatterns['M'] = new RegistrySettings('M', 19, [3, 1, 3, 1, 1, 1, 1, 3, 1]);
        symbolPatterns['N'] = new RegistrySettings('N', 20, [1, 1, 1, 1, 3, 1, 1, 3, 3]);
        symbolPatterns['P'] = new RegistrySettings('P', 21, [1, 1, 3, 1, 3, 1, 1, 3, 1]);
        symbolPatterns['Q'] = new RegistrySettings('Q', 22, [1, 1, 1, 1, 1, 1, 3, 3, 3]);
        symbolPatterns['R'] = new RegistrySettings('R', 23, [3, 1, 1, 1, 1, 1, 3, 3, 1]);
        symbolPatterns['S'] = new RegistrySettings('S', 24, [1, 1, 3, 1, 1, 1, 3, 3, 1]);
        symbolPatterns['T'] = new RegistrySettings('T', 25, [1, 1, 1, 1, 3, 1, 3, 3, 1]);
        symbolPatterns['U'] = new RegistrySettings('U', 26, [3, 3, 1, 1, 1, 1, 1, 1, 3]);
        symbolPatterns['V'] = new RegistrySettings('V', 27, [1, 3, 3, 1, 1, 1, 1, 1, 3]);
        symbolPatterns['W'] = new RegistrySettings('W', 28, [3, 3, 3, 1, 1, 1, 1, 1, 1]);
        symbolPatterns['X'] = new RegistrySettings('X', 29, [1, 3, 1, 1, 3, 1, 1, 1, 3]);
        symbolPatterns['Y'] = new RegistrySettings('Y', 30, [3, 3, 1, 1, 3, 1, 1, 1, 1]);
        symbolPatterns['Z'] = new RegistrySettings('Z', 31, [1, 3, 3, 1, 3, 1, 1, 1, 1]);
        // '*' is both start and stop here, so it is set up only once.
        symbolPatterns['*'] = new RegistrySettings('*', 0, [1, 3, 1, 1, 3, 1, 3, 1, 1]);
    }

    /// <summary>
    /// Generates checkSum symbol based on current barcode data.
    /// </summary>
    /// <returns>CheckSum symbol.</returns>
    protected internal override char[] GetCheckSumSymbols()
    {
        // Subtracting 48 turns an ASCII digit into its number. Digits in odd positions count once,
        // and those in even positions are doubled.
        int v1 = data[0] - 48;
        int v2 = 2 * (data[1] - 48);
        int v3 = data[2] - 48;
        int v4 = 2 * (data[3] - 48);
        int v5 = data[4] - 48;
        int v6 = 2 * (data[5] - 48);
        int v7 = data[6] - 48;
        int v8 = 2 * (data[7] - 48);

        // A doubled digit adds the sum of its own digits, for example 2*7=14 adds 1+4=5.
        int t1 = (v2 / 10) + (v4 / 10) + (v6 / 10) + (v8 / 10) + (v2 % 10) + (v4 % 10) + (v6 % 10) + (v8 % 10);
        int t2 = v1 + v3 + v5 + v7;
        // Worked example for 12345678: the doubled digits give 4, 8, 12 and 16, so t1 = 4+8+3+7 =
        // 22. The single digits give t2 = 1+3+5+7 = 16. The check digit is (22+16) % 10 = 8.
        int chk = (t1 + t2) % 10;

        return [(char)(chk + 48)];
    }

    /// <summary>
    /// Generates symbol string, which represents barcode on the drawing canvas
    /// (includes start/stop symbols, data and checkSum symbols).
    /// </summary>
    /// <returns>Text string representing astual drawn barcode.</returns>
    protected override string GetBarcodeSymbols()
    {
        string start = (startSymbol == (char)0 || showStartStopCharacters == false) == true ? "" : new string(startSymbol, 1);
        string stop = (stopSymbol == (char)0 || showStartStopCharacters == false) == true ? "" : new string(stopSymbol, 1);

        char[] chkSymbols = null;
        string chkStr = "";
        chkSymbols = GetCheckSumSymbols();
        if (chkSymbols != null)
        {
            for (int i = 0; i < chkSymbols.Length; i++)
                chkStr += chkSymbols[i];
        }

        // The nine digits, data plus check digit, are turned into base 32 as one number and are
        // not encoded digit by digit.
        return start + GetDataToEncode(data + chkStr) + stop;
    }

    /// <summary>
    /// Generates extended data to encode based on current barcode data.
    /// </summary>
    /// <returns>Extended data to encode.</returns>
    protected override string GetDataToEncode(string originalData)
    {
        var chars = new System.Text.StringBuilder();
        // Nine decimal digits always fit in an int, so int.Parse cannot overflow at the required
        // length.
        int num = int.Parse(originalData);
        // Digits are produced from least to most significant, so each one is inserted at the
        // front. For example, 40 is 1*32+8 and gives "000018".
        for (int i = 0; i < 6; i++)
        {
            int n = num % 32;
            num /= 32;
            chars = chars.Insert(0, userDataList[n].ToString());
        }
        // Exactly six symbols are always produced, padded with "0" in front. Input that is all
        // zeros gives "000000".
        return chars.ToString();
    }

    /// <summary>
    /// Gets a text for barcode label.
    /// </summary>
    /// <returns>Text for barcode label.</returns>
    protected override string GetBarcodeText()
    {
        // The label adds a leading "A" to the text the base produces. This "A" only appears in the
        // label and is never part of the encoded bars.
        return "A" + base.GetBarcodeText();
    }
}
