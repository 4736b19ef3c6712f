/*
 * Holds a tenant id and display name and converts between them and the "name || guid" text stored
 * in the Tenant connection setting.
 */
using System;

namespace PriraTor.Connectors.Xero;

public class TenantNameAndId
{
    private const string DELIMITER = " || ";

    public Guid Id { get; set; }
    public string Name { get; set; }

    /// <summary>
    /// Splits at the last delimiter, so "A || B || guid" gives Name "A || B". Input without a
    /// delimiter is parsed whole as the id and leaves Name null. Null or empty input returns null,
    /// and a bad guid throws FormatException.
    /// </summary>
    public static TenantNameAndId ParseOrNull( string input )
    {
        if ( !string.IsNullOrEmpty( input ) )
        {
            var index = input.LastIndexOf( DELIMITER );
            if ( index > -1 )
            {
                var name = input.Substring( 0, index );
                var id   = input.Substring( index + DELIMITER.Length );

                return new TenantNameAndId
                       {
                           Id   = Guid.Parse( id ),
                           Name = name
                       };
            }
            else
            {
                return new TenantNameAndId
                       {
                           Id  = Guid.Parse( input )
                       };
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the D format so the output parses back. A null Name yields " || guid", which parses
    /// back with an empty name.
    /// </summary>
    public override string ToString()
    {
        return $"{Name}{DELIMITER}{Id:D}";
    }
}
