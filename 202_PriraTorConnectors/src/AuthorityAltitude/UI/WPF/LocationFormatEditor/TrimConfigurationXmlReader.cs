/*
 * Parses XML from a stream and turns each NARContact element whose TRIMLocationType matches the
 * requested location type into a sequence of target-name and expression pairs. For each match it
 * yields IDNUMBER and TITLE built from the PrimaryKey and TRIMLocationNameField values, then one
 * pair per FieldMappings child, then a closing TYPE pair. Target names go through MapTrimFieldName
 * and every bracketed source name through MapAuthorityFieldName; unknown names are upper-cased or
 * kept as they are. ReadLocationFields is an iterator, so nothing is read from the stream until
 * enumeration begins.
 */
using System;
using System.Collections.Generic;
using PriraTor.Connectors.AuthorityAltitude.Actions.NameAddress;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.LocationFormatEditor;

internal sealed class TrimConfigurationXmlReader
{
  private readonly Stream _stream;

  public TrimConfigurationXmlReader(Stream stream)
  {
    _stream = stream;
  }

  /// <summary>
  /// An unsupported location type throws ArgumentException only when enumeration starts, and only
  /// after the XML has been parsed; every matching contact adds its own run of pairs.
  /// </summary>
  public IEnumerable<LocationFieldConfiguration> ReadLocationFields(ContentManagerLocationTypes location_type)
  {
    var doc = new XmlDocument();
    doc.Load(_stream);

    string location_type_name = GetLocationTypeName(location_type);

    XmlNodeList contacts = doc.GetElementsByTagName("NARContact");
    foreach (XmlNode contact in contacts)
    {
      XmlAttribute? type_value = contact.Attributes!.GetNamedItem("TRIMLocationType") as XmlAttribute;
      // Case-insensitive, so "Person" and "PERSON" both match; a contact without the attribute
      // yields null, which never equals the name, so it is skipped.
      if (!String.Equals(type_value?.Value, location_type_name, StringComparison.CurrentCultureIgnoreCase))
      {
        continue;
      }

      string primary_key = GetSingleNodeValue(contact, "PrimaryKey");
      // A PrimaryKey of "nar_num" becomes "[Id]"; a missing PrimaryKey gives an empty string and
      // so "[]".
      yield return new LocationFieldConfiguration("IDNUMBER", $"[{MapAuthorityFieldName(primary_key)}]");

      string tls_field = GetSingleNodeValue(contact, "TRIMLocationNameField");
      yield return new LocationFieldConfiguration("TITLE", $"[{MapAuthorityFieldName(tls_field)}]");

      // A matching contact without a FieldMappings child leaves this null, and reading ChildNodes
      // then throws NullReferenceException.
      XmlNode field_mapping = contact.SelectSingleNode("FieldMappings")!;
      foreach (XmlNode field in field_mapping.ChildNodes)
      {
        string trim_field_raw = GetSingleNodeValue(field, "TRIMField");
        // "First Names" becomes "GIVENNAMES"; a name absent from the table, such as "Notes",
        // becomes "NOTES".
        string trim_field = MapTrimFieldName(trim_field_raw);

        string authority_field = GetSingleNodeValue(field, "AuthorityField");
        // The lookbehind and lookahead match only the lazy text between "[" and "]", so brackets
        // and text outside them are kept: "[nam_gv1] [nam_fam]" becomes "[GivenName1]
        // [FamilyName]".
        string authority_field_value = Regex.Replace(authority_field, "(?<=\\[).+?(?=\\])", match => MapAuthorityFieldName(match.Value));
        yield return new LocationFieldConfiguration(trim_field, authority_field_value);
      }

      yield return new LocationFieldConfiguration("TYPE", ContentManagerLocationTypeNames.GetName(location_type));
    }
  }

  /// <summary>
  /// Returns the spellings compared against the TRIMLocationType attribute; only Person and
  /// Organisation are supported.
  /// </summary>
  private static string GetLocationTypeName(ContentManagerLocationTypes location_type)
  {
    return location_type switch
    {
      ContentManagerLocationTypes.Person => "person",
      ContentManagerLocationTypes.Organisation => "organization",
      _ => throw new ArgumentException($"Location type {location_type} is not supported", nameof(location_type)),
    };
  }

  private static string GetSingleNodeValue(XmlNode parent_node, string node_name)
  {
    // A missing child gives an empty string rather than null, so callers always get text to
    // format.
    return parent_node.SelectSingleNode(node_name)?.InnerText ?? String.Empty;
  }

  /// <summary>
  /// Exact, case-sensitive lookup; any other name is upper-cased with the current culture.
  /// </summary>
  private static string MapTrimFieldName(string field_name)
  {
    return field_name switch
    {
      "EmailAddress" => "EMAILADDRESS",
      "Home Address" => "STREETADDRESS",
      "City" => "CITY",
      "State" => "STATE",
      "Postcode" => "POSTCODE",
      "Country" => "COUNTRY",
      "Region" => "REGION",
      "Internal" => "INTERNAL",
      "IdNumber" => "IDNUMBER",
      "Title" => "HONORIFIC",
      "Initials" => "INITIALS",
      "First Names" => "GIVENNAMES",
      "Surname" => "SURNAME",
      "Business Phone" => "BUSINESSPHONE",
      "Mobile Phone" => "MOBILE",
      "Home Phone" => "HOMEPHONE",
      "Fax" => "FAX",
      "Date Of Birth" => "DOB",
      "Sex Description" => "GENDER",
      "Organization Name" => "COMPANYNAME",
      _ => field_name.ToUpper(),
    };
  }

  /// <summary>
  /// Exact, case-sensitive lookup; names not in the table, including ones already mapped such as
  /// "Id", pass through unchanged.
  /// </summary>
  private static string MapAuthorityFieldName(string field_name)
  {
    return field_name switch
    {
      "bus_fax" => "FaxPhone",
      "bus_phn" => "BusinessPhone",
      "cmp_nme" => "OrganisationName",
      "dte_brt" => "DateOfBirth",
      "eml_add" => "EmailAddress",
      "hme_ph1" => "HomePhone1",
      "mob_phn" => "MobilePhone",
      "nam_fam" => "FamilyName",
      "nam_gv1" => "GivenName1",
      "nam_gv2" => "GivenName2",
      "nam_ttl" => "FullName.Name",
      "nar_num" => "Id",
      "res_ad1" => "FormatAddress1",
      "res_ad2" => "FormatAddress2",
      "res_ad3" => "FormatAddress3",
      "sex_dsc" => "Gender",
      "ttl_des" => "Title",
      _ => field_name
    };
  }
}
