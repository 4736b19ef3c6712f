/*
 * Wraps an ASN.1 IA5String: each constructor settles the text and then DerEncode builds the stored
 * encoding, whose size GetDerLength reports.
 */
namespace Mivoza.Pdf.NetStandard
{
  using System;
  using System.Text;
  using Mivoza.Pdf.DigitalSignatures.Asn1;

  /// <summary>
  /// Represents ASN.1 encoded IA5String object.
  /// </summary>
  class Asn1IA5String : Asn1Object
  {
    private String value;

    internal Asn1IA5String(String value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value cannot be null.");
      }

      this.tag = Asn1Tag.IA5String;
      this.value = value;
      this.DerEncode();
    }

    internal Asn1IA5String(byte[] value) 
    {
      this.tag = Asn1Tag.IA5String;

      // Null or empty bytes both give an empty string, which encodes as the tag followed by the
      // length bytes for zero.
      if (value == null || value.Length == 0)
      {
        this.value = "";
      }
      else
      {
        // Encoding.ASCII turns bytes above 0x7F into '?', so such bytes do not survive a decode
        // and re-encode.
        this.value = Encoding.ASCII.GetString(value);
      }

      this.DerEncode();
    }

    public String Value
    {
      get { return this.value; }
    }

    protected override void DerEncode()
    {
      var valueBytes = Encoding.ASCII.GetBytes(this.value);
      // With a one-byte length prefix, "Hi" gives 1 tag byte + 1 length byte + 2 content bytes =
      // 4.
      int iLength = 1 + valueBytes.Length;
      var lengthBytes = this.GetLengthBytes(valueBytes.Length);
      iLength += lengthBytes.Length;

      this.derEncoded = new byte[iLength];
      this.derEncoded[0] = (byte)this.tag;

      Array.Copy(lengthBytes, 0, this.derEncoded, 1, lengthBytes.Length);
      Array.Copy(valueBytes, 0, this.derEncoded, 1 + lengthBytes.Length, valueBytes.Length);
      this.isObjectEncoded = true;
    }

    internal override int GetDerLength()
    {
      return this.derEncoded.Length;
    }

    public virtual String ToValueString()
    {
      return this.value;
    }
  }
}
