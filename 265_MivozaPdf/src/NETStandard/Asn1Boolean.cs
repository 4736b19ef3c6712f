/*
 * Wraps an ASN.1 BOOLEAN and builds its three-byte encoding (tag, length 1, one content byte) in
 * each constructor, so GetDerLength can return a fixed 3.
 */
namespace Mivoza.Pdf.NetStandard
{
  using System;
  using Mivoza.Pdf.DigitalSignatures.Asn1;

  class Asn1Boolean : Asn1Object
  {
    private bool value;

    internal Asn1Boolean(bool value) 
    {
      this.tag = Asn1Tag.Boolean;
      this.value = value;
      this.derEncoded = new byte[] { (byte)this.tag, 1, value ? (byte)0xFF : (byte)0x00 };
      this.isObjectEncoded = true;
    }

    internal Asn1Boolean(byte[] value)
    {
      this.tag = Asn1Tag.Boolean;
      // Only a first content byte of exactly 0xFF reads as true; null, empty, 0x00 or any other
      // byte gives false, and the stored encoding always holds 0xFF or 0x00.
      this.value = value != null && value.Length > 0 && value[0] == 0xFF;
      this.derEncoded = new byte[] { (byte)this.tag, 1, (this.value ? (byte)0xFF : (byte)0x00) };
      this.isObjectEncoded = true;
    }

    public bool Value
    {
      get { return this.value; }
    }

    internal override int GetDerLength()
    {
      return 3; // Tag + length + contents.
    }

    public virtual string ToValueString()
    {
      return this.value.ToString();
    }
  }
}
