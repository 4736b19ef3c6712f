/*
 * Checks password handling in both directions. PDFsharp encrypts files with RC4 128-bit or
 * AES-256. The document class must open such a file when only an owner password is set, and refuse
 * it with InvalidPasswordException when a user password is set. PdfFixedDocument must open that
 * second file with the right user password and reject a wrong one. A document saved here with
 * PdfSecurityOptions must also be refused without a password and keep its text out of the raw
 * bytes. It must then open in PdfPig with the user password and in PdfFixedDocument with the owner
 * password.
 */
using System.Drawing;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Pdf;
using PriraTor.Pdf.Text;
using PriraTor.Pdf.Toolkits.Mivoza;
using PdfFont = PriraTor.Pdf.Text.PdfFont;

namespace Pdf.Tests.PdfToolkits;

public class PdfDocumentSecurityTests
{
    private sealed class TempPaths : ITempFilePathGenerator
    {
        public string Generate(string extension) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
    }

    private static PdfDocument CreateDocument(string text)
    {
        // Makes a PDF 1.7 document with one US Letter page given in inches, and centres the text
        // on it as a watermark so it can be read back as a word.
        var document = PdfDocument.Create(NullLogger.Instance, PdfVersions.Version17, new TempPaths());
        var page = document.Pages.Add(new CreatePageOptions { Size = new PriraTor.Pdf.PdfSize { Width = 8.5, Height = 11 }, Units = PdfUnits.Inches });
        page.AddWatermark(new PdfWatermark
        {
            Text = text,
            Font = new PdfFont { Name = "Helvetica", Size = 24 },
            ForegroundColour = Color.Black,
            HorizontalAlignment = PdfStringHorizontalAlignment.Center,
            VerticalAlignment = PdfStringVerticalAlignment.Middle,
        });
        return document;
    }

    private static byte[] Save(PdfDocument document, PdfSecurityOptions? options = null)
    {
        using var stream = new MemoryStream();
        // The plain copy passes no options; the encrypted copy passes the security options through
        // unchanged.
        document.Save(stream, options);
        return stream.ToArray();
    }

    // Encrypts a plain PDF with PDFsharp, as another program would.
    private static byte[] EncryptWithPdfSharp(byte[] plain, string encryption, string userPassword, string ownerPassword)
    {
        // The file is opened in Modify mode so its security settings can be changed and the file
        // saved again.
        using var document = PdfSharp.Pdf.IO.PdfReader.Open(new MemoryStream(plain), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Modify);
        var handler = document.SecurityHandler;
        // Only the exact name RC4-128 selects V2 with 128 bits. Every other name, AES-256
        // included, takes SetEncryptionToV5.
        if (encryption == "RC4-128")
            handler.SetEncryptionToV2With128Bits();
        else
            handler.SetEncryptionToV5();
        // An empty user password is left unset, which gives a file that opens without a password
        // but still carries an owner password.
        if (userPassword.Length > 0)
            document.SecuritySettings.UserPassword = userPassword;
        document.SecuritySettings.OwnerPassword = ownerPassword;
        using var output = new MemoryStream();
        document.Save(output);
        return output.ToArray();
    }

    [Theory]
    [InlineData("RC4-128")]
    [InlineData("AES-256")]
    public void An_encrypted_pdf_opens_with_its_password_and_is_refused_without_it(string encryption)
    {
        byte[] plain = Save(CreateDocument("Confidential"));

        // With no user password, the document class must open the file and read the text without
        // being given one.
        byte[] ownerOnly = EncryptWithPdfSharp(plain, encryption, "", "owner-secret");
        var opened = PdfDocument.FromStream(NullLogger.Instance, new MemoryStream(ownerOnly), new TempPaths());
        Assert.Contains("Confidential", opened.Pages[0].ExtractText().Select(w => w.Text));

        byte[] withUser = EncryptWithPdfSharp(plain, encryption, "user-secret", "owner-secret");
        // FromStream takes no password, so a file that needs a user password is refused.
        Assert.Throws<InvalidPasswordException>(() => PdfDocument.FromStream(NullLogger.Instance, new MemoryStream(withUser), new TempPaths()));
        var unlocked = new Mivoza.Pdf.PdfFixedDocument(new MemoryStream(withUser), "user-secret");
        Assert.Single(unlocked.Pages);
        // A wrong password throws PdfFixedDocument's own exception type, not
        // InvalidPasswordException.
        Assert.Throws<Mivoza.Pdf.Core.Exceptions.PdfInvalidPasswordException>(() => new Mivoza.Pdf.PdfFixedDocument(new MemoryStream(withUser), "wrong"));
    }

    [Fact]
    public void A_document_saved_with_encryption_reopens_only_with_its_password()
    {
        byte[] encrypted = Save(CreateDocument("Payroll"), new PdfSecurityOptions { OwnerPassword = "owner-secret", UserPassword = "user-secret" });

        Assert.Throws<InvalidPasswordException>(() => PdfDocument.FromStream(NullLogger.Instance, new MemoryStream(encrypted), new TempPaths()));
        // Latin-1 maps each byte to exactly one character, so the plain word must not appear
        // anywhere in the encrypted bytes.
        Assert.DoesNotContain("Payroll", System.Text.Encoding.Latin1.GetString(encrypted));
        // One reader is given the user password and the other the owner password, so both
        // passwords are shown to open the file.
        using var reader = UglyToad.PdfPig.PdfDocument.Open(encrypted, new UglyToad.PdfPig.ParsingOptions { Password = "user-secret" });
        Assert.Contains("Payroll", reader.GetPage(1).GetWords().Select(w => w.Text));
        Assert.Single(new Mivoza.Pdf.PdfFixedDocument(new MemoryStream(encrypted), "owner-secret").Pages);
    }
}
